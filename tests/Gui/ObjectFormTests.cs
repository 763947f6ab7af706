/*
 * Each test builds one admin form for a node of its own application name, fills the form's
 * controls directly, and saves it without showing it. It then reads the stored record back through
 * a remote facade to check what was kept. Save passes the form's Save through
 * MainWindow.Answering, and a false result marks a save that was refused. Tests whose forms refer
 * to groups, operations or steps by name add those records first, through AddGroups or direct
 * facade calls. The diagram, report and security tests also change shared state of the main window
 * fixture and put parts of it back at the end.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.SbAdmin;
using AlneNo.SmartBatch.Util;
using ComponentFactory.Krypton.Toolkit;
using CrystalDecisions.CrystalReports.Engine;
using Northwoods.Go;
using SmartBatch.Tests.DataServices;
using Xunit;
using Client = SmartBatch.Tests.Facade.Client;

namespace SmartBatch.Tests.Gui
{
	/// <summary>
	/// The object forms as their nodes open them, storing through the facades of the server the
	/// MainWindow fixture serves.
	/// </summary>
	[Collection("MainWindow")]
	public class ObjectFormTests
	{
		/// <summary>
		/// The window fixture shared by the "MainWindow" collection; its tree view and list view
		/// are handed to the forms, and the list view is read back after saves.
		/// </summary>
		readonly MainWindow window;

		public ObjectFormTests(MainWindow window)
		{
			this.window = window;
		}

		/// <summary>
		/// Each call builds a new remote proxy from the enum's name through Remote.Url. The cast to
		/// IFacade gives the same Add, Item and Items calls for every kind of object.
		/// </summary>
		static IFacade Facade(FacadeUrl url)
		{
			return (IFacade)Activator.GetObject(typeof(IFacade), Remote.Url(url.ToString()));
		}

		/// <summary>
		/// Returns the result of the form's Save, run through MainWindow.Answering; false means the
		/// form or server refused it, as with the mismatched password confirmation in the operation
		/// test.
		/// </summary>
		static bool Save(FrmObject form)
		{
			return MainWindow.Answering(() => form.Save());
		}

		/// <summary>
		/// Clicks the form's button with the text, as the user does (the form is not shown).
		/// </summary>
		static void Click(Control parent, string text)
		{
			// Takes the first KryptonButton with that text and raises its click through the
			// non-public OnClick, because the form is never shown. It then recurses into every
			// child, so a matching button at any depth is clicked.
			Control button = parent.Controls.OfType<KryptonButton>().FirstOrDefault(b => b.Text == text);
			if (button != null)
				typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
			foreach (Control child in parent.Controls)
				Click(child, text);
		}

		static void AddGroups(string appName)
		{
			// Adds a round-robin group "Farm" with one enabled computer, a parameter "%Dir%" of
			// "/tmp", and a parameter group "Files" that holds it, keyed by parameter name. The
			// operation and report tests use these names.
			ComputerGroupData farm = new ComputerGroupData { AppName = appName, Name = "Farm", Description = "farm", Type = ComputerGroupType.RoundRobin, Computers = new ArrayList() };
			farm.Computers.Add(new ComputerGroupComputerData { AppName = appName, GroupName = "Farm", ComputerName = "alpha", Enabled = true });
			Facade(FacadeUrl.ComputerGroups).Add(farm);
			Facade(FacadeUrl.Parameters).Add(new ParamData { AppName = appName, Name = "%Dir%", Description = "folder", ParamValue = "/tmp" });
			ParamGroupData files = new ParamGroupData { AppName = appName, Name = "Files", Description = "files", ParamGroupParams = new SortedList() };
			files.ParamGroupParams.Add("%Dir%", new ParamGroupParamData { AppName = appName, Name = "Files", ParamName = "%Dir%" });
			Facade(FacadeUrl.ParameterGroups).Add(files);
		}

		[Fact]
		public void OperationFormStoresCommandLineGroupsAndExitRulesAndShowsWhatTheServerRefuses()
		{
			string appName = Db.Unique("App");
			AddGroups(appName);
			OperationNode node = new OperationNode(appName);
			FrmOperation form = new FrmOperation(window.Form.tvMain, window.Form.lvMain, null, node);
			form.txtName.Text = "Copy";
			form.txtDescription.Text = "copies";
			form.txtOperation.Text = "/bin/echo ";
			// The caret is put at the end so the parameter inserted below is appended, which gives
			// the stored text "/bin/echo %Dir%".
			form.txtOperation.SelectionStart = form.txtOperation.Text.Length;
			// Reading Handle creates the list view's window handle so that selecting an item takes
			// effect. Items[0] is "%Dir%", the only parameter AddGroups adds for this application.
			FrmLvParams parameters = new FrmLvParams(appName, Point.Empty, form.txtOperation, false);
			Assert.NotEqual(IntPtr.Zero, parameters.lv.Handle);
			parameters.lv.Items[0].Selected = true;
			parameters.Insert();
			form.cbComputerGroup.Text = "Farm";
			form.cbParamGroup.Text = "Files";
			form.txtExitCode.Text = "^0$";
			form.numExitCount.Text = "1";
			form.cbExitCondition.Text = ExitCondition.EqualTo.ToString();
			// By the asserts below, logging indexes 0 and 2 are stored as LogOnStart and
			// LogOnFailure, and chkLogTo[1] is stored as SmartBatchLog; index 2 of the notify,
			// attach and message controls is the failure case.
			form.chkLogOn[0].Checked = form.chkLogOn[2].Checked = form.chkLogTo[1].Checked = true;
			form.chkNotifyOn[2].Checked = form.chkAttachLog[2].Checked = true;
			form.txtAttachFile[2].Text = "/tmp/copy.err";
			form.txtMessage[2].Text = "copy failed";
			form.txtOutputLog.Text = "/tmp/copy.log";
			form.numMoreThan.Text = "5";
			form.cbMoreThanUnit.Text = OperationRunTimeUnit.Minutes.ToString();
			form.chkTerminate.Checked = form.chkSpecificComputer.Checked = true;
			form.cbPriority.Text = System.Diagnostics.ProcessPriorityClass.BelowNormal.ToString();
			form.txtUserId.Text = "batch";
			form.txtPassword.Text = form.txtConfirmPassword.Text = "secret";
			form.txtEnv.Text = "LANG=C";
			Assert.True(Save(form));

			OperationData od = (OperationData)Facade(FacadeUrl.Operations).Item(appName, "Copy");
			Assert.Equal(new object[] { "/bin/echo %Dir%", "Farm", "Files", "^0$", 1 },
						 new object[] { od.OperationText, od.ComputerGroup, od.ParamList, od.ExitCodeExpression, od.ExitCodeMatchCount });
			Assert.Equal(new object[] { LogOption.LogOnStart | LogOption.LogOnFailure, LogLocation.SmartBatchLog, NotifyOption.NotifyOnFailure, true, "/tmp/copy.err", "copy failed", "/tmp/copy.log" },
						 new object[] { od.Logging, od.LogTo, od.NotifyOn, od.AttachLogFileFailure, od.AttachFileFailure, od.MsgFailure, od.OutputLogFile });
			// The password is stored encrypted, so it is compared after Crypto.Decrypt.
			Assert.Equal(new object[] { 5, OperationRunTimeUnit.Minutes, true, true, System.Diagnostics.ProcessPriorityClass.BelowNormal, "batch", "secret", "LANG=C" },
						 new object[] { od.MoreThan, od.MoreThanUnit, od.Terminate, od.SpecificComputer, od.Priority, od.UserId, Crypto.Decrypt(od.Password), od.Env });
			// Saving adds the new operation's row to the main list view; "Copy" is the only row
			// because the application has no other operations.
			Assert.Equal(new[] { "Copy" }, MainWindow.Column(window.Form.lvMain, 0));

			// Passing a name opens the stored record for editing, and the name then cannot be
			// changed.
			FrmOperation edit = new FrmOperation(window.Form.tvMain, window.Form.lvMain, "Copy", node);
			Assert.True(edit.txtName.ReadOnly);
			Assert.Equal("Files", edit.cbParamGroup.Text);
			Assert.True(edit.chkLogOn[2].Checked && edit.chkNotifyOn[2].Checked && !edit.chkNotifyOn[0].Checked);
			Assert.Equal("secret", edit.txtPassword.Text);
			// A confirmation that differs from the password makes the save fail. Putting it back
			// lets the description change through.
			edit.txtConfirmPassword.Text = "other";
			Assert.False(Save(edit));
			edit.txtConfirmPassword.Text = "secret";
			edit.txtDescription.Text = "copies again";
			Assert.True(Save(edit));
			Assert.Equal("copies again", ((OperationData)Facade(FacadeUrl.Operations).Item(appName, "Copy")).Description);

			// An operation without a name is refused.
			FrmOperation nameless = new FrmOperation(window.Form.tvMain, window.Form.lvMain, null, node);
			nameless.txtOperation.Text = "/bin/true";
			Assert.False(Save(nameless));
			// A second new operation named "Copy" is refused. Items then shows that neither
			// refused save stored a record.
			FrmOperation again = new FrmOperation(window.Form.tvMain, window.Form.lvMain, null, node);
			again.txtName.Text = "Copy";
			again.txtOperation.Text = "/bin/true";
			Assert.False(Save(again));
			Assert.Single(Facade(FacadeUrl.Operations).Items(appName));
		}

		[Fact]
		public void StepAndJobFormsKeepTheirOperationsAndStepsInOrder()
		{
			string appName = Db.Unique("App");
			foreach (string name in new[] { "Copy", "Zip" })
				Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = name, Description = name, OperationText = "/bin/true" });
			FrmStep step = new FrmStep(null, new StepNode(appName));
			step.txtName.Text = "Load";
			step.txtDescription.Text = "loads";
			// The operations are added in reverse alphabetical order so the reopened step shows
			// that it keeps the order of adding rather than sorting.
			foreach (string name in new[] { "Zip", "Copy" })
			{
				step.cbOperation.Text = name;
				Click(step, "Add");
			}
			Assert.True(Save(step));
			FrmJob job = new FrmJob(null, new JobNode(appName));
			job.txtName.Text = "Nightly";
			job.txtDescription.Text = "nightly";
			job.cbStep.Text = "Load";
			Click(job, "Add");
			Assert.True(Save(job));

			// Reopening the step by name reloads its operation list from the server.
			Assert.Equal(new[] { "Zip", "Copy" }, new FrmStep("Load", new StepNode(appName)).lstOperations.Items.Cast<string>().ToArray());
			JobData jd = (JobData)Facade(FacadeUrl.Jobs).Item(appName, "Nightly");
			Assert.Equal("Load", ((JobStepData)jd.JobSteps.GetByIndex(0)).StepName);
		}

		[Fact]
		public void ScheduleFormKeepsItsDaysRecurrenceAndTheDatesPickedInTheCalendar()
		{
			string appName = Db.Unique("App");
			// DayOfWeek counts from Sunday as 0, so (8 - d) % 7 is the number of days to the next
			// Monday. On a Wednesday, d = 3 gives 5; on a Monday it gives 0. Adding 7 always puts
			// the date one to two weeks ahead.
			DateTime monday = DateTime.Today.AddDays(7 + (8 - (int)DateTime.Today.DayOfWeek) % 7);
			FrmSchedule form = new FrmSchedule(window.Form.tvMain, window.Form.lvMain, null, new ScheduleNode(appName));
			form.txtName.Text = "Weekly";
			form.txtDescription.Text = "mondays and wednesdays";
			form.cbFrequency.Text = ScheduleTypes.Weekly.ToString();
			// Items 1 and 3 are stored as Monday and Wednesday, per the DayOfWeek assert.
			form.clbDays.SetItemChecked(1, true);
			form.clbDays.SetItemChecked(3, true);
			form.dtStartTime.Value = DateTime.Today.AddHours(6.5);
			form.cbRecurrence.Text = ScheduleRecurringOptions.RunBetweenTimes.ToString();
			form.numMinutes.Text = "30";
			form.dtEndTime.Value = DateTime.Today.AddHours(18);
			// The calendar form only holds the picked dates here; ShowDates copies them into the
			// schedule's list.
			FrmCalDates calendar = new FrmCalDates();
			calendar.SelectedDates = new[] { monday };
			// The date type is set before ShowDates, whose list entries carry the type, as the
			// reopened form's "yyyy-MM-dd DoNotRunOnDate" entry shows.
			form.cbDateType.Text = RunOnDateType.DoNotRunOnDate.ToString();
			form.ShowDates(calendar.SelectedDates);
			Assert.True(Save(form));

			ScheduleData sd = (ScheduleData)Facade(FacadeUrl.Schedules).Item(appName, "Weekly");
			Assert.Equal(ScheduleOnDayOfWeek.DOWMon | ScheduleOnDayOfWeek.DOWWed, sd.DayOfWeek);
			Assert.Equal(new object[] { ScheduleRecurringOptions.RunBetweenTimes, 30, 18 }, new object[] { sd.RunBetween, sd.FreqMinutes, sd.EndTime.Hour });
			// The key joins the application, schedule name, date and type with no separators.
			Assert.True(sd.SpecificDates.ContainsKey(appName + "Weekly" + monday.ToString("yyyy-MM-dd") + "DoNotRunOnDate"));
			Assert.Equal(new[] { monday.ToString("yyyy-MM-dd") + " DoNotRunOnDate" },
						 new FrmSchedule(window.Form.tvMain, window.Form.lvMain, "Weekly", new ScheduleNode(appName)).lstDates.Items.Cast<string>().ToArray());
		}

		[Fact]
		public void OperatorAndAlertListFormsNotifyTheListsOperators()
		{
			string appName = Db.Unique("App");
			FrmManageOperators oper = new FrmManageOperators(window.Form.tvMain, window.Form.lvMain, null, new OperatorNode(appName));
			oper.txtName.Text = "ann";
			oper.chkByEmail.Checked = true;
			// Notifying by mail with no address set is refused.
			Assert.False(Save(oper));
			oper.txtEmail.Text = "ann@example.org";
			// A begin time after the end time in slot 1 is refused. Slot 1 is stored as Monday, as
			// the NotifyMonETime check shows.
			oper.dtBegin[1].Value = DateTime.Today.AddHours(10);
			oper.dtEnd[1].Value = DateTime.Today.AddHours(8);
			Assert.False(Save(oper));
			oper.dtEnd[1].Value = DateTime.Today.AddHours(18);
			Assert.True(Save(oper));
			OperatorData od = (OperatorData)Facade(FacadeUrl.Operators).Item(appName, "ann");
			Assert.Equal(127, od.DaysAvailable);
			Assert.Equal(18, od.NotifyMonETime.Hour);

			FrmAlertList list = new FrmAlertList(window.Form.tvMain, window.Form.lvMain, null, new AlertNode(appName));
			list.txtName.Text = "night";
			list.txtDescription.Text = "night shift";
			list.cbOperator.Text = "ann";
			Click(list, "Add");
			Assert.True(Save(list));
			// The proxy is typed as the Operators class for its Items overload, which takes a list
			// name and returns that alert list's operators.
			Assert.Equal("ann", ((OperatorData)((Operators)Activator.GetObject(typeof(Operators), Remote.Url(FacadeUrl.Operators.ToString()))).Items(appName, "night").GetByIndex(0)).Name);

			// Send stores a test notification. Only the one for this application is picked, and
			// every notification of the application is deleted afterwards so none is left for
			// later tests.
			FrmNotifyTest test = new FrmNotifyTest(appName);
			test.cbAlertList.Text = "night";
			Assert.True(test.Send());
			NotifyData nd = ((INotifications)Activator.GetObject(typeof(INotifications), Remote.Url(FacadeUrl.Notifications.ToString())))
				.Items().Values.Cast<NotifyData>().Single(n => n.AppName == appName);
			Assert.Equal(new object[] { NotificationType.Test, "night" }, new object[] { nd.Type, nd.AlertListName });
			((INotifications)Activator.GetObject(typeof(INotifications), Remote.Url(FacadeUrl.Notifications.ToString()))).DeleteAll(appName);
		}

		[Fact]
		public void DependencyFormHoldsAnObjectBackUntilAnotherCompletes()
		{
			string appName = Db.Unique("App");
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Copy", Description = "copy", OperationText = "/bin/true" });
			FrmDependency form = new FrmDependency(window.Form.tvMain, window.Form.lvMain, null, new DependencyNode(appName));
			form.txtName.Text = "after";
			form.txtDescription.Text = "after the copy";
			form.cbObjectName.Text = "Copy";
			form.cbCompName.Text = "Copy";
			// With the object and the object it waits on both named "Copy", the save is refused.
			Assert.False(Save(form));
			form.cbObjectType.Text = "Job";
			// Switching the type to Job refills the name list from the application's jobs, and it
			// is empty because none were added. The name typed still saves.
			Assert.Empty(form.cbObjectName.Items);
			form.cbObjectName.Text = "Nightly";
			Assert.True(Save(form));
			DependencyData dd = (DependencyData)Facade(FacadeUrl.Dependency).Item(appName, "after");
			Assert.Equal(new object[] { "Job", "Nightly", DependencyTypes.ObjectToObject, "Operation", "Copy" },
						 new object[] { dd.ObjectType, dd.ObjectName, dd.DependencyType, dd.CompObjectType, dd.CompObjectName });
		}

		[Fact]
		public void ParameterAndParameterGroupFormsKeepTheGroupsParameters()
		{
			string appName = Db.Unique("App");
			FrmParameters parameter = new FrmParameters(window.Form.tvMain, window.Form.lvMain, new ParameterNode(appName), true);
			parameter.txtName.Text = "%Dir%";
			parameter.txtDescription.Text = "folder";
			parameter.txtValue.Text = "/tmp";
			Assert.True(Save(parameter));
			FrmParamGroups group = new FrmParamGroups(window.Form.tvMain, window.Form.lvMain, null, new ParameterGroupNode(appName));
			group.txtName.Text = "Files";
			group.txtDescription.Text = "files";
			// A parameter group with no parameters is refused.
			Assert.False(Save(group));
			group.cbParameter.Text = "%Dir%";
			Click(group, "Add");
			Assert.True(Save(group));
			ParamGroupData pgd = (ParamGroupData)Facade(FacadeUrl.ParameterGroups).Item(appName, "Files");
			Assert.Equal("%Dir%", ((ParamGroupParamData)pgd.ParamGroupParams.GetByIndex(0)).ParamName);
		}

		[Fact]
		public void ComputerGroupFormKeepsItsComputers()
		{
			string appName = Db.Unique("App");
			FrmComputerGroups form = new FrmComputerGroups(null, new ComputerGroupNode(appName));
			form.txtName.Text = "Farm";
			form.txtDescription.Text = "farm";
			form.cbType.Text = ComputerGroupType.RoundRobin.ToString();
			form.cbComputer.Text = "alpha";
			// The computer added with the button is stored enabled and with this maximum.
			form.numMaxOperations.Text = "2";
			Click(form, "Add");
			Assert.True(Save(form));
			ComputerGroupComputerData cgcd = (ComputerGroupComputerData)((ComputerGroupData)Facade(FacadeUrl.ComputerGroups).Item(appName, "Farm")).Computers[0];
			Assert.Equal(new object[] { "alpha", true, 2 }, new object[] { cgcd.ComputerName, cgcd.Enabled, cgcd.MaxOperations });
		}

		[Fact]
		public void SecurityFormGivesAUserAnotherRole()
		{
			string user = Db.Unique("user");
			IUserRoles roles = (IUserRoles)Activator.GetObject(typeof(IUserRoles), Remote.Url(FacadeUrl.UserRoles.ToString()));
			// Roles are stored and listed under the names the server's role check looks up.
			RoleNode operators = new RoleNode("Default", "SmartBatch operators");
			FrmSecurity form = new FrmSecurity(null, operators);
			form.txtDomain.Text = "vm";
			form.txtName.Text = user;
			Assert.True(Save(form));
			Assert.Contains(user, MainWindow.Column(window.Form.lvMain, 0));
			FrmSecurity edit = new FrmSecurity(user, operators);
			Assert.Equal("vm", edit.txtDomain.Text);
			// Choosing another role moves the user: the old role entry is gone, and the new one is
			// deleted so the user is not left behind.
			edit.cbRole.Text = "SmartBatch monitor users";
			Assert.True(Save(edit));
			Assert.Null(roles.Item("vm", user, "SmartBatch operators"));
			roles.Delete(roles.Item("vm", user, "SmartBatch monitor users"));
		}

		[Fact]
		public void DiagramShowsAJobsStepsOperationsAndWhatItWaitsFor()
		{
			string appName = Db.Unique("App");
			// The on-error link points to "Zip", which is never stored but still appears as a node
			// in the diagram.
			OperationData copy = new OperationData { AppName = appName, Name = "Copy", Description = "copy", OperationText = "/bin/true", OnErrorObjectType = "Operation", OnErrorObjectName = "Zip" };
			Facade(FacadeUrl.Operations).Add(copy);
			Facade(FacadeUrl.Steps).Add(Client.Step(appName, "Load", "Copy"));
			Facade(FacadeUrl.Jobs).Add(Client.Job(appName, "Nightly", "Load"));
			Facade(FacadeUrl.Dependency).Add(new DependencyData { AppName = appName, Name = "after", Description = "after", ObjectType = "Job", ObjectName = "Nightly",
																  DependencyType = DependencyTypes.ObjectToObject, CompObjectType = "Operation", CompObjectName = "Copy", Enabled = true });
			// The diagram reads the objects of the static current application, which is set back
			// to "Default" at the end.
			FrmMain.CurrentAppName = appName;
			DiagramViewControl diagram = window.Form.diagramViewControl;

			diagram.DiagramDependencies("after");
			GoNode[] nodes = diagram.view.Document.OfType<GoNode>().ToArray();
			// Texts are made distinct and sorted ordinally, so repeated nodes and their drawing
			// order do not matter.
			Assert.Equal(new[] { "Copy", "Load", "Nightly", "Zip", "after" }, nodes.Select(n => n.Text).Distinct().OrderBy(s => s, StringComparer.Ordinal).ToArray());
			Assert.Equal(DiagramViewControl.frmColors.btnlHilightIconX.SelectedColor, nodes.Single(n => n.Text == "Nightly").BrushColor);
			GoLink[] links = diagram.view.Document.OfType<GoLink>().ToArray();
			// Five links are drawn, including the highlighted link from the dependency and the
			// error link to "Zip".
			Assert.Equal(5, links.Length);
			Assert.Equal(DiagramViewControl.frmColors.btnErrorLinkX.SelectedColor, links.Single(l => l.ToPort.Node.Text == "Zip").PenColor);
			Assert.Equal(DiagramViewControl.frmColors.btnLinkHilightX.SelectedColor, links.Single(l => l.FromPort.Node.Text == "after").PenColor);
			FrmMain.CurrentAppName = "Default";
		}

		[Fact]
		public void ReportViewShowsTheReportsOfJobsParameterGroupsAndStepHistory()
		{
			string appName = Db.Unique("App");
			AddGroups(appName);
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Copy", Description = "copy", OperationText = "/bin/true" });
			Facade(FacadeUrl.Steps).Add(Client.Step(appName, "Load", "Copy"));
			Facade(FacadeUrl.Jobs).Add(Client.Job(appName, "Nightly", "Load"));
			((IHistory)Activator.GetObject(typeof(IHistory), Remote.Url(FacadeUrl.History.ToString()))).Add(new HistoryData { AppName = appName, ObjectType = "Step", ObjectName = "Load",
				StepName = "Load", LogEventCd = (int)HistoryEvents.CompletedStep, EntryDate = DateTime.Now });
			// CreateReport sets this viewer's ReportSource. The rows the report was filled from
			// are read through its non-public Rows property.
			CrystalDecisions.Windows.Forms.CrystalReportViewer viewer = NodeData.GetNodeDataInstance().CrViewer;
			Func<INode, DataTable> report = node =>
			{
				node.CreateReport();
				return (DataTable)typeof(ReportDocument).GetProperty("Rows", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer.ReportSource);
			};

			Assert.Equal("Nightly", report(new JobNode(appName)).Rows[0][0]);
			DataRow row = report(new ParameterGroupNode(appName)).Rows[0];
			Assert.Equal(new object[] { "Files", "%Dir%", "/tmp" }, new[] { row[0], row[2], row[4] });
			// An empty filter and the Step list type make the history node report step history;
			// the list type is set back to Operation afterwards.
			window.Form.cntlHistory.TxtFilter.Text = String.Empty;
			window.Form.cntlHistory.listType = HistoryListType.Step;
			Assert.Equal("Load", report(new HistoryNode(appName, window.Form.cntlHistory)).Rows[0]["Step"]);
			Assert.IsType<AlneNo.SmartBatch.SbAdmin.Reports.HistoryStepReport>(viewer.ReportSource);
			window.Form.cntlHistory.listType = HistoryListType.Operation;
		}
	}
}
