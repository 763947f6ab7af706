/*
 * One specific time of day with a day-of-week number, attached to a named schedule. ScheduleData
 * keeps these in its SpecificTimes list.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Summary description for Specific_TimeData.
	/// </summary>
	[Serializable]
	public class SpecificTimeData : IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string schedName = string.Empty;
		/// <summary>
		/// A plain int, not ScheduleOnDayOfWeek, and its range is not checked.
		/// </summary>
		private int dayOfWeek;
		private DateTime specificTime;
		#endregion

		//
		// Accessors
		//
		#region Public Properties

		public string AppName
		{
			get
			{
				return appName;
			}
			set
			{
				appName = value;
			}
		}

		public string SchedName
		{
			get
			{
				return schedName;
			}

			set
			{
				schedName = value;
			}
		}

		public int DayOfWeek
		{
			get
			{
				return dayOfWeek;
			}

			set
			{
				dayOfWeek = value;
			}
		}
		
		public DateTime SpecificTime
		{
			get
			{
				return specificTime;
			}

			set
			{
				specificTime = DateTimeValue.SetDateTime(value);

				// After DateTimeValue.SetDateTime, seconds and milliseconds are zeroed, e.g.
				// 09:15:42.250 becomes 09:15:00.000. Times that differ only in seconds are
				// therefore stored as equal.
				specificTime = new DateTime(specificTime.Year, specificTime.Month, specificTime.Day, specificTime.Hour, specificTime.Minute, 0, 0);
			}
		}
		#endregion Public Properties
	}
}
