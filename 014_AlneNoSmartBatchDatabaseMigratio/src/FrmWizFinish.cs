/*
 * The wizard's last page, a panel with a note and a summary list. FrmWizStart.DisplaySummaryInfo
 * clears that list and fills it with the chosen path's summary lines. The panel is exposed through
 * PanelWiz, and the form keeps the FrmWizMain it was given so it can reach that form's Next
 * button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  public class FrmWizFinish : Telerik.WinControls.UI.RadForm, IFrmWizard
  {
    const string description = "Complete Wizard";

    System.ComponentModel.IContainer components;
    private Telerik.WinControls.UI.RadPanel pnlWiz;
    private Telerik.WinControls.UI.RadLabel radLabel1;
    /// <summary>
    /// This is internal so that FrmWizStart.DisplaySummaryInfo can clear it and add one item per
    /// summary line.
    /// </summary>
    internal Telerik.WinControls.UI.RadListControl lbSummary;

    FrmWizMain frmWizMain;

    public FrmWizFinish(FrmWizMain frmWizMain)
    {
      InitializeComponent();
      this.frmWizMain = frmWizMain;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region IFrmWizard Members
    /// <summary>
    /// There is no input on this page, so it always validates.
    /// </summary>
    public bool ValidateFields()
    {
      return true;
    }
    #endregion

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.pnlWiz = new Telerik.WinControls.UI.RadPanel();
      this.lbSummary = new Telerik.WinControls.UI.RadListControl();
      this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).BeginInit();
      this.pnlWiz.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lbSummary)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlWiz
      //
      this.pnlWiz.Controls.Add(this.lbSummary);
      this.pnlWiz.Controls.Add(this.radLabel1);
      this.pnlWiz.Location = new System.Drawing.Point(0, 60);
      this.pnlWiz.Name = "pnlWiz";
      this.pnlWiz.Size = new System.Drawing.Size(505, 254);
      this.pnlWiz.TabIndex = 5;
      this.pnlWiz.Text = "radPanel1";
      // 
      // radLabel1
      // 
      this.radLabel1.AutoSize = false;
      this.radLabel1.Location = new System.Drawing.Point(8, 8);
      this.radLabel1.Name = "radLabel1";
      this.radLabel1.Size = new System.Drawing.Size(488, 31);
      this.radLabel1.TabIndex = 0;
      this.radLabel1.Text = "A summary of the tasks the wizard will perform are listed below.  Click on the Fi" +
    "nish button to complete the wizard processing.  Note:  This processing may take" +
    " several minutes.";
      // 
      // lbSummary
      // 
      this.lbSummary.Location = new System.Drawing.Point(8, 42);
      this.lbSummary.Name = "lbSummary";
      this.lbSummary.Size = new System.Drawing.Size(488, 186);
      this.lbSummary.TabIndex = 1;
      this.lbSummary.Text = "radListControl1";
      // 
      // FrmWizFinish
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(519, 377);
      this.Controls.Add(this.pnlWiz);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "FrmWizFinish";
      this.Text = "FrmWizFinish";
      this.Activated += new System.EventHandler(this.FrmWizFinish_Activated);
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).EndInit();
      this.pnlWiz.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lbSummary)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private void FrmWizFinish_Activated(object sender, System.EventArgs e)
    {

    }

    #region IFrmWizard Members

    public string Description { get { return description; } }

    public RadPanel PanelWiz { get { return pnlWiz; } }
    #endregion

    private void pnlWiz_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      // Relabels the main form's shared Next button to read Finish.
      frmWizMain.btnNext.Text = "Finish";
    }
  }
}
