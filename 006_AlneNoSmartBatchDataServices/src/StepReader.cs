/*
 * Loads steps from the Step table, each joined to its schedule, and optionally the step's
 * operations from StepOper. Every public reader builds a Where tail and passes it to Read, which
 * appends it to SelectSql, fills a StepData per row through Populate and, when asked, attaches a
 * SortedList of operations from ReadStepOperations. First and Add then shape the result: either
 * the first step or null, or entries in the caller's SortedList keyed AppName+Name.
 * ReadExistsInDepend and ReadExistsInJob tell whether other tables still refer to a step.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads steps (table Step) with their operations (StepOper) and the state of their schedule.
	/// </summary>
	public class StepReader : Reader
	{
		static Database db = Database.SB32Database();

		/// <summary>
		/// A left join, so steps with no schedule still come back, with their schedule columns as
		/// DBNull; the Where tails appended to this string may test Schedule columns.
		/// </summary>
		private const string SelectSql = "Select Step.*, Schedule.Enabled AS ScheduleEnabled, Schedule.NextRunDate AS NextRunDate, Schedule.StartTime AS ScheduleStartTime, Schedule.RunAllDay As RunAllDay From Step Left Join Schedule On Schedule.AppName = Step.AppName And Schedule.SchedName = Step.SchedName";

		/// <summary>
		/// Null when the step does not exist.
		/// </summary>
		public static StepData ReadRow(string appName, string name)
		{
			// Loads operations too, so the step comes back complete, at the cost of one extra
			// StepOper query.
			return First(Read(true, " Where Step.AppName = @AppName And Step.Name = @Name", "@AppName", appName, "@Name", name));
		}

		/// <summary>
		/// The first step that uses the schedule, or null.
		/// </summary>
		public static StepData ReadWithSchedule(string appName, string schedName)
		{
			// Operations are not loaded. When several steps use the schedule, which one comes
			// first depends on the database's row order, because the query has no Order By.
			return First(Read(false, " Where Step.AppName = @AppName And Step.SchedName = @SchedName", "@AppName", appName, "@SchedName", schedName));
		}

		/// <summary>
		/// The name of the first dependency on the step, or null.
		/// </summary>
		public static string ReadExistsInDepend(StepData sd)
		{
			// ObjectTypes.Step.ToString() gives the member name, which is the form in which object
			// types are stored.
			DataTable dt = db.Read("Select Name From Depend Where AppName = @AppName And ObjectType = @ObjectType And ObjectName = @ObjectName", "@AppName", sd.AppName, "@ObjectType", ObjectTypes.Step.ToString(), "@ObjectName", sd.Name);
			return dt.Rows.Count == 0 ? null : dt.Rows[0]["Name"].ToString();
		}

		/// <summary>
		/// The name of the first job that holds the step, or null.
		/// </summary>
		public static string ReadExistsInJob(StepData sd)
		{
			DataTable dt = db.Read("Select JobName From JobStep Where AppName = @AppName And StepName = @StepName", "@AppName", sd.AppName, "@StepName", sd.Name);
			return dt.Rows.Count == 0 ? null : dt.Rows[0]["JobName"].ToString();
		}

		public static void ReadAll(SortedList list, string appName, bool withOperations)
		{
			Add(list, Read(withOperations, " Where Step.AppName = @AppName", "@AppName", appName));
		}

		public static void ReadAllByUser(SortedList list, string appName, string user)
		{
			// The inner join keeps only steps the user holds. The join does not compare
			// ObjectType, so only the ObjectType filter in the Where clause limits the matches to
			// step entries.
			Add(list, Read(true, " Inner Join UserObjectObject uoo On uoo.AppName = Step.AppName And uoo.UserObjectName = Step.Name Where uoo.AppName = @AppName And uoo.UserName = @UserName And uoo.ObjectType = @ObjectType", "@AppName", appName, "@UserName", user, "@ObjectType", ObjectTypes.Step.ToString()));
		}

		public static void ReadToday(SortedList list, string appName)
		{
			// Testing Schedule.Enabled in the Where clause drops steps without a schedule, since a
			// comparison with NULL never holds. DateTime.Today is midnight, so only a NextRunDate
			// stored at exactly midnight of today matches.
			Add(list, Read(true, " Where Step.AppName = @AppName And Step.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate = @NextRunDate", "@AppName", appName, "@NextRunDate", DateTime.Today));
		}

		public static void ReadScheduledByDate(SortedList list, DateTime dateTime)
		{
			// dateTime.Date cuts off the time, e.g. 14:30 becomes 00:00 of the same day, so every
			// enabled step due on or before that day is returned, across all applications.
			Add(list, Read(true, " Where Step.Enabled <> 0 And Schedule.Enabled <> 0 And Schedule.NextRunDate <= @DateTime", "@DateTime", dateTime.Date));
		}

		public static void ReadContainingOperation(SortedList list, string appName, string operationName)
		{
			// @AppName appears twice in the SQL but is passed only once.
			Add(list, Read(true, " Where Step.AppName = @AppName And Step.Name In (Select StepName From StepOper Where AppName = @AppName And OperationName = @OperationName)", "@AppName", appName, "@OperationName", operationName));
		}

		private static ArrayList Read(bool withOperations, string where, params object[] parameters)
		{
			ArrayList steps = new ArrayList();
			// With withOperations set, each row costs one further query for its operations.
			foreach (DataRow dr in db.Read(SelectSql + where, parameters).Rows)
			{
				StepData sd = new StepData();
				Populate(sd, dr);
				if (withOperations)
				{
					sd.StepOperations = ReadStepOperations(sd.AppName, sd.Name);
				}
				steps.Add(sd);
			}
			return steps;
		}

		private static StepData First(ArrayList steps)
		{
			return steps.Count == 0 ? null : (StepData)steps[0];
		}

		private static void Add(SortedList list, ArrayList steps)
		{
			foreach (StepData sd in steps)
			{
				// Indexer assignment: a second row with the same key replaces the first, so a step
				// that matches twice appears once.
				list[sd.AppName + sd.Name] = sd;
			}
		}

		/// <summary>
		/// Keyed by SeqNbr, so the operations stand in their order.
		/// </summary>
		private static SortedList ReadStepOperations(string appName, string stepName)
		{
			SortedList stepOperations = new SortedList();
			foreach (DataRow dr in db.Read("Select * From StepOper Where AppName = @AppName And StepName = @StepName", "@AppName", appName, "@StepName", stepName).Rows)
			{
				StepOperationData sod = new StepOperationData();
				sod.AppName = SetField(sod.AppName, dr["AppName"]);
				sod.StepName = SetField(sod.StepName, dr["StepName"]);
				sod.OperationName = SetField(sod.OperationName, dr["OperationName"]);
				sod.SeqNbr = SetField(sod.SeqNbr, dr["SeqNbr"]);
				sod.ModUser = SetField(sod.ModUser, dr["ModUser"]);
				sod.ModDate = SetField(sod.ModDate, dr["ModDate"]);
				// Add, unlike the indexer, throws ArgumentException when two rows of the step
				// share a SeqNbr.
				stepOperations.Add(sod.SeqNbr, sod);
			}
			return stepOperations;
		}

		private static void Populate(StepData sd, DataRow dr)
		{
			sd.AppName = SetField(sd.AppName, dr["AppName"]);
			sd.Name = SetField(sd.Name, dr["Name"]);
			sd.Description = SetField(sd.Description, dr["Description"]);
			sd.Enabled = SetField(sd.Enabled, dr["Enabled"]);
			sd.ParamList = SetField(sd.ParamList, dr["ParamList"]);
			sd.SchedName = SetField(sd.SchedName, dr["SchedName"]);
			sd.ComputerGroup = SetField(sd.ComputerGroup, dr["ComputerGroup"]);
			sd.StatusCode = SetField(sd.StatusCode, dr["StatusCode"]);
			sd.DateTime = SetField(sd.DateTime, dr["DateTime"]);
			sd.CompletedDateTime = SetField(sd.CompletedDateTime, dr["CompDateTime"]);
			sd.RunOnce = SetField(sd.RunOnce, dr["RunOnce"]);
			sd.RestartOperation = SetField(sd.RestartOperation, dr["RestartOperation"]);
			sd.RestartOperationSeqNbr = SetField(sd.RestartOperationSeqNbr, dr["RestartOperationSeqNbr"]);
			sd.ParallelMode = SetField(sd.ParallelMode, dr["ParallelMode"]);
			sd.ModUser = SetField(sd.ModUser, dr["ModUser"]);
			sd.ModDate = SetField(sd.ModDate, dr["ModDate"]);
			// The schedule columns are DBNull for a step without a schedule.
			if (dr["NextRunDate"] != DBNull.Value)
			{
				// Only NextRunDate is tested. The other three schedule columns are read only
				// inside this branch, so for a step with no schedule they keep their StepData
				// defaults.
				sd.NextRunDate = SetField(sd.NextRunDate, dr["NextRunDate"]);
				sd.ScheduleEnabled = SetField(sd.ScheduleEnabled, dr["ScheduleEnabled"]);
				sd.ScheduleStartTime = SetField(sd.ScheduleStartTime, dr["ScheduleStartTime"]);
				// RunAllDay is read as an int and cast to ScheduleRecurringOptions.
				sd.RunBetween = (ScheduleRecurringOptions)SetField(0, dr["RunAllDay"]);
			}
		}
	}
}
