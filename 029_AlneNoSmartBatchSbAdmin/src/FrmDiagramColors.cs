/*
 * Lets the user choose the six diagram colors on color buttons, reset them to defaults, or dismiss
 * the dialog. The color buttons are internal, so code in the same assembly sets and reads their
 * SelectedColor. ResetColors fills in the default palette, and the Reset button calls it. OK and
 * Cancel only hide the form and do not dispose it, so the chosen colors stay on the buttons and
 * the same instance can be shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
	/// <summary>
	/// Dialog for choosing the diagram colors.
	/// </summary>
	public class FrmDiagramColors : ComponentFactory.Krypton.Toolkit.KryptonForm
	{
		private ComponentFactory.Krypton.Toolkit.KryptonButton btnReset;
		private ComponentFactory.Krypton.Toolkit.KryptonButton btnOk;
		private ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// These internal color pickers hold the dialog's only copy of the colors, each in its
		/// SelectedColor.
		/// </summary>
		internal ComponentFactory.Krypton.Toolkit.KryptonColorButton btnLinkHilightX;
		internal ComponentFactory.Krypton.Toolkit.KryptonColorButton btnlHilightIconX;
		internal ComponentFactory.Krypton.Toolkit.KryptonColorButton btnBackGroundX;
		internal ComponentFactory.Krypton.Toolkit.KryptonColorButton btnNormalLinkX;
		internal ComponentFactory.Krypton.Toolkit.KryptonColorButton btnDependsLinkX;
		internal ComponentFactory.Krypton.Toolkit.KryptonColorButton btnErrorLinkX;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FrmDiagramColors()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only when Dispose is called explicitly, not from the
			// finalizer.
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDiagramColors));
			this.btnReset = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnErrorLinkX = new ComponentFactory.Krypton.Toolkit.KryptonColorButton();
			this.btnNormalLinkX = new ComponentFactory.Krypton.Toolkit.KryptonColorButton();
			this.btnDependsLinkX = new ComponentFactory.Krypton.Toolkit.KryptonColorButton();
			this.btnlHilightIconX = new ComponentFactory.Krypton.Toolkit.KryptonColorButton();
			this.btnLinkHilightX = new ComponentFactory.Krypton.Toolkit.KryptonColorButton();
			this.btnBackGroundX = new ComponentFactory.Krypton.Toolkit.KryptonColorButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnReset
			// 
			this.btnReset.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnReset.Location = new System.Drawing.Point(113, 139);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(62, 25);
			this.btnReset.TabIndex = 0;
			this.btnReset.Values.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(241, 139);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(62, 25);
			this.btnOk.TabIndex = 3;
			this.btnOk.Values.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(177, 139);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(62, 25);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Values.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnErrorLinkX);
			this.groupBox1.Controls.Add(this.btnNormalLinkX);
			this.groupBox1.Controls.Add(this.btnDependsLinkX);
			this.groupBox1.Controls.Add(this.btnlHilightIconX);
			this.groupBox1.Controls.Add(this.btnLinkHilightX);
			this.groupBox1.Controls.Add(this.btnBackGroundX);
			this.groupBox1.Location = new System.Drawing.Point(7, 14);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(296, 119);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Diagram colors";
			// 
			// btnErrorLinkX
			// 
			this.btnErrorLinkX.Location = new System.Drawing.Point(147, 81);
			this.btnErrorLinkX.Name = "btnErrorLinkX";
			this.btnErrorLinkX.SelectedRect = new System.Drawing.Rectangle(0, 0, 16, 16);
			this.btnErrorLinkX.Size = new System.Drawing.Size(139, 25);
			this.btnErrorLinkX.TabIndex = 5;
			this.btnErrorLinkX.Values.Image = ((System.Drawing.Image)(resources.GetObject("btnErrorLinkX.Values.Image")));
			this.btnErrorLinkX.Values.Text = "Error Link";
			// 
			// btnNormalLinkX
			// 
			this.btnNormalLinkX.Location = new System.Drawing.Point(147, 19);
			this.btnNormalLinkX.Name = "btnNormalLinkX";
			this.btnNormalLinkX.SelectedRect = new System.Drawing.Rectangle(0, 0, 16, 16);
			this.btnNormalLinkX.Size = new System.Drawing.Size(139, 25);
			this.btnNormalLinkX.TabIndex = 1;
			this.btnNormalLinkX.Values.Image = ((System.Drawing.Image)(resources.GetObject("btnNormalLinkX.Values.Image")));
			this.btnNormalLinkX.Values.Text = "Normal Link";
			// 
			// btnDependsLinkX
			// 
			this.btnDependsLinkX.Location = new System.Drawing.Point(147, 50);
			this.btnDependsLinkX.Name = "btnDependsLinkX";
			this.btnDependsLinkX.SelectedRect = new System.Drawing.Rectangle(0, 0, 16, 16);
			this.btnDependsLinkX.Size = new System.Drawing.Size(139, 25);
			this.btnDependsLinkX.TabIndex = 3;
			this.btnDependsLinkX.Values.Image = ((System.Drawing.Image)(resources.GetObject("btnDependsLinkX.Values.Image")));
			this.btnDependsLinkX.Values.Text = "Dependency Link";
			// 
			// btnlHilightIconX
			// 
			this.btnlHilightIconX.Location = new System.Drawing.Point(9, 50);
			this.btnlHilightIconX.Name = "btnlHilightIconX";
			this.btnlHilightIconX.SelectedRect = new System.Drawing.Rectangle(0, 0, 16, 16);
			this.btnlHilightIconX.Size = new System.Drawing.Size(121, 25);
			this.btnlHilightIconX.TabIndex = 2;
			this.btnlHilightIconX.Values.Image = ((System.Drawing.Image)(resources.GetObject("btnlHilightIconX.Values.Image")));
			this.btnlHilightIconX.Values.Text = "Icon Hilight";
			// 
			// btnLinkHilightX
			// 
			this.btnLinkHilightX.Location = new System.Drawing.Point(9, 81);
			this.btnLinkHilightX.Name = "btnLinkHilightX";
			this.btnLinkHilightX.SelectedRect = new System.Drawing.Rectangle(0, 0, 16, 16);
			this.btnLinkHilightX.Size = new System.Drawing.Size(121, 25);
			this.btnLinkHilightX.TabIndex = 4;
			this.btnLinkHilightX.Values.Image = ((System.Drawing.Image)(resources.GetObject("btnLinkHilightX.Values.Image")));
			this.btnLinkHilightX.Values.Text = "Link hilight";
			// 
			// btnBackGroundX
			// 
			this.btnBackGroundX.Location = new System.Drawing.Point(9, 19);
			this.btnBackGroundX.Name = "btnBackGroundX";
			this.btnBackGroundX.SelectedRect = new System.Drawing.Rectangle(0, 0, 16, 16);
			this.btnBackGroundX.Size = new System.Drawing.Size(121, 25);
			this.btnBackGroundX.TabIndex = 0;
			this.btnBackGroundX.Values.Image = ((System.Drawing.Image)(resources.GetObject("btnBackGroundX.Values.Image")));
			this.btnBackGroundX.Values.Text = "Background";
			// 
			// FrmDiagramColors
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(310, 170);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FrmDiagramColors";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Diagram Colors";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		//========================================================================
		//========================================================================
		internal void ResetColors()
		{
			// Each button is overwritten at once, so any color picked since the form was shown is
			// lost.
			btnBackGroundX.SelectedColor = Color.RoyalBlue;
			btnlHilightIconX.SelectedColor = Color.LimeGreen;
			btnLinkHilightX.SelectedColor = Color.Green;
			btnDependsLinkX.SelectedColor = Color.Navy;
			btnNormalLinkX.SelectedColor = Color.LightGoldenrodYellow;
			btnErrorLinkX.SelectedColor = Color.Red;
		}
		//========================================================================
		//========================================================================
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			ResetColors();
		}
		//========================================================================
		//========================================================================
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// just keep what was passed in, this just gets hidden
			this.Hide();             
		}
		//========================================================================
		//========================================================================
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Hiding rather than closing keeps every SelectedColor for the caller to read once the
			// dialog returns.
			this.Hide();             
		}
	}
}
