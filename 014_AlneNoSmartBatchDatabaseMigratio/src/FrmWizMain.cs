/*
 * Chooses at start-up between the first-install wizard and the Database Manager, and drives the
 * wizard's page-by-page navigation. The page list is shared by reference with FrmWizStart, and
 * current holds the index of the page on screen. Back and Next move that index by one through
 * ShowPage, which also swaps the visible panel. A static flag decides whether closing the window
 * asks for confirmation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  /// <summary>
  /// The wizard's window. FrmWizStart fills wizForms with the pages of the chosen option; each
  /// page's PanelWiz is shown here under the header, Next checks ValidateFields, and Finish on the
  /// last page runs the option's Process.
  /// </summary>
  public class FrmWizMain : Telerik.WinControls.UI.RadForm
  {
    /// <summary>
    /// Cleared once the wizard has finished or handed over to the Database Manager; closing then
    /// asks nothing.
    /// </summary>
    internal static bool showMessage = true;

    /// <summary>
    /// Read again on every step, so the page count used by ShowPage and Next follows whatever
    /// FrmWizStart has put in the list.
    /// </summary>
    ArrayList wizForms = new ArrayList();
    FrmWizStart frmWizStart;
    RadPanel pnlPage;
    int current;

    private System.ComponentModel.IContainer components = null;
    private ReflectionIT.Common.Windows.Forms.WizardHeader wizardHeader1;
    private Telerik.WinControls.UI.RadButton btnBack;
    internal Telerik.WinControls.UI.RadButton btnNext;
    private Telerik.WinControls.UI.RadButton btnCancel;

    public FrmWizMain()
    {
      InitializeComponent();
      this.Text = Application.ProductName + " Database Wizard";
      this.wizardHeader1.Text = this.Text;
      this.frmWizStart = new FrmWizStart(wizForms, this);
      // Must follow the FrmWizStart constructor, because it reads page 0 of the list handed to it.
      ShowPage(0);
    }

    /// <summary>
    /// Without arguments the Database Manager starts, as the wizard and the administrator start
    /// it; /wizard starts the first-install wizard, /update the manager for an upgrade.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      // Only the first argument counts, and the match ignores case: "/Update" becomes "/update".
      // No argument gives an empty string and so the Database Manager.
      string arg = args.Length > 0 ? args[0].ToLower() : String.Empty;
      FrmSelection.UpdateInstall = arg == "/update";
      if (arg == "/wizard")
        Application.Run(new FrmWizMain());
      else
        Application.Run(new FrmSelection());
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
      this.wizardHeader1 = new ReflectionIT.Common.Windows.Forms.WizardHeader();
      this.btnBack = new Telerik.WinControls.UI.RadButton();
      this.btnNext = new Telerik.WinControls.UI.RadButton();
      this.btnCancel = new Telerik.WinControls.UI.RadButton();
      ((System.ComponentModel.ISupportInitialize)(this.btnBack)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnNext)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // wizardHeader1
      // 
      this.wizardHeader1.BackColor = System.Drawing.Color.White;
      this.wizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
      this.wizardHeader1.Name = "wizardHeader1";
      this.wizardHeader1.TabIndex = 0;
      // 
      // btnBack
      // 
      this.btnBack.Location = new System.Drawing.Point(300, 322);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(80, 24);
      this.btnBack.TabIndex = 1;
      this.btnBack.Text = "< Back";
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      // 
      // btnNext
      // 
      this.btnNext.Location = new System.Drawing.Point(386, 322);
      this.btnNext.Name = "btnNext";
      this.btnNext.Size = new System.Drawing.Size(80, 24);
      this.btnNext.TabIndex = 2;
      this.btnNext.Text = "Next >";
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(482, 322);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(80, 24);
      this.btnCancel.TabIndex = 3;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // FrmWizMain
      // 
      this.ClientSize = new System.Drawing.Size(570, 354);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnNext);
      this.Controls.Add(this.btnBack);
      this.Controls.Add(this.wizardHeader1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "FrmWizMain";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmWizMain_Closing);
      ((System.ComponentModel.ISupportInitialize)(this.btnBack)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnNext)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Puts page index of wizForms under the header. The last page is the summary: it is filled
    /// from the chosen option and Next becomes Finish.
    /// </summary>
    void ShowPage(int index)
    {
      IFrmWizard page = (IFrmWizard)wizForms[index];
      // Only one page panel stays on the form: the previous one is removed before the new one is
      // added.
      if (pnlPage != null)
        this.Controls.Remove(pnlPage);
      pnlPage = page.PanelWiz;
      pnlPage.Location = new Point(0, this.wizardHeader1.Height);
      this.Controls.Add(pnlPage);
      this.wizardHeader1.Description = page.Description;
      current = index;
      this.btnBack.Enabled = index > 0;
      // With three pages, index 2 is the summary page.
      if (index == wizForms.Count - 1)
      {
        frmWizStart.DisplaySummaryInfo();
        this.btnNext.Text = "Finish";
      }
      else
      {
        this.btnNext.Text = "Next >";
      }
    }

    private void btnNext_Click(object sender, EventArgs e)
    {
      // Validation also runs on Finish, so the last page must pass it before Process is called.
      if (!((IFrmWizard)wizForms[current]).ValidateFields())
        return;
      if (current < wizForms.Count - 1)
      {
        ShowPage(current + 1);
        return;
      }
      // When Process returns false, the wizard stays open on the summary page.
      if (frmWizStart.Process())
      {
        showMessage = false;
        this.Close();
      }
    }

    private void btnBack_Click(object sender, EventArgs e)
    {
      ShowPage(current - 1);
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    private void FrmWizMain_Closing(object sender, CancelEventArgs e)
    {
      // Closing fires for Cancel, the close box and the Close after Finish alike. Because
      // showMessage is static, once cleared it stays cleared.
      if (showMessage && MessageBox.Show("Are you sure you want to exit the wizard?", Application.ProductName,
        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
      {
        e.Cancel = true;
      }
    }
  }
}
