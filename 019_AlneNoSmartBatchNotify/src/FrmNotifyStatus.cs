///-------------------------------------------------------------------------------------------------
// file:			FrmNotifyStatus.cs
//
// summary:	Main windows form for the NotifyServer.
//
///-------------------------------------------------------------------------------------------------

using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Reflection;
using System.Security.Principal;
using AlneNo.SmartBatch.Util;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.Notify
{
	/// <summary>
	/// Runs a single-instance notification server behind a tray icon and a status window that shows
	/// a rolling, timestamped list of event messages. Main sets up the trace log next to the
	/// executable, stops if another process has the same name, and runs the form. The form's
	/// constructor wires ProcessEvents and Listen to this form, starts Listen.StartListening on a
	/// separate thread, and then calls pe.Process(). Messages from any thread reach AddToStatus,
	/// which marshals them to the UI thread before OnUpdate appends them. Every exit path goes
	/// through ExitApp, which aborts the listener thread and ends the application.
	/// </summary>
	public class FrmNotifyStatus : RadForm
	{
		/// <summary>The maximum log size.</summary>
		private const int MAX_LOG_SIZE = 2097152;
		/// <summary>The process events.</summary>
		internal ProcessEvents pe;
		/// <summary>The process thread.</summary>
		private Thread processThread;
		/// <summary>The tray icon.</summary>
		internal NotifyIcon trayIcon;
		/// <summary>Context menu for the tray.</summary>
		private ContextMenu iconTrayMenu;
		/// <summary>The components.</summary>
		private System.ComponentModel.IContainer components;
		/// <summary>The restore menu.</summary>
		private MenuItem mnuRestore;
		/// <summary>The exit menu.</summary>
		private MenuItem mnuExit;
		/// <summary>Information describing the tool tip.</summary>
		private ToolTip toolTip;
		/// <summary>The start timer.</summary>
		private System.Windows.Forms.Timer startTimer;
		/// <summary>Provider for the admin html helps.</summary>
		internal HelpProvider hlpAdminHtml;
		private RadListControl lbStatus;
		private RadLabel lblVersion;
		private RadLabel lblVersionDate;
		private RadLabel lblCopyright;
		private RadTextBox txtBottomInfo;
		private RadButton radButton1;
		private RadButton radButton2;
		/// <summary>The tray menu item.</summary>
		private MenuItem iconTrayMenuItem;
		/// <summary>
		/// The maximum item count
		/// </summary>
		private int maxItemCount = 100;
		public FrmNotifyStatus()
		{
			InitializeComponent();

			this.lblCopyright.Text = string.Format(this.lblCopyright.Text, DateTime.Now.Year.ToString());

			// Runs inside the constructor, before Application.Run starts the message loop, so any
			// pe.Process() work happens before the window is shown.
			this.ProcessNotifications();
		}
		internal void ProcessNotifications()
		{	
			this.pe = new ProcessEvents(this);

			// Gives Listen a reference to this form before the listening thread starts.
			Listen.SetFormNotify(this);

			this.trayIcon.Text = Application.ProductName;

			this.trayIcon.Visible = true;

			Remote.Initialize("0");

			this.lblVersion.Text = "V" + Application.ProductVersion;

			this.lblVersionDate.Text = Configuration.GetStringAppSetting("VersionDate", DateTime.Now.ToShortDateString());

			int maxCount = Configuration.GetIntAppSetting("MaxItemCount", maxItemCount);

			// A configured value of 50 leaves the cap at 100, while 250 raises it to 250.
			if (maxCount > maxItemCount)
			{
				maxItemCount = maxCount;
			}
			this.iconTrayMenuItem = new MenuItem();
			// Replaces the designer-created tray icon; from here on trayIcon refers to this new
			// instance, which the timer tick uses and which is disposed with components.
			this.trayIcon = new NotifyIcon(components);

			this.trayIcon.ContextMenu = iconTrayMenu;
			// StartListening runs off the UI thread, so status messages it produces must go
			// through AddToStatus rather than touch controls directly.
			this.processThread = new Thread(new ThreadStart(Listen.StartListening));
			this.processThread.Start();

			pe.Process();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmNotifyStatus));
			this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.iconTrayMenu = new System.Windows.Forms.ContextMenu();
			this.mnuRestore = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.startTimer = new System.Windows.Forms.Timer(this.components);
			this.hlpAdminHtml = new System.Windows.Forms.HelpProvider();
			this.lbStatus = new Telerik.WinControls.UI.RadListControl();
			this.lblVersion = new Telerik.WinControls.UI.RadLabel();
			this.lblVersionDate = new Telerik.WinControls.UI.RadLabel();
			this.lblCopyright = new Telerik.WinControls.UI.RadLabel();
			this.txtBottomInfo = new Telerik.WinControls.UI.RadTextBox();
			this.radButton1 = new Telerik.WinControls.UI.RadButton();
			this.radButton2 = new Telerik.WinControls.UI.RadButton();
			((System.ComponentModel.ISupportInitialize)(this.lbStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblVersion)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblVersionDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCopyright)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBottomInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radButton1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radButton2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// trayIcon
			// 
			this.trayIcon.ContextMenu = this.iconTrayMenu;
			this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
			this.trayIcon.Text = "Notification Server";
			this.trayIcon.Visible = true;
			this.trayIcon.DoubleClick += new System.EventHandler(this.mnuRestore_Click);
			// 
			// iconTrayMenu
			// 
			this.iconTrayMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuRestore,
            this.mnuExit});
			// 
			// mnuRestore
			// 
			this.mnuRestore.Index = 0;
			this.mnuRestore.Text = "&Restore";
			this.mnuRestore.Click += new System.EventHandler(this.mnuRestore_Click);
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 1;
			this.mnuExit.Text = "&Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// startTimer
			// 
			this.startTimer.Enabled = true;
			this.startTimer.Interval = 1500;
			this.startTimer.Tick += new System.EventHandler(this.startTimer_Tick);
			// 
			// lbStatus
			// 
			this.lbStatus.Location = new System.Drawing.Point(8, 12);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(360, 251);
			this.lbStatus.TabIndex = 9;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(76, 288);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(56, 18);
			this.lblVersion.TabIndex = 10;
			this.lblVersion.Text = "lblVersion";
			// 
			// lblVersionDate
			// 
			this.lblVersionDate.Location = new System.Drawing.Point(222, 290);
			this.lblVersionDate.Name = "lblVersionDate";
			this.lblVersionDate.Size = new System.Drawing.Size(79, 18);
			this.lblVersionDate.TabIndex = 11;
			this.lblVersionDate.Text = "lblVersionDate";
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(52, 323);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(272, 18);
			this.lblCopyright.TabIndex = 12;
			this.lblCopyright.Text = "Copyright © 1995-{0} Example Software Inc.";
			// 
			// txtBottomInfo
			// 
			this.txtBottomInfo.AutoSize = false;
			this.txtBottomInfo.BackColor = System.Drawing.Color.Gainsboro;
			this.txtBottomInfo.Location = new System.Drawing.Point(8, 353);
			this.txtBottomInfo.Multiline = true;
			this.txtBottomInfo.Name = "txtBottomInfo";
			this.txtBottomInfo.ReadOnly = true;
			this.txtBottomInfo.Size = new System.Drawing.Size(280, 52);
			this.txtBottomInfo.TabIndex = 13;
			this.txtBottomInfo.Text = "See the Administrator client for related information such as:  Alerts, Operators a" +
    "nd Log entries.";
			// 
			// radButton1
			// 
			this.radButton1.Location = new System.Drawing.Point(293, 353);
			this.radButton1.Name = "radButton1";
			this.radButton1.Size = new System.Drawing.Size(75, 25);
			this.radButton1.TabIndex = 0;
			this.radButton1.Text = "&Help";
			this.radButton1.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// radButton2
			// 
			this.radButton2.Location = new System.Drawing.Point(293, 384);
			this.radButton2.Name = "radButton2";
			this.radButton2.Size = new System.Drawing.Size(75, 25);
			this.radButton2.TabIndex = 1;
			this.radButton2.Text = "&Exit";
			this.radButton2.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// FrmNotifyStatus
			// 
			this.ClientSize = new System.Drawing.Size(376, 417);
			this.Controls.Add(this.radButton2);
			this.Controls.Add(this.radButton1);
			this.Controls.Add(this.txtBottomInfo);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lblVersionDate);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lbStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FrmNotifyStatus";
			this.RootElement.ApplyShapeToControl = true;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "`Notification Server Status";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmNotifyStatus_Closing);
			this.Closed += new System.EventHandler(this.FrmNotifyStatus_Closed);
			this.Resize += new System.EventHandler(this.FrmNotifyStatus_Resize);
			((System.ComponentModel.ISupportInitialize)(this.lbStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblVersion)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblVersionDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCopyright)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBottomInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radButton1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radButton2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		/// <summary>The main entry point for the application.</summary>
		[STAThread]
		static void Main()
		{
			// Any exception during startup or while the form runs is logged by the catch below
			// instead of surfacing to the user.
			try
			{
				// Prevent Impersonation
				Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(WindowsIdentity.GetCurrent().Name), null);

				string exeName;

				string logName;

				exeName = Assembly.GetEntryAssembly().Location;

				logName = Assembly.GetEntryAssembly().Location;

				// Keeps the file name without its four-character extension: for
				// "C:\Apps\Notify.exe", LastIndexOf gives 7 and the length is 18, so it starts at
				// 8 and takes 18 - 7 - 5 = 6 characters, which gives "Notify".
				exeName = exeName.Substring(exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1, exeName.Length - exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) - 5);

				// The result includes the current process, so one match means no other instance is
				// running.
				Process [] me = Process.GetProcessesByName(exeName);

				// Logs go to a NotificationServerLogs folder beside the executable.
				logName = logName.Substring(0, logName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + "NotificationServerLogs" + System.IO.Path.DirectorySeparatorChar;

				// exeName no longer contains a separator, so LastIndexOf returns -1 and the
				// substring is the whole of exeName.
				string logFile = exeName.Substring(exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1, exeName.Length - exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) - 1);

				// A non-numeric MaxLogSize throws here, and the outer catch logs it, so the form
				// never starts.
				int maxLogSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogSize",MAX_LOG_SIZE.ToString()));

				MyTrace.SetDefaultListner(logName, logFile + ".log", maxLogSize, "Notification Server");

				string version = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;

				MyTrace.WriteLineInfo(new StringBuilder().Append("Starting ").Append("Notification Server").Append(" Version ").Append(version).Append(".  On computer ").Append(Environment.MachineName).Append(".  Process (").Append(Process.GetCurrentProcess().ProcessName).Append(").").ToString());

				MyTrace.WriteLineInfo(".NET Framework version: " + Environment.Version.ToString());

				MyTrace.WriteLineInfo("Operating system version: " + Environment.OSVersion.ToString());

				// Runs after the startup lines are written, so a refused second instance still
				// leaves its startup lines in the shared log.
				if (me.Length > 1) // Allow only one instance
				{
					MyTrace.WriteInfo(new StringBuilder().Append(Application.ProductName).Append(" ").Append("The Notification Server is already running.  Exiting.").ToString());

					Application.Exit();

					return;
				}

				Application.Run(new FrmNotifyStatus());
			}
			catch(Exception e)
			{
				MyTrace.WriteErrorEx("Error in main", e);
			}
		}
		/// <summary>My exception handler.</summary>
		/// <param name="sender">		Source of the event.</param>
		/// <param name="te">	The te.</param>
		protected void MyExceptionHandler(object sender, ThreadExceptionEventArgs te)
		{
			// Logs the exception and then shuts down the whole application.
			MyTrace.WriteErrorEx(te.Exception.ToString(), te.Exception);
			Application.Exit();
		}
		/// <summary>Exit executable.</summary>
		public void ExitApp()
		{
			// Stops the listener thread first; otherwise that foreground thread would keep the
			// process alive after the UI exits.
			processThread.Abort();

			Application.ExitThread();

			Application.Exit();
		}
		/// <summary>Event handler.  Called by btnExit for click events.</summary>
		/// <param name="sender">	Source of the event.</param>
		/// <param name="e">	Event information.</param>
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// Asks for confirmation and exits only on Yes.
			if (MessageBox.Show(Msg.GetMsg(134),
				Application.ProductName,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes)
			{
				ExitApp();
			}
		}
		/// <summary>Event handler.  Called by mnuExit for click events.</summary>
		/// <param name="sender">	Source of the event.</param>
		/// <param name="e">	Event information.</param>
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing and Closed, and both handlers call ExitApp.
			this.Close();
		}
		/// <summary>Event handler.  Called by mnuRestore for click events.</summary>
		/// <param name="sender">	Source of the event.</param>
		/// <param name="e">	Event information.</param>
		private void mnuRestore_Click(object sender, System.EventArgs e)
		{
			// The form is hidden while minimized (see the Resize handler), so it must be made
			// visible before its state is restored.
			if (this.WindowState == FormWindowState.Minimized)
			{
				this.Visible = true;

				this.WindowState = FormWindowState.Normal;
			}
			this.Activate();
		}
		/// <summary>The update listbox.</summary>
		/// <param name="msg">	The message.</param>
		private delegate void UpdateListbox(string msg);
		/// <summary>Start listen.</summary>
		private delegate void startListen();
		/// <summary>Adds a to to 'msg'.</summary>
		/// <param name="msg">	The message.</param>
		internal void AddToStatus(string msg)
		{
			try
			{
				// True when the call comes from a thread other than the one that created the list,
				// such as the listener thread.
				if (this.lbStatus.InvokeRequired)
				{
					UpdateListbox UL = new UpdateListbox(OnUpdate);

					// Invoke waits until OnUpdate has finished on the UI thread.
					this.lbStatus.Invoke(UL, new object[]{msg});

					return;
				}
				OnUpdate(msg);
			}
			catch (Exception ex)
			{
				MyTrace.WriteLineErrorEx("Unable to process add to listbox.", ex);
			}
		}
		/// <summary>Executes the 'update' action.</summary>
		/// <param name="msg">	The message.</param>
		private void OnUpdate(string msg)
		{
			try
			{
				this.toolTip.SetToolTip(this.lbStatus, msg);

				// The list grows to maxItemCount + 1 entries and is then emptied before the next
				// one is added: with a cap of 100, the 102nd message finds 101 items, clears them
				// and becomes the only entry.
				if (this.lbStatus.Items.Count > this.maxItemCount)
				{
					this.lbStatus.Items.Clear();
				}
				// Gives every entry a trailing period without doubling one that is already there.
				if (!msg.EndsWith("."))
				{
					msg += ".";
				}
				// Builds text such as "<short date>:<long time>-> Job done.".
				string eventText = new StringBuilder().Append(DateTime.Now.ToString("d")).Append(":").Append(DateTime.Now.ToString("T")).Append("-> ").Append(msg).ToString();

				this.lbStatus.Items.Add(eventText);

				// Selecting the newest entry keeps it in view.
				this.lbStatus.SelectedIndex = this.lbStatus.Items.Count - 1;

				// Every status line is also written to the trace log.
				MyTrace.WriteLineInfo(eventText);
			}
			catch (Exception ex)
			{
				MyTrace.WriteLineErrorEx("Unable to process add to listbox.", ex);
			}
		}
		/// <summary>
		/// Event handler.  Called by lbStatus for selected index changed events.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event information.</param>
		private void lbStatus_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected.
			if (this.lbStatus.SelectedIndex > -1)
			{
				this.toolTip.SetToolTip(this.lbStatus, this.lbStatus.Items[this.lbStatus.SelectedIndex].ToString());

				this.txtBottomInfo.Text = this.lbStatus.Items[this.lbStatus.SelectedIndex].ToString();
			}
			else
			{
				MessageBox.Show("Invalid index.");
			}
		}
		/// <summary>Event handler.  Called by this for resize events.</summary>
		/// <param name="sender">	Source of the event.</param>
		/// <param name="e">	Event information.</param>
		private void FrmNotifyStatus_Resize(object sender, System.EventArgs e)
		{
			// Hiding the minimized form leaves only the tray icon, from which Restore or a
			// double-click brings it back.
			if(this.WindowState == FormWindowState.Minimized)
			{
				this.Visible = false;
			}
			if (this.WindowState == FormWindowState.Normal || this.WindowState == FormWindowState.Maximized)
			{
				this.Visible = true;
			}
		}
		/// <summary>
		/// Event handler. Called by FrmNotifyStatus for closing events.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Cancel event information.</param>
		private void FrmNotifyStatus_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ExitApp();
		}
		/// <summary>Event handler.  Called by FrmNotifyStatus for closed events.</summary>
		/// <param name="sender">	Source of the event.</param>
		/// <param name="e">	Event information.</param>
		private void FrmNotifyStatus_Closed(object sender, System.EventArgs e)
		{
			ExitApp();
		}
		/// <summary>
		/// Event handler. Called by startTimer for tick events.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event information.</param>
		private void startTimer_Tick(object sender, System.EventArgs e)
		{
			// The designer enables this timer with a 1500 ms interval, so this runs once, about
			// 1.5 s after the form is created.
			this.startTimer.Enabled = false;

			this.trayIcon.Visible = false;

			this.WindowState = FormWindowState.Normal;

			// Blocks the UI thread for half a second while the form is shown in its normal state.
			Thread.Sleep(500);

			// Minimizing triggers the Resize handler, which hides the form so the server continues
			// in the tray.
			this.WindowState = FormWindowState.Minimized;

			this.trayIcon.Visible = true;
		}
		/// <summary>
		/// Event handler. Called by btnHelp for click events.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event information.</param>
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			// Passes the topic as the enum member's name, not its numeric value.
			AdminHelp.MyHelp(this, HelpTypes.Topic, Enum.GetName(typeof(HelpTopics), HelpTopics.NotifyServerAdm));
		}
	}
}
