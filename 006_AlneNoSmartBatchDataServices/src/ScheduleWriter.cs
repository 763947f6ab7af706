using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes schedules (table Schedule) and works out their next run date: the day, at midnight,
	/// on which the schedule next runs; its time of day comes from StartTime.
	/// </summary>
	public class ScheduleWriter : TableWriter
	{
		private static object typeLockObject = new object();

		private const string InsertSql = "Insert Into Schedule (AppName, SchedName, Description, FrequencyType, FreqInterval, DayOfMonth, DayOfWeek, DurStartDate, DurEndDate, ScheduleStartup, FreqMinutes, StartTime, EndTime, Enabled, RunAllDay, FromTime, StartDate, EndDate, NextRunDate, Status, ModUser, ModDate) Values (@AppName, @SchedName, @Description, @FrequencyType, @FreqInterval, @DayOfMonth, @DayOfWeek, @DurStartDate, @DurEndDate, @ScheduleStartup, @FreqMinutes, @StartTime, @EndTime, @Enabled, @RunAllDay, @FromTime, @StartDate, @EndDate, @NextRunDate, @Status, @ModUser, @ModDate)";
		private const string UpdateSql = "Update Schedule Set Description = @Description, FrequencyType = @FrequencyType, FreqInterval = @FreqInterval, DayOfMonth = @DayOfMonth, DayOfWeek = @DayOfWeek, DurStartDate = @DurStartDate, DurEndDate = @DurEndDate, ScheduleStartup = @ScheduleStartup, FreqMinutes = @FreqMinutes, StartTime = @StartTime, EndTime = @EndTime, Enabled = @Enabled, RunAllDay = @RunAllDay, FromTime = @FromTime, StartDate = @StartDate, EndDate = @EndDate, NextRunDate = @NextRunDate, Status = @Status, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And SchedName = @SchedName";

		/// <summary>
		/// Sets the next run date, then inserts a new schedule or updates it; with add, an
		/// existing schedule throws instead. Its specific dates and times are written by
		/// SpecificDateWriter and SpecificTimesWriter.
		/// </summary>
		public static void Write(ScheduleData sd, bool add)
		{
			lock (typeLockObject)
			{
				sd.NextRunDate = NextRunDate(sd, FirstDay(sd));
				string sql = InsertSql;
				if (Database.SB32Database().Read("Select SchedName From Schedule Where AppName = @AppName And SchedName = @SchedName", "@AppName", sd.AppName, "@SchedName", sd.SchedName).Rows.Count != 0)
				{
					if (add)
					{
						throw new ApplicationException(Msg.GetMsg(21, sd.SchedName));
					}
					sql = UpdateSql;
				}
				new ScheduleWriter().Write(sql, "@AppName", sd.AppName, "@SchedName", sd.SchedName, "@Description", sd.Description,
					"@FrequencyType", sd.FrequencyType, "@FreqInterval", sd.FreqInterval, "@DayOfMonth", sd.DayOfMonth, "@DayOfWeek", sd.DayOfWeek,
					"@DurStartDate", sd.DurStartDate, "@DurEndDate", sd.DurEndDate, "@ScheduleStartup", sd.ScheduleStartup, "@FreqMinutes", sd.FreqMinutes,
					"@StartTime", sd.StartTime, "@EndTime", sd.EndTime, "@Enabled", sd.Enabled, "@RunAllDay", sd.RunBetween, "@FromTime", sd.FromTime,
					"@StartDate", sd.StartDate, "@EndDate", sd.EndDate, "@NextRunDate", sd.NextRunDate, "@Status", sd.Status, "@ModUser", sd.ModUser,
					"@ModDate", DateTime.Now);
			}
		}

		public static void Delete(ScheduleData sd)
		{
			lock (typeLockObject)
			{
				new ScheduleWriter().Write("Delete From Schedule Where AppName = @AppName And SchedName = @SchedName", "@AppName", sd.AppName, "@SchedName", sd.SchedName);
			}
		}

		/// <summary>
		/// Moves the next run date on: today while the schedule still runs later today, else the
		/// next day on which it runs.
		/// </summary>
		public static void UpdateNextRunDate(ScheduleData sd)
		{
			UpdateNextRunDate(sd, FirstDay(sd));
		}

		/// <summary>
		/// Sets the next run date to the first day from startDate on which the schedule runs.
		/// </summary>
		public static void UpdateNextRunDate(ScheduleData sd, DateTime startDate)
		{
			lock (typeLockObject)
			{
				sd.NextRunDate = NextRunDate(sd, startDate);
				new ScheduleWriter().Write("Update Schedule Set NextRunDate = @NextRunDate Where AppName = @AppName And SchedName = @SchedName", "@NextRunDate", sd.NextRunDate, "@AppName", sd.AppName, "@SchedName", sd.SchedName);
			}
		}

		private static DateTime FirstDay(ScheduleData sd)
		{
			return RunsLaterToday(sd) ? DateTime.Today : DateTime.Today.AddDays(1);
		}

		/// <summary>
		/// Whether the schedule has a run left today, after now.
		/// </summary>
		public static bool RunsLaterToday(ScheduleData sd)
		{
			TimeSpan now = DateTime.Now.TimeOfDay;
			switch (sd.RunBetween)
			{
				case ScheduleRecurringOptions.RunAllTime:
					return now.Add(TimeSpan.FromMinutes(sd.FreqMinutes)).TotalDays < 1;
				case ScheduleRecurringOptions.RunBetweenTimes:
					return sd.EndTime.TimeOfDay > now;
				case ScheduleRecurringOptions.RunSpecificTimes:
					if (sd.SpecificTimes != null)
					{
						foreach (DictionaryEntry de in sd.SpecificTimes)
						{
							SpecificTimeData std = (SpecificTimeData)de.Value;
							if (std.DayOfWeek == (int)DateTime.Today.DayOfWeek && std.SpecificTime.TimeOfDay > now)
							{
								return true;
							}
						}
					}
					return false;
				default:
					return sd.StartTime.TimeOfDay > now;
			}
		}

		/// <summary>
		/// The first day from 'from' on, within the duration and not a DoNotRunOnDate date, on
		/// which the schedule runs; HighDate when none is left (ten years are searched).
		/// </summary>
		private static DateTime NextRunDate(ScheduleData sd, DateTime from)
		{
			DateTime day = from.Date < sd.DurStartDate.Date ? sd.DurStartDate.Date : from.Date;
			DateTime last = sd.DurEndDate.Date < day.AddYears(10) ? sd.DurEndDate.Date : day.AddYears(10);
			for (; day <= last; day = day.AddDays(1))
			{
				if (RunsOn(sd, day) && !HasDate(sd, day, RunOnDateType.DoNotRunOnDate))
				{
					return day;
				}
			}
			return ScheduleData.HighDate;
		}

		private static bool RunsOn(ScheduleData sd, DateTime day)
		{
			switch (sd.FrequencyType)
			{
				case ScheduleTypes.SpecificDate:
					return HasDate(sd, day, RunOnDateType.RunOnDate);
				case ScheduleTypes.Daily:
					return true;
				case ScheduleTypes.Weekly:
					return OnDayOfWeek(sd.DayOfWeek, day);
				case ScheduleTypes.MonthlyDOM:
					// DayOfMonth is the day's number; a shorter month runs on its last day.
					return day.Day == Math.Min(sd.DayOfMonth, DateTime.DaysInMonth(day.Year, day.Month));
				case ScheduleTypes.MonthlyDOW:
					// DayOfMonth holds the weeks of the month (ScheduleOnDayOfMonth), DayOfWeek the days.
					int week = (day.Day - 1) / 7;
					bool lastWeek = day.AddDays(7).Month != day.Month;
					return OnDayOfWeek(sd.DayOfWeek, day) && ((week < 4 && (sd.DayOfMonth & (1L << week)) != 0) ||
						(lastWeek && (sd.DayOfMonth & (long)ScheduleOnDayOfMonth.SchedLast) != 0));
				case ScheduleTypes.MonthlySelectedDays:
					// DayOfMonth holds a bit a day, the lowest for the 1st.
					return (sd.DayOfMonth & (1L << (day.Day - 1))) != 0;
			}
			return false;
		}

		private static bool OnDayOfWeek(ScheduleOnDayOfWeek days, DateTime day)
		{
			bool weekend = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
			return ((int)days & (1 << (int)day.DayOfWeek)) != 0 || (days & ScheduleOnDayOfWeek.DOWDay) != 0 ||
				(!weekend && (days & ScheduleOnDayOfWeek.DOWWeekday) != 0) || (weekend && (days & ScheduleOnDayOfWeek.DOWWeekendDay) != 0);
		}

		private static bool HasDate(ScheduleData sd, DateTime day, RunOnDateType type)
		{
			if (sd.SpecificDates != null)
			{
				foreach (DictionaryEntry de in sd.SpecificDates)
				{
					SpecificDateData sdd = (SpecificDateData)de.Value;
					if (sdd.Date.Date == day && sdd.Type == type)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
