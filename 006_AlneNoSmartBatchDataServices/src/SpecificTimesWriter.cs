using System;
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes the specific run times of a schedule (table SchedSpecificTime).
	/// </summary>
	public class SpecificTimesWriter : TableWriter
	{
		private static object typeLockObject = new object();

		/// <summary>
		/// Inserts every SpecificTimeData of the list.
		/// </summary>
		public static void Write(SortedList specificTimes)
		{
			lock (typeLockObject)
			{
				foreach (DictionaryEntry de in specificTimes)
				{
					SpecificTimeData std = (SpecificTimeData)de.Value;
					new SpecificTimesWriter().Write("Insert Into SchedSpecificTime (AppName, SchedName, DayOfWeek, SpecificTime) Values (@AppName, @SchedName, @DayOfWeek, @SpecificTime)",
						"@AppName", std.AppName, "@SchedName", std.SchedName, "@DayOfWeek", std.DayOfWeek, "@SpecificTime", std.SpecificTime);
				}
			}
		}

		/// <summary>
		/// Deletes all specific times of the schedule.
		/// </summary>
		public static void Delete(ScheduleData sd)
		{
			lock (typeLockObject)
			{
				new SpecificTimesWriter().Write("Delete From SchedSpecificTime Where AppName = @AppName And SchedName = @SchedName", "@AppName", sd.AppName, "@SchedName", sd.SchedName);
			}
		}
	}
}
