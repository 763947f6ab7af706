/*
 * Wizard page that reports the installation is complete. It implements IFrmWizard by exposing its
 * panel and a fixed description. ValidateFields always passes because the page has only a label
 * and takes no input.
 */
using System.ComponentModel;
using Telerik.WinControls.UI;
using System.Windows.Forms;
namespace AlneNo.SmartBatch.DatabaseMigration
{
	/// <summary>
	/// Summary description for FrmWizDefaultInstall.
	/// </summary>
	public class FrmWizDefaultInstall : RadForm,IFrmWizard
	{
		private const string description = "Default Database Install Wizard";
		private Telerik.WinControls.UI.RadLabel lblInfo;
		private Telerik.WinControls.UI.RadPanel pnlWiz;
		

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private FrmWizMain frmWizMain;
		
		
		public FrmWizDefaultInstall( FrmWizMain frmWizMain)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This fills the {0} placeholder that InitializeComponent put in the label, so it must
			// run after InitializeComponent.
			this.lblInfo.Text = string.Format(this.lblInfo.Text, Application.ProductName);
			this.frmWizMain = frmWizMain;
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblInfo = new Telerik.WinControls.UI.RadLabel();
			this.pnlWiz = new Telerik.WinControls.UI.RadPanel();
			((System.ComponentModel.ISupportInitialize)(this.lblInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).BeginInit();
			this.pnlWiz.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			this.lblInfo.Location = new System.Drawing.Point(13, 44);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(185, 18);
			this.lblInfo.TabIndex = 2;
			this.lblInfo.Text = "The {0} installation is now complete.";
			this.pnlWiz.Controls.Add(this.lblInfo);
			this.pnlWiz.Location = new System.Drawing.Point(0, 60);
			this.pnlWiz.Name = "pnlWiz";
			this.pnlWiz.Size = new System.Drawing.Size(533, 254);
			this.pnlWiz.TabIndex = 3;
			this.ClientSize = new System.Drawing.Size(539, 377);
			this.Controls.Add(this.pnlWiz);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FrmWizDefaultInstall";
			this.RootElement.ApplyShapeToControl = true;
			this.Text = "Enter Password";
			((System.ComponentModel.ISupportInitialize)(this.lblInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlWiz)).EndInit();
			this.pnlWiz.ResumeLayout(false);
			this.pnlWiz.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public bool ValidateFields()
		{
			return true;
		}

		public string Description
		{
			get {return FrmWizDefaultInstall.description;}
		}

		/// <summary>
		/// The IFrmWizard consumer gets this panel rather than the form, and lblInfo lives inside
		/// it.
		/// </summary>
		public RadPanel PanelWiz
		{
			get { return this.pnlWiz;}
		}
	}
}
