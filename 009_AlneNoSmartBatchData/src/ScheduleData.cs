/*
 * Holds one named schedule for an application: how often it recurs, on which days and times, the
 * window in which it is active, whether it is enabled, its next run date, and lists of specific
 * dates and times. The constructor fills every schedule date with the LowDate or HighDate
 * sentinel. The setters then normalize values: times lose their seconds, the next run date loses
 * its time of day, and the other dates pass through DateTimeValue.SetDateTime. ScheduleDataAudit
 * copies an instance into a flat form.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Summary description for Schedule.
	/// </summary>
	[Serializable]
	public class ScheduleData : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string schedName = string.Empty;
		private string newSchedName = string.Empty;
		private string description = string.Empty;
		/// <summary>
		/// A new schedule is Weekly, with interval 0 and day of month 0, until set.
		/// </summary>
		private ScheduleTypes frequencyType = ScheduleTypes.Weekly;
		private int freqInterval = 0;
		private long dayOfMonth = 0;
		private ScheduleOnDayOfWeek dayOfWeek;
		private DateTime durStartDate;
		private DateTime durEndDate;
		private ScheduleStartupOptions scheduleStartupOptions;
		private int freqMinutes;
		private DateTime startTime;
		private DateTime endTime;
		private bool enabled;
		private ScheduleRecurringOptions runBetween;
		private ScheduleRecurringTime fromTime;
		private DateTime startDate;
		private DateTime endDate;
		private DateTime nextRunDate;
		private int status = 0;
		/// <summary>
		/// Null until assigned. ScheduleDataAudit checks for null and reads each value as a
		/// SpecificDateData, or as a SpecificTimeData for SpecificTimes.
		/// </summary>
		private SortedList specificDates;
		private SortedList specificTimes;
		/// <summary>
		/// Both sentinels are public, static and writable. Convert.ToDateTime parses them once,
		/// under the culture that is current when the type is initialized.
		/// </summary>
		public static DateTime HighDate = Convert.ToDateTime("2500-12-31 11:59:59PM");
		public static DateTime LowDate = Convert.ToDateTime("1800-01-01 12:00:00 AM");
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		public ScheduleData()
		{
			// Every schedule date except DurEndDate starts at LowDate, and DurEndDate starts at
			// HighDate, so an active window that is never set spans the whole sentinel range.
			// Assigning through the setters applies their normalizing to these values.
			StartDate = LowDate;
			EndDate = LowDate;
			DurStartDate = LowDate;
			DurEndDate = HighDate;
			StartTime = LowDate;
			EndTime = LowDate;
			NextRunDate = LowDate;
		}
		#endregion Constructors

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

		public string NewSchedName
		{
			get
			{
				return newSchedName;
			}

			set
			{
				newSchedName = value;
			}
		}
		
		
		
		public string Description
		{
			get
			{
				return description;
			}

			set
			{
				description = value;
			}
		}

		public ScheduleTypes FrequencyType
		{
			get
			{
				return frequencyType;
			}

			set
			{
				frequencyType = value;
			}
		}

		public int FreqInterval
		{
			get
			{
				return freqInterval;
			}

			set
			{
				freqInterval = value;
			}
		}
		
		public long DayOfMonth
		{
			get
			{
				return dayOfMonth;
			}

			set
			{
				dayOfMonth = value;
			}
		}
		
		public ScheduleOnDayOfWeek DayOfWeek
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
		
		public DateTime DurStartDate
		{
			get
			{
				return durStartDate;
			}

			set
			{
				durStartDate = DateTimeValue.SetDateTime(value);
			}
		}
		
		public DateTime DurEndDate
		{
			get
			{
				return durEndDate;
			}

			set
			{
				durEndDate = DateTimeValue.SetDateTime(value);
			}
		}
		
		public ScheduleStartupOptions ScheduleStartup
		{
			get
			{
				return scheduleStartupOptions;
			}

			set
			{
				scheduleStartupOptions = value;
			}
		}
		
		public int FreqMinutes
		{
			get
			{
				return freqMinutes;
			}

			set
			{
				freqMinutes = value;
			}
		}
		
		public DateTime StartTime
		{
			get
			{
				return startTime;
			}

			set
			{
				// Keeps year through minute and sets seconds to 0, which also drops milliseconds,
				// e.g. 14:37:52.5 becomes 14:37:00. The new value's Kind is Unspecified.
				startTime = new DateTime(value.Year, value.Month, value.Day
					, value.Hour, value.Minute, 0);
			}
		}
		
		public DateTime EndTime
		{
			get
			{
				return endTime;
			}

			set
			{
				endTime = new DateTime(value.Year, value.Month, value.Day
					, value.Hour, value.Minute, 0);
			}
		}
		
		public bool Enabled
		{
			get
			{
				return enabled;
			}

			set
			{
				enabled = value;
			}
		}
		
		public ScheduleRecurringOptions RunBetween
		{
			get
			{
				return runBetween;
			}

			set
			{
				runBetween = value;
			}
		}
		
		public ScheduleRecurringTime FromTime
		{
			get
			{
				return fromTime;
			}

			set
			{
				fromTime = value;
			}
		}
		
		public DateTime StartDate
		{
			get
			{
				return startDate;
			}

			set
			{
				startDate = DateTimeValue.SetDateTime(value);
			}
		}
		
		public DateTime EndDate
		{
			get
			{
				return endDate;
			}

			set
			{
				endDate = DateTimeValue.SetDateTime(value);
			}
		}
		
		
		public DateTime NextRunDate
		{
			get
			{
				return nextRunDate;
			}

			set
			{
				// After DateTimeValue.SetDateTime the time of day is cut to midnight, e.g. a value
				// at 17:45 becomes 00:00 of the same day.
				DateTime newDateTime = DateTimeValue.SetDateTime(value);
				nextRunDate = new DateTime(newDateTime.Year, newDateTime.Month, newDateTime.Day, 0, 0, 0, 0);
			}
		}
		
		public int Status
		{
			get
			{
				return status;
			}

			set
			{
				status = value;
			}
		}
		
		public string ModUser
		{
			get
			{
				return modUser;
			}
			set
			{
				modUser = value;
			}
		}
		public DateTime ModDate
		{
			get
			{
				return modDate;
			}
			set
			{
				modDate = DateTimeValue.SetDateTime(value);
			}
		}
		
		public SortedList SpecificDates
		{
			get
			{
				return specificDates;
			}

			set
			{
				specificDates = value;
			}
		}


		
		public SortedList SpecificTimes
		{
			get
			{
				return specificTimes;
			}

			set
			{
				specificTimes = value;
			}
		}
		#endregion Public Properties
	}
}
