using System;
using System.Collections;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its StepList holds the steps of the last load, keyed AppName+Name.
	/// </summary>
	public class StepListManager
	{
		protected static StepListManager slm = null;
		private SortedList stepList;

		public static StepListManager Instance()
		{
			if (slm == null)
				slm = new StepListManager();

			return slm;
		}

		/// <summary>
		/// With withOperations false, the short list: the steps without their operations.
		/// </summary>
		public static StepListManager Instance(string appName, bool withOperations)
		{
			using (new SyncLockOn(Instance().StepList.SyncRoot, "StepReader", Database.DefaultCollObjectTimeout).Lock())
			{
				slm.StepList.Clear();
				StepReader.ReadAll(slm.StepList, appName, withOperations);
			}
			return slm;
		}

		/// <summary>
		/// Only the steps given to the user (UserObjectObject).
		/// </summary>
		public static StepListManager Instance(string appName, string user)
		{
			using (new SyncLockOn(Instance().StepList.SyncRoot, "StepReader", Database.DefaultCollObjectTimeout).Lock())
			{
				slm.StepList.Clear();
				StepReader.ReadAllByUser(slm.StepList, appName, user);
			}
			return slm;
		}

		/// <summary>
		/// Enabled steps whose enabled schedule runs today; a new list on each call.
		/// </summary>
		public static SortedList TodayItems(string appName)
		{
			SortedList todayList = new SortedList();
			StepReader.ReadToday(todayList, appName);
			return todayList;
		}

		public static SortedList ScheduledByDate(DateTime dateTime)
		{
			SortedList schedList = new SortedList();
			StepReader.ReadScheduledByDate(schedList, dateTime);
			return schedList;
		}

		/// <summary>
		/// The steps that hold the operation.
		/// </summary>
		public static SortedList ContainedInSteps(string appName, string operationName)
		{
			SortedList list = new SortedList();
			StepReader.ReadContainingOperation(list, appName, operationName);
			return list;
		}

		public SortedList StepList
		{
			get
			{
				if (stepList == null)
				{
					stepList = new SortedList();
				}
				return stepList;
			}
		}
	}
}
