/*
 * Saves Job rows keyed by AppName and Name, and stamps their start and completion times. Write
 * asks JobReader.ReadRow whether the key exists, to choose between insert and update. It throws on
 * an existing key when add is set, and it sets ModDate to the current time. Delete removes only
 * the Job row; JobStep rows are handled by JobStepWriter.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes jobs (table Job); their steps are written by JobStepWriter.
	/// </summary>
	public class JobWriter : TableWriter
	{
		/// <summary>
		/// Shared by Write and Delete within the process, so the existence check and the write that
		/// follows stay together.
		/// </summary>
		private static object typeLockObject = new object();

		private const string InsertSql = "Insert Into Job (AppName, Name, Description, Enabled, ParamList, SchedName, ComputerGroup, StatusCode, DateTime, CompDateTime, RunOnce, RestartStepName, RestartStepSeqNbr, RestartOperationName, RestartOperationSeqNbr, ModUser, ModDate) Values (@AppName, @Name, @Description, @Enabled, @ParamList, @SchedName, @ComputerGroup, @StatusCode, @DateTime, @CompDateTime, @RunOnce, @RestartStepName, @RestartStepSeqNbr, @RestartOperationName, @RestartOperationSeqNbr, @ModUser, @ModDate)";
		/// <summary>
		/// AppName and Name are used only in the Where clause, so an update keeps the job's key.
		/// </summary>
		private const string UpdateSql = "Update Job Set Description = @Description, Enabled = @Enabled, ParamList = @ParamList, SchedName = @SchedName, ComputerGroup = @ComputerGroup, StatusCode = @StatusCode, DateTime = @DateTime, CompDateTime = @CompDateTime, RunOnce = @RunOnce, RestartStepName = @RestartStepName, RestartStepSeqNbr = @RestartStepSeqNbr, RestartOperationName = @RestartOperationName, RestartOperationSeqNbr = @RestartOperationSeqNbr, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And Name = @Name";

		/// <summary>
		/// Inserts a new job, or updates it; with add, an existing job throws instead.
		/// </summary>
		public static void Write(JobData jd, bool add)
		{
			lock (typeLockObject)
			{
				string sql = InsertSql;
				// ReadRow loads the full job and its steps; here only the null test matters.
				if (JobReader.ReadRow(jd.AppName, jd.Name) != null)
				{
					if (add)
					{
						// Raised before any statement runs, so the existing job is left as it was.
						throw new ApplicationException(Msg.GetMsg(21, jd.Name));
					}
					sql = UpdateSql;
				}
				// CompletedDateTime feeds the CompDateTime column, the column JobReader.Populate
				// reads back into the same property; ModDate comes from the clock rather than from
				// jd.
				new JobWriter().Write(sql, "@AppName", jd.AppName, "@Name", jd.Name, "@Description", jd.Description, "@Enabled", jd.Enabled,
					"@ParamList", jd.ParamList, "@SchedName", jd.SchedName, "@ComputerGroup", jd.ComputerGroup, "@StatusCode", jd.StatusCode,
					"@DateTime", jd.DateTime, "@CompDateTime", jd.CompletedDateTime, "@RunOnce", jd.RunOnce, "@RestartStepName", jd.RestartStepName,
					"@RestartStepSeqNbr", jd.RestartStepSeqNbr, "@RestartOperationName", jd.RestartOperationName,
					"@RestartOperationSeqNbr", jd.RestartOperationSeqNbr, "@ModUser", jd.ModUser, "@ModDate", DateTime.Now);
			}
		}

		public static void Delete(JobData jd)
		{
			lock (typeLockObject)
			{
				// Leaves the job's JobStep rows in place; JobStepWriter.Delete removes those.
				new JobWriter().Write("Delete From Job Where AppName = @AppName And Name = @Name", "@AppName", jd.AppName, "@Name", jd.Name);
			}
		}

		/// <summary>
		/// Stamps the job's last start (DateTime) with the current time.
		/// </summary>
		public static void UpdateStartedTime(string appName, string name)
		{
			// Touches only DateTime; for a key with no row, the update changes nothing.
			new JobWriter().Write("Update Job Set DateTime = @DateTime Where AppName = @AppName And Name = @Name", "@DateTime", DateTime.Now, "@AppName", appName, "@Name", name);
		}

		/// <summary>
		/// Stamps the job's last completion (CompDateTime) with the current time.
		/// </summary>
		public static void UpdateCompletedTime(string appName, string name)
		{
			// The completion counterpart, writing only CompDateTime, the column that Write fills
			// from CompletedDateTime.
			new JobWriter().Write("Update Job Set CompDateTime = @CompDateTime Where AppName = @AppName And Name = @Name", "@CompDateTime", DateTime.Now, "@AppName", appName, "@Name", name);
		}
	}
}
