/*
 * Builds ScheduleData objects from Schedule rows, and fills each one's SpecificDates and
 * SpecificTimes from two more tables. ReadRow and ReadAll both go through Read, which stores the
 * results in a SortedList keyed by AppName+SchedName. Populate copies the Schedule columns, and
 * the two ReadSpecific methods build their own sorted lists from their tables.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads schedules (table Schedule) with their specific dates and times.
	/// </summary>
	public class ScheduleReader : Reader
	{
		/// <summary>
		/// One database handle, shared by every call in this class.
		/// </summary>
		static Database db = Database.SB32Database();

		/// <summary>
		/// An empty ScheduleData when the schedule does not exist (an object without a schedule),
		/// as the other readers' ReadRow give.
		/// </summary>
		public static ScheduleData ReadRow(string appName, string schedName)
		{
			SortedList list = new SortedList();
			Read(list, "Select * From Schedule Where AppName = @AppName And SchedName = @SchedName", "@AppName", appName, "@SchedName", schedName);
			// When rows are found, the entry returned is the first one in key order.
			return list.Count == 0 ? new ScheduleData() : (ScheduleData)list.GetByIndex(0);
		}

		public static void ReadAll(SortedList list, string appName)
		{
			Read(list, "Select * From Schedule Where AppName = @AppName", "@AppName", appName);
		}

		private static void Read(SortedList list, string sql, params object[] parameters)
		{
			foreach (DataRow dr in db.Read(sql, parameters).Rows)
			{
				ScheduleData sd = new ScheduleData();
				Populate(sd, dr);
				// Each schedule costs two more queries, so reading 5 schedules runs 1 + 2×5 = 11
				// queries.
				sd.SpecificDates = ReadSpecificDates(sd.AppName, sd.SchedName);
				sd.SpecificTimes = ReadSpecificTimes(sd.AppName, sd.SchedName);
				// Assigning through the indexer overwrites an existing entry; ReadAll adds to
				// whatever the caller's list already holds.
				list[sd.AppName + sd.SchedName] = sd;
			}
		}

		/// <summary>
		/// Keyed AppName+SchedName+date (yyyy-MM-dd)+Type, the key Schedules removes past dates by.
		/// </summary>
		private static SortedList ReadSpecificDates(string appName, string schedName)
		{
			SortedList dates = new SortedList();
			foreach (DataRow dr in db.Read("Select * From SchedSpecificDates Where AppName = @AppName And SchedName = @SchedName", "@AppName", appName, "@SchedName", schedName).Rows)
			{
				SpecificDateData sdd = new SpecificDateData();
				sdd.AppName = SetField(sdd.AppName, dr["AppName"]);
				sdd.SchedName = SetField(sdd.SchedName, dr["SchedName"]);
				sdd.Date = SetField(sdd.Date, dr["Date"]);
				sdd.Type = (RunOnDateType)SetField(0, dr["Type"]);
				// The key keeps only the day of Date, and Add throws if two rows share a day and
				// Type.
				dates.Add(sdd.AppName + sdd.SchedName + sdd.Date.ToString("yyyy-MM-dd") + sdd.Type.ToString(), sdd);
			}
			return dates;
		}

		/// <summary>
		/// Keyed by day of the week and then time, so each day's times stand in their order.
		/// </summary>
		private static SortedList ReadSpecificTimes(string appName, string schedName)
		{
			SortedList times = new SortedList();
			foreach (DataRow dr in db.Read("Select * From SchedSpecificTime Where AppName = @AppName And SchedName = @SchedName", "@AppName", appName, "@SchedName", schedName).Rows)
			{
				SpecificTimeData std = new SpecificTimeData();
				std.AppName = SetField(std.AppName, dr["AppName"]);
				std.SchedName = SetField(std.SchedName, dr["SchedName"]);
				std.DayOfWeek = SetField(std.DayOfWeek, dr["DayOfWeek"]);
				std.SpecificTime = SetField(std.SpecificTime, dr["SpecificTime"]);
				// DayOfWeek is an int, so day 1 at 09:30 gives the key "109:30". The day is one
				// digit and the time has a fixed width, so sorting the keys as text puts them in
				// day order and then time order. A repeated day and minute makes Add throw.
				times.Add(std.DayOfWeek + std.SpecificTime.ToString("HH:mm"), std);
			}
			return times;
		}

		private static void Populate(ScheduleData sd, DataRow dr)
		{
			sd.AppName = SetField(sd.AppName, dr["AppName"]);
			sd.SchedName = SetField(sd.SchedName, dr["SchedName"]);
			sd.Description = SetField(sd.Description, dr["Description"]);
			// Enum columns are read as integers, through a 0 seed, and then cast to their enum
			// type.
			sd.FrequencyType = (ScheduleTypes)SetField(0, dr["FrequencyType"]);
			sd.FreqInterval = SetField(sd.FreqInterval, dr["FreqInterval"]);
			sd.DayOfMonth = SetField(sd.DayOfMonth, dr["DayOfMonth"]);
			sd.DayOfWeek = (ScheduleOnDayOfWeek)SetField(0, dr["DayOfWeek"]);
			sd.DurStartDate = SetField(sd.DurStartDate, dr["DurStartDate"]);
			sd.DurEndDate = SetField(sd.DurEndDate, dr["DurEndDate"]);
			sd.ScheduleStartup = (ScheduleStartupOptions)SetField(0, dr["ScheduleStartup"]);
			sd.FreqMinutes = SetField(sd.FreqMinutes, dr["FreqMinutes"]);
			sd.StartTime = SetField(sd.StartTime, dr["StartTime"]);
			sd.EndTime = SetField(sd.EndTime, dr["EndTime"]);
			sd.Enabled = SetField(sd.Enabled, dr["Enabled"]);
			// RunBetween is stored in the column named RunAllDay, the same column the writer fills
			// from RunBetween.
			sd.RunBetween = (ScheduleRecurringOptions)SetField(0, dr["RunAllDay"]);
			sd.FromTime = (ScheduleRecurringTime)SetField(0, dr["FromTime"]);
			sd.StartDate = SetField(sd.StartDate, dr["StartDate"]);
			sd.EndDate = SetField(sd.EndDate, dr["EndDate"]);
			sd.NextRunDate = SetField(sd.NextRunDate, dr["NextRunDate"]);
			sd.Status = SetField(sd.Status, dr["Status"]);
			sd.ModUser = SetField(sd.ModUser, dr["ModUser"]);
			sd.ModDate = SetField(sd.ModDate, dr["ModDate"]);
		}
	}
}
