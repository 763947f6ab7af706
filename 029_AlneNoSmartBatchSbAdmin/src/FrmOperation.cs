/*
 * Edits one operation in a tabbed window. The private constructor builds the General, Exit Codes,
 * Logging, Notification and Run pages, restores the saved layout and then calls Open. ShowItem
 * fills the controls from the OperationData item, and CollectItem copies them back into that same
 * object. The three per-event arrays (start, success, failure) use the same index 0 to 2 in both
 * methods, and the log and notify checkboxes pack into bit masks by that index. The static fields
 * carry the window and build-pane layout from one closed editor to the next editor opened in the
 * same process.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// An operation's properties: its command line (parameters insert into it; Build shows it
    /// with its parameter group applied), computer group, parameter group, schedule, exit code
    /// and keyword rules, logging, notification (alert lists, attachments, messages) and how it
    /// runs (priority, user, environment, run-time thresholds). The window's state, size and place
    /// and the build pane are kept for the next operation (and saved by FrmMain).
    /// </summary>
    public class FrmOperation : FrmObject
    {
        /// <summary>
        /// Shared by every FrmOperation: the constructor applies them and FormClosing overwrites
        /// them, so the last editor closed sets the layout of the next one opened.
        /// </summary>
        internal static FormWindowState editorWindowState = FormWindowState.Normal;
        internal static Size editorSize = new Size(600, 520);
        /// <summary>
        /// Point.Empty means no place has been saved yet, so the constructor keeps the default
        /// start position instead of forcing a location.
        /// </summary>
        internal static Point editorLocation = Point.Empty;
        /// <summary>
        /// When true, the constructor calls ShowBuild(true), which also runs the server-side
        /// expansion of the command line as soon as the editor opens.
        /// </summary>
        internal static bool buildTabVisible = false;
        /// <summary>
        /// Only the height is applied back, because the pane is docked to the bottom and its width
        /// follows the form.
        /// </summary>
        internal static Size buildTabSize = new Size(750, 200);

        internal KryptonTextBox txtOperation = new KryptonTextBox();
        internal KryptonTextBox txtWorkingDir = new KryptonTextBox();
        internal KryptonComboBox cbComputerGroup;
        /// <summary>
        /// Starts empty; ShowItem hands it to FrmMain.GetParamGroupsCb together with the stored
        /// group name.
        /// </summary>
        internal KryptonComboBox cbParamGroup = Combo(false, new string[0]);
        internal KryptonComboBox cbSchedule;
        internal CheckBox chkEnabled = Check();
        internal CheckBox chkRunOnce = Check();
        internal KryptonTextBox txtExitCode = new KryptonTextBox();
        /// <summary>
        /// The items are the enum's names, so CollectItem can turn the chosen text back into the
        /// value with Enum.Parse. Text that is not a name makes Parse throw.
        /// </summary>
        internal KryptonComboBox cbExitCondition = Combo(false, Enum.GetNames(typeof(ExitCondition)));
        internal NumericUpDown numExitCount = Number(int.MaxValue);
        internal KryptonTextBox txtKeyword = new KryptonTextBox();
        internal KryptonComboBox cbKeywordCondition = Combo(false, Enum.GetNames(typeof(ExitCondition)));
        internal NumericUpDown numKeywordCount = Number(int.MaxValue);
        internal CheckBox chkMatchCase = Check();
        internal KryptonComboBox cbOnExit = Combo(false, Enum.GetNames(typeof(OnExit)));
        internal NumericUpDown numRetries = Number(int.MaxValue);
        internal NumericUpDown numDelay = Number(int.MaxValue);
        /// <summary>
        /// Index 0 stands for no error action. CollectItem saves an empty type and name unless a
        /// later entry is selected.
        /// </summary>
        internal KryptonComboBox cbErrorType = Combo(false, new string[] { "<none>", "Operation", "Step", "Job" });
        internal KryptonTextBox txtErrorName = new KryptonTextBox();
        /// <summary>
        /// The three alert combos start empty. ShowItem passes each one to FrmMain.GetAlertLists
        /// with the alert name stored for that event.
        /// </summary>
        internal KryptonComboBox cbAlertStart = Combo(false, new string[0]);
        internal KryptonComboBox cbAlertSuccess = Combo(false, new string[0]);
        internal KryptonComboBox cbAlertFailure = Combo(false, new string[0]);
        internal CheckBox chkSpecificComputer = Check();
        /// <summary>
        /// Filled with the ProcessPriorityClass names, and CollectItem parses the chosen name back
        /// into that enum.
        /// </summary>
        internal KryptonComboBox cbPriority = Combo(false, Enum.GetNames(typeof(ProcessPriorityClass)));
        // On start, success and failure: the flags 1, 2 and 4 of LogOption and NotifyOption.
        internal CheckBox[] chkLogOn = { Check(), Check(), Check() };
        internal CheckBox[] chkNotifyOn = { Check(), Check(), Check() };
        /// <summary>
        /// As with chkLogOn, index 0 is start, 1 is success and 2 is failure, matching the order of
        /// the events array in the constructor.
        /// </summary>
        internal CheckBox[] chkAttachLog = { Check(), Check(), Check() };
        internal KryptonTextBox[] txtAttachFile = { new KryptonTextBox(), new KryptonTextBox(), new KryptonTextBox() };
        internal KryptonTextBox[] txtMessage = { new KryptonTextBox(), new KryptonTextBox(), new KryptonTextBox() };
        // The Windows event log, the SmartBatch log (History) and the custom log: LogLocation 1, 2 and 4.
        internal CheckBox[] chkLogTo = { Check(), Check(), Check() };
        internal KryptonTextBox txtOutputLog = new KryptonTextBox();
        internal KryptonTextBox txtAppFile = new KryptonTextBox();
        internal NumericUpDown numLessThan = Number(int.MaxValue);
        internal KryptonComboBox cbLessThanUnit = Combo(false, Enum.GetNames(typeof(OperationRunTimeUnit)));
        internal NumericUpDown numMoreThan = Number(int.MaxValue);
        internal KryptonComboBox cbMoreThanUnit = Combo(false, Enum.GetNames(typeof(OperationRunTimeUnit)));
        internal CheckBox chkTerminate = Check();
        internal KryptonTextBox txtUserId = new KryptonTextBox();
        internal KryptonTextBox txtPassword = new KryptonTextBox();
        internal KryptonTextBox txtConfirmPassword = new KryptonTextBox();
        internal CheckBox chkInteract = Check();
        internal KryptonTextBox txtEnv = new KryptonTextBox();
        /// <summary>
        /// A read-only view inside pnlBuild. ShowBuild writes the command line into it after the
        /// parameter group has been applied.
        /// </summary>
        internal SyntaxEditor edBuild = new SyntaxEditor();
        private KryptonPanel pnlBuild = new KryptonPanel();

        /// <summary>
        /// The cast to INode is needed because a bare null would fit both two-argument
        /// constructors.
        /// </summary>
        public FrmOperation()
            : this(null, (INode)null)
        {
        }

        public FrmOperation(OperationData operationData, ImageList il)
            : this(operationData.Name, (INode)null)
        {
        }

        /// <summary>
        /// The two node overloads differ only in the node type; both reach the base form as INode.
        /// </summary>
        public FrmOperation(TreeView tv, ListView lv, string name, OperationNode node)
            : this(name, node)
        {
        }

        public FrmOperation(TreeView tv, ListView lv, string name, StepOperationNode node)
            : this(name, node)
        {
        }

        /// <summary>
        /// Every page and control is added before Open, and the saved layout is applied before the
        /// build pane is reopened.
        /// </summary>
        private FrmOperation(string name, INode node)
            : base("Operation", FacadeUrl.Operations, name, node)
        {
            // Both lists come from the server when the editor is built, so a group or schedule
            // added later appears only in a new editor.
            cbComputerGroup = Combo(false, Names(FacadeUrl.ComputerGroups, "<none>"));
            cbSchedule = Combo(false, Names(FacadeUrl.Schedules, "<none>"));
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Controls.Add(Button("Parameters", delegate
            {
                // The parameter picker opens just below the command line box, at its bottom-left
                // corner converted to screen coordinates, and works on txtOperation.
                FrmMain.ShowParameter(txtOperation, false, appName, txtOperation.PointToScreen(new Point(0, txtOperation.Height)));
            }));
            // Toggles the pane. Showing it also recomputes the expansion from the current command
            // line and parameter group, so edits are picked up each time it is opened.
            buttons.Controls.Add(Button("Build", delegate { ShowBuild(!pnlBuild.Visible); }));

            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Command Line:", txtOperation);
            Add(page, String.Empty, buttons);
            Add(page, "Working Directory:", txtWorkingDir);
            Add(page, "Computer Group:", cbComputerGroup);
            Add(page, "Specific Computer:", chkSpecificComputer);
            Add(page, "Parameter Group:", cbParamGroup);
            Add(page, "Schedule:", cbSchedule);
            Add(page, "Enabled:", chkEnabled);
            Add(page, "Run Once:", chkRunOnce);

            page = AddPage("Exit Codes");
            Add(page, "Exit Code Expression:", txtExitCode);
            Add(page, "Success When Matches Are:", cbExitCondition);
            Add(page, "Exit Code Matches:", numExitCount);
            Add(page, "Keyword Expression:", txtKeyword);
            Add(page, "Success When Matches Are:", cbKeywordCondition);
            Add(page, "Keyword Matches:", numKeywordCount);
            Add(page, "Match Case:", chkMatchCase);
            Add(page, "On Exit:", cbOnExit);
            Add(page, "Retries:", numRetries);
            Add(page, "Delay (minutes):", numDelay);
            Add(page, "On Error Run Type:", cbErrorType);
            Add(page, "On Error Run Name:", txtErrorName);

            string[] events = { "Start", "Success", "Failure" };
            page = AddPage("Logging");
            // Index i ties chkLogOn[i] to events[i]. ShowItem and CollectItem use the same index
            // as the bit 1 << i.
            for (int i = 0; i < events.Length; i++)
                Add(page, "Log on " + events[i] + ":", chkLogOn[i]);
            Add(page, "Log to Event Log:", chkLogTo[0]);
            Add(page, "Log to History:", chkLogTo[1]);
            Add(page, "Log to Custom Log:", chkLogTo[2]);
            Add(page, "Output Log File:", txtOutputLog);
            Add(page, "Application File:", txtAppFile);

            page = AddPage("Notification");
            // Gathered into an array so the loop can add the five rows for each event together, in
            // start, success, failure order.
            KryptonComboBox[] alerts = { cbAlertStart, cbAlertSuccess, cbAlertFailure };
            for (int i = 0; i < events.Length; i++)
            {
                Add(page, "Notify on " + events[i] + ":", chkNotifyOn[i]);
                Add(page, "Alert List on " + events[i] + ":", alerts[i]);
                Add(page, "Attach Log File on " + events[i] + ":", chkAttachLog[i]);
                Add(page, "Attach File on " + events[i] + ":", txtAttachFile[i]);
                Add(page, "Message on " + events[i] + ":", txtMessage[i]);
            }

            page = AddPage("Run");
            Add(page, "Priority:", cbPriority);
            Add(page, "Run as User:", txtUserId);
            // Both boxes are masked. ShowItem fills them with the same decrypted text, so they
            // match until the user edits one.
            txtPassword.PasswordChar = txtConfirmPassword.PasswordChar = '*';
            Add(page, "Password:", txtPassword);
            Add(page, "Confirm Password:", txtConfirmPassword);
            Add(page, "Interact with Desktop:", chkInteract);
            Add(page, "Environment:", txtEnv);
            Add(page, "Fails When Run Less Than:", numLessThan);
            Add(page, "Less Than Unit:", cbLessThanUnit);
            Add(page, "Fails When Run More Than:", numMoreThan);
            Add(page, "More Than Unit:", cbMoreThanUnit);
            Add(page, "Terminate After More Than:", chkTerminate);

            edBuild.ReadOnly = true;
            edBuild.Dock = DockStyle.Fill;
            pnlBuild.Controls.Add(edBuild);
            pnlBuild.Dock = DockStyle.Bottom;
            pnlBuild.Height = buildTabSize.Height;
            pnlBuild.Visible = false;
            Controls.Add(pnlBuild);
            // WinForms docks controls in reverse z-order. Moving the pane to index 1 decides how
            // it shares the bottom edge with the other docked controls.
            Controls.SetChildIndex(pnlBuild, 1);

            MinimumSize = new Size(560, 470);
            Size = editorSize;
            // A Location set without StartPosition.Manual would be overridden by the default start
            // position, so both are set together and only once a place has been saved.
            if (editorLocation != Point.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                Location = editorLocation;
            }
            // The state is applied after Size, so a form that opens maximized still restores to
            // the saved normal size.
            WindowState = editorWindowState;
            FormClosing += new FormClosingEventHandler(FrmOperation_FormClosing);
            // ShowBuild runs after Open, so it reads whatever Open put into txtOperation and
            // cbParamGroup.
            Open();
            if (buildTabVisible)
                ShowBuild(true);
        }

        /// <summary>
        /// A null item becomes a new OperationData, so CollectItem's cast finds an object to fill
        /// once ShowItem has run.
        /// </summary>
        protected override void ShowItem()
        {
            if (item == null)
                item = new OperationData();
            OperationData d = (OperationData)item;
            txtDescription.Text = d.Description;
            txtOperation.Text = d.OperationText;
            txtWorkingDir.Text = d.WorkingDir;
            Select(cbComputerGroup, d.ComputerGroup);
            FrmMain.GetParamGroupsCb(cbParamGroup, appName, d.ParamList);
            Select(cbSchedule, d.SchedName);
            chkEnabled.Checked = d.Enabled;
            chkRunOnce.Checked = d.RunOnce;
            txtExitCode.Text = d.ExitCodeExpression;
            Select(cbExitCondition, d.ExitCodeCondition);
            numExitCount.Value = d.ExitCodeMatchCount;
            txtKeyword.Text = d.KeywordExpression;
            Select(cbKeywordCondition, d.KeywordCondition);
            numKeywordCount.Value = d.KeywordMatchCount;
            chkMatchCase.Checked = d.KeywordMatchCase;
            Select(cbOnExit, d.OnExitAction);
            numRetries.Value = d.Retries;
            numDelay.Value = d.DelayTime;
            Select(cbErrorType, d.OnErrorObjectType);
            txtErrorName.Text = d.OnErrorObjectName;
            FrmMain.GetAlertLists(cbAlertStart, appName, d.AlertNameStart);
            FrmMain.GetAlertLists(cbAlertSuccess, appName, d.AlertNameSuccess);
            FrmMain.GetAlertLists(cbAlertFailure, appName, d.AlertNameFailure);
            chkSpecificComputer.Checked = d.SpecificComputer;
            Select(cbPriority, d.Priority);
            bool[] attachLog = { d.AttachLogFileStart, d.AttachLogFileSuccess, d.AttachLogFileFailure };
            string[] attachFile = { d.AttachFileStart, d.AttachFileSuccess, d.AttachFileFailure };
            string[] message = { d.MsgStart, d.MsgSuccess, d.MsgFailure };
            // Bit i of each mask drives checkbox i. For example, Logging 5 (1|4) checks start and
            // failure and leaves success clear.
            for (int i = 0; i < 3; i++)
            {
                chkLogOn[i].Checked = ((int)d.Logging & (1 << i)) != 0;
                chkLogTo[i].Checked = ((int)d.LogTo & (1 << i)) != 0;
                chkNotifyOn[i].Checked = ((int)d.NotifyOn & (1 << i)) != 0;
                chkAttachLog[i].Checked = attachLog[i];
                txtAttachFile[i].Text = attachFile[i];
                txtMessage[i].Text = message[i];
            }
            txtOutputLog.Text = d.OutputLogFile;
            txtAppFile.Text = d.OutputAppFile;
            numLessThan.Value = d.LessThan;
            Select(cbLessThanUnit, d.LessThanUnit);
            numMoreThan.Value = d.MoreThan;
            Select(cbMoreThanUnit, d.MoreThanUnit);
            chkTerminate.Checked = d.Terminate;
            txtUserId.Text = d.UserId;
            // The stored password is decrypted into both boxes, so an unchanged form saves
            // matching values.
            txtPassword.Text = txtConfirmPassword.Text = Crypto.Decrypt(d.Password);
            chkInteract.Checked = d.Interact;
            txtEnv.Text = d.Env;
        }

        /// <summary>
        /// Writes into the existing item in place and also takes AppName and Name from the form,
        /// not from the loaded data.
        /// </summary>
        protected override void CollectItem()
        {
            OperationData d = (OperationData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.OperationText = txtOperation.Text;
            d.WorkingDir = txtWorkingDir.Text;
            d.ComputerGroup = cbComputerGroup.Text;
            d.ParamList = cbParamGroup.Text;
            d.SchedName = cbSchedule.Text;
            d.Enabled = chkEnabled.Checked;
            d.RunOnce = chkRunOnce.Checked;
            d.ExitCodeExpression = txtExitCode.Text;
            // Each enum field is parsed from the combo's text. An empty or unknown text makes
            // Enum.Parse throw, and the remaining fields are not copied.
            d.ExitCodeCondition = (ExitCondition)Enum.Parse(typeof(ExitCondition), cbExitCondition.Text);
            d.ExitCodeMatchCount = Value(numExitCount);
            d.KeywordExpression = txtKeyword.Text;
            d.KeywordCondition = (ExitCondition)Enum.Parse(typeof(ExitCondition), cbKeywordCondition.Text);
            d.KeywordMatchCount = Value(numKeywordCount);
            d.KeywordMatchCase = chkMatchCase.Checked;
            d.OnExitAction = (OnExit)Enum.Parse(typeof(OnExit), cbOnExit.Text);
            d.Retries = Value(numRetries);
            d.DelayTime = Value(numDelay);
            bool onError = cbErrorType.SelectedIndex > 0;
            d.OnErrorObjectType = onError ? cbErrorType.Text : String.Empty;
            d.OnErrorObjectName = onError ? txtErrorName.Text : String.Empty;
            d.AlertNameStart = cbAlertStart.Text;
            d.AlertNameSuccess = cbAlertSuccess.Text;
            d.AlertNameFailure = cbAlertFailure.Text;
            d.SpecificComputer = chkSpecificComputer.Checked;
            d.Priority = (ProcessPriorityClass)Enum.Parse(typeof(ProcessPriorityClass), cbPriority.Text);
            // The masks are rebuilt from scratch. For example, start and success checked gives 1|2
            // = 3.
            int logging = 0, logTo = 0, notifyOn = 0;
            for (int i = 0; i < 3; i++)
            {
                logging |= chkLogOn[i].Checked ? 1 << i : 0;
                logTo |= chkLogTo[i].Checked ? 1 << i : 0;
                notifyOn |= chkNotifyOn[i].Checked ? 1 << i : 0;
            }
            d.Logging = (LogOption)logging;
            d.LogTo = (LogLocation)logTo;
            d.NotifyOn = (NotifyOption)notifyOn;
            d.AttachLogFileStart = chkAttachLog[0].Checked;
            d.AttachLogFileSuccess = chkAttachLog[1].Checked;
            d.AttachLogFileFailure = chkAttachLog[2].Checked;
            d.AttachFileStart = txtAttachFile[0].Text;
            d.AttachFileSuccess = txtAttachFile[1].Text;
            d.AttachFileFailure = txtAttachFile[2].Text;
            d.MsgStart = txtMessage[0].Text;
            d.MsgSuccess = txtMessage[1].Text;
            d.MsgFailure = txtMessage[2].Text;
            d.OutputLogFile = txtOutputLog.Text;
            d.OutputAppFile = txtAppFile.Text;
            d.LessThan = Value(numLessThan);
            d.LessThanUnit = (OperationRunTimeUnit)Enum.Parse(typeof(OperationRunTimeUnit), cbLessThanUnit.Text);
            d.MoreThan = Value(numMoreThan);
            d.MoreThanUnit = (OperationRunTimeUnit)Enum.Parse(typeof(OperationRunTimeUnit), cbMoreThanUnit.Text);
            d.Terminate = chkTerminate.Checked;
            d.UserId = txtUserId.Text;
            // The server decrypts the password when it starts the process as the user.
            d.Password = Crypto.Encrypt(txtPassword.Text);
            // Each box is encrypted on its own, and PasswordChange is set on every save, whether
            // or not the text was edited.
            d.ConfirmPassword = Crypto.Encrypt(txtConfirmPassword.Text);
            d.PasswordChange = true;
            d.Interact = chkInteract.Checked;
            d.Env = txtEnv.Text;
        }

        /// <summary>
        /// Shows or hides the build pane: the command line with the parameter group's values put
        /// in by the server.
        /// </summary>
        private void ShowBuild(bool visible)
        {
            // Hiding only hides the pane; edBuild keeps the last expansion until the pane is shown
            // again.
            pnlBuild.Visible = visible;
            if (!visible)
                return;
            // source starts as the raw command line, and Apply rewrites it through the ref
            // parameter using the chosen parameter group and the operation's name.
            string source = txtOperation.Text;
            try
            {
                ParameterGroups groups = StatusScheduleNode.FacadeClass<ParameterGroups>(FacadeUrl.ParameterGroups);
                groups.Apply(appName, cbParamGroup.Text, ref source, txtName.Text, String.Empty, String.Empty);
            }
            catch (Exception e)
            {
                // Any failure is passed to RemoteRequest.ProcessError with the operation name.
                // edBuild still gets source, which is the unexpanded text unless Apply changed it
                // before failing.
                RemoteRequest.ProcessError(txtName.Text, e);
            }
            edBuild.Text = source;
        }

        private void FrmOperation_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The state is always saved, but size and location only in Normal state, because a
            // maximized or minimized window reports bounds that would reopen it wrongly; a
            // minimized form sits far off screen, for example.
            editorWindowState = WindowState;
            if (WindowState == FormWindowState.Normal)
            {
                editorSize = Size;
                editorLocation = Location;
            }
            buildTabVisible = pnlBuild.Visible;
            // The pane's size is saved even while it is hidden, because the constructor reuses its
            // height.
            buildTabSize = pnlBuild.Size;
        }
    }
}
