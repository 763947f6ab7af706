/*
 * Shows the Database Manager's menu and opens each of its four tools as a modal dialog owned by
 * this form. The window and header titles are built from the product name at run time. The static
 * UpdateInstall flag is set by Main before this form runs and is handed to the connection screen.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  /// <summary>
  /// The Database Manager's start screen: opens each of its screens.
  /// </summary>
  public class FrmSelection : Telerik.WinControls.UI.RadForm
  {
    /// <summary>
    /// A SQL Server connect string: {0} the user id, {1} the database, {2} the server.
    /// </summary>
    internal static string SqlServerTmpl = "user id={0};initial catalog={1};data source={2};Connect Timeout=30";

    /// <summary>
    /// Set when the manager runs for an upgrade (/update): FrmDbCreate then registers the
    /// configured SQL Server database at once.
    /// </summary>
    internal static bool UpdateInstall = false;

    private System.ComponentModel.IContainer components = null;
    private ReflectionIT.Common.Windows.Forms.WizardHeader wizardHeader1;
    private Telerik.WinControls.UI.RadButton btnDbCreate;
    private Telerik.WinControls.UI.RadButton btnMigrate;
    private Telerik.WinControls.UI.RadButton btnCopyNewDb;
    private Telerik.WinControls.UI.RadButton btnCopyManager;
    private Telerik.WinControls.UI.RadButton btnExit;

    public FrmSelection()
    {
      InitializeComponent();
      // InitializeComponent creates wizardHeader1, so the title can only be copied to it after
      // that call.
      this.Text = Application.ProductName + " Database Manager";
      this.wizardHeader1.Text = this.Text;
    }

    protected override void Dispose(bool disposing)
    {
      // components holds designer-created parts; they are released only on an explicit Dispose,
      // not from the finalizer.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.wizardHeader1 = new ReflectionIT.Common.Windows.Forms.WizardHeader();
      this.btnDbCreate = new Telerik.WinControls.UI.RadButton();
      this.btnMigrate = new Telerik.WinControls.UI.RadButton();
      this.btnCopyNewDb = new Telerik.WinControls.UI.RadButton();
      this.btnCopyManager = new Telerik.WinControls.UI.RadButton();
      this.btnExit = new Telerik.WinControls.UI.RadButton();
      ((System.ComponentModel.ISupportInitialize)(this.btnDbCreate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnMigrate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnCopyNewDb)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnCopyManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // wizardHeader1
      // 
      this.wizardHeader1.BackColor = System.Drawing.Color.White;
      this.wizardHeader1.Description = "Select the task to perform.";
      this.wizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
      this.wizardHeader1.Name = "wizardHeader1";
      this.wizardHeader1.TabIndex = 0;
      // 
      // btnDbCreate
      // 
      this.btnDbCreate.Location = new System.Drawing.Point(40, 76);
      this.btnDbCreate.Name = "btnDbCreate";
      this.btnDbCreate.Size = new System.Drawing.Size(300, 26);
      this.btnDbCreate.TabIndex = 1;
      this.btnDbCreate.Text = "Configure Database Server Connection";
      this.btnDbCreate.Click += new System.EventHandler(this.btnDbCreate_Click);
      // 
      // btnMigrate
      // 
      this.btnMigrate.Location = new System.Drawing.Point(40, 110);
      this.btnMigrate.Name = "btnMigrate";
      this.btnMigrate.Size = new System.Drawing.Size(300, 26);
      this.btnMigrate.TabIndex = 2;
      this.btnMigrate.Text = "Database Migration";
      this.btnMigrate.Click += new System.EventHandler(this.btnMigrate_Click);
      // 
      // btnCopyNewDb
      // 
      this.btnCopyNewDb.Location = new System.Drawing.Point(40, 144);
      this.btnCopyNewDb.Name = "btnCopyNewDb";
      this.btnCopyNewDb.Size = new System.Drawing.Size(300, 26);
      this.btnCopyNewDb.TabIndex = 3;
      this.btnCopyNewDb.Text = "Copy to New Database";
      this.btnCopyNewDb.Click += new System.EventHandler(this.btnCopyNewDb_Click);
      // 
      // btnCopyManager
      // 
      this.btnCopyManager.Location = new System.Drawing.Point(40, 178);
      this.btnCopyManager.Name = "btnCopyManager";
      this.btnCopyManager.Size = new System.Drawing.Size(300, 26);
      this.btnCopyManager.TabIndex = 4;
      this.btnCopyManager.Text = "Copy Manager";
      this.btnCopyManager.Click += new System.EventHandler(this.btnCopyManager_Click);
      // 
      // btnExit
      // 
      this.btnExit.Location = new System.Drawing.Point(300, 222);
      this.btnExit.Name = "btnExit";
      this.btnExit.Size = new System.Drawing.Size(80, 24);
      this.btnExit.TabIndex = 5;
      this.btnExit.Text = "Exit";
      this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
      // 
      // FrmSelection
      // 
      this.ClientSize = new System.Drawing.Size(392, 256);
      this.Controls.Add(this.btnExit);
      this.Controls.Add(this.btnCopyManager);
      this.Controls.Add(this.btnCopyNewDb);
      this.Controls.Add(this.btnMigrate);
      this.Controls.Add(this.btnDbCreate);
      this.Controls.Add(this.wizardHeader1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "FrmSelection";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      ((System.ComponentModel.ISupportInitialize)(this.btnDbCreate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnMigrate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnCopyNewDb)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnCopyManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    private void btnDbCreate_Click(object sender, EventArgs e)
    {
      // ShowDialog hides a form instead of disposing it, so the using block frees each dialog when
      // it closes.
      using (FrmDbCreate frm = new FrmDbCreate(UpdateInstall))
        frm.ShowDialog(this);
    }

    private void btnMigrate_Click(object sender, EventArgs e)
    {
      using (FrmDCP frm = new FrmDCP())
        frm.ShowDialog(this);
    }

    private void btnCopyNewDb_Click(object sender, EventArgs e)
    {
      using (FrmCopyNewDb frm = new FrmCopyNewDb())
        frm.ShowDialog(this);
    }

    private void btnCopyManager_Click(object sender, EventArgs e)
    {
      using (FrmCopyManager frm = new FrmCopyManager())
        frm.ShowDialog(this);
    }

    private void btnExit_Click(object sender, EventArgs e)
    {
      // This is the form passed to Application.Run when no /wizard argument is given, so closing
      // it ends the program.
      this.Close();
    }
  }
}
