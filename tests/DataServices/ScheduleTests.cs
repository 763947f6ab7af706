/*
 * Tests schedule writing and how the next run date is worked out. The schedule row, its specific
 * dates and its specific times are written by separate writers and deleted by separate calls.
 * Write and UpdateNextRunDate set NextRunDate on the ScheduleData passed in and store it, so it
 * can be checked on the object and on the row read back. The second test uses fixed dates starting
 * on Monday 2 June 2031.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class ScheduleTests
	{
		[Fact]
		public void ScheduleKeepsItsSpecificDatesAndTimesAndItsNextRunDateMovesOn()
		{
			string appName = Db.Unique("App");
			DateTime today = DateTime.Today;
			ScheduleData sd = Schedule(appName, "Days", ScheduleTypes.SpecificDate);
			sd.StartTime = today.AddHours(23).AddMinutes(59);
			sd.SpecificDates = new SortedList();
			// Dates two and five days ahead are run dates, and the date three days ahead is
			// excluded.
			AddDate(sd, today.AddDays(2), RunOnDateType.RunOnDate);
			AddDate(sd, today.AddDays(5), RunOnDateType.RunOnDate);
			AddDate(sd, today.AddDays(3), RunOnDateType.DoNotRunOnDate);
			sd.SpecificTimes = new SortedList();
			SpecificTimeData std = new SpecificTimeData { AppName = appName, SchedName = "Days", DayOfWeek = 1, SpecificTime = today.AddHours(8) };
			sd.SpecificTimes.Add("1", std);
			ScheduleWriter.Write(sd, true);
			SpecificDateWriter.Write(sd.SpecificDates);
			SpecificTimesWriter.Write(sd.SpecificTimes);
			// Write sets NextRunDate to the first run date, two days ahead.
			Assert.Equal(today.AddDays(2), sd.NextRunDate);

			ScheduleData read = ScheduleReader.ReadRow(appName, "Days");
			Assert.Equal(today.AddDays(2), read.NextRunDate);
			Assert.Equal(3, read.SpecificDates.Count);
			// Keys read back are application name, schedule name, date as yyyy-MM-dd and the type
			// name, longer than the keys AddDate builds.
			Assert.True(read.SpecificDates.ContainsKey(appName + "Days" + today.AddDays(5).ToString("yyyy-MM-dd") + "RunOnDate"));
			Assert.Equal(8, ((SpecificTimeData)read.SpecificTimes.GetByIndex(0)).SpecificTime.Hour);
			Assert.True(ScheduleListManager.Instance(appName).ScheduleList.ContainsKey(appName + "Days"));

			// Starting from the excluded date three days ahead, the next run date moves on to the
			// run date five days ahead.
			ScheduleWriter.UpdateNextRunDate(read, today.AddDays(3));
			Assert.Equal(today.AddDays(5), ScheduleReader.ReadRow(appName, "Days").NextRunDate);

			SpecificDateWriter.Delete(sd);
			SpecificTimesWriter.Delete(sd);
			ScheduleWriter.Delete(sd);
			// After the delete ReadRow returns a schedule with an empty SchedName rather than
			// null.
			Assert.Equal("", ScheduleReader.ReadRow(appName, "Days").SchedName);
			Assert.Equal(0, Db.Count("SchedSpecificTime", appName));
		}

		[Fact]
		public void NextRunDateFollowsTheFrequency()
		{
			string appName = Db.Unique("App");
			DateTime monday = new DateTime(2031, 6, 2);

			ScheduleData weekly = Schedule(appName, "Weekly", ScheduleTypes.Weekly);
			weekly.DayOfWeek = ScheduleOnDayOfWeek.DOWWed | ScheduleOnDayOfWeek.DOWFri;
			weekly.SpecificDates = new SortedList();
			AddDate(weekly, monday.AddDays(2), RunOnDateType.DoNotRunOnDate);
			ScheduleWriter.Write(weekly, true);
			// From Monday with Wednesday and Friday chosen and Wednesday excluded, the result is
			// Friday, Monday plus 4.
			ScheduleWriter.UpdateNextRunDate(weekly, monday);
			Assert.Equal(monday.AddDays(4), weekly.NextRunDate);

			ScheduleData weekdays = Schedule(appName, "Weekdays", ScheduleTypes.Weekly);
			weekdays.DayOfWeek = ScheduleOnDayOfWeek.DOWWeekday;
			ScheduleWriter.Write(weekdays, true);
			// Weekdays from Saturday (Monday plus 5) gives the following Monday, Monday plus 7.
			ScheduleWriter.UpdateNextRunDate(weekdays, monday.AddDays(5));
			Assert.Equal(monday.AddDays(7), weekdays.NextRunDate);

			ScheduleData monthly = Schedule(appName, "Monthly", ScheduleTypes.MonthlyDOM);
			monthly.DayOfMonth = 31;
			ScheduleWriter.Write(monthly, true);
			ScheduleWriter.UpdateNextRunDate(monthly, monday);
			// June has only 30 days, so day 31 falls back to 30 June.
			Assert.Equal(new DateTime(2031, 6, 30), monthly.NextRunDate);

			ScheduleData lastFriday = Schedule(appName, "LastFriday", ScheduleTypes.MonthlyDOW);
			lastFriday.DayOfWeek = ScheduleOnDayOfWeek.DOWFri;
			lastFriday.DayOfMonth = (long)ScheduleOnDayOfMonth.SchedLast;
			ScheduleWriter.Write(lastFriday, true);
			ScheduleWriter.UpdateNextRunDate(lastFriday, monday);
			// The Fridays of June 2031 are the 6th, 13th, 20th and 27th, so the last one is the
			// 27th.
			Assert.Equal(new DateTime(2031, 6, 27), lastFriday.NextRunDate);

			ScheduleData ended = Schedule(appName, "Ended", ScheduleTypes.Daily);
			ended.DurEndDate = monday.AddDays(-1);
			ScheduleWriter.Write(ended, true);
			ScheduleWriter.UpdateNextRunDate(ended, monday);
			// An end date before the start date gives HighDate's date, both on the object and on
			// the stored row.
			Assert.Equal(ScheduleData.HighDate.Date, ended.NextRunDate);
			Assert.Equal(ScheduleData.HighDate.Date, ScheduleReader.ReadRow(appName, "Ended").NextRunDate);

			ScheduleData allDay = Schedule(appName, "AllDay", ScheduleTypes.Daily);
			allDay.RunBetween = ScheduleRecurringOptions.RunAllTime;
			ScheduleWriter.Write(allDay, true);
			// Running all day, Write makes today the next run date.
			Assert.Equal(DateTime.Today, allDay.NextRunDate);
			allDay.RunBetween = ScheduleRecurringOptions.RunBetweenTimes;
			allDay.EndTime = DateTime.Today;
			ScheduleWriter.UpdateNextRunDate(allDay);
			// Once the run window ends at today's midnight, which has passed, the next run date
			// moves to tomorrow.
			Assert.Equal(DateTime.Today.AddDays(1), allDay.NextRunDate);
		}

		static ScheduleData Schedule(string appName, string name, ScheduleTypes type)
		{
			ScheduleData sd = new ScheduleData();
			sd.AppName = appName;
			sd.SchedName = name;
			sd.Description = name;
			sd.FrequencyType = type;
			sd.Enabled = true;
			sd.ModUser = "tester";
			return sd;
		}

		/// <summary>
		/// Dates are keyed by date and type, so one date could carry both a run entry and a
		/// do-not-run entry.
		/// </summary>
		static void AddDate(ScheduleData sd, DateTime date, RunOnDateType type)
		{
			SpecificDateData sdd = new SpecificDateData { AppName = sd.AppName, SchedName = sd.SchedName, Date = date, Type = type };
			sd.SpecificDates.Add(date.ToString("yyyy-MM-dd") + type, sdd);
		}
	}
}
