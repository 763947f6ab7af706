/*
 * Windows Forms dialog that gathers connection settings for an Access file or a SQL Server
 * instance, tests and saves them, and can run a SQL Server Express setup program, create a
 * database, run numbered schema scripts and run an update script. Startup copies the stored
 * configuration into the controls. The type combo box and the integrated-security check box decide
 * which fields are visible. The connect field carries the current connection string between
 * handlers: BuildConnectStringSql, btnTest_Click, btnSave_Click and CreateDatabase rewrite it, and
 * ValidateOk, CreateDbms and ProcessAction read it. The action button calls ProcessAction, which
 * calls CreateDbms, which calls CreateDatabase and RunUpdateDbScript according to the ticked
 * boxes, with continueProcessing letting a failed step stop later ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;


using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Facade;
using Telerik.WinControls.Primitives;
using Telerik.WinControls;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;

using WinProcess = AlneNo.SmartBatch.Util.WinProcess;

namespace AlneNo.SmartBatch.DatabaseMigration
{
    /// <summary>
    /// Dialog to create the SmartBatch database schema.
    /// </summary>
    public class FrmDbCreate : Telerik.WinControls.UI.RadForm
    {
        internal bool doUpdateForNewInstall;
        /// <summary>
        /// Set to Access or SQLServer by btnTest_Click and cbDbType_SelectedIndexChanged, then
        /// passed to TestConnection so the shared sqlUtil knows which provider to test.
        /// </summary>
        private DbmsName currentDbms = DbmsName.Access;
        /// <summary>
        /// Built with empty connection values; it is used only to call TestConnection, which
        /// receives the connection string and credentials as arguments.
        /// </summary>
        private SqlUtil sqlUtil = new SqlUtil(String.Empty, String.Empty, String.Empty);

        /// <summary>
        /// Format string for lblNote, filled in Startup with {0} as Environment.NewLine, {1} as
        /// Application.CompanyName and {2} as Application.ProductName.
        /// </summary>
        private String ConnectInfo = "{2} needs to know the location of the default database (Access) or connection information to a SQL Server. Check with your DBA or contact {1} support for help if you are unsure how to configure the database connection." +
        "{0}{0}Enter the user id and password or leave them blank for integrated security." + 
        "{0}1.  Use the 'Test Connection' button to test your entry.{0}2.  Click the 'Save Settings' button.{0}3.  Process any of the necessary Actions." +
        "{0}{0}Use F1 (Help) for more information.";

        private String generalInfo = "For {0} you must create the database instance (or use an existing instance), create a database and use the DbCreateScript1 file located where {2} is installed under:" +
            "{1}{1}bin\\MigrationScripts\\<database product>{1}{1}This script must be run against the database to create the necessary tables.{1}{1}If you need assistance, see Help, check with your dba or contact support.";

        /// <summary>
        /// {0} is the Access file path; btnTest_Click and btnSave_Click fill it from txtFileName.
        /// </summary>
        internal static string AccessExample = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}";
        /// <summary>
        /// The static constructor fills this placeholder with the first word of the product name.
        /// </summary>
        internal static string Db2Example1 = "Provider=IBMDADB2;Data Source={0}";
        internal static string MySqlExample = "Server=computerName;Database={0};Port=3306";
        internal static string OracleExample = "Provider=OraOLEDB.Oracle;Data Source=XE;";
        /// <summary>
        /// {0} is the initial catalog and {1} the data source. GetConnectValues relies on this
        /// order, reading the catalog from the first ';' part and the instance from the second.
        /// </summary>
        internal static string SqlServerExample = "initial catalog={0};data source={1};Connect Timeout=30";

        private String instanceName = String.Empty;
        /// <summary>
        /// Default user ids that ShowDatabaseExample places in txtUserId when the matching database
        /// type is selected.
        /// </summary>
        internal static String userIdDb2 = "";
        internal static String userIdOracle = "SYSTEM";
        internal static String userIdMySql = "root";
        internal static String userIdSqlServer = "sa";
        private String userId = String.Empty;
        private String fileName = String.Empty;
        private String dbName = String.Empty;
        /// <summary>
        /// Current connection string shared by the handlers. CreateDatabase points it at master for
        /// a while, so any code that runs after that needs BuildConnectStringSql to point it back
        /// at the target database.
        /// </summary>
        private String connect = String.Empty;
        /// <summary>
        /// Set to true at the start of ProcessAction; CreateDatabase and CreateDbms set it to false
        /// on failure so ProcessAction skips its later steps.
        /// </summary>
        private bool continueProcessing = false;

        private ReflectionIT.Common.Windows.Forms.WizardHeader wizardHeader1;
        private System.Windows.Forms.OpenFileDialog fileDialog;
        internal System.Windows.Forms.HelpProvider hlpDbMgmtHtml;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadPageView PvMain;
        private Telerik.WinControls.UI.RadPageViewPage tbConnect;
        private Telerik.WinControls.UI.RadButton btnFileName;
        private Telerik.WinControls.UI.RadDropDownList cbDbType;
        private Telerik.WinControls.UI.RadTextBox txtUserId;
        private Telerik.WinControls.UI.RadTextBox txtPassword;
        private Telerik.WinControls.UI.RadButton btnSave;
        private Telerik.WinControls.UI.RadButton btnTest;
        private Telerik.WinControls.UI.RadTextBox txtFileName;
        private Telerik.WinControls.UI.RadCheckBox chkUseIntegrated;
        private Telerik.WinControls.UI.RadTextBox txtDatabaseName;
        private Telerik.WinControls.UI.RadTextBox txtInstanceName;
        private Telerik.WinControls.UI.RadLabel lblNote;
        private Telerik.WinControls.UI.RadGroupBox gbActions;
        private Telerik.WinControls.UI.RadButton btnProcessAction;
        private Telerik.WinControls.UI.RadCheckBox chkRegister;
        private Telerik.WinControls.UI.RadCheckBox chkCreateDbSchema;
        private Telerik.WinControls.UI.RadCheckBox chkCreateDb;
        private Telerik.WinControls.UI.RadCheckBox chkCreateDbms;
        private Telerik.WinControls.UI.RadLabel lblPassword;
        private Telerik.WinControls.UI.RadLabel lblUserId;
        private Telerik.WinControls.UI.RadLabel lblFileName;
        private Telerik.WinControls.UI.RadLabel lblDatabaseName;
        private Telerik.WinControls.UI.RadLabel lblInstance;
        private Telerik.WinControls.UI.RadLabel lblDbType;
        private Telerik.WinControls.UI.RadButton btnOk;
        private Telerik.WinControls.UI.RadButton btnDone;
        private Telerik.WinControls.UI.RadButton btnHelp;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox1;

        /// <summary>
        /// installerRun is passed on to Startup. SetSQLFieldLoc is called after Startup, once the
        /// controls have been loaded.
        /// </summary>
        internal FrmDbCreate(bool installerRun)
        {
            InitializeComponent();
            Startup(installerRun);

            SetSQLFieldLoc();
        }

        /// <summary>
        /// Performs the same initialisation as the other constructor and passes true to Startup.
        /// </summary>
        internal FrmDbCreate(WizardAction action, String instance, String dbName, String userId, String password)
        {
            InitializeComponent();
            Startup(true);
            SetSQLFieldLoc();
        }

        /// <summary>
        /// Disposes the designer container, which owns toolTip1; the other controls are disposed
        /// through the form's Controls collection by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a single Connect page with the type combo box, which holds only
        /// "Access" and "SQL Server", the credential and file group, and the Actions group, plus
        /// Done, Cancel and Help buttons below. Startup removes combo item 1 by position, so the
        /// order of the items added here matters. The event wiring here is the only link between
        /// the controls and the handlers below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDbCreate));
            Telerik.WinControls.UI.RadListDataItem radListDataItem1 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem2 = new Telerik.WinControls.UI.RadListDataItem();
            this.fileDialog = new System.Windows.Forms.OpenFileDialog();
            this.hlpDbMgmtHtml = new System.Windows.Forms.HelpProvider();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.wizardHeader1 = new ReflectionIT.Common.Windows.Forms.WizardHeader();
            this.PvMain = new Telerik.WinControls.UI.RadPageView();
            this.tbConnect = new Telerik.WinControls.UI.RadPageViewPage();
            this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            this.chkUseIntegrated = new Telerik.WinControls.UI.RadCheckBox();
            this.lblFileName = new Telerik.WinControls.UI.RadLabel();
            this.lblUserId = new Telerik.WinControls.UI.RadLabel();
            this.btnSave = new Telerik.WinControls.UI.RadButton();
            this.txtUserId = new Telerik.WinControls.UI.RadTextBox();
            this.btnTest = new Telerik.WinControls.UI.RadButton();
            this.lblPassword = new Telerik.WinControls.UI.RadLabel();
            this.txtPassword = new Telerik.WinControls.UI.RadTextBox();
            this.txtFileName = new Telerik.WinControls.UI.RadTextBox();
            this.btnFileName = new Telerik.WinControls.UI.RadButton();
            this.cbDbType = new Telerik.WinControls.UI.RadDropDownList();
            this.txtDatabaseName = new Telerik.WinControls.UI.RadTextBox();
            this.txtInstanceName = new Telerik.WinControls.UI.RadTextBox();
            this.lblNote = new Telerik.WinControls.UI.RadLabel();
            this.gbActions = new Telerik.WinControls.UI.RadGroupBox();
            this.btnProcessAction = new Telerik.WinControls.UI.RadButton();
            this.chkRegister = new Telerik.WinControls.UI.RadCheckBox();
            this.chkCreateDbSchema = new Telerik.WinControls.UI.RadCheckBox();
            this.chkCreateDb = new Telerik.WinControls.UI.RadCheckBox();
            this.chkCreateDbms = new Telerik.WinControls.UI.RadCheckBox();
            this.lblDatabaseName = new Telerik.WinControls.UI.RadLabel();
            this.lblInstance = new Telerik.WinControls.UI.RadLabel();
            this.lblDbType = new Telerik.WinControls.UI.RadLabel();
            this.btnOk = new Telerik.WinControls.UI.RadButton();
            this.btnDone = new Telerik.WinControls.UI.RadButton();
            this.btnHelp = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)(this.PvMain)).BeginInit();
            this.PvMain.SuspendLayout();
            this.tbConnect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).BeginInit();
            this.radGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseIntegrated)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUserId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUserId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDbType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDatabaseName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInstanceName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbActions)).BeginInit();
            this.gbActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnProcessAction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRegister)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCreateDbSchema)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCreateDb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCreateDbms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDatabaseName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDbType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardHeader1
            // 
            this.wizardHeader1.BackColor = System.Drawing.Color.White;
            this.wizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.wizardHeader1.Image = ((System.Drawing.Image)(resources.GetObject("wizardHeader1.Image")));
            this.wizardHeader1.Location = new System.Drawing.Point(0, 0);
            this.wizardHeader1.Name = "wizardHeader1";
            this.wizardHeader1.Size = new System.Drawing.Size(463, 60);
            this.wizardHeader1.TabIndex = 83;
            this.wizardHeader1.Text = "Configure Database Server Connection";
            // 
            // PvMain
            // 
            this.PvMain.Controls.Add(this.tbConnect);
            this.PvMain.Location = new System.Drawing.Point(1, 66);
            this.PvMain.Name = "PvMain";
            this.PvMain.SelectedPage = this.tbConnect;
            this.PvMain.Size = new System.Drawing.Size(463, 548);
            this.PvMain.TabIndex = 96;
            this.PvMain.Text = "radPageView1";
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.PvMain.GetChildAt(0))).StripButtons = ~Telerik.WinControls.UI.StripViewButtons.None;
            // 
            // tbConnect
            // 
            this.tbConnect.Controls.Add(this.radGroupBox1);
            this.tbConnect.Controls.Add(this.cbDbType);
            this.tbConnect.Controls.Add(this.txtDatabaseName);
            this.tbConnect.Controls.Add(this.txtInstanceName);
            this.tbConnect.Controls.Add(this.lblNote);
            this.tbConnect.Controls.Add(this.gbActions);
            this.tbConnect.Controls.Add(this.lblDatabaseName);
            this.tbConnect.Controls.Add(this.lblInstance);
            this.tbConnect.Controls.Add(this.lblDbType);
            this.tbConnect.ItemSize = new System.Drawing.SizeF(58F, 28F);
            this.tbConnect.Location = new System.Drawing.Point(10, 37);
            this.tbConnect.Name = "tbConnect";
            this.tbConnect.Size = new System.Drawing.Size(442, 500);
            this.tbConnect.Text = "Connect";
            // 
            // radGroupBox1
            // 
            this.radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox1.Controls.Add(this.chkUseIntegrated);
            this.radGroupBox1.Controls.Add(this.btnFileName);
            this.radGroupBox1.Controls.Add(this.lblFileName);
            this.radGroupBox1.Controls.Add(this.lblUserId);
            this.radGroupBox1.Controls.Add(this.btnSave);
            this.radGroupBox1.Controls.Add(this.txtUserId);
            this.radGroupBox1.Controls.Add(this.btnTest);
            this.radGroupBox1.Controls.Add(this.lblPassword);
            this.radGroupBox1.Controls.Add(this.txtPassword);
            this.radGroupBox1.Controls.Add(this.txtFileName);
            this.radGroupBox1.HeaderText = "";
            this.radGroupBox1.Location = new System.Drawing.Point(4, 85);
            this.radGroupBox1.Name = "radGroupBox1";
            this.radGroupBox1.Size = new System.Drawing.Size(434, 128);
            this.radGroupBox1.TabIndex = 10;
            // 
            // chkUseIntegrated
            // 
            this.chkUseIntegrated.Location = new System.Drawing.Point(15, 12);
            this.chkUseIntegrated.Name = "chkUseIntegrated";
            this.chkUseIntegrated.Size = new System.Drawing.Size(136, 18);
            this.chkUseIntegrated.TabIndex = 4;
            this.chkUseIntegrated.Text = "Use Integrated Security";
            this.chkUseIntegrated.CheckStateChanged += new System.EventHandler(this.chkUseIntegrated_CheckedChanged);
            // 
            // lblFileName
            // 
            this.lblFileName.Location = new System.Drawing.Point(170, 12);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(57, 18);
            this.lblFileName.TabIndex = 3;
            this.lblFileName.Text = "File name:";
            // 
            // lblUserId
            // 
            this.lblUserId.Location = new System.Drawing.Point(15, 43);
            this.lblUserId.Name = "lblUserId";
            this.lblUserId.Size = new System.Drawing.Size(45, 18);
            this.lblUserId.TabIndex = 4;
            this.lblUserId.Text = "User ID:";
            this.lblUserId.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(338, 99);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(84, 24);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "Save Settings";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtUserId
            // 
            this.txtUserId.Location = new System.Drawing.Point(77, 43);
            this.txtUserId.MaxLength = 32;
            this.txtUserId.Name = "txtUserId";
            this.txtUserId.Size = new System.Drawing.Size(116, 20);
            this.txtUserId.TabIndex = 6;
            this.txtUserId.Visible = false;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(234, 99);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(100, 24);
            this.btnTest.TabIndex = 8;
            this.btnTest.Text = "Test Connection";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(15, 74);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 18);
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "Password:";
            this.lblPassword.Visible = false;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(77, 74);
            this.txtPassword.MaxLength = 32;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(95, 20);
            this.txtPassword.TabIndex = 7;
            this.txtPassword.Visible = false;
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(234, 12);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(265, 20);
            this.txtFileName.TabIndex = 5;
            // 
            // btnFileName
            // 
            this.btnFileName.Location = new System.Drawing.Point(408, 10);
            this.btnFileName.Name = "btnFileName";
            this.btnFileName.Size = new System.Drawing.Size(21, 24);
            this.btnFileName.TabIndex = 2;
            this.btnFileName.Text = "...";
            this.btnFileName.Click += new System.EventHandler(this.btnFileName_Click);
            // 
            // cbDbType
            // 
            this.cbDbType.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            radListDataItem1.Text = "Access";
            radListDataItem2.Text = "SQL Server";
            this.cbDbType.Items.Add(radListDataItem1);
            this.cbDbType.Items.Add(radListDataItem2);
            this.cbDbType.Location = new System.Drawing.Point(129, 4);
            this.cbDbType.Name = "cbDbType";
            this.cbDbType.Size = new System.Drawing.Size(291, 20);
            this.cbDbType.TabIndex = 0;
            this.cbDbType.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.cbDbType_SelectedIndexChanged);
            // 
            // txtDatabaseName
            // 
            this.txtDatabaseName.Location = new System.Drawing.Point(129, 56);
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.Size = new System.Drawing.Size(263, 20);
            this.txtDatabaseName.TabIndex = 3;
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.Location = new System.Drawing.Point(129, 30);
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.Size = new System.Drawing.Size(263, 20);
            this.txtInstanceName.TabIndex = 1;
            // 
            // lblNote
            // 
            this.lblNote.AutoSize = false;
            this.lblNote.BackColor = System.Drawing.Color.LightSteelBlue;
            this.lblNote.Location = new System.Drawing.Point(4, 344);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(438, 148);
            this.lblNote.TabIndex = 7;
            this.lblNote.Text = "lblNote";
            // 
            // gbActions
            // 
            this.gbActions.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbActions.Controls.Add(this.btnProcessAction);
            this.gbActions.Controls.Add(this.chkRegister);
            this.gbActions.Controls.Add(this.chkCreateDbSchema);
            this.gbActions.Controls.Add(this.chkCreateDb);
            this.gbActions.Controls.Add(this.chkCreateDbms);
            this.gbActions.HeaderText = "Actions";
            this.gbActions.Location = new System.Drawing.Point(4, 219);
            this.gbActions.Name = "gbActions";
            this.gbActions.Size = new System.Drawing.Size(434, 116);
            this.gbActions.TabIndex = 6;
            this.gbActions.Text = "Actions";
            // 
            // btnProcessAction
            // 
            this.btnProcessAction.Location = new System.Drawing.Point(280, 84);
            this.btnProcessAction.Name = "btnProcessAction";
            this.btnProcessAction.Size = new System.Drawing.Size(145, 25);
            this.btnProcessAction.TabIndex = 4;
            this.btnProcessAction.Text = "Process Selected Actions";
            this.btnProcessAction.Click += new System.EventHandler(this.btnProcessAction_Click);
            // 
            // chkRegister
            // 
            this.chkRegister.Location = new System.Drawing.Point(6, 93);
            this.chkRegister.Name = "chkRegister";
            this.chkRegister.Size = new System.Drawing.Size(110, 18);
            this.chkRegister.TabIndex = 3;
            this.chkRegister.Text = "Register Database";
            // 
            // chkCreateDbSchema
            // 
            this.chkCreateDbSchema.Location = new System.Drawing.Point(6, 70);
            this.chkCreateDbSchema.Name = "chkCreateDbSchema";
            this.chkCreateDbSchema.Size = new System.Drawing.Size(143, 18);
            this.chkCreateDbSchema.TabIndex = 2;
            this.chkCreateDbSchema.Text = "Create Database Objects";
            // 
            // chkCreateDb
            // 
            this.chkCreateDb.Location = new System.Drawing.Point(6, 46);
            this.chkCreateDb.Name = "chkCreateDb";
            this.chkCreateDb.Size = new System.Drawing.Size(102, 18);
            this.chkCreateDb.TabIndex = 1;
            this.chkCreateDb.Text = "Create Database";
            // 
            // chkCreateDbms
            // 
            this.chkCreateDbms.Location = new System.Drawing.Point(6, 22);
            this.chkCreateDbms.Name = "chkCreateDbms";
            this.chkCreateDbms.Size = new System.Drawing.Size(169, 18);
            this.chkCreateDbms.TabIndex = 0;
            this.chkCreateDbms.Text = "Install Database (SQL Express)";
            // 
            // lblDatabaseName
            // 
            this.lblDatabaseName.Location = new System.Drawing.Point(4, 56);
            this.lblDatabaseName.Name = "lblDatabaseName";
            this.lblDatabaseName.Size = new System.Drawing.Size(88, 18);
            this.lblDatabaseName.TabIndex = 2;
            this.lblDatabaseName.Text = "Database Name:";
            // 
            // lblInstance
            // 
            this.lblInstance.Location = new System.Drawing.Point(4, 30);
            this.lblInstance.Name = "lblInstance";
            this.lblInstance.Size = new System.Drawing.Size(106, 18);
            this.lblInstance.TabIndex = 1;
            this.lblInstance.Text = "SQL Instance Name:";
            // 
            // lblDbType
            // 
            this.lblDbType.Location = new System.Drawing.Point(4, 4);
            this.lblDbType.Name = "lblDbType";
            this.lblDbType.Size = new System.Drawing.Size(82, 18);
            this.lblDbType.TabIndex = 0;
            this.lblDbType.Text = "Database Type:";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(216, 614);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 24);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Done";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(298, 614);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(80, 24);
            this.btnDone.TabIndex = 1;
            this.btnDone.Text = "Cancel";
            this.btnDone.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(380, 614);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 24);
            this.btnHelp.TabIndex = 2;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // FrmDbCreate
            // 
            this.ClientSize = new System.Drawing.Size(463, 643);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.PvMain);
            this.Controls.Add(this.wizardHeader1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FrmDbCreate";
            this.RootElement.ApplyShapeToControl = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Database";
            ((System.ComponentModel.ISupportInitialize)(this.PvMain)).EndInit();
            this.PvMain.ResumeLayout(false);
            this.tbConnect.ResumeLayout(false);
            this.tbConnect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).EndInit();
            this.radGroupBox1.ResumeLayout(false);
            this.radGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseIntegrated)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUserId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUserId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDbType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDatabaseName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInstanceName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbActions)).EndInit();
            this.gbActions.ResumeLayout(false);
            this.gbActions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnProcessAction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRegister)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCreateDbSchema)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCreateDb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCreateDbms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDatabaseName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDbType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Loads the instance and database text boxes from a SQL Server connection string laid out
        /// like SqlServerExample. For example, "initial catalog=Sales;data
        /// source=.\SQLEXPRESS;Connect Timeout=30" gives database "Sales" and instance
        /// ".\SQLEXPRESS".
        /// </summary>
        private void GetConnectValues(string connectString)
        {
            try
            {
                String[] conList = connectString.Split(';');

                // A string with no ';' leaves conList with one entry, so conList[1] throws; the
                // catch shows the message in a box instead of stopping Startup.
                txtInstanceName.Text = conList[1].Substring(conList[1].IndexOf("=") + 1);
                txtDatabaseName.Text = conList[0].Substring(conList[0].IndexOf("=") + 1);

                // An empty catalog falls back to the first word of the product name; for example
                // "Foo Bar" becomes "Foo".
                if (txtDatabaseName.Text.Length == 0)
                {
                    String dbName = Application.ProductName;
                    if (dbName.Contains(" "))
                        dbName = dbName.Substring(0, dbName.IndexOf(" "));

                    txtDatabaseName.Text = dbName;
                }
            }
            catch (Exception excea)
            {
                MessageBox.Show(excea.Message, ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Looks for the license file next to the running executable. The file name comes from the
        /// "LicenseFile" app setting and defaults to "license.xml". Returns false, and logs the
        /// full path, when the file is missing or the path cannot be built.
        /// </summary>
        private bool CheckLicenseFile()
        {
            string licenseFile = String.Empty;
            string fullPath = Process.GetCurrentProcess().MainModule.FileName;
            try
            {
                // Keeps the directory of the executable; for example "C:\App\tool.exe" becomes
                // "C:\App".
                licenseFile = fullPath.Substring(0, fullPath.LastIndexOf("\\"));

                string liFile = Configuration.GetStringAppSetting("LicenseFile", "license.xml");
                licenseFile = licenseFile + "\\" + liFile;
                if (!File.Exists(licenseFile))
                {
                    MyTrace.WriteLineError("Could not find license file (" + licenseFile + ").");
                    return false;
                }
            }
            catch (Exception)
            {
                MyTrace.WriteLineError("Could not find license file (" + licenseFile + ").");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the form from stored configuration. It limits the type list by edition, writes the
        /// help note, selects the stored database type, and loads the integrated-security flag,
        /// user id and decrypted password. It may also run the actions at once during an update
        /// install.
        /// </summary>
        private void Startup(bool installerRun)
        {
            // The type list is trimmed only when the license file exists and the edition check
            // passes, so a missing license file leaves both types available.
            if (CheckLicenseFile())
            {
                if (Edition.FreeEdition() || Edition.LiteEdition())
                {
                    // Removes "SQL Server", which InitializeComponent adds as the second item,
                    // leaving only Access.
                    this.cbDbType.Items.RemoveAt(1);
                    this.cbDbType.SelectedIndex = 0;
                }
            }

            this.lblNote.Text = String.Format(this.ConnectInfo, Environment.NewLine, Application.CompanyName, Application.ProductName);

            // Selecting an item goes through cbDbType_SelectedIndexChanged whenever the index
            // changes, which resets field visibility and the default user id.
            this.cbDbType.SelectedIndex = 0;
            this.SetEnabled(this.chkUseIntegrated.Checked);

            this.connect = SqlUtil.GetConfigConnect();
            String dbType = SqlUtil.GetConfigDatabaseType().ToString();

            if (dbType == "Access")
            {
                // An Access string such as "Provider=Microsoft.Jet.OLEDB.4.0;Data
                // Source=C:\db.mdb" splits into two parts, and the text after '=' in the second
                // part, "C:\db.mdb", becomes the file name. Any other part count leaves
                // txtFileName unchanged.
                String[] conList = connect.Split(';');
                if (conList.Length == 2)
                {
                    txtFileName.Text = conList[1].Substring(conList[1].IndexOf("=") + 1, conList[1].Length - conList[1].IndexOf("=") - 1);
                }

                this.SetVisibilitySQL(false);
            }

            if (dbType.ToLower() == "SQL Server" || dbType.ToLower() == "sqlserver")
            {
                this.GetConnectValues(this.connect);
                this.SetVisibilitySQL(true);

                // When FrmSelection.UpdateInstall is set, the ticked actions run right away with
                // exitOnInstall true, so the form may close before it is shown.
                if (FrmSelection.UpdateInstall)
                    this.ProcessAction(true);
            }

            int index = -1;
            if (dbType.ToLower() == "sql server" || dbType.ToLower() == "sqlserver")
                index = cbDbType.FindStringExact("SQL Server");
            else
                index = cbDbType.FindStringExact(dbType);

            // Index 0 was already selected above, so only a later item needs selecting; a type
            // that is not found gives -1 and keeps the earlier selection.
            if (index > 0)
                cbDbType.SelectedIndex = index;

            // The flag is set before the credentials are loaded. The CheckStateChanged handler
            // clears both boxes when integrated security turns on, so any clearing happens before
            // the stored values are written.
            this.chkUseIntegrated.Checked = SqlUtil.GetConfigIntegratedSecurity();

            string encryptedPassword = (string)SqlUtil.GetConfigPassword();
            // The configuration holds the password encrypted; Crypto.Decrypt turns it back into
            // plain text for the password box.
            this.txtPassword.Text = Crypto.Decrypt(encryptedPassword);
            this.txtUserId.Text = (string)SqlUtil.GetConfigUser();

            AdminHelp.SetHelp(this, hlpDbMgmtHtml, Enum.GetName(typeof(HelpTopics), HelpTopics.FrmDbCreate));
            
        }

        /// <summary>
        /// Runs once before the class is first used, replacing the {0} in the DB2 and MySQL
        /// templates with the first word of the product name. For example "Foo Bar" gives
        /// "Server=computerName;Database=Foo;Port=3306".
        /// </summary>
        static FrmDbCreate()
        {
            String dbName = Application.ProductName;
            if (dbName.Contains(" "))
                dbName = dbName.Substring(0, dbName.IndexOf(" "));

            Db2Example1 = String.Format(Db2Example1, dbName);
            MySqlExample = String.Format(MySqlExample, dbName);
        }

        /// <summary>
        /// Passing false shows the wait cursor and disables the closing, help and action controls
        /// while a long step runs; passing true restores them. DoEvents lets the cursor change
        /// paint before the caller starts blocking work.
        /// </summary>
        private void SetButtons(bool turnOn)
        {
            if (!turnOn)
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            else
                this.Cursor = System.Windows.Forms.Cursors.Default;

            Application.DoEvents();
            btnOk.Enabled = turnOn;
            btnDone.Enabled = turnOn;
            btnProcessAction.Enabled = turnOn;
            gbActions.Enabled = turnOn;
            btnHelp.Enabled = turnOn;
        }

        /// <summary>
        /// Splits a script wherever a line begins with "GO" and consumes the whitespace after it.
        /// For example "\nCREATE TABLE A (X int)\nGO\nCREATE TABLE B (Y int)" gives the two CREATE
        /// batches. The match is case-sensitive, and a GO that is not preceded by a newline does
        /// not split.
        /// </summary>
        private String[] ParseSqlString(String sql)
        {
            // split the script on "GO" commands
            String[] splitter = new String[] { "\nGO\\s*" };
            String[] commandStrings = System.Text.RegularExpressions.Regex.Split(sql, splitter[0]);

            return commandStrings;
        }

        /// <summary>
        /// Creates an sbReport login, grants it access to the current database and adds it to
        /// db_datareader. A failure is logged and not rethrown. The login step has its own try, so
        /// its failure does not stop the grant, but a failed grant skips the role step.
        /// </summary>
        internal void CreateDbUser(SqlUtil sqlUtil, String dbName)
        {
            // create login - allows connection to server
            try
            {
                // The third sp_addlogin argument is the default database. Single quotes in dbName
                // are doubled so the name stays inside the SQL literal; for example O'Neil becomes
                // O''Neil.
                sqlUtil.Execute("Create sbReport user.", "exec sp_addlogin 'sbReport', '', '" + (dbName ?? String.Empty).Replace("'", "''") + "'");
            }
            catch (Exception sqlExce)
            {
                MyTrace.WriteLineErrorEx(sqlExce.Message, sqlExce);
            }

            try
            {
                // create database user in the selected databse
                sqlUtil.Execute("Grant access for sbReport user", "exec sp_grantdbaccess 'sbReport', 'sbReport'");

                // give the user select permissions
                sqlUtil.Execute("Add user to reader role", "exec sp_addrolemember  'db_datareader', 'sbReport'");
            }
            catch (Exception sqlExce)
            {
                MyTrace.WriteLineErrorEx(sqlExce.Message, sqlExce);
            }

        }

        /// <summary>
        /// Optionally creates the database on the master connection when "Create Database" is
        /// ticked, then runs DBCreateScript.1.sql, DBCreateScript.2.sql and so on from the SQL
        /// Server script folder until a number has no file. Each batch runs against dbName. Errors
        /// in single batches are shown and the loop continues; other errors end the method through
        /// the outer catch.
        /// </summary>
        private void CreateDatabase(String instance, String dbName)
        {
            // A name given as "HOST\Sales" becomes "Sales"; a name with no backslash, or with more
            // than one, is used unchanged.
            String[] parts = dbName.Split('\\');
            if (parts.Length == 2)
                dbName = parts[1];

            SqlUtil sqlUtil = null;
            try
            {
                // this.connect now points at master on the chosen instance. BuildConnectStringSql
                // below points it back at the target database before any schema script runs.
                this.connect = String.Format(SqlServerExample, "master", this.txtInstanceName.Text);
                sqlUtil = new SqlUtil(this.connect, this.txtUserId.Text, this.txtPassword.Text);
                sqlUtil.DbName = dbName;

                String basePath = null;

                if (this.chkCreateDb.Checked)
                {
                    // The credentials are appended as UID/PWD because GetMasterDBPath receives
                    // only a connection string. An empty or null path stops the whole action chain
                    // through continueProcessing.
                    basePath = SqlUtil.GetMasterDBPath(this.connect + ";UID=" + this.txtUserId.Text + ";PWD=" + this.txtPassword.Text);

                    if (basePath == null || basePath.Length == 0)
                    {
                        this.continueProcessing = false;
                        return;
                    }
                    sqlUtil.DbName = "master";
                    MyTrace.WriteLineInfo("Creating SQL Server database (" + dbName + ").");

                    try
                    {
                        // Places the data file in the master database's folder, for example
                        // "C:\Data\Sales_Data.MDF", with size FrmDCP.DEFAULT_DB_SIZE.
                        sqlUtil.CreateDatabase(dbName, FrmDCP.DEFAULT_DB_SIZE, basePath + "\\" + dbName + "_Data.MDF");
                        MyTrace.WriteLineInfo("SQL Server database (" + dbName + ") has been created successfully.");

                    Application.DoEvents();
                }
                    catch (Exception excepDB)
                    {
                        // Only SQL Server errors are examined here. An exception with any other
                        // inner exception is not reported and processing goes on to the schema
                        // step.
                        if (excepDB.InnerException is SqlException)
                        {
                            // SQL Server error 1801 means the database already exists. Answering
                            // Yes goes on to the schema scripts against the existing database, and
                            // No stops.
                            if (((SqlException)excepDB.InnerException).Number == 1801)
                            {
                                if (DialogResult.No == MessageBox.Show("The database already exits.  Do you want to continue?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                {
                                    this.Cursor = System.Windows.Forms.Cursors.Default;
                                    return;
                                }
                            }
                            else
                            {
                                this.Cursor = System.Windows.Forms.Cursors.Default;
                                MessageBox.Show("Error occurred attempting to create the database.  " + excepDB.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                    }
                }

                // Unticking "Create Database Objects" ends the method after the optional create,
                // without the success trace at the end.
                if (!this.chkCreateDbSchema.Checked)
                    return;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                StringBuilder script = new StringBuilder();

                // the USE command MUST start at the beginning of the line!
                script.Append("\n");

                basePath = SqlUtil.GetScriptBaseLocation();
                String scriptLocation = basePath;
                Application.DoEvents();

                int item = 0;

                FileUtil fileUtil = new FileUtil();

                // process the scripts sequentially
                MyTrace.WriteLineInfo("Creating database schema.");

                //get default connection attributes
                this.BuildConnectStringSql();
                while (true)
                {
                    item++;

                    // For example, with a script base of "C:\S" the first pass looks for "C:\S\SQL
                    // Server\DBCreateScript.1.sql". The first missing number ends the loop, so a
                    // gap in the numbering hides later files.
                    basePath = scriptLocation + "\\SQL Server\\DBCreateScript." + item + ".sql";
                    if (!File.Exists(basePath))
                    {
                        break;
                    }

                    // Each file is prefixed with a USE for the target database. A ']' in the name
                    // is doubled so the bracketed identifier stays closed; for example a]b becomes
                    // [a]]b].
                    script.Append("use [").Append(dbName.Replace("]", "]]")).Append("]; ");
                    script.Append(fileUtil.GetFileContents(basePath));

                    // split into statements to get around the "GO" restriction
                    String[] cmdStatements = this.ParseSqlString(script.ToString());

                    for (int index = 0; index < cmdStatements.Length; index++)
                    {
                        try
                        {
                            sqlUtil = null;
                            // A new SqlUtil is made for every batch, using the connect string
                            // rebuilt by BuildConnectStringSql and the credentials currently in
                            // the text boxes.
                            sqlUtil = new SqlUtil(this.connect, this.txtUserId.Text, this.txtPassword.Text);
                            sqlUtil.DbName = dbName;

                            MyTrace.WriteLineInfo("Processing schema file (" + basePath + ").");

                            // Empty or whitespace-only batches, such as the text after a final GO,
                            // are skipped. Each executed batch is followed by a one-second pause
                            // on the UI thread.
                            if (cmdStatements[index].Trim().Length > 0)
                            {
                                sqlUtil.Execute("Run SQL Migration Script Build Schema (" + basePath + " batch " + index + ").", cmdStatements[index]);
                                System.Threading.Thread.Sleep(1000);
                            }

                            Application.DoEvents();
                        }
                        catch (Exception excep)
                        {
                            MessageBox.Show("Error occurred attempting to create the database.  " + excep.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            MyTrace.WriteLineErrorEx(excep.Message, excep);
                        }
                    }

                    // Empties the builder so the next numbered file starts with only its own USE
                    // line and contents.
                    script.Remove(0, script.ToString().Length);
                }

            }
            catch (Exception exce)
            {
                MessageBox.Show("Error occurred attempting to create the database.  " + exce.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                MyTrace.WriteLineErrorEx(exce.Message, exce);
            }

            MyTrace.WriteLineInfo("Created the database schema successfully.");
        }

        /// <summary>
        /// Builds a path relative to the executable's folder from the combo text, for example
        /// "MigrationScripts\SQL Server\dbUpdateScript.sql".
        /// </summary>
        private string GetDbScriptPath()
        {
            return string.Format("MigrationScripts\\{0}\\dbUpdateScript.sql", this.cbDbType.Text);
        }

        /// <summary>
        /// Run the update schema script.
        /// </summary>
        /// <returns></returns>
        internal bool RunUpdateDbScript()
        {
            // Rebuilds this.connect in SQL Server format from the database, instance and
            // integrated-security controls. This undoes any master connection left by
            // CreateDatabase.
            this.BuildConnectStringSql();

            // get the full path for the scripts 
            string basePath = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\"));
            basePath = Path.Combine(basePath, this.GetDbScriptPath());
            StringBuilder script = new StringBuilder();
            FileUtil fileUtil = new FileUtil();
            if (File.Exists(basePath))
            {
                script.Append(fileUtil.GetFileContents(basePath));

                // split into statements to get around the "GO" restriction
                String[] cmdStatements = this.ParseSqlString(script.ToString());

                // Regex.Split returns one empty string for an empty file, which counts as nothing
                // to run and success.
                if (cmdStatements.Length == 1 && cmdStatements[0].Length == 0)
                {
                    return true;
                }

                // Batches run in order, and the first failure shows a message and returns false,
                // so any later batches do not run.
                for (int index = 0; index < cmdStatements.Length; index++)
                {
                    try
                    {
                        SqlUtil sqlUtil = null;
                        sqlUtil = new SqlUtil(this.connect, this.txtUserId.Text, this.txtPassword.Text);

                        MyTrace.WriteLineInfo("Processing schema file (" + basePath + ").");

                        if (cmdStatements[index].Trim().Length != 0)
                        {
                            // Dispatch uses the exact combo text. A type that matches none of
                            // these branches skips the batch without error.
                            if (this.cbDbType.Text == "SQL Server")
                            {
                                sqlUtil.Execute("Run update script (" + basePath + " batch " + index + ").",
                                    cmdStatements[index]);
                            }
                            else if (this.cbDbType.Text == "Access")
                            {
                                // Access and DB2 both go through OleDbExecute; they differ only in
                                // the boolean argument passed.
                                sqlUtil.OleDbExecute("Run update script (" + basePath + " batch " + index + ").",
                                                      cmdStatements[index], true);
                            }
                            else if (this.cbDbType.Text == "DB2")
                            {
                                sqlUtil.OleDbExecute("Run update script (" + basePath + " batch " + index + ").",
                                                     cmdStatements[index], false);
                            }
                            else if (this.cbDbType.Text == "MySQL")
                            {
                                sqlUtil.MySQLExecute("Run update script (" + basePath + " batch " + index + ").", cmdStatements[index]);
                            }

                        }
                        script.Remove(0, script.ToString().Length);
                    }
                    catch (Exception excep)
                    {
                        MessageBox.Show("Error occurred attempting to execute SQL statement.  " + excep.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        MyTrace.WriteLineErrorEx(excep.Message, excep);
                        return false;
                    }
                }
            }
            else
            {
                // A missing update script counts as failure, unlike an empty one, which succeeds.
                MessageBox.Show("Unable to find script file (" + basePath + ").  Database update schema script was not processed.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works out where the SQL Express setup program lives relative to the running executable
        /// and returns that path; dataDir receives the matching Database folder. The fileName
        /// argument is overwritten before it is read.
        /// </summary>
        private String GetSetupLocation(ref String dataDir, String fileName)
        {
            String path = Process.GetCurrentProcess().MainModule.FileName;
            fileName = path.Substring(0, path.LastIndexOf("\\"));
            // Takes the parent of the executable's folder. For example,
            // "C:\P\bin\Release\tool.exe" gives "C:\P\bin", which ends with "bin", so both values
            // move up to "C:\P". The result is the setup path "C:\P\Database\sqlexpr32.exe" and
            // dataDir "C:\P\Database".
            fileName = path.Substring(0, fileName.LastIndexOf("\\"));
            if (fileName.EndsWith("bin"))
            {
                dataDir = fileName = path.Substring(0, fileName.LastIndexOf("\\"));
            }
            else
            {
                dataDir = fileName;
            }

            dataDir += "\\Database";
            fileName += "\\Database\\sqlexpr32.exe";
            return fileName;
        }
        /// <summary>
        /// Runs the ticked actions in order: the optional SQL Express setup, which waits for the
        /// installer to exit, then CreateDatabase when objects are ticked, then the update script
        /// when register is ticked. CreateDatabase is reached only when "Create Database Objects"
        /// is ticked, so a "Create Database" tick alone creates nothing here. The buttons are
        /// turned off for the whole run and restored in the finally block.
        /// </summary>
        private bool CreateDbms()
        {
            // Reads the instance from the "data source=" part of this.connect, up to the next ';'.
            instanceName = ParameterParser.GetDelimittedValue("data source=", this.connect, ";");
            this.txtPassword.Text = this.txtPassword.Text.Trim();

            try
            {
                this.SetButtons(false);
                if (this.chkCreateDbms.Checked)
                {
                    // Character 34 is the double quote, used to wrap paths and values that may
                    // contain spaces.
                    char quote = (char)34;
                    String q = quote.ToString();

                    String dataDirLoc = String.Empty;
                    String fileLoc = GetSetupLocation(ref dataDirLoc, fileName);

                    ProcessStartInfo processInfo = new ProcessStartInfo();
                    processInfo.FileName = new StringBuilder().Append(q).Append(fileLoc).Append(q).ToString();

                    // The "SQLInstallMode" app setting supplies the installer UI switch, which is
                    // passed as "/qn" unless configured otherwise.
                    String qn = Configuration.GetStringAppSetting("SQLInstallMode", "qn");

                    // Quotes inside the instance name and password are doubled so each value stays
                    // one quoted argument; for example a password pa"ss is passed as "pa""ss".
                    processInfo.Arguments = new StringBuilder().Append(" /").Append(qn)
			                                                   .Append(" COMPANYNAME=").Append(q).Append(Application.CompanyName).Append(q)
                                                               .Append(" PIDKEY=ABCDE12345FGHIJ67890KLMNO")
			                                                   .Append(" INSTALLSQLDIR=").Append(q).Append(dataDirLoc).Append(q)
			                                                   .Append(" INSTANCENAME=").Append(q).Append((this.instanceName ?? String.Empty).Replace(q, q + q)).Append(q)
                                                               .Append(" SAPWD=").Append(q).Append(this.txtPassword.Text.Replace(q, q + q)).Append(q)
			                                                   .Append(" SECURITYMODE=SQL SQLAUTOSTART=1 DISABLENETWORKPROTOCOLS=2 ADDLOCAL=SQL_Engine,Client_Components").ToString();
                    processInfo.WorkingDirectory = new StringBuilder().Append(q).Append(dataDirLoc).Append(q).ToString();
                    WinProcess.StartupInfo si = new WinProcess.StartupInfo();
                    WinProcess.ProcessInfo pi = new WinProcess.ProcessInfo();
                    si.cb = Marshal.SizeOf(typeof(WinProcess.StartupInfo));
                    // The arguments already start with a space, so joining them to the quoted path
                    // gives a valid command line for CreateProcess.
                    String processCmd = processInfo.FileName + processInfo.Arguments;

                    if (!WinProcess.CreateProcess(null,
                                                  processCmd,
                                                  IntPtr.Zero,
                                                  IntPtr.Zero,
                                                  0,
                                                  Convert.ToInt32(System.Diagnostics.ProcessPriorityClass.Normal),
                                                  IntPtr.Zero,
                                                  null,
                                                  ref si,
                                                  out pi))
                    {
                        // The error code is read right after the failed call, before other calls
                        // can change it. The parameterless Win32Exception describes that same last
                        // error.
                        int lastError = Marshal.GetLastWin32Error();
                        Win32Exception we = new Win32Exception();
                        String errMsg = new StringBuilder().Append("Unable to start Setup (").Append(processInfo.FileName).Append("). ")
                                                           .Append("CreateProcess failed (").Append(lastError).Append(" - ").Append(we.Message).Append(")").ToString();
                        MessageBox.Show(errMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        MyTrace.WriteLineError(errMsg);

                        return false;
                    }

                    IntPtr[] processHandle = new IntPtr[1];
                    processHandle[0] = pi.hProcess;
                    System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById(Convert.ToInt32(pi.dwProcessId));
                    uint event1 = 0;
                    // Waits in 250 ms slices and pumps messages between them so the dialog keeps
                    // repainting. The loop ends when the installer has exited or the wait returns
                    // 0, which means the process handle was signalled.
                    do
                    {
                        event1 = WinProcess.MsgWaitForMultipleObjects(1, processHandle, true,
                                                                     250, 255);
                        Application.DoEvents();
                    } while (!process.HasExited && event1 != 0);

                }

                if (this.chkCreateDbSchema.Checked)
                {
                    CreateDatabase(this.instanceName, txtDatabaseName.Text);
                    Application.DoEvents();
                }

                if (this.chkRegister.Checked)
                {
                    // The return value of RunUpdateDbScript is not checked here; its failures show
                    // their own message box.
                    RunUpdateDbScript();
                }
            }
            catch (Exception excep)
            {
                MessageBox.Show("Error occurred attempting to install database instance. " + excep.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The failure also stops ProcessAction's later steps through continueProcessing.
                this.continueProcessing = false;
                return false;
            }
            finally
            {
                this.SetButtons(true);

            }
            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            AdminHelp.MyHelp(this, HelpTypes.Topic, Enum.GetName(typeof(HelpTopics), HelpTopics.FrmDbCreate));
        }

        /// <summary>
        /// Produces a SQL Server connection string from the text boxes. For example database
        /// "Sales", instance ".\SQLEXPRESS" and integrated security on give "initial
        /// catalog=Sales;data source=.\SQLEXPRESS;Connect Timeout=30;Integrated Security=SSPI".
        /// Credentials are never placed in the string; they are passed to SqlUtil separately.
        /// </summary>
        private void BuildConnectStringSql()
        {
            this.connect = String.Format(SqlServerExample, this.txtDatabaseName.Text, this.txtInstanceName.Text);
            if (chkUseIntegrated.Checked)
                this.connect += ";Integrated Security=SSPI";
        }

        /// <summary>
        /// Tests the connection described by the form. An Access test needs an existing file. A SQL
        /// Server test first validates the fields and rebuilds this.connect. Any other type tests
        /// the current this.connect with the typed credentials. The wait cursor is reset in the
        /// finally block on every return path.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                // The check runs against the current this.connect, which may come from
                // configuration or an earlier build, not against what the fields will produce.
                if (!this.ValidateOk())
                    return;

                if (this.cbDbType.Text == "Access")
                {
                    this.currentDbms = DbmsName.Access;

                    if (File.Exists(this.txtFileName.Text))
                    {
                        this.connect = String.Format(AccessExample, this.txtFileName.Text);
                        // Access is tested with empty credentials, whatever the user id and
                        // password boxes contain.
                        this.sqlUtil.TestConnection(this.connect, String.Empty, String.Empty, this.currentDbms);
                        return;
                    }
                    else
                    {
                        MessageBox.Show(string.Format("The file name was either not provided or the file ({0}) does not exist.", this.txtFileName.Text), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else if (this.cbDbType.Text == "SQL Server")
                {
                    this.currentDbms = DbmsName.SQLServer;
                    if (!this.ValidateSqlFields())
                        return;

                    this.BuildConnectStringSql();
                }

                this.sqlUtil.TestConnection(this.connect, this.txtUserId.Text, this.txtPassword.Text, this.currentDbms);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Places the default user id for the selected type in txtUserId. Text that matches no case
        /// leaves the box unchanged.
        /// </summary>
        private void ShowDatabaseExample()
        {
            switch (this.cbDbType.Text)
            {
                case "Access":
                    this.txtUserId.Text = String.Empty;
                    break;

                case "Db2":
                    this.txtUserId.Text = userIdDb2;
                    break;

                case "MySQL":
                    this.txtUserId.Text = userIdMySql;
                    break;

                case "Oracle":
                    this.txtUserId.Text = userIdOracle;
                    break;

                case "SQL Server":
                    this.txtUserId.Text = userIdSqlServer;
                    break;
            }
        }

        /// <summary>
        /// Rejects a stored connection string whose lowercase form contains "user id" or "pwd". For
        /// example "...;User ID=sa" fails, because credentials must come only from the text boxes.
        /// </summary>
        private bool ValidateOk()
        {
            String conn = this.connect.ToLower();
            if (conn.Contains("user id") || conn.Contains("pwd"))
            {
                MessageBox.Show("The connection string must not contain a user id or password.  These values are provided in the User ID and Password fields.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private void btnCopyExample_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches between the SQL Server controls and the Access file controls, then moves the
        /// file label and box onto the instance row. For example, with txtFileName at (129,30) and
        /// width 265, the browse button goes to (399,30), five pixels to its right.
        /// </summary>
        private void SetVisibilitySQL(bool sqlOn)
        {
            this.lblInstance.Visible = sqlOn;
            this.lblDatabaseName.Visible = sqlOn;
            this.txtDatabaseName.Visible = sqlOn;
            this.txtInstanceName.Visible = sqlOn;
            this.txtUserId.Visible = sqlOn;
            this.txtPassword.Visible = sqlOn;
            this.gbActions.Visible = sqlOn;
            this.chkUseIntegrated.Visible = sqlOn;

            this.lblUserId.Visible = sqlOn;
            this.lblPassword.Visible = sqlOn;

            this.txtFileName.Visible = !sqlOn;
            this.lblFileName.Visible = !sqlOn;
            this.btnFileName.Visible = !sqlOn;

            this.lblFileName.Location = this.lblInstance.Location;
            this.txtFileName.Location = this.txtInstanceName.Location;
            Point newLoc = new Point(txtFileName.Location.X + txtFileName.Width + 5, txtFileName.Location.Y);
            this.btnFileName.Location = newLoc;
        }

        /// <summary>
        /// Runs CreateDatabase with the instanceName and dbName fields rather than the text boxes.
        /// The buttons are disabled during the run and re-enabled in the finally block. Exceptions
        /// are shown and reported as false.
        /// </summary>
        private bool SetSqlServer()
        {
            try
            {
                this.SetButtons(false);
                if (this.chkCreateDbSchema.Checked)
                {
                    CreateDatabase(this.instanceName, this.dbName);
                    Application.DoEvents();
                }

            }
            catch (Exception excep)
            {
                MessageBox.Show("Error occurred attempting to setup SQL Server. " + excep.Message, ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                this.SetButtons(true);
            }
            return true;
        }

        /// <summary>
        /// Runs the ticked actions from the action button or from Startup. It checks that a
        /// password does not come without a user id, picks the success message, and then calls
        /// CreateDbms. exitOnInstall closes the form at the end even when the actions stop early.
        /// </summary>
        private void ProcessAction(bool exitOnInstall)
        {
            this.continueProcessing = true;
            string[] connectList = new string[] { this.connect };
            // Takes the user id from the "user id=" part of this.connect and falls back to the
            // text box when it is blank.
            this.userId = ParameterParser.GetPostfixText("user id=", connectList);
            if (this.userId.Trim().Length == 0)
            {
                this.userId = this.txtUserId.Text;
            }
            // A password with no user id stops here, before the try block, so the exitOnInstall
            // close at the end is not reached.
            if (this.userId.Trim().Length == 0 && this.txtPassword.Text.Trim().Length != 0)
            {
                MessageBox.Show("You must enter a User ID.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                String createdMsg = "Create completed.";
                String registerMsg = "Register completed successfully.  The database schema has been updated and connection information saved.";
                String msgToDisplay = createdMsg;

                // Only when "Register Database" is the sole ticked action does the message
                // describe a register instead of a create.
                if (!this.chkCreateDb.Checked && !this.chkCreateDbms.Checked && !this.chkCreateDbSchema.Checked && this.chkRegister.Checked)
                {
                    // user just wants to register
                    msgToDisplay = registerMsg;
                }

                // CreateDbms returns false when the installer process could not be started or its
                // catch block ran. Every other path returns true, and then the form shows the
                // success message and closes. So SetSqlServer and the update script below run only
                // after a failed CreateProcess.
                if (this.CreateDbms())
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show(msgToDisplay, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    this.Close();
                    return;
                }
                if (this.continueProcessing && this.SetSqlServer() && this.continueProcessing)
                {
                    // run script to update the database schema
                    this.RunUpdateDbScript();

                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    MessageBox.Show(msgToDisplay, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                    this.Close();
                    return;
                }
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
            if (exitOnInstall)
                this.Close();
        }

        private void btnProcessAction_Click(object sender, EventArgs e)
        {
            this.ProcessAction(false);
        }


        /// <summary>
        /// Requires, in this order, a database name, an instance name and, unless integrated
        /// security is ticked, a user id and a password. It focuses the first empty field and
        /// returns false. Whitespace-only entries count as empty.
        /// </summary>
        private bool ValidateSqlFields()
        {
            if (this.txtDatabaseName.Text.Trim().Length == 0)
            {
                MessageBox.Show("You must enter a Database Name.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.txtDatabaseName.Focus();
                return false;
            }

            if (this.txtInstanceName.Text.Trim().Length == 0)
            {
                MessageBox.Show("You must enter a SQL Instance Name.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.txtInstanceName.Focus();
                return false;
            }

            if (!this.chkUseIntegrated.Checked)
            {
                if (txtUserId.Text.Trim().Length == 0)
                {
                    MessageBox.Show("You must enter a User ID.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.txtUserId.Focus();
                    return false;
                }

                if (txtPassword.Text.Trim().Length == 0)
                {
                    MessageBox.Show("You must enter a Password.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.txtPassword.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the connection after validation and confirmation. Access is saved with empty
        /// credentials and integrated security off, and shows no success message. SQL Server is
        /// saved with its type text stripped of spaces, "SQLServer", which is the form Startup
        /// compares against on the next load.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!this.ValidateOk())
                return;

            if (this.cbDbType.Text == "Access")
            {
                this.connect = String.Format(AccessExample, this.txtFileName.Text);
            }
            else if (this.cbDbType.Text == "SQL Server")
            {
                if (!this.ValidateSqlFields())
                    return;

                this.BuildConnectStringSql();
            }

            if (MessageBox.Show("Are you sure you want to save the database configuration settings?", Application.ProductName,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                try
                {
                    if (this.cbDbType.Text == "Access")
                        EsSettings.SaveSettings(this.connect, "Access", String.Empty, String.Empty, false);
                    else
                    {
                        // The password is passed as typed; what SaveSettings does with it is up to
                        // EsSettings.
                        EsSettings.SaveSettings(this.connect, this.cbDbType.Text.ToString().Replace(" ", ""), this.txtUserId.Text, this.txtPassword.Text, this.chkUseIntegrated.Checked);
                        MessageBox.Show("Database configuration settings have been saved successfully.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception excep)
                {
                    MessageBox.Show("Error occurred attempting to save configuration settings.  " + excep.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// For SQL Server, copies the user id, instance and database name out of this.connect into
        /// fields; SetSqlServer later reads the instance and database name. Any '=' in the
        /// extracted text is removed, so "data source=.\SQLEXPRESS" yields ".\SQLEXPRESS".
        /// </summary>
        private void knMain_SelectedPageChanged(object sender, EventArgs e)
        {
            if (this.cbDbType.Text == "SQL Server")
            {
                if (this.connect.Length > 0)
                {
                    String[] conList = this.connect.Split(';');

                    this.userId = ParameterParser.GetPostfixText("user id", conList);
                    this.userId = this.userId.Replace("=", String.Empty);

                    this.instanceName = ParameterParser.GetPostfixText("data source", conList);
                    this.instanceName = this.instanceName.Replace("=", String.Empty);

                    this.dbName = ParameterParser.GetPostfixText("initial catalog", conList);
                    this.dbName = this.dbName.Replace("=", String.Empty);
                }
            }
        }

        /// <summary>
        /// enabled means integrated security is on. In that case the credential boxes and labels
        /// are hidden and the boxes are cleared, so any typed user id and password are lost.
        /// Otherwise they are shown with their contents kept.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            if (enabled)
            {
                txtUserId.Visible = false;
                txtPassword.Visible = false;
                txtUserId.Text = String.Empty;
                txtPassword.Text = String.Empty;
                lblUserId.Visible = false;
                lblPassword.Visible = false;
            }
            else
            {
                txtUserId.Visible = true;
                txtPassword.Visible = true;
                lblUserId.Visible = true;
                lblPassword.Visible = true;
            }
        }

        private void chkUseIntegrated_CheckedChanged(object sender, EventArgs e)
        {
            this.SetEnabled(this.chkUseIntegrated.Checked);

            // The suffix is always removed first, so toggling the box repeatedly never leaves two
            // copies. It is appended again only when the check box is enabled and the type is SQL
            // Server.
            this.connect = this.connect.Replace(";Integrated Security=SSPI", String.Empty);
            if (this.chkUseIntegrated.Enabled && this.cbDbType.Text == "SQL Server")
                this.connect += ";Integrated Security=SSPI";
        }

        private void btnFileName_Click(object sender, EventArgs e)
        {
            // The dialog result is not checked; whatever file name the dialog holds afterwards is
            // copied into the text box if it is not empty.
            fileDialog.ShowDialog();
            if (fileDialog.FileName != null && fileDialog.FileName.Length > 0)
                this.txtFileName.Text = fileDialog.FileName;
        }

        /// <summary>
        /// Hides the SQL controls first so every change starts from the Access layout. It then sets
        /// the type's default user id and shows the SQL controls for SQL Server. For SQL Server,
        /// SetEnabled runs after the default user id is written, so an integrated-security tick
        /// clears that default again.
        /// </summary>
        private void cbDbType_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            this.SetVisibilitySQL(false);

            this.ShowDatabaseExample();
            if (this.cbDbType.Text == "Access")
            {
                this.SetVisibilitySQL(false);
                this.currentDbms = DbmsName.Access;
            }
            else if (this.cbDbType.Text == "SQL Server")
            {
                this.SetVisibilitySQL(true);
                this.currentDbms = DbmsName.SQLServer;

                SetEnabled(this.chkUseIntegrated.CheckState == CheckState.Checked);
            }
        }

        private void SetSQLFieldLoc()
        {

        }
    }
}
