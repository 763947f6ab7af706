/*
 * Drives the administration main window against a live Executive Server. The MainWindow fixture
 * starts the server once for the whole collection, points Remote at it, and builds FrmMain with
 * its tree. Each test then adds data through remote facades under a unique application name, works
 * the window's tree, lists, menus and toolbar, and checks both the controls and the server.
 * Private members are reached by reflection, and message boxes are answered by Answering's timer.
 * Tests that set FrmMain.CurrentAppName put Default back, and tests that subscribe to server
 * events unsubscribe, both in finally.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.SbAdmin;
using AlneNo.SmartBatch.SbAdmin.Properties;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using Xunit;
using Client = SmartBatch.Tests.Facade.Client;
using Listener = SmartBatch.Tests.Facade.Listener;

namespace SmartBatch.Tests.Gui
{
	/// <summary>
	/// The main window as FrmMain's start sets it up for the nodes: its controls in NodeData, the
	/// list sorters, the Executive Server (here in an application domain of its own on a free port)
	/// and the tree built from it.
	/// </summary>
	public class MainWindow
	{
		public readonly FrmMain Form;

		public MainWindow()
		{
			// The server must be running and its port set before SetupNodes builds the tree from
			// it.
			Facade.RemotingTests.StartServer();
			// esPort is a private static of Remote, so reflection sets it to the test server's
			// port.
			typeof(Remote).GetField("esPort", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Facade.RemotingTests.Port);
			Remote.EsComputer = "127.0.0.1";

			// Construction runs under Answering, so any message box it shows is clicked OK.
			Form = Answering(() => new FrmMain());
			// The steps follow the start's order: NodeData and the static sorters are set before
			// SetupNodes builds the tree.
			typeof(FrmMain).GetMethod("SetNodeData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, null);
			FrmMain.lvSort = new LvSort();
			FrmMain.lvHistorySort = new LvSort();
			FrmMain.lvStatusSort = new LvSort();
			FrmMain.lvProcessSort = new LvSort();
			FrmMain.lvScheduledSort = new LvSort();
			Answering(() => Form.SetupNodes());
			Form.formLoaded = true;
		}

		/// <summary>
		/// Runs action, answering each message box it shows with its button of that text.
		/// </summary>
		public static T Answering<T>(Func<T> action, string button = "OK")
		{
			// A pool-thread timer fires every 500 ms, starting after 500 ms. Each tick looks for
			// open forms whose type name contains MessageBox and clicks the button with the given
			// text on that form's own thread through BeginInvoke. Disposing the timer when action
			// returns stops the ticks.
			using (new System.Threading.Timer(delegate
			{
				// OpenForms is copied first, because a click closes a form and changes the
				// collection.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
					if (f.GetType().Name.Contains("MessageBox"))
						f.BeginInvoke((Action)delegate { f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick(); });
			}, null, 500, 500))
			{
				// action runs on the calling thread, so a modal box blocks it until the timer's
				// click closes the box.
				return action();
			}
		}

		public static void Answering(Action action, string button = "OK")
		{
			Answering<object>(() => { action(); return null; }, button);
		}

		/// <summary>
		/// A control or value that a form keeps to itself.
		/// </summary>
		public static object Field(object o, string name)
		{
			// Only non-public instance fields are looked up.
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static void Call(object o, string method)
		{
			o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
		}

		public static string[] Column(ListView lv, int column)
		{
			// Returns the text of one column for every row, in list order. Column 0 is the item's
			// own text.
			return lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
		}
	}

	/// <summary>
	/// xUnit makes one MainWindow for every test in this collection and runs those tests one after
	/// another, so they share the form, its statics and the server.
	/// </summary>
	[CollectionDefinition("MainWindow")]
	public class MainWindowCollection : ICollectionFixture<MainWindow>
	{
	}

	[Collection("MainWindow")]
	public class MainWindowTests
	{
		readonly MainWindow window;

		public MainWindowTests(MainWindow window)
		{
			this.window = window;
		}

		/// <summary>
		/// Returns a remoting proxy to the server's facade, so calls reach the server's objects,
		/// not in-process ones.
		/// </summary>
		static IFacade Facade(FacadeUrl url)
		{
			return (IFacade)Activator.GetObject(typeof(IFacade), Remote.Url(url.ToString()));
		}

		[Fact]
		public void TreeHoldsEachApplicationGroupWithItsFoldersAndSecurity()
		{
			// The first root node is the server node. Its Default group holds twelve folders in
			// this order, and the last root child is the security node.
			TreeNode root = window.Form.tvMain.Nodes[0];
			Assert.IsType<Sb32Node>(root.Tag);
			TreeNode group = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Default");
			Assert.Equal(new[] { "Operations", "Steps", "Jobs", "Schedules", "Dependencies", "Computer Groups", "Parameters",
								 "Parameter Groups", "Operators", "Alert Lists", "Status", "History" },
						 group.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
			Assert.IsType<SecurityNode>(root.Nodes.Cast<TreeNode>().Last().Tag);
			NodeReference nr = (NodeReference)FrmMain.appGroupNodes["Default"];
			// nr.stepNode is the Tag of the second folder, Steps, and the history node shares the
			// form's history control.
			Assert.Same(nr.stepNode, group.Nodes[1].Tag);
			Assert.Same(window.Form.cntlHistory, nr.historyNode.cntlHistory);

			// Connecting again builds the tree anew; the old groups' status lists stop refreshing.
			nr.statusNode.statusTimer.Enabled = true;
			// The old NodeReference stays in nr, so its timer can still be checked after
			// appGroupNodes gets a new one.
			MainWindow.Answering(() => window.Form.SetupNodes());
			Assert.False(nr.statusNode.statusTimer.Enabled);
			Assert.NotSame(nr, FrmMain.appGroupNodes["Default"]);
		}

		static ToolStripItem MenuItem(ContextMenuStrip menu, string text)
		{
			// Returns null when no item has the text, which lets tests assert that an item is
			// absent.
			return menu.Items.Cast<ToolStripItem>().SingleOrDefault(i => i.Text == text);
		}

		[Fact]
		public void NewIsOfferedOnlyWhereAFormMakesTheObject()
		{
			FrmMain form = window.Form;
			ToolStrip tb = (ToolStrip)MainWindow.Field(form, "tbMain");
			NodeData nodeData = NodeData.GetNodeDataInstance();
			TreeNode group = form.tvMain.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Default");
			// Mono's tree raises AfterSelect only once it has a window.
			Assert.NotEqual(IntPtr.Zero, form.tvMain.Handle);
			// Selecting the group itself offers no New, either on the toolbar or in either context
			// menu.
			form.tvMain.SelectedNode = group;
			Assert.False(tb.Items[(int)ToolBarImages.iltbNew].Enabled);
			Assert.Null(MenuItem(nodeData.CmTv, "New"));
			Assert.Null(MenuItem(nodeData.CmLv, "New"));
			group.Expand();
			// group.Nodes[0] is the Operations folder, which has a form, so New is switched on.
			form.tvMain.SelectedNode = group.Nodes[0];
			Assert.True(tb.Items[(int)ToolBarImages.iltbNew].Enabled);
			Assert.NotNull(MenuItem(nodeData.CmTv, "New"));
		}

		[Fact]
		public void ExecuteInTheListsAsksTheServerToRunTheObject()
		{
			string appName = Db.Unique("App");
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Copy", Description = "copies", OperationText = "/bin/echo copy" });
			Facade(FacadeUrl.Steps).Add(Client.Step(appName, "Load", "Copy"));
			Facade(FacadeUrl.Jobs).Add(Client.Job(appName, "Nightly", "Load"));
			// Action events come from the server, so they go to a Listener. Each handler is
			// removed in finally, so later tests' actions are not heard here.
			IOperations operations = (IOperations)Activator.GetObject(typeof(IOperations), Remote.Url(FacadeUrl.Operations.ToString()));
			ISteps steps = (ISteps)Activator.GetObject(typeof(ISteps), Remote.Url(FacadeUrl.Steps.ToString()));
			IJobs jobs = (IJobs)Activator.GetObject(typeof(IJobs), Remote.Url(FacadeUrl.Jobs.ToString()));
			Listener listener = new Listener();
			operations.operationAction += listener.OnOperationAction;
			steps.stepAction += listener.OnStepAction;
			jobs.jobAction += listener.OnJobAction;
			try
			{
				ContextMenuStrip menu = NodeData.GetNodeDataInstance().CmLv;
				ListView lv = window.Form.lvMain;
				// Reading Handle makes the list's window exist before any item is selected.
				Assert.NotEqual(IntPtr.Zero, lv.Handle);
				TreeNode group = window.Form.tvMain.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Default");
				group.Expand();
				window.Form.tvMain.SelectedNode = group.Nodes[0];
				// The new OperationNode fills lvMain with the group's operations, and Copy is the
				// only one, so it is item 0.
				new OperationNode(appName).FillList(appName);
				lv.Items[0].Selected = true;
				MenuItem(menu, "Execute").PerformClick();
				// A step listed under its job runs itself, as does the job in the Jobs folder.
				new JobStepNode(appName, "Load").FillList(appName);
				MenuItem(menu, "Execute").PerformClick();
				new JobNode(appName).FillList(appName);
				lv.Items[0].Selected = true;
				MenuItem(menu, "Execute").PerformClick();
				// All three actions are awaited, then sorted before comparing, because they arrive
				// in any order.
				Client.WaitFor(listener.Heard, 3);
				Assert.Equal(new[] { "Execute Copy", "Execute Load", "Execute Nightly" }, listener.Heard.Cast<string>().OrderBy(h => h).ToArray());
			}
			finally
			{
				operations.operationAction -= listener.OnOperationAction;
				steps.stepAction -= listener.OnStepAction;
				jobs.jobAction -= listener.OnJobAction;
			}
		}

		[Fact]
		public void FoldersListTheirObjectsAndExpand()
		{
			string appName = Db.Unique("App");
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Copy", Description = "copies", OperationText = "/bin/echo copy" });
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Zip", Description = "zips", OperationText = "/bin/echo zip" });
			// The step is built by hand so that it holds only Zip, not Copy.
			StepData step = new StepData { AppName = appName, Name = "Load", Description = "loads", StepOperations = new System.Collections.SortedList() };
			step.StepOperations.Add(0, new StepOperationData { AppName = appName, StepName = "Load", OperationName = "Zip", SeqNbr = 0 });
			Facade(FacadeUrl.Steps).Add(step);
			ListView lv = window.Form.lvMain;

			OperationNode operations = new OperationNode(appName);
			operations.FillList(appName);
			// The operation list's first column is titled Operation Name.
			Assert.Equal("Operation Name", lv.Columns[0].Text);
			Assert.Equal(new[] { "Copy", "Zip" }, MainWindow.Column(lv, 0).OrderBy(s => s).ToArray());

			StepNode steps = new StepNode(appName);
			// Adds a Steps folder at the tree's top level, with this node as its Tag. It is
			// removed at the end, so the shared tree stays as the other tests expect.
			TreeNode folder = steps.AddTreeNode(window.Form.tvMain.Nodes, "Steps", steps, true);
			// The expand handlers are called directly with a cancel event for the node. First the
			// folder gets a Load node, then Load gets its operation.
			steps.StepNode_BeforeExpand(null, new TreeViewCancelEventArgs(folder, false, TreeViewAction.Expand));
			TreeNode load = folder.Nodes[0];
			((StepStepNode)load.Tag).StepStepNode_BeforeExpand(null, new TreeViewCancelEventArgs(load, false, TreeViewAction.Expand));
			Assert.Equal("Zip", load.Nodes[0].Text);
			((INode)load.Nodes[0].Tag).FillList(appName);
			Assert.Equal(new[] { "Zip" }, MainWindow.Column(lv, 0));

			window.Form.tvMain.Nodes.Remove(folder);
		}

		static string[] Names(string appName)
		{
			// Returns the names of the operations the server holds for the group.
			return Facade(FacadeUrl.Operations).Items(appName).Values.Cast<OperationData>().Select(d => d.Name).ToArray();
		}

		[Fact]
		public void ToolbarRefreshAndDeleteActOnTheServer()
		{
			// A unique name in the Default group, which is the group the toolbar acts on once its
			// folder is selected.
			string name = Db.Unique("Op");
			FrmMain form = window.Form;
			ToolStrip tb = (ToolStrip)MainWindow.Field(form, "tbMain");
			TreeNode group = form.tvMain.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Default");
			// Once the tree has a window, Mono selects only a node whose parent is expanded.
			group.Expand();
			form.tvMain.SelectedNode = group.Nodes[0];
			// The operation is added after the selection, so only Refresh can bring it into the
			// list.
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = "Default", Name = name, Description = "deleted", OperationText = "/bin/echo" });

			tb.Items[(int)ToolBarImages.iltbRefresh].PerformClick();
			// Mono's list has selected items only once it has a window.
			Assert.NotEqual(IntPtr.Zero, form.lvMain.Handle);
			ListViewItem item = form.lvMain.Items.Cast<ListViewItem>().Single(i => i.Text == name);
			item.Selected = true;
			Assert.True(tb.Items[(int)ToolBarImages.iltbDelete].Enabled);
			// Delete asks first, and answering Cancel leaves the operation on the server.
			MainWindow.Answering(() => tb.Items[(int)ToolBarImages.iltbDelete].PerformClick(), "Cancel");
			Assert.Contains(name, Names("Default"));

			// Answering OK deletes the operation on the server and drops it from the list.
			MainWindow.Answering(() => tb.Items[(int)ToolBarImages.iltbDelete].PerformClick());
			Assert.DoesNotContain(name, Names("Default"));
			Assert.DoesNotContain(name, MainWindow.Column(form.lvMain, 0));
		}

		[Fact]
		public void StatusListsTheGroupsEntriesThroughItsFilterAndRefreshes()
		{
			string appName = Db.Unique("App");
			IStatus status = (IStatus)Activator.GetObject(typeof(IStatus), Remote.Url(FacadeUrl.Status.ToString()));
			// Two jobs in error state are stored for the unique group.
			foreach (string name in new[] { "Nightly", "Weekly" })
				status.Update(new StatusData { AppName = appName, Computer = "vm", ObjectType = "Job", ObjectName = name, StatusCode = StatusCodeValue.Error });
			StatusNode node = new StatusNode(appName);
			StatusControl control = window.Form.cntlStatus;

			// Filtering Object Name with "^night" keeps only Nightly and ignores case. Column 1
			// holds the name, and the Error code shows as image key StatusError.
			control.SetFilterOn("Object Name");
			control.TxtFilter.Text = "^night";
			node.FillList(appName, false);
			Assert.Equal(new[] { "Nightly" }, MainWindow.Column(control.LvStatus, 1));
			Assert.Equal("StatusError", control.LvStatus.Items[0].ImageKey);

			control.SetFilterOn("None");
			node.FillList(appName, false);
			Assert.Equal(2, control.LvStatus.Items.Count);
			// FillList with false leaves the refresh timer off.
			Assert.False(node.statusTimer.Enabled);

			// A refresh interval of "5" becomes 5000 once FillList runs with true.
			control.SetRefreshInterval("5");
			node.FillList(appName, true);
			Assert.Equal(5000, node.statusTimer.Interval);
			status.Update(new StatusData { AppName = appName, Computer = "vm", ObjectType = "Job", ObjectName = "Monthly", StatusCode = StatusCodeValue.Hold });
			// The interval is cut to 100, and the loop pumps messages up to 100 × 50 ms until the
			// third job, Monthly, is listed.
			node.statusTimer.Interval = 100;
			for (int i = 0; i < 100 && control.LvStatus.Items.Count < 3; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			// The timer is stopped, so the shared list stops refreshing after this test.
			node.statusTimer.Enabled = false;
			Assert.Contains("Monthly", MainWindow.Column(control.LvStatus, 1));
		}

		[Fact]
		public void StatusListsMenuSendsTheEntrysActionsToTheServer()
		{
			string appName = Db.Unique("App");
			IStatus status = (IStatus)Activator.GetObject(typeof(IStatus), Remote.Url(FacadeUrl.Status.ToString()));
			status.Update(new StatusData { AppName = appName, Computer = "vm", ObjectType = "Job", ObjectName = "Nightly", StatusCode = StatusCodeValue.Waiting });
			IJobs jobs = (IJobs)Activator.GetObject(typeof(IJobs), Remote.Url(FacadeUrl.Jobs.ToString()));
			Listener listener = new Listener();
			jobs.jobAction += listener.OnJobAction;
			try
			{
				StatusNode node = new StatusNode(appName);
				ListView lv = window.Form.cntlStatus.LvStatus;
				window.Form.cntlStatus.SetFilterOn("None");
				Assert.NotEqual(IntPtr.Zero, lv.Handle);
				node.FillList(appName, false);
				// The status list's context menu is CmSv from NodeData.
				Assert.Same(NodeData.GetNodeDataInstance().CmSv, lv.ContextMenuStrip);
				foreach (string action in new[] { "Execute", "Execute Ignoring Dependencies", "Hold", "Resume", "Remove" })
				{
					// The row is selected again before every menu click.
					lv.Items[0].Selected = true;
					MenuItem(lv.ContextMenuStrip, action).PerformClick();
				}
				Client.WaitFor(listener.Heard, 5);
				// Sorted ordinally, Resume is heard as ResumeFromHold and Execute Ignoring
				// Dependencies as ExecuteOverrideDependenies.
				Assert.Equal(new[] { "Execute Nightly", "ExecuteOverrideDependenies Nightly", "Hold Nightly", "Remove Nightly", "ResumeFromHold Nightly" },
							 listener.Heard.Cast<string>().OrderBy(h => h, StringComparer.Ordinal).ToArray());
			}
			finally
			{
				jobs.jobAction -= listener.OnJobAction;
			}
		}

		[Fact]
		public void HistoryListsByTypeAndDate()
		{
			string appName = Db.Unique("App");
			IHistory history = (IHistory)Activator.GetObject(typeof(IHistory), Remote.Url(FacadeUrl.History.ToString()));
			DateTime day = new DateTime(2030, 5, 6, 10, 0, 0);
			foreach (int days in new[] { 0, 1 })
				history.Add(new HistoryData { AppName = appName, ObjectType = "Operation", ObjectName = "Copy", OperationName = "Copy",
											  LogEventCd = (int)HistoryEvents.CompletedOperation, EntryDate = day.AddDays(days) });
			HistoryControl control = window.Form.cntlHistory;
			HistoryNode node = new HistoryNode(appName, control);
			// The Operation list with the filter "cop" matches both Copy entries, one per day.
			// Column 5 shows the event name.
			control.listType = HistoryListType.Operation;
			control.TxtFilter.Text = "cop";

			node.FillList(appName, true);
			Assert.Equal(2, control.LvHistory.Items.Count);
			Assert.Equal("CompletedOperation", control.LvHistory.Items[0].SubItems[5].Text);

			// With Exact checked and StartDate on the second entry's date, only that entry is
			// listed. Column 0 holds its date's ToString.
			control.mnuExact.Checked = true;
			control.StartDate = day.AddDays(1);
			node.FillList(appName, true);
			control.mnuExact.Checked = false;
			Assert.Equal(new[] { day.AddDays(1).ToString() }, MainWindow.Column(control.LvHistory, 0));

			history.Add(new HistoryData { AppName = appName, ObjectType = "Step", ObjectName = "Load", StepName = "Load",
										  LogEventCd = (int)HistoryEvents.CompletedStep, EntryDate = day });
			// The Step list is empty with the filter "cop", and it lists Load once the filter is
			// "load".
			control.listType = HistoryListType.Step;
			node.FillList(appName, true);
			Assert.Empty(control.LvHistory.Items);
			control.TxtFilter.Text = "load";
			node.FillList(appName, true);
			// Resetting the filter and the type does not refill the list, so the check below still
			// sees the Load step in column 3.
			control.TxtFilter.Text = "";
			control.listType = HistoryListType.Operation;
			Assert.Equal(new[] { "Load" }, MainWindow.Column(control.LvHistory, 3));

			// FrmMain's one history node lists the group selected now.
			FrmMain.CurrentAppName = appName;
			try
			{
				((NodeReference)FrmMain.appGroupNodes["Default"]).historyNode.FillList();
			}
			finally
			{
				FrmMain.CurrentAppName = "Default";
			}
			// FillList with no arguments uses CurrentAppName, so the two Copy entries of appName
			// are listed, not Default's.
			Assert.Equal(new[] { "Copy", "Copy" }, MainWindow.Column(control.LvHistory, 2));
		}

		[Fact]
		public void HistoryChartCountsTheMonthsAndDrawsThem()
		{
			IHistory history = (IHistory)Activator.GetObject(typeof(IHistory), Remote.Url(FacadeUrl.History.ToString()));
			// One completed job in March 2041 gives that month a count.
			history.Add(new HistoryData { AppName = Db.Unique("App"), ObjectType = "Job", ObjectName = "Nightly",
										  LogEventCd = (int)HistoryEvents.CompletedJob, EntryDate = new DateTime(2041, 3, 3) });
			HistoryChartControl chart = window.Form.cntlHistoryChart;
			// The chart gets a fixed size, so the pixel row checked below lies inside the panel.
			chart.Size = new Size(600, 400);

			// Reset counts history per month into lvCounts, where column 0 reads like 2041-03.
			chart.Reset();
			Assert.Contains("2041-03", MainWindow.Column((ListView)MainWindow.Field(chart, "lvCounts"), 0));
			Control panel = (Control)MainWindow.Field(chart, "chart");
			// Draws the chart panel to a bitmap and looks along the row 20 pixels above the bottom
			// for the fill colour chosen in the options form.
			using (Bitmap bmp = new Bitmap(panel.Width, panel.Height))
			{
				panel.DrawToBitmap(bmp, new Rectangle(Point.Empty, panel.Size));
				int fill = HistoryChartControl.frmChartOptions.btnSelectFillColorX.SelectedColor.ToArgb();
				Assert.Contains(Enumerable.Range(0, panel.Width), x => bmp.GetPixel(x, panel.Height - 20).ToArgb() == fill);
			}

			// OK ends the Options dialog (Close ends it too, should OK not).
			FrmChartOptions options = HistoryChartControl.frmChartOptions;
			// ShowDialog runs its own message loop, and this Forms timer ticks inside it every 300
			// ms.
			int ticks = 0;
			using (Timer timer = new Timer { Interval = 300 })
			{
				timer.Tick += delegate
				{
					if (++ticks == 1)
						options.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
					else
						options.Close();
				};
				timer.Start();
				Assert.Equal(DialogResult.OK, options.ShowDialog(window.Form));
			}
		}

		[Fact]
		public void ScheduleListAndResourceViewShowTodaysScheduledItems()
		{
			string appName = Db.Unique("App");
			DateTime today = DateTime.Today;
			// A weekly schedule starts at 23:59 today, which is the start the calendar item must
			// show.
			Facade(FacadeUrl.Schedules).Add(new ScheduleData { AppName = appName, SchedName = "Nightly", Description = "nightly", FrequencyType = ScheduleTypes.Weekly,
															   DayOfWeek = ScheduleOnDayOfWeek.DOWDay, Enabled = true, StartTime = today.AddHours(23).AddMinutes(59), SpecificTimes = new SortedList() });
			// Backup uses the schedule, and Idle has none.
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Backup", Description = "backs up", OperationText = "/bin/echo", Enabled = true, SchedName = "Nightly" });
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Idle", Description = "not scheduled", OperationText = "/bin/echo", Enabled = true });

			// Only the scheduled Backup is listed in lvScheduled, in Details view.
			new StatusScheduleNode().FillList(appName);
			ListView lv = (ListView)MainWindow.Field(window.Form, "lvScheduled");
			Assert.Equal(new[] { "Backup" }, MainWindow.Column(lv, 0));
			Assert.Equal(View.Details, lv.View);

			ScheduleView view = window.Form.cntlSchedView;
			// The view covers one day and up to 100 items. Init reads CurrentAppName, so it is set
			// around the call.
			view.udDays.MyNumericUpDown.Value = 1;
			view.udMaxItems.MyNumericUpDown.Value = 100;
			FrmMain.CurrentAppName = appName;
			try
			{
				view.Init();
			}
			finally
			{
				FrmMain.CurrentAppName = "Default";
			}
			// Exactly one calendar item, for Backup, starting at 23:59 today.
			ComponentGo.Calendars.CalendarItem item = view.rs.Items.Single();
			Assert.Equal("Backup", item.Resource);
			Assert.Equal(today.AddHours(23).AddMinutes(59), item.Start);
		}

		[Fact]
		public void RunbookIsSavedReloadedAndDeleted()
		{
			string name = Db.Unique("Op");
			FrmMain.CurrentAppName = "Default";
			// The Runbooks proxy is reached by its URL name.
			IRunbooks runbooks = (IRunbooks)Activator.GetObject(typeof(IRunbooks), Remote.Url("Runbooks"));
			FrmRunbook form = new FrmRunbook("Default", "Operation", name);
			object editor = MainWindow.Field(form, "htmlRunbook");
			// BodyHtml is found by reflection on the editor's runtime type, and the same
			// PropertyInfo is reused on later editors of that type.
			PropertyInfo body = editor.GetType().GetProperty("BodyHtml");
			body.SetValue(editor, "Restart it.");
			form.Show();
			// OK saves the runbook and hides the form.
			form.btnOk.PerformClick();
			Assert.False(form.Visible);

			// A new form loads the saved text back from the server.
			form = new FrmRunbook("Default", "Operation", name);
			editor = MainWindow.Field(form, "htmlRunbook");
			Assert.Equal("Restart it.", body.GetValue(editor));
			body.SetValue(editor, "Restart it twice.");
			form.Show();
			form.btnOk.PerformClick();
			// The runbook is kept under type Operation and category General.
			Assert.Equal("Restart it twice.", runbooks.Item("Default", name, "Operation", "General").UserText);

			form = new FrmRunbook("Default", "Operation", name);
			form.Show();
			// Delete removes the runbook. Item then returns an entry whose ObjectName is empty,
			// rather than null.
			form.btnDelete.PerformClick();
			form.Close();
			Assert.Equal("", runbooks.Item("Default", name, "Operation", "General").ObjectName);
		}

		[Fact]
		public void NotificationSetupSavesTheMailSettings()
		{
			INotifyConfigs configs = (INotifyConfigs)Activator.GetObject(typeof(INotifyConfigs), Remote.Url("NotifyConfigs"));
			// The current Default config is kept, so finally can restore it, or delete the one
			// made here if none existed.
			NotifyConfigData original = configs.Item("Default");
			string user = Db.Unique("mail");
			try
			{
				FrmNotifySetup form = new FrmNotifySetup("Default");
				// OK is off while the boxes are empty and on once they are filled.
				Assert.False(form.btnOk.Enabled);
				string[] boxes = { "txtSendFrom", "txtMailServerName", "txtMailServerPort", "txtMailUserName", "txtPassword" };
				string[] values = { "batch@example.org", "127.0.0.1", "2525", user, "secret" };
				for (int i = 0; i < boxes.Length; i++)
					((Control)MainWindow.Field(form, boxes[i])).Text = values[i];
				Assert.True(form.btnOk.Enabled);
				form.Show();
				form.btnOk.PerformClick();

				NotifyConfigData saved = configs.Item("Default");
				Assert.Equal(user, saved.SmtpUserName);
				// The password is stored changed, yet a new form shows it as typed.
				Assert.NotEqual("secret", saved.SmtpPassword);
				form = new FrmNotifySetup("Default");
				Assert.Equal("secret", ((Control)MainWindow.Field(form, "txtPassword")).Text);
			}
			finally
			{
				if (original == null)
					configs.Delete(configs.Item("Default"));
				else
					configs.Update(original);
			}
		}

		[Fact]
		public void ThemeDropDownChangesThePaletteAndListColours()
		{
			FrmMain form = window.Form;
			ToolStripDropDownButton themes = (ToolStripDropDownButton)MainWindow.Field(form, "cbThemes");
			// Office Blue is picked first to give a known colour to compare against.
			themes.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Office Blue").PerformClick();
			Color blue = form.BackColor;

			themes.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Sparkle Orange").PerformClick();
			Assert.Equal("Sparkle Orange", themes.Text);
			Assert.NotEqual(blue, form.BackColor);
			// Sparkle Orange changes the button text and the form's BackColor, and it sets
			// LvBackColor from the three orange components.
			Assert.Equal(Color.FromArgb(FrmMain.LvOrangeBackRed, FrmMain.LvOrangeBackGreen, FrmMain.LvOrangeBackBlue), FrmMain.LvBackColor);
		}

		[Fact]
		public void WindowLayoutIsSavedAndRestoredInTheUsersSettingsFile()
		{
			FrmMain form = window.Form;
			// The Normal state makes Location and Size the values that SaveState keeps.
			form.WindowState = FormWindowState.Normal;
			form.Location = new Point(40, 50);
			form.Size = new Size(900, 700);
			MainWindow.Call(form, "SaveState");

			form.Location = new Point(0, 0);
			form.Size = new Size(500, 400);
			// Reload replaces the unsaved size with the saved settings. MainFormState is then set
			// to Minimized, yet RestoreState brings the window back Normal.
			Settings.Default.MainFormSize = form.Size;
			Settings.Default.Reload();
			Settings.Default.MainFormState = FormWindowState.Minimized;
			MainWindow.Call(form, "RestoreState");
			Assert.Equal(new Point(40, 50), form.Location);
			Assert.Equal(new Size(900, 700), form.Size);
			Assert.Equal(FormWindowState.Normal, form.WindowState);
		}

		[Fact]
		public void ProcessesAreListedFromTheServersComputer()
		{
			// lvProcess is a private field of the form.
			ListView lv = (ListView)typeof(FrmMain).GetField("lvProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window.Form);
			// The server runs in this process, in its own domain, so this process's id appears in
			// column 0. Each time in column 2 is four two-digit groups joined by colons.
			new ProcessNode("Default").FillList("Default");
			Assert.Contains(System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), MainWindow.Column(lv, 0));
			Assert.All(MainWindow.Column(lv, 2), time => Assert.Matches("^\\d\\d:\\d\\d:\\d\\d:\\d\\d$", time));
		}
	}
}
