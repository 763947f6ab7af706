/*
 * Builds two new application groups on the tests' Executive Server, fills the first with linked
 * objects of each kind through the remote facades, then drives the Copy Manager form on the UI
 * thread and reads the results back from the second group. Groups must come first in each test: it
 * calls RemotingTests.StartServer, writes the server's port into RemoteRequest and signs in, and
 * the form's group lists come from that server. Dialogs answers and records the form's message
 * boxes while it runs, and the second test also appends the form's count label to that same
 * record.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DatabaseMigration;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.Facade;
using Telerik.WinControls.UI;
using Xunit;

namespace SmartBatch.Tests.Wizard
{
	/// <summary>
	/// The Copy Manager against the tests' Executive Server, reached over tcp as on another computer.
	/// </summary>
	[Collection("Database")]
	public class CopyManagerTests
	{
		/// <summary>
		/// Used for every facade the tests reach directly, while the form is given "local".
		/// </summary>
		const string Computer = "127.0.0.1";

		/// <summary>
		/// Only called after Groups has written the test server's port into RemoteRequest.
		/// </summary>
		static IFacade Facade(FacadeUrl url)
		{
			return RemoteRequest.Instance().GetFacadeObject(url.ToString(), Computer);
		}

		/// <summary>
		/// For the runbook service: a remoting proxy of type T at the url that Remote.Url builds
		/// from the name, this computer and the port RemoteRequest reports.
		/// </summary>
		static T Facade<T>(string name)
		{
			return (T)Activator.GetObject(typeof(T), Remote.Url(name, Computer, RemoteRequest.GetEsPort()));
		}

		/// <summary>
		/// Two new application groups on the server, the first holding one object of every kind,
		/// each needing the ones before it.
		/// </summary>
		static string[] Groups()
		{
			RemotingTests.StartServer();
			// Overwrites RemoteRequest's private static esPort with the test server's port before
			// any facade is asked for.
			typeof(RemoteRequest).GetField("esPort", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, RemotingTests.Port);
			// The UI thread signs in again in each test before using the form.
			Client.SignIn();
			string from = Db.Unique("From"), to = Db.Unique("To");
			Facade(FacadeUrl.ApplicationGroups).Add(new ApplicationData { AppName = from, Description = "copied from" });
			Facade(FacadeUrl.ApplicationGroups).Add(new ApplicationData { AppName = to, Description = "copied to" });

			// Objects are added so that each one's needs already exist: the operator before the
			// alert list naming it, the parameter before its group, the schedule and parameter
			// group before the operation naming them, then step, job, dependency and runbooks.
			Facade(FacadeUrl.Operators).Add(new OperatorData { AppName = from, Name = "ann", NotifyByEmail = true, EmailAddress = "ann@example.org" });
			AlertData night = new AlertData { AppName = from, Name = "night", Description = "night shift", AlertOperators = new SortedList() };
			night.AlertOperators.Add("ann", new AlertOperatorData { AppName = from, AlertListName = "night", OperatorName = "ann" });
			Facade(FacadeUrl.Alerts).Add(night);
			// One specific time on day 1 at 08:00; the second test copies this schedule twice and
			// still expects one time.
			ScheduleData weekly = new ScheduleData { AppName = from, SchedName = "Weekly", Description = "weekly", FrequencyType = ScheduleTypes.Weekly, DayOfWeek = ScheduleOnDayOfWeek.DOWDay, Enabled = true, StartTime = DateTime.Today.AddHours(23), SpecificDates = new SortedList(), SpecificTimes = new SortedList() };
			weekly.SpecificTimes.Add("1", new SpecificTimeData { AppName = from, SchedName = "Weekly", DayOfWeek = 1, SpecificTime = DateTime.Today.AddHours(8) });
			Facade(FacadeUrl.Schedules).Add(weekly);
			Facade(FacadeUrl.Parameters).Add(new ParamData { AppName = from, Name = "@Dir", Description = "folder", ParamValue = "/srv/in", FormatMethod = "" });
			ParamGroupData group = new ParamGroupData { AppName = from, Name = "Night", Description = "night", ParamGroupParams = new SortedList() };
			group.ParamGroupParams.Add("@Dir", new ParamGroupParamData { AppName = from, Name = "Night", ParamName = "@Dir" });
			Facade(FacadeUrl.ParameterGroups).Add(group);
			ComputerGroupData farm = new ComputerGroupData { AppName = from, Name = "Farm", Description = "farm", Type = ComputerGroupType.RoundRobin, Computers = new ArrayList() };
			// One computer, alpha, with MaxOperations 2; Copy All is checked by reading alpha
			// back.
			farm.Computers.Add(new ComputerGroupComputerData { AppName = from, GroupName = "Farm", ComputerName = "alpha", Enabled = true, MaxOperations = 2 });
			Facade(FacadeUrl.ComputerGroups).Add(farm);
			// The operation names the schedule "Weekly" and the parameter group "Night", so the
			// destination needs both before it can take it.
			OperationData copy = Client.Operation(from, "Copy");
			copy.SchedName = "Weekly";
			copy.ParamList = "Night";
			Facade(FacadeUrl.Operations).Add(copy);
			// Step "Load" runs operation "Copy" and job "Nightly" runs "Load", as the first test's
			// asserts read back.
			Facade(FacadeUrl.Steps).Add(Client.Step(from, "Load", "Copy"));
			Facade(FacadeUrl.Jobs).Add(Client.Job(from, "Nightly", "Load"));
			// The job "Nightly" depends on the operation "Copy".
			Facade(FacadeUrl.Dependency).Add(new DependencyData { AppName = from, Name = "after", Description = "after copy", ObjectType = "Job", ObjectName = "Nightly", DependencyType = DependencyTypes.ObjectToObject, CompObjectType = "Operation", CompObjectName = "Copy", Enabled = true });
			// A runbook entry is looked up by group, object name, object type and category, so
			// these two differ only by object.
			Facade<IRunbooks>("Runbooks").Add(new RunbookData { AppName = from, ObjectName = "Copy", ObjectType = ObjectTypes.Operation.ToString(), Category = "Restart", UserText = "run it again" });
			Facade<IRunbooks>("Runbooks").Add(new RunbookData { AppName = from, ObjectName = "Nightly", ObjectType = ObjectTypes.Job.ToString(), Category = "Restart", UserText = "run the night again" });
			return new[] { from, to };
		}

		/// <summary>
		/// The form as a user leaves it: both computers typed (local, which the form takes as this
		/// computer's name), the groups picked from the lists that the server gave.
		/// </summary>
		static FrmCopyManager Open(string from, string to)
		{
			FrmCopyManager form = new FrmCopyManager();
			// PerformClick does nothing on a button that cannot be selected, so the form is shown
			// before any click.
			form.Show();
			foreach (string side in new[] { "From", "To" })
			{
				Ui.Field<RadTextBox>(form, "txtComputer" + side).Text = "local";
				// Refresh fills this side's group list from the server, so the selection below
				// needs it first.
				Ui.Click(Ui.Field<Button>(form, "btnRefresh" + side));
				RadDropDownList groups = Ui.Field<RadDropDownList>(form, "cbAppGroup" + side);
				// FindStringExact gives -1 for a name not in the list, which leaves no group
				// selected.
				groups.SelectedIndex = groups.FindStringExact(side == "From" ? from : to);
			}
			return form;
		}

		/// <summary>
		/// One message box shows and is answered Yes; of the status lines only the mail settings
		/// one starts with "Failed", and each other object is then read back from the destination
		/// group.
		/// </summary>
		[Fact]
		public void CopyAllCopiesEveryKindOfObjectToTheOtherGroupAndReportsWhatItCouldNot()
		{
			// Groups runs on the test thread; the form itself is built and used only inside
			// Ui.Run.
			string[] groups = Groups();
			string to = groups[1];
			Ui.Run(() =>
			{
				Client.SignIn();
				// Dialogs is made on the UI thread so its timer ticks there, and it is disposed
				// after the form.
				using (Dialogs dialogs = new Dialogs(DialogResult.Yes))
				using (FrmCopyManager form = Open(groups[0], to))
				{
					// The click returns only once the message box closes; Dialogs' timer keeps
					// ticking in the box's modal loop and gives it the Yes.
					Ui.Click(Ui.Field<Button>(form, "btnCopyAll"));
					Assert.Single(dialogs.Texts);
					RadListControl status = Ui.Field<RadListControl>(form, "lbStatus");
					ArrayList failed = new ArrayList();
					for (int i = 0; i < status.Items.Count; i++)
						if (status.Items[i].Text.StartsWith("Failed"))
							failed.Add(status.Items[i].Text);
					// The mail settings are the server's one "Default" entry, so another group has none.
					Assert.StartsWith("Failed to copy notifyConfig unknown. ", (string)Assert.Single(failed));
				}
			});

			// All later reads go to the destination group through the facades, outside the UI
			// thread.
			Assert.Equal("ann@example.org", ((OperatorData)Facade(FacadeUrl.Operators).Item(to, "ann")).EmailAddress);
			AlertData night = (AlertData)Facade(FacadeUrl.Alerts).Item(to, "night");
			Assert.Equal("ann", ((AlertOperatorData)night.AlertOperators.GetByIndex(0)).OperatorName);
			Assert.Equal("Weekly", ((ScheduleData)Facade(FacadeUrl.Schedules).Item(to, "Weekly")).SchedName);
			Assert.Equal("/srv/in", ((ParamData)Facade(FacadeUrl.Parameters).Item(to, "@Dir")).ParamValue);
			Assert.Equal(1, ((ParamGroupData)Facade(FacadeUrl.ParameterGroups).Item(to, "Night")).ParamGroupParams.Count);
			Assert.Equal("alpha", ((ComputerGroupComputerData)((ComputerGroupData)Facade(FacadeUrl.ComputerGroups).Item(to, "Farm")).Computers[0]).ComputerName);
			OperationData copy = (OperationData)Facade(FacadeUrl.Operations).Item(to, "Copy");
			Assert.Equal(to, copy.AppName);
			// The operation now belongs to the destination group and still names its parameter
			// group.
			Assert.Equal("Night", copy.ParamList);
			Assert.Equal("Copy", ((StepOperationData)((StepData)Facade(FacadeUrl.Steps).Item(to, "Load")).StepOperations.GetByIndex(0)).OperationName);
			Assert.Equal("Load", ((JobStepData)((JobData)Facade(FacadeUrl.Jobs).Item(to, "Nightly")).JobSteps.GetByIndex(0)).StepName);
			Assert.Equal("Copy", ((DependencyData)Facade(FacadeUrl.Dependency).Item(to, "after")).CompObjectName);
			Assert.Equal("run it again", Facade<IRunbooks>("Runbooks").Item(to, "Copy", ObjectTypes.Operation.ToString(), "Restart").UserText);
			Assert.Equal("run the night again", Facade<IRunbooks>("Runbooks").Item(to, "Nightly", ObjectTypes.Job.ToString(), "Restart").UserText);
		}

		/// <summary>
		/// Copies one object type at a time in an order where some copies come before what they
		/// need, so the shared record interleaves each message with the count label after that
		/// copy.
		/// </summary>
		[Fact]
		public void CopySelectedCopiesOnlyWhenWhatAnObjectNeedsIsThereAndSaysWhatIsMissing()
		{
			string[] groups = Groups();
			string to = groups[1];
			Ui.Run(() =>
			{
				Client.SignIn();
				using (Dialogs dialogs = new Dialogs())
				using (FrmCopyManager form = Open(groups[0], to))
				{
					RadListControl types = Ui.Field<RadListControl>(form, "lbObjects");
					RadCheckedListBox objects = Ui.Field<RadCheckedListBox>(form, "lbCopy");
					// Operators twice copies onto objects already there; Steps before Operations
					// and Operations before Parameters each fail with a message naming the missing
					// object, and Operations and Steps are later copied again once their needs
					// exist.
					string[] order = { "Operators", "Operators", "Steps", "Operations", "Parameters", "Schedules", "Operations", "Steps", "Schedules" };
					foreach (string type in order)
					{
						types.SelectedIndex = types.FindStringExact(type);
						Ui.Click(Ui.Field<Button>(form, "btnSelectAll"));
						Ui.Click(Ui.Field<Button>(form, "btnCopy"));
						// The label is read after any message box from this copy is answered, so
						// its text follows that message in the record.
						dialogs.Texts.Add(type + ": " + Ui.Field<RadLabel>(form, "lblObjectCount").Text);
						// A runbook category added between two copies is read by the next one.
						if (type == "Parameters")
							Facade<IRunbooks>("Runbooks").Add(new RunbookData { AppName = groups[0], ObjectName = "Copy", ObjectType = ObjectTypes.Operation.ToString(), Category = "Escalate", UserText = "call ann" });
					}
					// The form takes local as this computer's name, and upper-cases the name at the next copy.
					Assert.Equal(new[]
					{
						"Operators: 1",
						"Operators: 1",
						"The Operation (Copy) does not exist on the destination computer (" + Environment.MachineName.ToUpper() + ").  You must copy the required Operation(s) before the Step can be copied.",
						"Steps: 0",
						"The Parameter (@Dir) does not exist on the destination computer (" + Environment.MachineName.ToUpper() + ").  You must copy the required Parameter(s) before the Parameter Group can be copied.",
						"Operations: 0",
						"Parameters: 1",
						"Schedules: 1",
						"Operations: 3",
						"Steps: 1",
						"Schedules: 1",
					}, dialogs.Texts);
				}
			});
			// Only the later Steps copy added a step; the earlier failed attempt added none.
			Assert.Equal(1, Facade(FacadeUrl.Steps).Items(to).Count);
			Assert.Equal("call ann", Facade<IRunbooks>("Runbooks").Item(to, "Copy", ObjectTypes.Operation.ToString(), "Escalate").UserText);
			// Copied again onto the existing schedule, its time is the destination group's.
			Assert.Equal(1, ((ScheduleData)Facade(FacadeUrl.Schedules).Item(to, "Weekly")).SpecificTimes.Count);
		}
	}
}
