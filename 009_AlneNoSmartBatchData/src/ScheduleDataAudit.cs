/*
 * Flattened copy of a ScheduleData with the same scalar fields. The specific dates and times
 * become lists of formatted strings instead of SortedLists of objects. The copying constructor
 * assigns through this class's own setters, so each date passes again through the same normalizing
 * as in ScheduleData. The parameterless constructor sets nothing, which leaves dates at
 * DateTime.MinValue and both lists null.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Summary description for Schedule.
	/// </summary>
	[Serializable]
	public class ScheduleDataAudit : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string schedName = string.Empty;
		private string newSchedName = string.Empty;
		private string description = string.Empty;
		/// <summary>
		/// There is no initializer here, so the parameterless constructor leaves the frequency at
		/// the enum's zero value rather than ScheduleData's Weekly.
		/// </summary>
		private ScheduleTypes frequencyType;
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
		private int status;
		/// <summary>
		/// Both lists hold strings, not date or time objects, once the copying constructor has run.
		/// </summary>
		private ArrayList specificDates;
		private ArrayList specificTimes;
		#endregion Instance Variables
		/// <summary>
		/// These are separate statics from ScheduleData's, parsed from the same strings. Neither
		/// constructor here reads them.
		/// </summary>
		public static DateTime HighDate = Convert.ToDateTime("2500-12-31 11:59:59PM");
		public static DateTime LowDate = Convert.ToDateTime("1800-01-01 12:00:00 AM");
		//
		// Constructors
		//
		#region Constructors
		public ScheduleDataAudit()
		{
		}

		public ScheduleDataAudit(ScheduleData sd) {
			
			// Values are copied through setters. StartTime and EndTime are truncated to the minute
			// again, which leaves already-truncated values unchanged, and NextRunDate is cut to
			// midnight again.
			this.AppName = sd.AppName;
			this.DayOfMonth = sd.DayOfMonth;
			this.DayOfWeek = sd.DayOfWeek;
			this.Description = sd.Description;
			this.DurEndDate = sd.DurEndDate;
			this.DurStartDate = sd.DurStartDate;
			this.Enabled = sd.Enabled;
			this.EndDate = sd.EndDate;
			this.EndTime = sd.EndTime;
			this.FreqInterval = sd.FreqInterval;
			this.FreqMinutes = sd.FreqMinutes;
			this.FrequencyType = sd.FrequencyType;
			this.FromTime = sd.FromTime;
			this.ModDate = sd.ModDate;
			this.ModUser = sd.ModUser;
			this.NewSchedName = sd.NewSchedName;
			this.NextRunDate = sd.NextRunDate;
			this.RunBetween = sd.RunBetween;
			this.SchedName = sd.SchedName;
			this.ScheduleStartup = sd.ScheduleStartup;
			this.StartDate = sd.StartDate;
			this.StartTime = sd.StartTime;
			this.Status = sd.Status;

			// Both lists are created before the null checks, so after this constructor they are
			// empty rather than null even when the source lists are null.
			this.SpecificDates = new ArrayList();
			this.SpecificTimes = new ArrayList();

			if (sd.SpecificDates != null) {
				// Walks entries in key order, and each value must be a SpecificDateData or the
				// cast throws InvalidCastException. Each date is kept as ToLongDateString text in
				// the current culture's long date pattern, so its time part is dropped.
				foreach(DictionaryEntry de in sd.SpecificDates){
					SpecificDateData sdd = (SpecificDateData)de.Value;
					this.SpecificDates.Add(sdd.Date.ToLongDateString());
				}
			}
			if (sd.SpecificTimes != null) {
				foreach(DictionaryEntry de in sd.SpecificTimes){
					SpecificTimeData std = (SpecificTimeData)de.Value;
					// Times follow the same pattern: each value must be a SpecificTimeData.
					// ToLongTimeString keeps only the time of day, in the current culture's long
					// time pattern, and drops the date.
					this.SpecificTimes.Add(std.SpecificTime.ToLongTimeString());
				}
			}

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
				// Drops seconds and milliseconds, e.g. 08:05:59 becomes 08:05:00.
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
				DateTime newDateTime = DateTimeValue.SetDateTime(value);
				// As in ScheduleData, the value becomes midnight of its date after
				// DateTimeValue.SetDateTime.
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
		
		/// <summary>
		/// Callers may replace the list, and the setter keeps the given reference.
		/// </summary>
		public ArrayList SpecificDates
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


		
		public ArrayList SpecificTimes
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
