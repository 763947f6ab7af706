/*
 * Keeps one shared ScheduleListManager whose ScheduleList is cleared and refilled by
 * ScheduleReader for one application on each call of Instance(appName).
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its ScheduleList holds the schedules of the last load, keyed
	/// AppName+SchedName.
	/// </summary>
	public class ScheduleListManager
	{
		protected static ScheduleListManager slm = null;
		private SortedList scheduleList;

		public static ScheduleListManager Instance()
		{
			if (slm == null)
				slm = new ScheduleListManager();

			return slm;
		}

		public static ScheduleListManager Instance(string appName)
		{
			// Clearing and reading inside one timed lock means code that locks the same SyncRoot
			// never sees schedules from two applications mixed together.
			using (new SyncLockOn(Instance().ScheduleList.SyncRoot, "ScheduleReader", Database.DefaultCollObjectTimeout).Lock())
			{
				slm.ScheduleList.Clear();
				ScheduleReader.ReadAll(slm.ScheduleList, appName);
			}
			return slm;
		}

		public SortedList ScheduleList
		{
			get
			{
				if (scheduleList == null)
				{
					scheduleList = new SortedList();
				}
				return scheduleList;
			}
		}
	}
}
