/*
 * Loads jobs from the Job table, joined to their schedule, each with its steps in order. Every
 * public query appends its own Where or join clause to one shared select. The private Read turns
 * each row into a JobData through Populate, then issues one more query per job for its steps.
 * Callers receive either the first result or the results merged into a SortedList keyed by AppName
 * followed by Name. For a job with no schedule row, the schedule fields are not set from the row.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads jobs (table Job) with their steps (JobStep) and the state of their schedule.
	/// </summary>
	public class JobReader : Reader
	{
		static Database db = Database.SB32Database();

		/// <summary>
		/// A Left Join, so a job whose SchedName matches no schedule is still returned, with the
		/// four aliased schedule columns as DBNull; every where string passed to Read is appended
		/// directly after this text and must begin with a space.
		/// </summary>
		private const string SelectSql = "Select Job.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Job Left Join Schedule On Schedule.AppName = Job.AppName And Schedule.SchedName = Job.SchedName";

		/// <summary>
		/// Null when the job does not exist.
		/// </summary>
		public static JobData ReadRow(string appName, string name)
		{
			// AppName and Name identify a job, so at most one row is expected; JobWriter.Write
			// treats a null result here as the cue to insert rather than update.
			return First(Read(" Where Job.AppName = @AppName And Job.Name = @Name", "@AppName", appName, "@Name", name));
		}

		/// <summary>
		/// The first job that uses the schedule, or null.
		/// </summary>
		public static JobData ReadWithSchedule(string appName, string schedName)
		{
			// Several jobs may share a schedule; which one comes first depends on the row order
			// the database returns.
			return First(Read(" Where Job.AppName = @AppName And Job.SchedName = @SchedName", "@AppName", appName, "@SchedName", schedName));
		}

		/// <summary>
		/// The name of the first dependency on the job, or null.
		/// </summary>
		public static string ReadExistsInDepend(JobData jd)
		{
			// Matches dependencies whose ObjectType is the text of ObjectTypes.Job and whose
			// ObjectName is this job's name, within the same application.
			DataTable dt = db.Read("Select Name From Depend Where AppName = @AppName And ObjectType = @ObjectType And ObjectName = @ObjectName", "@AppName", jd.AppName, "@ObjectType", ObjectTypes.Job.ToString(), "@ObjectName", jd.Name);
			return dt.Rows.Count == 0 ? null : dt.Rows[0]["Name"].ToString();
		}

		/// <summary>
		/// Merges into the caller's list rather than replacing it, so the caller clears it first
		/// when a fresh load is wanted, as JobListManager does.
		/// </summary>
		public static void ReadAll(SortedList list, string appName)
		{
			Add(list, Read(" Where Job.AppName = @AppName", "@AppName", appName));
		}

		public static void ReadAllByUser(SortedList list, string appName, string user)
		{
			// The inner join keeps only jobs that have a UserObjectObject row for this user and
			// application with ObjectType Job.
			Add(list, Read(" Inner Join UserObjectObject uoo On uoo.AppName = Job.AppName And uoo.UserObjectName = Job.Name Where uoo.AppName = @AppName And uoo.UserName = @UserName And uoo.ObjectType = @ObjectType", "@AppName", appName, "@UserName", user, "@ObjectType", ObjectTypes.Job.ToString()));
		}

		public static void ReadToday(SortedList list, string appName)
		{
			// DateTime.Today is midnight, so only a NextRunDate stored as exactly that value
			// matches. The Schedule conditions also drop jobs without a schedule, because their
			// DBNull columns fail the comparisons.
			Add(list, Read(" Where Job.AppName = @AppName And Job.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate = @NextRunDate", "@AppName", appName, "@NextRunDate", DateTime.Today));
		}

		public static void ReadScheduledByDate(SortedList list, DateTime dateTime)
		{
			// Not limited to one application. Date drops the time of day, so a call at 14:30 still
			// selects every enabled schedule due that day or earlier.
			Add(list, Read(" Where Job.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate <= @DateTime", "@DateTime", dateTime.Date));
		}

		public static void ReadContainingOperation(SortedList list, string appName, string operationName)
		{
			// Selects jobs that have a step whose StepOper rows list the operation; the In test
			// returns each job once, even when several of its steps hold the operation.
			Add(list, Read(" Where Job.AppName = @AppName And Job.Name In (Select JobStep.JobName From JobStep Inner Join StepOper On StepOper.AppName = JobStep.AppName And StepOper.StepName = JobStep.StepName Where JobStep.AppName = @AppName And StepOper.OperationName = @OperationName)", "@AppName", appName, "@OperationName", operationName));
		}

		public static void ReadContainingStep(SortedList list, string appName, string stepName)
		{
			Add(list, Read(" Where Job.AppName = @AppName And Job.Name In (Select JobName From JobStep Where AppName = @AppName And StepName = @StepName)", "@AppName", appName, "@StepName", stepName));
		}

		/// <summary>
		/// Returns the jobs in the order the database returns them; each one already carries its
		/// steps.
		/// </summary>
		private static ArrayList Read(string where, params object[] parameters)
		{
			ArrayList jobs = new ArrayList();
			foreach (DataRow dr in db.Read(SelectSql + where, parameters).Rows)
			{
				JobData jd = new JobData();
				Populate(jd, dr);
				// One extra JobStep query per job row, so a load of n jobs costs n+1 queries.
				jd.JobSteps = ReadJobSteps(jd.AppName, jd.Name);
				jobs.Add(jd);
			}
			return jobs;
		}

		private static JobData First(ArrayList jobs)
		{
			// Null for an empty list, which is how ReadRow and ReadWithSchedule report that
			// nothing was found.
			return jobs.Count == 0 ? null : (JobData)jobs[0];
		}

		private static void Add(SortedList list, ArrayList jobs)
		{
			foreach (JobData jd in jobs)
			{
				// The indexer replaces an entry with the same key instead of throwing, so a job
				// returned twice by a query ends up once in the list.
				list[jd.AppName + jd.Name] = jd;
			}
		}

		/// <summary>
		/// Keyed by SeqNbr, so the steps stand in their order.
		/// </summary>
		private static SortedList ReadJobSteps(string appName, string jobName)
		{
			// Keyed by SeqNbr through SortedList.Add, which throws if two steps of the job carry
			// the same SeqNbr.
			SortedList jobSteps = new SortedList();
			foreach (DataRow dr in db.Read("Select * From JobStep Where AppName = @AppName And JobName = @JobName", "@AppName", appName, "@JobName", jobName).Rows)
			{
				JobStepData jsd = new JobStepData();
				jsd.AppName = SetField(jsd.AppName, dr["AppName"]);
				jsd.JobName = SetField(jsd.JobName, dr["JobName"]);
				jsd.StepName = SetField(jsd.StepName, dr["StepName"]);
				jsd.SeqNbr = SetField(jsd.SeqNbr, dr["SeqNbr"]);
				jsd.ModUser = SetField(jsd.ModUser, dr["ModUser"]);
				jsd.ModDate = SetField(jsd.ModDate, dr["ModDate"]);
				jobSteps.Add(jsd.SeqNbr, jsd);
			}
			return jobSteps;
		}

		/// <summary>
		/// Copies the Job columns into jd; the CompDateTime column becomes CompletedDateTime, the
		/// name JobWriter reads back when saving.
		/// </summary>
		private static void Populate(JobData jd, DataRow dr)
		{
			jd.AppName = SetField(jd.AppName, dr["AppName"]);
			jd.Name = SetField(jd.Name, dr["Name"]);
			jd.Description = SetField(jd.Description, dr["Description"]);
			jd.Enabled = SetField(jd.Enabled, dr["Enabled"]);
			jd.ParamList = SetField(jd.ParamList, dr["ParamList"]);
			jd.SchedName = SetField(jd.SchedName, dr["SchedName"]);
			jd.ComputerGroup = SetField(jd.ComputerGroup, dr["ComputerGroup"]);
			jd.StatusCode = SetField(jd.StatusCode, dr["StatusCode"]);
			jd.DateTime = SetField(jd.DateTime, dr["DateTime"]);
			jd.CompletedDateTime = SetField(jd.CompletedDateTime, dr["CompDateTime"]);
			jd.RunOnce = SetField(jd.RunOnce, dr["RunOnce"]);
			jd.RestartStepName = SetField(jd.RestartStepName, dr["RestartStepName"]);
			jd.RestartStepSeqNbr = SetField(jd.RestartStepSeqNbr, dr["RestartStepSeqNbr"]);
			jd.RestartOperationName = SetField(jd.RestartOperationName, dr["RestartOperationName"]);
			jd.RestartOperationSeqNbr = SetField(jd.RestartOperationSeqNbr, dr["RestartOperationSeqNbr"]);
			jd.ModUser = SetField(jd.ModUser, dr["ModUser"]);
			jd.ModDate = SetField(jd.ModDate, dr["ModDate"]);
			// The schedule columns are DBNull for a job without a schedule.
			if (dr["NextRunDate"] != DBNull.Value)
			{
				jd.NextRunDate = SetField(jd.NextRunDate, dr["NextRunDate"]);
				jd.ScheduleEnabled = SetField(jd.ScheduleEnabled, dr["ScheduleEnabled"]);
				jd.ScheduleStartTime = SetField(jd.ScheduleStartTime, dr["ScheduleStartTime"]);
				// RunAllDay is passed through SetField with 0 as the current value and then cast,
				// so the stored number must match a ScheduleRecurringOptions value.
				jd.RunBetween = (ScheduleRecurringOptions)SetField(0, dr["RunAllDay"]);
			}
		}
	}
}
