using System;
using System.Collections;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its JobList holds the jobs of the last load, keyed AppName+Name, each
	/// with its steps.
	/// </summary>
	public class JobListManager
	{
		protected static JobListManager jlm = null;
		private SortedList jobList;

		public static JobListManager Instance()
		{
			if (jlm == null)
				jlm = new JobListManager();

			return jlm;
		}

		public static JobListManager Instance(string appName)
		{
			using (new SyncLockOn(Instance().JobList.SyncRoot, "JobReader", Database.DefaultCollObjectTimeout).Lock())
			{
				jlm.JobList.Clear();
				JobReader.ReadAll(jlm.JobList, appName);
			}
			return jlm;
		}

		/// <summary>
		/// Only the jobs given to the user (UserObjectObject).
		/// </summary>
		public static JobListManager Instance(string appName, string user)
		{
			using (new SyncLockOn(Instance().JobList.SyncRoot, "JobReader", Database.DefaultCollObjectTimeout).Lock())
			{
				jlm.JobList.Clear();
				JobReader.ReadAllByUser(jlm.JobList, appName, user);
			}
			return jlm;
		}

		/// <summary>
		/// Enabled jobs whose enabled schedule runs today; a new list on each call.
		/// </summary>
		public static SortedList TodayItems(string appName)
		{
			SortedList todayList = new SortedList();
			JobReader.ReadToday(todayList, appName);
			return todayList;
		}

		/// <summary>
		/// Enabled jobs of every application whose enabled schedule is due on or before the day.
		/// </summary>
		public static SortedList ScheduledByDate(DateTime dateTime)
		{
			SortedList schedList = new SortedList();
			JobReader.ReadScheduledByDate(schedList, dateTime);
			return schedList;
		}

		/// <summary>
		/// The jobs with a step that holds the operation.
		/// </summary>
		public static SortedList ContainedInJobs(string appName, string operationName)
		{
			SortedList list = new SortedList();
			JobReader.ReadContainingOperation(list, appName, operationName);
			return list;
		}

		/// <summary>
		/// The jobs that hold the step.
		/// </summary>
		public static SortedList ContainedInSteps(string appName, string stepName)
		{
			SortedList list = new SortedList();
			JobReader.ReadContainingStep(list, appName, stepName);
			return list;
		}

		public SortedList JobList
		{
			get
			{
				if (jobList == null)
				{
					jobList = new SortedList();
				}
				return jobList;
			}
		}
	}
}
