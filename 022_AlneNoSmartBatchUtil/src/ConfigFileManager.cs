using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// A settings file of named sections, each holding key/value entries:
	/// &lt;configuration&gt;&lt;Section&gt;&lt;add key="..." value="..."/&gt;&lt;/Section&gt;&lt;/configuration&gt;.
	/// The file is read when the manager is made; Save writes it to OutputFilename.
	/// </summary>
	public class ConfigFileManager
	{
		private XmlDocument document = new XmlDocument();
		private string outputFilename;

		/// <summary>
		/// Reads configFile. When mustExist is true a missing file throws
		/// FileNotFoundException; otherwise it starts empty.
		/// </summary>
		public ConfigFileManager(string configFile, bool mustExist)
		{
			if (File.Exists(configFile))
				document.Load(configFile);
			else if (mustExist)
				throw new FileNotFoundException("Configuration file not found.", configFile);
			else
				document.AppendChild(document.CreateElement("configuration"));
		}

		/// <summary>
		/// The file that Save writes.
		/// </summary>
		public string OutputFilename
		{
			set { outputFilename = value; }
		}

		/// <summary>
		/// A missing key gives null.
		/// </summary>
		public string GetConfigValue(string section, string key)
		{
			return GetConfigValue(section, key, null);
		}

		public string GetConfigValue(string section, string key, string defaultValue)
		{
			XmlElement entry = Entry(section, key, false);
			return entry == null ? defaultValue : entry.GetAttribute("value");
		}

		public void SetConfigValue(string section, string key, string value)
		{
			Entry(section, key, true).SetAttribute("value", value);
		}

		/// <summary>
		/// Puts the comments at the head of the section, in place of any it had.
		/// </summary>
		public void SetConfigComments(string section, StringCollection comments)
		{
			XmlElement element = Section(section, true);
			foreach (XmlNode node in element.SelectNodes("comment()"))
				element.RemoveChild(node);
			for (int i = comments.Count - 1; i >= 0; i--)
				element.PrependChild(document.CreateComment(" " + comments[i] + " "));
		}

		/// <summary>
		/// Makes sure the section exists and records its display name.
		/// </summary>
		public void SetConfigSection(string section, string name)
		{
			Section(section, true).SetAttribute("name", name);
		}

		/// <summary>
		/// Writes the settings to OutputFilename; without one the manager is not configured.
		/// </summary>
		public void Save()
		{
			if (outputFilename == null || outputFilename.Length == 0)
				throw new ConfigFileManagerNotConfigurationException();
			document.Save(outputFilename);
		}

		private XmlElement Section(string section, bool create)
		{
			XmlElement element = (XmlElement)document.DocumentElement.SelectSingleNode(section);
			if (element == null && create)
				element = (XmlElement)document.DocumentElement.AppendChild(document.CreateElement(section));
			return element;
		}

		private XmlElement Entry(string section, string key, bool create)
		{
			XmlElement element = Section(section, create);
			if (element == null)
				return null;
			foreach (XmlElement entry in element.GetElementsByTagName("add"))
				if (entry.GetAttribute("key") == key)
					return entry;
			if (!create)
				return null;
			XmlElement added = document.CreateElement("add");
			added.SetAttribute("key", key);
			return (XmlElement)element.AppendChild(added);
		}
	}
}
