/*
 * Tests status entries and history lists. Writing a status for the same computer, application,
 * object type and name twice leaves one entry, and UpdateToStatusValue changes the code and detail
 * but keeps the step name. Four history entries on different days, with different types and users,
 * are then listed through the list manager overloads filtered by event codes, list type, object,
 * date and user. The deletion helpers are applied and the remaining rows checked.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class StatusHistoryTests
	{
		[Fact]
		public void StatusEntryIsWrittenChangedAndRemoved()
		{
			string appName = Db.Unique("App");
			StatusData sd = new StatusData { AppName = appName, Computer = "host", ObjectType = "Job", ObjectName = "Nightly", StatusCode = StatusCodeValue.Waiting, StatusDetail = "waiting" };
			StatusWriter.Write(sd);
			sd.StatusCode = StatusCodeValue.Running;
			sd.StepName = "Load";
			// Same key as the first write, so the entry is replaced and the list holds a single
			// one.
			StatusWriter.Write(sd);
			Assert.Single(StatusListManager.Instance(appName).StatusList);
			// Item takes computer, application, object type and object name in that order; another
			// computer gives null.
			StatusData read = StatusListManager.Instance().Item("host", appName, "Job", "Nightly");
			Assert.Equal(StatusCodeValue.Running, read.StatusCode);
			Assert.Equal("Load", read.StepName);
			Assert.Null(StatusListManager.Instance().Item("other", appName, "Job", "Nightly"));

			sd.StatusCode = StatusCodeValue.Completed;
			sd.StatusDetail = "done";
			sd.StepName = "Report";
			StatusWriter.UpdateToStatusValue(sd);
			read = StatusListManager.Instance().Item("host", appName, "Job", "Nightly");
			Assert.Equal(StatusCodeValue.Completed, read.StatusCode);
			Assert.Equal("done", read.StatusDetail);
			// The step name stays "Load" although the object passed in carried "Report".
			Assert.Equal("Load", read.StepName);

			StatusWriter.Delete(sd);
			Assert.Empty(StatusListManager.Instance(appName).StatusList);
		}

		[Fact]
		public void HistoryIsListedByObjectDateTypeAndUserThenDeleted()
		{
			string appName = Db.Unique("App");
			DateTime day = new DateTime(2030, 3, 4, 10, 0, 0);
			HistoryData started = History(appName, "Job", "Nightly", HistoryEvents.StartedJob, day, @"dom\ann");
			HistoryData failed = History(appName, "Operation", "Copy", HistoryEvents.Error, day.AddDays(1), "bob");
			HistoryData audit = History(appName, "AuditInfo", "Copy", HistoryEvents.AuditAdd, day.AddDays(2), "bob");
			HistoryData notified = History(appName, "Operation", "Copy", HistoryEvents.Notification, day.AddDays(3), "bob");

			// An empty code list matches all four entries; the comma-separated list "12,1" matches
			// two of them.
			Assert.Equal(4, HistoryListManager.Instance(appName, "").HistoryList.Count);
			Assert.Equal(2, HistoryListManager.Instance(appName, "12,1").HistoryList.Count);
			// The type given is the type listed; the list type stands in when none is given.
			Assert.Equal(new object[] { started.InstanceId }, Ids(HistoryListManager.Instance(appName, HistoryListType.Operation, "Job", "", "").HistoryList));
			// With no type given the Operation list returns the two Operation entries, in the
			// order failed then notified.
			SortedList ops = HistoryListManager.Instance(appName, HistoryListType.Operation, "", "", "").HistoryList;
			Assert.Equal(new object[] { failed.InstanceId, notified.InstanceId }, Ids(ops));
			Assert.Equal(new object[] { started.InstanceId }, Ids(HistoryListManager.Instance(appName, HistoryListType.SpecificJob, "Job", "Nightly", "").HistoryList));
			Assert.Equal(new object[] { audit.InstanceId }, Ids(HistoryListManager.Instance(appName, HistoryListType.AuditInfo, "", "", "").HistoryList));
			Assert.Equal(new object[] { notified.InstanceId }, Ids(HistoryListManager.Instance(appName, HistoryListType.Notification, "", "", "").HistoryList));
			// Domain and user are given separately and match the entry whose user was stored as
			// dom\ann.
			Assert.Equal(new object[] { started.InstanceId }, Ids(HistoryListManager.Instance(appName, HistoryListType.Job, "", "", "", "dom", "ann").HistoryList));
			// The entry at 10:00 is found by a time of 15:00 on the same day, so Exact matches the
			// whole day.
			Assert.Equal(new object[] { failed.InstanceId }, Ids(HistoryListManager.Instance(appName, "Operation", "Copy", HistoryDateSpecifier.Exact, day.AddDays(1).AddHours(5), "").HistoryList));
			// StartsWith from the second day matches the three entries from that day onwards.
			Assert.Equal(3, HistoryListManager.Instance(appName, "", "", HistoryDateSpecifier.StartsWith, day.AddDays(1), "").HistoryList.Count);

			HistoryWriter.DeleteAllNotification(appName);
			HistoryWriter.DeleteList(new ArrayList { audit.InstanceId.ToString() });
			// Notifications, the audit entry (by its InstanceId as a string) and the range from
			// day two to day three go in turn, leaving only the started entry.
			HistoryWriter.DeleteAllInRange(appName, day.AddDays(1), day.AddDays(2));
			Assert.Equal(new object[] { started.InstanceId }, Ids(HistoryListManager.Instance(appName, "").HistoryList));
			// No EntryDate is set, so Write stamps the current time, which the check below expects
			// within the last minute.
			HistoryData now = new HistoryData { AppName = appName, LogEventCd = (int)HistoryEvents.StartedJob };
			HistoryWriter.Write(now);
			// Index 1 is the new entry, sorting after the 2030 entry still in the list.
			Assert.True(((HistoryData)HistoryListManager.Instance(appName, "12").HistoryList.GetByIndex(1)).EntryDate > DateTime.Now.AddMinutes(-1));
			HistoryWriter.DeleteAll(appName);
			Assert.Equal(0, Db.Count("History", appName));
		}

		static HistoryData History(string appName, string objectType, string objectName, HistoryEvents code, DateTime when, string user)
		{
			HistoryData hd = new HistoryData { AppName = appName, ObjectType = objectType, ObjectName = objectName, LogEventCd = (int)code, LogEvent = code.ToString(), EntryDate = when, UserName = user };
			HistoryWriter.Write(hd);
			return hd;
		}

		/// <summary>
		/// Collects InstanceIds in the SortedList's value order, which the compared arrays must
		/// follow.
		/// </summary>
		static object[] Ids(SortedList list)
		{
			ArrayList ids = new ArrayList();
			foreach (HistoryData hd in list.Values)
				ids.Add(hd.InstanceId);
			return ids.ToArray();
		}
	}
}
