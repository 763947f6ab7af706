/*
 * The page shown for the reinstall or upgrade path. It has two explanatory labels and a checkbox
 * for running the Database Manager, which starts checked. The checkbox is internal so that other
 * classes in the assembly can read it. Validation always succeeds.
 */
using System.ComponentModel;
using System.Drawing;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  public class FrmWizPreviousDb : Telerik.WinControls.UI.RadForm, IFrmWizard
  {
    const string description = "Reinstall or Upgrade.";

    FrmWizMain frmWizMain;
    private Telerik.WinControls.UI.RadPanel pnlWiz;
    /// <summary>
    /// Starts checked, because CheckState is Checked and ToggleState is On in InitializeComponent.
    /// </summary>
    internal Telerik.WinControls.UI.RadCheckBox chkRunDbMgr;
    private Telerik.WinControls.UI.RadLabel radLabel2;
    private Telerik.WinControls.UI.RadLabel radLabel1;
    System.ComponentModel.IContainer components;

    public FrmWizPreviousDb(FrmWizMain frmWizMain)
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.pnlWiz = new Telerik.WinControls.UI.RadPanel();
      this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
      this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
      this.chkRunDbMgr = new Telerik.WinControls.UI.RadCheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).BeginInit();
      this.pnlWiz.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkRunDbMgr)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlWiz
      // 
      this.pnlWiz.Controls.Add(this.chkRunDbMgr);
      this.pnlWiz.Controls.Add(this.radLabel2);
      this.pnlWiz.Controls.Add(this.radLabel1);
      this.pnlWiz.Location = new System.Drawing.Point(0, 60);
      this.pnlWiz.Name = "pnlWiz";
      this.pnlWiz.Size = new System.Drawing.Size(505, 254);
      this.pnlWiz.TabIndex = 5;
      // 
      // radLabel1
      // 
      this.radLabel1.Location = new System.Drawing.Point(3, 12);
      this.radLabel1.Name = "radLabel1";
      this.radLabel1.Size = new System.Drawing.Size(409, 18);
      this.radLabel1.TabIndex = 0;
      this.radLabel1.Text = "The Database Manager is used to update any schema changes between releases.";
      // 
      // radLabel2
      // 
      this.radLabel2.Location = new System.Drawing.Point(3, 41);
      this.radLabel2.Name = "radLabel2";
      this.radLabel2.Size = new System.Drawing.Size(437, 18);
      this.radLabel2.TabIndex = 1;
      this.radLabel2.Text = "If you are upgrading, you should reregister the database using the Database Manag" +
    "er.";
      // 
      // chkRunDbMgr
      // 
      this.chkRunDbMgr.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkRunDbMgr.Location = new System.Drawing.Point(43, 90);
      this.chkRunDbMgr.Name = "chkRunDbMgr";
      this.chkRunDbMgr.Size = new System.Drawing.Size(156, 18);
      this.chkRunDbMgr.TabIndex = 2;
      this.chkRunDbMgr.Text = "Run the Database Manager";
      this.chkRunDbMgr.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
      // 
      // FrmWizPreviousDb
      // 
      this.ClientSize = new System.Drawing.Size(509, 367);
      this.Controls.Add(this.pnlWiz);
      this.Name = "FrmWizPreviousDb";
      this.RootElement.ApplyShapeToControl = true;
      this.Text = "FrmWizPreviousDb";
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).EndInit();
      this.pnlWiz.ResumeLayout(false);
      this.pnlWiz.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkRunDbMgr)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region IFrmWizard Members
    /// <summary>
    /// Always returns true, whatever the checkbox state.
    /// </summary>
    public bool ValidateFields()
    {
      return true;
    }

    public string Description { get { return description; } }

    public RadPanel PanelWiz { get { return pnlWiz; } }
    #endregion
  }
}
