/*
 * The page shown for the existing SQL Server path. It holds two fixed labels and no input, so
 * ValidateFields always returns true. It exposes its panel through PanelWiz and returns its
 * description constant from Description.
 */
using System.ComponentModel;
using System.Drawing;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  public class FrmWizIdentifySql : Telerik.WinControls.UI.RadForm, IFrmWizard
  {
    /// <summary>
    /// Returned by Description as the short title of this page.
    /// </summary>
    const string description = "Use an existing SQL Server.";

    FrmWizMain frmWizMain;
    private Telerik.WinControls.UI.RadPanel pnlWiz;
    private Telerik.WinControls.UI.RadLabel radLabel2;
    private Telerik.WinControls.UI.RadLabel radLabel1;
    System.ComponentModel.IContainer components;

    public FrmWizIdentifySql(FrmWizMain frmWizMain)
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
      this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
      this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).BeginInit();
      this.pnlWiz.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlWiz
      // 
      this.pnlWiz.Controls.Add(this.radLabel2);
      this.pnlWiz.Controls.Add(this.radLabel1);
      this.pnlWiz.Location = new System.Drawing.Point(0, 60);
      this.pnlWiz.Name = "pnlWiz";
      this.pnlWiz.Size = new System.Drawing.Size(535, 254);
      this.pnlWiz.TabIndex = 1;
      // 
      // radLabel2
      // 
      this.radLabel2.Location = new System.Drawing.Point(4, 46);
      this.radLabel2.Name = "radLabel2";
      this.radLabel2.Size = new System.Drawing.Size(324, 18);
      this.radLabel2.TabIndex = 1;
      this.radLabel2.Text = "The Database Manager will display when the Wizard completes.";
      // 
      // radLabel1
      // 
      this.radLabel1.Location = new System.Drawing.Point(4, 20);
      this.radLabel1.Name = "radLabel1";
      this.radLabel1.Size = new System.Drawing.Size(384, 18);
      this.radLabel1.TabIndex = 0;
      this.radLabel1.Text = "The Database Manager is used to configure the database connecting string.";
      // 
      // FrmWizIdentifySql
      // 
      this.ClientSize = new System.Drawing.Size(543, 377);
      this.Controls.Add(this.pnlWiz);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "FrmWizIdentifySql";
      this.RootElement.ApplyShapeToControl = true;
      this.Text = "Existing SQL";
      ((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).EndInit();
      this.pnlWiz.ResumeLayout(false);
      this.pnlWiz.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region IFrmWizard Members
    /// <summary>
    /// There are no fields here, so the page never stops navigation.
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
