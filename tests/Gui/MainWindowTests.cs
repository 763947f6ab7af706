using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.SbAdmin;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using Xunit;

namespace SmartBatch.Tests.Gui
{
	/// <summary>
	/// Serves the facades from its configuration file, as the Executive Server does.
	/// </summary>
	public class GuiServer : MarshalByRefObject
	{
		public void Start()
		{
			RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
		}
	}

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
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string port = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
			free.Stop();
			AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GuiServer" + port + ".config");
			File.WriteAllText(setup.ConfigurationFile, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GuiServer.config")).Replace("3250", port));
			AppDomain server = AppDomain.CreateDomain("esservice.exe", null, setup);
			((GuiServer)server.CreateInstanceAndUnwrap(typeof(GuiServer).Assembly.FullName, typeof(GuiServer).FullName)).Start();
			Facade.RemotingTests.RegisterClientChannel();
			typeof(Remote).GetField("esPort", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, port);
			Remote.EsComputer = "127.0.0.1";

			Form = Answering(() => new FrmMain());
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
		/// Runs action, answering each message box it shows with its OK button.
		/// </summary>
		public static T Answering<T>(Func<T> action)
		{
			using (new System.Threading.Timer(delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
					if (f.GetType().Name.Contains("MessageBox"))
						f.BeginInvoke((Action)delegate { f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick(); });
			}, null, 500, 500))
			{
				return action();
			}
		}

		public static void Answering(Action action)
		{
			Answering<object>(() => { action(); return null; });
		}

		public static string[] Column(ListView lv, int column)
		{
			return lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
		}
	}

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

		static IFacade Facade(FacadeUrl url)
		{
			return (IFacade)Activator.GetObject(typeof(IFacade), Remote.Url(url.ToString()));
		}

		[Fact]
		public void TreeHoldsEachApplicationGroupWithItsFoldersAndSecurity()
		{
			TreeNode root = window.Form.tvMain.Nodes[0];
			Assert.IsType<Sb32Node>(root.Tag);
			TreeNode group = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Default");
			Assert.Equal(new[] { "Operations", "Steps", "Jobs", "Schedules", "Dependencies", "Computer Groups", "Parameters",
								 "Parameter Groups", "Operators", "Alert Lists", "Status", "History" },
						 group.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
			Assert.IsType<SecurityNode>(root.Nodes.Cast<TreeNode>().Last().Tag);
			NodeReference nr = (NodeReference)FrmMain.appGroupNodes["Default"];
			Assert.Same(nr.stepNode, group.Nodes[1].Tag);
			Assert.Same(window.Form.cntlHistory, nr.historyNode.cntlHistory);
		}

		[Fact]
		public void FoldersListTheirObjectsAndExpand()
		{
			string appName = Db.Unique("App");
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Copy", Description = "copies", OperationText = "/bin/echo copy" });
			Facade(FacadeUrl.Operations).Add(new OperationData { AppName = appName, Name = "Zip", Description = "zips", OperationText = "/bin/echo zip" });
			StepData step = new StepData { AppName = appName, Name = "Load", Description = "loads", StepOperations = new System.Collections.SortedList() };
			step.StepOperations.Add(0, new StepOperationData { AppName = appName, StepName = "Load", OperationName = "Zip", SeqNbr = 0 });
			Facade(FacadeUrl.Steps).Add(step);
			ListView lv = window.Form.lvMain;

			OperationNode operations = new OperationNode(appName);
			operations.FillList(appName);
			Assert.Equal("Operation Name", lv.Columns[0].Text);
			Assert.Equal(new[] { "Copy", "Zip" }, MainWindow.Column(lv, 0).OrderBy(s => s).ToArray());

			StepNode steps = new StepNode(appName);
			TreeNode folder = steps.AddTreeNode(window.Form.tvMain.Nodes, "Steps", steps, true);
			steps.StepNode_BeforeExpand(null, new TreeViewCancelEventArgs(folder, false, TreeViewAction.Expand));
			TreeNode load = folder.Nodes[0];
			((StepStepNode)load.Tag).StepStepNode_BeforeExpand(null, new TreeViewCancelEventArgs(load, false, TreeViewAction.Expand));
			Assert.Equal("Zip", load.Nodes[0].Text);
			((INode)load.Nodes[0].Tag).FillList(appName);
			Assert.Equal(new[] { "Zip" }, MainWindow.Column(lv, 0));

			window.Form.tvMain.Nodes.Remove(folder);
		}

		[Fact]
		public void StatusListsTheGroupsEntriesThroughItsFilter()
		{
			string appName = Db.Unique("App");
			IStatus status = (IStatus)Activator.GetObject(typeof(IStatus), Remote.Url(FacadeUrl.Status.ToString()));
			foreach (string name in new[] { "Nightly", "Weekly" })
				status.Update(new StatusData { AppName = appName, Computer = "vm", ObjectType = "Job", ObjectName = name, StatusCode = StatusCodeValue.Error });
			StatusNode node = new StatusNode(appName);
			StatusControl control = window.Form.cntlStatus;

			control.SetFilterOn("Object Name");
			control.TxtFilter.Text = "^night";
			node.FillList(appName, false);
			Assert.Equal(new[] { "Nightly" }, MainWindow.Column(control.LvStatus, 1));
			Assert.Equal("StatusError", control.LvStatus.Items[0].ImageKey);

			control.SetFilterOn("None");
			node.FillList(appName, false);
			Assert.Equal(2, control.LvStatus.Items.Count);
			Assert.False(node.statusTimer.Enabled);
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
			control.listType = HistoryListType.Operation;
			control.TxtFilter.Text = "cop";

			node.FillList(appName, true);
			Assert.Equal(2, control.LvHistory.Items.Count);
			Assert.Equal("CompletedOperation", control.LvHistory.Items[0].SubItems[5].Text);

			control.mnuExact.Checked = true;
			control.StartDate = day.AddDays(1);
			node.FillList(appName, true);
			control.mnuExact.Checked = false;
			Assert.Equal(new[] { day.AddDays(1).ToString() }, MainWindow.Column(control.LvHistory, 0));

		}

		[Fact]
		public void ProcessesAreListedFromTheServersComputer()
		{
			ListView lv = (ListView)typeof(FrmMain).GetField("lvProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window.Form);
			new ProcessNode("Default").FillList("Default");
			Assert.Contains(System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), MainWindow.Column(lv, 0));
		}
	}
}
