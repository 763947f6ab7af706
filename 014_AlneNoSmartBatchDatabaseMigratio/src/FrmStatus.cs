/*
 * Status dialog for a migration run. Constructing it enables the owning FrmDCP form's show-status
 * button and starts a 500 ms timer. The timer's first tick calls FrmDCP.StartMigration, so the
 * migration starts from the message loop after construction. The list and progress bar are
 * internal, so other code in the assembly can fill them. Selecting a line shows its full text as a
 * tooltip, and double-clicking shows it in a message box.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using Telerik.WinControls.UI;
using System.Configuration;

namespace AlneNo.SmartBatch.DatabaseMigration
{
	public class FrmStatus : RadForm
	{
		private FrmDCP frmDCP;
		private System.Windows.Forms.Timer tmrStart;
		private System.Windows.Forms.ToolTip ttStatus;
		
		private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
		internal Telerik.WinControls.UI.RadListControl lbStatus;
		private Telerik.WinControls.UI.RadLabel radLabel1;
		private Telerik.WinControls.UI.RadButton btnOk;
		internal Telerik.WinControls.UI.RadProgressBar pbMain;
		private System.ComponentModel.IContainer components;

		public FrmStatus(FrmDCP frmDCP)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.frmDCP = frmDCP;
			this.frmDCP.btnShowStatus.Enabled = true;
			// StartMigration is not called here; the first tick calls it once the form's message
			// loop is running.
			tmrStart.Enabled = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.tmrStart = new System.Windows.Forms.Timer(this.components);
			this.ttStatus = new System.Windows.Forms.ToolTip(this.components);
			this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
			this.lbStatus = new Telerik.WinControls.UI.RadListControl();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.btnOk = new Telerik.WinControls.UI.RadButton();
			this.pbMain = new Telerik.WinControls.UI.RadProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).BeginInit();
			this.radGroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lbStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnOk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
			this.SuspendLayout();
			// 
			// tmrStart
			// 
			this.tmrStart.Interval = 500;
			this.tmrStart.Tick += new System.EventHandler(this.tmrStart_Tick);
			// 
			// ttStatus
			// 
			this.ttStatus.AutomaticDelay = 300;
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.radGroupBox1.Controls.Add(this.radLabel1);
			this.radGroupBox1.Controls.Add(this.lbStatus);
			this.radGroupBox1.HeaderText = "Status";
			this.radGroupBox1.Location = new System.Drawing.Point(8, 2);
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Size = new System.Drawing.Size(461, 169);
			this.radGroupBox1.TabIndex = 87;
			this.radGroupBox1.Text = "Status";
			// 
			// lbStatus
			// 
			this.lbStatus.Location = new System.Drawing.Point(11, 18);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(440, 115);
			this.lbStatus.TabIndex = 0;
			this.lbStatus.Text = "radListControl1";

			this.lbStatus.SelectedIndexChanged +=new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.radListControl1_SelectedIndexChanged);
			this.lbStatus.DoubleClick += new System.EventHandler(this.lbStatus_DoubleClick);
			//
			//radLabel1
			//
			this.radLabel1.Location = new System.Drawing.Point(11, 144);
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Size = new System.Drawing.Size(399, 18);
			this.radLabel1.TabIndex = 1;
			this.radLabel1.Text = "Note:  You can click or double-click on an item above to display the entire line." +
				"";

			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(389, 178);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 88;
			this.btnOk.Text = "Close Status";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// pbMain
			// 
			this.pbMain.Location = new System.Drawing.Point(8, 183);
			this.pbMain.Name = "pbMain";
			this.pbMain.Size = new System.Drawing.Size(360, 16);
			this.pbMain.TabIndex = 89;
			// 
			// FrmStatus
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(477, 207);
			this.Controls.Add(this.pbMain);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.radGroupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmStatus";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Database Migration Status";
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).EndInit();
			this.radGroupBox1.ResumeLayout(false);
			this.radGroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lbStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnOk)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Hide rather than Close keeps the form and its status lines alive, so they can be
			// shown again.
			this.Hide();

		}
		
		private void tmrStart_Tick(object sender, System.EventArgs e)
		{
			try 
			{
				// The timer is turned off first so the migration is started by one tick only.
				tmrStart.Enabled = false;

				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.AppStarting;
				frmDCP.StartMigration();
			}
			finally 
			{
				// The cursor is restored even when StartMigration throws; the exception still
				// propagates.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}

		}

		private void lbStatus_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void lbStatus_DoubleClick(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, and SelectedItem would then be null.
			if (lbStatus.SelectedIndex >= 0)
			{
				System.Windows.Forms.MessageBox.Show(lbStatus.SelectedItem.ToString(),ConfigurationSettings.AppSettings["ProductName"],System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.None);
			}

		}

		/// <summary>
		/// Wired to lbStatus.SelectedIndexChanged in InitializeComponent.
		/// </summary>
		private void radListControl1_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
		{

			if (lbStatus.SelectedIndex >= 0)
			{
				this.ttStatus.SetToolTip(this.lbStatus, this.lbStatus.SelectedItem.ToString());
			}
		}

		private void pbMain_Click(object sender, System.EventArgs e)
		{

		}


	}
}
