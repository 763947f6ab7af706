using System;
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes the specific dates of a schedule (table SchedSpecificDates).
	/// </summary>
	public class SpecificDateWriter : TableWriter
	{
		private static object typeLockObject = new object();

		/// <summary>
		/// Inserts every SpecificDateData of the list.
		/// </summary>
		public static void Write(SortedList specificDates)
		{
			lock (typeLockObject)
			{
				foreach (DictionaryEntry de in specificDates)
				{
					SpecificDateData sdd = (SpecificDateData)de.Value;
					new SpecificDateWriter().Write("Insert Into SchedSpecificDates (AppName, SchedName, Date, Type) Values (@AppName, @SchedName, @Date, @Type)",
						"@AppName", sdd.AppName, "@SchedName", sdd.SchedName, "@Date", sdd.Date, "@Type", sdd.Type);
				}
			}
		}

		/// <summary>
		/// Deletes all specific dates of the schedule.
		/// </summary>
		public static void Delete(ScheduleData sd)
		{
			lock (typeLockObject)
			{
				new SpecificDateWriter().Write("Delete From SchedSpecificDates Where AppName = @AppName And SchedName = @SchedName", "@AppName", sd.AppName, "@SchedName", sd.SchedName);
			}
		}

		/// <summary>
		/// Deletes the dates before today of every schedule.
		/// </summary>
		public static void DeleteLessThanToday()
		{
			lock (typeLockObject)
			{
				new SpecificDateWriter().Write("Delete From SchedSpecificDates Where Date < @Today", "@Today", DateTime.Today);
			}
		}
	}
}
