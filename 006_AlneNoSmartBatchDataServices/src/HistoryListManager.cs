/*
 * Builds a parameterized query on the History table, runs it, and loads the resulting rows into
 * one shared instance's sorted list. The query can be filtered by list type, object type and name,
 * date, user, and a comma list of event codes. Every Instance overload calls Load. On its first
 * call Load creates the instance; on each call it clears and refills the list while holding a lock
 * on the list's SyncRoot. Each load therefore replaces the previous rows, and all callers see the
 * same list. Populate maps each row to a HistoryData.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its HistoryList holds the history rows (table History) of the last
	/// load, keyed by entry time and InstanceId so that they stand in time order. inTypes is a
	/// comma list of the LogEventCd values to list (all when empty).
	/// </summary>
	public class HistoryListManager : Reader
	{
		static Database db = Database.SB32Database();
		protected static HistoryListManager hlm = null;
		private SortedList historyList;

		public static HistoryListManager Instance(string appName, string inTypes)
		{
			return Load(appName, HistoryListType.Invalid, null, null, HistoryDateSpecifier.None, DateTime.MinValue, inTypes, null, null);
		}

		/// <summary>
		/// Operation, Step and Job list the object type given (the list type when none is); their
		/// Specific kinds one object by name; Notification and NotificationStatus the
		/// notifications; AuditInfo the audit rows.
		/// </summary>
		public static HistoryListManager Instance(string appName, HistoryListType listType, string objectType, string objectName, string inTypes)
		{
			return Load(appName, listType, objectType, objectName, HistoryDateSpecifier.None, DateTime.MinValue, inTypes, null, null);
		}

		/// <summary>
		/// Only the rows of the user, named with or without the domain.
		/// </summary>
		public static HistoryListManager Instance(string appName, HistoryListType listType, string objectType, string objectName, string inTypes, string domainName, string userName)
		{
			return Load(appName, listType, objectType, objectName, HistoryDateSpecifier.None, DateTime.MinValue, inTypes, domainName, userName);
		}

		/// <summary>
		/// StartsWith lists the rows from dateTime on, Exact those of its day.
		/// </summary>
		public static HistoryListManager Instance(string appName, string objectType, string objectName, HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes)
		{
			return Load(appName, HistoryListType.Invalid, objectType, objectName, dateSpecifier, dateTime, inTypes, null, null);
		}

		public static HistoryListManager Instance(string appName, string objectType, string objectName, HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes, string domainName, string userName)
		{
			return Load(appName, HistoryListType.Invalid, objectType, objectName, dateSpecifier, dateTime, inTypes, domainName, userName);
		}

		private static HistoryListManager Load(string appName, HistoryListType listType, string objectType, string objectName,
			HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes, string domainName, string userName)
		{
			// The instance is created once, and later loads reuse it.
			if (hlm == null)
				hlm = new HistoryListManager();

			StringBuilder sql = new StringBuilder("Select * From History Where AppName = @AppName");
			// Parameters are kept as a flat sequence of name, value pairs, in the same order their
			// placeholders are appended to the SQL.
			ArrayList parameters = new ArrayList(new object[] { "@AppName", appName });
			switch (listType)
			{
				case HistoryListType.Operation:
				case HistoryListType.Step:
				case HistoryListType.Job:
					// The type given is the type listed; the list type stands in when none is.
					if (objectType == null || objectType.Length == 0)
						objectType = listType.ToString();
					// The name is dropped so that every object of the type is listed, even if the
					// caller passed a name.
					objectName = null;
					break;
				case HistoryListType.SpecificOperation:
				case HistoryListType.SpecificStep:
				case HistoryListType.SpecificJob:
					// Stripping the prefix turns SpecificJob into Job; the name is kept, so the
					// query matches one object.
					objectType = listType.ToString().Substring("Specific".Length);
					break;
				case HistoryListType.AuditInfo:
					objectType = listType.ToString();
					objectName = null;
					break;
				case HistoryListType.Notification:
				case HistoryListType.NotificationStatus:
					objectType = null;
					objectName = null;
					// Both notification kinds run the same query. The caller's inTypes is replaced
					// with the single Notification code.
					inTypes = ((int)HistoryEvents.Notification).ToString();
					break;
			}
			// With HistoryListType.Invalid no case matches, so objectType and objectName apply
			// exactly as given. Null or empty values add no filter.
			if (objectType != null && objectType.Length != 0)
			{
				sql.Append(" And ObjectType = @ObjectType");
				parameters.AddRange(new object[] { "@ObjectType", objectType });
			}
			if (objectName != null && objectName.Length != 0)
			{
				sql.Append(" And ObjectName = @ObjectName");
				parameters.AddRange(new object[] { "@ObjectName", objectName });
			}
			if (dateSpecifier == HistoryDateSpecifier.StartsWith)
			{
				// The time part of dateTime is kept, so rows from earlier that day are left out.
				sql.Append(" And EntryDate >= @EntryDate");
				parameters.AddRange(new object[] { "@EntryDate", dateTime });
			}
			else if (dateSpecifier == HistoryDateSpecifier.Exact)
			{
				sql.Append(" And EntryDate >= @EntryDate And EntryDate < @NextDate");
				// This is a half-open range covering the calendar day of dateTime: the time part
				// is ignored, and rows at the next midnight are excluded.
				parameters.AddRange(new object[] { "@EntryDate", dateTime.Date, "@NextDate", dateTime.Date.AddDays(1) });
			}
			// Only null skips this filter; an empty userName still filters. A null domainName
			// becomes an empty string in the concatenation, which leaves a leading backslash
			// before the name.
			if (userName != null)
			{
				sql.Append(" And (UserName = @UserName Or UserName = @DomainUserName)");
				parameters.AddRange(new object[] { "@UserName", userName, "@DomainUserName", domainName + "\\" + userName });
			}
			if (inTypes != null && inTypes.Trim().Length != 0)
			{
				string[] types = inTypes.Split(',');
				sql.Append(" And LogEventCd In (");
				for (int i = 0; i < types.Length; i++)
				{
					// For inTypes "3, 5" this appends "LogEventCd In (@Type0, @Type1)" and binds 3
					// and 5. Convert.ToInt32 accepts surrounding spaces. An empty or non-numeric
					// entry throws FormatException before the query runs.
					sql.Append(i == 0 ? "@Type" : ", @Type").Append(i);
					parameters.AddRange(new object[] { "@Type" + i, Convert.ToInt32(types[i]) });
				}
				sql.Append(")");
			}

			// The database read happens inside the lock, so other users of this SyncRoot wait for
			// the whole load, up to DefaultCollObjectTimeout.
			using (new SyncLockOn(hlm.HistoryList.SyncRoot, "HistoryReader", Database.DefaultCollObjectTimeout).Lock())
			{
				hlm.HistoryList.Clear();
				foreach (DataRow dr in db.Read(sql.ToString(), parameters.ToArray()).Rows)
				{
					HistoryData hd = Populate(dr);
					// The key begins with a fixed-width, 17-digit timestamp, so sorting the string
					// keys orders rows by time. InstanceId separates rows with the same timestamp;
					// two rows sharing both values make Add throw on the duplicate key.
					hlm.HistoryList.Add(hd.EntryDate.ToString("yyyyMMddHHmmssfff") + hd.InstanceId, hd);
				}
			}
			return hlm;
		}

		/// <summary>
		/// Columns are read by name, so a result set that lacks any of these columns throws.
		/// </summary>
		private static HistoryData Populate(DataRow dr)
		{
			HistoryData hd = new HistoryData();
			hd.InstanceId = SetField(hd.InstanceId, dr["InstanceId"]);
			hd.ObjectId = SetField(hd.ObjectId, dr["ObjectId"]);
			hd.EntryDate = SetField(hd.EntryDate, dr["EntryDate"]);
			hd.AppName = SetField(hd.AppName, dr["AppName"]);
			hd.ObjectName = SetField(hd.ObjectName, dr["ObjectName"]);
			hd.ObjectType = SetField(hd.ObjectType, dr["ObjectType"]);
			hd.StepName = SetField(hd.StepName, dr["StepName"]);
			hd.OperationName = SetField(hd.OperationName, dr["OperationName"]);
			hd.LogEventCd = SetField(hd.LogEventCd, dr["LogEventCd"]);
			hd.LogEvent = SetField(hd.LogEvent, dr["LogEvent"]);
			hd.UserName = SetField(hd.UserName, dr["UserName"]);
			hd.OutputFile = SetField(hd.OutputFile, dr["OutputFile"]);
			hd.Computer = SetField(hd.Computer, dr["Computer"]);
			hd.BasePriority = SetField(hd.BasePriority, dr["BasePriority"]);
			hd.ExitCode = SetField(hd.ExitCode, dr["ExitCode"]);
			return hd;
		}

		public SortedList HistoryList
		{
			get
			{
				if (historyList == null)
				{
					historyList = new SortedList();
				}
				return historyList;
			}
		}
	}
}
