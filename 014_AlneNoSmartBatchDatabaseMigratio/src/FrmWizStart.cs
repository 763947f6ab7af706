/*
 * The first wizard page, where the user picks one of three setup paths. Each time the selection
 * changes, the note text is updated and the shared wizForms list is rebuilt as this page, the
 * path's own page and the finish page. Then the main form's Next button is enabled. Process and
 * DisplaySummaryInfo switch on the same selected index to WizDefaultDb, WizIdentifySql or
 * WizPreviousDb, each built over wizForms. The list and the selection therefore have to agree when
 * these run.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  public class FrmWizStart : Telerik.WinControls.UI.RadForm, IFrmWizard
  {
    FrmWizFinish wizFinish;
    /// <summary>
    /// This is the same list object the constructor received, so rebuilding it changes the page
    /// sequence seen by whoever passed it in.
    /// </summary>
    ArrayList wizForms;

    const string description = "Welcome to the Database Management Wizard Selector";

    private System.ComponentModel.Container components = null;
    public System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.OpenFileDialog fileDialog;
    internal Telerik.WinControls.UI.RadPanel pnlWiz;
    private Telerik.WinControls.UI.RadButton btnWiz;
    private Telerik.WinControls.UI.RadLabel lblNote;
    private Telerik.WinControls.UI.RadListControl lbWizard;
    private Telerik.WinControls.UI.RadLabel lblTopDescription;
    FrmWizMain frmWizMain;

    public FrmWizStart(ArrayList wizForms,FrmWizMain frmWizMain)
    {
      InitializeComponent();
      this.lblTopDescription.Text = string.Format("Select an option to continue.",Application.ProductName);
      this.wizForms =  wizForms;
      this.frmWizMain = frmWizMain;
      // Next is disabled first. Setting SelectedIndex to 0 then raises SelectedIndexChanged, and
      // its SetupWizForms call enables Next again once the page list is built.
      this.frmWizMain.btnNext.Enabled = false;
      this.lbWizard.SelectedIndex = 0;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWizStart));
      Telerik.WinControls.UI.RadListDataItem radListDataItem1 = new Telerik.WinControls.UI.RadListDataItem();
      Telerik.WinControls.UI.RadListDataItem radListDataItem2 = new Telerik.WinControls.UI.RadListDataItem();
      Telerik.WinControls.UI.RadListDataItem radListDataItem3 = new Telerik.WinControls.UI.RadListDataItem();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.fileDialog = new System.Windows.Forms.OpenFileDialog();
      this.pnlWiz = new Telerik.WinControls.UI.RadPanel();
      this.btnWiz = new Telerik.WinControls.UI.RadButton();
      this.lblNote = new Telerik.WinControls.UI.RadLabel();
      this.lbWizard = new Telerik.WinControls.UI.RadListControl();
      this.lblTopDescription = new Telerik.WinControls.UI.RadLabel();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).BeginInit();
      this.pnlWiz.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.btnWiz)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblNote)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lbWizard)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblTopDescription)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(3, 6);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(122, 244);
      this.pictureBox1.TabIndex = 17;
      this.pictureBox1.TabStop = false;
      // 
      // pnlWiz
      // 
      this.pnlWiz.Controls.Add(this.btnWiz);
      this.pnlWiz.Controls.Add(this.lblNote);
      this.pnlWiz.Controls.Add(this.lbWizard);
      this.pnlWiz.Controls.Add(this.pictureBox1);
      this.pnlWiz.Controls.Add(this.lblTopDescription);
      this.pnlWiz.Location = new System.Drawing.Point(0, 60);
      this.pnlWiz.Name = "pnlWiz";
      this.pnlWiz.Size = new System.Drawing.Size(569, 254);
      this.pnlWiz.TabIndex = 2;
      // 
      // btnWiz
      // 
      this.btnWiz.Location = new System.Drawing.Point(133, 207);
      this.btnWiz.Name = "btnWiz";
      this.btnWiz.Size = new System.Drawing.Size(144, 26);
      this.btnWiz.TabIndex = 18;
      this.btnWiz.Text = "Use Database Manager";
      this.btnWiz.Click += new System.EventHandler(this.btnWiz_Click);
      // 
      // lblNote
      // 
      this.lblNote.AutoSize = false;
      this.lblNote.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
      this.lblNote.Location = new System.Drawing.Point(129, 105);
      this.lblNote.Name = "lblNote";
      this.lblNote.Size = new System.Drawing.Size(426, 117);
      this.lblNote.TabIndex = 2;
      this.lblNote.Text = "Select an option to display more information on your choice then click Next to co" +
    "ntinue.";
      // 
      // lbWizard
      //
      radListDataItem1.Text = "Default -- first time install";
      radListDataItem2.Text = "First time install but I want to configure a database server (e.g., SQL Server)";
      radListDataItem3.Text = "I\'m reinstalling or upgrading";
      this.lbWizard.Items.Add(radListDataItem1);
      this.lbWizard.Items.Add(radListDataItem2);
      this.lbWizard.Items.Add(radListDataItem3);
      this.lbWizard.Location = new System.Drawing.Point(129, 25);
      this.lbWizard.Name = "lbWizard";
      this.lbWizard.Size = new System.Drawing.Size(437, 73);
      this.lbWizard.TabIndex = 1;
      this.lbWizard.Text = "radListControl1";
      this.lbWizard.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lbWizard_SelectedIndexChanged);
      this.lbWizard.SelectedValueChanged += new System.EventHandler(this.lbWizard_SelectedValueChanged);
      // 
      // lblTopDescription
      // 
      this.lblTopDescription.Location = new System.Drawing.Point(129, 3);
      this.lblTopDescription.Name = "lblTopDescription";
      this.lblTopDescription.Size = new System.Drawing.Size(107, 18);
      this.lblTopDescription.TabIndex = 0;
      this.lblTopDescription.Text = "Set this text in code.";
      // 
      // FrmWizStart
      // 
      this.ClientSize = new System.Drawing.Size(580, 377);
      this.Controls.Add(this.pnlWiz);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "FrmWizStart";
      this.RootElement.ApplyShapeToControl = true;
      this.Text = "FrmWizStart";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).EndInit();
      this.pnlWiz.ResumeLayout(false);
      this.pnlWiz.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.btnWiz)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblNote)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lbWizard)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblTopDescription)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region IFrmWizard Members

    public bool ValidateFields()
    {
      return true;
    }
    #endregion

    void SetupWizForms()
    {
      // With no selection (index -1), the current page list and the Next button are left as they
      // are.
      if (this.lbWizard.SelectedIndex < 0) return;
      // Each form currently in the list is closed before the list is cleared and rebuilt.
      for (int i = 0; i < wizForms.Count; i++)
      {
        ((RadForm)wizForms[i]).Close();
      }

      wizForms.Clear();

      wizForms.Add(this);
      wizFinish = new FrmWizFinish(this.frmWizMain);
      wizFinish = new FrmWizFinish(this.frmWizMain);

      // For example, index 1 yields [this, FrmWizIdentifySql, wizFinish]. An index outside 0 to 2
      // leaves only this form in the list.
      switch (this.lbWizard.SelectedIndex)
      {
        case 0:
          wizForms.Add(new FrmWizDefaultInstall(frmWizMain));
          wizForms.Add(wizFinish);
          break;
        case 1:
          wizForms.Add(new FrmWizIdentifySql(this.frmWizMain));
          wizForms.Add(wizFinish);
          break;
        case 2:
          wizForms.Add(new FrmWizPreviousDb(frmWizMain));
          wizForms.Add(wizFinish);
          break;
      }
      this.frmWizMain.btnNext.Enabled = true;
    }

    private void lbWizard_SelectedValueChanged(object sender, System.EventArgs e)
    {

    }

    #region IFrmWizard Members

    public RadPanel PanelWiz { get { return pnlWiz; } }

    public string Description { get { return description; } }

    public ArrayList WizForms { get { return wizForms; } }

    /// <summary>
    /// The wizard is processed for the selected wizard.
    /// </summary>
    /// <returns>True if the Wizard can continue or False for  failures.</returns>
    internal bool Process()
    {
      // Returns false when nothing is selected. Otherwise it returns the chosen path's Process
      // result, which works from the pages in wizForms.
      switch (this.lbWizard.SelectedIndex)
      {
        case 0:
          WizDefaultDb aWiz1 = new WizDefaultDb(wizForms);
          return aWiz1.Process();
        case 1:
          WizIdentifySql aWiz2 = new WizIdentifySql(wizForms);
          return aWiz2.Process();
        case 2:
          WizPreviousDb aWiz3 = new WizPreviousDb(wizForms);
          return aWiz3.Process();
        default:
          return false;
      }
    }

    #endregion

    /// <summary>
    /// Each lbWizard class has a Summary method.  This summary is displayed in the wizFinish
    /// RadForm.  This method calls the current wizard Summary members and prints the 
    /// value in wizFinish.
    /// </summary>
    internal void DisplaySummaryInfo()
    {
      string[] info = null;
      // Depends on wizFinish, which exists only after SetupWizForms has run with a selection.
      // Clearing first keeps repeated calls from duplicating summary lines.
      wizFinish.lbSummary.Items.Clear();
      switch (this.lbWizard.SelectedIndex)
      {
        case 0:
          WizDefaultDb aWiz1 = new WizDefaultDb(wizForms);
          info = aWiz1.Summary();
          for (int i = 0; i < info.Length; i++)
            wizFinish.lbSummary.Items.Add(info[i]);
          break;
        case 1:
          WizIdentifySql aWiz2 = new WizIdentifySql(wizForms);
          info = aWiz2.Summary();
          for (int i = 0; i < info.Length; i++)
            wizFinish.lbSummary.Items.Add(info[i]);
          break;

        case 2:
          WizPreviousDb aWiz3 = new WizPreviousDb(wizForms);
          info = aWiz3.Summary();
          for (int i = 0; i < info.Length; i++)
            wizFinish.lbSummary.Items.Add(info[i]);
          break;
      }
    }


    private void btnWiz_Click(object sender, System.EventArgs e)
    {
      MyTrace.Close();
      // The running executable's own path is started again if that file exists. Otherwise the user
      // is asked to locate dbMigration.exe.
      string dbMgr = Application.ExecutablePath;
      try
      {
        if (System.IO.File.Exists(dbMgr)) System.Diagnostics.Process.Start(dbMgr);
        else
        {
          this.fileDialog.Multiselect = false;
          this.fileDialog.Filter = "Database Migration Program|dbMigration.exe";
          this.fileDialog.ShowDialog();
          dbMgr = this.fileDialog.FileName;
          // Cancelling the dialog leaves an empty file name, so the method returns here and the
          // application keeps running.
          if (dbMgr == null || dbMgr.Length == 0) return;
          System.Diagnostics.Process.Start(dbMgr);
        }
      }
      catch (Exception ex)
      {
        // A failed start is shown as a warning, and execution still falls through to
        // Application.Exit.
        MessageBox.Show("Could not start " + dbMgr + ". " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      Application.Exit();
    }
    private void SelectNoteText()
    {
      // No selection matches none of the cases, so the note keeps its previous text.
      switch (this.lbWizard.SelectedIndex)
      {
        case 0:
          this.lblNote.Text = String.Format("Use the default database to host the {0} configuration. If you are not sure, select this option.", Application.ProductName);
          break;
        case 1:
          this.lblNote.Text = String.Format("Use any edition of SQL Server (e.g., SQL Serve Express) to host the {0} configuration.", Application.ProductName);
          break;
        case 2:
          this.lblNote.Text = "Select this option if you are reinstalling or upgrading.  An upgrade requires the Database Management Program be used to \'Reigster\' the database.  This will update the schema as required.";
          break;
      }
    }

    private void lbWizard_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
    {
      // The note is updated before the page list is rebuilt, and both follow the newly selected
      // index.
      SelectNoteText();
      SetupWizForms();
    }
  }
}
