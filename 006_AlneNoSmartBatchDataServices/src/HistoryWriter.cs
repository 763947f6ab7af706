using System;
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes and deletes history rows (table History).
	/// </summary>
	public class HistoryWriter : TableWriter
	{
		private static object typeLockObject = new object();

		/// <summary>
		/// A row whose EntryDate is not set is entered at the current time.
		/// </summary>
		public static void Write(HistoryData hd)
		{
			lock (typeLockObject)
			{
				new HistoryWriter().Write("Insert Into History (InstanceId, ObjectId, EntryDate, AppName, ObjectName, ObjectType, StepName, OperationName, LogEventCd, LogEvent, UserName, OutputFile, Computer, BasePriority, ExitCode) Values (@InstanceId, @ObjectId, @EntryDate, @AppName, @ObjectName, @ObjectType, @StepName, @OperationName, @LogEventCd, @LogEvent, @UserName, @OutputFile, @Computer, @BasePriority, @ExitCode)",
					"@InstanceId", hd.InstanceId, "@ObjectId", hd.ObjectId, "@EntryDate", hd.EntryDate <= DateTimeValue.DateTimeMinValue ? DateTime.Now : hd.EntryDate, "@AppName", hd.AppName, "@ObjectName", hd.ObjectName,
					"@ObjectType", hd.ObjectType, "@StepName", hd.StepName, "@OperationName", hd.OperationName, "@LogEventCd", hd.LogEventCd, "@LogEvent", hd.LogEvent,
					"@UserName", hd.UserName, "@OutputFile", hd.OutputFile, "@Computer", hd.Computer, "@BasePriority", hd.BasePriority, "@ExitCode", hd.ExitCode);
			}
		}

		/// <summary>
		/// Deletes all history of the application.
		/// </summary>
		public static void DeleteAll(string appName)
		{
			Delete("Delete From History Where AppName = @AppName", "@AppName", appName);
		}

		/// <summary>
		/// Deletes the application's history entered from startDate to endDate.
		/// </summary>
		public static void DeleteAllInRange(string appName, DateTime startDate, DateTime endDate)
		{
			Delete("Delete From History Where AppName = @AppName And EntryDate >= @StartDate And EntryDate <= @EndDate", "@AppName", appName, "@StartDate", startDate, "@EndDate", endDate);
		}

		/// <summary>
		/// Deletes the application's notification history.
		/// </summary>
		public static void DeleteAllNotification(string appName)
		{
			Delete("Delete From History Where AppName = @AppName And LogEventCd = @LogEventCd", "@AppName", appName, "@LogEventCd", HistoryEvents.Notification);
		}

		/// <summary>
		/// Deletes the rows whose InstanceIds the list holds.
		/// </summary>
		public static void DeleteList(ArrayList historyList)
		{
			foreach (object instanceId in historyList)
			{
				Delete("Delete From History Where InstanceId = @InstanceId", "@InstanceId", instanceId.ToString());
			}
		}

		private static void Delete(string sql, params object[] parameters)
		{
			lock (typeLockObject)
			{
				new HistoryWriter().Write(sql, parameters);
			}
		}
	}
}
