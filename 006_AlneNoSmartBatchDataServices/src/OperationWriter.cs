/*
 * Saves Operation rows keyed by AppName and Name, and stamps their start and completion times.
 * Write queries for the key to choose between the insert and the update statement, throwing before
 * any write when add is set and the key exists. It then sends every column as a name/value pair,
 * with ModDate taken from the clock. Delete removes a row by the same key, and each of the two
 * Update methods touches one time column. Write and Delete share one class-wide lock; the
 * timestamp methods run without it.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes operations (table Operation), the columns that OperationReader reads.
	/// </summary>
	public class OperationWriter : TableWriter
	{
		/// <summary>
		/// Serialises Write and Delete of this class within one process; it has no effect on other
		/// processes writing the same table.
		/// </summary>
		private static object typeLockObject = new object();

		/// <summary>
		/// The Values list must name the parameters in the same order as the column list, and Write
		/// must supply a pair for every parameter named here.
		/// </summary>
		private const string InsertSql = "Insert Into Operation (AppName, Name, Description, Operation, ParamList, ComputerGroup, SpecificComputer, SchedName, StatusCode, DateTime, CompDateTime, OutputLogFile, OutputAppFile, ExecuteStyle, Enabled, OnExitAction, DelayTime, Retries, AlertName, AlertNameStart, AlertNameSuccess, AlertNameFailure, AttachFileStart, AttachFileSuccess, AttachFileFailure, AttachLogFileStart, AttachLogFileSuccess, AttachLogFileFailure, NotifyOn, Logging, LogTo, Priority, WorkingDir, LessThan, LessThanUnit, MoreThan, MoreThanUnit, OnErrObjectName, OnErrObjectType, Terminate, RunOnce, MsgText1, MsgText2, MsgText3, KeywordExpression, KeywordMatchCount, KeywordCondition, KeywordMatchCase, ExitCodeExpression, ExitCodeMatchCount, ExitCodeCondition, UserId, Password, Interact, Env, Retension, CustomOptions, SourceFile, ModUser, ModDate) Values (@AppName, @Name, @Description, @Operation, @ParamList, @ComputerGroup, @SpecificComputer, @SchedName, @StatusCode, @DateTime, @CompDateTime, @OutputLogFile, @OutputAppFile, @ExecuteStyle, @Enabled, @OnExitAction, @DelayTime, @Retries, @AlertName, @AlertNameStart, @AlertNameSuccess, @AlertNameFailure, @AttachFileStart, @AttachFileSuccess, @AttachFileFailure, @AttachLogFileStart, @AttachLogFileSuccess, @AttachLogFileFailure, @NotifyOn, @Logging, @LogTo, @Priority, @WorkingDir, @LessThan, @LessThanUnit, @MoreThan, @MoreThanUnit, @OnErrObjectName, @OnErrObjectType, @Terminate, @RunOnce, @MsgText1, @MsgText2, @MsgText3, @KeywordExpression, @KeywordMatchCount, @KeywordCondition, @KeywordMatchCase, @ExitCodeExpression, @ExitCodeMatchCount, @ExitCodeCondition, @UserId, @Password, @Interact, @Env, @Retension, @CustomOptions, @SourceFile, @ModUser, @ModDate)";
		/// <summary>
		/// Every column but the key is set, so a saved operation keeps its AppName and Name.
		/// </summary>
		private const string UpdateSql = "Update Operation Set Description = @Description, Operation = @Operation, ParamList = @ParamList, ComputerGroup = @ComputerGroup, SpecificComputer = @SpecificComputer, SchedName = @SchedName, StatusCode = @StatusCode, DateTime = @DateTime, CompDateTime = @CompDateTime, OutputLogFile = @OutputLogFile, OutputAppFile = @OutputAppFile, ExecuteStyle = @ExecuteStyle, Enabled = @Enabled, OnExitAction = @OnExitAction, DelayTime = @DelayTime, Retries = @Retries, AlertName = @AlertName, AlertNameStart = @AlertNameStart, AlertNameSuccess = @AlertNameSuccess, AlertNameFailure = @AlertNameFailure, AttachFileStart = @AttachFileStart, AttachFileSuccess = @AttachFileSuccess, AttachFileFailure = @AttachFileFailure, AttachLogFileStart = @AttachLogFileStart, AttachLogFileSuccess = @AttachLogFileSuccess, AttachLogFileFailure = @AttachLogFileFailure, NotifyOn = @NotifyOn, Logging = @Logging, LogTo = @LogTo, Priority = @Priority, WorkingDir = @WorkingDir, LessThan = @LessThan, LessThanUnit = @LessThanUnit, MoreThan = @MoreThan, MoreThanUnit = @MoreThanUnit, OnErrObjectName = @OnErrObjectName, OnErrObjectType = @OnErrObjectType, Terminate = @Terminate, RunOnce = @RunOnce, MsgText1 = @MsgText1, MsgText2 = @MsgText2, MsgText3 = @MsgText3, KeywordExpression = @KeywordExpression, KeywordMatchCount = @KeywordMatchCount, KeywordCondition = @KeywordCondition, KeywordMatchCase = @KeywordMatchCase, ExitCodeExpression = @ExitCodeExpression, ExitCodeMatchCount = @ExitCodeMatchCount, ExitCodeCondition = @ExitCodeCondition, UserId = @UserId, Password = @Password, Interact = @Interact, Env = @Env, Retension = @Retension, CustomOptions = @CustomOptions, SourceFile = @SourceFile, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And Name = @Name";

		/// <summary>
		/// Inserts a new operation, or updates it; with add, an existing operation throws instead.
		/// </summary>
		public static void Write(OperationData od, bool add)
		{
			// The lock covers both the existence query and the write, so no other Write or Delete
			// of this class in the process runs between them.
			lock (typeLockObject)
			{
				string sql = InsertSql;
				// Only the row count decides the path; for example, one row with add false selects
				// UpdateSql, and zero rows keeps InsertSql.
				if (Database.SB32Database().Read("Select Name From Operation Where AppName = @AppName And Name = @Name", "@AppName", od.AppName, "@Name", od.Name).Rows.Count != 0)
				{
					if (add)
					{
						// The same Msg message number that the Dependency and Job writers raise
						// when the key already exists.
						throw new ApplicationException(Msg.GetMsg(21, od.Name));
					}
					sql = UpdateSql;
				}
				// Several properties map to columns with different names: OperationText feeds
				// Operation, CompletedDateTime feeds CompDateTime, OnErrorObjectName and
				// OnErrorObjectType feed the OnErr columns, and MsgStart, MsgSuccess and
				// MsgFailure feed MsgText1 to MsgText3. Any code reading these columns back must
				// map them the same way.
				new OperationWriter().Write(sql,
					"@AppName", od.AppName, "@Name", od.Name, "@Description", od.Description, "@Operation", od.OperationText,
					"@ParamList", od.ParamList, "@ComputerGroup", od.ComputerGroup, "@SpecificComputer", od.SpecificComputer, "@SchedName", od.SchedName,
					"@StatusCode", od.StatusCode, "@DateTime", od.DateTime, "@CompDateTime", od.CompletedDateTime, "@OutputLogFile", od.OutputLogFile,
					"@OutputAppFile", od.OutputAppFile, "@ExecuteStyle", od.ExecuteStyle, "@Enabled", od.Enabled, "@OnExitAction", od.OnExitAction,
					"@DelayTime", od.DelayTime, "@Retries", od.Retries, "@AlertName", od.AlertName, "@AlertNameStart", od.AlertNameStart,
					"@AlertNameSuccess", od.AlertNameSuccess, "@AlertNameFailure", od.AlertNameFailure, "@AttachFileStart", od.AttachFileStart, "@AttachFileSuccess", od.AttachFileSuccess,
					"@AttachFileFailure", od.AttachFileFailure, "@AttachLogFileStart", od.AttachLogFileStart, "@AttachLogFileSuccess", od.AttachLogFileSuccess, "@AttachLogFileFailure", od.AttachLogFileFailure,
					"@NotifyOn", od.NotifyOn, "@Logging", od.Logging, "@LogTo", od.LogTo, "@Priority", od.Priority,
					"@WorkingDir", od.WorkingDir, "@LessThan", od.LessThan, "@LessThanUnit", od.LessThanUnit, "@MoreThan", od.MoreThan,
					"@MoreThanUnit", od.MoreThanUnit, "@OnErrObjectName", od.OnErrorObjectName, "@OnErrObjectType", od.OnErrorObjectType, "@Terminate", od.Terminate,
					"@RunOnce", od.RunOnce, "@MsgText1", od.MsgStart, "@MsgText2", od.MsgSuccess, "@MsgText3", od.MsgFailure,
					"@KeywordExpression", od.KeywordExpression, "@KeywordMatchCount", od.KeywordMatchCount, "@KeywordCondition", od.KeywordCondition, "@KeywordMatchCase", od.KeywordMatchCase,
					"@ExitCodeExpression", od.ExitCodeExpression, "@ExitCodeMatchCount", od.ExitCodeMatchCount, "@ExitCodeCondition", od.ExitCodeCondition, "@UserId", od.UserId,
					"@Password", od.Password, "@Interact", od.Interact, "@Env", od.Env, "@Retension", od.Retension,
					"@CustomOptions", od.CustomOptions, "@SourceFile", od.SourceFile, "@ModUser", od.ModUser, "@ModDate", DateTime.Now);
			}
		}

		public static void Delete(OperationData od)
		{
			lock (typeLockObject)
			{
				// Removes only the Operation row, by key; other rows that name the operation, such
				// as StepOper entries, are left untouched.
				new OperationWriter().Write("Delete From Operation Where AppName = @AppName And Name = @Name", "@AppName", od.AppName, "@Name", od.Name);
			}
		}

		/// <summary>
		/// Stamps the operation's last start (DateTime) with the current time.
		/// </summary>
		public static void UpdateStartedTime(string appName, string name)
		{
			// Sets only DateTime to the current time; an unknown key updates no rows.
			new OperationWriter().Write("Update Operation Set DateTime = @DateTime Where AppName = @AppName And Name = @Name", "@DateTime", DateTime.Now, "@AppName", appName, "@Name", name);
		}

		/// <summary>
		/// Stamps the operation's last completion (CompDateTime) with the current time.
		/// </summary>
		public static void UpdateCompletedTime(string appName, string name)
		{
			// The completion counterpart, writing only CompDateTime, the column that Write fills
			// from CompletedDateTime.
			new OperationWriter().Write("Update Operation Set CompDateTime = @CompDateTime Where AppName = @AppName And Name = @Name", "@CompDateTime", DateTime.Now, "@AppName", appName, "@Name", name);
		}
	}
}
