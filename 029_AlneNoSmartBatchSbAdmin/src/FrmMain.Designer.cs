namespace AlneNo.SmartBatch.SbAdmin
{
    partial class FrmMain
    {
        internal System.Windows.Forms.StatusBar sbMain;
        private System.Windows.Forms.StatusBarPanel sbUser;
        private System.Windows.Forms.StatusBarPanel sbDate;
        internal System.Windows.Forms.ImageList ilToolBar;
        private System.Windows.Forms.ToolStripButton tbExit;
        private System.Windows.Forms.ToolStripButton tbOperations;
        private System.Windows.Forms.ToolStripButton tbJobs;
        private System.Windows.Forms.ToolStripButton tbDependencies;
        private System.Windows.Forms.ToolStripButton tbSchedules;
        private System.Windows.Forms.ToolStripButton tbHistory;
        private System.Windows.Forms.ToolStripButton tbOperators;
        private System.Windows.Forms.ToolStripButton tbAlertLists;
        private System.Windows.Forms.ToolStripButton tbNotifySetup;
        private System.Windows.Forms.ToolStripButton tbSecurity;
        private System.Windows.Forms.ToolStripButton tbRunbook;
        private System.Windows.Forms.ToolStripButton tbHelp;
        private System.Windows.Forms.ToolStrip tbMain;
        private System.Windows.Forms.ToolStripButton tbStatus;
        private System.Windows.Forms.Timer tmrTime;
        internal System.Windows.Forms.TreeView tvMain;
        private System.Windows.Forms.ToolStripButton tbParameters;
        private System.Windows.Forms.ToolStripButton tbParamGroups;
        private System.Windows.Forms.ToolStripButton tbComputerGroups;
        private System.Windows.Forms.ToolStripButton tbDelete;
        private System.Windows.Forms.ToolStripButton tbRefresh;
        private System.Windows.Forms.ToolStripButton tbTreeViewHide;
        private System.Windows.Forms.ToolStripMenuItem menuItem2;
        private System.Windows.Forms.ContextMenuStrip tvContextMenu;
        private System.Windows.Forms.ContextMenuStrip lvMainContextMenu;
        private System.Windows.Forms.ContextMenuStrip lvStatusContextMenu;
        internal System.Windows.Forms.HelpProvider hlpAdminHtml;
        private System.Windows.Forms.ToolStripButton tbSteps;
        private System.Windows.Forms.ToolStripButton tbReportView;
        private System.Windows.Forms.ToolStripButton tbProperties;
        private System.Windows.Forms.ToolStripButton tbNew;
        internal System.Windows.Forms.StatusBarPanel sbEsComputer;
        private System.Windows.Forms.StatusBarPanel sbDescription;
        internal System.Windows.Forms.StatusBarPanel sbListCount;
        private System.Windows.Forms.StatusBarPanel sbTime;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer crViewer;
        internal System.Windows.Forms.Splitter splitLeft;
        private AxSHDocVw.AxWebBrowser axWebBrowser;
        internal System.Windows.Forms.ListView lvMain;
        internal DiagramViewControl diagramViewControl;
        internal System.Windows.Forms.Splitter splitListStatus;
        private System.Windows.Forms.ToolStripSeparator tbSep1;
        private System.Windows.Forms.ToolStripSeparator tbSep8;
        private System.Windows.Forms.ToolStripSeparator tbSep9;
        private System.Windows.Forms.ToolStripSeparator tbSep3;
        private System.Windows.Forms.ToolStripSeparator tbSep4;
        private System.Windows.Forms.ToolStripSeparator tbSep5;
        private System.Windows.Forms.ToolStripSeparator tbSep6;
        private System.Windows.Forms.ToolStripSeparator tbSep7;
        private System.Windows.Forms.ToolStripSeparator tbSp8;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuActivities;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuServiceSettings;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuControlBar;
        private System.Windows.Forms.ToolStripMenuItem mnuStatusBar;
        private System.Windows.Forms.ToolStripMenuItem mnuTreeview;
        private System.Windows.Forms.ToolStripMenuItem mnuHistory;
        private System.Windows.Forms.ToolStripMenuItem mnuStatus;
        private System.Windows.Forms.ToolStripMenuItem mnuNotifySetup;
        private System.Windows.Forms.ToolStripMenuItem mnuSecurity;
        private System.Windows.Forms.ToolStripMenuItem mnuRunbook;
        private System.Windows.Forms.ToolStripMenuItem mnuContents;
        private System.Windows.Forms.ToolStripMenuItem mnuTutorial;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuAbout;
        private System.Windows.Forms.ToolStripMenuItem mnuFENVEZAWeb;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpIndex;
        private System.Windows.Forms.ToolStripMenuItem mnuConnect;
        private System.Windows.Forms.ToolStripMenuItem mnuDbMgmt;
        private System.Windows.Forms.ToolStripMenuItem mnuReportView;
        private System.Windows.Forms.ToolStripMenuItem mnuProperties;
        private System.Windows.Forms.ToolStripMenuItem mnuRegister;
        private System.Windows.Forms.ToolStripMenuItem mnuTest;
        private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
        private System.Windows.Forms.ToolStripLabel lblTheme;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripDropDownButton cbThemes;
        private ComponentFactory.Krypton.Navigator.KryptonNavigator knMain;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbStatusX;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbHistoryX;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbHistoryChartX;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbSchedListX;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbSchedResourceView;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbProcesses;
        private ComponentFactory.Krypton.Navigator.KryptonPage tbRemoteAgent;
        internal HistoryControl cntlHistory;
        internal HistoryChartControl cntlHistoryChart;
        private System.Windows.Forms.ListView lvScheduled;
        internal ScheduleView cntlSchedView;
        private System.Windows.Forms.ListView lvProcess;
        internal StatusServer statusServer;
        internal StatusControl cntlStatus;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.sbMain = new System.Windows.Forms.StatusBar();
            this.sbEsComputer = new System.Windows.Forms.StatusBarPanel();
            this.sbDescription = new System.Windows.Forms.StatusBarPanel();
            this.sbUser = new System.Windows.Forms.StatusBarPanel();
            this.sbListCount = new System.Windows.Forms.StatusBarPanel();
            this.sbDate = new System.Windows.Forms.StatusBarPanel();
            this.sbTime = new System.Windows.Forms.StatusBarPanel();
            this.tbMain = new System.Windows.Forms.ToolStrip();
            this.ilToolBar = new System.Windows.Forms.ImageList(this.components);
            this.tbExit = new System.Windows.Forms.ToolStripButton();
            this.tbSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbTreeViewHide = new System.Windows.Forms.ToolStripButton();
            this.tbReportView = new System.Windows.Forms.ToolStripButton();
            this.tbSep8 = new System.Windows.Forms.ToolStripSeparator();
            this.tbProperties = new System.Windows.Forms.ToolStripButton();
            this.tbNew = new System.Windows.Forms.ToolStripButton();
            this.tbDelete = new System.Windows.Forms.ToolStripButton();
            this.tbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tbSep9 = new System.Windows.Forms.ToolStripSeparator();
            this.tbOperations = new System.Windows.Forms.ToolStripButton();
            this.tbSteps = new System.Windows.Forms.ToolStripButton();
            this.tbJobs = new System.Windows.Forms.ToolStripButton();
            this.tbSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbComputerGroups = new System.Windows.Forms.ToolStripButton();
            this.tbSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.tbDependencies = new System.Windows.Forms.ToolStripButton();
            this.tbSchedules = new System.Windows.Forms.ToolStripButton();
            this.tbSep5 = new System.Windows.Forms.ToolStripSeparator();
            this.tbParameters = new System.Windows.Forms.ToolStripButton();
            this.tbParamGroups = new System.Windows.Forms.ToolStripButton();
            this.tbSep6 = new System.Windows.Forms.ToolStripSeparator();
            this.tbStatus = new System.Windows.Forms.ToolStripButton();
            this.tbHistory = new System.Windows.Forms.ToolStripButton();
            this.tbSep7 = new System.Windows.Forms.ToolStripSeparator();
            this.tbOperators = new System.Windows.Forms.ToolStripButton();
            this.tbAlertLists = new System.Windows.Forms.ToolStripButton();
            this.tbNotifySetup = new System.Windows.Forms.ToolStripButton();
            this.tbSecurity = new System.Windows.Forms.ToolStripButton();
            this.tbSp8 = new System.Windows.Forms.ToolStripSeparator();
            this.tbRunbook = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.lblTheme = new System.Windows.Forms.ToolStripLabel();
            this.cbThemes = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbHelp = new System.Windows.Forms.ToolStripButton();
            this.tvMain = new System.Windows.Forms.TreeView();
            this.tvContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.splitLeft = new System.Windows.Forms.Splitter();
            this.lvStatusContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmrTime = new System.Windows.Forms.Timer(this.components);
            this.lvMainContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.hlpAdminHtml = new System.Windows.Forms.HelpProvider();
            this.crViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
            this.lvMain = new System.Windows.Forms.ListView();
            this.splitListStatus = new System.Windows.Forms.Splitter();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDbMgmt = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuServiceSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuControlBar = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTreeview = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReportView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActivities = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNotifySetup = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSecurity = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRunbook = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContents = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTutorial = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFENVEZAWeb = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRegister = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTest = new System.Windows.Forms.ToolStripMenuItem();
            this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.knMain = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.tbStatusX = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.tbHistoryX = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.tbHistoryChartX = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.tbSchedListX = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.lvScheduled = new System.Windows.Forms.ListView();
            this.tbSchedResourceView = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.tbProcesses = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.lvProcess = new System.Windows.Forms.ListView();
            this.tbRemoteAgent = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.cntlHistory = new HistoryControl();
            this.cntlHistoryChart = new HistoryChartControl();
            this.cntlSchedView = new ScheduleView();
            this.statusServer = new StatusServer();
            this.diagramViewControl = new DiagramViewControl();
            this.cntlStatus = new StatusControl();
            ((System.ComponentModel.ISupportInitialize)(this.sbEsComputer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbListCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbTime)).BeginInit();
            this.tbMain.SuspendLayout();
            this.tvContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
            this.mnuMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.knMain)).BeginInit();
            this.knMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbStatusX)).BeginInit();
            this.tbStatusX.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbHistoryX)).BeginInit();
            this.tbHistoryX.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbHistoryChartX)).BeginInit();
            this.tbHistoryChartX.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSchedListX)).BeginInit();
            this.tbSchedListX.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSchedResourceView)).BeginInit();
            this.tbSchedResourceView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcesses)).BeginInit();
            this.tbProcesses.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbRemoteAgent)).BeginInit();
            this.tbRemoteAgent.SuspendLayout();
            this.SuspendLayout();
            // 
            // sbMain
            // 
            this.sbMain.Location = new System.Drawing.Point(0, 578);
            this.sbMain.Name = "sbMain";
            this.sbMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbEsComputer,
            this.sbDescription,
            this.sbUser,
            this.sbListCount,
            this.sbDate,
            this.sbTime});
            this.sbMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.sbMain.ShowPanels = true;
            this.sbMain.Size = new System.Drawing.Size(961, 22);
            this.sbMain.SizingGrip = false;
            this.sbMain.TabIndex = 0;
            // 
            // sbEsComputer
            // 
            this.sbEsComputer.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.sbEsComputer.Icon = ((System.Drawing.Icon)(resources.GetObject("sbEsComputer.Icon")));
            this.sbEsComputer.Name = "sbEsComputer";
            this.sbEsComputer.Text = "sbEsComputer";
            this.sbEsComputer.Width = 265;
            // 
            // sbDescription
            // 
            this.sbDescription.Icon = ((System.Drawing.Icon)(resources.GetObject("sbDescription.Icon")));
            this.sbDescription.Name = "sbDescription";
            this.sbDescription.Text = "sbDescription";
            this.sbDescription.Width = 200;
            // 
            // sbUser
            // 
            this.sbUser.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.sbUser.Icon = ((System.Drawing.Icon)(resources.GetObject("sbUser.Icon")));
            this.sbUser.Name = "sbUser";
            this.sbUser.Text = "User Name";
            this.sbUser.Width = 265;
            // 
            // sbListCount
            // 
            this.sbListCount.Name = "sbListCount";
            this.sbListCount.ToolTipText = "Count of items in the selected list";
            // 
            // sbDate
            // 
            this.sbDate.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.sbDate.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.sbDate.Icon = ((System.Drawing.Icon)(resources.GetObject("sbDate.Icon")));
            this.sbDate.Name = "sbDate";
            this.sbDate.ToolTipText = "Current Date";
            this.sbDate.Width = 31;
            // 
            // sbTime
            // 
            this.sbTime.Icon = ((System.Drawing.Icon)(resources.GetObject("sbTime.Icon")));
            this.sbTime.Name = "sbTime";
            // 
            // tbMain
            // 
            this.tbMain.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tbMain.ImageList = this.ilToolBar;
            this.tbMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbExit,
            this.tbSep1,
            this.tbTreeViewHide,
            this.tbReportView,
            this.tbSep8,
            this.tbProperties,
            this.tbNew,
            this.tbDelete,
            this.tbRefresh,
            this.tbSep9,
            this.tbOperations,
            this.tbSteps,
            this.tbJobs,
            this.tbSep3,
            this.tbComputerGroups,
            this.tbSep4,
            this.tbDependencies,
            this.tbSchedules,
            this.tbSep5,
            this.tbParameters,
            this.tbParamGroups,
            this.tbSep6,
            this.tbStatus,
            this.tbHistory,
            this.tbSep7,
            this.tbOperators,
            this.tbAlertLists,
            this.tbNotifySetup,
            this.tbSecurity,
            this.tbSp8,
            this.tbRunbook,
            this.toolStripSeparator1,
            this.lblTheme,
            this.cbThemes,
            this.toolStripSeparator2,
            this.tbHelp});
            this.tbMain.Location = new System.Drawing.Point(0, 24);
            this.tbMain.Name = "tbMain";
            this.tbMain.Size = new System.Drawing.Size(961, 25);
            this.tbMain.TabIndex = 1;
            // 
            // ilToolBar
            // 
            this.ilToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilToolBar.ImageStream")));
            this.ilToolBar.TransparentColor = System.Drawing.Color.Transparent;
            this.ilToolBar.Images.SetKeyName(0, "Job");
            this.ilToolBar.Images.SetKeyName(1, "Help");
            this.ilToolBar.Images.SetKeyName(2, "Status");
            this.ilToolBar.Images.SetKeyName(3, "Schedule");
            this.ilToolBar.Images.SetKeyName(4, "Runbook");
            this.ilToolBar.Images.SetKeyName(5, "Dependency");
            this.ilToolBar.Images.SetKeyName(6, "History");
            this.ilToolBar.Images.SetKeyName(7, "Operators");
            this.ilToolBar.Images.SetKeyName(8, "Security");
            this.ilToolBar.Images.SetKeyName(9, "");
            this.ilToolBar.Images.SetKeyName(10, "Wizard");
            this.ilToolBar.Images.SetKeyName(11, "Exit");
            this.ilToolBar.Images.SetKeyName(12, "Operation");
            this.ilToolBar.Images.SetKeyName(13, "Alert");
            this.ilToolBar.Images.SetKeyName(14, "NotifyConfig");
            this.ilToolBar.Images.SetKeyName(15, "AppGroup");
            this.ilToolBar.Images.SetKeyName(16, "Parameter");
            this.ilToolBar.Images.SetKeyName(17, "ParameterGoup");
            this.ilToolBar.Images.SetKeyName(18, "");
            this.ilToolBar.Images.SetKeyName(19, "SmartBatch");
            this.ilToolBar.Images.SetKeyName(20, "Delete");
            this.ilToolBar.Images.SetKeyName(21, "Refresh");
            this.ilToolBar.Images.SetKeyName(22, "Properties");
            this.ilToolBar.Images.SetKeyName(23, "Step");
            this.ilToolBar.Images.SetKeyName(24, "");
            this.ilToolBar.Images.SetKeyName(25, "");
            this.ilToolBar.Images.SetKeyName(26, "StatusDepends");
            this.ilToolBar.Images.SetKeyName(27, "StatusError");
            this.ilToolBar.Images.SetKeyName(28, "StatusHold");
            this.ilToolBar.Images.SetKeyName(29, "StatusRun");
            this.ilToolBar.Images.SetKeyName(30, "StatusWait");
            this.ilToolBar.Images.SetKeyName(31, "");
            this.ilToolBar.Images.SetKeyName(32, "");
            this.ilToolBar.Images.SetKeyName(33, "");
            this.ilToolBar.Images.SetKeyName(34, "");
            this.ilToolBar.Images.SetKeyName(35, "Add");
            this.ilToolBar.Images.SetKeyName(36, "");
            this.ilToolBar.Images.SetKeyName(37, "StatusQueued");
            this.ilToolBar.Images.SetKeyName(38, "Computer");
            this.ilToolBar.Images.SetKeyName(39, "ServiceSettings");
            this.ilToolBar.Images.SetKeyName(40, "Properties");
            this.ilToolBar.Images.SetKeyName(41, "AuditInfo");
            this.ilToolBar.Images.SetKeyName(42, "Execute");
            this.ilToolBar.Images.SetKeyName(43, "ReportView");
            this.ilToolBar.Images.SetKeyName(44, "DiagramView");
            // 
            // tbExit
            // 
            this.tbExit.ImageIndex = 11;
            this.tbExit.Name = "tbExit";
            this.tbExit.Size = new System.Drawing.Size(23, 22);
            this.tbExit.ToolTipText = "Exit";
            this.tbExit.Click += new System.EventHandler(this.tbExit_Click);
            // 
            // tbSep1
            // 
            this.tbSep1.Name = "tbSep1";
            this.tbSep1.Size = new System.Drawing.Size(6, 25);
            // 
            // tbTreeViewHide
            // 
            this.tbTreeViewHide.ImageIndex = 22;
            this.tbTreeViewHide.Name = "tbTreeViewHide";
            this.tbTreeViewHide.Size = new System.Drawing.Size(23, 22);
            this.tbTreeViewHide.ToolTipText = "Hide/Show Tree View";
            this.tbTreeViewHide.Click += new System.EventHandler(this.tbTreeViewHide_Click);
            // 
            // tbReportView
            // 
            this.tbReportView.Image = ((System.Drawing.Image)(resources.GetObject("tbReportView.Image")));
            this.tbReportView.ImageTransparentColor = System.Drawing.Color.White;
            this.tbReportView.Name = "tbReportView";
            this.tbReportView.Size = new System.Drawing.Size(23, 22);
            this.tbReportView.ToolTipText = "Hide/Show Report View";
            this.tbReportView.Click += new System.EventHandler(this.tbReportView_Click);
            // 
            // tbSep8
            // 
            this.tbSep8.Name = "tbSep8";
            this.tbSep8.Size = new System.Drawing.Size(6, 25);
            // 
            // tbProperties
            // 
            this.tbProperties.ImageIndex = 34;
            this.tbProperties.Name = "tbProperties";
            this.tbProperties.Size = new System.Drawing.Size(23, 22);
            this.tbProperties.ToolTipText = "Properties";
            this.tbProperties.Click += new System.EventHandler(this.tbProperties_Click);
            // 
            // tbNew
            // 
            this.tbNew.ImageIndex = 35;
            this.tbNew.Name = "tbNew";
            this.tbNew.Size = new System.Drawing.Size(23, 22);
            this.tbNew.ToolTipText = "New";
            this.tbNew.Click += new System.EventHandler(this.tbNew_Click);
            // 
            // tbDelete
            // 
            this.tbDelete.ImageIndex = 20;
            this.tbDelete.Name = "tbDelete";
            this.tbDelete.Size = new System.Drawing.Size(23, 22);
            this.tbDelete.ToolTipText = "Delete";
            this.tbDelete.Click += new System.EventHandler(this.tbDelete_Click);
            // 
            // tbRefresh
            // 
            this.tbRefresh.ImageIndex = 21;
            this.tbRefresh.Name = "tbRefresh";
            this.tbRefresh.Size = new System.Drawing.Size(23, 22);
            this.tbRefresh.Click += new System.EventHandler(this.tbRefresh_Click);
            // 
            // tbSep9
            // 
            this.tbSep9.Name = "tbSep9";
            this.tbSep9.Size = new System.Drawing.Size(6, 25);
            // 
            // tbOperations
            // 
            this.tbOperations.ImageIndex = 12;
            this.tbOperations.Name = "tbOperations";
            this.tbOperations.Size = new System.Drawing.Size(23, 22);
            this.tbOperations.ToolTipText = "Operations";
            this.tbOperations.Click += new System.EventHandler(this.tbOperations_Click);
            // 
            // tbSteps
            // 
            this.tbSteps.ImageIndex = 23;
            this.tbSteps.Name = "tbSteps";
            this.tbSteps.Size = new System.Drawing.Size(23, 22);
            this.tbSteps.ToolTipText = "Steps";
            this.tbSteps.Click += new System.EventHandler(this.tbSteps_Click);
            // 
            // tbJobs
            // 
            this.tbJobs.ImageIndex = 0;
            this.tbJobs.Name = "tbJobs";
            this.tbJobs.Size = new System.Drawing.Size(23, 22);
            this.tbJobs.ToolTipText = "Jobs";
            this.tbJobs.Click += new System.EventHandler(this.tbJobs_Click);
            // 
            // tbSep3
            // 
            this.tbSep3.Name = "tbSep3";
            this.tbSep3.Size = new System.Drawing.Size(6, 25);
            // 
            // tbComputerGroups
            // 
            this.tbComputerGroups.ImageIndex = 18;
            this.tbComputerGroups.Name = "tbComputerGroups";
            this.tbComputerGroups.Size = new System.Drawing.Size(23, 22);
            this.tbComputerGroups.ToolTipText = "Computer Groups";
            this.tbComputerGroups.Click += new System.EventHandler(this.tbComputerGroups_Click);
            // 
            // tbSep4
            // 
            this.tbSep4.Name = "tbSep4";
            this.tbSep4.Size = new System.Drawing.Size(6, 25);
            // 
            // tbDependencies
            // 
            this.tbDependencies.ImageIndex = 5;
            this.tbDependencies.Name = "tbDependencies";
            this.tbDependencies.Size = new System.Drawing.Size(23, 22);
            this.tbDependencies.ToolTipText = "Dependencies";
            this.tbDependencies.Click += new System.EventHandler(this.tbDependencies_Click);
            // 
            // tbSchedules
            // 
            this.tbSchedules.ImageIndex = 3;
            this.tbSchedules.Name = "tbSchedules";
            this.tbSchedules.Size = new System.Drawing.Size(23, 22);
            this.tbSchedules.ToolTipText = "Schedules";
            this.tbSchedules.Click += new System.EventHandler(this.tbSchedules_Click);
            // 
            // tbSep5
            // 
            this.tbSep5.Name = "tbSep5";
            this.tbSep5.Size = new System.Drawing.Size(6, 25);
            // 
            // tbParameters
            // 
            this.tbParameters.ImageIndex = 16;
            this.tbParameters.Name = "tbParameters";
            this.tbParameters.Size = new System.Drawing.Size(23, 22);
            this.tbParameters.ToolTipText = "Parameters";
            this.tbParameters.Click += new System.EventHandler(this.tbParameters_Click);
            // 
            // tbParamGroups
            // 
            this.tbParamGroups.ImageIndex = 17;
            this.tbParamGroups.Name = "tbParamGroups";
            this.tbParamGroups.Size = new System.Drawing.Size(23, 22);
            this.tbParamGroups.ToolTipText = "Parameter Groups";
            this.tbParamGroups.Click += new System.EventHandler(this.tbParamGroups_Click);
            // 
            // tbSep6
            // 
            this.tbSep6.Name = "tbSep6";
            this.tbSep6.Size = new System.Drawing.Size(6, 25);
            // 
            // tbStatus
            // 
            this.tbStatus.ImageIndex = 2;
            this.tbStatus.Name = "tbStatus";
            this.tbStatus.Size = new System.Drawing.Size(23, 22);
            this.tbStatus.ToolTipText = "Status";
            this.tbStatus.Click += new System.EventHandler(this.tbStatus_Click);
            // 
            // tbHistory
            // 
            this.tbHistory.ImageIndex = 6;
            this.tbHistory.Name = "tbHistory";
            this.tbHistory.Size = new System.Drawing.Size(23, 22);
            this.tbHistory.ToolTipText = "History";
            this.tbHistory.Click += new System.EventHandler(this.tbHistory_Click);
            // 
            // tbSep7
            // 
            this.tbSep7.Name = "tbSep7";
            this.tbSep7.Size = new System.Drawing.Size(6, 25);
            // 
            // tbOperators
            // 
            this.tbOperators.ImageIndex = 7;
            this.tbOperators.Name = "tbOperators";
            this.tbOperators.Size = new System.Drawing.Size(23, 22);
            this.tbOperators.ToolTipText = "Operators";
            this.tbOperators.Click += new System.EventHandler(this.tbOperators_Click);
            // 
            // tbAlertLists
            // 
            this.tbAlertLists.ImageIndex = 13;
            this.tbAlertLists.Name = "tbAlertLists";
            this.tbAlertLists.Size = new System.Drawing.Size(23, 22);
            this.tbAlertLists.ToolTipText = "Alert Lists";
            this.tbAlertLists.Click += new System.EventHandler(this.tbAlertLists_Click);
            // 
            // tbNotifySetup
            // 
            this.tbNotifySetup.ImageIndex = 14;
            this.tbNotifySetup.Name = "tbNotifySetup";
            this.tbNotifySetup.Size = new System.Drawing.Size(23, 22);
            this.tbNotifySetup.ToolTipText = "Notification Setup";
            this.tbNotifySetup.Click += new System.EventHandler(this.tbNotifySetup_Click);
            // 
            // tbSecurity
            // 
            this.tbSecurity.ImageIndex = 8;
            this.tbSecurity.Name = "tbSecurity";
            this.tbSecurity.Size = new System.Drawing.Size(23, 22);
            this.tbSecurity.ToolTipText = "Security";
            this.tbSecurity.Click += new System.EventHandler(this.tbSecurity_Click);
            // 
            // tbSp8
            // 
            this.tbSp8.Name = "tbSp8";
            this.tbSp8.Size = new System.Drawing.Size(6, 25);
            // 
            // tbRunbook
            // 
            this.tbRunbook.ImageIndex = 4;
            this.tbRunbook.Name = "tbRunbook";
            this.tbRunbook.Size = new System.Drawing.Size(23, 22);
            this.tbRunbook.ToolTipText = "Runbook";
            this.tbRunbook.Click += new System.EventHandler(this.tbRunbook_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // lblTheme
            // 
            this.lblTheme.Name = "lblTheme";
            this.lblTheme.Size = new System.Drawing.Size(44, 22);
            this.lblTheme.Text = "Theme";
            // 
            // cbThemes
            // 
            this.cbThemes.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.cbThemes.Image = ((System.Drawing.Image)(resources.GetObject("cbThemes.Image")));
            this.cbThemes.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cbThemes.Name = "cbThemes";
            this.cbThemes.Size = new System.Drawing.Size(164, 22);
            this.cbThemes.Text = "toolStripDropDownButton1";
            this.cbThemes.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cbThemes_DropDownItemClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tbHelp
            // 
            this.tbHelp.ImageIndex = 1;
            this.tbHelp.Name = "tbHelp";
            this.tbHelp.Size = new System.Drawing.Size(23, 22);
            this.tbHelp.ToolTipText = "Help";
            this.tbHelp.Click += new System.EventHandler(this.tbHelp_Click);
            // 
            // tvMain
            // 
            this.tvMain.ContextMenuStrip = this.tvContextMenu;
            this.tvMain.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvMain.ImageIndex = 0;
            this.tvMain.ImageList = this.ilToolBar;
            this.tvMain.ItemHeight = 18;
            this.tvMain.Location = new System.Drawing.Point(0, 49);
            this.tvMain.Name = "tvMain";
            this.tvMain.SelectedImageIndex = 0;
            this.tvMain.Size = new System.Drawing.Size(200, 529);
            this.tvMain.TabIndex = 2;
            this.tvMain.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvMain_BeforeExpand);
            this.tvMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvMain_AfterSelect);
            this.tvMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvMain_MouseDown);
            this.tvMain.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvMain_BeforeSelect);
            this.tvMain.Click += new System.EventHandler(this.tvMain_Click);
            // 
            // tvContextMenu
            // 
            this.tvContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem2});
            this.tvContextMenu.Name = "tvContextMenu";
            this.tvContextMenu.Size = new System.Drawing.Size(68, 26);
            // 
            // menuItem2
            // 
            this.menuItem2.Name = "menuItem2";
            this.menuItem2.Size = new System.Drawing.Size(67, 22);
            // 
            // splitLeft
            // 
            this.splitLeft.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.splitLeft.Location = new System.Drawing.Point(200, 49);
            this.splitLeft.Name = "splitLeft";
            this.splitLeft.Size = new System.Drawing.Size(3, 529);
            this.splitLeft.TabIndex = 3;
            this.splitLeft.TabStop = false;
            // 
            // lvStatusContextMenu
            // 
            this.lvStatusContextMenu.Name = "lvStatusContextMenu";
            this.lvStatusContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // tmrTime
            // 
            this.tmrTime.Interval = 1000;
            this.tmrTime.Tick += new System.EventHandler(this.tmrTime_Tick);
            // 
            // lvMainContextMenu
            // 
            this.lvMainContextMenu.Name = "lvMainContextMenu";
            this.lvMainContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // crViewer
            // 
            this.crViewer.ActiveViewIndex = -1;
            this.crViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crViewer.DisplayGroupTree = false;
            this.crViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crViewer.Location = new System.Drawing.Point(0, 0);
            this.crViewer.Name = "crViewer";
            this.crViewer.SelectionFormula = "";
            this.crViewer.ShowCloseButton = false;
            this.crViewer.ShowGroupTreeButton = false;
            this.crViewer.ShowRefreshButton = false;
            this.crViewer.Size = new System.Drawing.Size(961, 600);
            this.crViewer.TabIndex = 23;
            this.crViewer.TabStop = false;
            this.crViewer.ViewTimeSelectionFormula = "";
            // 
            // axWebBrowser
            // 
            this.axWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWebBrowser.Enabled = true;
            this.axWebBrowser.Location = new System.Drawing.Point(203, 49);
            this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
            this.axWebBrowser.Size = new System.Drawing.Size(758, 529);
            this.axWebBrowser.TabIndex = 24;
            // 
            // lvMain
            // 
            this.lvMain.ContextMenuStrip = this.lvMainContextMenu;
            this.lvMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.lvMain.Location = new System.Drawing.Point(203, 49);
            this.lvMain.Name = "lvMain";
            this.lvMain.Size = new System.Drawing.Size(758, 170);
            this.lvMain.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvMain.TabIndex = 32;
            this.lvMain.UseCompatibleStateImageBehavior = false;
            this.lvMain.View = System.Windows.Forms.View.Details;
            this.lvMain.SelectedIndexChanged += new System.EventHandler(this.lvMain_SelectedIndexChanged);
            this.lvMain.DoubleClick += new System.EventHandler(this.lvMain_DoubleClick);
            this.lvMain.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvMain_BeforeLabelEdit);
            // 
            // splitListStatus
            // 
            this.splitListStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitListStatus.Location = new System.Drawing.Point(203, 309);
            this.splitListStatus.Name = "splitListStatus";
            this.splitListStatus.Size = new System.Drawing.Size(758, 3);
            this.splitListStatus.TabIndex = 34;
            this.splitListStatus.TabStop = false;
            // 
            // mnuMain
            // 
            this.mnuMain.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuView,
            this.mnuActivities,
            this.mnuHelp,
            this.mnuRegister});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(961, 24);
            this.mnuMain.TabIndex = 39;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuConnect,
            this.mnuDbMgmt,
            this.mnuServiceSettings,
            this.mnuExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(37, 20);
            this.mnuFile.Text = "&File";
            // 
            // mnuConnect
            // 
            this.mnuConnect.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Connect;
            this.mnuConnect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuConnect.Name = "mnuConnect";
            this.mnuConnect.Size = new System.Drawing.Size(236, 38);
            this.mnuConnect.Text = "Connect to Executive Server";
            this.mnuConnect.Click += new System.EventHandler(this.mnuConnect_Click);
            // 
            // mnuDbMgmt
            // 
            this.mnuDbMgmt.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.dbsm;
            this.mnuDbMgmt.ImageTransparentColor = System.Drawing.Color.Silver;
            this.mnuDbMgmt.Name = "mnuDbMgmt";
            this.mnuDbMgmt.Size = new System.Drawing.Size(236, 38);
            this.mnuDbMgmt.Text = "&Database Management";
            this.mnuDbMgmt.Click += new System.EventHandler(this.mnuDbMgmt_Click);
            // 
            // mnuServiceSettings
            // 
            this.mnuServiceSettings.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.services;
            this.mnuServiceSettings.Name = "mnuServiceSettings";
            this.mnuServiceSettings.Size = new System.Drawing.Size(236, 38);
            this.mnuServiceSettings.Text = "&Service Settings";
            this.mnuServiceSettings.Click += new System.EventHandler(this.mnuServiceSettings_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.ExitX;
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(236, 38);
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuControlBar,
            this.mnuStatusBar,
            this.mnuTreeview,
            this.mnuReportView});
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(44, 20);
            this.mnuView.Text = "&View";
            // 
            // mnuControlBar
            // 
            this.mnuControlBar.Checked = true;
            this.mnuControlBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuControlBar.Name = "mnuControlBar";
            this.mnuControlBar.Size = new System.Drawing.Size(137, 22);
            this.mnuControlBar.Text = "&Control Bar";
            this.mnuControlBar.Click += new System.EventHandler(this.mnuControlBar_Click);
            // 
            // mnuStatusBar
            // 
            this.mnuStatusBar.Checked = true;
            this.mnuStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuStatusBar.Name = "mnuStatusBar";
            this.mnuStatusBar.Size = new System.Drawing.Size(137, 22);
            this.mnuStatusBar.Text = "&Status Bar";
            this.mnuStatusBar.Click += new System.EventHandler(this.mnuStatusBar_Click);
            // 
            // mnuTreeview
            // 
            this.mnuTreeview.Checked = true;
            this.mnuTreeview.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuTreeview.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.tv16;
            this.mnuTreeview.ImageTransparentColor = System.Drawing.Color.White;
            this.mnuTreeview.Name = "mnuTreeview";
            this.mnuTreeview.Size = new System.Drawing.Size(137, 22);
            this.mnuTreeview.Text = "&Tree View";
            this.mnuTreeview.Click += new System.EventHandler(this.mnuTreeview_Click);
            // 
            // mnuReportView
            // 
            this.mnuReportView.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.ReportView;
            this.mnuReportView.ImageTransparentColor = System.Drawing.Color.White;
            this.mnuReportView.Name = "mnuReportView";
            this.mnuReportView.Size = new System.Drawing.Size(137, 22);
            this.mnuReportView.Text = "Report View";
            this.mnuReportView.Click += new System.EventHandler(this.mnuReportView_Click);
            // 
            // mnuActivities
            // 
            this.mnuActivities.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuProperties,
            this.mnuHistory,
            this.mnuStatus,
            this.mnuNotifySetup,
            this.mnuSecurity,
            this.mnuRunbook});
            this.mnuActivities.Name = "mnuActivities";
            this.mnuActivities.Size = new System.Drawing.Size(67, 20);
            this.mnuActivities.Text = "&Activities";
            // 
            // mnuProperties
            // 
            this.mnuProperties.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.properties16;
            this.mnuProperties.Name = "mnuProperties";
            this.mnuProperties.Size = new System.Drawing.Size(309, 22);
            this.mnuProperties.Text = "Properties";
            this.mnuProperties.Click += new System.EventHandler(this.mnuAction_Click);
            // 
            // mnuHistory
            // 
            this.mnuHistory.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.History16;
            this.mnuHistory.Name = "mnuHistory";
            this.mnuHistory.Size = new System.Drawing.Size(309, 22);
            this.mnuHistory.Text = "&History";
            this.mnuHistory.Click += new System.EventHandler(this.mnuHistory_Click);
            // 
            // mnuStatus
            // 
            this.mnuStatus.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Status16;
            this.mnuStatus.Name = "mnuStatus";
            this.mnuStatus.Size = new System.Drawing.Size(309, 22);
            this.mnuStatus.Text = "S&tatus";
            this.mnuStatus.Click += new System.EventHandler(this.mnuStatus_Click);
            // 
            // mnuNotifySetup
            // 
            this.mnuNotifySetup.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Notify16;
            this.mnuNotifySetup.Name = "mnuNotifySetup";
            this.mnuNotifySetup.Size = new System.Drawing.Size(309, 22);
            this.mnuNotifySetup.Text = "&Notification (EMail, Pager, Messenger) Setup";
            this.mnuNotifySetup.Click += new System.EventHandler(this.mnuNotifySetup_Click);
            // 
            // mnuSecurity
            // 
            this.mnuSecurity.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Security16;
            this.mnuSecurity.Name = "mnuSecurity";
            this.mnuSecurity.Size = new System.Drawing.Size(309, 22);
            this.mnuSecurity.Text = "S&ecurity";
            this.mnuSecurity.Click += new System.EventHandler(this.mnuSecurity_Click);
            // 
            // mnuRunbook
            // 
            this.mnuRunbook.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Runbook16Red;
            this.mnuRunbook.Name = "mnuRunbook";
            this.mnuRunbook.Size = new System.Drawing.Size(309, 22);
            this.mnuRunbook.Text = "&Runbook";
            this.mnuRunbook.Click += new System.EventHandler(this.mnuRunbook_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuContents,
            this.mnuHelpIndex,
            this.mnuSearchHelp,
            this.mnuTutorial,
            this.mnuAbout,
            this.mnuFENVEZAWeb});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(44, 20);
            this.mnuHelp.Text = "&Help";
            // 
            // mnuContents
            // 
            this.mnuContents.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Help16;
            this.mnuContents.Name = "mnuContents";
            this.mnuContents.Size = new System.Drawing.Size(308, 22);
            this.mnuContents.Text = "&Contents";
            this.mnuContents.Click += new System.EventHandler(this.mnuContents_Click);
            // 
            // mnuHelpIndex
            // 
            this.mnuHelpIndex.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.FOLDER04;
            this.mnuHelpIndex.Name = "mnuHelpIndex";
            this.mnuHelpIndex.Size = new System.Drawing.Size(308, 22);
            this.mnuHelpIndex.Text = "Index";
            this.mnuHelpIndex.Click += new System.EventHandler(this.mnuHelpIndex_Click);
            // 
            // mnuSearchHelp
            // 
            this.mnuSearchHelp.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.SearchW;
            this.mnuSearchHelp.ImageTransparentColor = System.Drawing.Color.White;
            this.mnuSearchHelp.Name = "mnuSearchHelp";
            this.mnuSearchHelp.Size = new System.Drawing.Size(308, 22);
            this.mnuSearchHelp.Text = "&Search For Help On";
            this.mnuSearchHelp.Click += new System.EventHandler(this.mnuSearchHelp_Click);
            // 
            // mnuTutorial
            // 
            this.mnuTutorial.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.W95MBX04;
            this.mnuTutorial.Name = "mnuTutorial";
            this.mnuTutorial.Size = new System.Drawing.Size(308, 22);
            this.mnuTutorial.Text = "&Tutorial";
            this.mnuTutorial.Click += new System.EventHandler(this.mnuTutorial_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Size = new System.Drawing.Size(308, 22);
            this.mnuAbout.Text = "&About...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // mnuFENVEZAWeb
            // 
            this.mnuFENVEZAWeb.Image = global::AlneNo.SmartBatch.SbAdmin.Properties.Resources.Web;
            this.mnuFENVEZAWeb.ImageTransparentColor = System.Drawing.Color.White;
            this.mnuFENVEZAWeb.Name = "mnuFENVEZAWeb";
            this.mnuFENVEZAWeb.Size = new System.Drawing.Size(308, 22);
            this.mnuFENVEZAWeb.Text = "&Northbeam Software On The Web";
            this.mnuFENVEZAWeb.Click += new System.EventHandler(this.mnuFENVEZAWeb_Click);
            // 
            // mnuRegister
            // 
            this.mnuRegister.Name = "mnuRegister";
            this.mnuRegister.Size = new System.Drawing.Size(61, 20);
            this.mnuRegister.Text = "&Register";
            this.mnuRegister.Click += new System.EventHandler(this.mnuRegister_Click);
            // 
            // mnuTest
            // 
            this.mnuTest.Name = "mnuTest";
            this.mnuTest.Size = new System.Drawing.Size(32, 19);
            // 
            // knMain
            // 
            this.knMain.Bar.BarOrientation = ComponentFactory.Krypton.Toolkit.VisualOrientation.Bottom;
            this.knMain.Bar.TabBorderStyle = ComponentFactory.Krypton.Toolkit.TabBorderStyle.OneNote;
            this.knMain.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.knMain.Button.ContextButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.knMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.knMain.Location = new System.Drawing.Point(203, 312);
            this.knMain.Name = "knMain";
            this.knMain.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
            this.tbStatusX,
            this.tbHistoryX,
            this.tbHistoryChartX,
            this.tbSchedListX,
            this.tbSchedResourceView,
            this.tbProcesses,
            this.tbRemoteAgent});
            this.knMain.SelectedIndex = 0;
            this.knMain.Size = new System.Drawing.Size(758, 266);
            this.knMain.TabIndex = 1;
            this.knMain.SelectedPageChanged += new System.EventHandler(this.knMain_SelectedIndexChanged);
            // 
            // tbStatusX
            // 
            this.tbStatusX.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbStatusX.Controls.Add(this.cntlStatus);
            this.tbStatusX.Flags = 65534;
            this.tbStatusX.LastVisibleSet = true;
            this.tbStatusX.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbStatusX.Name = "tbStatusX";
            this.tbStatusX.Size = new System.Drawing.Size(756, 235);
            this.tbStatusX.Text = "Status";
            this.tbStatusX.ToolTipTitle = "Page ToolTip";
            this.tbStatusX.UniqueName = "3429453E811747563429453E81174756";
            // 
            // tbHistoryX
            // 
            this.tbHistoryX.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbHistoryX.Controls.Add(this.cntlHistory);
            this.tbHistoryX.Flags = 65534;
            this.tbHistoryX.LastVisibleSet = true;
            this.tbHistoryX.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbHistoryX.Name = "tbHistoryX";
            this.tbHistoryX.Size = new System.Drawing.Size(756, 235);
            this.tbHistoryX.Text = "History List";
            this.tbHistoryX.ToolTipTitle = "Page ToolTip";
            this.tbHistoryX.UniqueName = "5908F10C79EB42D35908F10C79EB42D3";
            // 
            // tbHistoryChartX
            // 
            this.tbHistoryChartX.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbHistoryChartX.Controls.Add(this.cntlHistoryChart);
            this.tbHistoryChartX.Flags = 65534;
            this.tbHistoryChartX.LastVisibleSet = true;
            this.tbHistoryChartX.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbHistoryChartX.Name = "tbHistoryChartX";
            this.tbHistoryChartX.Size = new System.Drawing.Size(756, 235);
            this.tbHistoryChartX.Text = "History Chart";
            this.tbHistoryChartX.ToolTipTitle = "Page ToolTip";
            this.tbHistoryChartX.UniqueName = "33CDC3D063D74C3533CDC3D063D74C35";
            // 
            // tbSchedListX
            // 
            this.tbSchedListX.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbSchedListX.Controls.Add(this.lvScheduled);
            this.tbSchedListX.Flags = 65534;
            this.tbSchedListX.LastVisibleSet = true;
            this.tbSchedListX.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbSchedListX.Name = "tbSchedListX";
            this.tbSchedListX.Size = new System.Drawing.Size(756, 235);
            this.tbSchedListX.Text = "Schedule List";
            this.tbSchedListX.ToolTipTitle = "Page ToolTip";
            this.tbSchedListX.UniqueName = "2831F763C6D243422831F763C6D24342";
            // 
            // lvScheduled
            // 
            this.lvScheduled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvScheduled.Location = new System.Drawing.Point(0, 0);
            this.lvScheduled.Name = "lvScheduled";
            this.lvScheduled.Size = new System.Drawing.Size(756, 235);
            this.lvScheduled.TabIndex = 1;
            this.lvScheduled.UseCompatibleStateImageBehavior = false;
            // 
            // tbSchedResourceView
            // 
            this.tbSchedResourceView.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbSchedResourceView.Controls.Add(this.cntlSchedView);
            this.tbSchedResourceView.Flags = 65534;
            this.tbSchedResourceView.LastVisibleSet = true;
            this.tbSchedResourceView.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbSchedResourceView.Name = "tbSchedResourceView";
            this.tbSchedResourceView.Size = new System.Drawing.Size(756, 235);
            this.tbSchedResourceView.Text = "Schedule Resource View";
            this.tbSchedResourceView.ToolTipTitle = "Page ToolTip";
            this.tbSchedResourceView.UniqueName = "31A85F13C9D8424331A85F13C9D84243";
            // 
            // tbProcesses
            // 
            this.tbProcesses.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbProcesses.Controls.Add(this.lvProcess);
            this.tbProcesses.Flags = 65534;
            this.tbProcesses.LastVisibleSet = true;
            this.tbProcesses.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbProcesses.Name = "tbProcesses";
            this.tbProcesses.Size = new System.Drawing.Size(756, 235);
            this.tbProcesses.Text = "Processes";
            this.tbProcesses.ToolTipTitle = "Page ToolTip";
            this.tbProcesses.UniqueName = "125B134846854D52125B134846854D52";
            // 
            // lvProcess
            // 
            this.lvProcess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvProcess.Location = new System.Drawing.Point(0, 0);
            this.lvProcess.Name = "lvProcess";
            this.lvProcess.Size = new System.Drawing.Size(756, 235);
            this.lvProcess.TabIndex = 1;
            this.lvProcess.UseCompatibleStateImageBehavior = false;
            // 
            // tbRemoteAgent
            // 
            this.tbRemoteAgent.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.tbRemoteAgent.Controls.Add(this.statusServer);
            this.tbRemoteAgent.Flags = 65534;
            this.tbRemoteAgent.LastVisibleSet = true;
            this.tbRemoteAgent.MinimumSize = new System.Drawing.Size(50, 50);
            this.tbRemoteAgent.Name = "tbRemoteAgent";
            this.tbRemoteAgent.Size = new System.Drawing.Size(756, 235);
            this.tbRemoteAgent.Text = "Remote Agent Status";
            this.tbRemoteAgent.ToolTipTitle = "Page ToolTip";
            this.tbRemoteAgent.UniqueName = "2772A9DA70A746B42772A9DA70A746B4";
            // 
            // cntlHistory
            // 
            this.cntlHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cntlHistory.Location = new System.Drawing.Point(0, 0);
            this.cntlHistory.Name = "cntlHistory";
            this.cntlHistory.Size = new System.Drawing.Size(756, 235);
            this.cntlHistory.TabIndex = 1;
            // 
            // cntlHistoryChart
            // 
            this.cntlHistoryChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cntlHistoryChart.Location = new System.Drawing.Point(0, 0);
            this.cntlHistoryChart.Name = "cntlHistoryChart";
            this.cntlHistoryChart.Size = new System.Drawing.Size(756, 235);
            this.cntlHistoryChart.TabIndex = 1;
            // 
            // cntlSchedView
            // 
            this.cntlSchedView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cntlSchedView.Location = new System.Drawing.Point(0, 0);
            this.cntlSchedView.Name = "cntlSchedView";
            this.cntlSchedView.Size = new System.Drawing.Size(756, 235);
            this.cntlSchedView.TabIndex = 1;
            // 
            // statusServer
            // 
            this.statusServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusServer.Location = new System.Drawing.Point(0, 0);
            this.statusServer.Name = "statusServer";
            this.statusServer.Size = new System.Drawing.Size(756, 235);
            this.statusServer.TabIndex = 1;
            this.statusServer.TimeoutInterval = 2000;
            // 
            // diagramViewControl
            // 
            this.diagramViewControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.diagramViewControl.Location = new System.Drawing.Point(203, 219);
            this.diagramViewControl.Name = "diagramViewControl";
            this.diagramViewControl.Size = new System.Drawing.Size(758, 90);
            this.diagramViewControl.TabIndex = 33;
            this.diagramViewControl.Visible = false;
            // 
            // cntlStatus
            // 
            this.cntlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cntlStatus.Location = new System.Drawing.Point(0, 0);
            this.cntlStatus.Name = "cntlStatus";
            this.cntlStatus.Size = new System.Drawing.Size(756, 235);
            this.cntlStatus.TabIndex = 1;
            // 
            // FrmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(961, 600);
            this.Controls.Add(this.knMain);
            this.Controls.Add(this.splitListStatus);
            this.Controls.Add(this.diagramViewControl);
            this.Controls.Add(this.lvMain);
            this.Controls.Add(this.axWebBrowser);
            this.Controls.Add(this.splitLeft);
            this.Controls.Add(this.tvMain);
            this.Controls.Add(this.tbMain);
            this.Controls.Add(this.mnuMain);
            this.Controls.Add(this.sbMain);
            this.Controls.Add(this.crViewer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mnuMain;
            this.Name = "FrmMain";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SmartBatch 2009 Administrator";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Closed += new System.EventHandler(this.FrmMain_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmMain_Closing);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Resize += new System.EventHandler(this.FrmMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.sbEsComputer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbListCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbTime)).EndInit();
            this.tbMain.ResumeLayout(false);
            this.tbMain.PerformLayout();
            this.tvContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.knMain)).EndInit();
            this.knMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbStatusX)).EndInit();
            this.tbStatusX.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbHistoryX)).EndInit();
            this.tbHistoryX.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbHistoryChartX)).EndInit();
            this.tbHistoryChartX.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbSchedListX)).EndInit();
            this.tbSchedListX.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbSchedResourceView)).EndInit();
            this.tbSchedResourceView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbProcesses)).EndInit();
            this.tbProcesses.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbRemoteAgent)).EndInit();
            this.tbRemoteAgent.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
