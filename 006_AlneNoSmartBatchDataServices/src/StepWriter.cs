/*
 * Inserts, updates and deletes rows of the Step table and stamps a step's start and completion
 * times. Write looks the step up with StepReader.ReadRow to pick the insert or the update
 * statement and, when add is set, refuses to overwrite an existing step. Write and Delete hold the
 * class-wide lock. Operations in StepOper are left to StepOperationWriter, so deleting a step here
 * leaves its StepOper rows in place.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes steps (table Step); their operations are written by StepOperationWriter.
	/// </summary>
	public class StepWriter : TableWriter
	{
		private static object typeLockObject = new object();

		private const string InsertSql = "Insert Into Step (AppName, Name, Description, Enabled, ParamList, SchedName, ComputerGroup, StatusCode, DateTime, CompDateTime, RunOnce, RestartOperation, RestartOperationSeqNbr, ParallelMode, ModUser, ModDate) Values (@AppName, @Name, @Description, @Enabled, @ParamList, @SchedName, @ComputerGroup, @StatusCode, @DateTime, @CompDateTime, @RunOnce, @RestartOperation, @RestartOperationSeqNbr, @ParallelMode, @ModUser, @ModDate)";
		private const string UpdateSql = "Update Step Set Description = @Description, Enabled = @Enabled, ParamList = @ParamList, SchedName = @SchedName, ComputerGroup = @ComputerGroup, StatusCode = @StatusCode, DateTime = @DateTime, CompDateTime = @CompDateTime, RunOnce = @RunOnce, RestartOperation = @RestartOperation, RestartOperationSeqNbr = @RestartOperationSeqNbr, ParallelMode = @ParallelMode, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And Name = @Name";

		/// <summary>
		/// Inserts a new step, or updates it; with add, an existing step throws instead.
		/// </summary>
		public static void Write(StepData sd, bool add)
		{
			lock (typeLockObject)
			{
				string sql = InsertSql;
				// ReadRow also loads the step's operations, but only whether it returns null
				// matters here.
				if (StepReader.ReadRow(sd.AppName, sd.Name) != null)
				{
					if (add)
					{
						// Thrown before any statement runs, so the existing row is left unchanged;
						// the message text comes from Msg.
						throw new ApplicationException(Msg.GetMsg(21, sd.Name));
					}
					// AppName and Name stay in the Where clause of UpdateSql, so an update cannot
					// rename a step.
					sql = UpdateSql;
				}
				// ModDate is always the current time, whatever sd.ModDate holds; CompletedDateTime
				// goes into the CompDateTime column.
				new StepWriter().Write(sql, "@AppName", sd.AppName, "@Name", sd.Name, "@Description", sd.Description, "@Enabled", sd.Enabled,
					"@ParamList", sd.ParamList, "@SchedName", sd.SchedName, "@ComputerGroup", sd.ComputerGroup, "@StatusCode", sd.StatusCode,
					"@DateTime", sd.DateTime, "@CompDateTime", sd.CompletedDateTime, "@RunOnce", sd.RunOnce, "@RestartOperation", sd.RestartOperation,
					"@RestartOperationSeqNbr", sd.RestartOperationSeqNbr, "@ParallelMode", sd.ParallelMode, "@ModUser", sd.ModUser, "@ModDate", DateTime.Now);
			}
		}

		public static void Delete(StepData sd)
		{
			lock (typeLockObject)
			{
				new StepWriter().Write("Delete From Step Where AppName = @AppName And Name = @Name", "@AppName", sd.AppName, "@Name", sd.Name);
			}
		}

		/// <summary>
		/// Stamps the step's last start (DateTime) with the current time.
		/// </summary>
		public static void UpdateStartedTime(string appName, string name)
		{
			// Changes only the DateTime column; a step that doesn't exist matches no row, so
			// nothing is written.
			new StepWriter().Write("Update Step Set DateTime = @DateTime Where AppName = @AppName And Name = @Name", "@DateTime", DateTime.Now, "@AppName", appName, "@Name", name);
		}

		/// <summary>
		/// Stamps the step's last completion (CompDateTime) with the current time.
		/// </summary>
		public static void UpdateCompletedTime(string appName, string name)
		{
			new StepWriter().Write("Update Step Set CompDateTime = @CompDateTime Where AppName = @AppName And Name = @Name", "@CompDateTime", DateTime.Now, "@AppName", appName, "@Name", name);
		}
	}
}
