/*
 * Calls the facade classes directly in the test process, after Client.SignIn, and checks their
 * return values, stored rows and validation messages. Each test makes its own application group
 * with Db.Unique. Refusals are captured by Client.Errors and compared with the Msg.GetMsg texts
 * for their numbers. Schedules, parameters and groups, audit history, user locations and server
 * settings are covered in turn.
 */
using System;
using System.Collections;
using System.IO;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using Xunit;

namespace SmartBatch.Tests.Facade
{
	[Collection("Database")]
	public class ScheduleParameterAuditTests
	{
		public ScheduleParameterAuditTests()
		{
			// xUnit builds a new instance for each test, so every test starts signed in.
			Client.SignIn();
		}

		[Fact]
		public void SchedulesGiveTheirNextRunDateAndStayWhileAnOperationUsesThem()
		{
			string appName = Db.Unique("App");
			Schedules schedules = new Schedules();
			// Synchronized because the event handler adds names while Client.WaitFor reads the
			// list.
			ArrayList changes = ArrayList.Synchronized(new ArrayList());
			schedules.changedSchedule += (sender, e) => changes.Add(e.ScheduleData.SchedName);
			DateTime today = DateTime.Today;
			// StartTime is 23:59 today and the run dates are today+1 and today+4. The yyyy-MM-dd
			// keys sort by date, and AddEx returns the earliest, today+1.
			ScheduleData sd = new ScheduleData { AppName = appName, SchedName = "Dates", Description = "two dates", FrequencyType = ScheduleTypes.SpecificDate, Enabled = true, StartTime = today.AddHours(23).AddMinutes(59), SpecificDates = new SortedList(), SpecificTimes = new SortedList() };
			foreach (int days in new int[] { 1, 4 })
				sd.SpecificDates.Add(today.AddDays(days).ToString("yyyy-MM-dd"), new SpecificDateData { AppName = appName, SchedName = "Dates", Date = today.AddDays(days), Type = RunOnDateType.RunOnDate });
			Assert.Equal(today.AddDays(1), schedules.AddEx(sd));

			// A specific-date schedule with no dates is refused with message 1017.
			Assert.Equal(new[] { Msg.GetMsg(1017) }, Client.Errors(() => schedules.Add(new ScheduleData { AppName = appName, SchedName = "None", Description = "no dates", FrequencyType = ScheduleTypes.SpecificDate, SpecificDates = new SortedList() })));
			ScheduleData weekly = new ScheduleData { AppName = appName, SchedName = "Weekly", Description = "weekly", FrequencyType = ScheduleTypes.Weekly, DayOfWeek = ScheduleOnDayOfWeek.DOWDay, Enabled = true, StartTime = today.AddHours(23).AddMinutes(59), SpecificTimes = new SortedList() };
			schedules.Add(weekly);
			// The day type is changed only on the object, not stored. UpdateNextRunDate from
			// tomorrow gives the first Saturday or Sunday from then on; if tomorrow is Friday, the
			// loop stops on Saturday.
			weekly.DayOfWeek = ScheduleOnDayOfWeek.DOWWeekendDay;
			DateTime weekend = today.AddDays(1);
			while (weekend.DayOfWeek != DayOfWeek.Saturday && weekend.DayOfWeek != DayOfWeek.Sunday)
				weekend = weekend.AddDays(1);
			Assert.Equal(weekend, schedules.UpdateNextRunDate(weekly, today.AddDays(1)));
			// Only Dates and Weekly are stored, because None was refused.
			Assert.Equal(2, schedules.Items(appName).Count);

			ScheduleData stored = (ScheduleData)schedules.Item(appName, "Dates");
			// RemoveAt(0) drops the earliest key, today+1, which leaves today+4 as the next run
			// date UpdateEx returns.
			stored.SpecificDates.RemoveAt(0);
			Assert.Equal(today.AddDays(4), schedules.UpdateEx(stored));
			Assert.Single(((ScheduleData)schedules.Item(appName, "Dates")).SpecificDates);
			Client.WaitFor(changes, 2);

			OperationData od = Client.Operation(appName, "Copy");
			od.SchedName = "Dates";
			new Operations().Add(od);
			// While the operation Copy uses the schedule, deletion is refused with message 1028.
			// After Copy is deleted, the schedule can be removed.
			Assert.Equal(new[] { Msg.GetMsg(1028, "Dates", "Operation", "Copy") }, Client.Errors(() => schedules.Delete(stored)));
			new Operations().Delete(od);
			schedules.Delete(stored);
			// Item for a deleted schedule returns an object with an empty SchedName rather than
			// null.
			Assert.Equal("", ((ScheduleData)schedules.Item(appName, "Dates")).SchedName);
		}

		[Fact]
		public void ParametersAreFormattedAndValidatedThroughTheParameterLibrary()
		{
			string appName = Db.Unique("App");
			Params parameters = new Params();
			parameters.Add(new ParamData { AppName = appName, Name = "@Amount", Description = "amount", ParamValue = "12.5|0.00", FormatMethod = "Number", ValidateMethod = "IsValidNumber" });
			parameters.Add(new ParamData { AppName = appName, Name = "@Dir", Description = "folder", ParamValue = "/srv/in", FormatMethod = "" });
			// Add fills ModUser even though the test gives none.
			Assert.NotEmpty(((ParamData)parameters.Item(appName, "@Dir")).ModUser);
			ParameterGroups groups = new ParameterGroups();
			// A group with no parameters is refused with message 72.
			Assert.Equal(new[] { Msg.GetMsg(72, "Parameter", "Parameter Group") },
				Client.Errors(() => groups.Add(new ParamGroupData { AppName = appName, Name = "Night", Description = "night", ParamGroupParams = new SortedList() })));
			ParamGroupData group = new ParamGroupData { AppName = appName, Name = "Night", Description = "night", ParamGroupParams = new SortedList() };
			foreach (string name in new string[] { "@Amount", "@Dir" })
				group.ParamGroupParams.Add(name, new ParamGroupParamData { AppName = appName, Name = "Night", ParamName = name });
			groups.Add(group);

			Assert.Contains("Number", new ArrayList(groups.GetFormatMethods().Values).ToArray());
			Assert.Contains("Number", new ArrayList(groups.GetValidateMethods().Values).ToArray());
			Assert.Equal("12.50", groups.FormatParameter((ParamData)parameters.Item(appName, "@Amount")));
			// An unknown format method gives the text "Error" instead of throwing.
			Assert.Equal("Error", groups.FormatParameter(new ParamData { AppName = appName, Name = "@Bad", ParamValue = "abc", FormatMethod = "Missing" }));
			string text = "copy @Dir/x @Amount";
			// Apply replaces each parameter name found in the text with its formatted value, so
			// @Amount becomes 12.50.
			Assert.True(groups.Apply(appName, "Night", ref text));
			Assert.Equal("copy /srv/in/x 12.50", text);

			// A parameter that belongs to a group cannot be deleted (message 160); once the group
			// is deleted it can, leaving only @Amount.
			Assert.Equal(new[] { Msg.GetMsg(160, "@Dir", "Night") }, Client.Errors(() => parameters.Delete(parameters.Item(appName, "@Dir"))));
			groups.Delete(group);
			parameters.Delete(parameters.Item(appName, "@Dir"));
			Assert.Single(parameters.Items(appName));
		}

		[Fact]
		public void AuditKeepsTheFieldsAChangeAltered()
		{
			string appName = Db.Unique("App");
			Steps steps = new Steps();
			steps.Add(Client.Step(appName, "Load", "Copy"));
			Jobs jobs = new Jobs();
			JobData jd = Client.Job(appName, "Nightly", "Load");
			jobs.Add(jd);
			jd.Description = "late job";
			jobs.Update(jd);

			History history = new History();
			// Empty strings are passed for the three filters; the events are then sorted to
			// compare them in a fixed order.
			SortedList audit = history.Items(appName, HistoryListType.AuditInfo, "", "", "");
			ArrayList events = new ArrayList();
			string change = null;
			foreach (HistoryData hd in audit.Values)
			{
				events.Add((HistoryEvents)hd.LogEventCd + " " + hd.ObjectName);
				if (hd.LogEventCd == (int)HistoryEvents.AuditChange)
					change = hd.LogEvent;
			}
			events.Sort();
			// Load and Nightly each get an AuditAdd, and only the job's update adds an
			// AuditChange.
			Assert.Equal(new object[] { "AuditAdd Load", "AuditAdd Nightly", "AuditChange Nightly" }, events.ToArray());
			Assert.StartsWith("Job Nightly:", change);
			Assert.Contains("Changed:   <Description>late job</Description>", change);
			// Name did not change, so it is left out of the change text.
			Assert.DoesNotContain("<Name>", change);
		}

		[Fact]
		public void UserSeesTheFilesOfTheLocationsGivenToThem()
		{
			string appName = Db.Unique("App");
			string folder = Path.Combine(Path.GetTempPath(), appName);
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "run.log"), "log");
			File.WriteAllText(Path.Combine(folder, "run.tmp"), "tmp");
			UserObjectAccess access = new UserObjectAccess();
			// The Location record's Match pattern keeps only names ending in .log, so run.tmp is
			// not listed.
			access.Add(new ArrayList { new UserObjectAccessData { AppName = appName, DomainName = "dom", UserName = "ann", ObjectType = ObjectTypes.Location, ObjectName = folder, Match = @"\.log$" } });

			SortedList files = access.GetFilesForUser(appName, "dom", "ann");
			Assert.Single(files);
			Assert.Equal(Path.Combine(folder, "run.log"), ((FileReference)files.GetByIndex(0)).Path);
			// A user without a record for the folder sees no files.
			Assert.Empty(access.GetFilesForUser(appName, "dom", "bob"));
			access.Delete(appName, ObjectTypes.Location, "dom", "ann");
			Assert.Empty(access.Items(appName, "dom", "ann"));
			Directory.Delete(folder, true);
		}

		[Fact]
		public void ServerSettingsAreLoadedSavedAndTheDatabaseReached()
		{
			ServerSettings settings = new ServerSettings();
			// Connect returns true once the database can be reached.
			Assert.True(settings.Connect());
			ServerData sd = settings.Item();
			Assert.Equal("MySQL", sd.DatabaseType);
			string name = sd.ESServiceDisplayName;
			sd.ESServiceDisplayName = "Batch Server";
			settings.Update(sd);
			Assert.Equal("Batch Server", settings.Item().ESServiceDisplayName);
			// The old display name is written back so that later tests see the settings unchanged.
			sd.ESServiceDisplayName = name;
			settings.Update(sd);

			// 33 characters is one over the 32-character limit named in message 126.
			sd.DatabasePassword = new string('x', 33);
			Assert.Equal(new[] { Msg.GetMsg(126, "Password", "32") }, Client.Errors(() => settings.Update(sd)));
		}
	}
}
