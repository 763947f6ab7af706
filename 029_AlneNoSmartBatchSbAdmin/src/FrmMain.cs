/*
 * Runs the administrator's main window. The constructor opens a per-user trace log and reads the
 * license edition. Load connects to the Executive Server behind a logon dialog, builds the tree of
 * application groups and applies the per-user XML settings, and closing writes those settings
 * back. Tree selection drives the display: each TreeNode.Tag holds an INode that fills lvMain, the
 * knMain status pages and the toolbar for the application group held in CurrentAppName. Per-group
 * nodes live in appGroupNodes, keyed by group name, and formLoaded stays false until settings are
 * applied, so selection and tab events fired during startup skip list loading.
 */
namespace AlneNo.SmartBatch.SbAdmin
{
	using System;
	using System.Collections;
    using System.Collections.Specialized;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Resources;
	using System.Threading;
	using System.Windows.Forms;
    using ComponentGo.Calendars;
    using ComponentFactory.Krypton.Toolkit;
    using ComponentFactory.Krypton.Navigator;
	using AxSHDocVw;
    using AlneNo.SmartBatch.Data;
    using AlneNo.SmartBatch.Facade;
    using AlneNo.SmartBatch.Util;
    using AlneNo.SmartBatch.SbAdmin.Properties;

	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class FrmMain : KryptonForm
    {
        /// <summary>
        /// Background color parts for the list views, chosen by SetListColors from the theme. Each
        /// triple is passed to Color.FromArgb in red, green, blue order, so the silver set gives
        /// (239, 240, 247) even though Blue is declared before Green.
        /// </summary>
        public const int LvGreenBackRed = 236;
        public const int LvGreenBackBlue = 241;
        public const int LvGreenBackGreen = 253;

        public const int LvBlueBackRed = 232;
        public const int LvBlueBackBlue = 255;
        public const int LvBlueBackGreen = 242;

        public const int LvOrangeBackRed = 255;
        public const int LvOrangeBackBlue = 232;
        public const int LvOrangeBackGreen = 244;

        public const int LvSilverBackRed = 239;
        public const int LvSilverBackBlue = 247;
        public const int LvSilverBackGreen = 240;

        public const int LvPurpleBackRed = 240;
        public const int LvPurpleBackBlue = 255;
        public const int LvPurpleBackGreen = 239;

        /// <summary>
        /// The alternate background is white (255, 255, 255) in every theme; SetListColors assigns
        /// it to LvBackAltColor before it chooses the main background.
        /// </summary>
        public const int LvAltBackRed  = 255;
        public const int LvAltBackBlue = 255;
        public const int LvAltBackGreen = 255;

        /// <summary>
        /// Used as the lvMain height when no ListviewHeight is stored. RestoreState also uses it as
        /// the editor width or height when a saved dimension is under 200.
        /// </summary>
        internal const int lvMainDefaultHeight = 400;

        /// <summary>
        /// Size limit handed to the trace listener: 2097152 is 2 × 1024 × 1024 bytes, two
        /// mebibytes.
        /// </summary>
        private const int MAX_LOG_SIZE = 2097152;

        // This attribute key designation was added and left hard coded because it will
        // be obsoleted.
        private const string MaxWindowRestoreValue = "999999";

        /// <summary>
        /// Theme names offered in the cbThemes drop-down. GetTheme matches cbThemes.Text against
        /// these exact strings, so a name added here needs its own case there, or it falls to the
        /// Office Silver default.
        /// </summary>
        static internal string[] Themes = {"Office Black", "Office Blue", "Office Silver",
                                            "Professional Office", "Professional System",
                                            "Sparkle Blue", "Sparkle Orange", "Sparkle Purple" };
        /// <summary>
        /// Set in the constructor once InitializeComponent has run. The static CurrentAppName
        /// setter, tvMain_AfterSelect and SaveSettings all reach the window through it, so none of
        /// them can run before then.
        /// </summary>
        public static FrmMain myFrmMain = null;
        /// <summary>
        /// Maps an application group name to its NodeReference, whose fields hold that group's tree
        /// nodes. The *NodeValue properties index it with currentAppName, and LoadSettings reads
        /// the "Default" entry, so SetupNodes must have filled it first.
        /// </summary>
        static internal Hashtable appGroupNodes = new Hashtable();
        /// <summary>
        /// Set by LoadSettings from the UITextboxRounding app setting: 1 when it reads "off" in any
        /// case, and 4 otherwise, including when the setting is missing or empty.
        /// </summary>
        internal static int RoundingValue = 4;
        /// <summary>
        /// Set when SetDefaultListner succeeds for one of the log file names tried in the
        /// constructor; Main runs the message loop only when it is true.
        /// </summary>
        internal bool startSuccess;

        /// <summary>
        /// Edition flags set from the license file's ProductEdition attribute. At most one of them
        /// is true, and all stay false when the edition matches none of the four names.
        /// </summary>
        internal static bool Enterprise = false;
        internal static bool Lite       = false;
        internal static bool Free       = false;
        internal static bool Standard   = false;

        /// <summary>
        /// Name of the Executive Server computer, where "local" means this machine.
        /// LoadStartupComputer reads it from the user config, GetEs replaces it from a prompt and
        /// SaveSettings writes it back.
        /// </summary>
        static internal string selectedComputer = "local";

        /// <summary>
        /// Window title pattern that tvMain_AfterSelect fills with product name, server computer
        /// and tree path, giving for example "Product - [HOST1\Root\Group\Jobs]".
        /// </summary>
        static string formTitle = "{0} - [{1}\\{2}]";

        /// <summary>
        /// Backing fields for LvBackAltColor, LvBackColor and LvForeColor. All three start as empty
        /// Color values until SetListColors runs.
        /// </summary>
        static Color backAltColor = new Color();
        static Color backColor = new Color();
        static Color foreColor = new Color();

        /// <summary>
        /// Current application group name, starting as "Default". The CurrentAppName setter changes
        /// it together with a status bar update, while tvMain_AfterSelect also assigns this field
        /// directly.
        /// </summary>
        static string currentAppName = "Default";

        /// <summary>
        /// Created in StartupProcessing over the assembly's Properties.Resources. GetImage reads
        /// from it and throws NullReferenceException if called earlier.
        /// </summary>
        static ResourceManager myResource = null;
        /// <summary>
        /// Cached remoting proxy behind ServerSet, created on first use.
        /// </summary>
        static IServerSettings server = null;
        /// <summary>
        /// The one parameter picker window kept by ShowParameter, so that a second request
        /// activates the open picker instead of opening another.
        /// </summary>
        static FrmLvParams frmLvParams = null;

        /// <summary>
        /// Reference to knMain stored in the constructor and exposed through MyTabMain.
        /// </summary>
        internal static KryptonNavigator myTabMain = null;

        /// <summary>
        /// Node that was selected before the current one, captured in tvMain_BeforeSelect unless
        /// that node was a status or history node; SetDisplay refills its list.
        /// </summary>
        private INode tvSelectedNode = null;
        static FrmMsgBox msgBox = null;

        /// <summary>
        /// Set at the end of DoStartup, after LoadSettings. Until then tvMain_AfterSelect returns
        /// early, and SetStatusOrHistory and most tab change branches do nothing.
        /// </summary>
        internal bool formLoaded = false;
        internal bool changeFormSizeLoc = false;

        /// <summary>
        /// One-shot timer created in StartupProcessing; its handler disposes it and activates the
        /// window 500 ms after startup.
        /// </summary>
        private System.Timers.Timer activate = null;

        /// <summary>
        /// List fillers for the Processes, Schedule List and Remote Agent Status pages. Each is
        /// created the first time its page is shown and is reused after that.
        /// </summary>
        private ProcessNode processNode = null;
        internal StatusScheduleNode statusScheduleNode = null;
        public SecurityNode securityNode = null;
        internal StatusServerNode statusServerNode = null;

        /// <summary>
        /// First application group node of the tree, set through FirstAppGroupNode. ShowStatus and
        /// ShowHistory select it before they fill their lists.
        /// </summary>
        TreeNode firstAppGroupNode = null;
        /// <summary>
        /// Cached display name of the server computer, filled by GetEsComputer. mnuConnect_Click
        /// clears it so that a new connection recomputes it.
        /// </summary>
        string computer = null;

        /// <summary>
        /// Cached Remote Agent port, read once by GetRaPort.
        /// </summary>
        static string raPort = null;

        /// <summary>
        /// Column-click sorters, one per list. StartupProcessing creates five of them and attaches
        /// each one to its list's ColumnClick event.
        /// </summary>
        internal static LvSort lvSort = null;
        internal static LvSort lvHistorySort = null;
        internal static LvSort lvStatusSort = null;
        internal static LvSort lvProcessSort = null;
        internal static LvSort lvScheduledSort = null;
        internal static LvSort lvStatusServerSort = null;

        /// <summary>
        /// Status and history nodes that LoadSettings takes from the Default group.
        /// tvMain_AfterSelect can later point statusNode at the selected group's node, and
        /// knMain_SelectedIndexChanged creates historyNode if it is still null.
        /// </summary>
        StatusNode statusNode = null;
        HistoryNode historyNode = null;

        /// <summary>
        /// Text of the lvMain item as it was when label editing began, recorded in
        /// lvMain_BeforeLabelEdit.
        /// </summary>
        string lvMainNameBeforeEdit = null;

        /// <summary>
        /// Shown by the constructor when reading the license file raises FileNotFoundException.
        /// </summary>
        internal static string Msg_Valid_License =
            "A valid product license could not be found.  Make sure you have registered the product.  " +
            "You use the Register button to obtain a demo, free or owners' license." + Environment.NewLine + Environment.NewLine +
            "If you are evaluating " + Application.ProductName + ", make sure you register using the Register " + 
            "button and use the default Support Id and Password provided." + Environment.NewLine + Environment.NewLine +
            "If you just purchased " + Application.ProductName + ", you must use the Register button and you enter " +
            "the Support Id and Password provided to you." + Environment.NewLine + Environment.NewLine + 
            "Please contact your vendor for more specific licensing information.";

        /// <summary>
        /// Page positions inside knMain, in the order the designer adds the pages: Status, History
        /// List, History Chart, Schedule List, Schedule Resource View, Processes, Remote Agent
        /// Status. Code compares knMain.SelectedIndex against these values, so the page order and
        /// these numbers must change together.
        /// </summary>
        private enum StatusPages
        {
            Status = 0,
            History = 1,
            HistoryChart = 2,
            ScheduleList = 3,
            ScheduleResource = 4,
            Process = 5,
            StatusServer = 6
        }

        // Set Global reference s for the main form and main list view
		private void SetNodeData()
		{
			// Hands the form, its tree, list, image list, context menus, toolbar, report viewer
			// and two page lists to the NodeData singleton, where node objects can reach them.
			// StartupProcessing calls it before SetupNodes builds any node.
			NodeData nodeData = NodeData.GetNodeDataInstance();
			nodeData.FrmMain = this;
			nodeData.Tv = this.tvMain;
			nodeData.Lv = this.lvMain;

			nodeData.Il = this.ilToolBar;
			// lvMain shares the toolbar image list, so list item image indexes point at the same
			// images as toolbar keys such as Job or Delete.
			lvMain.SmallImageList = ilToolBar;
			nodeData.CmTv = this.tvContextMenu;
			nodeData.CmLv = this.lvMainContextMenu;
			nodeData.CmSv = this.lvStatusContextMenu;
			nodeData.TbMain = this.tbMain;
			nodeData.CrViewer = this.crViewer;
			nodeData.LvProcess = this.lvProcess;
			nodeData.LvScheduled = this.lvScheduled;
        }
		/// <summary>
		/// Asks for the server computer name. On OK with non-empty text, both selectedComputer and
		/// Remote.EsComputer take the name and the result is true; Cancel or empty text leaves both
		/// unchanged and returns false.
		/// </summary>
		private bool GetEs()
		{
			// Prompt user for the name of the executive server computer.
			FrmPrompt prompt = new FrmPrompt("Executive Server Computer Name",
				"Enter the name of the computer where the Executive Server is running or local for this computer.");
			if (prompt.ShowDialog(this) == DialogResult.OK && FrmPrompt.ResultText.Length != 0)
			{
				selectedComputer = FrmPrompt.ResultText;
				Remote.EsComputer = FrmPrompt.ResultText;
				return true;
			}
			return false;
		}
		/// <summary>
		/// When no computer name is held, prompts for one through GetEs and returns. Otherwise sets
		/// both selectedComputer and Remote.EsComputer to "local".
		/// </summary>
		private void EsConnect()
        {
            // Save the current Executive Server machine name.
			if (selectedComputer == null || selectedComputer.Length == 0)
			{
				GetEs();
				return;
			}

			selectedComputer = "local";
            Remote.EsComputer = "local";
		}

		/// <summary>
		/// Alternate list background; SetListColors sets it to white for every theme.
		/// </summary>
		public static Color LvBackAltColor
		{
			get
			{
                return backAltColor;
			}
			set
			{
                backAltColor = value;
			}
		}
		/// <summary>
		/// Main list background, chosen by SetListColors from the theme's color key.
		/// </summary>
		public static Color LvBackColor
		{
			get
			{
                return backColor;
			}
			set
			{
                backColor = value;
			}
		}
		/// <summary>
		/// List text color; SetListColors sets it to black, built from Color.Black's components.
		/// </summary>
		public static Color LvForeColor
		{
			get
			{
                return foreColor;
			}
			set
			{
                foreColor = value;
			}

		}

        /// <summary>
        /// Sets the three list colors from a color key and then redraws the lists. The keys are
        /// "silver", "blue", "orange" and "purple", and any other key falls back to silver. For
        /// "blue" the background is FromArgb(232, 242, 255).
        /// </summary>
        private void SetListColors(string colorValue)
        {
            FrmMain.LvBackAltColor = Color.FromArgb(LvAltBackRed, LvAltBackGreen, LvAltBackBlue);

            switch (colorValue)
            {
                case "silver":
                    FrmMain.LvBackColor = Color.FromArgb(LvSilverBackRed, LvSilverBackGreen, LvSilverBackBlue);
                    break;
                case "blue":
                    FrmMain.LvBackColor = Color.FromArgb(LvBlueBackRed, LvBlueBackGreen, LvBlueBackBlue);
                    break;
                case "orange":
                    FrmMain.LvBackColor = Color.FromArgb(LvOrangeBackRed, LvOrangeBackGreen, LvOrangeBackBlue);
                    break;
                case "purple":
                    FrmMain.LvBackColor = Color.FromArgb(LvPurpleBackRed, LvPurpleBackGreen, LvPurpleBackBlue);
                    break;
                default:
                    FrmMain.LvBackColor = Color.FromArgb(LvSilverBackRed, LvSilverBackGreen, LvSilverBackBlue);
                    break;
            }
            FrmMain.LvForeColor = Color.FromArgb(Color.Black.R, Color.Black.G, Color.Black.B);

            // The selected node's list is rebuilt through RefreshList only when a tree node is
            // selected. The status and history controls are re-listed only once formLoaded is set,
            // so colors applied during startup do not trigger a list fill.
            if (tvMain.SelectedNode != null)
            {
                INode inode = (INode)tvMain.SelectedNode.Tag;
                if (inode != null)
                    inode.RefreshList();
                if (formLoaded)
                {
                    cntlStatus.ReList();
                    cntlHistory.ReList();
                }
            }
        }

        /// <summary>
        /// Maps cbThemes.Text to a Krypton palette mode and, when relist is true, also applies
        /// matching list colors. Text outside Themes, such as the designer placeholder, gets Office
        /// 2007 Silver with silver lists. Office Black is paired with the orange list colors.
        /// </summary>
        private PaletteModeManager GetTheme(bool relist)
        {
            switch (cbThemes.Text)
            {
                case "Office Blue":
                    cbThemes.Text = "Office Blue";
                    if (relist)
                        SetListColors("blue");
                    return PaletteModeManager.Office2007Blue;

                case "Office Silver":
                    cbThemes.Text = "Office Silver";
                    if (relist)
                        SetListColors("silver");
                    return PaletteModeManager.Office2007Silver;

                case "Office Black":
                    cbThemes.Text = "Office Black";
                    if (relist)
                        SetListColors("orange");
                    return PaletteModeManager.Office2007Black;

                case "Professional System":
                    cbThemes.Text = "Professional System";
                    if (relist)
                        SetListColors("blue");
                    return PaletteModeManager.ProfessionalSystem;

                case "Professional Office":
                    cbThemes.Text = "Professional Office";
                    if (relist)
                        SetListColors("silver");
                    return PaletteModeManager.ProfessionalOffice2003;

                case "Sparkle Blue":
                    cbThemes.Text = "Sparkle Blue";
                    if (relist)
                        SetListColors("blue");
                    return PaletteModeManager.SparkleBlue;

                case "Sparkle Orange":
                    cbThemes.Text = "Sparkle Orange";
                    if (relist)
                        SetListColors("orange");
                    return PaletteModeManager.SparkleOrange;

                case "Sparkle Purple":
                    cbThemes.Text = "Sparkle Purple";
                    if (relist)
                        SetListColors("purple");
                    return PaletteModeManager.SparklePurple;
                default:
                    if (relist)
                        SetListColors("silver");
                    return PaletteModeManager.Office2007Silver;
            }
        }

        /// <summary>
        /// Refills the theme drop-down from Themes and picks a palette from the current text. It is
        /// called right after InitializeComponent, while the text is still the designer
        /// placeholder, so GetTheme falls to its default and the palette ends as Office 2007
        /// Silver; LoadSettings applies the saved theme later.
        /// </summary>
        private void GetThemes()
        {
            cbThemes.DropDownItems.Clear();
            kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Black;
            for (int i = 0; i < Themes.Length; i++)
                cbThemes.DropDownItems.Add(Themes[i]);
            kryptonManager.GlobalPaletteMode = GetTheme(false);
        }

		public FrmMain()
		{
            // Pins the process, and every thread it has now, to the first processor (affinity mask
            // 1). Mono cannot set a thread's affinity on Unix, so there only the process is pinned.
            System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)1;
            foreach (System.Diagnostics.ProcessThread thread in (Environment.OSVersion.Platform == PlatformID.Unix) ? new System.Diagnostics.ProcessThread[0] : (IEnumerable)System.Diagnostics.Process.GetCurrentProcess().Threads)
                thread.ProcessorAffinity = (IntPtr)1;              
                
            // Visual styles are enabled before any control is created in InitializeComponent.
            InitThemes();

            int tryX = 0;
            SplashScreen splashScreen;

            try
            {
                string format = "{0}{1}{2}.{3}";

                // Tries up to 200 log file names, built from product name, user name and a number
                // N from 0 to 199, in the startup folder, and keeps the first listener that opens.
                // An IOException, such as a file held by another running copy, moves on to the
                // next N. If all 200 fail, startSuccess stays false.
                for (tryX = 0; tryX < 200; tryX++)
                {
                    try
                    {
                        MyTrace.SetDefaultListner(System.Windows.Forms.Application.StartupPath,
                                                  string.Format(format, Application.ProductName, Environment.UserName,
                                                                tryX.ToString(),
                                                                "log"),
                                                  MAX_LOG_SIZE, Application.ProductName);
                        startSuccess = true;
                        break;
                    }
                    catch (System.IO.IOException)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception other than IOException ends construction here after message 52 is
                // shown. startSuccess is false, so Main does not start the message loop.
                MessageBox.Show(this.ParentForm, Msg.GetMsg(52, Application.ProductName, ex.Message),
                                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // The splash window stays up while InitializeComponent, the parser service and the
                // theme list start, and it is closed once the form's controls exist.
                splashScreen = new SplashScreen();

			    //
			    // Required for Windows Form Designer support
			    //
			    try
			    {
				    InitializeComponent();

                    // Starts the SyntaxEditor library's semantic parser service once, during
                    // construction.
                    ActiproSoftware.SyntaxEditor.SemanticParserService.Start();

                    GetThemes();
			    }
			    catch (Exception componentInitError)
			    {
                    // A failure whose message mentions crystal, in any case, is reported as
                    // missing Crystal report components; any other failure gets a general message.
                    // Both paths close the form and leave the constructor.
                    if (componentInitError.Message.ToLower().Contains("crystal"))
                    {
                        MessageBox.Show("It appears that the Crystal components are not installed.  Contact product support.  Unexpected error occurred: " 
                            + componentInitError.Message, 
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Close();
                        return;
                    }
                    MessageBox.Show("Unexpected error occurred in main form initialization. "
                        + componentInitError.Message,
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
			    }

                // The diagram view starts hidden; ResetDiagramView shows it in lvMain's place when
                // a diagram is requested.
                diagramViewControl.Visible = false;

                Text = Application.ProductName;
            
                splashScreen.Close();

			    // From here on, the static MyFrmMain and MyTabMain accessors return this window
			    // and its page navigator.
			    myFrmMain = this;
			    // Save Properties that requires instance to the user interface form.
			    myTabMain = knMain;

                // Set the company home page menu item text from the company name.

                mnuFENVEZAWeb.Text = Application.CompanyName + " Home";
            
                // The license file sits beside the executable, and its name comes from the
                // LicenseFile app setting, defaulting to license.xml. Cutting at the last
                // backslash gives the folder: C:\App\SbAdmin.exe becomes C:\App.
                string licAssy = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(@"\"));
                string licenseFile = Path.Combine(licAssy,
                                            Configuration.GetStringAppSetting("LicenseFile", "license.xml"));
                          
                // A FileNotFoundException raised in this block is caught below and shown as the
                // license message.
                string edition = Crypto.GetAttribute(licenseFile, "ProductEdition");

                // Each comparison uses the lower-cased edition, so "Enterprise" and "ENTERPRISE"
                // both set Enterprise.
                FrmMain.Enterprise = (edition.ToLower() == "enterprise") == true ? true : false;
                FrmMain.Standard = (edition.ToLower() == "standard") == true ? true : false;
                FrmMain.Lite = (edition.ToLower() == "lite") == true ? true : false;
                FrmMain.Free = (edition.ToLower() == "free") == true ? true : false;

                // Every edition other than Enterprise loses the Remote Agent Status page.
                if (FrmMain.Enterprise == false)
                    this.knMain.Pages.Remove(tbRemoteAgent);
            }
            catch (System.IO.FileNotFoundException)
            {
                MessageBox.Show(this.ParentForm, Msg_Valid_License,
                                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                string myStr = "Unexpected error occurred attempting to start the " + Application.ProductName + " Administrator.";
                MessageBox.Show(this.ParentForm, myStr,
                                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                MyTrace.WriteLineErrorEx(myStr, ex);
            }
		}

        /// <summary>
        /// Handler for unhandled UI-thread exceptions, attached in Main. Remoting and socket
        /// failures get message 1020, and other errors show their own text. Every case is then
        /// logged with full details and the window closes.
        /// </summary>
        protected void MyExceptionHandler(object sender, ThreadExceptionEventArgs te)
        {
            if (te.Exception is System.Runtime.Remoting.RemotingException ||
                te.Exception is System.Net.Sockets.SocketException)
            {
                MessageBox.Show(Msg.GetMsg(1020), Application.ProductName, MessageBoxButtons.OK,
                         MessageBoxIcon.Error);
            }
            else
            {
                string str = te.Exception.Message;
                // Long messages are cut: a 600-character message shows its first 499 characters
                // followed by an ellipsis, and then a pointer to the log file.
                if (te.Exception.Message.Length > 500)
                    str = te.Exception.Message.Substring(0, 499) + "... ";
                str = str + Environment.NewLine + Environment.NewLine
                    + "See application log file for details.";
                MessageBox.Show("Unexpected error occurred in " + Application.ProductName + ". " + str, Application.ProductName,
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Error);
            }

            MyTrace.WriteLineErrorEx(te.Exception.ToString(), te.Exception);
            this.Close();
        }

        /// <summary>
        /// Shows the home page adminMain.htm in the embedded web browser, taken from an html folder
        /// near the executable.
        /// </summary>
        private void loadHtmlView()
        {
            // Load the adminMain.htm file
            string executablePath = Assembly.GetEntryAssembly().Location;
            // Drops the file name and then one folder: for C:\Prog\App\bin\SbAdmin.exe this yields
            // C:\Prog\App, where html\adminMain.htm is looked for first.
            executablePath = executablePath.Substring(0, executablePath.LastIndexOf(Path.DirectorySeparatorChar));
            executablePath = executablePath.Substring(0, executablePath.LastIndexOf(Path.DirectorySeparatorChar));

                // When the page is not there, one more folder is dropped, so C:\Prog\App becomes
                // C:\Prog and the page is loaded from C:\Prog\html without a further check.
                if (File.Exists(Path.Combine(executablePath, "html", "adminMain.htm")) == false)
                executablePath = executablePath.Substring(0, executablePath.LastIndexOf(Path.DirectorySeparatorChar));

            // Navigate2 is the browser's COM method and takes every argument by reference, so the
            // URL and the unused optional arguments are held in object variables.
            object Empty = null;
            object URL;
            URL = "file://" + Path.Combine(executablePath, "html", "adminMain.htm");
            
            axWebBrowser.Navigate2(
                ref URL,
                ref Empty,
                ref Empty,
                ref Empty,
                ref Empty);
        }

		/// <summary>
		/// Enables visual styles and then pumps pending messages; the constructor calls it before
		/// any control is created.
		/// </summary>
		private static void InitThemes()
		{
			Application.EnableVisualStyles();
			Application.DoEvents();

		}
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Any exception escaping construction or the message loop is shown in shortened form
			// and logged.
			try
			{
				// The constructor reports its own errors. When no log file could be opened,
				// startSuccess is false and the process ends without showing the window.
				FrmMain frmMain = new FrmMain();
                if (frmMain.startSuccess)
                {
                    // The handler is attached before Application.Run, so every later UI-thread
                    // exception goes to MyExceptionHandler, which closes the window.
                    Application.ThreadException
                        += new ThreadExceptionEventHandler(frmMain.MyExceptionHandler);
                    Application.Run(frmMain);
                }
			}
			catch (Exception ex)
			{
                string msg = ex.Message;
                // Same shortening as MyExceptionHandler: a message over 500 characters keeps its
                // first 499 plus a pointer to the log.
                if (ex.Message.Length > 500)
                    msg = ex.Message.Substring(0, 499) + "..." + System.Environment.NewLine + System.Environment.NewLine + "See Administrator log file for details.";
				MessageBox.Show("Unexpected error occurred in " + Application.ProductName + ". " + msg,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				MyTrace.WriteLineErrorEx(ex.ToString(), ex);
			}
		}

        /// <summary>
        /// Window set by the constructor; it is null until then.
        /// </summary>
        internal static FrmMain MyFrmMain
        {
            get
            {
                return myFrmMain;
            }
        }

        /// <summary>
        /// Backing property for firstAppGroupNode, which ShowStatus and ShowHistory select before
        /// filling their lists.
        /// </summary>
        protected internal TreeNode FirstAppGroupNode
        {
            get
            {
                return firstAppGroupNode;
            }
            set
            {
                firstAppGroupNode = value;
            }
        }
        /// <summary>
        /// This property and those below each read or write one field of the NodeReference stored
        /// under currentAppName in appGroupNodes. A group name with no entry yields null from the
        /// Hashtable, and the field access then throws NullReferenceException.
        /// </summary>
        protected internal AlertNode AlertNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).alertNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).alertNode = value;
            }
        }
        protected internal ComputerGroupNode ComputerGroupNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).computerGroupNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).computerGroupNode = value;
            }
        }
        protected internal DependencyNode DependencyNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).dependencyNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).dependencyNode = value;
            }
        }
        protected internal JobNode JobNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).jobNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).jobNode = value;
            }
        }
        protected internal OperationNode OperationNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).operationNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).operationNode = value;
            }
        }
        protected internal OperatorNode OperatorNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).operatorNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).operatorNode = value;
            }
        }
        protected internal ParameterGroupNode ParameterGroupNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).parameterGroupNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).parameterGroupNode = value;
            }
        }
        protected internal ParameterNode ParmaterNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).parameterNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).parameterNode = value;
            }
        }
        protected internal ScheduleNode ScheduleNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).scheduleNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).scheduleNode = value;
            }
        }
        protected internal StepNode StepNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).stepNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).stepNode = value;
            }
        }
        /// <summary>
        /// tvMain_AfterSelect and SetStatusOrHistory fill the status page for the current group
        /// through this node.
        /// </summary>
        protected internal StatusNode StatusNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).statusNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).statusNode = value;
            }
          }
        /// <summary>
        /// Per-group history node. tvMain_AfterSelect and SetStatusOrHistory fill the history page
        /// through it, while the historyNode field stays on the node set in LoadSettings.
        /// </summary>
        protected internal HistoryNode HistoryNodeValue
        {
            get
            {
                return ((NodeReference)appGroupNodes[currentAppName]).historyNode;
            }
            set
            {
                ((NodeReference)appGroupNodes[currentAppName]).historyNode = value;
            }
        }

        /// <summary>
        /// Runs every 1000 ms once FrmMain_Load enables the timer, and writes the current time and
        /// date into the status bar.
        /// </summary>
        private void tmrTime_Tick(object sender, System.EventArgs e)
        {
            sbTime.Text =  System.DateTime.Now.ToLongTimeString();
            sbDate.Text =  System.DateTime.Now.ToLongDateString();
        }

        /// <summary>
        /// Puts the diagram view in lvMain's place. The diagram takes the list's current height
        /// before the list shrinks to zero, and SetBrowser, tvMain_Click and tvMain_BeforeExpand
        /// copy the height back the other way, so the two controls pass one height between them.
        /// </summary>
        internal void ResetDiagramView()
        {
            lvMain.Visible = false;
            diagramViewControl.Visible = true;
            diagramViewControl.Height = lvMain.Height;
            lvMain.Height = 0;
        }

        /// <summary>
        /// Shows the dependency diagram for the named dependency, limited to one object given by
        /// type and name.
        /// </summary>
        internal void SetDiagramViewDepends(string name, string objectType, string objectName)
        {
            ResetDiagramView();
            diagramViewControl.DiagramDependencies(name, objectType, objectName);
        }
        /// <summary>
        /// Shows the dependency diagram for the named dependency alone.
        /// </summary>
        internal void SetDiagramViewDepends(string name)
        {
            ResetDiagramView();
            diagramViewControl.DiagramDependencies(name);
        }

        /// <summary>
        /// Draws an operation, step or job diagram, depending on which ObjectTypes name objectType
        /// equals. Any other type leaves the diagram view shown without a new drawing.
        /// </summary>
        internal void SetDiagramView(string objectType, string name)
        {
            ResetDiagramView();
            if (objectType == ObjectTypes.Operation.ToString())
                diagramViewControl.DiagramOperation(name);
            else if (objectType == ObjectTypes.Step.ToString())
                diagramViewControl.DiagramStep(name);
            else if (objectType == ObjectTypes.Job.ToString())
                diagramViewControl.DiagramJob(name);        
        }

        /// <summary>
        /// Toggles between the Crystal report view and the list and page area for the selected tree
        /// node.
        /// </summary>
        public void SetReportView()
        {
            // Dependency, process, schedule status, application, root, role and security nodes
            // have no report. For these, message 159 is shown and nothing is toggled.
            if (tvMain.SelectedNode.Tag is DependencyNode ||
                tvMain.SelectedNode.Tag is ProcessNode ||
                tvMain.SelectedNode.Tag is StatusScheduleNode ||
                tvMain.SelectedNode.Tag is ApplicationNode ||
                tvMain.SelectedNode.Tag is Sb32Node ||
                tvMain.SelectedNode.Tag is RoleNode ||
                tvMain.SelectedNode.Tag is SecurityNode)
            {
                MessageBox.Show(Msg.GetMsg(159), Application.ProductName, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            try
            {
                // The report viewer flips first and the list and page area take the opposite
                // state, so one call shows the report and the next hides it. The menu check mark
                // flips along with it.
                crViewer.Visible = !crViewer.Visible;
                lvMain.Visible = !crViewer.Visible;
                knMain.Visible = !crViewer.Visible;
                mnuReportView.Checked = !mnuReportView.Checked;
                // The report is built through the node's CreateReport only when it has just been
                // shown; it is then sized to the tree's height and raised above the other docked
                // controls. Hiding it sends it to the back.
                if (tvMain.SelectedNode != null && crViewer.Visible)
                {
                    INode inode = (INode)tvMain.SelectedNode.Tag;
                    inode.CreateReport();
                    lvMain.Visible = false;
                    knMain.Visible = false;
                    crViewer.Height = tvMain.Height;
                    crViewer.BringToFront();
                    mnuReportView.Checked = crViewer.Visible;
                }
                else
                    crViewer.SendToBack();
            }
            catch (Exception ex)
            {
                MessageBox.Show("The report view could not be displayed.  It's possible that the required Crystal components are not installed.  Contact support for assistance."
                    + Environment.NewLine + Environment.NewLine + ex.Message,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the operation editor. The name comes from the selected list item when lvMain's
        /// first column header starts with Operation, otherwise from the tree when a step-operation
        /// node is selected. With no name, an empty editor for a new operation opens.
        /// </summary>
        private void ShowOperation()
        {
            string operationName = null;
            FrmOperation frmOperation = null;

            // A list selection takes precedence: if an item is selected but the list is not an
            // operation list, the tree is not consulted and the name stays null.
            if (lvMain.SelectedItems.Count > 0)
            {
                if (lvMain.Columns[0].Text.StartsWith(ObjectTypes.Operation.ToString()))
                    operationName = lvMain.SelectedItems[0].Text;
            }
            else
            {
                if (tvMain.SelectedNode.Tag is StepOperationNode)
                    operationName = tvMain.SelectedNode.Text;
            }
            // The operation's data is fetched from the Operations facade by current application
            // group and name before the editor opens.
            if (operationName != null)
            {
                OperationData operationData = 
                    (OperationData)
                    RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString()).Item(FrmMain.CurrentAppName, operationName);
                frmOperation = new FrmOperation(operationData, ilToolBar);
            }
            else
            {
                frmOperation = new FrmOperation();
            }
            frmOperation.ShowDialog(this);
        }

        /// <summary>
        /// Same pattern as ShowOperation, for steps: a step list selection, or else a step-step or
        /// job-step tree node, names the step; without either, a blank step editor opens.
        /// </summary>
        private void ShowStep()
        {
            string StepName = null;
            FrmStep frmStep = null;

            if (lvMain.SelectedItems.Count > 0)
            {
                if (lvMain.Columns[0].Text.StartsWith(ObjectTypes.Step.ToString()))
                    StepName = lvMain.SelectedItems[0].Text;
            }
            else
            {
                if (tvMain.SelectedNode.Tag is StepStepNode ||
                    tvMain.SelectedNode.Tag is JobStepNode)
                    StepName = tvMain.SelectedNode.Text;
            }

            if (StepName != null)
            {
                StepData stepData = (StepData)
                        RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString()).Item(FrmMain.CurrentAppName, StepName);
                frmStep = new FrmStep(stepData, ilToolBar);
            }
            else
            {
                frmStep = new FrmStep();
            }
            frmStep.ShowDialog(this);
        }

        /// <summary>
        /// Same pattern for jobs: a job list selection, or else a job-job tree node, names the job,
        /// which is loaded from the Jobs facade.
        /// </summary>
        private void ShowJob()
        {
            string JobName = null;
            FrmJob frmJob = null;

            if (lvMain.SelectedItems.Count > 0)
            {
                if (lvMain.Columns[0].Text.StartsWith(ObjectTypes.Job.ToString()))
                    JobName = lvMain.SelectedItems[0].Text;
            }
            else if (tvMain.SelectedNode.Tag is JobJobNode)
                JobName = tvMain.SelectedNode.Text;

            if (JobName != null)
            {
                JobData jobData =
                     (JobData)
                     RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString()).Item(FrmMain.CurrentAppName, JobName);
                frmJob = new FrmJob(jobData, ilToolBar);

            }
            else
            {
                frmJob = new FrmJob();
            }
            frmJob.ShowDialog(this);
        }
		/// <summary>
		/// Rebuilds the whole tree from a new root node, which lays out its own children through
		/// InitialNode.
		/// </summary>
		internal void SetupNodes()
		{
			// BeginUpdate suspends tree painting while nodes are added. EndUpdate sits in finally,
			// so painting resumes even if building the nodes throws.
			tvMain.BeginUpdate();
			try
			{
				tvMain.Nodes.Clear();
				Sb32Node sb32Node = new Sb32Node();
				sb32Node.InitialNode(this);
			}
			finally
			{
				tvMain.EndUpdate();
                // After the rebuild, the home page browser is shown in place of the lists.
                SetBrowser(true);
			}
		}

		/// <summary>
		/// Returns when the menu was opened from any control other than the tree; the tree case
		/// does nothing further here.
		/// </summary>
		private void tvContextMenu_Popup(object sender, System.EventArgs e)
		{
			if (tvContextMenu.SourceControl != tvMain)
				return;
		}

		private void New_Click(object sender, System.EventArgs e)
		{

		}

		private void Refresh_Click(object sender, System.EventArgs e)
		{

		}

        // Set the history list to match the selection in the tree view and
        // then call an update to history list method.
        private void SetStatusOrHistory(INode tvNode)
        {
            // Lets pending window messages run before any list is filled.
            Application.DoEvents();

            // Get out of here if the list hasn't been loaded or the nodes have
            // been removed.
            if (!formLoaded || appGroupNodes.Count == 0)
                return;

            // Which list is filled depends on the open knMain page, by StatusPages position: 0
            // status, 1 history, 3 schedule list, 5 processes, 6 remote agent status. The history
            // chart and schedule resource pages are left alone.
            if (knMain.SelectedIndex == 0)
                StatusNodeValue.FillList(tvNode.AppName, false);
            if (knMain.SelectedIndex == 1)
            {
               // The history list is filled only when auto-listing is on and the list is still
               // empty, so a history list already on screen is not reloaded.
               if (historyNode.cntlHistory.AutoList == true && historyNode.lvHistory.Items.Count == 0)
                    HistoryNodeValue.FillList(tvNode.AppName, false);
            }
            if (knMain.SelectedIndex == (int)StatusPages.ScheduleList)
            {
                // Page fillers are created on first use and reused afterwards. The process and
                // remote agent fillers receive a group name when they are created, and FillList is
                // given the current group each time.
                if (statusScheduleNode == null)
                    statusScheduleNode = new StatusScheduleNode();
                statusScheduleNode.FillList(tvNode.AppName);
            }   // end schedule list page option selected
            if (knMain.SelectedIndex == (int)StatusPages.Process)
            {
                if (processNode == null)
                    processNode = new ProcessNode(tvNode.AppName);
                processNode.FillList(tvNode.AppName);
            }   // end processes list page option selected
            if (knMain.SelectedIndex == (int)StatusPages.StatusServer)
            {
                if (statusServerNode == null)
                    statusServerNode = new StatusServerNode(tvNode.AppName, statusServer.lv);
                statusServerNode.FillList(tvNode.AppName);
            }   // end Status Server option selected
        }

        // Set the treeview to match the selection
        private void SetDisplay(INode inode)
        {
            // Refills the previously selected node's list for the new node's application group,
            // when that node is one of the listed editable kinds. A null tvSelectedNode matches
            // none of the checks, so nothing happens.
            if (tvSelectedNode is OperationNode ||
                tvSelectedNode is StepNode ||
                tvSelectedNode is JobNode ||
                tvSelectedNode is DependencyNode ||
                tvSelectedNode is AlertNode ||
                tvSelectedNode is ComputerGroupNode ||
                tvSelectedNode is ScheduleNode ||
                tvSelectedNode is SecurityNode ||
                tvSelectedNode is RoleNode)
            {
                tvSelectedNode.FillList(inode.AppName);
            }
        }

        // Get TV selected node
        private void tvMain_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Records the node being left, not the one being entered. Status and history nodes are
            // not recorded, so tvSelectedNode keeps the node that came before them.
            if (tvMain.SelectedNode == null)
                return;
            if (!(tvMain.SelectedNode.Tag is HistoryNode ||
                tvMain.SelectedNode.Tag is StatusNode))
            {
                tvSelectedNode = (INode)tvMain.SelectedNode.Tag;
            }
        }

        // toggle an individual item
        private void TurnOffToolBarButtons()
        {
            // Disables every toolbar item except Exit at position 0 and the two theme items, then
            // re-enables a fixed set when an application group is current. Positions follow
            // tbMain's item order in the designer, so adding, removing or moving a toolbar item
            // shifts these numbers.
            for (int i = 0; i < tbMain.Items.Count; i++)
            {
                // Exit option is always available
                if (i == 0)
                {
                    tbMain.Items[i].Enabled = true;
                    continue;
                }

                // Turn on common items once we have made an application selection
                if (FrmMain.CurrentAppName != null && FrmMain.CurrentAppName.Length != 0)
                {
                    // Positions 2, 3, 22, 23, 27, 30, 31 and 35 are tree view, report view,
                    // status, history, notification setup, runbook, the separator before the theme
                    // label, and help.
                    if (i == 2 ||      // Tree View Button
                        i == 3 ||      // Report View Button
                        i == 22 ||      // Status Button
                        i == 23 ||     // History Button
                        i == 27 ||      // Notification Setup
                        i == 30 ||     // Runbook Button
                        i == 35 ||     // Help
                        i == 31)      // Separator
                    {
                        tbMain.Items[i].Enabled = true;
                        continue;
                    }
                }
                // lblTheme and cbThemes are found by name, not by position, and this method never
                // disables them.
                if (tbMain.Items[i].Name.Contains("Theme") == false)
                {
                    tbMain.Items[i].Enabled = false;
                }
            }
        }
        /// <summary>
        /// Builds the selected node's path from the root down, joined with backslashes: selecting
        /// Jobs under Group under Root gives "Root\Group\Jobs".
        /// </summary>
        private string GetTitlePath()
        {
            TreeNode node = tvMain.SelectedNode.Parent;
            string path = tvMain.SelectedNode.Text;
            while (true)
            {
                if (node == null)
                    break;
                path = node.Text + @"\" + path;
                node = node.Parent;
            }
            if (path.Length == 0)
                return tvMain.SelectedNode.Text;
            else
                return path;
        } 
        /// <summary>
        /// Main reaction to a tree selection. It updates the title, then, once startup has
        /// finished, chooses between the home page and the lists, keeps the current application
        /// group in step, fills the matching list and page, and sets the toolbar for the node type.
        /// </summary>
        private void tvMain_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The title is updated even during startup, before the formLoaded check below.
			if (tvMain.SelectedNode != null)
				this.Text = string.Format(formTitle, Application.ProductName, GetEsComputer(), GetTitlePath());
		
			if (tvMain.SelectedNode == null)
			{
				return;
            }
			if (formLoaded != true)
            {
				return;
            }

			// Both context menus are emptied so that no items from the previously selected node
			// remain.
			tvContextMenu.Items.Clear();
			lvMainContextMenu.Items.Clear();
            INode inode = (INode)e.Node.Tag;

            // The root node shows the home page; every other node shows the lists.
            if (inode is Sb32Node)
            {
                this.SetBrowser(true);
            }
            else
            {
                this.SetBrowser(false);
            }
            // When the application group has changed, update the Global
            // current application as well as the Status and History forms.
            if (currentAppName != inode.AppName)
			{
				// A change of application group refills the status or history page. With the
				// History page open, the selected history node, or else the group's history node,
				// fills only when auto-listing is on. With the Status page open and a status node
				// selected, that node fills; in every other case the group's status node fills.
				FrmMain.CurrentAppName = inode.AppName;
                HistoryNode histNode = null;
                if (knMain.SelectedIndex == (int)StatusPages.History && tvMain.SelectedNode.Tag is HistoryNode)
                {
                    histNode = (HistoryNode)tvMain.SelectedNode.Tag;
                    if (histNode.cntlHistory.AutoList)
                        histNode.FillList();
                }
                else if (knMain.SelectedIndex == (int)StatusPages.History)
                {
                    histNode = FrmMain.MyFrmMain.HistoryNodeValue;
                    if (histNode.cntlHistory.AutoList)
                        histNode.FillList();
                }
                else if (knMain.SelectedIndex == (int)StatusPages.Status && tvMain.SelectedNode.Tag is StatusNode)
                {
					statusNode = (StatusNode)tvMain.SelectedNode.Tag;
					statusNode.FillList();
				}
				else
                {
					statusNode = FrmMain.MyFrmMain.StatusNodeValue;
					statusNode.FillList();
				}
			}
            inode = (INode)tvMain.SelectedNode.Tag;
			// Everything below skips the root node, which has no parent.
			if (tvMain.SelectedNode != null && tvMain.SelectedNode.Parent != null)
			{
                // The toolbar starts from the all-off state and gains Refresh and New for any
                // non-root node; node types then add their own buttons through UpdateToolBar.
                TurnOffToolBarButtons();
                // Turn on Refresh & New if not history or status or group selected
                tbMain.Items[(int)ToolBarImages.iltbRefresh].Enabled = true;
                tbMain.Items[(int)ToolBarImages.iltbNew].Enabled = true;
					
                INode pnode;
				// An application group node is its own group. It sets the current group, lists its
				// contents and fills whichever page is open through SetStatusOrHistory.
				if (tvMain.SelectedNode.Tag is ApplicationNode)
				{

					pnode = (INode)tvMain.SelectedNode.Tag;
					FrmMain.CurrentAppName = pnode.AppName;
					sbDescription.Text = FrmMain.CurrentAppName;

					ApplicationNode an = (ApplicationNode)tvMain.SelectedNode.Tag;
					an.ListItem(pnode.AppName);

                    SetStatusOrHistory(inode);

                    an.UpdateToolBar(tbMain);
                }
                else
                {
					// Any other node takes its group from its parent's AppName. This writes the
					// currentAppName field directly, skipping the setter and its status bar
					// flashing; an empty name is replaced by "Default" through the setter.
					pnode = (INode)tvMain.SelectedNode.Parent.Tag;
					currentAppName = (string)pnode.AppName;
                    if (currentAppName == "")
                        FrmMain.CurrentAppName = "Default";
					sbDescription.Text = currentAppName;
				}
                // Editable object nodes fill lvMain for the parent's group. Status and history
                // nodes also refill the previously selected node through SetDisplay and switch
                // knMain to their own page. Other node kinds fill nothing here.
                if (inode is OperationNode ||
                    inode is StepNode ||
                    inode is JobNode ||
                    inode is StepStepNode ||
                    inode is StepOperationNode ||
                    inode is JobStepNode ||
                    inode is JobJobNode ||
                    inode is JobStepNode ||
                    inode is DependencyNode ||
                    inode is AlertNode ||
                    inode is ComputerGroupNode ||
                    inode is ComputerGroupGroupsNode ||
                    inode is ComputerGroupComputerNode ||
                    inode is ScheduleNode ||
                    inode is ParameterGroupNode ||
                    inode is ParameterNode ||
                    inode is OperatorNode ||
                    inode is RoleNode)
                {
                    this.SetBrowser(false);
                    inode.FillList(pnode.AppName);
					inode.UpdateToolBar(tbMain);
                }
                else if (inode is StatusNode)
                {
                    this.SetBrowser(false);
                    SetDisplay(inode);
					knMain.SelectedPage = knMain.Pages[(int)StatusPages.Status];
					StatusNode statusNode = (StatusNode)inode;
					statusNode.FillList(pnode.AppName);
					inode.UpdateToolBar(tbMain);
				}
                else if (inode is HistoryNode)
                {
                    this.SetBrowser(false);
                    SetDisplay(inode);
					knMain.SelectedPage = knMain.Pages[(int)StatusPages.History];
					HistoryNode histNode = (HistoryNode)inode;
					histNode.FillList(pnode.AppName);
					inode.UpdateToolBar(tbMain);
				}
			}
		}

        /// <summary>
        /// Properties menu. With a list item selected, the node's form opens for that item with
        /// ShowForm(false), as tbProperties_Click does; with none, it opens for a new item with
        /// ShowForm(true), as tbNew_Click does.
        /// </summary>
        private void mnuAction_Click(object sender, System.EventArgs e)
        {
            INode inode = (INode)tvMain.SelectedNode.Tag;
            if (inode != null)
            {
                if (lvMain.SelectedItems.Count > 0)
                {
                    inode.ShowForm(false);
                }
                else
                {
                    inode.ShowForm(true);
                }
            }
        }

        /// <summary>
        /// Switches to the history page for the first application group. Selecting that node runs
        /// tvMain_AfterSelect first, so the group and toolbar are current before the list is
        /// filled.
        /// </summary>
        private void ShowHistory()
        {
            if (firstAppGroupNode != null)
                tvMain.SelectedNode = firstAppGroupNode;

            // historyNode is the node set in LoadSettings; it is filled only when it is empty and
            // auto-listing is on.
            if (historyNode.lvHistory.Items.Count == 0 && historyNode.cntlHistory.AutoList)
                historyNode.FillList();

            knMain.SelectedPage = knMain.Pages[(int)StatusPages.History];
            this.SetBrowser(false);
        }
        private void mnuHistory_Click(object sender, System.EventArgs e)
        {
            ShowHistory();
        }

        private void mnuStatus_Click(object sender, System.EventArgs e)
        {
            ShowStatus();
        }

        /// <summary>
        /// Opens notification setup for the current application group.
        /// </summary>
        private void mnuNotifySetup_Click(object sender, System.EventArgs e)
        {
            FrmNotifySetup frmNotifySetup = new FrmNotifySetup(FrmMain.CurrentAppName);
            frmNotifySetup.ShowDialog(this);
        }

        private void mnuSecurity_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Opens the runbook dialog for the current group and passes it the tree and list controls.
        /// </summary>
        private void mnuRunbook_Click(object sender, System.EventArgs e)
        {
            FrmRunbook frmRunbook = new FrmRunbook(FrmMain.CurrentAppName, tvMain, lvMain);
            frmRunbook.ShowDialog(this);
        }

        /// <summary>
        /// true shows the home page browser and hides the lists, status control, splitter and page
        /// area; false does the reverse.
        /// </summary>
        private void SetBrowser(bool value)
        {
            axWebBrowser.Visible = value;
            knMain.Visible = !value;
            // While the diagram view is hidden, any height it still holds goes back to lvMain and
            // the diagram shrinks to zero, undoing ResetDiagramView. While the diagram is showing,
            // lvMain is left as it is.
            if (!diagramViewControl.Visible)
            {
                if (diagramViewControl.Height != 0)
                    lvMain.Height = diagramViewControl.Height;
                diagramViewControl.Height = 0;
                lvMain.Visible = !value;
            }

            cntlStatus.Visible = !value;
            splitListStatus.Visible = !value;
            // After the visibility changes, knMain is brought to the front of the docking order.
            knMain.BringToFront();
        }

        /// <summary>
        /// Status counterpart of ShowHistory: selects the first group node, refreshes the
        /// statusNode list and opens the Status page. statusNode is set by LoadSettings, so this
        /// must not run before DoStartup.
        /// </summary>
        private void ShowStatus()
        {
            if (firstAppGroupNode != null)
                tvMain.SelectedNode = firstAppGroupNode;

            statusNode.FillList();
            knMain.SelectedPage = tbStatusX;
            this.SetBrowser(false);
        }

        /// <summary>
        /// A right click selects the node under the pointer before the context menu opens, so menu
        /// actions apply to that node. A click on empty space clears the selection, because
        /// GetNodeAt returns null there.
        /// </summary>
        private void tvMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Point where the mouse is clicked.
                tvMain.SelectedNode = tvMain.GetNodeAt(e.X, e.Y);
            }
        }

        /// <summary>
        /// Opens the service settings dialog modally.
        /// </summary>
        private void mnuServiceSettings_Click(object sender, System.EventArgs e)
        {
            FrmServiceSettings frmSettings = new FrmServiceSettings();
            frmSettings.ShowDialog(this);
        }

        /// <summary>
        /// Each View toggle flips the control and its menu check separately. They stay in step
        /// because the designer starts both as visible and checked.
        /// </summary>
        private void mnuControlBar_Click(object sender, System.EventArgs e)
        {
            tbMain.Visible = !tbMain.Visible;
            mnuControlBar.Checked = !mnuControlBar.Checked;
        }

        private void mnuStatusBar_Click(object sender, System.EventArgs e)
        {
            sbMain.Visible = !sbMain.Visible;
            mnuStatusBar.Checked = !mnuStatusBar.Checked;
        }

        private void mnuTreeview_Click(object sender, System.EventArgs e)
        {
            mnuTreeview.Checked = !mnuTreeview.Checked;
            tvMain.Visible = !tvMain.Visible;
        }

        /// <summary>
        /// The help menu items open the help file at its contents, search, tutorial topic or index
        /// through AdminHelp.
        /// </summary>
        private void mnuContents_Click(object sender, System.EventArgs e)
        {
            AdminHelp.MyHelp(this, HelpTypes.Contents, "");
        }

        private void mnuSearchHelp_Click(object sender, System.EventArgs e)
        {
            AdminHelp.MyHelp(this, HelpTypes.Find, "");
        }

        private bool ShowLogin()
        {
			return false;
        }

		/// <summary>
		/// Reads the server computer name that SaveSettings stored in the per-user config file,
		/// defaulting to "local", and points Remote at it.
		/// </summary>
		private void LoadStartupComputer()
		{
            ConfigFileManager cfmLocal = null;
			string applicationPath = System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetEntryAssembly().Location);
            cfmLocal = new ConfigFileManager(applicationPath + Path.DirectorySeparatorChar +
                System.Security.Principal.WindowsIdentity.GetCurrent().Name.Replace(@"\", "_") + "_Config.xml", false);
            selectedComputer = cfmLocal.GetConfigValue("AdminConfiguration", "ComputerValue", "local");
            Remote.EsComputer = selectedComputer;
		}

        /// <summary>
        /// Applies the saved per-user session settings to the tree, list, pages and option dialogs.
        /// It reads statusNode and historyNode from the "Default" entry of appGroupNodes, so it
        /// must run after SetupNodes. DoStartup sets formLoaded only afterwards, so any tab change
        /// this causes does not fill lists.
        /// </summary>
        private void LoadSettings()
        {
            int val = 0;
			string myResult;

			string applicationPath = System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetEntryAssembly().Location);
        
            ConfigFileManager cfmLocal = new ConfigFileManager(applicationPath + Path.DirectorySeparatorChar +
                 System.Security.Principal.WindowsIdentity.GetCurrent().Name.Replace(@"\", "_") + "_Config.xml", false);

            myResult = Configuration.GetStringAppSetting("UITextboxRounding", "on");
            if (String.IsNullOrEmpty(myResult))
                RoundingValue = 4;
            else if (myResult.ToLower() == "off")
                RoundingValue = 1;
            else
                RoundingValue = 4;
                
            // A stored value of 0 keeps the designer width for the tree; for the list it means the
            // 400-pixel default.
            val = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "TreeviewWidth"));
            if (val != 0)
                tvMain.Width = val;

            val = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "ListviewHeight"));
            if (val != 0)
                lvMain.Height = val;
            else
                lvMain.Height = lvMainDefaultHeight;

            // Main tab control
            knMain.SelectedIndex = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "MainTabValue"));

            // Status list view form 
            statusNode = ((NodeReference)appGroupNodes["Default"]).statusNode;
            // Status page options: refresh interval, filter text and its on/off state, column
            // widths and sort. Each width read passes the node's current width as the default
            // value.
            string str = cfmLocal.GetConfigValue("AdminConfiguration", "StatusRefresh");
            statusNode.cntlStatus.SetRefreshInterval(str);
            statusNode.cntlStatus.TxtFilter.Text =
                cfmLocal.GetConfigValue("AdminConfiguration", "StatusFilter");
            string filter = cfmLocal.GetConfigValue("AdminConfiguration", "StatusFilterOn");
            statusNode.cntlStatus.SetFilterOn(filter);
            statusNode.ColHdrComputerWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColComputerWidth",
                                                    statusNode.ColHdrComputerWidth.ToString()));
            statusNode.ColHdrObjectNameWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColObjectNameWidth",
                                                    statusNode.ColHdrObjectNameWidth.ToString()));
            statusNode.ColHdrObjectTypeWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColrTypeWidth",
                                                    statusNode.ColHdrObjectTypeWidth.ToString()));
            statusNode.ColHdrStatusWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColStatusWidth",
                                                        statusNode.ColHdrStatusWidth.ToString()));
            statusNode.ColHdrScheduleTimeWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColScheduleTimeWidth",
                                                        statusNode.ColHdrScheduleTimeWidth.ToString()));
            statusNode.ColHdrStatusTimeWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColStatusTimeWidth",
                                                        statusNode.ColHdrStatusTimeWidth.ToString()));
            statusNode.ColHdrStatusDetailWidth =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusColStatusDetailWidth",
                                                        statusNode.ColHdrStatusDetailWidth.ToString()));
			statusNode.SortColumn = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "StatusSortColumn"));
            statusNode.SortAscend = Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", "StatusSortAscend"));

            // History list view form 
            historyNode = ((NodeReference)appGroupNodes["Default"]).historyNode;
            // The history object type is matched case-insensitively against operations, steps,
            // jobs and audit info, which are the menu texts SaveSettings writes; a missing value
            // means operations. The checked menu item is set both on the history node's control
            // and on cntlHistory.
            string strObjectType = cfmLocal.GetConfigValue("AdminConfiguration", "HistoryObjectType");
            if (strObjectType == null)
                strObjectType = "operations";
            if (strObjectType.ToLower() == "operations")
            {
                historyNode.cntlHistory.mnuOperations.Checked = true;
                this.cntlHistory.mnuOperations.Checked = true;
                this.cntlHistory.tbObject.Text = cntlHistory.mnuOperations.Text;
                historyNode.listType = HistoryListType.Operation;
            }
            if (strObjectType.ToLower() == "steps")
            {
                historyNode.cntlHistory.mnuSteps.Checked = true;
                this.cntlHistory.mnuSteps.Checked = true;
                this.cntlHistory.tbObject.Text = cntlHistory.mnuSteps.Text;
                historyNode.listType = HistoryListType.Step;
            }
            if (strObjectType.ToLower() == "jobs")
            {
                historyNode.cntlHistory.mnuJobs.Checked = true;
                this.cntlHistory.mnuJobs.Checked = true;
                this.cntlHistory.tbObject.Text = cntlHistory.mnuJobs.Text;
                historyNode.listType = HistoryListType.Job;
            }
            if (strObjectType.ToLower() == "audit info")
            {
                historyNode.cntlHistory.mnuAuditInfo.Checked = true;
                this.cntlHistory.mnuAuditInfo.Checked = true;
                historyNode.listType = HistoryListType.AuditInfo;
            }
            // cntlHistory takes the list type chosen above; a stored value that matches nothing
            // leaves the node's existing type.
            cntlHistory.listType = historyNode.listType;
            // The date selection is matched against none, exact and starts with, and a missing
            // value means none. The menu texts SaveSettings stores must read the same, ignoring
            // case.
            string historyDateSelection = cfmLocal.GetConfigValue("AdminConfiguration", "HistoryDateSelection");
            if (historyDateSelection == null)
                historyDateSelection = "none";
            if (historyDateSelection.ToLower() == "none")
                historyNode.cntlHistory.mnuNone.Checked = true;
            if (historyDateSelection.ToLower() == "exact")
                historyNode.cntlHistory.mnuExact.Checked = true;
            if (historyDateSelection.ToLower() == "starts with")
                historyNode.cntlHistory.mnuStartWith.Checked = true;
            historyNode.cntlHistory.TxtFilter.Text = cfmLocal.GetConfigValue(
                    "AdminConfiguration", "HistoryNameFilter");
            // Auto-listing defaults to true when nothing is stored.
            historyNode.cntlHistory.AutoList =
                Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryAutoList", "true"));
            // A stored date that cannot be converted is ignored, and the control keeps its start
            // date.
            try
            {
                historyNode.cntlHistory.StartDate = Convert.ToDateTime(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryDate"));
            }
            catch (Exception)
            {
            }
            historyNode.ColHdrDateTimeSize =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryColDateTimeWidth",
                                                           historyNode.ColHdrDateTimeSize.ToString()).ToString());
            historyNode.ColHdrComputerSize =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryColComputerWidth",
                                                           historyNode.ColHdrComputerSize.ToString()).ToString());
            historyNode.ColHdrOperationSize =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryColOperationWidth",
                                                        historyNode.ColHdrOperationSize.ToString()));
            historyNode.ColHdrStepSize = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration",
                    "HistoryColStepWidth", historyNode.ColHdrStepSize.ToString())
                );
            historyNode.ColHdrJobSize = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration",
                    "HistoryColJobWidth", historyNode.ColHdrJobSize.ToString()));
            historyNode.ColHdrEventSize =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryColEventWidth",
                                                           historyNode.ColHdrEventSize.ToString()));
            historyNode.ColHdrDescriptionSize =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryColDescriptionWidth",
                                                           historyNode.ColHdrDescriptionSize.ToString()));
            historyNode.ColHdrApplLogFileSize =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistoryColAppLogFileWidth",
                                                           historyNode.ColHdrApplLogFileSize.ToString()));
            historyNode.SortColumn =
                Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "HistorySortColumn", historyNode.SortColumn.ToString()));
            historyNode.SortAscend =
                Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", 
                    "HistorySort", historyNode.SortAscend.ToString()));

            // History Chart Form
            try
            {
                // Color.FromName gives a color with every component zero for a string that is not
                // a known color name. A stored value it cannot resolve, or a stored Black,
                // therefore makes the check below true, and all chart options are reset instead of
                // the rest being loaded.
                HistoryChartControl.frmChartOptions.btnColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "HistoryChartLineColor", Color.Blue.ToString()));
                if (HistoryChartControl.frmChartOptions.btnColorX.SelectedColor.R == 0 &&
                    HistoryChartControl.frmChartOptions.btnColorX.SelectedColor.G == 0 &&
                    HistoryChartControl.frmChartOptions.btnColorX.SelectedColor.B == 0)
                {
                    // Use the defaults if invalid color information is identified
                    HistoryChartControl.frmChartOptions.ResetOptions();
                }
                else
                {
                    // The back and fill colors are read with ColorTranslator.FromHtml, which
                    // accepts both the #RRGGBB and the named forms that ColorTranslator.ToHtml
                    // writes.
                    HistoryChartControl.frmChartOptions.btnSelectBackColorX.SelectedColor =
                        ColorTranslator.FromHtml(cfmLocal.GetConfigValue("AdminConfiguration",
                                                  "HistoryChartBackColor", Color.GhostWhite.ToString()));
                    HistoryChartControl.frmChartOptions.btnSelectFillColorX.SelectedColor =
                        ColorTranslator.FromHtml(cfmLocal.GetConfigValue("AdminConfiguration",
                                                        "HistoryChartFillColor", Color.CornflowerBlue.ToString()));
                    HistoryChartControl.ChartControl.gbChart.Height =
                        Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration",
                                                   "HistoryChartUpperWidth", HistoryChartControl.DefaultTopSize.ToString()));
                    HistoryChartControl.frmChartOptions.cbSymbols.SelectedIndex =
                        Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration",
                                                   "HistoryChartSymbolIndex", HistoryChartControl.DefaultSymbolIndex.ToString()));
                }
            }
            catch (Exception loadHistEx)
            {
                // Each option group has its own try block, so a bad value is logged and the
                // remaining groups still load.
                MyTrace.WriteLineError("Unexpected error loading History Chart color values from config.  " + loadHistEx.Message);
            }
            // Scheduled Resource View Form
            try
            {
                // Schedule resource colors use the same zero-color test, but only on the job
                // background color. A reset here does not stop the height, check boxes, day count,
                // item limit and time interval below from loading.
                ScheduleView.frmColors.btnOperationColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "SchedResourceAppOperationColor", Color.Aqua.ToString()));
                ScheduleView.frmColors.btnStepColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "SchedResourceAppStepColor", Color.Blue.ToString()));
                ScheduleView.frmColors.btnJobColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "SchedResourceAppJobColor", Color.LimeGreen.ToString()));

                ScheduleView.frmColors.btnBgOperationColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "SchedResourceOperationColor", Color.LightGreen.ToString()));
                ScheduleView.frmColors.btnBgStepColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "SchedResourceStepColor", Color.LightBlue.ToString()));
                ScheduleView.frmColors.btnBgJobColorX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "SchedResourceJobColor", Color.Salmon.ToString()));
                if (ScheduleView.frmColors.btnBgJobColorX.SelectedColor.R == 0 &&
                    ScheduleView.frmColors.btnBgJobColorX.SelectedColor.G == 0 &&
                    ScheduleView.frmColors.btnBgJobColorX.SelectedColor.B == 0)
                {
                    // Use the defaults if invalid color information is identified
                    ScheduleView.frmColors.ResetColors();
                }
                ScheduleView.SchedView.rs.Height =
                    Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "SchedResourceHeight", ScheduleView.DefaultTopSize.ToString()));                ScheduleView.SchedView.chkOperations.MyCheckBox.Checked =
                    Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", "SchedResourceOperationCheck", "true"));
                ScheduleView.SchedView.chkSteps.MyCheckBox.Checked =
                    Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", "SchedResourceStepCheck", "true"));
                ScheduleView.SchedView.chkJobs.MyCheckBox.Checked =
                    Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", "SchedResourceJobCheck", "true"));
                ScheduleView.SchedView.chkShowRecurringTimes.MyCheckBox.Checked =
                    Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration", 
                        "SchedShowRecurring", "false"));
                // Defaults are 7 days shown and at most 10000 items; the interval text defaults to
                // 10 Minutes.
                ScheduleView.SchedView.udDays.MyNumericUpDown.Value = Convert.ToDecimal(cfmLocal.GetConfigValue("AdminConfiguration", 
                        "SchedShowDaysValue", "7"));
                ScheduleView.SchedView.udMaxItems.MyNumericUpDown.Value = Convert.ToDecimal(cfmLocal.GetConfigValue("AdminConfiguration", 
                        "SchedMaxItemsValue", "10000"));
                ScheduleView.SchedView.SetTimeInterval(cfmLocal.GetConfigValue("AdminConfiguration", "SchedResourceTimeIndex", "10 Minutes"));
            }
            catch (Exception loadResEx)
            {
                MyTrace.WriteLineError("Unexpected error loading Schedule Resource color values from config.  " + loadResEx.Message);
            }
            // Diagram View - Color
            try
            {
                // Diagram view colors; the zero test runs only on the depends-link color and, when
                // true, calls ResetColors.
                DiagramViewControl.frmColors.btnBackGroundX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "DVBackgroundColor", Color.RoyalBlue.ToString()));
                DiagramViewControl.frmColors.btnlHilightIconX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "DVHilightIconColor", Color.LimeGreen.ToString()));
                DiagramViewControl.frmColors.btnLinkHilightX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "DVLinkHilightColor", Color.Green.ToString()));
                DiagramViewControl.frmColors.btnErrorLinkX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "DVErrorLinkColor", Color.Red.ToString()));
                DiagramViewControl.frmColors.btnNormalLinkX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "DVNormalLinkColor", Color.LightGoldenrodYellow.ToString()));
                DiagramViewControl.frmColors.btnDependsLinkX.SelectedColor =
                    Color.FromName(cfmLocal.GetConfigValue("AdminConfiguration",
                                                       "DVDependsLinkColor", Color.Navy.ToString()));
                if (DiagramViewControl.frmColors.btnDependsLinkX.SelectedColor.R == 0 &&
                    DiagramViewControl.frmColors.btnDependsLinkX.SelectedColor.G == 0 &&
                    DiagramViewControl.frmColors.btnDependsLinkX.SelectedColor.B == 0)
                {
                    // Use the defaults if invalid color information is identified
                    DiagramViewControl.frmColors.ResetColors();
                }
            }
            catch (Exception loadDvEx)
            {
                MyTrace.WriteLineError("Unexpected error loading Diagram View color values from config.  " + loadDvEx.Message);
            }

            // Server Status Form
            try
            {
                // Remote agent column widths are loaded only when that page's filler already
                // exists. The ping and service check options and the ping timeout, default 2000
                // ms, are always loaded.
                if (statusServerNode != null)
                {
                    statusServerNode.GetHdrPingSize =
                        Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "RAStatusPingTimeColumnWidth", statusServerNode.GetHdrPingSize.ToString()).ToString());
                    statusServerNode.GetHdrComputerNameSize =
                        Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "RAStatusComputerColumnWidth", statusServerNode.GetHdrComputerNameSize.ToString()).ToString());
                    statusServerNode.GetHdrStatusPingSize =
                        Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "RAStatusPingStatusColumnWidth", statusServerNode.GetHdrStatusPingSize.ToString()).ToString());
                    statusServerNode.GetHdrStatusSize =
                        Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration", "RAStatusScmStatusColumnWidth", statusServerNode.GetHdrStatusSize.ToString()).ToString());
                }

                statusServer.mnuCheckService.Checked = Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration",
                                                                                                 "RAStatusCheckScm", "false").ToString());
                statusServer.mnuCheckPing.Checked = Convert.ToBoolean(cfmLocal.GetConfigValue("AdminConfiguration",
                                                                                               "RAStatusCheckPing", "true").ToString());
                statusServer.TimeoutInterval = Convert.ToInt32(cfmLocal.GetConfigValue("AdminConfiguration",
                                                                                                 "RAStatusPingTimeout", "2000").ToString());
            }
            catch (Exception loadRaStatusEx)
            {
                MyTrace.WriteLineError("Unexpected error loading Remote Agent Status from config.  " + loadRaStatusEx.Message);
            }

            // Theme
            try
            {
                // A missing or placeholder theme shows Office Blue text with the Professional
                // System palette; otherwise the stored text picks the palette through GetTheme.
                // The loop then matches the stored name against the drop-down items, and
                // GetTheme(true) applies the list colors for whatever text ended up shown.
                string theme = cfmLocal.GetConfigValue("AdminConfiguration", "UserTheme", "<none>");
                if (theme == null || theme == string.Empty || theme == "<none>")
                {
                    cbThemes.Text = "Office Blue";
                    kryptonManager.GlobalPaletteMode = PaletteModeManager.ProfessionalSystem;
                }
                else
                {
                    cbThemes.Text = theme;
                    // Set the palette
                    kryptonManager.GlobalPaletteMode =
                    (PaletteModeManager)Enum.Parse(typeof(PaletteModeManager), GetTheme(false).ToString());
                }

                for (int i = 0; i < cbThemes.DropDownItems.Count; i++)
                {
                    if (cbThemes.DropDownItems[i].Text == theme)
                    {
                        cbThemes.Text = cbThemes.DropDownItems[i].Text;
                        break;
                    }
                }
                GetTheme(true);
            }
            catch (Exception loadTheme)
            {
                // On any failure, the palette falls back to Professional System.
                kryptonManager.GlobalPaletteMode = PaletteModeManager.ProfessionalSystem;
                MyTrace.WriteLineError("Unexpected error loading theme from config.  " + loadTheme.Message);
            }
        }

        // Save the state
        private void SaveState()
        {
            // Saves window and editor placement to application settings. When the window is
            // maximized or minimized, RestoreBounds supplies its normal-state position and size,
            // so the next start restores a usable normal window.
            if (this.WindowState == FormWindowState.Normal)
            {
                Settings.Default.MainFormLocation = this.Location;
                Settings.Default.MainFormSize = this.Size;
            }
            else
            {
                Settings.Default.MainFormLocation = this.RestoreBounds.Location;
                Settings.Default.MainFormSize = this.RestoreBounds.Size;
            }
            Settings.Default.MainFormState = this.WindowState;
            // The operation editor's state, size, location and build tab are kept in static
            // FrmOperation fields and saved here together with the main window's placement.
            Settings.Default.EditorFormState = FrmOperation.editorWindowState;
            Settings.Default.Size = FrmOperation.editorSize;
            Settings.Default.Location = FrmOperation.editorLocation;
            Settings.Default.BuildTabVisible = FrmOperation.buildTabVisible;
            Settings.Default.BuildTabSize = FrmOperation.buildTabSize;
            Settings.Default.Save();
        }

        // Restore the saved state
        private void RestoreState()
        {
            // A zero size means nothing has been saved yet, so the designer's centered start
            // position is kept.
            if (Settings.Default.MainFormSize == new System.Drawing.Size(0, 0))
                return;

            this.StartPosition = FormStartPosition.Manual;
            this.Location = Settings.Default.MainFormLocation;
            this.Size = Settings.Default.MainFormSize;
            // A window closed while minimized comes back in the normal state.
            this.WindowState = (Settings.Default.MainFormState == FormWindowState.Minimized) ?
                                FormWindowState.Normal : Settings.Default.MainFormState;
            FrmOperation.editorLocation = Settings.Default.Location;
            FrmOperation.editorSize = Settings.Default.Size;
            // An editor dimension under 200 is replaced by 400. A build tab under 10 high becomes
            // 200 high, and one under 10 wide becomes 750 wide.
            if (FrmOperation.editorSize.Width < 200)
                FrmOperation.editorSize.Width = lvMainDefaultHeight;
            if (FrmOperation.editorSize.Height < 200)
                FrmOperation.editorSize.Height = lvMainDefaultHeight;
            FrmOperation.editorWindowState = Settings.Default.EditorFormState;
            FrmOperation.buildTabVisible = Settings.Default.BuildTabVisible;
            FrmOperation.buildTabSize = Settings.Default.BuildTabSize;
            if (FrmOperation.buildTabSize.Height < 10)
                FrmOperation.buildTabSize.Height = 200;
            if (FrmOperation.buildTabSize.Width < 10)
                FrmOperation.buildTabSize.Width = 750;
        }

        /// <summary>
        /// Writes the session settings that LoadSettings and LoadStartupComputer read to the
        /// per-user config file, under the AdminConfiguration section, with explanatory comments.
        /// </summary>
        private void SaveSettings()
		{
            ConfigFileManager cfmLocal = null;
			string applicationPath = System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetEntryAssembly().Location);
			cfmLocal = new ConfigFileManager(applicationPath + Path.DirectorySeparatorChar + 
                System.Security.Principal.WindowsIdentity.GetCurrent().Name.Replace(@"\", "_") + "_Config.xml", false);
            StringCollection comments = new StringCollection();
            comments.Add("This file is maintained by the SbAdmin.exe program.  You should not modify the contents without first obtaining product support.");
            comments.Add("The contents of this file provide session settings for the " + Application.ProductName + " Administrator.");
            cfmLocal.SetConfigComments("AdminConfiguration", comments);
			cfmLocal.SetConfigValue("AdminConfiguration", "ComputerValue", selectedComputer);
			cfmLocal.OutputFilename = applicationPath + Path.DirectorySeparatorChar + System.Security.Principal.WindowsIdentity.GetCurrent().Name.Replace(@"\", "_") + "_Config.xml";
			cfmLocal.SetConfigComments("DatabaseConfiguration", comments);
			cfmLocal.SetConfigSection("AdminConfiguration", "AdminConfiguration");
			// Main Form - Treeview and List View Widths
			cfmLocal.SetConfigValue("AdminConfiguration", "TreeviewWidth", tvMain.Width.ToString());
            // When the diagram view has taken lvMain's place, the list height is 0, so the
            // diagram's height is stored instead.
            if (lvMain.Height != 0)
                cfmLocal.SetConfigValue("AdminConfiguration", "ListviewHeight", lvMain.Height.ToString());
            else
                cfmLocal.SetConfigValue("AdminConfiguration", "ListviewHeight", diagramViewControl.Height.ToString());

            // Main tab control
            cfmLocal.SetConfigValue("AdminConfiguration", "MainTabValue", knMain.SelectedIndex.ToString());

            // Status List Form
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusRefresh", statusNode.RefreshInterval.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusFilter", statusNode.cntlStatus.TxtFilter.Text);
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusFilterOn", statusNode.cntlStatus.FilterOn);
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColComputerWidth", statusNode.ColHdrComputerWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColObjectNameWidth", statusNode.ColHdrObjectNameWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColrTypeWidth", statusNode.ColHdrObjectTypeWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColScheduleTimeWidth", statusNode.ColHdrScheduleTimeWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColStatusTimeWidth",
                                                                                 statusNode.ColHdrStatusTimeWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColStatusWidth", statusNode.ColHdrStatusWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusColStatusDetailWidth", statusNode.ColHdrStatusDetailWidth.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusSortAscend", statusNode.SortAscend.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "StatusSortColumn", statusNode.SortColumn.ToString());

            // History List Form
            if (historyNode.cntlHistory.mnuJobs.Checked == true)
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryObjectType", historyNode.cntlHistory.mnuJobs.Text);
            else if (historyNode.cntlHistory.mnuSteps.Checked == true)
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryObjectType", historyNode.cntlHistory.mnuSteps.Text);
            else if (historyNode.cntlHistory.mnuOperations.Checked == true)
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryObjectType", historyNode.cntlHistory.mnuOperations.Text);
            else
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryObjectType", historyNode.cntlHistory.mnuAuditInfo.Text);
            // The date is stored as a short date string, which Convert.ToDateTime in LoadSettings
            // parses back. The object type above is stored as a menu text: jobs win over steps,
            // steps over operations, and audit info is written when none of those is checked.
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryDate", historyNode.cntlHistory.StartDate.ToShortDateString());
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryNameFilter", historyNode.cntlHistory.TxtFilter.Text);
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryAutoList", historyNode.cntlHistory.AutoList.ToString());
            // Starts with wins over exact, and none is written when neither is checked.
            if (historyNode.cntlHistory.mnuStartWith.Checked == true)
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryDateSelection", historyNode.cntlHistory.mnuStartWith.Text);
            else if (historyNode.cntlHistory.mnuExact.Checked == true)
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryDateSelection", historyNode.cntlHistory.mnuExact.Text);
            else
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryDateSelection", historyNode.cntlHistory.mnuNone.Text);

            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColDateTimeWidth",
                                                                                 historyNode.ColHdrDateTimeSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColComputerWidth",
                                                                                 historyNode.ColHdrComputerSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColOperationWidth",
                                                                                 historyNode.ColHdrOperationSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColStepWidth",
                                                                                 historyNode.ColHdrStepSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColJobWidth",
                                                                                 historyNode.ColHdrJobSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColDescriptionWidth",
                                                                                 historyNode.ColHdrDescriptionSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColEventWidth",
                                                                                 historyNode.ColHdrEventSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistoryColAppLogFileWidth",
                                                                                 historyNode.ColHdrApplLogFileSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistorySortColumn",
                                                                                 historyNode.SortColumn.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "HistorySort",
                                                                                 historyNode.SortAscend.ToString());

            // History Chart Form
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryChartBackColor",
                                            ColorTranslator.ToHtml(HistoryChartControl.frmChartOptions.btnSelectBackColorX.SelectedColor).ToString());
            // Chart, schedule and diagram colors are stored in ColorTranslator.ToHtml form: a
            // color name for known colors and #RRGGBB otherwise.
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryChartFillColor",
                                            ColorTranslator.ToHtml(HistoryChartControl.frmChartOptions.btnSelectFillColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryChartLineColor",
                                           ColorTranslator.ToHtml(HistoryChartControl.frmChartOptions.btnColorX.SelectedColor).ToString());                                     
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryChartUpperWidth",
                                                 HistoryChartControl.ChartControl.gbChart.Height.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "HistoryChartSymbolIndex",
                                                 HistoryChartControl.frmChartOptions.cbSymbols.SelectedIndex.ToString());

            // Schedule Resource View Form
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceOperationColor",
                                        ColorTranslator.ToHtml(ScheduleView.frmColors.btnBgOperationColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceStepColor",
                                        ColorTranslator.ToHtml(ScheduleView.frmColors.btnBgStepColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceJobColor",
                                        ColorTranslator.ToHtml(ScheduleView.frmColors.btnBgJobColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceAppOperationColor",
                                        ColorTranslator.ToHtml(ScheduleView.frmColors.btnOperationColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceAppStepColor",
                                        ColorTranslator.ToHtml(ScheduleView.frmColors.btnStepColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceAppJobColor",
                                        ColorTranslator.ToHtml(ScheduleView.frmColors.btnJobColorX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceHeight",
                                                 ScheduleView.SchedView.rs.Height.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceOperationCheck", 
                ScheduleView.SchedView.chkOperations.MyCheckBox.Checked.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceStepCheck", 
                ScheduleView.SchedView.chkSteps.MyCheckBox.Checked.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceJobCheck", 
                ScheduleView.SchedView.chkJobs.MyCheckBox.Checked.ToString());
            // The schedule interval is stored as the combo box text and handed back to
            // SetTimeInterval on load.
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedResourceTimeIndex",
                ScheduleView.SchedView.cbInterval.Text);
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedShowRecurring",
                ScheduleView.SchedView.chkShowRecurringTimes.MyCheckBox.Checked.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedShowDaysValue",
                ScheduleView.SchedView.udDays.MyNumericUpDown.Value.ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "SchedMaxItemsValue",
                ScheduleView.SchedView.udMaxItems.MyNumericUpDown.Value.ToString());

            // Diagram View
            cfmLocal.SetConfigValue("AdminConfiguration", "DVBackgroundColor",
                                        ColorTranslator.ToHtml(DiagramViewControl.frmColors.btnBackGroundX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "DVHilightIconColor",
                                        ColorTranslator.ToHtml(DiagramViewControl.frmColors.btnlHilightIconX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "DVLinkHilightColor",
                                        ColorTranslator.ToHtml(DiagramViewControl.frmColors.btnLinkHilightX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "DVErrorLinkColor",
                                        ColorTranslator.ToHtml(DiagramViewControl.frmColors.btnErrorLinkX.SelectedColor).ToString());
            cfmLocal.SetConfigValue("AdminConfiguration", "DVNormalLinkColor",
                                        ColorTranslator.ToHtml(DiagramViewControl.frmColors.btnNormalLinkX.SelectedColor).ToString());

            cfmLocal.SetConfigValue("AdminConfiguration", "DVDependsLinkColor",
                                        ColorTranslator.ToHtml(DiagramViewControl.frmColors.btnDependsLinkX.SelectedColor).ToString());

            // Server Status
            if (statusServerNode != null)
            {
                cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusComputerColumnWidth",
                                                                                    statusServerNode.GetHdrComputerNameSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusPingTimeColumnWidth",
                                                                                    statusServerNode.GetHdrPingSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusPingStatusColumnWidth",
                                                                                    statusServerNode.GetHdrStatusPingSize.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusScmStatusColumnWidth",
                                                                                    statusServerNode.GetHdrStatusSize.ToString());
            }

            // Ping, service check and timeout are always written, whether or not the remote agent
            // page was ever opened.
            cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusCheckPing",
                                                                                 statusServer.mnuCheckPing.Checked.ToString());

            cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusCheckScm",
                                                                                statusServer.mnuCheckService.Checked.ToString());
            
            cfmLocal.SetConfigValue("AdminConfiguration", "RAStatusPingTimeout",
                                                                                 statusServer.TimeoutInterval.ToString());

           // FrmMainX and FrmMainY are written only when both coordinates are positive. A
           // maximized window with a non-positive position writes the restore marker instead.
           if (FrmMain.MyFrmMain.Location.X > 0 && FrmMain.MyFrmMain.Location.Y > 0)
            {
                cfmLocal.SetConfigValue("AdminConfiguration", "FrmMainX", FrmMain.MyFrmMain.Location.X.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "FrmMainY", FrmMain.MyFrmMain.Location.Y.ToString());
            }
            else
            {
                if (this.WindowState == FormWindowState.Maximized)
                {
                    cfmLocal.SetConfigValue("AdminConfiguration", "FrmMainX", FrmMain.MaxWindowRestoreValue);
                    cfmLocal.SetConfigValue("AdminConfiguration", "FrmMainY", FrmMain.MaxWindowRestoreValue);
                }
            }
            // The client size is written only when both dimensions are positive.
            if (FrmMain.MyFrmMain.ClientSize.Height > 0 && FrmMain.MyFrmMain.ClientSize.Width > 0)
            {
                cfmLocal.SetConfigValue("AdminConfiguration", "FrmMainHeight", FrmMain.MyFrmMain.ClientSize.Height.ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "FrmMainWidth", FrmMain.MyFrmMain.ClientSize.Width.ToString());
            }

			try
            {
                // Save theme
                Enum.Parse(typeof(PaletteModeManager), GetTheme(false).ToString());
                cfmLocal.SetConfigValue("AdminConfiguration", "UserTheme", cbThemes.Text);
            }
			catch(Exception saveTheme)
            {
                cfmLocal.SetConfigValue("AdminConfiguration", "UserTheme", "<none>");
                MyTrace.WriteLineError("Unexpected error saving theme to config.  " + saveTheme.Message);
			}
            cfmLocal.Save();
        }

        /// <summary>
        /// First startup stage, run from FrmMain_Load. It initializes remoting, settles the server
        /// computer, shares controls through NodeData, shows the home page, loads resources,
        /// records the user and wires list sorting. Any failure is shown with full details and
        /// logged, and startup then goes on with DoStartup.
        /// </summary>
        private void StartupProcessing()
        {
            try
            {
                Remote.Initialize("0");
                // LoadStartupComputer has not run yet, so selectedComputer still holds its initial
                // "local" and EsConnect keeps local; DoStartup then loads the saved computer.
                EsConnect();

                // Setup shared class reference for NodeData class 
                SetNodeData();
                SetBrowser(true);

                // Load Home html
                loadHtmlView();

                Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // GetImage reads from this resource manager, so images are available only after
                // this line.
                myResource = new ResourceManager("AlneNo.SmartBatch.SbAdmin.Properties.Resources", thisExe);

                // The window is maximized, resized 10 pixels smaller each way and set back to
                // normal; RestoreState later replaces this with any saved size.
                this.WindowState = FormWindowState.Maximized;
                this.Size = new Size(this.Width - 10, this.Height - 10);
                this.WindowState = FormWindowState.Normal;

                // The Windows account name is logged and shown in the status bar with a tooltip.
                MyTrace.WriteLineInfo(Application.ProductName + " started for user (" + System.Security.Principal.WindowsIdentity.GetCurrent().Name + ")");
                this.sbUser.Text = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                this.sbUser.ToolTipText = "Windows Account: " + sbUser.Text;

                // Create the background timer.
                activate = new System.Timers.Timer(500);

                // Hook up the Elapsed event for the timer. 
                activate.Elapsed += new System.Timers.ElapsedEventHandler(activate_Elapsed);

                // Start the timer
                activate.Enabled = true;

                // Create List View sorting event handler
                FrmMain.lvSort = new LvSort();
                FrmMain.lvHistorySort = new LvSort();
                FrmMain.lvStatusSort = new LvSort();
                FrmMain.lvProcessSort = new LvSort();
                FrmMain.lvScheduledSort = new LvSort();

                // Each list gets its own sorter instance, so sorting one list does not change
                // another list's sort state.
                lvMain.ColumnClick +=
                    new ColumnClickEventHandler(FrmMain.lvSort.OnListViewColumnClick);
                cntlHistory.LvHistory.ColumnClick +=
                    new ColumnClickEventHandler(FrmMain.lvHistorySort.OnListViewColumnClick);
                lvProcess.ColumnClick +=
                    new ColumnClickEventHandler(FrmMain.lvProcessSort.OnListViewColumnClick);
                lvScheduled.ColumnClick +=
                    new ColumnClickEventHandler(FrmMain.lvScheduledSort.OnListViewColumnClick);
                cntlStatus.LvStatus.ColumnClick +=
                    new ColumnClickEventHandler(FrmMain.lvStatusSort.OnListViewColumnClick);
            }
            catch (Exception ex)
            {
                // The message box shows the full exception text, not the shortened form used
                // elsewhere.
                string myStr = "Unexpected error occurred attempting to start the " + Application.ProductName + " Administrator.";
                MessageBox.Show(myStr + ex.ToString());
                MyTrace.WriteLineErrorEx(myStr, ex);
            }
        }
		/// <summary>
		/// Returns the server computer for display, lower-cased and trimmed; "local", "localhost"
		/// or an empty name become this machine's name. The result is cached until mnuConnect_Click
		/// clears it.
		/// </summary>
		private string GetEsComputer()
		{
            if (computer == null)
            {
                computer = Remote.EsComputer.Trim().ToLower();
                if (computer == "local" || computer == "localhost" || computer.Length == 0)
                    computer = Environment.MachineName;
            }

            return computer;
		}

        // GetRaPort is used as a utility to retrieve the RA port from the configuration setting.
        internal static string GetRaPort()
        {
            // Defaults to 3232 when the RAPort app setting is absent.
            if (raPort == null)
            {
                raPort = Configuration.GetStringAppSetting("RAPort", "3232");
            }

            return raPort;
        }

        /// <summary>
        /// Second startup stage, also used to reconnect: loads the saved computer, asks for a
        /// logon, rebuilds the tree, applies settings and marks the form as loaded.
        /// </summary>
        private void DoStartup()
        {
            LoadStartupComputer();
            FrmLogon frmLogon = new FrmLogon(Remote.EsComputer);
            frmLogon.ShowDialog(this);
            // Cancelling the logon closes the window, both at first start and on reconnect.
            if (frmLogon.DialogResult == DialogResult.Cancel)
            {
                this.Close();
                return;
            }

            // The diagram View Shows on top of the list view.  If it get's
            // switched behind at startup, it causes a problem.
            splitListStatus.BringToFront();
            // Nodes must exist before LoadSettings, which reads the Default group's status and
            // history nodes.
            SetupNodes();

            // Apply saved settings:
            LoadSettings();
            // Only from this point do selection and tab events start filling lists.
            formLoaded = true;
            // GetEsComputer resolves the name here after LoadStartupComputer set it, unless a
            // cached value is still held.
            sbEsComputer.Text = GetEsComputer();
            sbEsComputer.ToolTipText = "Executive Server Computer: " + sbEsComputer.Text;
            // F1 help for the window opens at the status monitoring topic.
            AdminHelp.SetHelp(this, this.hlpAdminHtml, Enum.GetName(typeof(HelpTopics), (int)HelpTopics.MonitorStatus));
        }

		/// <summary>
		/// Startup order matters. StartupProcessing shares controls and initializes remoting before
		/// DoStartup builds nodes that use them, RestoreState then applies the saved window
		/// placement, and the clock starts last.
		/// </summary>
		private void FrmMain_Load(object sender, System.EventArgs e)
        {
            // This is the main startup at first load.
            StartupProcessing();
            DoStartup();
            RestoreState();
            tmrTime.Enabled = true;
        }

        /// <summary>
        /// On closing, the remote connection is released and the session settings and window state
        /// are saved. Errors are only logged, so closing always goes ahead.
        /// </summary>
        private void FrmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            try
            {
                // Releases resources associated with remote connection
                ServerSet.Disconnect();
                // Save session settings.
                SaveSettings();
                SaveState();
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
        }

        /// <summary>
        /// Logs the normal end and flushes the trace so that the last lines reach the log file.
        /// </summary>
        private void FrmMain_Closed(object sender, System.EventArgs e)
		{
            MyTrace.WriteLineInfo(Application.ProductName + " ended normally for user (" + System.Security.Principal.WindowsIdentity.GetCurrent().Name + ")");
            MyTrace.Flush();
		}

        /// <summary>
        /// Reacts to a page change in knMain by filling that page's list for the selected node's
        /// application group.
        /// </summary>
        private void knMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // With no selected node nothing happens. When the root, a security or a role node
                // is selected, the selection moves to the top node's first child before the group
                // is worked out.
                if (tvMain.SelectedNode == null)
                    return;
                    
                // Only allow selection of tree node
                if (tvMain.SelectedNode == null || tvMain.SelectedNode.Tag is Sb32Node ||
                    tvMain.SelectedNode.Tag is SecurityNode || tvMain.SelectedNode.Tag is RoleNode)
                {
                    tvMain.SelectedNode = tvMain.TopNode.FirstNode;
                }

                string appName;
                INode inode;
                // The group comes from the node itself when it is an application group, otherwise
                // from its parent.
                if (tvMain.SelectedNode.Tag is ApplicationNode)
                    inode = (INode)tvMain.SelectedNode.Tag;
                else
                    inode = (INode)tvMain.SelectedNode.Parent.Tag;
                appName = inode.AppName;

                // Each page is handled only after startup; the History Chart reset at the end is
                // the one branch that runs regardless of formLoaded.
                if (formLoaded && knMain.SelectedPage == this.tbStatusX)
                {
                    statusNode.FillList(appName, true);
                    return;
                }
                if (formLoaded && knMain.SelectedPage == tbSchedListX)
                {
                    if (statusScheduleNode == null)
                        statusScheduleNode = new StatusScheduleNode();
                    // The schedule list is filled for the currentAppName field, while the other
                    // pages use the group found above.
                    statusScheduleNode.FillList(currentAppName);
                    return;
                }
                if (formLoaded && knMain.SelectedPage == tbSchedResourceView)
                {
                    cntlSchedView.Init();
                    return;
                }
                if (formLoaded && knMain.SelectedPage == tbProcesses)
                {
                    if (processNode == null)
                        processNode = new ProcessNode(FrmMain.CurrentAppName);
                    processNode.FillList(appName);
                    return;
                }
                if (formLoaded && knMain.SelectedPage == tbRemoteAgent)
                {
                    if (statusServerNode == null)
                        statusServerNode = new StatusServerNode(FrmMain.CurrentAppName, statusServer.lv);
                    statusServerNode.FillList(appName);
                    return;
                }
                if (formLoaded && knMain.SelectedPage == tbHistoryX)
				{
                    // The tree's context menu is cleared. With auto-listing on, the history list
                    // fills itself; otherwise only its list context menu is set up.
                    tvMain.ContextMenuStrip.Items.Clear();
                    if (historyNode == null)
                        historyNode = new HistoryNode(FrmMain.CurrentAppName, this.cntlHistory);
              
                    if (historyNode.cntlHistory.AutoList)
                        historyNode.FillList();
                    else
                        historyNode.AddContextMenuLv();
                }
                if (knMain.SelectedPage == tbHistoryChartX)
                {
                    cntlHistoryChart.Reset();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                MyTrace.WriteErrorEx(ex.Message, ex);
            }
        }

        private void lvMain_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            lvMainNameBeforeEdit = lvMain.SelectedItems[0].Text;
        }

        private void mnuReportView_Click(object sender, System.EventArgs e)
        {
            SetReportView();
        }

        /// <summary>
        /// Current application group, visible across the assembly. Setting a null, blank or
        /// unchanged value does nothing.
        /// </summary>
        public static string CurrentAppName
        {
            get
            {
                return currentAppName;
            }
            set
            {
                if (value == null || value.Trim().Length == 0)
                {
                    return;
                }
                // A new value updates the status bar panel and its tooltip. While the tree is
                // enabled, the panel also flashes three times: each round raises it for 100 ms and
                // sinks it with empty text for 100 ms, so the UI thread is held for about 600 ms.
                if (value != currentAppName)
                {
                    currentAppName = value;
                    FrmMain.MyFrmMain.sbDescription.Text = value;
                    FrmMain.MyFrmMain.sbDescription.ToolTipText = "Application Group: " + value;
                    if (FrmMain.MyFrmMain.tvMain.Enabled)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            FrmMain.MyFrmMain.sbDescription.BorderStyle
                                = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
                            System.Threading.Thread.Sleep(100);
                            FrmMain.MyFrmMain.sbDescription.Text = String.Empty;
                            FrmMain.MyFrmMain.sbDescription.BorderStyle
                                = System.Windows.Forms.StatusBarPanelBorderStyle.Sunken;
                            System.Threading.Thread.Sleep(100);
                            FrmMain.MyFrmMain.sbDescription.Text = value;
                        }
                    }
                }

            }
        }

        public System.Windows.Forms.ToolStripMenuItem ReportView
        {
            get
            {
                return mnuReportView;
            }
        }

        /// <summary>
        /// Shows the parameter picker for a text box. If one is already visible, it is brought
        /// forward and the new request is dropped; the picker is modeless.
        /// </summary>
        internal static void ShowParameter(KryptonTextBox tb, bool replaceAll, string appName, System.Drawing.Point location)
        {
            if (frmLvParams != null && frmLvParams.Visible)
            {
                frmLvParams.Activate();
                return;
            }
            frmLvParams = new FrmLvParams(appName, location, tb, replaceAll);
            frmLvParams.Show();
        }
        internal static void GetParamGroupsCb(KryptonComboBox cb, string appName, string paramGroup)
        {
            cb.Items.Clear();
            cb.Items.Add("<none>");
            cb.Items.Add("<all>");
            IFacade facade = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString());

            // Load the combo list box            
            SortedList sl = facade.Items(appName);
            foreach (DictionaryEntry d in sl)
            {
                ParamGroupData pgd = (ParamGroupData)d.Value;
                cb.Items.Add(pgd.Name);
            }
            if (cb.Items.Count != 0)
            {
                int i = cb.FindStringExact(paramGroup);
                if (i < 0)
                    i = cb.FindStringExact("<none>");
                if (i >= 0)
                    cb.SelectedIndex = i;
            }
            if (cb.SelectedIndex == -1)
                cb.SelectedIndex = 0;
        }
        internal static void GetAlertLists(KryptonComboBox cb, string appName, string alertListFind)
        {
            cb.Items.Clear();
            cb.Items.Add("<none>");
            IFacade facade = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Alerts.ToString());
            if (facade != null && facade.Items(appName).Count != 0)
            {
                // Load the combo list box            
                SortedList sl = facade.Items(appName);
                foreach (DictionaryEntry d in sl)
                {
                    AlertData ad = (AlertData)d.Value;
                    cb.Items.Add(ad.Name);
                }
                if (alertListFind == null || alertListFind.Length == 0)
                {
                    cb.SelectedIndex = 0;
                    return;
                }
            }

            if (alertListFind == null || alertListFind.Trim().Length == 0)
                alertListFind = "<none>";

            int i = cb.FindStringExact(alertListFind);
            if (i >= 0)
                cb.SelectedIndex = i;
        }

        /// <summary>
        /// Runs once: the timer is stopped and disposed before the form is activated, so the
        /// handler does not repeat.
        /// </summary>
        private void activate_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            activate.Enabled = false;
            activate.Dispose();
            activate = null;
            this.Activate();
        }
        /// <summary>
        /// Creates the security node for the current group on the first call and returns the same
        /// node afterwards.
        /// </summary>
        private SecurityNode GetSecurityNode()
        {
            if (securityNode == null)
                securityNode = new SecurityNode(FrmMain.CurrentAppName);

            return securityNode;
        }
        /// <summary>
        /// Returns a placeholder tree node with the text Empty and no Tag; code that casts its Tag
        /// to INode gets null.
        /// </summary>
        internal static TreeNode GetEmptyNode()
        {
            TreeNode tn = new TreeNode();
            tn.Text = "Empty";
            tn.Tag = null;
            return tn;
        }

        /// <summary>
        /// Loads an image from the assembly resources by name; the cast expects the resource to be
        /// an image.
        /// </summary>
        internal System.Drawing.Image GetImage(string name)
        {
            return (System.Drawing.Image)myResource.GetObject(name);
        }

		/// <summary>
		/// Runs before a node expands and lets each node type load its children.
		/// </summary>
		private void tvMain_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // When about to EXPAND the parent the nodes must first force a selection so that
            // the user can see the current contents.
            if (e.Node.Tag is ApplicationNode)
            {
                // Clearing the selection before setting it makes tvMain_AfterSelect run even when
                // the application node was already selected, so its contents get listed.
                tvMain.SelectedNode = null;
                tvMain.SelectedNode = e.Node;
            }

            // Expanding a status or history node leaves the report view for the list and page
            // area.
            if (e.Node.Tag is StatusNode || e.Node.Tag is HistoryNode)
            {
                crViewer.Visible = false;
                mnuReportView.Checked = false;
                if (!diagramViewControl.Visible)
                {
                    lvMain.Visible = true;
                    lvMain.Height = diagramViewControl.Height;
                    diagramViewControl.Height = 0;
                }
                knMain.Visible = true;
                cntlStatus.Visible = true;
            }
			// Expansion is handed to the handler of the node's own type; any other type expands
			// without extra work.
			if (e.Node.Tag is JobNode)
			{
				JobNode jobNode = (JobNode)e.Node.Tag;
				jobNode.JobNode_BeforeExpand(sender, e);
			}
			else if (e.Node.Tag is StepNode)
			{
				StepNode stepNode = (StepNode)e.Node.Tag;
				stepNode.StepNode_BeforeExpand(sender, e);
			}
			else if (e.Node.Tag is StepStepNode)
			{
				StepStepNode stepStepNode = (StepStepNode)e.Node.Tag;
				stepStepNode.StepStepNode_BeforeExpand(sender, e);
			}
			else if (e.Node.Tag is JobJobNode)
			{
				JobJobNode jobJobNode = (JobJobNode)e.Node.Tag;
				jobJobNode.JobJobNode_BeforeExpand(sender, e);
			}
			else if (e.Node.Tag is JobStepNode)
			{
				JobStepNode jobStepNode = (JobStepNode)e.Node.Tag;
				jobStepNode.JobStepNode_BeforeExpand(sender, e);
			}
            else if (e.Node.Tag is SecurityNode)
            {
                SecurityNode secNode = (SecurityNode)e.Node.Tag;
                secNode.SecurityNode_BeforeExpand(sender, e);
            }
            else if (e.Node.Tag is ComputerGroupNode)
            {
                ComputerGroupNode cgNode = (ComputerGroupNode)e.Node.Tag;
                cgNode.ComputerGroupNode_BeforeExpand(sender, e);
            }
            else if (e.Node.Tag is ComputerGroupGroupsNode)
            {
                ComputerGroupGroupsNode cgNode = (ComputerGroupGroupsNode)e.Node.Tag;
                cgNode.ComputerGroupNode_BeforeExpand(sender, e);
            }
        }

        /// <summary>
        /// Selecting list items resets the toolbar, enables Properties and Delete, and lets the
        /// tree node add its own list-related buttons.
        /// </summary>
        private void lvMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (tvMain.SelectedNode.Tag is INode)
            {
                // First turn off those buttons that do not apply to the
                // list view
                TurnOffToolBarButtons();
                // Turn on Properties and Delete 
                tbMain.Items[(int)ToolBarImages.iltbProperties].Enabled = true;
                tbMain.Items[(int)ToolBarImages.iltbDelete].Enabled = true;

                INode inode = ((INode)tvMain.SelectedNode.Tag);
                inode.UpdateToolBarLv(tbMain);
            }
        }

        // Force updates to the list view when the tree view is selected,
        // especially for certain nodes which also update toolbar elements.
        private void tvMain_Click(object sender, System.EventArgs e)
        {
            // A click on the tree returns from the report or diagram view to the list and page
            // area, restoring lvMain's height from the diagram view.
            if (tvMain.SelectedNode == null)
                return;

            crViewer.Visible = false;
            mnuReportView.Checked = false;
            knMain.Visible = true;
            cntlStatus.Visible = true;
            if (diagramViewControl.Visible)
            {
                lvMain.Height = diagramViewControl.Height;
                diagramViewControl.Height = 0;
                diagramViewControl.Visible = false;
            }
            lvMain.Visible = true;

            // Status, history and application nodes turn Refresh and New off; any other node turns
            // them on.
            INode inode = ((INode)tvMain.SelectedNode.Tag);
            if (tvMain.SelectedNode.Tag is StatusNode ||
                tvMain.SelectedNode.Tag is HistoryNode ||
                tvMain.SelectedNode.Tag is ApplicationNode)
            {
                this.SetBrowser(false);
                tbMain.Items[(int)ToolBarImages.iltbRefresh].Enabled = false;
                tbMain.Items[(int)ToolBarImages.iltbNew].Enabled = false;
                
                // List View IS being used
                if (tvMain.SelectedNode.Tag is StatusNode)
                {
                    StatusNode statusNode = (StatusNode)tvMain.SelectedNode.Tag;

                    // The status timers of all groups are stopped before the clicked status node
                    // refills its list for the current group.
                    foreach (DictionaryEntry dir in appGroupNodes)
                    {
                        NodeReference nodeRef = (NodeReference)dir.Value;
                        nodeRef.statusNode.statusTimer.Enabled = false;
                    }
                    statusNode.FillList(FrmMain.CurrentAppName, true);
                }
				else if (tvMain.SelectedNode.Tag is ApplicationNode)
				{
					INode inode2 = (INode)tvMain.SelectedNode.Tag;
					ApplicationNode an = (ApplicationNode)tvMain.SelectedNode.Tag;
					an.ListItem(inode2.AppName);
				}
            }
            else
            {
                tbMain.Items[(int)ToolBarImages.iltbRefresh].Enabled = true;
                tbMain.Items[(int)ToolBarImages.iltbNew].Enabled = true;
            }
        }

        /// <summary>
        /// Enables Properties when a list item is selected or the selected tree node's Tag is an
        /// INode.
        /// </summary>
        private void mnuActivities_Select(object sender, System.EventArgs e)
        {
            // List view has action item
            if (lvMain.SelectedItems.Count > 0)
            {
                mnuProperties.Enabled = true;
            }
            else if (tvMain.SelectedNode.Tag is INode)
            {
                mnuProperties.Enabled = true;
            }
            else
            {
                mnuProperties.Enabled = false;
            }
        }

        private void lvStatusContextMenu_Popup(object sender, System.EventArgs e)
        {
        }

        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the editor that matches the selected tree node for the double-clicked list item,
        /// after saving the list's scroll position. It needs a selected item, since that item's
        /// text names the object; the parameter editor is the one form opened without it.
        /// </summary>
        private void lvMain_DoubleClick(object sender, System.EventArgs e)
        {
            BaseNode.SaveScrollPosition(lvMain);

			if (tvMain.SelectedNode.Tag is OperationNode)
            {
				FrmOperation frmOperation = new FrmOperation(tvMain, lvMain, lvMain.SelectedItems[0].Text, 
					(OperationNode)tvMain.SelectedNode.Tag);
				frmOperation.ShowDialog(this);
			}
			else if (tvMain.SelectedNode.Tag is StepNode)
			{
				FrmStep frmStep = new FrmStep(lvMain.SelectedItems[0].Text, 
					(StepNode)tvMain.SelectedNode.Tag);
				frmStep.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is JobNode)
			{
				FrmJob frmJob = new FrmJob(lvMain.SelectedItems[0].Text, 
					(JobNode)tvMain.SelectedNode.Tag);
				frmJob.ShowDialog(this);
			}
			else if (tvMain.SelectedNode.Tag is AlertNode)
			{
				FrmAlertList frmAlertList = new FrmAlertList(tvMain, lvMain, lvMain.SelectedItems[0].Text, 
					(AlertNode)tvMain.SelectedNode.Tag);
				frmAlertList.ShowDialog(this);
			}
            else if (tvMain.SelectedNode.Tag is DependencyNode)
            {
                FrmDependency frmDependency = new FrmDependency(tvMain, lvMain, lvMain.SelectedItems[0].Text, 
					(DependencyNode)tvMain.SelectedNode.Tag);
				frmDependency.ShowDialog(this);
			}
			else if (tvMain.SelectedNode.Tag is ScheduleNode)
			{
				FrmSchedule frmSchedule = new FrmSchedule(tvMain, lvMain, lvMain.SelectedItems[0].Text, 
					(ScheduleNode)tvMain.SelectedNode.Tag);
				frmSchedule.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is ParameterNode)
            {
                FrmParameters frmParameters = new FrmParameters(tvMain, lvMain,
                        (ParameterNode)tvMain.SelectedNode.Tag, false);
                frmParameters.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is ParameterGroupNode)
            {
                FrmParamGroups frmParameters = new FrmParamGroups(tvMain, lvMain, lvMain.SelectedItems[0].Text,
                        (ParameterGroupNode)tvMain.SelectedNode.Tag);
                frmParameters.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is OperatorNode)
            {
                FrmManageOperators frmOperators = new FrmManageOperators(tvMain, lvMain, lvMain.SelectedItems[0].Text,
                        (OperatorNode)tvMain.SelectedNode.Tag);
                frmOperators.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is StepOperationNode)
            {
                FrmOperation frmOperation = new FrmOperation(tvMain, lvMain, lvMain.SelectedItems[0].Text,
                    (StepOperationNode)tvMain.SelectedNode.Tag);
                frmOperation.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is JobStepNode)
            {
                FrmStep frmStep = new FrmStep(lvMain.SelectedItems[0].Text,
                    (JobStepNode)tvMain.SelectedNode.Tag);
                frmStep.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is StepStepNode)
            {
                FrmStep frmStep = new FrmStep(lvMain.SelectedItems[0].Text,
                    (StepStepNode)tvMain.SelectedNode.Tag);
                frmStep.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is JobJobNode)
            {
                FrmJob frmJob = new FrmJob(lvMain.SelectedItems[0].Text,
                    (JobJobNode)tvMain.SelectedNode.Tag);
                frmJob.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is ComputerGroupNode)
            {
                FrmComputerGroups frmCompGrps = new FrmComputerGroups(lvMain.SelectedItems[0].Text,
                    (ComputerGroupNode)tvMain.SelectedNode.Tag);
                frmCompGrps.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is ComputerGroupGroupsNode)
            {
                FrmComputerGroups frmCompGrps = new FrmComputerGroups(lvMain.SelectedItems[0].Text,
                    (ComputerGroupGroupsNode)tvMain.SelectedNode.Tag);
                frmCompGrps.ShowDialog(this);
            }
            else if (tvMain.SelectedNode.Tag is RoleNode)
            {
                FrmSecurity frmComputerGroups = new FrmSecurity(lvMain.SelectedItems[0].Text,
                    (RoleNode)tvMain.SelectedNode.Tag);
                frmComputerGroups.ShowDialog(this);
            }
        }

        private void mnuAbout_Click(object sender, System.EventArgs e)
        {
            FrmAbout frmAbout = new FrmAbout();
            frmAbout.ShowDialog(this);
        }

        /// <summary>
        /// Opens the address from the CompanyHomePage app setting through the shell; failures are
        /// only logged.
        /// </summary>
        private void mnuFENVEZAWeb_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Configuration.GetStringAppSetting("CompanyHomePage", "http://www.northbeam.example"));
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx("Unabled to display home page.", ex);
            }
        }

        private void mnuTutorial_Click(object sender, System.EventArgs e)
        {
            AdminHelp.MyHelp(this, HelpTypes.Topic, Enum.GetName(typeof(HelpTopics), (int)HelpTopics.AdministratorTutorial));
        }

        private void mnuHelpIndex_Click(object sender, System.EventArgs e)
        {
            AdminHelp.MyHelp(this, HelpTypes.Index, "");
        }

		private void mnuConnect_Click(object sender, System.EventArgs e)
		{
            computer = null;
			DoStartup();
		}

        /// <summary>
        /// Starts the DbMigration.exe database management program from the executable's folder as a
        /// separate process; a failure is reported with the path that was tried.
        /// </summary>
        private void mnuDbMgmt_Click(object sender, System.EventArgs e)
        {
            // Start our Database Management
            string path = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

            try
            {
                path = Path.Combine(path, "DbMigration.exe");
                ProcessStartInfo psi = new ProcessStartInfo(path);

                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred attempting to start the Database Management program:" +
                    Environment.NewLine + path + "." +
                    Environment.NewLine + ex.Message.ToString(),
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Remoting proxy for the server settings object at Remote.Url("ServerSettings"), created
        /// on first read. Activator.GetObject builds the proxy without contacting the server, so
        /// connection errors show up on the first call made through it.
        /// </summary>
        internal static IServerSettings ServerSet
        {
            get
            {
                if (server == null)
                {
                    server = (IServerSettings)Activator.GetObject(
                        typeof(IServerSettings), 
                        Remote.Url("ServerSettings"));
                }
                return server;
            }
            set
            {
                server = value;
            }
        }
        /// <summary>
        /// Reads the current service data through the ServerSet proxy.
        /// </summary>
        internal static ServerData GetServiceData()
        {
            return ServerSet.Item();
        }

        internal static KryptonNavigator MyTabMain
        {
            get
            {
                return myTabMain;
            }
        }
        /// <summary>
        /// Starts the registration program, named by the RegisterProgram setting or register.exe
        /// beside the executable. It passes the product name up to its first space, so "Alpha Beta"
        /// passes "Alpha".
        /// </summary>
        private void mnuRegister_Click(object sender, EventArgs e)
        {
            try
            {
                string prodName = String.Empty;
                if (Application.ProductName.IndexOf(" ") > 0)
                    prodName = Application.ProductName.Substring(0, Application.ProductName.IndexOf(" "));
                else
                    prodName = Application.ProductName;
                string thisPath = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(@"\"));
                thisPath = Path.Combine(thisPath, "register.exe");
                System.Diagnostics.Process.Start(Configuration.GetStringAppSetting("RegisterProgram", thisPath), prodName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to start Registration program: " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The status bar's sizing grip is hidden while the window is maximized and shown
        /// otherwise.
        /// </summary>
        private void FrmMain_Resize(object sender, EventArgs e)
        {
            sbMain.SizingGrip = (this.WindowState == FormWindowState.Maximized) ? false : true;
        }

        /// <summary>
        /// Shared message box window, created on first read.
        /// </summary>
        internal static FrmMsgBox MsgBox
        {
            get
            {
                if (msgBox != null)
                    return msgBox;
                msgBox = new FrmMsgBox();
                return msgBox;
            }
            set
            {
                msgBox = value;
            }
        }
        /// <summary>
        /// Enables or disables OK and Apply together. When both are off, the Cancel button reads
        /// Done; otherwise it reads Cancel.
        /// </summary>
        internal static void EnableOkApply(KryptonButton btnOk, KryptonButton btnApply
            ,KryptonButton btnCancel, bool enabled)
        {
            btnOk.Enabled = enabled;
            btnApply.Enabled = enabled;
            if (!btnOk.Enabled && !btnApply.Enabled)
                btnCancel.Text = "Done";
            else
                btnCancel.Text = "Cancel";
        }

        /// <summary>
        /// Describes when a schedule starts. With timeOnly it is the plain short time; otherwise it
        /// is a phrase per recurrence option, and run-once and unknown options give an empty
        /// string. RunBetweenTimes at 08:00 gives "recurring times starting at: 8:00 AM" in an
        /// English culture.
        /// </summary>
        internal static string LowestTime(ScheduleRecurringOptions runBetween, DateTime startTime, bool timeOnly)
        {
            if (timeOnly)
                return startTime.ToShortTimeString();

            switch (runBetween)
            {
                case ScheduleRecurringOptions.RunOnce:
                    return String.Empty;
                case ScheduleRecurringOptions.RunAllTime:
                    return "run all day starting at: " + startTime.ToShortTimeString();
                case ScheduleRecurringOptions.RunSpecificTimes:
                    return "multiple times starting at: " + startTime.ToShortTimeString();
                case ScheduleRecurringOptions.RunBetweenTimes:
                    return "recurring times starting at: " + startTime.ToShortTimeString();
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// Returns the first specific time whose DayOfWeek equals today. Without one, it returns
        /// today's date at the schedule's start hour and minute with zero seconds, so a 14:30 start
        /// gives today at 14:30:00.
        /// </summary>
        internal static DateTime LowestTimeDt(ScheduleData sd, int today)
        {
            if (sd.SpecificTimes != null && sd.SpecificTimes.Count > 0)
            {
                foreach (DictionaryEntry d in sd.SpecificTimes)
                {
                    SpecificTimeData st = (SpecificTimeData)d.Value;
                    if (st.DayOfWeek == today)   // same day
                    {
                        return st.SpecificTime;
                    }
                }
            }

            // Hah, probably won't happen because the trigger calculation in the 
            // server hads the same condition and sets a trigger to a run all day.
            DateTime dt = DateTime.Now;
            return new DateTime(dt.Year, DateTime.Now.Month, DateTime.Now.Day, sd.StartTime.Hour, sd.StartTime.Minute, 0, 0);
        }
        /// <summary>
        /// Overload that sets OK and Apply independently and leaves Cancel alone.
        /// </summary>
        internal static void EnableOkApply(KryptonButton btnOk, KryptonButton btnApply,
            bool ok, bool apply)
        {
            btnOk.Enabled = ok;
            btnApply.Enabled = apply;
        }

        /// <summary>
        /// Before closing, the column widths of the open Status, History or Remote Agent page are
        /// saved.
        /// </summary>
        private void tbExit_Click(object sender, System.EventArgs e)
        {
            if (knMain.SelectedIndex == (int)StatusPages.Status)
                this.statusNode.cntlStatus.SaveColumnWidths();
            else if (knMain.SelectedIndex == (int)StatusPages.History)
                this.historyNode.cntlHistory.SaveColumnWidths();
            else if (knMain.SelectedPage == this.tbRemoteAgent)
                this.statusServer.SaveColumnWidths();
            Close();
        }

        private void tbTreeViewHide_Click(object sender, EventArgs e)
        {
            tvMain.Visible = !tvMain.Visible;
            mnuTreeview.Checked = !mnuTreeview.Checked;
        }

        private void tbReportView_Click(object sender, EventArgs e)
        {
            SetReportView();
        }
        /// <summary>
        /// Returns the selected tree node's Tag as an INode, so a node must be selected.
        /// </summary>
        private INode GetNode()
        {
            NodeData nodeData = NodeData.GetNodeDataInstance();
            return (INode)tvMain.SelectedNode.Tag;
        }
        /// <summary>
        /// The toolbar's Properties and Delete act only with a list item selected; New always opens
        /// the node's form for a new item.
        /// </summary>
        private void tbProperties_Click(object sender, EventArgs e)
        {
            if (lvMain.SelectedItems.Count > 0)
                GetNode().ShowForm(false);
        }

        private void tbNew_Click(object sender, EventArgs e)
        {
            GetNode().ShowForm(true);
        }

        private void tbDelete_Click(object sender, EventArgs e)
        {
            if (lvMain.SelectedItems.Count > 0)
                GetNode().DeleteListNode();
        }

        /// <summary>
        /// Refresh reloads the tree below the selected node when its Tag is an INode.
        /// </summary>
        private void tbRefresh_Click(object sender, EventArgs e)
        {
            if (tvMain.SelectedNode.Tag is INode)
                GetNode().RefreshTv();
        }
        /// <summary>
        /// Shared by the object toolbar buttons. It edits the selected list item, or opens a new
        /// one when none is selected, always through the selected tree node, whichever button was
        /// pressed.
        /// </summary>
        private void ShowNode()
        {
            if (lvMain.SelectedItems.Count > 0)
                GetNode().ShowForm(false);
            else
                GetNode().ShowForm(true);
        }
        private void tbOperations_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbSteps_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbJobs_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbComputerGroups_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbDependencies_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbSchedules_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbParameters_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbParamGroups_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        /// <summary>
        /// The Status and History buttons use the same routines as their menu items.
        /// </summary>
        private void tbStatus_Click(object sender, EventArgs e)
        {
            ShowStatus();
        }

        private void tbHistory_Click(object sender, EventArgs e)
        {
            ShowHistory();
        }

        private void tbOperators_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void tbSecurity_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        /// <summary>
        /// The toolbar's runbook button opens the same dialog as the menu item.
        /// </summary>
        private void tbRunbook_Click(object sender, EventArgs e)
        {
            FrmRunbook frmRunbook = new FrmRunbook(FrmMain.CurrentAppName, tvMain, lvMain);
            frmRunbook.ShowDialog();
        }

        private void tbHelp_Click(object sender, EventArgs e)
        {
            AdminHelp.MyHelp(this, HelpTypes.Topic, Enum.GetName(typeof(HelpTopics), (int)HelpTopics.MonitorStatus)); 
        }

        private void tbNotifySetup_Click(object sender, EventArgs e)
        {
            FrmNotifySetup frmNotifySetup = new FrmNotifySetup(FrmMain.CurrentAppName);
            frmNotifySetup.ShowDialog(this);
        }

        private void tbAlertLists_Click(object sender, EventArgs e)
        {
            ShowNode();
        }

        private void cbThemes_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            cbThemes.Text = e.ClickedItem.Text;

            if (cbThemes.Text != "<none>")
            {
                // Set the palette
                kryptonManager.GlobalPaletteMode = (PaletteModeManager)Enum.Parse(typeof(PaletteModeManager),
                                                                                  GetTheme(true).ToString());
            }
            else
                kryptonManager.GlobalPaletteMode = PaletteModeManager.ProfessionalSystem;
        }

        /// <summary>
        /// Also saves the session settings when the form closes; errors are logged and closing
        /// continues.
        /// </summary>
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                SaveSettings();
            }
            catch (Exception ex)
            {
                MyTrace.WriteErrorEx(ex.Message, ex);
            }
        }

	}
}
