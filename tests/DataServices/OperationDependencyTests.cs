/*
 * Checks that operation and dependency rows inserted with raw SQL are read back correctly by the
 * operation, dependency and computer group readers and list managers. Each test makes its own
 * application name through Db.Unique so that rows left by other tests never match. It inserts
 * schedules, operations, step links, user links or dependencies, then asserts both the stored
 * numbers turned into enums and the list keys, which are the application name followed by the
 * object name.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	/// <summary>
	/// The rows are written with SQL and read back through the readers and list managers.
	/// </summary>
	[Collection("Database")]
	public class OperationDependencyTests
	{
		/// <summary>
		/// The computer name fills both ComputerGroup and Computer, and SpecificComputer is 1 only
		/// for a non-empty name: "hostA" gives 1, "" gives 0.
		/// </summary>
		static void AddOperation(string appName, string name, string schedName, string computer)
		{
			// Priority 128 is the numeric value of ProcessPriorityClass.High, which is what the
			// reader is expected to return for it.
			Db.Run("Insert Into Operation(AppName, Name, Operation, SchedName, ComputerGroup, Computer, SpecificComputer, Priority, NotifyOn, Logging, LogTo, ModDate) " +
				"Values (@P0, @P1, 'echo hi', @P2, @P3, @P3, @P4, 128, 4, 4, 2, Now())",
				appName, name, schedName, computer, computer.Length > 0 ? 1 : 0);
		}

		[Fact]
		public void OperationsAreReadWithTheirSchedulesStepsAndUsers()
		{
			string appName = Db.Unique("App");
			DateTime today = DateTime.Today;
			// NextRunDate is today, which is what puts Backup, linked to this schedule, into
			// TodayItems and ScheduledByDate; RunAllDay 2 is expected back as RunBetweenTimes.
			Db.Run("Insert Into Schedule(AppName, SchedName, Enabled, NextRunDate, StartTime, RunAllDay) Values (@P0, 'Daily', 1, @P1, @P2, 2)",
				appName, today, today.AddHours(6));
			AddOperation(appName, "Backup", "Daily", "");
			// Report has no schedule but a named computer, so it must appear in
			// SpecificComputerItems and not in TodayItems.
			AddOperation(appName, "Report", "", "hostA");
			Db.Run("Insert Into StepOper(AppName, StepName, OperationName, SeqNbr) Values (@P0, 'Night', 'Backup', 1)", appName);
			Db.Run("Insert Into UserObjectObject(AppName, UserName, ObjectType, UserObjectName) Values (@P0, 'ann', 'Operation', 'Report')", appName);

			OperationData backup = OperationReader.ReadRow(appName, "Backup");
			Assert.Equal("echo hi", backup.OperationText);
			Assert.Equal(System.Diagnostics.ProcessPriorityClass.High, backup.Priority);
			Assert.Equal(ScheduleRecurringOptions.RunBetweenTimes, backup.RunBetween);
			Assert.Equal(today.AddHours(6), backup.ScheduleStartTime);

			// With no user both operations are listed; with "ann" only Report is listed, the
			// operation linked to her in UserObjectObject.
			Assert.Equal(2, OperationListManager.Instance(appName).OperationList.Count);
			Assert.Equal(new[] { appName + "Report" }, ToKeys(OperationListManager.Instance(appName, "ann").OperationList));
			Assert.Equal(new[] { appName + "Backup" }, ToKeys(OperationListManager.TodayItems(appName)));
			Assert.Contains(appName + "Backup", ToKeys(OperationListManager.ScheduledByDate(today)));
			Assert.Equal(new[] { appName + "Report" }, ToKeys(OperationListManager.SpecificComputerItems(appName)));
			Assert.Equal("Backup", OperationReader.ReadWithSchedule(appName, "Daily").Name);
			// ReadExistsInStep returns the name of a step holding the operation, or null when no
			// step holds it.
			Assert.Equal("Night", OperationReader.ReadExistsInStep(backup));
			Assert.Null(OperationReader.ReadExistsInStep(OperationReader.ReadRow(appName, "Report")));

			ComputerGroupData group = new ComputerGroupData();
			group.AppName = appName;
			group.Name = "hostA";
			// Looking up the group name "hostA" finds the operation whose computer it is, and
			// returns that operation's name.
			Assert.Equal("Report", ComputerGroupReader.ReadComputerGroupsInOperations(group));
		}

		/// <summary>
		/// SortedList keys come out in sorted order, so arrays compared against this result must be
		/// in that order too.
		/// </summary>
		static string[] ToKeys(SortedList list)
		{
			string[] keys = new string[list.Count];
			list.Keys.CopyTo(keys, 0);
			return keys;
		}

		[Fact]
		public void DependenciesAreReadByNameObjectAndType()
		{
			string appName = Db.Unique("App");
			// An operation-to-operation dependency on Load; the stored FileExistCondition 3 is
			// expected to read back as GreaterOrEqual.
			Db.Run("Insert Into Depend(AppName, Name, ObjectName, ObjectType, DependType, CompObjectName, CompObjectType, DirFilter, FileExistCondition, ModDate) " +
				"Values (@P0, 'AfterLoad', 'Report', 'Operation', 1, 'Load', 'Operation', 0, 3, Now())", appName);
			// A file watch dependency: DependType 3 reads back as FileWatch, DirFilter 1 as
			// NotifyFilters.FileName and FileCreated 1 as true.
			Db.Run("Insert Into Depend(AppName, Name, ObjectName, ObjectType, DependType, DirName, DirFilter, FileCreated, ModDate) " +
				"Values (@P0, 'Inbox', 'Report', 'Operation', 3, '/srv/in', 1, 1, Now())", appName);

			DependencyData inbox = DependencyReader.ReadDependencyRow(appName, "Inbox");
			Assert.Equal(DependencyTypes.FileWatch, inbox.DependencyType);
			Assert.Equal(System.IO.NotifyFilters.FileName, inbox.DirFilter);
			Assert.True(inbox.FileCreated);

			Assert.Equal(2, DependencyListManager.Instance(appName).DependencyList.Count);
			// ObjectList filters on object type and name; both rows name Report, so both are
			// returned.
			Assert.Equal(2, DependencyListManager.ObjectList(appName, "Operation", "Report").Count);
			Assert.Single(DependencyListManager.DependencyByType(appName, DependencyTypes.FileWatch, "Operation"));
			DependencyData afterLoad = DependencyListManager.Instance(appName).Item(appName, "AfterLoad");
			Assert.Equal(DependencyFileCondition.GreaterOrEqual, afterLoad.Condition);
			Assert.Single(DependencyListManager.DependencyByObjectToObject(afterLoad));

			OperationData report = new OperationData();
			report.AppName = appName;
			report.Name = "Report";
			// Only AppName and Name are filled in, which is enough for the lookup; a non-null
			// result shows Report is named in a dependency.
			Assert.NotNull(OperationReader.ReadExistsInDepend(report));
		}
	}
}
