/*
 * Drives the executive server through the facades of the shared Server fixture, as a client would,
 * and checks what follows in three places: the run.log that each operation's shell script appends
 * to, the Status, History, Notification and RAQueue rows read through Db.Run, and the server's own
 * log. The constructor gives each test its own application group and temp folder, and every object
 * a test adds belongs to that group. The server works on its own threads, so assertions come after
 * Server.WaitUntil polls with a time limit and a label, or after a fixed sleep where the check is
 * that nothing happens.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.Tools;
using Xunit;
using RA = AlneNo.SmartBatch.RemoteAgentDataServices;

namespace SmartBatch.Tests.ExecutiveServer
{
	/// <summary>
	/// The server's jobs, asked for through its facades as a client asks: each test has its own
	/// application group; it runs in the database collection, as the server reads the queues.
	/// </summary>
	[Collection("Database")]
	public class ExecutiveServerTests : IClassFixture<Server>
	{
		/// <summary>
		/// The same fixture for every test in the class, so the server keeps running between tests.
		/// </summary>
		private readonly Server server;
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets a fresh group name, and
		/// queries filtered on AppName see only that test's rows.
		/// </summary>
		private readonly string appName = Db.Unique("Es");
		private readonly string dir = Tool.TempDir();
		/// <summary>
		/// Each test has its own folder, so this file holds only that test's runs and does not
		/// exist until the first run writes to it.
		/// </summary>
		private readonly string runLog;
		private readonly IOperations operations;

		public ExecutiveServerTests(Server server)
		{
			this.server = server;
			runLog = Path.Combine(dir, "run.log");
			// The group must exist before any operation, step, job or schedule naming it is added.
			server.Facade<IFacade>("ApplicationGroups").Add(new ApplicationData { AppName = appName, Description = "server tests" });
			operations = server.Facade<IOperations>("Operations");
		}

		/// <summary>
		/// An operation that adds its name to run.log; it logs every event to the history table.
		/// </summary>
		private OperationData Operation(string name, string script)
		{
			// Wraps the script in /bin/sh -c "..." after putting the log path in place of LOG, so
			// "echo A >> LOG" appends A to this test's run.log. The script must not contain double
			// quotes, because they would end the -c argument. The data is only built here, so
			// callers can change it before adding it.
			return new OperationData { AppName = appName, Name = name, Description = name, Enabled = true,
				OperationText = "/bin/sh -c \"" + script.Replace("LOG", runLog) + "\"",
				Logging = LogOption.LogOnStart | LogOption.LogOnSuccess | LogOption.LogOnFailure, LogTo = LogLocation.SmartBatchLog };
		}

		private OperationData Add(string name, string script)
		{
			// Add is for operations that need no changes before they are registered.
			OperationData od = Operation(name, script);
			operations.Add(od);
			return od;
		}

		private OperationData Failing(string name, int retries, OnExit onExit)
		{
			// The script logs its name and then exits with code 3. With "^0$" as the expression
			// and a match count of 1, only exit code 0 counts as success, so every run fails.
			// Retries and the OnExit action are what the retry tests vary.
			OperationData od = Operation(name, "echo " + name + " >> LOG; exit 3");
			od.ExitCodeExpression = "^0$";
			od.ExitCodeMatchCount = 1;
			od.Retries = retries;
			od.OnExitAction = onExit;
			return od;
		}

		private StepData Step(string name, params string[] operations)
		{
			// Facade.Client.Step builds the step with the named operations in the given order.
			StepData sd = Facade.Client.Step(appName, name, operations);
			sd.Enabled = true;
			return sd;
		}

		private string[] Runs()
		{
			// Returns an empty array before the first run, so Assert.Empty works without the file.
			return File.Exists(runLog) ? File.ReadAllLines(runLog) : new string[0];
		}

		private object Status(string objectName)
		{
			// Returns null when the object has no Status row, which is how the tests see an entry
			// removed.
			return Db.Run("Select StatusCode From Status Where AppName = @P0 And ObjectName = @P1", appName, objectName);
		}

		private int History(string objectName, HistoryEvents code)
		{
			return Convert.ToInt32(Db.Run("Select count(*) From History Where AppName = @P0 And ObjectName = @P1 And LogEventCd = @P2", appName, objectName, (int)code));
		}

		private void WaitForStatus(string objectName, StatusCodeValue code)
		{
			// Uses object.Equals against a boxed int, so a match needs StatusCode to come back as
			// an Int32 equal to the enum's value.
			Server.WaitUntil(() => Equals(Status(objectName), (int)code), 20, objectName + " " + code);
		}

		private void WaitForRuns(int count)
		{
			// Uses "at least", so a wait passes even if more lines have arrived since.
			Server.WaitUntil(() => Runs().Length >= count, 30, count + " runs");
		}

		[Fact]
		public void AnOperationOnDemandRunsItsCommandWithStatusAndHistory()
		{
			// The one-second sleep keeps the operation in Running long enough for the wait to see
			// that status.
			OperationData od = Add("Echo", "sleep 1; echo Echo >> LOG");
			operations.Execute(od);
			WaitForStatus("Echo", StatusCodeValue.Running);
			Server.WaitUntil(() => History("Echo", HistoryEvents.CompletedOperation) == 1, 20, "the run's end");
			Assert.Equal(new[] { "Echo" }, Runs());
			// Only one operation in this group has completed at this point, so the single
			// CompletedOperation row is Echo's.
			Assert.Equal(0, Convert.ToInt32(Db.Run("Select ExitCode From History Where AppName = @P0 And LogEventCd = @P1", appName, (int)HistoryEvents.CompletedOperation)));
			Server.WaitUntil(() => Status("Echo") == null, 20, "the run's Status entry to go");

			// Only failures are logged, and the status is expected to become Error because the
			// program path does not exist.
			OperationData wrong = new OperationData { AppName = appName, Name = "Wrong", Description = "no program", Enabled = true, OperationText = "/no/such/program -x",
				Logging = LogOption.LogOnFailure, LogTo = LogLocation.SmartBatchLog };
			operations.Add(wrong);
			operations.Execute(wrong);
			WaitForStatus("Wrong", StatusCodeValue.Error);
			Assert.True(History("Wrong", HistoryEvents.Error) > 0);
		}

		[Fact]
		public void AJobRunsItsStepsInTurnAndAParallelStepItsOperationsTogether()
		{
			Add("A", "echo A >> LOG");
			Add("B", "echo B >> LOG");
			// C and D each write one line, sleep two seconds and write another, so lines from a
			// parallel run interleave as C1 and D1 before C2 and D2.
			Add("C", "echo C1 >> LOG; sleep 2; echo C2 >> LOG");
			Add("D", "echo D1 >> LOG; sleep 2; echo D2 >> LOG");
			ISteps steps = server.Facade<ISteps>("Steps");
			steps.Add(Step("Load", "A", "B"));
			StepData parallel = Step("Crunch", "C", "D");
			parallel.ParallelMode = true;
			steps.Add(parallel);
			IJobs jobs = server.Facade<IJobs>("Jobs");
			JobData jd = Facade.Client.Job(appName, "Nightly", "Load", "Crunch");
			jd.Enabled = true;
			jobs.Add(jd);

			jobs.Execute(jd, false);
			// Four lines (A, B, C1, D1) mean the job is inside the parallel step's sleep, so the
			// next request arrives while it is still running.
			WaitForRuns(4);
			// A second request while the job runs is refused and changes nothing, so no step runs
			// again.
			jobs.Execute(jd, false);
			WaitForRuns(6);
			// Waits longer than the scripts' two-second sleep, so any step that ran again would
			// have written more lines. The final check that exactly C2 and D2 follow the first
			// four then holds the total at six.
			System.Threading.Thread.Sleep(3000);
			string[] runs = Runs();
			Assert.Equal(new[] { "A", "B" }, runs.Take(2));
			// The parallel lines are sorted, because C and D may write in either order.
			Assert.Equal(new[] { "C1", "D1" }, runs.Skip(2).Take(2).OrderBy(s => s));
			Assert.Equal(new[] { "C2", "D2" }, runs.Skip(4).OrderBy(s => s));
		}

		[Fact]
		public void AScheduledOperationRunsAtItsTimeAndAgainOnlyOnIncludedDates()
		{
			ISchedules schedules = server.Facade<ISchedules>("Schedules");
			// Start times are whole minutes; the first one at least five seconds ahead.
			DateTime start = DateTime.Now.AddSeconds(65);
			// Runs on today's date only, every minute from the start until three minutes later.
			ScheduleData included = new ScheduleData { AppName = appName, SchedName = "Today", Description = "today", FrequencyType = ScheduleTypes.SpecificDate, Enabled = true,
				StartTime = start, EndTime = start.AddMinutes(3), RunBetween = ScheduleRecurringOptions.RunBetweenTimes, FromTime = ScheduleRecurringTime.StartTime, FreqMinutes = 1,
				SpecificDates = new SortedList(), SpecificTimes = new SortedList() };
			included.SpecificDates.Add("today", new SpecificDateData { AppName = appName, SchedName = "Today", Date = start.Date, Type = RunOnDateType.RunOnDate });
			schedules.Add(included);
			// A daily schedule whose specific date excludes today, so Skipped must not be queued
			// at all.
			ScheduleData excluded = new ScheduleData { AppName = appName, SchedName = "NotToday", Description = "not today", FrequencyType = ScheduleTypes.Daily, Enabled = true,
				StartTime = start, SpecificDates = new SortedList(), SpecificTimes = new SortedList() };
			excluded.SpecificDates.Add("today", new SpecificDateData { AppName = appName, SchedName = "NotToday", Date = start.Date, Type = RunOnDateType.DoNotRunOnDate });
			schedules.Add(excluded);

			OperationData timed = Operation("Timed", "echo Timed >> LOG");
			timed.SchedName = "Today";
			operations.Add(timed);
			OperationData skipped = Operation("Skipped", "echo Skipped >> LOG");
			skipped.SchedName = "NotToday";
			operations.Add(skipped);

			WaitForStatus("Timed", StatusCodeValue.Waiting);
			Server.WaitUntil(() => Runs().Length == 1, 75, "the first run");
			// The first run cannot come before the start time rounded down to its whole minute.
			Assert.True(DateTime.Now >= new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0));
			// This status detail shows the first run has ended and the next recurrence is set, and
			// by then there must still be only one run.
			Server.WaitUntil(() => "Waiting for next recurring time.".Equals(Db.Run("Select StatusDetail From Status Where AppName = @P0 And ObjectName = @P1", appName, "Timed")), 20, "the next run to be set");
			Assert.Equal(new[] { "Timed" }, Runs());
			Assert.Null(Status("Skipped"));
			// Taken out so that it does not run again in the rest of its three-minute window.
			operations.Remove(timed, null);
		}

		[Fact]
		public void AnOperationWaitsForTheObjectItDependsOnAndRunsWhenItsFileArrives()
		{
			IDependency dependency = server.Facade<IDependency>("Dependency");
			OperationData first = Add("First", "echo First >> LOG");
			OperationData then = Add("Then", "echo Then >> LOG");
			// Then may run only after First has completed within the last ten minutes.
			dependency.Add(new DependencyData { AppName = appName, Name = "AfterFirst", Description = "after First", ObjectName = "Then", ObjectType = "Operation", DependencyType = DependencyTypes.ObjectToObject,
				CompObjectName = "First", CompObjectType = "Operation", ObjectToObjectCompMinutes = 10, Enabled = true });
			// First has never run, so Then waits instead of running.
			operations.Execute(then);
			WaitForStatus("Then", StatusCodeValue.WaitingOnDependency);
			Assert.Empty(Runs());
			operations.Execute(first);
			WaitForRuns(1);
			// Then is executed again after First completes, and this time the dependency is met.
			operations.Execute(then);
			WaitForRuns(2);
			Assert.Equal(new[] { "First", "Then" }, Runs());

			// A job that is not there never completes, so what depends on it waits.
			OperationData orphan = Add("Orphan", "echo Orphan >> LOG");
			dependency.Add(new DependencyData { AppName = appName, Name = "AfterGone", Description = "after a gone job", ObjectName = "Orphan", ObjectType = "Operation", DependencyType = DependencyTypes.ObjectToObject,
				CompObjectName = "Gone", CompObjectType = "Job", ObjectToObjectCompMinutes = 10, Enabled = true });
			operations.Execute(orphan);
			WaitForStatus("Orphan", StatusCodeValue.WaitingOnDependency);

			Add("Load", "echo Load >> LOG");
			string drop = Tool.TempDir();
			// A file watch on a new folder for created *.csv files. Load is never executed: adding
			// the dependency alone puts it into WaitingOnDependency, and the file's arrival runs
			// it.
			dependency.Add(new DependencyData { AppName = appName, Name = "Drop", Description = "orders dropped", ObjectName = "Load", ObjectType = "Operation", DependencyType = DependencyTypes.FileWatch,
				DirName = drop, FileName = "*.csv", FileCreated = true, DirFilter = NotifyFilters.FileName, Enabled = true });
			WaitForStatus("Load", StatusCodeValue.WaitingOnDependency);
			File.WriteAllText(Path.Combine(drop, "orders.csv"), "1");
			WaitForRuns(3);
			Assert.Equal("Load", Runs()[2]);
		}

		[Fact]
		public void AStepWhoseDependencyTimesOutWithoutContinueEndsInError()
		{
			Add("Never", "echo Never >> LOG");
			Add("W", "echo W >> LOG");
			ISteps steps = server.Facade<ISteps>("Steps");
			StepData wait = Step("Wait", "W");
			steps.Add(wait);
			// The dependency belongs to the step and times out after one minute. Never is never
			// executed, so the timeout is certain, and the wait allows for it.
			server.Facade<IDependency>("Dependency").Add(new DependencyData { AppName = appName, Name = "AfterNever", Description = "after Never", ObjectName = "Wait", ObjectType = "Step", DependencyType = DependencyTypes.ObjectToObject,
				CompObjectName = "Never", CompObjectType = "Operation", ObjectToObjectCompMinutes = 10, TimeoutMinutes = 1, Enabled = true });
			steps.Execute(wait, false);
			WaitForStatus("Wait", StatusCodeValue.WaitingOnDependency);
			Server.WaitUntil(() => Equals(Status("Wait"), (int)StatusCodeValue.Error), 200, "Wait Error");
			// W never ran, so a timed-out dependency does not start the step's operations.
			Assert.Empty(Runs());
		}

		[Fact]
		public void FailuresAreRetriedAndTheOnExitActionDecidesWhatFollows()
		{
			// One retry means two runs of Flaky. NextStep lets the step carry on to After even
			// though the retry also fails.
			operations.Add(Failing("Flaky", 1, OnExit.NextStep));
			Add("After", "echo After >> LOG");
			operations.Add(Failing("Broken", 0, OnExit.Stop));
			Add("Never", "echo Never >> LOG");
			ISteps steps = server.Facade<ISteps>("Steps");
			StepData goOn = Step("GoOn", "Flaky", "After");
			steps.Add(goOn);
			StepData stop = Step("Stop", "Broken", "Never");
			steps.Add(stop);

			steps.Execute(goOn, false);
			WaitForRuns(3);
			Assert.Equal(new[] { "Flaky", "Flaky", "After" }, Runs());
			// The retry is logged in History under the step's name, not the operation's.
			Assert.Equal(1, History("GoOn", HistoryEvents.Retry));

			steps.Execute(stop, false);
			WaitForStatus("Stop", StatusCodeValue.Error);
			// Gives Never time to run if the Stop action had not held it back, so that Broken
			// being the last line means something.
			Thread.Sleep(1000);
			Assert.Equal("Broken", Runs().Last());
			// Stopped in Error, the step runs again when executed; a job it stops ends in Error and runs again too.
			steps.Execute(stop, false);
			Server.WaitUntil(() => Runs().Count(r => r == "Broken") == 2, 20, "the step's second run");
			IJobs jobs = server.Facade<IJobs>("Jobs");
			JobData halts = Facade.Client.Job(appName, "Halts", "Stop");
			halts.Enabled = true;
			jobs.Add(halts);
			jobs.Execute(halts, false);
			WaitForStatus("Halts", StatusCodeValue.Error);
			// Halts runs Broken a third time and fails. The job's detail explains why it could not
			// continue, and executing it again gives the fourth run.
			Assert.Contains("Unable to continue processing in current status. ", (string)Db.Run("Select StatusDetail From Status Where AppName = @P0 And ObjectName = @P1", appName, "Halts"));
			jobs.Execute(halts, false);
			Server.WaitUntil(() => Runs().Count(r => r == "Broken") == 4, 20, "the job's second run");

			// A step whose last operation fails with Continue ends in Error, and runs again.
			operations.Add(Failing("Last", 0, OnExit.Continue));
			// After runs and then Last fails. Continue has no next operation to go on to, so the
			// step ends in Error with the exit code in its detail.
			StepData ends = Step("Ends", "After", "Last");
			steps.Add(ends);
			steps.Execute(ends, false);
			WaitForStatus("Ends", StatusCodeValue.Error);
			Assert.Contains("Operation=Last: Failed. Exit code (3).", (string)Db.Run("Select StatusDetail From Status Where AppName = @P0 And ObjectName = @P1", appName, "Ends"));
			int runs = Runs().Length;
			steps.Execute(ends, false);
			// Running it again adds two lines, After and Last.
			WaitForRuns(runs + 2);

			// The retry waits DelayTime minutes, as the operation form says.
			OperationData later = Failing("Later", 1, OnExit.Stop);
			// The retry is delayed one minute, so five seconds after the Retry status there is
			// still only the first run.
			later.DelayTime = 1;
			operations.Add(later);
			operations.Execute(later);
			WaitForStatus("Later", StatusCodeValue.Retry);
			Thread.Sleep(5000);
			Assert.Equal(1, Runs().Count(r => r == "Later"));
		}

		[Fact]
		public void RunOnceOperationsAndStepsAreDeletedWithTheirSchedulesAfterTheirRun()
		{
			ISchedules schedules = server.Facade<ISchedules>("Schedules");
			// A weekly Monday 3 AM schedule marked run-once. The runs come from Execute, and the
			// schedule row is what must be deleted afterwards.
			Action<string> schedule = name => schedules.Add(new ScheduleData { AppName = appName, SchedName = name, Description = "once", FrequencyType = ScheduleTypes.Weekly, FreqInterval = 1, Enabled = true,
				DayOfWeek = ScheduleOnDayOfWeek.DOWMon, StartTime = DateTime.Today.AddHours(3), RunBetween = ScheduleRecurringOptions.RunUserDefinedOnce, SpecificDates = new SortedList(), SpecificTimes = new SortedList() });
			// Counts all rows of the group in the given table, so the test checks each table only
			// when the objects it should hold are gone.
			Func<string, int> count = table => Convert.ToInt32(Db.Run("Select count(*) From " + table + " Where AppName = @P0", appName));
			schedule("Once");
			OperationData once = Operation("Once", "echo Once >> LOG");
			once.SchedName = "Once";
			once.RunOnce = true;
			operations.Add(once);
			IUserObjectAccess userObjects = server.Facade<IUserObjectAccess>("UserObjectAccess");
			// An end user's access record for the operation, which must go with it.
			userObjects.AddUserObjectObject(new UserObjectAccessData { AppName = appName, UserName = "enduser", ObjectType = ObjectTypes.Operation, ObjectName = "Once" });
			operations.Execute(once);
			WaitForRuns(1);
			// Waits until the schedule row is gone, then checks that the operation and its access
			// record went with it.
			Server.WaitUntil(() => count("Schedule") == 0, 20, "the schedule to go");
			Assert.Equal(0, count("Operation"));
			Assert.Equal(0, count("UserObjectObject"));

			// A run-once step, as the web admin's submit wizard makes, goes with its schedule and
			// its end user's record too, so that the same step can be submitted again.
			schedule("Twice");
			Add("Inner", "echo Inner >> LOG");
			StepData step = Step("Twice", "Inner");
			step.SchedName = "Twice";
			step.RunOnce = true;
			// Marks the step as submitted by the end user whose access record is added below.
			step.ModUser = "web\\enduser";
			ISteps steps = server.Facade<ISteps>("Steps");
			steps.Add(step);
			userObjects.AddUserObjectObject(new UserObjectAccessData { AppName = appName, UserName = "enduser", ObjectType = ObjectTypes.Step, ObjectName = "Twice" });
			steps.Execute(step, false);
			WaitForRuns(2);
			Server.WaitUntil(() => count("Step") == 0, 20, "the step to go");
			Server.WaitUntil(() => count("Schedule") == 0, 20, "the step's schedule to go");
			Assert.Equal(0, count("UserObjectObject"));
		}

		[Fact]
		public void AnOperationThatDoesNotExistIsNotRunAndLeavesNoStatusEntry()
		{
			// Counts Status rows with an empty name across every group, because a refused request
			// would not carry this test's group name.
			Func<object> unnamed = () => Db.Run("Select count(*) From Status Where ObjectName = ''");
			object before = unnamed();
			operations.Execute(new OperationData { AppName = appName, Name = "NoSuch" });
			string log = Path.Combine(Tool.OutDir, "ExecutiveSeverLogs", "Executive.log");
			// The refusal shows only in the server's log, so the test waits for that line there.
			Server.WaitUntil(() => Server.Read(log).Contains("Operation (NoSuch) of application group (" + appName + ") does not exist."), 20, "the refusal");
			// Gives a late Status row time to appear before the counts are compared.
			Thread.Sleep(1000);
			Assert.Equal(before, unnamed());
			Assert.Null(Status("NoSuch"));
		}

		[Fact]
		public void AChangedOperationIsAuditedWithItsDifferences()
		{
			OperationData od = Operation("Audited", "echo Audited");
			od.NotifyOn = NotifyOption.NotifyOnStart | NotifyOption.NotifyOnFailure;
			od.LogTo = LogLocation.SmartBatchLog | LogLocation.WindowsEventLog;
			od.Priority = System.Diagnostics.ProcessPriorityClass.Normal;
			operations.Add(od);
			od.Description = "audited again";
			operations.Update(od);
			// The audit entry for the change carries the changed fields as XML elements, so it is
			// read as text and searched.
			Func<object> change = () => Db.Run("Select LogEvent From History Where AppName = @P0 And ObjectName = @P1 And LogEventCd = @P2", appName, "Audited", (int)HistoryEvents.AuditChange);
			Server.WaitUntil(() => change() != null, 20, "the audit entry");
			Assert.Contains("<Description>audited again</Description>", (string)change());
			// Exactly one AuditAdd shows the Update was logged as a change rather than as a second
			// add.
			Assert.Equal(1, History("Audited", HistoryEvents.AuditAdd));
		}

		[Fact]
		public void AnOperationIsHeldResumedAndRemovedFromTheStatusList()
		{
			// Sleeps two seconds before logging, so a hold while it is Running comes before its
			// only line is written.
			OperationData od = Add("Slow", "sleep 2; echo Slow >> LOG");
			operations.Execute(od);
			WaitForStatus("Slow", StatusCodeValue.Running);
			operations.Hold(od);
			WaitForStatus("Slow", StatusCodeValue.Hold);
			// Longer than the script's sleep, so an empty log shows the held run did not finish.
			Thread.Sleep(3000);
			Assert.Empty(Runs());
			operations.Resume(od);
			WaitForRuns(1);

			operations.Execute(od);
			WaitForStatus("Slow", StatusCodeValue.Running);
			// Removed while Running; after the Status entry goes and the sleep ends, only the
			// first run's line may exist.
			operations.Remove(od, null);
			Server.WaitUntil(() => Status("Slow") == null, 20, "the status entry to go");
			Thread.Sleep(3000);
			Assert.Single(Runs());
		}

		[Fact]
		public void AnOperationOfAnAgentIsSentAndHeldThroughTheRequestQueue()
		{
			// No agent runs under this new name, so the request waits in RAQueue and the status
			// stays Pending.
			string agent = Db.Unique("ra");
			OperationData od = Operation("Remote", "echo Remote");
			od.ComputerGroup = agent;
			operations.Add(od);
			operations.Execute(od);
			WaitForStatus("Remote", StatusCodeValue.Pending);
			operations.Hold(od);
			WaitForStatus("Remote", StatusCodeValue.Hold);

			ArrayList requests = new ArrayList();
			RA.QueueReader.ReadAllQueue(requests, agent);
			// The queue holds the Start request and then the Hold request, in that order, both for
			// this operation.
			Assert.Equal(new[] { ActionType.Start, ActionType.Hold }, requests.Cast<QueueData>().Select(q => ((RequestData)q.Data).Action).ToArray());
			Assert.All(requests.Cast<QueueData>(), q => Assert.Equal("Remote", ((RequestData)q.Data).OperationData.Name));
			// Removes the requests so they do not stay in the shared queue.
			Db.Run("Delete From RAQueue Where ComputerName = @P0", agent);
		}

		[Fact]
		public void AFailureAlertWakesTheNotificationServer()
		{
			// The server wakes the notification server at its MyIPAddress (127.0.0.1); the listener
			// takes every address.
			TcpListener listener = new TcpListener(IPAddress.Any, server.NsPort);
			listener.Start();
			try
			{
				OperationData od = Failing("Alerting", 0, OnExit.Stop);
				od.NotifyOn = NotifyOption.NotifyOnFailure;
				od.AlertNameFailure = "Operators";
				od.AlertName = "<none>";
				operations.Add(od);
				operations.Execute(od);
				string received = string.Empty;
				// Reads each connection to its end and keeps adding the text until the wake-up
				// "SBNT" has arrived.
				Server.WaitUntil(() =>
				{
					if (listener.Pending())
					{
						using (TcpClient client = listener.AcceptTcpClient())
						{
							received += new StreamReader(client.GetStream(), Encoding.ASCII).ReadToEnd();
						}
					}
					return received.Contains("SBNT");
				}, 30, "the notification server's wake-up");
				// One Notification row shows the failure alert was recorded for this group.
				Assert.Equal(1, Db.Count("Notification", appName));

				// An unexpected error in a step or a job goes to the group's system lists.
				server.Facade<IFacade>("Alerts").Add(new AlertData { AppName = appName, Name = "System", Description = "system", SystemList = true, AlertOperators = new SortedList() });
				string sized = Path.Combine(dir, "sized.txt");
				File.WriteAllText(sized, "1");
				Add("S", "echo S >> LOG");
				ISteps steps = server.Facade<ISteps>("Steps");
				StepData step = Step("Alone", "S");
				steps.Add(step);
				steps.Add(Step("InJob", "S"));
				IJobs jobs = server.Facade<IJobs>("Jobs");
				JobData job = Facade.Client.Job(appName, "Nightly", "InJob");
				job.Enabled = true;
				jobs.Add(job);
				// A size that is not a number fails the check. One at a time, as each error reloads the lists.
				Func<int> alerted = () => Convert.ToInt32(Db.Run("Select count(distinct coalesce(JobName, StepName)) From Notification Where AppName = @P0 And AlertListName = 'System'", appName));
				foreach (string[] o in new[] { new[] { "Alone", "Step" }, new[] { "Nightly", "Job" } })
				{
					server.Facade<IDependency>("Dependency").Add(new DependencyData { AppName = appName, Name = "Size" + o[0], Description = "size", ObjectName = o[0], ObjectType = o[1], DependencyType = DependencyTypes.FileExistence,
						FileName = sized, FileAttribute = FileSetting.SizeEof, ParamName = "many", Enabled = true });
					if (o[1] == "Step")
						steps.Execute(step, false);
					else
						jobs.Execute(job, false);
					WaitForStatus(o[0], StatusCodeValue.WaitingOnDependency);
					Server.WaitUntil(() => alerted() == (o[1] == "Step" ? 1 : 2), 20, o[0] + "'s system alert");
				}
			}
			finally
			{
				// Frees the port whether or not the test passes.
				listener.Stop();
			}
		}
	}
}
