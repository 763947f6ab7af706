/*
 * Drives the web admin site over HTTP with Browser, against an Executive Server that the fixture
 * starts. One WebAdminFixture is shared by the test class. It seeds a unique group with op1 inside
 * st1 inside jb1, a shown and a hidden parameter, an output folder holding op1.out, and an end
 * user's access to op1 and that folder. Tests log on through the Default.aspx form, post form
 * fields by name, and assert on page text, URLs and facade state.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.Facade;
using Xunit;

namespace SmartBatch.Tests.Web
{
	/// <summary>
	/// The site and the Executive Server it calls (started from out/ as the README starts it), with
	/// an application group of its own: an operation, a step
	/// and a job, two parameters (one hidden), and an end user's access to the operation.
	/// </summary>
	public sealed class WebAdminFixture : IDisposable
	{
		public readonly WebSite Site = new WebSite();
		public readonly string App = "Web" + Guid.NewGuid().ToString("N").Substring(0, 8);
		public string OutputDir;
		private ExecutiveServer.Server server;

		/// <summary>
		/// If Start throws, the fixture is never handed to xUnit, so Dispose is called here to stop
		/// the site and any server already started before the exception is rethrown.
		/// </summary>
		public WebAdminFixture()
		{
			try
			{
				Start();
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		private void Start()
		{
			server = new ExecutiveServer.Server();
			// The client channel is registered before the facades below are called.
			SmartBatch.Tests.Facade.RemotingTests.RegisterClientChannel();

			Facade<IOperations>("Operations").Add(Client.Operation(App, "op1"));
			Facade<ISteps>("Steps").Add(Client.Step(App, "st1", "op1"));
			Facade<IJobs>("Jobs").Add(Client.Job(App, "jb1", "st1"));
			Facade<IFacade>("Parameters").Add(new ParamData { AppName = App, Name = "@Shown", Description = "shown", ParamValue = "visible-value" });
			// Hide is set so that the parameters page must mask this value.
			Facade<IFacade>("Parameters").Add(new ParamData { AppName = App, Name = "@Secret", Description = "secret", ParamValue = "hidden-value", Hide = true });
			OutputDir = Path.Combine(Path.GetTempPath(), App);
			Directory.CreateDirectory(OutputDir);
			File.WriteAllText(Path.Combine(OutputDir, "op1.out"), "output of op1");
			// Both access records go in one Add. The Location record's Match keeps only .out
			// files, so op1.out is listed for the end user.
			Facade<IUserObjectAccess>("UserObjectAccess").Add(new ArrayList {
				new UserObjectAccessData { AppName = App, DomainName = "web", UserName = "enduser", ObjectType = ObjectTypes.Operation, ObjectName = "op1", ModUser = "admin" },
				new UserObjectAccessData { AppName = App, DomainName = "web", UserName = "enduser", ObjectType = ObjectTypes.Location, ObjectName = OutputDir, Match = "\\.out$", ModUser = "admin" } });
		}

		public T Facade<T>(string name)
		{
			return server.Facade<T>(name);
		}

		public void Dispose()
		{
			Site.Dispose();
			// server is still null when the Server constructor threw.
			if (server != null)
				server.Dispose();
		}
	}

	[Collection("Database")]
	public class WebAdminTests : IClassFixture<WebAdminFixture>
	{
		private readonly WebAdminFixture f;

		public WebAdminTests(WebAdminFixture fixture)
		{
			f = fixture;
		}

		private Browser LogOn(string user = "operator", string domain = "web", string computer = "local")
		{
			Browser browser = new Browser(f.Site.Root);
			browser.Get("Default.aspx");
			// Posts the logon form's fields by name; computer defaults to "local".
			browser.Post("txtUser", user, "txtDomain", domain, "txtComputer", computer, "txtAppName", f.App, "btnLogon", "Log on");
			return browser;
		}

		[Fact]
		public void LogOnFillsTheSessionTheStatusPageReads()
		{
			// The server answers at this computer's name as at local.
			Browser browser = LogOn(computer: Environment.MachineName);
			Assert.EndsWith("/WFrmStatus.aspx", browser.Url);
			Assert.Equal(f.App, browser.Text("b_lblAppGroup"));
			Assert.Equal(Environment.MachineName, browser.Text("b_lblComputer"));
			Assert.Matches("^\\d+ records in list\\.$", browser.Text("b_Message"));

			Browser stranger = new Browser(f.Site.Root);
			// Without a logon, a page request is sent back to Default.aspx.
			stranger.Get("WFrmJobs.aspx");
			Assert.EndsWith("/Default.aspx", stranger.Url);
			// An error on a page in a folder shows the site's error page.
			stranger.Get("gtLaunchPad/Main.aspx");
			Assert.Contains("The request could not be completed.", stranger.Html);
			Assert.Contains("href=\"/Default.aspx\"", stranger.Html);
		}

		[Fact]
		public void StatusActionsGoToTheServer()
		{
			// A Hold row is written directly so that op1 appears in the status list with something
			// to resume.
			f.Facade<IStatus>("Status").Update(new StatusData { AppName = f.App, Computer = "local", ObjectType = "Operation", ObjectName = "op1", StatusCode = StatusCodeValue.Hold, StatusDetail = "held", StatusDateTime = DateTime.Now, NextDateTime = DateTime.Now, OriginalDateTime = DateTime.Now });
			Browser browser = LogOn();
			Assert.Contains(">op1<", browser.Html);

			// CheckBoxOfRow gives the name of the checkbox in the row that shows the text, so that
			// posting "on" selects that row.
			browser.Post(browser.CheckBoxOfRow("op1"), "on", "btnResume", "Resume");
			Assert.Equal("The Resume for the selected items has been sent to the Executive Server.", browser.Text("b_Message"));
			browser.Post(browser.CheckBoxOfRow("op1"), "on", "btnRemove", "Remove");
			Assert.Equal("The Remove for the selected items has been sent to the Executive Server.", browser.Text("b_Message"));
		}

		[Fact]
		public void HistoryListsByTypeAndFilterAndOpensTheLog()
		{
			string log = Path.GetTempFileName();
			File.WriteAllText(log, "output of op1");
			// ObjectName jb1 is what the "^jb" filter matches, and OutputFile is the log opened by
			// View Log.
			f.Facade<IHistory>("History").Add(new HistoryData { AppName = f.App, Computer = "<local>", ObjectName = "jb1", ObjectType = "Operation", OperationName = "op1", LogEventCd = (int)HistoryEvents.CompletedOperation, LogEvent = "done", EntryDate = DateTime.Now, OutputFile = log });
			Browser browser = LogOn();
			browser.Get("WFrmHistory.aspx");
			browser.Post("rbListObjects", "Operations", "txtFilter", "^jb", "btnRefresh", "Refresh");
			Assert.Contains(">" + log + "<", browser.Html);
			Assert.Contains(">Completed<", browser.Html);

			browser.Post(browser.CheckBoxOfRow(log), "on", "btnViewLog", "View Log");
			Assert.Contains("WFrmFileViewer.aspx", browser.Url);
			Assert.Contains("output of op1", browser.Html);

			browser.Get("WFrmHistory.aspx");
			browser.Post("rbListObjects", "Operations", "txtFilter", "^nothing", "btnRefresh", "Refresh");
			Assert.Equal("0 records in list.", browser.Text("b_Message"));
			browser.Post("txtStartWith", "not a date", "rbDateSelect", "Starting with", "btnRefresh", "Refresh");
			Assert.Equal("The filter date is not valid.  Please reenter or leave blank.", browser.Text("b_Message"));
			browser.Get("WFrmHistory.aspx");
			// A filter that is not a valid pattern gives an empty list rather than an error.
			browser.Post("rbListObjects", "Operations", "txtFilter", "(", "btnRefresh", "Refresh");
			Assert.Equal("0 records in list.", browser.Text("b_Message"));

			// Each choice lists its own type, with and without a date; Jobs name the job.
			f.Facade<IHistory>("History").Add(new HistoryData { AppName = f.App, Computer = "<local>", ObjectName = "jb1", ObjectType = "Job", StepName = "st1", OperationName = "op1", LogEventCd = (int)HistoryEvents.CompletedJob, LogEvent = "job done", EntryDate = DateTime.Now });
			foreach (string date in new[] { "All dates", "On" })
			{
				browser.Get("WFrmHistory.aspx");
				browser.Post("rbListObjects", "Jobs", "txtFilter", "", "rbDateSelect", date, "txtStartWith", DateTime.Today.ToString("yyyy-MM-dd"), "btnRefresh", "Refresh");
				Assert.Contains(">job done<", browser.Html);
				Assert.Contains(">jb1<", browser.Html);
				// The job event's text is "job done", which ">done<" cannot match because it is
				// preceded by a space, not '>'.
				Assert.DoesNotContain(">done<", browser.Html);
				browser.Post("rbListObjects", "Operations", "btnRefresh", "Refresh");
				Assert.Contains(">done<", browser.Html);
				Assert.DoesNotContain(">job done<", browser.Html);
			}
		}

		[Fact]
		public void JobsDrillDownToStepsAndOperations()
		{
			Browser browser = LogOn();
			browser.Get("WFrmJobs.aspx");
			Assert.Contains("WFrmJobSteps.aspx?jobName=jb1", browser.Html);
			browser.Get("WFrmJobSteps.aspx?jobName=jb1");
			Assert.Contains("WFrmStepOperations.aspx?stepName=st1", browser.Html);
			browser.Get("WFrmStepOperations.aspx?stepName=st1");
			Assert.Contains(">op1<", browser.Html);
			Assert.Contains("href=\"WFrmJobSteps.aspx?JobName=jb1\"", browser.Html);
		}

		[Fact]
		public void OperationsDisableEnableAndExecute()
		{
			Browser browser = LogOn();
			browser.Get("WFrmOperations.aspx");
			browser.Post(browser.CheckBoxOfRow("op1"), "on", "btnDisable", "Disable");
			Assert.False(((OperationData)f.Facade<IOperations>("Operations").Item(f.App, "op1")).Enabled);
			browser.Post(browser.CheckBoxOfRow("op1"), "on", "btnEnable", "Enable");
			Assert.True(((OperationData)f.Facade<IOperations>("Operations").Item(f.App, "op1")).Enabled);

			browser.Get("WFrmSteps.aspx");
			browser.Post(browser.CheckBoxOfRow("st1"), "on", "btnExecute", "Execute");
			Assert.Equal("The Execute request for the selected items has been sent to the Executive Server.", browser.Text("b_Message"));
		}

		[Fact]
		public void ParametersHideHiddenValues()
		{
			Browser browser = LogOn();
			browser.Get("WFrmParameters.aspx");
			Assert.Contains(">visible-value<", browser.Html);
			Assert.DoesNotContain("hidden-value", browser.Html);
			Assert.Contains(">**********<", browser.Html);
		}

		[Fact]
		public void LaunchPadListsWhatMayRunAndOpensTheWizard()
		{
			Browser browser = LogOn();
			browser.Get("gtLaunchPad/Main.aspx");
			Assert.Contains(">op1<", browser.Html);
			Assert.Contains(">st1<", browser.Html);
			Assert.Contains(">jb1<", browser.Html);
			// Takes the postback target of the Submit link; the quotes in the page are
			// HTML-encoded as &#39;.
			Match select = Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Submit");
			browser.Post("__EVENTTARGET", select.Groups[1].Value, "__EVENTARGUMENT", "");
			Assert.EndsWith("/WFrmSubmitWizard.aspx", browser.Url);
		}

		[Fact]
		public void SubmitWizardRunsARunOnceCopyWithTheNameEntered()
		{
			Browser browser = LogOn("enduser");
			browser.Get("WFrmSubmitWizard.aspx");
			// Next with no row selected is refused.
			browser.Post("wizSubmit$StartNavigationTemplateContainerID$StartNextButton", "Next");
			Assert.Equal("You must select one item in the list.", browser.Text("b_Message"));

			browser.Post(browser.CheckBoxOfRow("op1"), "on", "wizSubmit$StartNavigationTemplateContainerID$StartNextButton", "Next");
			// With chkDayAndTime given no value, the wizard asks for a schedule and does not yet
			// show the name field.
			browser.Post("wizSubmit$chkDayAndTime", null, "wizSubmit$StepNavigationTemplateContainerID$StepNextButton", "Next");
			Assert.Equal("You must enter a schedule.", browser.Text("b_Message"));
			Assert.DoesNotContain("wizSubmit$txtName", browser.Html);
			browser.Post("wizSubmit$chkDayAndTime", "on", "wizSubmit$StepNavigationTemplateContainerID$StepNextButton", "Next");
			browser.Post("wizSubmit$txtName", "op1 once", "wizSubmit$StepNavigationTemplateContainerID$StepNextButton", "Next");
			browser.Post("wizSubmit$FinishNavigationTemplateContainerID$FinishButton", "Submit");
			Assert.EndsWith("/WFrmStatus.aspx", browser.Url);

			// The copy carries the name entered, RunOnce, and a schedule of the same name.
			OperationData copy = (OperationData)f.Facade<IOperations>("Operations").Item(f.App, "op1 once");
			Assert.True(copy.RunOnce);
			Assert.Equal("op1 once", copy.SchedName);
			browser.Get("WFrmSubmitted.aspx");
			Assert.Contains(">op1 once<", browser.Html);
		}

		[Fact]
		public void OutputFilesListAndOpen()
		{
			Browser browser = LogOn("enduser");
			browser.Get("WFrmViewOutput.aspx");
			string file = Path.Combine(f.OutputDir, "op1.out");
			Assert.Contains("title=\"" + file + "\"", browser.Html);
			Assert.Contains("fnLoadNewWindow(", browser.Html);
			// The file path is escaped and passed as an unnamed query value.
			browser.Get("WFrmDisplayFile.aspx?=" + Uri.EscapeDataString(file));
			Assert.Contains("output of op1", browser.Html);
		}

		[Fact]
		public void ReportParametersBuildFromTheDefinitionAndPrint()
		{
			Browser browser = LogOn();
			browser.Get("WFrmReportList.aspx");
			browser.Post("btnSelect", "Select");
			Assert.Equal("Please select a report in the list.", browser.Text("b_Message"));
			// Selecting a report builds the entry page's fields from the report's definition.
			browser.Post("lstReports", "StatusReport.rpt", "btnSelect", "Select");
			Assert.EndsWith("/WFrmReportEntry.aspx", browser.Url);
			Assert.Contains("name=\"@AppName\"", browser.Html);
			browser.Post("@ReportUserId", "operator", "@AppName", f.App, "btnPrint", "Print");
			Assert.EndsWith("/WFrmDisplayReport.aspx", browser.Url);
			Assert.Contains("<td>@AppName</td><td>" + f.App + "</td>", browser.Html);

			// A range takes its end from the second field.
			browser.Get("WFrmReportList.aspx");
			browser.Post("lstReports", "HistoryReport.rpt", "btnSelect", "Select");
			// A range's two fields are posted as @StartDate and @StartDate-1, and the report shows
			// them joined by " - ".
			browser.Post("@ReportUserId", "operator", "@AppName", f.App, "@StartDate", "2024-01-01", "@StartDate-1", "2024-01-31", "btnPrint", "Print");
			Assert.Contains("<td>@StartDate</td><td>2024-01-01 - 2024-01-31</td>", browser.Html);
		}
	}
}
