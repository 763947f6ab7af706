/*
 * Loads scheduled batch operations from the configured database into OperationData objects,
 * optionally joined with their schedule and user-access rows. Each public Read method checks
 * Database.DatabaseProduct and creates a SQL Server, MySQL or OleDb adapter. It passes that
 * adapter to the matching private GetSql overload, which builds the select command's parameters
 * and returns the query text. The method then fills a DataSet through the shared db instance. Each
 * resulting row is copied field by field by Populate, then returned or added to a caller-supplied
 * list keyed by AppName plus Name.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using MySql.Data.MySqlClient;

namespace AlneNo.SmartBatch.DataServices
{
	public class OperationReader : Reader
	{
		/// <summary>
		/// One Database instance, created when the class is first used, serves every query in this
		/// class. All public methods are static and share it.
		/// </summary>
		static Database db = Database.SB32Database();

		/// <summary>
		/// Each GetSql helper comes in three overloads, for SqlClient, MySqlClient and OleDb.
		/// Overload resolution on the adapter type picks the provider. Each helper replaces the
		/// adapter's SelectCommand with a new one holding only parameters, and returns the SQL text
		/// separately for GetDataSet to use.
		/// </summary>
		private static string GetSqlReadAll (SqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			// The RIGHT OUTER JOIN keeps every operation of the application, even one whose
			// SchedName matches no Schedule row. For such operations, the schedule columns aliased
			// here come back as DBNull, which Populate skips.
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Schedule RIGHT OUTER JOIN Operation ON Schedule.AppName = Operation.AppName And Schedule.SchedName = Operation.SchedName Where Operation.AppName = @AppName";
			return sql;
		}
		private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Schedule RIGHT OUTER JOIN Operation ON Schedule.AppName = Operation.AppName And Schedule.SchedName = Operation.SchedName Where Operation.AppName = @AppName";
			return sql;
		}
		private static string GetSqlReadAll (OleDbDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			// OleDb binds parameters by position, not by name, so the query uses ? placeholders.
			// The "@AppName" name given above is only a label.
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Schedule RIGHT OUTER JOIN Operation ON Schedule.AppName = Operation.AppName And Schedule.SchedName = Operation.SchedName Where Operation.AppName = ?";
			return sql;
		}

		/// <summary>
		/// Returns only operations that have a UserObjectObject row for this user with ObjectType
		/// 'Operation', because of the inner join. The left join to Schedule keeps operations
		/// without a schedule.
		/// </summary>
		private static string GetSqlReadAllByUser (SqlDataAdapter adapter, string appName, string user)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@UserName", SqlDbType.VarChar, 32).Value = user;
			// o.AppName, o.ModUser and o.ModDate are listed before uoo.*. When a DataAdapter fills
			// a table with repeated column names, the first one keeps the plain name and later
			// ones get numbered names. So dr["AppName"] in Populate reads the Operation column,
			// not the UserObjectObject one.
			const string sql =
				"Select o.AppName as AppName, o.ModUser As ModUser, o.ModDate as ModDate, o.*, uoo.*, " +
				"s.SchedName as SchedName, s.NextRunDate, s.StartTime as ScheduleStartTime " +
				" From (Operation o left join Schedule s On o.SchedName = s.SchedName And o.AppName = s.AppName) " +
				" Inner Join UserObjectObject uoo On (uoo.AppName = o.AppName and uoo.UserObjectName = o.Name) "+
				" Where uoo.AppName = @AppName" +
				" and uoo.UserName = @UserName" +
				" and uoo.ObjectType = 'Operation'";

			return sql;
		}
		private static string GetSqlReadAllByUser (MySqlDataAdapter adapter, string appName, string user)
		{		
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@UserName", MySqlDbType.VarChar, 32).Value = user;
			const string sql =
				"Select o.AppName as AppName, o.ModUser As ModUser, o.ModDate as ModDate, o.*, uoo.*, " +
				"s.SchedName as SchedName, s.NextRunDate, s.StartTime as ScheduleStartTime " +
				" From (Operation o left join Schedule s On o.SchedName = s.SchedName And o.AppName = s.AppName) " +
				" Inner Join UserObjectObject uoo On (uoo.AppName = o.AppName and uoo.UserObjectName = o.Name) "+
				" Where uoo.AppName = @AppName" +
				" and uoo.UserName = @UserName" +
				" and uoo.ObjectType = 'Operation'";

			return sql;
		}
		private static string GetSqlReadAllByUser (OleDbDataAdapter adapter, string appName, string user)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@UserName", OleDbType.VarChar, 32).Value = user;

			// In this OleDb variant, o.* comes before the ModUser and ModDate aliases. The first
			// ModUser and ModDate columns are therefore still Operation's own. The two ?
			// placeholders take the parameters above in the order they were added: application
			// first, then user.
			const string sql =
				"Select o.AppName as AppName, o.*, o.ModUser As ModUser, o.ModDate as ModDate, uoo.*, " +
				"s.SchedName as SchedName, s.NextRunDate, s.StartTime as ScheduleStartTime " +
				" From (Operation o left join Schedule s On o.SchedName = s.SchedName And o.AppName = s.AppName) " +
				" Inner Join UserObjectObject uoo On (uoo.AppName = o.AppName and uoo.UserObjectName = o.Name) " +
				" Where uoo.AppName = ?" +
				" and uoo.UserName = ? "+
				" and uoo.ObjectType = 'Operation'";

			return sql;
		}

		/// <summary>
		/// Selects at most the rows of one operation, matched by both application and operation
		/// name. ReadRow expects exactly one row.
		/// </summary>
		private static string GetSqlReadRow (SqlDataAdapter adapter, string appName, string name)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = name;
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Schedule RIGHT OUTER JOIN Operation ON Schedule.AppName = Operation.AppName And Schedule.SchedName = Operation.SchedName Where Operation.AppName = @AppName and Operation.Name = @Name";
			return sql;
		}
		private static string GetSqlReadRow (MySqlDataAdapter adapter, string appName, string name)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = name;
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Schedule RIGHT OUTER JOIN Operation ON Schedule.AppName = Operation.AppName And Schedule.SchedName = Operation.SchedName Where Operation.AppName = @AppName and Operation.Name = @Name";
			return sql;
		}

		private static string GetSqlReadRow (OleDbDataAdapter adapter, string appName, string name)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = name;
			// The positional ? placeholders match the order in which the parameters were added:
			// AppName first, then Name.
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Schedule RIGHT OUTER JOIN Operation ON Schedule.AppName = Operation.AppName And Schedule.SchedName = Operation.SchedName Where Operation.AppName = ? and Operation.Name = ?";
			return sql;
		}

		/// <summary>
		/// Selects enabled operations whose enabled schedule has NextRunDate equal to today's date.
		/// The comma join is an inner join, so operations without a schedule row are left out.
		/// </summary>
		private static string GetSqlReadAllToday (SqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			// Today's date is built from year, month and day with no time part. For example, a
			// call at 14:35 binds 00:00 of that day. Because the query tests equality, only
			// NextRunDate values stored at midnight of the current local day match.
			adapter.SelectCommand.Parameters.Add("@NextRunDate", SqlDbType.DateTime).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Operation, Schedule Where Operation.AppName = Schedule.AppName And Operation.SchedName = Schedule.SchedName And Operation.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate = @NextRunDate And Operation.AppName = @AppName";
			return sql;
		}
		private static string GetSqlReadAllToday (MySqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@NextRunDate", MySqlDbType.DateTime).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Operation, Schedule Where Operation.AppName = Schedule.AppName And Operation.SchedName = Schedule.SchedName And Operation.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate = @NextRunDate And Operation.AppName = @AppName";
			return sql;
		}
		private static string GetSqlReadAllToday (OleDbDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new OleDbCommand();
			// The parameters are added in a different order than in the other two overloads.
			// NextRunDate comes first here because the first ? in this query is the NextRunDate
			// test and the second is the AppName test.
			adapter.SelectCommand.Parameters.Add("@NextRunDate", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			const string sql = @"Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Operation, Schedule Where Operation.AppName = Schedule.AppName And Operation.SchedName = Schedule.SchedName And Operation.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate = ? And Operation.AppName = ?";
			return sql;
		}

		/// <summary>
		/// Selects enabled operations with enabled schedules across all applications, since there
		/// is no AppName filter.
		/// </summary>
		private static string GetSqlReadScheduledByDate (SqlDataAdapter adapter, DateTime dateTime)
		{
			adapter.SelectCommand = new SqlCommand();
			// The time part of dateTime is dropped before binding. Because the query uses <=, any
			// NextRunDate up to midnight of that day matches, including overdue ones. For example,
			// a dateTime at 18:00 becomes 00:00 of the same day, so a NextRunDate at 09:00 of that
			// day does not match.
			adapter.SelectCommand.Parameters.Add("@DateTime", SqlDbType.DateTime).Value = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
			const string sql = "Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay" +
				" From Operation, Schedule" +
				" Where Operation.AppName = Schedule.AppName" +
				" And Operation.SchedName = Schedule.SchedName" +
				" And Operation.Enabled <> 0" +
				" And Schedule.Enabled <> 0" +
				" And Schedule.NextRunDate <= @DateTime";
			return sql;
		}
		private static string GetSqlReadScheduledByDate(MySqlDataAdapter adapter, DateTime dateTime)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@DateTime", MySqlDbType.DateTime).Value = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
			const string sql = "Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay" +
				" From Operation, Schedule" +
				" Where Operation.AppName = Schedule.AppName" +
				" And Operation.SchedName = Schedule.SchedName" +
				" And Operation.Enabled <> 0" +
				" And Schedule.Enabled <> 0" +
				" And Schedule.NextRunDate <= @DateTime";
			return sql;
		}
		private static string GetSqlReadScheduledByDate(OleDbDataAdapter adapter, DateTime dateTime)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@DateTime", OleDbType.Date).Value = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
			const string sql = "Select Operation.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay" +
				" From Operation, Schedule" +
				" Where Operation.AppName = Schedule.AppName" +
				" And Operation.SchedName = Schedule.SchedName" +
				" And Operation.Enabled <> 0" +
				" And Schedule.Enabled <> 0" +
				" And Schedule.NextRunDate <= ?";
			return sql;
		}

		/// <summary>
		/// Selects only Operation columns. No schedule columns are selected, so Populate leaves
		/// NextRunDate, ScheduleEnabled, ScheduleStartTime and RunBetween at their existing values
		/// for these rows.
		/// </summary>
		private static string GetSqlReadWithSchedule (SqlDataAdapter adapter, string appName, string schedName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@SchedName", SqlDbType.VarChar, 32).Value = schedName;
			const string sql = "Select * From Operation Where Operation.AppName = @AppName And Operation.SchedName = @SchedName";
			return sql;
		}
		private static string GetSqlReadWithSchedule (MySqlDataAdapter adapter, string appName, string schedName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@SchedName", MySqlDbType.VarChar, 32).Value = schedName;
			const string sql = "Select * From Operation Where Operation.AppName = @AppName And Operation.SchedName = @SchedName";
			return sql;
		}
		private static string GetSqlReadWithSchedule (OleDbDataAdapter adapter, string appName, string schedName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@SchedName", OleDbType.VarChar, 32).Value = schedName;
			const string sql = "Select * From Operation Where Operation.AppName = ? And Operation.SchedName = ?";
			return sql;
		}

		/// <summary>
		/// Looks up the StepOper rows that reference this operation by AppName and operation name.
		/// The result feeds ReadExistsInStep.
		/// </summary>
		private static string GetSqlOperationInStep (SqlDataAdapter adapter, OperationData operationData)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = operationData.AppName;
			adapter.SelectCommand.Parameters.Add("@OperationName", SqlDbType.VarChar, 32).Value = operationData.Name;
			const string sql = "Select StepName, OperationName from StepOper Where AppName = @AppName and OperationName = @OperationName";
			return sql;
		}
		private static string GetSqlOperationInStep (MySqlDataAdapter adapter, OperationData operationData)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = operationData.AppName;
			adapter.SelectCommand.Parameters.Add("@OperationName", MySqlDbType.VarChar, 32).Value = operationData.Name;
			const string sql = "Select StepName, OperationName from StepOper Where AppName = @AppName and OperationName = @OperationName";
			return sql;
		}
		private static string GetSqlOperationInStep (OleDbDataAdapter adapter, OperationData operationData)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = operationData.AppName;
			adapter.SelectCommand.Parameters.Add("@OperationName", OleDbType.VarChar, 32).Value = operationData.Name;
			const string sql = "Select StepName, OperationName from StepOper Where AppName = ? and OperationName = ?";
			return sql;
		}

		/// <summary>
		/// Looks up Depend rows whose ObjectName is this operation and whose ObjectType is the
		/// literal "Operation", within the operation's application.
		/// </summary>
		private static string GetSqlOperationInDepend (SqlDataAdapter adapter, OperationData operationData)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = operationData.AppName;
			adapter.SelectCommand.Parameters.Add("@ObjectName", SqlDbType.VarChar, 32).Value = operationData.Name;
			adapter.SelectCommand.Parameters.Add("@ObjectType", SqlDbType.VarChar, 32).Value = "Operation";
			const string sql = "Select Name from Depend where ObjectName = @ObjectName and ObjectType = @ObjectType and AppName = @AppName";
			return sql;
		}
		private static string GetSqlOperationInDepend(MySqlDataAdapter adapter, OperationData operationData)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = operationData.AppName;
			adapter.SelectCommand.Parameters.Add("@ObjectName", MySqlDbType.VarChar, 32).Value = operationData.Name;
			adapter.SelectCommand.Parameters.Add("@ObjectType", MySqlDbType.VarChar, 32).Value = "Operation";
			const string sql = "Select Name from Depend where ObjectName = @ObjectName and ObjectType = @ObjectType and AppName = @AppName";
			return sql;
		}
		private static string GetSqlOperationInDepend(OleDbDataAdapter adapter, OperationData operationData)
		{
			adapter.SelectCommand = new OleDbCommand();
			// The parameters are added in the same order as the three ? placeholders: ObjectName,
			// ObjectType, AppName. The other overloads add AppName first, which only works there
			// because those providers bind by name.
			adapter.SelectCommand.Parameters.Add("@ObjectName", OleDbType.VarChar, 32).Value = operationData.Name;
			adapter.SelectCommand.Parameters.Add("@ObjectType", OleDbType.VarChar, 32).Value = "Operation";
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = operationData.AppName;
			const string sql = "Select Name from Depend where ObjectName = ? and ObjectType = ? and AppName = ?";
			return sql;
		}

		/// <summary>
		/// Selects operations of the application that have a non-empty ComputerGroup and
		/// SpecificComputer set to 1. The extra computerA column is part of the DISTINCT row.
		/// Because * also includes every Operation column, DISTINCT drops only rows that are
		/// identical in all columns.
		/// </summary>
		private static string GetComputerNames(SqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			const string sql = "Select distinct computer as computerA, * from Operation where appName = @AppName and ComputerGroup is not null and ComputerGroup <> '' and specificComputer = 1";
			return sql;
		}
		private static string GetComputerNames(MySqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			// MySQL rejects an unqualified * after another select item, so this overload writes
			// Operation.* where the other two use a bare *.
			const string sql = "Select distinct computer as computerA, Operation.* from Operation where appName = @AppName and ComputerGroup is not null and ComputerGroup <> '' and specificComputer = 1";
			return sql;
		}
		private static string GetComputerNames(OleDbDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			const string sql = "Select distinct computer as computerA, * from Operation where appName = ? and ComputerGroup is not null and ComputerGroup <> '' and specificComputer = 1";
			return sql;
		}

		/// <summary>
		/// Fills the object from the row, then adds it to the manager's OperationList. The key is
		/// AppName and Name concatenated with no separator; for example, "Pay" and "Roll" give
		/// "PayRoll".
		/// </summary>
		private static void Populate(OperationListManager olm, OperationData operationData, DataRow dr)
		{
			Populate(operationData, dr);
			olm.OperationList.Add(operationData.AppName + operationData.Name, operationData);
		}
		/// <summary>
		/// Does the same for a caller's SortedList. SortedList.Add throws ArgumentException when a
		/// key is already present, so two rows that produce the same AppName+Name key stop the loop
		/// of the calling method.
		/// </summary>
		private static void Populate (SortedList list, OperationData operationData, DataRow dr)
		{
			Populate(operationData, dr);
			list.Add(operationData.AppName + operationData.Name, operationData);
		}

		/// <summary>
		/// Copies every Operation column of the row into operationData. Each SetField call receives
		/// the property's current value together with the column value. Every column read before
		/// the if blocks at the end is read without a presence check, so each query used with this
		/// method must return all of those columns.
		/// </summary>
		private static void Populate (OperationData operationData, DataRow dr)
		{
			// Several columns are stored under different names than the properties they fill:
			// "Operation" fills OperationText, "OnErrObjectName" and "OnErrObjectType" fill
			// OnErrorObjectName and OnErrorObjectType, "MsgText1" to "MsgText3" fill the start,
			// success and failure messages, and "CompDateTime" fills CompletedDateTime.
			operationData.AppName = SetField(operationData.AppName, dr["AppName"]);
			operationData.Name = SetField(operationData.Name, dr["Name"]);
			operationData.Description = SetField(operationData.Description, dr["Description"]);
			operationData.OperationText = SetField(operationData.OperationText, dr["Operation"]);
			operationData.ParamList = SetField(operationData.ParamList, dr["ParamList"]);
			operationData.ComputerGroup = SetField(operationData.ComputerGroup, dr["ComputerGroup"]);
			operationData.SchedName = SetField(operationData.SchedName, dr["SchedName"]);
			operationData.StatusCode = SetField(operationData.StatusCode, dr["StatusCode"]);
			operationData.DateTime = SetField(operationData.DateTime, dr["DateTime"]);
			operationData.OutputLogFile = SetField(operationData.OutputLogFile, dr["OutputLogFile"]);
			operationData.OutputAppFile = SetField(operationData.OutputAppFile, dr["OutputAppFile"]);
			// Enum columns are converted through their string form. Enum.Parse accepts a member
			// name or a number; for example, a stored 1 becomes "1" and maps to the member with
			// value 1. A DBNull column gives an empty string, which Enum.Parse rejects with an
			// exception, as does a name that matches no member. The same applies to every
			// Enum.Parse line below.
			operationData.ExecuteStyle = (System.Diagnostics.ProcessWindowStyle)System.Enum.Parse(typeof(System.Diagnostics.ProcessWindowStyle), dr["ExecuteStyle"].ToString());
			operationData.Enabled = SetField(operationData.Enabled, dr["Enabled"]);
			operationData.OnExitAction = (OnExit)System.Enum.Parse(typeof(OnExit), dr["OnExitAction"].ToString());
			operationData.DelayTime = SetField(operationData.DelayTime, dr["DelayTime"]);
			operationData.Retries = SetField(operationData.Retries, dr["Retries"]);
			operationData.AlertName = SetField(operationData.AlertName, dr["AlertName"]);
			operationData.AlertNameStart = SetField(operationData.AlertName, dr["AlertNameStart"]);
			operationData.AlertNameSuccess = SetField(operationData.AlertName, dr["AlertNameSuccess"]);
			operationData.AlertNameFailure = SetField(operationData.AlertName, dr["AlertNameFailure"]);
			operationData.AttachFileStart = SetField(operationData.AttachFileStart, dr["AttachFileStart"]);
			operationData.AttachFileSuccess = SetField(operationData.AttachFileSuccess, dr["AttachFileSuccess"]);
			operationData.AttachFileFailure = SetField(operationData.AttachFileFailure, dr["AttachFileFailure"]);
			operationData.AttachLogFileFailure = SetField(operationData.AttachLogFileFailure, dr["AttachLogFileFailure"]);
			operationData.AttachLogFileStart = SetField(operationData.AttachLogFileStart, dr["AttachLogFileStart"]);
			operationData.AttachLogFileSuccess = SetField(operationData.AttachLogFileSuccess, dr["AttachLogFileSuccess"]);
			operationData.NotifyOn = (NotifyOption)System.Enum.Parse(typeof(NotifyOption), dr["NotifyOn"].ToString());
			operationData.Logging = (LogOption)System.Enum.Parse(typeof(LogOption), dr["Logging"].ToString());
			operationData.LogTo = (LogLocation)System.Enum.Parse(typeof(LogLocation), dr["LogTo"].ToString());
			operationData.Priority = (System.Diagnostics.ProcessPriorityClass)System.Enum.Parse(typeof(System.Diagnostics.ProcessPriorityClass), dr["Priority"].ToString());
			operationData.WorkingDir = SetField(operationData.WorkingDir, dr["WorkingDir"]);
			operationData.LessThan = SetField(operationData.LessThan, dr["LessThan"]);
			operationData.MoreThan = SetField(operationData.MoreThan, dr["MoreThan"]);
			operationData.LessThanUnit = (OperationRunTimeUnit)System.Enum.Parse(typeof(OperationRunTimeUnit), dr["LessThanUnit"].ToString());
			operationData.MoreThanUnit = (OperationRunTimeUnit)System.Enum.Parse(typeof(OperationRunTimeUnit), dr["MoreThanUnit"].ToString());
			operationData.OnErrorObjectName = SetField(operationData.OnErrorObjectName, dr["OnErrObjectName"]);
			operationData.OnErrorObjectType = SetField(operationData.OnErrorObjectType, dr["OnErrObjectType"]);
			operationData.Terminate = SetField(operationData.Terminate, dr["Terminate"]);
			operationData.RunOnce = SetField(operationData.RunOnce, dr["RunOnce"]);
			operationData.MsgStart = SetField(operationData.MsgStart, dr["MsgText1"]);
			operationData.MsgSuccess = SetField(operationData.MsgSuccess, dr["MsgText2"]);
			operationData.MsgFailure = SetField(operationData.MsgFailure, dr["MsgText3"]);
			operationData.KeywordExpression = SetField(operationData.KeywordExpression, dr["KeywordExpression"]);
			operationData.ExitCodeExpression = SetField(operationData.ExitCodeExpression, dr["ExitCodeExpression"]);
			operationData.UserId = SetField(operationData.UserId, dr["UserId"]);
			operationData.Password = SetField(operationData.Password, dr["Password"]);
			operationData.Interact = SetField(operationData.Interact, dr["Interact"]);
			operationData.Env = SetField(operationData.Env, dr["Env"]);
			operationData.Retension = SetField(operationData.Retension, dr["Retension"]);
			operationData.CustomOptions = SetField(operationData.CustomOptions, dr["CustomOptions"]);
			operationData.KeywordMatchCount = SetField(operationData.KeywordMatchCount, dr["KeywordMatchCount"]);
			operationData.ExitCodeMatchCount = SetField(operationData.ExitCodeMatchCount, dr["ExitCodeMatchCount"]);
			operationData.KeywordCondition = (ExitCondition)System.Enum.Parse(typeof(ExitCondition), dr["KeywordCondition"].ToString());
			operationData.ExitCodeCondition = (ExitCondition)System.Enum.Parse(typeof(ExitCondition), dr["ExitCodeCondition"].ToString());
			operationData.KeywordMatchCase = SetField(operationData.KeywordMatchCase, dr["KeywordMatchCase"]);
			operationData.CompletedDateTime = SetField(operationData.CompletedDateTime, dr["CompDateTime"]);
			operationData.SpecificComputer = SetField(operationData.SpecificComputer, dr["SpecificComputer"]);	
			operationData.SourceFile = SetField(operationData.SourceFile, dr["SourceFile"]);	
			operationData.ModUser = SetField ( operationData.ModUser, dr["ModUser"] );
			operationData.ModDate = SetField ( operationData.ModDate, dr["ModDate"] );

			// These four columns come only from queries that join Schedule. The WithSchedule and
			// SpecificComputers queries select none of them, and the by-user queries select
			// neither ScheduleEnabled nor RunAllDay. The DBNull test covers operations that have
			// no matching schedule row in an outer join; they keep their existing values.
			if(ResultHasField(dr, "NextRunDate") && dr["NextRunDate"] != System.DBNull.Value)
			{
				operationData.NextRunDate = SetField(operationData.NextRunDate, dr["NextRunDate"]);
			}
			if(ResultHasField(dr, "ScheduleEnabled") && dr["ScheduleEnabled"] != System.DBNull.Value)
			{
				operationData.ScheduleEnabled = SetField(operationData.ScheduleEnabled, dr["ScheduleEnabled"]);
			}
			if(ResultHasField(dr, "ScheduleStartTime") && dr["ScheduleStartTime"] != System.DBNull.Value)
			{
				operationData.ScheduleStartTime = SetField(operationData.ScheduleStartTime, dr["ScheduleStartTime"]);
			}
			if(ResultHasField(dr, "RunAllDay") && dr["RunAllDay"] != System.DBNull.Value)
			{
				// The schedule's RunAllDay column is parsed into the ScheduleRecurringOptions enum
				// and stored as RunBetween.
				operationData.RunBetween = (ScheduleRecurringOptions)System.Enum.Parse(typeof(ScheduleRecurringOptions), dr["RunAllDay"].ToString());
			}
		}

		/// <summary>
		/// Always returns a new OperationData, never null. When the query yields zero rows or more
		/// than one, it logs an error with the row count and returns the object unpopulated, so
		/// callers cannot tell a miss from a hit by a null check.
		/// </summary>
		public static OperationData ReadRow(string appName, string name)
		{
			DataSet ds;
			// The same three-way provider choice is repeated in every public method. Any product
			// other than SQL Server or MySQL falls through to OleDb, so adding a new provider
			// means adding a branch here and a matching GetSql overload in each method.
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlReadRow ( adapter, appName, name);
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlReadRow ( adapter, appName, name);
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlReadRow ( adapter, appName, name);
				ds = db.GetDataSet ( adapter, sql );				
			}
			// Only the first table of the DataSet is read.
			DataTable dt = ds.Tables[0];
			OperationData operationData = new OperationData();
			if(dt.Rows.Count == 1)
			{
				Populate(operationData, dt.Rows[0]);
			}
			else
			{
				MyTrace.WriteLineError("Unable to obtain operation data for "+appName+" "+name+" count returned: "+dt.Rows.Count);
			}
			return operationData;
		}
		/// <summary>
		/// Returns null when the application has no operation using this schedule. When several
		/// operations share the schedule, only the first returned row is populated and the rest are
		/// ignored.
		/// </summary>
		public static OperationData ReadWithSchedule(string appName, string schedName)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlReadWithSchedule ( adapter, appName, schedName );
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlReadWithSchedule ( adapter, appName, schedName );
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlReadWithSchedule ( adapter, appName, schedName );
				ds = db.GetDataSet ( adapter, sql );				
			}
			DataTable dt = ds.Tables[0];
			OperationData operationData = null;
			if(ds.Tables[0].Rows.Count != 0)
			{
				operationData = new OperationData();
				Populate(operationData, ds.Tables[0].Rows[0]);
			}
			return operationData;
		}
		/// <summary>
		/// Adds every operation the user is linked to into olm.OperationList through Populate, so
		/// keys already in the list are reused for any operation loaded again.
		/// </summary>
		public static OperationData ReadAllByUser (OperationListManager olm, string appName, string user)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlReadAllByUser ( adapter, appName, user );
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlReadAllByUser ( adapter, appName, user );
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlReadAllByUser ( adapter, appName, user );
				ds = db.GetDataSet ( adapter, sql );				
			}
			DataTable dt = ds.Tables[0];		
			OperationData operationData = null;
			foreach(DataRow dr in dt.Rows)
			{
				Populate(olm, new OperationData(), dr);
			}
			return operationData;
		}
		/// <summary>
		/// Loads all operations of one application into olm, with schedule fields where a schedule
		/// row exists. This method checks the table count before indexing Tables[0]; with no tables
		/// it adds nothing.
		/// </summary>
		public static void ReadAllOperations (OperationListManager olm, string appName)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlReadAll ( adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlReadAll ( adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlReadAll ( adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			if(ds.Tables.Count > 0)
			{
				DataTable dt = ds.Tables[0];
				foreach(DataRow dr in dt.Rows)
				{
					Populate(olm, new OperationData(), dr);
				}
			}
		}
		/// <summary>
		/// Adds today's runnable operations of the application to todayList under their
		/// AppName+Name keys. An operation already in the list with the same key makes
		/// SortedList.Add throw.
		/// </summary>
		public static void ReadAllToday(string appName, SortedList todayList)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlReadAllToday ( adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlReadAllToday ( adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlReadAllToday ( adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			DataTable dt = ds.Tables[0];
			foreach(DataRow dr in dt.Rows)
			{
				Populate(todayList,new OperationData(), dr);
			}
		}
		/// <summary>
		/// Adds every enabled, scheduled operation due on or before dateTime's date, from all
		/// applications, to allScheduleList. Keys that include AppName keep operations with the
		/// same name in different applications apart.
		/// </summary>
		public static void ReadScheduledByDate(SortedList allScheduleList, DateTime dateTime)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlReadScheduledByDate ( adapter, dateTime ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlReadScheduledByDate ( adapter, dateTime ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlReadScheduledByDate ( adapter, dateTime ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			DataTable dt = ds.Tables[0];
			foreach(DataRow dr in dt.Rows)
			{
				Populate(allScheduleList, new OperationData(), dr);
			}
		}

		/// <summary>
		/// Returns the StepName of the first StepOper row that references the operation, or null
		/// when no step uses it. A non-null result therefore means the operation belongs to at
		/// least one step.
		/// </summary>
		public static string ReadExistsInStep(OperationData od)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlOperationInStep(adapter, od ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlOperationInStep(adapter, od ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlOperationInStep(adapter, od ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			DataTable dt = ds.Tables[0];

			// With several referencing steps, only the first row's StepName is returned; the order
			// is whatever the database returns, since the query has no ORDER BY.
			if(dt.Rows.Count >= 1)
			{
				return dt.Rows[0]["StepName"].ToString();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the Name of the first Depend row that refers to this operation, or null when
		/// none does. As with ReadExistsInStep, only one name is reported even when several rows
		/// match.
		/// </summary>
		public static string ReadExistsInDepend(OperationData od)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetSqlOperationInDepend(adapter, od ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetSqlOperationInDepend(adapter, od ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetSqlOperationInDepend(adapter, od ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			DataTable dt = ds.Tables[0];

			if(dt.Rows.Count >= 1)
			{
				return dt.Rows[0]["Name"].ToString();
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// Fills computerList with the application's operations that are bound to a specific
		/// computer in a computer group. Each row is populated as a full OperationData and keyed by
		/// AppName+Name.
		/// </summary>
		public static void ReadAllSpecificComputers(SortedList computerList, string appName)
		{
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string sql = GetComputerNames(adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string sql = GetComputerNames(adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string sql = GetComputerNames(adapter, appName ); 
				ds = db.GetDataSet ( adapter, sql );
			}
			// These rows carry no schedule columns, so Populate skips its four guarded schedule
			// fields for them.
			foreach(DataRow dr in ds.Tables[0].Rows)
			{
				Populate(computerList, new OperationData(), dr);
			}
		}
	}
}
