using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlneNo.SmartBatch.RemoteAgentConfig;
using AlneNo.SmartBatch.RemoteAgentDataServices;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.Agent
{
	[Collection("Database")]
	public class RemoteAgentConfigTests
	{
		private static readonly string Shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteAgentConfig.exe.dbConfig");

		/// <summary>
		/// On a fresh install folder: the settings typed into the tool and saved are the ones the
		/// agent's data services (011) then connect with.
		/// </summary>
		[Fact]
		public void SavedSettingsAreTheOnesTheAgentConnectsWith()
		{
			string dir = Tool.TempDir();
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
				if (file.EndsWith(".dll") || file.EndsWith(".exe"))
					File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			ConfigFileManager shipped = new ConfigFileManager(Shipped, true);
			ConfigHost host = AgentHost.Create<ConfigHost>(dir, Path.Combine(dir, "RemoteAgentConfig.exe.config"));
			host.Save("MySql", shipped.GetConfigValue("DatabaseConfiguration", "Connect"),
				shipped.GetConfigValue("DatabaseConfiguration", "UserID"),
				Crypto.Decrypt(shipped.GetConfigValue("DatabaseConfiguration", "Password")));
			Assert.True(host.QueueCount() >= 0);
		}

		[Fact]
		public void FailedConnectionTestShowsTheError()
		{
			string shown = null;
			Thread ui = new Thread(delegate()
			{
				using (FrmMain form = new FrmMain())
				{
					form.Show();
					form.Controls["txtPassword"].Text = "wrong";
					shown = ConfigHost.ClickAndReadMessage((Button)form.Controls["btnTest"], form);
				}
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			ui.Join();
			Assert.StartsWith("Unable to connect to database.  ", shown);
			Assert.Contains("Access denied for user 'smartbatch'", shown);
		}
	}

	public class ConfigHost : MarshalByRefObject
	{
		/// <summary>
		/// Fills in the tool's form and saves.
		/// </summary>
		public void Save(string databaseType, string connect, string userId, string password)
		{
			FrmMain form = new FrmMain();
			form.Show();
			form.Controls["cboDatabaseType"].Text = databaseType;
			form.Controls["txtConnect"].Text = connect;
			form.Controls["txtUserId"].Text = userId;
			form.Controls["txtPassword"].Text = password;
			((Button)form.Controls["btnSave"]).PerformClick();
		}

		public int QueueCount()
		{
			return QueueReader.GetCount();
		}

		/// <summary>
		/// Clicks the button and gives the text of the message box it shows, which is then closed.
		/// </summary>
		public static string ClickAndReadMessage(Button button, Form owner)
		{
			string text = null;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form box = null;
				foreach (Form open in Application.OpenForms)
					if (open != owner)
						box = open;
				if (box == null)
					return;
				timer.Stop();
				// Mono's message box keeps its text in this field.
				text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				box.Close();
			};
			timer.Start();
			button.PerformClick();
			return text;
		}
	}
}
