/*
 * Runs a Windows dialog that migrates an older product database, either an Access-style .sdb file
 * or a SQL Server database, into a new or existing SQL Server database. The user fills in source
 * and destination fields, and database lists load lazily when a drop-down gets focus. OK opens a
 * FrmStatus window that receives this form. StartMigration then resets the cached destination
 * helper, locks the inputs and runs one of two pipelines. Each pipeline removes any old linked
 * server named Sb323x, creates or picks the destination, links the source as Sb323x, and runs the
 * numbered schema and migration scripts. The linked server uses an Access provider or MSDASQL,
 * depending on the source. Progress goes to the status list box and the trace log, and
 * Application.DoEvents keeps the UI painting while the work runs synchronously on the UI thread.
 */
using System;
using System.Configuration;
using ReflectionIT.Common.Windows.Forms;
using System.Windows.Forms;
using System.Drawing;
using System.Data.OleDb;
using System.IO;
using System.Threading;
using System.Data.SqlClient;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Styles;

using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DatabaseMigration
{
	public class FrmDCP : Telerik.WinControls.UI.RadForm
	{
		/// <summary>
		/// Marker item in the destination list meaning "create a new database". CreateDb compares
		/// the selected item against it.
		/// </summary>
		internal const string DB_NEW="<new>";
		/// <summary>
		/// Placeholder first item in both database lists. OK validation and CreateDb treat a
		/// selection equal to it as "nothing chosen".
		/// </summary>
		private static string DB_SELECT="<Select>";
		/// <summary>
		/// Minimum and fallback size passed to CreateDatabase. A configured size below this is
		/// replaced by it.
		/// </summary>
		internal const int DEFAULT_DB_SIZE = 10;
		/// <summary>
		/// AppSettings key read by CreateDb for the new database size.
		/// </summary>
		private static string DATABASE_SIZE_KEY="DatabaseSize";
		internal static string MIGRATION_SCRIPT_KEY="MigrationScripts";
		/// <summary>
		/// Source connection helper, built once by GetSqlUtilSource and then reused for the form's
		/// lifetime.
		/// </summary>
		private SqlUtil scSource;
		private delegate SqlUtil sqlUtil();
		/// <summary>
		/// Destination connection helper. It is rebuilt on each GetSqlUtilDest call unless a
		/// migration is running.
		/// </summary>
		private SqlUtil  scDest;
		private const int ERROR_LOGIN= - 2147217843;
		/// <summary>
		/// Set through PreventUserExit. While true, GetSqlUtilDest hands back the same instance and
		/// closing the form asks for confirmation.
		/// </summary>
		private bool processingMigration=false;
		/// <summary>
		/// Created in btnOk_Click. StartMigration and the WriteStatus helpers dereference it, so
		/// they need OK to have been pressed first.
		/// </summary>
		private FrmStatus frmStatus;
		private string connectSource=string.Empty;
		private string connectDest=string.Empty;

		private string msg;
		/// <summary>
		/// Five placeholders: server, the use-self flag, the local login, then the remote user and
		/// remote password. Callers quote the text values with SqlQuote.
		/// </summary>
		private static string SQLLinkedLogin="EXEC sp_addlinkedsrvlogin '{0}', '{1}', {2}, '{3}', '{4}'";

		private System.Windows.Forms.OpenFileDialog ofdGetFile;
		private ReflectionIT.Common.Windows.Forms.WizardHeader wizardHeader1;
		private System.Windows.Forms.ImageList ilMain;
		private System.Windows.Forms.ToolTip ttMain;
		private System.Windows.Forms.PictureBox picRefreshSource;
		private System.Windows.Forms.PictureBox picRefreshDest;
		internal System.Windows.Forms.HelpProvider hlpDbMgmtHtml;
		private Telerik.WinControls.UI.RadButton btnOk;
		private Telerik.WinControls.UI.RadButton btnDeleteSource;
		private Telerik.WinControls.UI.RadButton btnCancel;
		private Telerik.WinControls.UI.RadButton btnHelp;
		internal Telerik.WinControls.UI.RadButton btnShowStatus;
		private Telerik.WinControls.UI.RadGroupBox gbSourceDb;
		private Telerik.WinControls.UI.RadGroupBox grpFileSource;
		private Telerik.WinControls.UI.RadTextBox txtFileSource;
		private Telerik.WinControls.UI.RadLabel radLabel10;
		private Telerik.WinControls.UI.RadGroupBox grpSqlSource;
		private Telerik.WinControls.UI.RadTextBox txtPwdSource;
		private Telerik.WinControls.UI.RadTextBox txtUserIdSource;
		private Telerik.WinControls.UI.RadTextBox txtSqlServerSource;
		private Telerik.WinControls.UI.RadDropDownList cbDbSource;
		private Telerik.WinControls.UI.RadLabel radLabel4;
		private Telerik.WinControls.UI.RadLabel radLabel3;
		private Telerik.WinControls.UI.RadLabel radLabel2;
		private Telerik.WinControls.UI.RadLabel radLabel1;
		private Telerik.WinControls.UI.RadRadioButton rbSqlServer;
		private Telerik.WinControls.UI.RadRadioButton rbSDB;
		private Telerik.WinControls.UI.RadGroupBox gbDestDb;
		private Telerik.WinControls.UI.RadDropDownList cbDbDest;
		private Telerik.WinControls.UI.RadTextBox txtPwdDest;
		private Telerik.WinControls.UI.RadTextBox txtUserIdDest;
		private Telerik.WinControls.UI.RadTextBox txtSqlServerDest;
		private Telerik.WinControls.UI.RadCheckBox chkRename;
		private Telerik.WinControls.UI.RadCheckBox chkDropDb;
		private Telerik.WinControls.UI.RadLabel radLabel8;
		private Telerik.WinControls.UI.RadLabel radLabel7;
		private Telerik.WinControls.UI.RadLabel radLabel6;
		private Telerik.WinControls.UI.RadLabel radLabel5;
		private Telerik.WinControls.UI.RadButton btnBrowse;
		private System.ComponentModel.IContainer components;


		private void GeneralThreadExceptions()
		{
		}

		/// <summary>
		/// Places the file-source group over the SQL group so the two can swap visibility. It also
		/// starts in file mode with OK disabled.
		/// </summary>
		public FrmDCP()
		{
			InitializeComponent();
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				grpSqlSource.Location=new Point(8, 48);
				grpFileSource.Location=new Point(grpSqlSource.Location.X, grpSqlSource.Location.Y);
				SetSqlFields(false);
				// The registry value is copied into the file box only when it has no "DATABASE="
				// part, so a stored SQL Server connection string is not mistaken for a file path.
				string cs=RegistryUtil.GetCurrentDatabase();
				if (cs!=null && cs.IndexOf("DATABASE=")<0 )
				{
					txtFileSource.Text=cs;
				}
				btnOk.Enabled=false;
				this.Text=System.Configuration.ConfigurationSettings.AppSettings["ProductName"] + " " + this.Text;
				txtPwdDest.Text=SqlUtil.GetConfigPassword();
				// Only the first word of ProductName goes into the header. With ProductName "Alpha
				// Beta", the description reads "Migrate a Alpha database...".
				string [] fw=System.Configuration.ConfigurationSettings.AppSettings["ProductName"].Split(' ');
				wizardHeader1.Description="Migrate a " + fw[0] + " database to the current version.";
				AdminHelp.SetHelp(this, hlpDbMgmtHtml, HelpTopics.DbMigration.ToString());
			}
			finally
			{
				Cursor.Current=Cursors.Default;
			}			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDCP));
			this.picRefreshSource = new System.Windows.Forms.PictureBox();
			this.picRefreshDest = new System.Windows.Forms.PictureBox();
			this.ofdGetFile = new System.Windows.Forms.OpenFileDialog();
			this.wizardHeader1 = new ReflectionIT.Common.Windows.Forms.WizardHeader();
			this.ilMain = new System.Windows.Forms.ImageList(this.components);
			this.ttMain = new System.Windows.Forms.ToolTip(this.components);
			this.hlpDbMgmtHtml = new System.Windows.Forms.HelpProvider();
			this.btnOk = new Telerik.WinControls.UI.RadButton();
			this.btnCancel = new Telerik.WinControls.UI.RadButton();
			this.btnHelp = new Telerik.WinControls.UI.RadButton();
			this.btnShowStatus = new Telerik.WinControls.UI.RadButton();
			this.gbSourceDb = new Telerik.WinControls.UI.RadGroupBox();
			this.grpFileSource = new Telerik.WinControls.UI.RadGroupBox();
			this.txtFileSource = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel10 = new Telerik.WinControls.UI.RadLabel();
			this.grpSqlSource = new Telerik.WinControls.UI.RadGroupBox();
			this.txtPwdSource = new Telerik.WinControls.UI.RadTextBox();
			this.txtUserIdSource = new Telerik.WinControls.UI.RadTextBox();
			this.txtSqlServerSource = new Telerik.WinControls.UI.RadTextBox();
			this.cbDbSource = new Telerik.WinControls.UI.RadDropDownList();
			this.btnDeleteSource = new Telerik.WinControls.UI.RadButton();
			this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.rbSqlServer = new Telerik.WinControls.UI.RadRadioButton();
			this.rbSDB = new Telerik.WinControls.UI.RadRadioButton();
			this.gbDestDb = new Telerik.WinControls.UI.RadGroupBox();
			this.cbDbDest = new Telerik.WinControls.UI.RadDropDownList();
			this.txtPwdDest = new Telerik.WinControls.UI.RadTextBox();
			this.txtUserIdDest = new Telerik.WinControls.UI.RadTextBox();
			this.txtSqlServerDest = new Telerik.WinControls.UI.RadTextBox();
			this.chkRename = new Telerik.WinControls.UI.RadCheckBox();
			this.chkDropDb = new Telerik.WinControls.UI.RadCheckBox();
			this.radLabel8 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel7 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
			this.btnBrowse = new Telerik.WinControls.UI.RadButton();
			((System.ComponentModel.ISupportInitialize)(this.picRefreshSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picRefreshDest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnOk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnShowStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gbSourceDb)).BeginInit();
			this.gbSourceDb.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grpFileSource)).BeginInit();
			this.grpFileSource.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtFileSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpSqlSource)).BeginInit();
			this.grpSqlSource.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtPwdSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserIdSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlServerSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDbSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnDeleteSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSqlServer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSDB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gbDestDb)).BeginInit();
			this.gbDestDb.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDbDest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPwdDest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserIdDest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlServerDest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkRename)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkDropDb)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnBrowse)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// picRefreshSource
			// 
			this.picRefreshSource.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshSource.Image")));
			this.picRefreshSource.Location = new System.Drawing.Point(296, 108);
			this.picRefreshSource.Name = "picRefreshSource";
			this.picRefreshSource.Size = new System.Drawing.Size(16, 16);
			this.picRefreshSource.TabIndex = 24;
			this.picRefreshSource.TabStop = false;
			this.ttMain.SetToolTip(this.picRefreshSource, "Refresh Database Name list");
			this.picRefreshSource.Click += new System.EventHandler(this.picRefreshSource_Click);
			// 
			// picRefreshDest
			// 
			this.picRefreshDest.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshDest.Image")));
			this.picRefreshDest.Location = new System.Drawing.Point(304, 102);
			this.picRefreshDest.Name = "picRefreshDest";
			this.picRefreshDest.Size = new System.Drawing.Size(16, 16);
			this.picRefreshDest.TabIndex = 25;
			this.picRefreshDest.TabStop = false;
			this.ttMain.SetToolTip(this.picRefreshDest, "Refresh Database Name list");
			this.picRefreshDest.Click += new System.EventHandler(this.picRefreshDest_Click);
			// 
			// ofdGetFile
			// 
			this.ofdGetFile.FileOk += new System.ComponentModel.CancelEventHandler(this.ofdGetFile_FileOk);
			// 
			// wizardHeader1
			// 
			this.wizardHeader1.BackColor = System.Drawing.Color.White;
			this.wizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
			this.wizardHeader1.Image = ((System.Drawing.Image)(resources.GetObject("wizardHeader1.Image")));
			this.wizardHeader1.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader1.Name = "wizardHeader1";
			this.wizardHeader1.Size = new System.Drawing.Size(466, 60);
			this.wizardHeader1.TabIndex = 82;
			this.wizardHeader1.Text = "Database Migration";
			// 
			// ilMain
			// 
			this.ilMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilMain.ImageStream")));
			this.ilMain.TransparentColor = System.Drawing.Color.Transparent;
			this.ilMain.Images.SetKeyName(0, "");
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(212, 405);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(294, 405);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(376, 405);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 24);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnShowStatus
			// 
			this.btnShowStatus.Location = new System.Drawing.Point(9, 405);
			this.btnShowStatus.Name = "btnShowStatus";
			this.btnShowStatus.Size = new System.Drawing.Size(80, 24);
			this.btnShowStatus.TabIndex = 4;
			this.btnShowStatus.Text = "Show Status";
			this.btnShowStatus.Click += new System.EventHandler(this.btnShowStatus_Click);
			// 
			// gbSourceDb
			// 
			this.gbSourceDb.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.gbSourceDb.Controls.Add(this.grpFileSource);
			this.gbSourceDb.Controls.Add(this.grpSqlSource);
			this.gbSourceDb.Controls.Add(this.rbSqlServer);
			this.gbSourceDb.Controls.Add(this.rbSDB);
			this.gbSourceDb.HeaderText = "Source database";
			this.gbSourceDb.Location = new System.Drawing.Point(9, 61);
			this.gbSourceDb.Name = "gbSourceDb";
			this.gbSourceDb.Size = new System.Drawing.Size(448, 192);
			this.gbSourceDb.TabIndex = 85;
			this.gbSourceDb.Text = "Source database";
			// 
			// grpFileSource
			// 
			this.grpFileSource.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.grpFileSource.Controls.Add(this.btnBrowse);
			this.grpFileSource.Controls.Add(this.txtFileSource);
			this.grpFileSource.Controls.Add(this.radLabel10);
			this.grpFileSource.HeaderText = "";
			this.grpFileSource.Location = new System.Drawing.Point(431, 25);
			this.grpFileSource.Name = "grpFileSource";
			this.grpFileSource.Size = new System.Drawing.Size(431, 132);
			this.grpFileSource.TabIndex = 7;
			// 
			// txtFileSource
			// 
			this.txtFileSource.Location = new System.Drawing.Point(88, 25);
			this.txtFileSource.Name = "txtFileSource";
			this.txtFileSource.Size = new System.Drawing.Size(239, 20);
			this.txtFileSource.TabIndex = 2;
			this.txtFileSource.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// radLabel10
			// 
			this.radLabel10.Location = new System.Drawing.Point(22, 25);
			this.radLabel10.Name = "radLabel10";
			this.radLabel10.Size = new System.Drawing.Size(59, 18);
			this.radLabel10.TabIndex = 1;
			this.radLabel10.Text = "File Name:";
			// 
			// grpSqlSource
			// 
			this.grpSqlSource.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.grpSqlSource.Controls.Add(this.picRefreshSource);
			this.grpSqlSource.Controls.Add(this.txtPwdSource);
			this.grpSqlSource.Controls.Add(this.txtUserIdSource);
			this.grpSqlSource.Controls.Add(this.txtSqlServerSource);
			this.grpSqlSource.Controls.Add(this.cbDbSource);
			this.grpSqlSource.Controls.Add(this.btnDeleteSource);
			this.grpSqlSource.Controls.Add(this.radLabel4);
			this.grpSqlSource.Controls.Add(this.radLabel3);
			this.grpSqlSource.Controls.Add(this.radLabel2);
			this.grpSqlSource.Controls.Add(this.radLabel1);
			this.grpSqlSource.HeaderText = "";
			this.grpSqlSource.Location = new System.Drawing.Point(8, 47);
			this.grpSqlSource.Name = "grpSqlSource";
			this.grpSqlSource.Size = new System.Drawing.Size(432, 135);
			this.grpSqlSource.TabIndex = 1;
			// 
			// txtPwdSource
			// 
			this.txtPwdSource.Location = new System.Drawing.Point(102, 81);
			this.txtPwdSource.Name = "txtPwdSource";
			this.txtPwdSource.PasswordChar = '*';
			this.txtPwdSource.Size = new System.Drawing.Size(192, 20);
			this.txtPwdSource.TabIndex = 2;
			// 
			// txtUserIdSource
			// 
			this.txtUserIdSource.Location = new System.Drawing.Point(102, 52);
			this.txtUserIdSource.Name = "txtUserIdSource";
			this.txtUserIdSource.Size = new System.Drawing.Size(192, 20);
			this.txtUserIdSource.TabIndex = 1;
			// 
			// txtSqlServerSource
			// 
			this.txtSqlServerSource.Location = new System.Drawing.Point(102, 21);
			this.txtSqlServerSource.Name = "txtSqlServerSource";
			this.txtSqlServerSource.Size = new System.Drawing.Size(192, 20);
			this.txtSqlServerSource.TabIndex = 0;
			this.txtSqlServerSource.Text = "localhost";
			this.txtSqlServerSource.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// cbDbSource
			// 
			this.cbDbSource.Location = new System.Drawing.Point(102, 108);
			this.cbDbSource.Name = "cbDbSource";
			this.cbDbSource.Size = new System.Drawing.Size(192, 20);
			this.cbDbSource.TabIndex = 3;
			this.cbDbSource.Enter += new System.EventHandler(this.cbDbSource_Enter);
			// 
			// btnDeleteSource
			// 
			this.btnDeleteSource.Location = new System.Drawing.Point(314, 106);
			this.btnDeleteSource.Name = "btnDeleteSource";
			this.btnDeleteSource.Size = new System.Drawing.Size(56, 24);
			this.btnDeleteSource.TabIndex = 4;
			this.btnDeleteSource.Text = "Delete";
			this.btnDeleteSource.Click += new System.EventHandler(this.btnDeleteSource_Click);
			// 
			// radLabel4
			// 
			this.radLabel4.Location = new System.Drawing.Point(8, 108);
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Size = new System.Drawing.Size(88, 18);
			this.radLabel4.TabIndex = 3;
			this.radLabel4.Text = "Database Name:";
			// 
			// radLabel3
			// 
			this.radLabel3.Location = new System.Drawing.Point(8, 81);
			this.radLabel3.Name = "radLabel3";
			this.radLabel3.Size = new System.Drawing.Size(56, 18);
			this.radLabel3.TabIndex = 2;
			this.radLabel3.Text = "Password:";
			// 
			// radLabel2
			// 
			this.radLabel2.Location = new System.Drawing.Point(8, 52);
			this.radLabel2.Name = "radLabel2";
			this.radLabel2.Size = new System.Drawing.Size(45, 18);
			this.radLabel2.TabIndex = 1;
			this.radLabel2.Text = "User ID:";
			// 
			// radLabel1
			// 
			this.radLabel1.Location = new System.Drawing.Point(8, 21);
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Size = new System.Drawing.Size(63, 18);
			this.radLabel1.TabIndex = 0;
			this.radLabel1.Text = "SQL Server:";
			// 
			// rbSqlServer
			// 
			this.rbSqlServer.Location = new System.Drawing.Point(177, 25);
			this.rbSqlServer.Name = "rbSqlServer";
			this.rbSqlServer.Size = new System.Drawing.Size(123, 18);
			this.rbSqlServer.TabIndex = 0;
			this.rbSqlServer.TabStop = false;
			this.rbSqlServer.Text = "SQL Server database";
			this.rbSqlServer.CheckStateChanged += new System.EventHandler(this.rbSqlServer_CheckedChanged);
			// 
			// rbSDB
			// 
			this.rbSDB.CheckState = System.Windows.Forms.CheckState.Checked;
			this.rbSDB.Location = new System.Drawing.Point(18, 25);
			this.rbSDB.Name = "rbSDB";
			this.rbSDB.Size = new System.Drawing.Size(85, 18);
			this.rbSDB.TabIndex = 0;
			this.rbSDB.Text = "Database file";
			this.rbSDB.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
			this.rbSDB.CheckStateChanged += new System.EventHandler(this.rbSDB_CheckedChanged);
			// 
			// gbDestDb
			// 
			this.gbDestDb.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.gbDestDb.Controls.Add(this.picRefreshDest);
			this.gbDestDb.Controls.Add(this.cbDbDest);
			this.gbDestDb.Controls.Add(this.txtPwdDest);
			this.gbDestDb.Controls.Add(this.txtUserIdDest);
			this.gbDestDb.Controls.Add(this.txtSqlServerDest);
			this.gbDestDb.Controls.Add(this.chkRename);
			this.gbDestDb.Controls.Add(this.chkDropDb);
			this.gbDestDb.Controls.Add(this.radLabel8);
			this.gbDestDb.Controls.Add(this.radLabel7);
			this.gbDestDb.Controls.Add(this.radLabel6);
			this.gbDestDb.Controls.Add(this.radLabel5);
			this.gbDestDb.HeaderText = "Destination database";
			this.gbDestDb.Location = new System.Drawing.Point(9, 254);
			this.gbDestDb.Name = "gbDestDb";
			this.gbDestDb.Size = new System.Drawing.Size(448, 141);
			this.gbDestDb.TabIndex = 0;
			this.gbDestDb.Text = "Destination database";
			// 
			// cbDbDest
			// 
			this.cbDbDest.Location = new System.Drawing.Point(110, 102);
			this.cbDbDest.Name = "cbDbDest";
			this.cbDbDest.Size = new System.Drawing.Size(192, 20);
			this.cbDbDest.TabIndex = 5;
			this.cbDbDest.Enter += new System.EventHandler(this.cbDbDest_Enter);
			// 
			// txtPwdDest
			// 
			this.txtPwdDest.Location = new System.Drawing.Point(110, 75);
			this.txtPwdDest.Name = "txtPwdDest";
			this.txtPwdDest.PasswordChar = '*';
			this.txtPwdDest.Size = new System.Drawing.Size(192, 20);
			this.txtPwdDest.TabIndex = 4;
			// 
			// txtUserIdDest
			// 
			this.txtUserIdDest.Location = new System.Drawing.Point(110, 48);
			this.txtUserIdDest.Name = "txtUserIdDest";
			this.txtUserIdDest.Size = new System.Drawing.Size(192, 20);
			this.txtUserIdDest.TabIndex = 3;
			// 
			// txtSqlServerDest
			// 
			this.txtSqlServerDest.Location = new System.Drawing.Point(110, 21);
			this.txtSqlServerDest.Name = "txtSqlServerDest";
			this.txtSqlServerDest.Size = new System.Drawing.Size(192, 20);
			this.txtSqlServerDest.TabIndex = 0;
			this.txtSqlServerDest.Text = "localhost";
			// 
			// chkRename
			// 
			this.chkRename.Location = new System.Drawing.Point(307, 32);
			this.chkRename.Name = "chkRename";
			this.chkRename.Size = new System.Drawing.Size(110, 18);
			this.chkRename.TabIndex = 2;
			this.chkRename.Text = "Rename Database";
			// 
			// chkDropDb
			// 
			this.chkDropDb.Location = new System.Drawing.Point(307, 14);
			this.chkDropDb.Name = "chkDropDb";
			this.chkDropDb.Size = new System.Drawing.Size(139, 18);
			this.chkDropDb.TabIndex = 1;
			this.chkDropDb.Text = "Delete Source Database";
			// 
			// radLabel8
			// 
			this.radLabel8.Location = new System.Drawing.Point(8, 102);
			this.radLabel8.Name = "radLabel8";
			this.radLabel8.Size = new System.Drawing.Size(88, 18);
			this.radLabel8.TabIndex = 3;
			this.radLabel8.Text = "Database Name:";
			// 
			// radLabel7
			// 
			this.radLabel7.Location = new System.Drawing.Point(8, 75);
			this.radLabel7.Name = "radLabel7";
			this.radLabel7.Size = new System.Drawing.Size(56, 18);
			this.radLabel7.TabIndex = 2;
			this.radLabel7.Text = "Password:";
			// 
			// radLabel6
			// 
			this.radLabel6.Location = new System.Drawing.Point(8, 48);
			this.radLabel6.Name = "radLabel6";
			this.radLabel6.Size = new System.Drawing.Size(45, 18);
			this.radLabel6.TabIndex = 1;
			this.radLabel6.Text = "User ID:";
			// 
			// radLabel5
			// 
			this.radLabel5.Location = new System.Drawing.Point(8, 21);
			this.radLabel5.Name = "radLabel5";
			this.radLabel5.Size = new System.Drawing.Size(63, 18);
			this.radLabel5.TabIndex = 0;
			this.radLabel5.Text = "SQL Server:";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(327, 22);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 24);
			this.btnBrowse.TabIndex = 3;
			this.btnBrowse.Text = "...";
			this.ttMain.SetToolTip(this.btnBrowse, "Browse");
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// FrmDCP
			// 
			this.ClientSize = new System.Drawing.Size(466, 437);
			this.Controls.Add(this.gbDestDb);
			this.Controls.Add(this.gbSourceDb);
			this.Controls.Add(this.btnShowStatus);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.wizardHeader1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmDCP";
			this.RootElement.ApplyShapeToControl = true;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Database Migration";
			this.Activated += new System.EventHandler(this.FrmDCP_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmDCP_Closing);
			this.Load += new System.EventHandler(this.FrmDCP_Load);
			((System.ComponentModel.ISupportInitialize)(this.picRefreshSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picRefreshDest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnOk)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnShowStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gbSourceDb)).EndInit();
			this.gbSourceDb.ResumeLayout(false);
			this.gbSourceDb.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grpFileSource)).EndInit();
			this.grpFileSource.ResumeLayout(false);
			this.grpFileSource.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtFileSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpSqlSource)).EndInit();
			this.grpSqlSource.ResumeLayout(false);
			this.grpSqlSource.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtPwdSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserIdSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlServerSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDbSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnDeleteSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSqlServer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSDB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gbDestDb)).EndInit();
			this.gbDestDb.ResumeLayout(false);
			this.gbDestDb.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbDbDest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPwdDest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserIdDest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlServerDest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkRename)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkDropDb)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnBrowse)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Toggles between the file and SQL source panels. The rename box appears only in SQL mode.
		/// The delete-source box appears only when the trimmed, case-insensitive server names
		/// match, so " LocalHost" and "localhost" count as the same server.
		/// </summary>
		private void SetSqlFields(bool on)
		{
			grpFileSource.Visible=!on;
			grpSqlSource.Visible=on;
			chkRename.Visible=on;
			if (txtSqlServerSource.Text.Trim().ToUpper() == txtSqlServerDest.Text.Trim().ToUpper() )
			{
				chkDropDb.Visible=true;
			}
			else
			{
				chkDropDb.Visible=false;
			}

		}
		private void rbSDB_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetSqlFields(false);
		}

		private void rbSqlServer_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetSqlFields(true);
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Sets the default file name, filter and title each time before the dialog opens. The
			// chosen path reaches txtFileSource through the FileOk handler.
			ofdGetFile.FileName = "sb32.sdb";
			ofdGetFile.InitialDirectory = System.Windows.Forms.Application.ExecutablePath;
			ofdGetFile.Filter = System.Configuration.ConfigurationSettings.AppSettings["ProductName"] + " database files (*.sdb)|*.sdb|All files(*.*)|*.*";
			ofdGetFile.DefaultExt = "*.sdb";
			ofdGetFile.Title = "Open " + System.Configuration.ConfigurationSettings.AppSettings["ProductName"] + " database file (.sdb)";
			ofdGetFile.ShowDialog();
		}

		private void ofdGetFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			txtFileSource.Text = ofdGetFile.FileName.ToString();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// The helper is built only on the first call, from the user, database and server fields at
		/// that moment. Later edits to those fields do not change the returned instance until the
		/// form is recreated.
		/// </summary>
		private SqlUtil GetSqlUtilSource()
		{
			if (scSource==null)
			{
				string connect=String.Format(FrmSelection.SqlServerTmpl, 
									txtUserIdSource.Text, 
									cbDbSource.Text,
									txtSqlServerSource.Text);

				scSource=new SqlUtil(connect, txtUserIdSource.Text, txtPwdSource.Text);
			}
			return scSource;
		}
		/// <summary>
		/// Unlike the source helper, this builds a new SqlUtil from the current destination fields
		/// on every call outside a migration. During a migration one instance is reused, so its DbName is kept.
		/// </summary>
		private SqlUtil GetSqlUtilDest()
		{
			if (processingMigration && scDest!=null)
			{
				return scDest;
			}

			string connect=String.Format(FrmSelection.SqlServerTmpl, 
										txtUserIdDest.Text, 
										cbDbDest.Text,
										txtSqlServerDest.Text);

			scDest=new SqlUtil(connect, txtUserIdDest.Text, txtPwdDest.Text);
			return scDest;

		}
		/// <summary>
		/// Doubles single quotes so a value can sit inside a T-SQL string literal. For example,
		/// O'Brien becomes O''Brien. A null value is returned unchanged.
		/// </summary>
		private static string SqlQuote(string value)
		{
			return value==null ? value : value.Replace("'", "''");
		}
		/// <summary>
		/// Appends to the status window and the info trace. DoEvents lets the list repaint between
		/// long synchronous SQL calls.
		/// </summary>
		private void WriteStatus(string msg)
		{
			this.frmStatus.lbStatus.Items.Add(msg);
			MyTrace.WriteInfo(msg);
			Application.DoEvents();
		}
		private void WriteStatusError(string msg)
		{
			this.frmStatus.lbStatus.Items.Add(msg);
			MyTrace.WriteLineError(msg);
			Application.DoEvents();
		}

		/// <summary>
		/// Drops the Sb323x linked server and its logins so a later sp_addlinkedserver with the
		/// same name can run. It runs at the start of both pipelines and again after a SQL Server
		/// link fails or the migration script finishes. Failures never propagate.
		/// </summary>
		private void RemoveLinkedServer()
		{
			try
			{
				WriteStatus("Remove any existing database linked server (Sb323x).");
				string linkedRemove="exec sp_dropserver 'Sb323x', 'droplogins'";
				this.GetSqlUtilDest().Execute("Remove Linked Server", linkedRemove);
				WriteStatus("Successfully removed linked server.");
			}
			catch (SqlException sqlex)
			{
				// Error number 15015 is swallowed without a status line. Any other SqlException
				// number only produces a warning.
				if(sqlex.Number != 15015)
				{
					this.WriteStatusError("Warning: Linked server may not exist. " + sqlex.ToString());
				}

			}
			catch (Exception ex)
			{ 
				// Handles a SqlException that arrives wrapped by the helper. A non-SQL inner
				// exception is ignored silently.
				if (ex.InnerException is SqlException && ((SqlException) ex.InnerException).Number != 15015)
				{
					this.WriteStatusError("Warning: Linked server may not exist. " + ex.ToString());
				}
			}
		}
		/// <summary>
		/// Fills dbName through ref. With the &lt;new&gt; marker selected, the name comes from a
		/// prompt if the text still reads &lt;new&gt;, otherwise from the typed text. Any other
		/// selection uses the selected name as is. Returns false when the prompt yields null or
		/// creation throws.
		/// </summary>
		private bool CreateDb(ref string dbName)
		{
			string tmpPath=null;
			if (this.cbDbDest.SelectedItem.ToString()==FrmDCP.DB_SELECT)
			{
				MessageBox.Show("You must select a destination database.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
				cbDbDest.Focus();
			}

			if (this.cbDbDest.SelectedItem.ToString()==FrmDCP.DB_NEW)
			{
				if (this.cbDbDest.Text==FrmDCP.DB_NEW)
				{
					dbName=GetSqlUtilDest().GetDatabaseName();
				}
				else
				{
					dbName=this.cbDbDest.Text;
				}
				if (dbName==null)
				{
					return false;
				}
				try
				{
					// A missing or non-numeric DatabaseSize throws here and ends in the catch,
					// which returns false. A value of 5 becomes 10, and a value of 25 stays 25.
					int size=Convert.ToInt32(ConfigurationSettings.AppSettings[FrmDCP.DATABASE_SIZE_KEY].ToString().Trim());
					if (size<10)
					{
						size=FrmDCP.DEFAULT_DB_SIZE;
					}

					// A separate connection to master, built only to look up the master data-file
					// folder. The new file then lands beside it, e.g. name Sales gives
					// <folder>\Sales_Data.MDF.
					string connect=String.Format("initial catalog=master;data source={0};Connect Timeout=30;UserId={1};Password={2}", 
											this.txtSqlServerDest.Text, 
											this.txtUserIdDest.Text,
											this.txtPwdDest.Text);

					tmpPath=SqlUtil.GetMasterDBPath(connect);
					//Set up the default db
					this.GetSqlUtilDest().DbName="master";
					this.WriteStatus("Creating SQL Server database (" + dbName + ").");
					// During a migration GetSqlUtilDest returns one shared instance, so DbName is
					// switched to master before CREATE DATABASE and then switched to the new name.
					// Later steps run against the new database.
					GetSqlUtilDest().CreateDatabase(dbName, size, tmpPath + "\\" + dbName + "_Data.MDF");
					this.WriteStatus("SQL Server database (" + dbName + ") has been created successfully.");
					//reset the active db to the newly created db.
					this.GetSqlUtilDest().DbName=dbName;
				}
				catch (Exception ex)
				{
					WriteStatusError("Unable to create database (" + dbName + ") " + ex.Message);
					return false;
				}
			}
			else
			{
				dbName=this.cbDbDest.SelectedItem.ToString();
			}

			return true;
		}
		/// <summary>
		/// Splits a script at a newline followed by GO and any whitespace, as the regex reads. For
		/// example, "A\nGO\r\nB" yields "A" and "B". The match is case-sensitive and needs the
		/// newline before GO.
		/// </summary>
		private string [] ParseSqlString(string sql)
		{
			string splitOn="\\nGO\\s*";
			return System.Text.RegularExpressions.Regex.Split(sql, splitOn);
		}
		/// <summary>
		/// Reads DBCreateScript.1.sql, .2.sql and so on from the SQL Server subfolder of the script
		/// base, stopping at the first missing number. Each file's batches run in order against
		/// dbName. The leading newline lets a GO on the first line of the text still split.
		/// </summary>
		private bool CreateSchema(ref string dbName)
		{
			System.Text.StringBuilder fileBuild=new System.Text.StringBuilder();
			try
			{
				fileBuild.Append("\n");
				string scriptBase=SqlUtil.GetScriptBaseLocation();
				string dbScript=scriptBase;
				int filePrefix=0;
				FileUtil fileUtil=new FileUtil();
				this.WriteStatus("Creating database schema.");
				//Set up the default db
				this.GetSqlUtilDest().DbName=dbName;
				bool processed=false;
				while(true)
				{
					filePrefix++;
					dbScript=scriptBase + "\\SQL Server\\DBCreateScript." + filePrefix + ".sql";
					if (!File.Exists(dbScript))
					{
						break;
					}
					// The builder is emptied after each executed batch, so each new file's text is
					// normally split on its own rather than together with earlier files.
					fileBuild.Append(fileUtil.GetFileContents(dbScript));
					string [] batch=ParseSqlString(fileBuild.ToString());
					for (int i=0; i<batch.Length; i++)
					{
						try
						{
							//Process the schema
							SqlUtil su=GetSqlUtilDest();
							su.DbName=dbName;

							MyTrace.WriteLineInfo("Processing schema file (" + dbScript + ").");

							// Empty pieces, such as those produced by a trailing GO, are skipped
							// instead of being sent to the server.
							if (batch[i].Trim().Length!=0)
							{
								su.Execute("Run SQL Migration Script Build Schema (" + dbScript + " batch " + i + ").", batch[i]);
							}

							//Clean out the string builder for the next group.
							fileBuild.Remove(0, fileBuild.ToString().Length);
							// Set once any batch is handled, even an empty one. If no numbered
							// file exists at all, the check below reports the first name tried,
							// with number 1.
							processed=true;
						}
						catch (Exception ex)
						{
							MessageBox.Show("Error occurred attempting to create the database.  " + ex.Message, System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
							MyTrace.WriteLineErrorEx(ex.Message, ex);
							return false;
						}
					}
				}
				if (!processed)
				{
					MessageBox.Show("Unable to find script file (" + dbScript + ").  Database schema was not created.");
					return false;
				}
				this.WriteStatus("Created the database schema successfully.");
			}
			catch(Exception ex)
			{
				WriteStatusError("Unable to create database (" + dbName + ") schema. " + ex.ToString());
				return false;
			}
			return true;
		}

		private void MigrationDone(string dbName)
		{
			msg="The database (" + dbName + ") has been created and the data migration has completed successfully.";
			WriteStatus(msg);
			MessageBox.Show(msg, System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private bool ProcessMigrateScript(string dbName)
		{
			string migrateScript=null;
			int filePrefix=0;
			try
			{
				while(true)
				{
					filePrefix++;
					//Dynamically get the migration script folder.
					migrateScript=SqlUtil.GetScriptBaseLocation();
					migrateScript+="\\MigrationScript." + filePrefix.ToString() + ".Sql";

					if (!File.Exists(migrateScript))
					{
						break;
					}
					FileUtil fileUtil=new FileUtil();
 
					string txt=fileUtil.GetFileContents(migrateScript);
					
					this.WriteStatus("Start database migration script (" + migrateScript + ").");
					//Old SDB destination db name change.
					txt=txt.Replace("@sbOldDbName", "Sb323x" + dbName);

					// Each migration file is sent as one command, not split on GO as the schema
					// scripts are.
					GetSqlUtilDest().Execute("Run SQL Migration Script (" + migrateScript + ").", txt);
					this.WriteStatus("Completed database migration script (" + migrateScript + ").");
				}
			}
			catch(Exception ex)
			{
				WriteStatusError("An error occurred in processing migration script.  Script number (" + filePrefix.ToString() + "). " + ex.ToString());
				return false;
			}
			finally
			{
				// Logged in every case, including after an error was reported above.
				this.WriteStatus("Completed processing of data migration.");
			} 
			return true;
		}

		/// <summary>
		/// Runs dbUpdateScript.sql from MigrationScripts\SQL Server beside the executable, batch by
		/// batch. A missing file shows an error and returns false, so the migration is not reported
		/// as done.
		/// </summary>
		private bool UpdateScript()
		{
			//Execute the current data base update script file
			string dbScript=Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\"));
			dbScript=System.IO.Path.Combine(dbScript, "MigrationScripts\\SQL Server\\dbUpdateScript.sql");
			System.Text.StringBuilder fileBuild=new System.Text.StringBuilder();
			FileUtil fileUtil=new FileUtil();

			if (System.IO.File.Exists(dbScript))
			{
				fileBuild.Append(fileUtil.GetFileContents(dbScript));
				string [] batch=ParseSqlString(fileBuild.ToString());
				for (int i=0; i<batch.Length; i++)
				{
					try
					{
						//Process the schema
						MyTrace.WriteLineInfo("Processing schema file (" + dbScript + ").");
						if (batch[i].Trim().Length!=0)
						{
							GetSqlUtilDest().Execute("Run update script (" + dbScript + " batch " + i + ").", batch[i]);
						}
						//Clean out the string builder for the next group.
						fileBuild.Remove(0, fileBuild.ToString().Length);
					}
					catch (Exception ex)
					{
						MessageBox.Show("Error occurred attempting to create the database.  " + ex.Message, System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
						MyTrace.WriteLineErrorEx(ex.Message, ex);
						return false;
					}
				}
			}
			else
			{
				MessageBox.Show("Unable to find script file (" + dbScript + ").  Database update schema script was not processed.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// File-source pipeline. A failed linked-server setup only logs a warning and the run
		/// continues, unlike the SQL Server pipeline. Only this pipeline runs UpdateScript. The
		/// final message names the source file path, not the destination database.
		/// </summary>
		private void ProcessMigrationSDB()
		{
			this.WriteStatus("Start database migration processing.");
			string dbName=null;
			this.RemoveLinkedServer();
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			//If the database could not be created skip.
			if (!this.CreateDb(ref dbName))
			{
				return;
			}
			try
			{
				sb=new System.Text.StringBuilder();
				//Create a link to access97
				this.WriteStatus("Add Access linked server (" + this.txtFileSource.Text + ").");
				// Registers the .sdb file as linked server Sb323x through the Jet 4.0 OLE DB
				// provider. It also maps the destination user to the Admin login with no password,
				// and both statements go in one batch.
				sb.AppendFormat("exec sp_addlinkedserver 'Sb323x', 'Access 97', 'Microsoft.Jet.OLEDB.4.0', '{0}'", SqlQuote(txtFileSource.Text));
				sb.Append("\nexec sp_addlinkedsrvlogin 'Sb323x', false, '").Append(SqlQuote(this.txtUserIdDest.Text)).Append("', 'Admin', NULL");
				sb.ToString();

				this.GetSqlUtilDest().Execute("Add the link to the Access database (" + this.txtFileSource.Text + ").", sb.ToString());
				this.WriteStatus("Completed add Access linked server (" + this.txtFileSource.Text + ").");
				this.WriteStatus("Logon to linked server with default security.");
				//Setup the logon using defaults.
				this.GetSqlUtilDest().Execute("Logon To Linked Server", "exec sp_addlinkedsrvlogin 'Sb323x', true, NULL, NULL, NULL");
				this.WriteStatus("Logon to linked server completed successfully.");
			}
			catch (Exception ex)
			{
				WriteStatusError("Unable to add Access database link (" + this.txtFileSource.Text + ").  Continuing..." + ex.ToString());
			}
			//Create all the schema
			if (!this.CreateSchema(ref dbName))
			{
				return;
			}
			//Create the data migration.
			if (!this.ProcessMigrateScript("..."))
			{
				return;
			}
			//Execute the update script
			if (!this.UpdateScript())
			{
				return;
			}
			this.MigrationDone(this.txtFileSource.Text);
		}
		/// <summary>
		/// SQL Server pipeline. The source is linked as Sb323x through MSDASQL with an ODBC
		/// connection string built from the source fields. Any failure while linking removes the
		/// link and stops. After the migration script, the link is dropped, and the optional rename
		/// step replaces the source database by name.
		/// </summary>
		private void ProcessMigrationSQLServer()
		{
			this.WriteStatus("Start database migration processing.");
			string dbName=null;
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			this.RemoveLinkedServer();
			//If the database could not be created skip.
			if (!this.CreateDb(ref dbName))
			{
				return;
			}
			try
			{
				this.WriteStatus("Add linked SQL Server (" + this.cbDbSource.SelectedItem.ToString() + ").");
				sb=new System.Text.StringBuilder();
				//Create a link to the sqlserver db
				string connect="DRIVER={SQL Server};SERVER=" + txtSqlServerSource.Text +
					";UID=" + txtUserIdSource.Text + 
					";PWD=" + txtPwdSource.Text +
					";Initial Catalog=" + cbDbSource.SelectedItem.ToString();

				// The whole ODBC string, including the source password, is quoted once and passed
				// as @provstr.
				sb.AppendFormat("exec sp_addlinkedserver @srvProduct = '{0}', @server = '{1}', @provider='{2}', @provstr='{3}'", 
					"SQLServer", 
					"Sb323x", 
					"MSDASQL",
					SqlQuote(connect));

				this.GetSqlUtilDest().Execute("Add the link to the SQL Server database (" + this.cbDbSource.SelectedItem.ToString() + ").", sb.ToString());
				this.WriteStatus("Completed add linked SQL Server (" + this.cbDbSource.SelectedItem.ToString() + ").");

				this.WriteStatus("Logon to linked server.");
				string loginScript=String.Format(SQLLinkedLogin, "sb323x", "false", "null", SqlQuote(this.txtUserIdSource.Text), SqlQuote(this.txtPwdSource.Text));
				//Setup the logon using defaults.
				this.GetSqlUtilDest().Execute("Logon To Linked Server", loginScript);
				this.WriteStatus("Logon to linked server completed successfully.");
			}
			catch (SqlException ex)
			{ 
				MessageBox.Show(this.GetSqlUtilDest().FormatSqlErrors("logon", ex), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.RemoveLinkedServer();
				return;
			}
			catch (Exception ex)
			{
				WriteStatusError("Unable to add SQL Server database link (" + this.cbDbSource.SelectedItem.ToString() + "). " + ex.ToString());
				this.RemoveLinkedServer();
				return;
			}

			//Create all the schema
			if (!this.CreateSchema(ref dbName))
			{
				return;
			}
			//Create the data migration.
			//We are using a linked server, migration script will have qualifier for source database.
			if (!this.ProcessMigrateScript("." + this.cbDbSource.Text + ".dbo."))
			{
				return;
			}

			//Done with the migration, remove the liked server.
			this.RemoveLinkedServer();

			// Runs only with Rename checked and the same server named on both sides (trimmed,
			// case-insensitive). The source database is dropped first and the new one then takes
			// its name, so the source's data exists only in the new copy from here on.
			if (this.chkRename.Checked && txtSqlServerSource.Text.Trim().ToUpper() == txtSqlServerDest.Text.Trim().ToUpper())
			{
				this.WriteStatus("Dropping original database (" + cbDbSource.SelectedItem.ToString() + ").");
				this.GetSqlUtilDest().DropDatabase(cbDbSource.SelectedItem.ToString());
				this.WriteStatus("Database (" + cbDbSource.SelectedItem.ToString() + ") dropped successfully.");
				this.WriteStatus("Renaming (" + this.cbDbDest.SelectedItem.ToString() + ") to (" + this.cbDbSource.SelectedItem.ToString() + ").");
				this.GetSqlUtilDest().RenameDb(dbName, cbDbSource.SelectedItem.ToString());
				this.WriteStatus("Rename completed successfully.");
			}
			this.MigrationDone(dbName);
		}
		/// <summary>
		/// Ties the running flag to disabling OK, Help and both input groups. Cancel is left
		/// enabled, so closing goes through the confirmation in FrmDCP_Closing.
		/// </summary>
		private void PreventUserExit(bool on)
		{
			processingMigration=on;
			btnOk.Enabled=!on;
			btnHelp.Enabled=!on;
			gbSourceDb.Enabled=!on;
			gbDestDb.Enabled=!on;
		}
		/// <summary>
		/// Entry point for the actual run. It expects frmStatus to exist, which btnOk_Click
		/// arranges before showing that window.
		/// </summary>
		public void StartMigration()
		{
			bool processedOk=false;
			Cursor.Current=Cursors.WaitCursor;
			try
			{
				//Disable the buttons since we cannot cancel this intentionally.
				scDest=null;
				PreventUserExit(true);
				//Clear the list box.
				frmStatus.lbStatus.Items.Clear();
				// Set before either pipeline runs, so a pipeline that stops early or throws still
				// leaves the form in the Done state. Only a failure before this line re-enables
				// the inputs.
				processedOk=true;
				if (this.rbSDB.CheckState==CheckState.Checked)
				{
					this.ProcessMigrationSDB();
				}
				else
				{
					this.ProcessMigrationSQLServer();
				}
				// The bar is set to 1 and then to 500, which the adjacent comment calls the
				// maximum.
				frmStatus.pbMain.Value1=1;
				//Go to max.
				frmStatus.pbMain.Value1=500;
			}
			catch (SqlException ex)
			{
				MessageBox.Show(this.GetSqlUtilDest().FormatSqlErrors("process migration", ex), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Unexpected error occurred contact OnLine ToolWorks Corporation for assistance. " + ex.ToString(), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				processingMigration=false;
				if (processedOk)
				{
					this.btnOk.Enabled=true;
					this.btnHelp.Enabled=true;
					this.btnOk.Text="Done";
					btnCancel.Enabled=false;
				}
				else
				{
					this.PreventUserExit(false);
				}
				Cursor.Current=Cursors.Default;
			}

		}

		/// <summary>
		/// Once a run has finished the button reads Done and just closes the form. Otherwise it
		/// validates the selections and opens the status window, with no migration started here.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			//Process the migration
			if (this.btnOk.Text=="Done")
			{
				this.Close();
				return;
			}

			if (this.rbSqlServer.CheckState==CheckState.Checked && this.cbDbSource.SelectedItem.ToString()==FrmDCP.DB_SELECT)
			{
				MessageBox.Show("You must select a source database.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
				cbDbSource.Focus();
				return;
			}

			if (this.cbDbDest.SelectedItem==null ||
				this.cbDbDest.SelectedItem.ToString()==FrmDCP.DB_SELECT)
			{
				MessageBox.Show("You must select a destination database.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
				cbDbDest.Focus();
				return;
			}

			// Blocks equal source and destination names. The source selection is consulted only
			// when it is not null, which is typical in file mode.
			if (this.cbDbSource.SelectedItem!=null && this.cbDbDest.SelectedItem.ToString()==this.cbDbSource.SelectedItem.ToString())
			{
				MessageBox.Show("The Source and Destination database names cannot be the same.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
				cbDbDest.Focus();
				return;
			}

			this.frmStatus=new FrmStatus(this);
			frmStatus.Show();
		}

		/// <summary>
		/// Asks for confirmation only while the running flag is set. Choosing Cancel keeps the form
		/// open.
		/// </summary>
		private void FrmDCP_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			DialogResult rc=System.Windows.Forms.DialogResult.OK;
			if (processingMigration)
			{
				rc=MessageBox.Show("The database migration has not completed.  Exiting now will leave the source database in an inconsistent state.  " + System.Configuration.ConfigurationSettings.AppSettings["ProductName"] + " will not be able to process using this database.  Are you sure you want to exit?", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				if (rc==DialogResult.Cancel)
				{
					e.Cancel=true;
					return;
				}
			}
		}
		private void btnShowStatus_Click(object sender, System.EventArgs e)
		{
			if (this.frmStatus!=null)
			{
				frmStatus.Show();
			}
		}
		/// <summary>
		/// Only ever enables OK and never disables it again. Once all four destination-and-file
		/// conditions hold, clearing a field later leaves OK enabled.
		/// </summary>
		private void EnabledOkSDB()
		{
			if (txtFileSource.Text.Length!=0 &&
				txtSqlServerDest.Text.Length!=0 &&
				txtUserIdDest.Text.Length!=0 &&
				cbDbDest.SelectedIndex>=0)
			{
				btnOk.Enabled=true;
			}
		}

		/// <summary>
		/// Same rule as the file variant, extended to the three source fields, and likewise never
		/// disables OK.
		/// </summary>
		private void EnabledOkSQL()
		{
			if (txtSqlServerSource.Text.Length!=0 &&
				txtUserIdSource.Text.Length!=0 &&
				cbDbSource.SelectedIndex>=0 &&
				txtSqlServerDest.Text.Length!=0 &&
				txtUserIdDest.Text.Length!=0 &&
				cbDbDest.SelectedIndex>=0)
			{
				btnOk.Enabled=true;
			}
		}
		/// <summary>
		/// Shared TextChanged handler for the file path and source server boxes. It picks the
		/// enable rule by source mode.
		/// </summary>
		private void Control_TextChanged(object sender, System.EventArgs e)
		{

			if (rbSDB.CheckState==CheckState.Checked)
			{
				EnabledOkSDB();
			}
			else
			{
				EnabledOkSQL();
			}


			// This comparison is exact, unlike the trimmed, case-insensitive one in SetSqlFields.
			// So "LOCALHOST" against "localhost" hides the box here.
			if(this.txtSqlServerSource.Text== this.txtSqlServerDest.Text)
			{
				this.chkDropDb.Visible=true;
			}
			else
			{
				this.chkDropDb.Visible=false;
			}


			if (this.cbDbSource.SelectedIndex>=0)
			{
				this.btnDeleteSource.Visible=true;
			}

		}

		/// <summary>
		/// The flag is not read. Emptying the list first is what makes the no-argument overload
		/// reload instead of returning early.
		/// </summary>
		private void EnterSqlComboBoxSource(bool clear)
		{
			cbDbSource.Items.Clear();
			this.EnterSqlComboBoxSource();
		}
		/// <summary>
		/// Loads the source list only when a user ID is given and the list is empty, so repeated
		/// focus does not query again. The &lt;Select&gt; item goes in first, and the finally block
		/// reselects index 0 whether loading succeeds or not.
		/// </summary>
		private void EnterSqlComboBoxSource()
		{
			if (txtUserIdSource.Text.Trim().Length==0)
			{
				return;
			}
			if (cbDbSource.Items.Count!=0)
			{
				return;
			}
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				cbDbSource.Items.Add(FrmDCP.DB_SELECT);
				this.GetSqlUtilSource().GetDatabases(cbDbSource, txtSqlServerSource.Text, txtUserIdSource.Text, txtPwdSource.Text);
			}
			catch (OleDbException oleEx)
			{
				MessageBox.Show(GetSqlUtilSource().FormatOleDbErrors("get databases", oleEx), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (SqlException sqlEx)
			{
				MessageBox.Show(GetSqlUtilSource().FormatSqlErrors("get databases", sqlEx), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Unexpected error occurred.  Contact OnLine ToolWorks Corporation for support. " + ex.ToString(), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (cbDbSource.Items.Count!=0)
				{
					cbDbSource.SelectedIndex=0;
				}
				Cursor.Current=Cursors.Default;
			}
		}
		private void EnterSqlComboBoxDest(bool clear)
		{
			cbDbDest.Items.Clear();
			this.EnterSqlComboBoxDest();
		}
		/// <summary>
		/// Same lazy rule as the source list. Here the two marker items are added and selected
		/// before the server is queried, so on failure the list still offers &lt;Select&gt; and
		/// &lt;new&gt;.
		/// </summary>
		private void EnterSqlComboBoxDest()
		{
			if (txtUserIdDest.Text.Trim().Length==0)
			{
				return;
			}
			if (cbDbDest.Items.Count!=0)
			{
				return;
			}
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				cbDbDest.Items.Add(FrmDCP.DB_SELECT);
				cbDbDest.Items.Add(FrmDCP.DB_NEW);
				cbDbDest.SelectedIndex=0;
				this.GetSqlUtilDest().GetDatabases(cbDbDest, txtSqlServerDest.Text, txtUserIdDest.Text, txtPwdDest.Text);
			}
			catch (OleDbException oleEx)
			{
				// The error text is formatted through the source helper even though the failing
				// call used the destination helper.
				MessageBox.Show(GetSqlUtilSource().FormatOleDbErrors("get databases", oleEx), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (SqlException sqlEx)
			{
				MessageBox.Show(GetSqlUtilSource().FormatSqlErrors("get databases", sqlEx), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Unexpected error occurred.  Contact OnLine ToolWorks Corporation for support. " + ex.ToString(), System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (cbDbDest.Items.Count!=0)
				{
					cbDbDest.SelectedIndex=0;
				}
				Cursor.Current=Cursors.Default;
			}
		}

		private void cbDbSource_Enter(object sender, System.EventArgs e)
		{
			this.EnterSqlComboBoxSource();
		}

		private void cbDbDest_Enter(object sender, System.EventArgs e)
		{
			this.EnterSqlComboBoxDest();
		}

		/// <summary>
		/// Points the cached source helper at master before the drop, because a database cannot be
		/// dropped while it is the connection's current one. The user then confirms, and the list
		/// is reloaded after the drop.
		/// </summary>
		private void btnDeleteSource_Click(object sender, System.EventArgs e)
		{
			this.GetSqlUtilSource().DbName="master";
			string dbDeleteName=this.cbDbSource.SelectedItem.ToString();
			if (MessageBox.Show("Are you sure you want to delete the database (" + dbDeleteName + ")?", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.No)
			{
				return;
			}

			try
			{
				Cursor.Current=Cursors.Default;
				this.GetSqlUtilSource().DropDatabase(dbDeleteName);
				//Reload source.
				this.EnterSqlComboBoxSource();
				Cursor.Current=Cursors.Default;
				MessageBox.Show("Database (" + dbDeleteName + ") has been deleted.  " + 
					Environment.NewLine +  
					Environment.NewLine +
					"Important Note:  The database has been deleted but the actual database files (.mdf and .ldf) must be deleted using Windows File Explorer.",
					System.Configuration.ConfigurationSettings.AppSettings["ProductName"], 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current=Cursors.Default;
			}
		}

		/// <summary>
		/// Keeps the status window in front when this form is re-activated while it is visible.
		/// </summary>
		private void FrmDCP_Activated(object sender, System.EventArgs e)
		{
			if (this.frmStatus!=null && this.frmStatus.Visible)
			{
				this.frmStatus.Activate();
			}
		}

		/// <summary>
		/// Sets the chosen database on the cached source helper and warns when IsSmartBatchDb
		/// returns false. The &lt;Select&gt; placeholder skips the check, and an empty user ID
		/// skips everything.
		/// </summary>
		private void cbDbSource_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (txtUserIdSource.Text.Trim().Length==0)
			{
				return;
			}
			this.GetSqlUtilSource().DbName=this.cbDbSource.SelectedItem.ToString();
			if (this.cbDbSource.SelectedItem.ToString()!=DB_SELECT && !this.GetSqlUtilSource().IsSmartBatchDb())
			{
				MessageBox.Show("The database selected does not appear to be of a known " + System.Configuration.ConfigurationSettings.AppSettings["ProductName"] + " format.", System.Configuration.ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Forces a fresh query by clearing the list before reloading.
		/// </summary>
		private void picRefreshSource_Click(object sender, System.EventArgs e)
		{
			EnterSqlComboBoxSource(true);
		}

		private void picRefreshDest_Click(object sender, System.EventArgs e)
		{
			this.EnterSqlComboBoxDest(true);
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			AdminHelp.MyHelp(this, HelpTypes.Contents, HelpTopics.DbMigration.ToString());
		}

		private void FrmDCP_Load(object sender, System.EventArgs e)
		{
			
		}


	}
}
