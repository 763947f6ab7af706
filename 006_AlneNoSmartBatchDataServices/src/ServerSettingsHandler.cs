/*
 * Reads and writes a small XML file of service names and database connection values, and collects
 * table counts into a DashboardData. Each setting is a child element of the root, looked up by its
 * name; a missing element falls back to a default when loading and is created when saving.
 * Dashboard counts are added by reflection: each query row is turned into a DashboardData property
 * name, and a row whose name matches no property is dropped. Every query goes through Read, which
 * names its values @P0, @P1 and so on in order.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Loads and saves the server settings kept in esservice.xml beside the server, and counts the
	/// rows that the dashboard shows.
	/// </summary>
	public class ServerSettingsHandler
	{
		/// <summary>
		/// Created on the first call to Instance and then reused.
		/// </summary>
		private static ServerSettingsHandler handler;
		private static object typeLockObject = new object();

		public static ServerSettingsHandler Instance()
		{
			if (handler == null)
			{
				handler = new ServerSettingsHandler();
			}
			return handler;
		}

		/// <summary>
		/// Beside the program's configuration file, which mono-service also keeps beside the
		/// service whatever its working folder.
		/// </summary>
		private static string FileName
		{
			// Takes the folder of the configuration file's path and adds the file name to it.
			get { return Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), "esservice.xml"); }
		}

		private static string GetValue(XmlDocument doc, string name, string defaultValue)
		{
			// The name is used as an XPath relative to the root, so only a child of the root with
			// that name matches.
			XmlNode node = doc.DocumentElement.SelectSingleNode(name);
			return node == null ? defaultValue : node.InnerText;
		}

		private static void SetValue(XmlDocument doc, string name, string value)
		{
			XmlNode node = doc.DocumentElement.SelectSingleNode(name);
			if (node == null)
			{
				// A setting missing from the file is added at the end of the root element.
				node = doc.DocumentElement.AppendChild(doc.CreateElement(name));
			}
			node.InnerText = value;
		}

		/// <summary>
		/// The password stays encrypted, as the file holds it. Service names missing from the file
		/// come from the application settings.
		/// </summary>
		public ServerData LoadServerSettings()
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external references in the file are not fetched while it loads.
			doc.XmlResolver = null;
			// XmlDocument.Load throws if the file is missing, so loading settings needs the file
			// to exist.
			doc.Load(FileName);

			ServerData sd = new ServerData();
			sd.ESServiceName = GetValue(doc, "ESServiceName", Configuration.GetStringAppSetting(AppSettings.ESServiceName, AppSettings.ESServiceNameDefault));
			sd.ESServiceDisplayName = GetValue(doc, "ESServiceDisplayName", Configuration.GetStringAppSetting(AppSettings.ESServiceDisplayName, AppSettings.ESServiceDisplayNameDefault));
			sd.RAServiceName = GetValue(doc, "RAServiceName", Configuration.GetStringAppSetting(AppSettings.RAServiceName, AppSettings.RAServiceNameDefault));
			sd.RAServiceDisplayName = GetValue(doc, "RAServiceDisplayName", Configuration.GetStringAppSetting(AppSettings.RAServiceDisplayName, AppSettings.RAServiceDisplayNameDefault));
			sd.NSServiceName = GetValue(doc, "NSServiceName", Configuration.GetStringAppSetting(AppSettings.NSServiceName, AppSettings.NSServiceNameDefault));
			sd.NSServiceDisplayName = GetValue(doc, "NSServiceDisplayName", Configuration.GetStringAppSetting(AppSettings.NSServiceDisplayName, AppSettings.NSServiceDisplayNameDefault));
			// For these four values the fallback is whatever a new ServerData already holds.
			sd.Connect = GetValue(doc, "Connect", sd.Connect);
			sd.DatabaseType = GetValue(doc, "DatabaseType", sd.DatabaseType);
			sd.DatabaseUser = GetValue(doc, "DatabaseUser", sd.DatabaseUser);
			sd.DatabasePassword = GetValue(doc, "DatabasePassword", sd.DatabasePassword);
			return sd;
		}

		public void SaveServerSettings(ServerData sd)
		{
			// Makes the load, change and save sequence run one caller at a time within this
			// process, so two concurrent saves do not drop each other's changes.
			lock (typeLockObject)
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(FileName);

				SetValue(doc, "ESServiceName", sd.ESServiceName);
				SetValue(doc, "ESServiceDisplayName", sd.ESServiceDisplayName);
				SetValue(doc, "RAServiceName", sd.RAServiceName);
				SetValue(doc, "RAServiceDisplayName", sd.RAServiceDisplayName);
				SetValue(doc, "NSServiceName", sd.NSServiceName);
				SetValue(doc, "NSServiceDisplayName", sd.NSServiceDisplayName);
				SetValue(doc, "Connect", sd.Connect);
				SetValue(doc, "DatabaseType", sd.DatabaseType);
				SetValue(doc, "DatabaseUser", sd.DatabaseUser);
				SetValue(doc, "DatabasePassword", sd.DatabasePassword);
				// The whole document is written back, so elements other than these ten are kept.
				doc.Save(FileName);
			}
		}

		/// <summary>
		/// Runs a query whose values are named @P0, @P1, ... in the order given.
		/// </summary>
		private static DataTable Read(string sql, params object[] values)
		{
			// For example, values (a, b) become {"@P0", a, "@P1", b}.
			object[] parameters = new object[2 * values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				parameters[2 * i] = "@P" + i;
				parameters[2 * i + 1] = values[i];
			}
			return Database.SB32Database().Read(sql, parameters);
		}

		/// <summary>
		/// Adds count to the DashboardData property of that name; names without a property are
		/// not shown.
		/// </summary>
		private static void AddCount(DashboardData dd, string name, object count)
		{
			PropertyInfo property = typeof(DashboardData).GetProperty(name);
			if (property != null)
			{
				// The count is added to the property rather than written over it, so several rows
				// that map to one property are summed; the property must hold an int.
				property.SetValue(dd, (int)property.GetValue(dd, null) + Convert.ToInt32(count), null);
			}
		}

		private static string KindName(string objectType)
		{
			// Operation becomes "Oper" for the per-kind status names; any other type is used as it
			// stands.
			return objectType == ObjectTypes.Operation.ToString() ? "Oper" : objectType;
		}

		public DashboardData LoadDashboardData(DateTime startDate, DateTime endDate)
		{
			DashboardData dd = new DashboardData();
			dd.StartDate = startDate;
			dd.EndDate = endDate;

			// On an empty History table min gives NULL, and LowestHistoryDate keeps its default.
			object lowest = Read("Select min(EntryDate) From History").Rows[0][0];
			if (lowest != DBNull.Value)
			{
				dd.LowestHistoryDate = Convert.ToDateTime(lowest);
			}

			foreach (DataRow dr in Read("Select ObjectType, LogEventCd, count(*) From History Where EntryDate >= @P0 And EntryDate <= @P1 Group By ObjectType, LogEventCd", startDate, endDate).Rows)
			{
				HistoryEvents code = (HistoryEvents)Convert.ToInt32(dr[1]);
				// Audit events go only to AuditAddCount, AuditUpdateCount or AuditDeleteCount,
				// with Change renamed to Update, and are not part of any history total.
				if (code == HistoryEvents.AuditAdd || code == HistoryEvents.AuditChange || code == HistoryEvents.AuditDelete)
				{
					AddCount(dd, code.ToString().Replace("Change", "Update") + "Count", dr[2]);
					continue;
				}
				AddCount(dd, "HistoryCount", dr[2]);
				// An ObjectType of Job gives "HistoryCountJobs"; the plural is made by adding "s".
				AddCount(dd, "HistoryCount" + dr[0] + "s", dr[2]);
				if (code == HistoryEvents.Error)
				{
					// Error events count toward both the history totals and the error count for
					// their type.
					AddCount(dd, "HistoryErrorCount" + dr[0] + "s", dr[2]);
				}
			}

			foreach (DataRow dr in Read("Select ObjectType, StatusCode, count(*) From Status Group By ObjectType, StatusCode").Rows)
			{
				string state = ((StatusCodeValue)Convert.ToInt32(dr[1])).ToString();
				AddCount(dd, "StatusCount", dr[2]);
				AddCount(dd, "StatusCount" + dr[0] + "s", dr[2]);
				// WaitingOnDependency is shortened to WaitingOnDepends here and to WaitDepends in
				// the per-kind name, so an Operation waiting on a dependency adds to
				// StatusWaitDependsOperCount.
				AddCount(dd, "Status" + state.Replace("WaitingOnDependency", "WaitingOnDepends") + "Count", dr[2]);
				AddCount(dd, "Status" + state.Replace("WaitingOnDependency", "WaitDepends") + KindName(dr[0].ToString()) + "Count", dr[2]);
			}

			foreach (DataRow dr in Read("Select DependType, count(*) From Depend Group By DependType").Rows)
			{
				// A DependType value that the enum does not define turns into its digits, so the
				// name matches no property and the row is dropped.
				AddCount(dd, "DependencyCount" + (DependencyTypes)Convert.ToInt32(dr[0]), dr[1]);
			}

			// Each branch returns one row of a property name and a count; RemoteComputerCount
			// counts distinct computer names, not rows.
			foreach (DataRow dr in Read(
				"Select 'CountOperations', count(*) From Operation Union All Select 'CountSteps', count(*) From Step " +
				"Union All Select 'CountJobs', count(*) From Job Union All Select 'CountSchedules', count(*) From Schedule " +
				"Union All Select 'CountParameters', count(*) From Param Union All Select 'CountParameterGroups', count(*) From ParamGroup " +
				"Union All Select 'CountAlertLists', count(*) From Alert Union All Select 'CountOperators', count(*) From Operator " +
				"Union All Select 'RemoteComputerCount', count(distinct ComputerName) From ComputerGroupComputer").Rows)
			{
				AddCount(dd, dr[0].ToString(), dr[1]);
			}
			return dd;
		}

		/// <summary>
		/// Row counts keyed by the first day of each month.
		/// </summary>
		private static SortedList CountsByMonth(string comparison)
		{
			SortedList counts = new SortedList();
			// comparison is only ever "<>" or "=" from the two callers below, and "AuditInfo" is
			// passed as @P0. Grouping gives one row per month, so Add never meets a repeated key.
			foreach (DataRow dr in Read("Select Year(EntryDate), Month(EntryDate), count(*) From History Where ObjectType " + comparison + " @P0 Group By Year(EntryDate), Month(EntryDate)", "AuditInfo").Rows)
			{
				counts.Add(new DateTime(Convert.ToInt32(dr[0]), Convert.ToInt32(dr[1]), 1), Convert.ToInt32(dr[2]));
			}
			return counts;
		}

		public SortedList HistoryCountsByMonth()
		{
			// Every History row whose ObjectType is not AuditInfo.
			return CountsByMonth("<>");
		}

		public SortedList AuditInfoCountsByMonth()
		{
			// Only the History rows whose ObjectType is AuditInfo.
			return CountsByMonth("=");
		}
	}
}
