/*
 * A Windows Forms program whose Main opens one settings dialog. The constructor reads four values
 * of one section through a ConfigFileManager and shows them. Test tries a connection with what is
 * typed, without saving it. Save writes the four values back through the same ConfigFileManager,
 * to the file it was read from, and then closes the dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.RemoteAgentConfig
{
	/// <summary>
	/// Shows, tests and saves the Remote Agent's database settings: section DatabaseConfiguration of
	/// RemoteAgentConfig.exe.dbConfig beside the programs' configuration files (the install folder),
	/// which the agent reads at its start.
	/// </summary>
	public class FrmMain : System.Windows.Forms.Form
	{
		private const string Section = "DatabaseConfiguration";
		/// <summary>
		/// The file sits in the directory of the running program's own configuration file, so the
		/// path follows wherever the program is started from.
		/// </summary>
		private string fileName = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), "RemoteAgentConfig.exe.dbConfig");
		private ConfigFileManager cfm;
		private System.Windows.Forms.Label lblDatabaseType;
		private System.Windows.Forms.Label lblConnect;
		private System.Windows.Forms.Label lblUserId;
		private System.Windows.Forms.Label lblPassword;
		private SbComboBox cboDatabaseType;
		private SbTextBox txtConnect;
		private SbTextBox txtUserId;
		private SbTextBox txtPassword;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Button btnSave;

		public FrmMain()
		{
			InitializeComponent();

			// The combo box is filled with the DbmsName names, which is what Test parses back into
			// a DbmsName, ignoring case.
			cboDatabaseType.Items.AddRange(Enum.GetNames(typeof(DbmsName)));
			cfm = new ConfigFileManager(fileName, false);
			cboDatabaseType.Text = cfm.GetConfigValue(Section, "DatabaseType");
			txtConnect.Text = cfm.GetConfigValue(Section, "Connect");
			txtUserId.Text = cfm.GetConfigValue(Section, "UserID");
			// The stored value is the Crypto.Encrypt text that Save writes, so it is decrypted
			// before it is shown; the box itself masks it with '*'.
			txtPassword.Text = Crypto.Decrypt(cfm.GetConfigValue(Section, "Password"));
		}

		[STAThread]
		private static void Main()
		{
			Application.Run(new FrmMain());
		}

		private void InitializeComponent()
		{
			this.lblDatabaseType = new System.Windows.Forms.Label();
			this.lblConnect = new System.Windows.Forms.Label();
			this.lblUserId = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.cboDatabaseType = new SbComboBox();
			this.txtConnect = new SbTextBox();
			this.txtUserId = new SbTextBox();
			this.txtPassword = new SbTextBox();
			this.btnTest = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDatabaseType
			// 
			this.lblDatabaseType.Location = new System.Drawing.Point(8, 12);
			this.lblDatabaseType.Name = "lblDatabaseType";
			this.lblDatabaseType.Size = new System.Drawing.Size(96, 20);
			this.lblDatabaseType.Text = "Database type:";
			// 
			// cboDatabaseType
			// 
			this.cboDatabaseType.Location = new System.Drawing.Point(112, 8);
			this.cboDatabaseType.Name = "cboDatabaseType";
			this.cboDatabaseType.Size = new System.Drawing.Size(160, 21);
			this.cboDatabaseType.TabIndex = 0;
			// 
			// lblConnect
			// 
			this.lblConnect.Location = new System.Drawing.Point(8, 40);
			this.lblConnect.Name = "lblConnect";
			this.lblConnect.Size = new System.Drawing.Size(96, 20);
			this.lblConnect.Text = "Connect:";
			// 
			// txtConnect
			// 
			this.txtConnect.Location = new System.Drawing.Point(112, 36);
			this.txtConnect.Name = "txtConnect";
			this.txtConnect.Size = new System.Drawing.Size(360, 20);
			this.txtConnect.TabIndex = 1;
			// 
			// lblUserId
			// 
			this.lblUserId.Location = new System.Drawing.Point(8, 68);
			this.lblUserId.Name = "lblUserId";
			this.lblUserId.Size = new System.Drawing.Size(96, 20);
			this.lblUserId.Text = "User ID:";
			// 
			// txtUserId
			// 
			this.txtUserId.Location = new System.Drawing.Point(112, 64);
			this.txtUserId.Name = "txtUserId";
			this.txtUserId.Size = new System.Drawing.Size(160, 20);
			this.txtUserId.TabIndex = 2;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 96);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(96, 20);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(112, 92);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(160, 20);
			this.txtPassword.TabIndex = 3;
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(316, 124);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(75, 23);
			this.btnTest.TabIndex = 4;
			this.btnTest.Text = "&Test";
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(397, 124);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 5;
			this.btnSave.Text = "&Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// FrmMain
			// 
			this.ClientSize = new System.Drawing.Size(480, 156);
			this.Controls.Add(this.lblDatabaseType);
			this.Controls.Add(this.cboDatabaseType);
			this.Controls.Add(this.lblConnect);
			this.Controls.Add(this.txtConnect);
			this.Controls.Add(this.lblUserId);
			this.Controls.Add(this.txtUserId);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.btnSave);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FrmMain";
			this.Text = "Remote Agent Database Settings";
			this.ResumeLayout(false);
		}

		private void btnTest_Click(object sender, EventArgs e)
		{
			// Only the typed values are passed, not the saved ones, so settings can be tried
			// before they are saved.
			new SqlUtil(string.Empty, txtUserId.Text, txtPassword.Text).TestConnection(txtConnect.Text, txtUserId.Text,
				txtPassword.Text, (DbmsName)Enum.Parse(typeof(DbmsName), cboDatabaseType.Text, true));
		}

		/// <summary>
		/// The password is stored encrypted, as the agent decrypts it. The agent reads the file only
		/// when it starts, so it must be restarted to use new settings.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			cfm.SetConfigValue(Section, "DatabaseType", cboDatabaseType.Text);
			cfm.SetConfigValue(Section, "Connect", txtConnect.Text);
			cfm.SetConfigValue(Section, "UserID", txtUserId.Text);
			cfm.SetConfigValue(Section, "Password", Crypto.Encrypt(txtPassword.Text));
			// The output file is the same file that was read, so Save overwrites it in place.
			cfm.OutputFilename = fileName;
			cfm.Save();
			this.Close();
		}
	}
}
