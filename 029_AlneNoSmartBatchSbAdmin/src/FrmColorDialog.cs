/*
 * Lists every KnownColor name that ColorTranslator.FromHtml can parse, each row with a colored
 * swatch, and lets the user pick one with the Select button, a double-click or the context menu.
 * All three go through ColorSelected, which parses the chosen row's name back into the color field
 * and sets DialogResult. The owner reads color once the form is gone.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin {
	public class FrmColorDialog : System.Windows.Forms.Form {
		internal System.Drawing.Color color;
		private System.Windows.Forms.ListView lv;
		private System.Windows.Forms.ColumnHeader hdrName;
		private System.Windows.Forms.ColumnHeader hdrColor;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.ContextMenu mnuSelect;
		private System.Windows.Forms.MenuItem mnuSelectedItem;
		private System.Windows.Forms.MenuItem mnuCancel;
		#region Windows Form Designer generated code
		public FrmColorDialog() {
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
			//Add any constructor code after InitializeComponent call
			
			lv.View = View.Details;
			// Each KnownColor name is read as a color name, and names FromHtml cannot parse are left
			// out of the list.
			string[] sourceArray = Enum.GetNames(typeof(KnownColor));
			// The finally puts the default cursor back even if filling the list throws.
			try {
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				for (int I = 0; I < sourceArray.Length; I++) {
					try {
						Color c = System.Drawing.ColorTranslator.FromHtml(sourceArray[I]);
						ListViewItem lvItem = new ListViewItem();
						// Turned off so that only the first column, which has no text, takes the
						// swatch color, while the name column keeps the list's own background.
						lvItem.UseItemStyleForSubItems = false;
						lvItem.BackColor = c;
						// The name becomes SubItems[1], the text that ColorSelected parses back.
						lvItem.SubItems.Add(sourceArray[I]);
						lv.Items.Add(lvItem);
					}

					catch (Exception) {
					}

				}

			}

			finally {
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}

		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}

			}

			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent() {
			this.lv = new System.Windows.Forms.ListView();
			this.hdrName = new System.Windows.Forms.ColumnHeader();
			this.hdrColor = new System.Windows.Forms.ColumnHeader();
			this.mnuSelect = new System.Windows.Forms.ContextMenu();
			this.mnuSelectedItem = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lv
			// 
			this.lv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lv.BackColor = System.Drawing.SystemColors.Window;
			this.lv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.hdrName,
									this.hdrColor});
			this.lv.ContextMenu = this.mnuSelect;
			this.lv.FullRowSelect = true;
			this.lv.GridLines = true;
			this.lv.HoverSelection = true;
			this.lv.LabelWrap = false;
			this.lv.Location = new System.Drawing.Point(8, 8);
			this.lv.MultiSelect = false;
			this.lv.Name = "lv";
			this.lv.Size = new System.Drawing.Size(392, 221);
			this.lv.TabIndex = 1;
			this.lv.View = System.Windows.Forms.View.Details;
			this.lv.DoubleClick += new System.EventHandler(this.lv_DoubleClick);
			// 
			// hdrName
			// 
			this.hdrName.Text = "Color";
			this.hdrName.Width = 75;
			// 
			// hdrColor
			// 
			this.hdrColor.Text = "Name";
			this.hdrColor.Width = 5000;
			// 
			// mnuSelect
			// 
			this.mnuSelect.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
									this.mnuSelectedItem,
									this.mnuCancel});
			// 
			// mnuSelectedItem
			// 
			this.mnuSelectedItem.Index = 0;
			this.mnuSelectedItem.Text = "S&elect";
			this.mnuSelectedItem.Click += new System.EventHandler(this.mnuSelectedItem_Click);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Index = 1;
			this.mnuCancel.Text = "&Cancel";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(280, 239);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(56, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(344, 239);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(56, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "Select";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblInfo.ForeColor = System.Drawing.Color.Navy;
			this.lblInfo.Location = new System.Drawing.Point(8, 240);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(264, 23);
			this.lblInfo.TabIndex = 4;
			this.lblInfo.Text = "Right-click or double-click to select color.";
			// 
			// FrmColorDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(410, 271);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lv);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "FrmColorDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Color Selector";
			this.ResumeLayout(false);

		}
		#endregion


		private void btnOk_Click(System.Object sender, System.EventArgs e) {
			if (this.ColorSelected()) {
				this.Close();
			}

		}

		private void btnCancel_Click(System.Object sender, System.EventArgs e) {
			this.Close();
		}


		/// <summary>
		/// With no row selected, it leaves color as it was and still reports OK. If the name fails
		/// to parse, it shows the exception text, sets DialogResult to Cancel and returns false, so
		/// the caller skips its own Close or Hide.
		/// </summary>
		private bool ColorSelected(){
			try {
				if (this.lv.SelectedItems.Count > 0){
					color = System.Drawing.ColorTranslator.FromHtml(lv.SelectedItems[0].SubItems[1].Text);
				}
				this.DialogResult = DialogResult.OK;
				return true;
			}
			catch(Exception ex){
				MessageBox.Show(Msg.GetMsg(128, ex.ToString(), Application.CompanyName), Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				this.DialogResult = DialogResult.Cancel;
				return false;
			}
		}
		
		
		/// <summary>
		/// A double-click and the Select menu item hide the form rather than close it, unlike the
		/// Select button.
		/// </summary>
		private void lv_DoubleClick(System.Object sender, System.EventArgs e) {
			if (this.ColorSelected()) {this.Hide(); }
		}
		
		private void mnuSelectedItem_Click(System.Object sender, System.EventArgs e) {
			if (this.ColorSelected()) { this.Hide(); }
		}

		private void mnuCancel_Click(System.Object sender, System.EventArgs e) {
			this.Hide();
		}

	}
}
