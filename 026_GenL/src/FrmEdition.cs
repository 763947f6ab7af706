/*
 * Shows an evaluation-edition picker and writes a signed 30-day evaluation license file beside the
 * running executable. Each radio button's CheckedChanged handler swaps the read-only description
 * box to that edition's text. Register builds a License from the chosen edition, signs its XML
 * text and writes license.xml only when none exists yet. When the form activates, it closes at
 * once if that file is already present; in remote-agent mode it registers without user input and
 * then closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using AlneNo.SmartBatch.Util;

namespace GenL
{
	public class FrmEdition : System.Windows.Forms.Form
	{
		#region Private Variables
		private static string EnterpriseInfo = "Provides advanced user interface features, ability to distribute processing to other computers with Remote Agents.  This is a fully functional evaluation with no limitations.";
		private static string StandardInfo = "Integrated Job Scheduling/Windows automation features for use with one computer.  This is a fully functional evaluation with no limitations.";
		private static string LiteInfo = "The Lite Edition has the same features as the Standard Edition however the Lite Edition is limited to 20 Operations.";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RadioButton rbEnterprise;
		private System.Windows.Forms.RadioButton rbStandard;
		private System.Windows.Forms.RadioButton rbLite;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.TextBox txtInfo;
		private System.Windows.Forms.Label label1;
		#endregion

		#region Windows Form Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbEnterprise = new System.Windows.Forms.RadioButton();
			this.rbStandard = new System.Windows.Forms.RadioButton();
			this.rbLite = new System.Windows.Forms.RadioButton();
			this.btnRegister = new System.Windows.Forms.Button();
			this.txtInfo = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// rbEnterprise
			// 
			this.rbEnterprise.AutoSize = true;
			this.rbEnterprise.Checked = true;
			this.rbEnterprise.Location = new System.Drawing.Point(18, 33);
			this.rbEnterprise.Name = "rbEnterprise";
			this.rbEnterprise.Size = new System.Drawing.Size(72, 17);
			this.rbEnterprise.TabIndex = 0;
			this.rbEnterprise.TabStop = true;
			this.rbEnterprise.Text = "Enterprise";
			this.rbEnterprise.UseVisualStyleBackColor = true;
			this.rbEnterprise.CheckedChanged += new System.EventHandler(this.rbEnterprise_CheckedChanged);
			// 
			// rbStandard
			// 
			this.rbStandard.AutoSize = true;
			this.rbStandard.Location = new System.Drawing.Point(18, 58);
			this.rbStandard.Name = "rbStandard";
			this.rbStandard.Size = new System.Drawing.Size(68, 17);
			this.rbStandard.TabIndex = 1;
			this.rbStandard.Text = "Standard";
			this.rbStandard.UseVisualStyleBackColor = true;
			this.rbStandard.CheckedChanged += new System.EventHandler(this.tbStandard_CheckedChanged);
			// 
			// rbLite
			// 
			this.rbLite.AutoSize = true;
			this.rbLite.Location = new System.Drawing.Point(18, 83);
			this.rbLite.Name = "rbLite";
			this.rbLite.Size = new System.Drawing.Size(42, 17);
			this.rbLite.TabIndex = 2;
			this.rbLite.Text = "Lite";
			this.rbLite.UseVisualStyleBackColor = true;
			this.rbLite.CheckedChanged += new System.EventHandler(this.rbLite_CheckedChanged);
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(395, 180);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(75, 23);
			this.btnRegister.TabIndex = 3;
			this.btnRegister.Text = "Register";
			this.btnRegister.UseVisualStyleBackColor = true;
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// txtInfo
			// 
			this.txtInfo.BackColor = System.Drawing.Color.LightSteelBlue;
			this.txtInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtInfo.Location = new System.Drawing.Point(13, 114);
			this.txtInfo.Multiline = true;
			this.txtInfo.Name = "txtInfo";
			this.txtInfo.ReadOnly = true;
			this.txtInfo.Size = new System.Drawing.Size(457, 52);
			this.txtInfo.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(219, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Select the Edition you would like to evaluate:";
			// 
			// FrmEdition
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(482, 210);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtInfo);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.rbLite);
			this.Controls.Add(this.rbStandard);
			this.Controls.Add(this.rbEnterprise);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FrmEdition";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Evaluation Registration";
			this.Activated += new System.EventHandler(this.FrmEdition_Activated);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public FrmEdition()
		{
			InitializeComponent();
			// rbEnterprise is set Checked in InitializeComponent before its handler is attached,
			// so no CheckedChanged fires for that default and its text must be set here.
			this.txtInfo.Text = EnterpriseInfo;
		}

		#region Event Handlers
		private void rbEnterprise_CheckedChanged(object sender, EventArgs e)
		{
			this.txtInfo.Text = EnterpriseInfo;
		}
		private void tbStandard_CheckedChanged(object sender, EventArgs e)
		{
			this.txtInfo.Text = StandardInfo;
		}
		private void rbLite_CheckedChanged(object sender, EventArgs e)
		{
			this.txtInfo.Text = LiteInfo;
		}
		#endregion

		
		private void Register()
		{
			//Create the evaluation license
			string productName = "SmartBatch ";
			string productEdition = string.Empty;
			string licenseText = string.Empty;


			// The checks run in Enterprise, Standard, Lite order, and the product name gains the
			// checked button's caption, e.g. "SmartBatch " + "Standard" gives "SmartBatch
			// Standard". In remote-agent mode, Enterprise gives the product "Remote Agent"
			// instead.
			if (rbEnterprise.Checked)
			{
				if (Program.RemoteAgent)
				{
					productName = "Remote Agent";
					productEdition = "Enterprise";
				}
				else
				{
					productName += this.rbEnterprise.Text;
					productEdition = this.rbEnterprise.Text;
				}
			}
			else if (rbStandard.Checked)
			{
				productName += this.rbStandard.Text;
				productEdition = this.rbStandard.Text;
			}
			else if (rbLite.Checked)
			{
				productName += this.rbLite.Text;
				productEdition = this.rbLite.Text;
			}
			else
			{
				// This is reached only when none of the three buttons is checked.
				MessageBox.Show("You must selected a product edition.", "Evaluation", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				License lic = new License();
				lic.LicenseInfo = "The contents of this file must not be changed.";
				lic.CompanyName = "Example Software Corporation";
				lic.Computer = System.Environment.MachineName;
				lic.Contact = "Example Software";
				// Expiry is 30 days after the local clock time at registration.
				lic.ExpireDate = System.DateTime.Now.AddDays(30);
				lic.Copyright = "Example Software Corporation";
				lic.Phone = "555.010.0199";
				lic.ProductName = productName;
				lic.SupportId = "sbdemo";
				lic.ProductEdition = productEdition;

				licenseText = lic.CreateLicenseText(Crypto.Encrypt("verifythisvalue"));
				// Keeps the text from index 1, for a length equal to the index of the first null
				// character.
				licenseText = licenseText.Substring(1, licenseText.IndexOf("\0"));
				string strSignedXml = lic.XmlSign(licenseText);

				FileUtil f = new FileUtil();
				
				System.Diagnostics.Process pr = System.Diagnostics.Process.GetCurrentProcess();
				string sPath = pr.MainModule.FileName;
				// Cuts the executable path at its last backslash, e.g. C:\App\GenL.exe gives
				// C:\App.
				string sResultPath = sPath.Substring(0, sPath.LastIndexOf("\\"));
				string licLocation = System.IO.Path.Combine(sResultPath, "license.xml");

				// An existing license is never overwritten; the method returns without writing.
				if (System.IO.File.Exists(licLocation))
					return;
				else
					f.WriteStringAsFile(licLocation, strSignedXml);
			}
			catch (Exception ex)
			{
				// Any failure while building, signing or writing is shown here, and Register still
				// returns normally to its caller.
				MessageBox.Show(ex.Message, "Evaluation", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnRegister_Click(object sender, EventArgs e)
		{
			Register();
			MessageBox.Show("Registration successful!", "Evaluation", MessageBoxButtons.OK, MessageBoxIcon.Information);
			this.Close();
		}

		/// <summary>
		/// This runs each time the form becomes active, so the file check repeats, and the picker
		/// closes once a license exists.
		/// </summary>
		private void FrmEdition_Activated(object sender, EventArgs e)
		{
			FileUtil f = new FileUtil();

			System.Diagnostics.Process pr = System.Diagnostics.Process.GetCurrentProcess();
			string sPath = pr.MainModule.FileName;
			string sResultPath = sPath.Substring(0, sPath.LastIndexOf("\\"));
			string licLocation = System.IO.Path.Combine(sResultPath, "license.xml");

			if (System.IO.File.Exists(licLocation))
			{
				this.Close();
				return;
			}

			// Remote-agent mode skips the user's choice, so Register uses whichever button is
			// checked, which is Enterprise by default.
			if (Program.RemoteAgent)
			{
				Register();
				this.Close();
				return;
			}
		}
	}
}
