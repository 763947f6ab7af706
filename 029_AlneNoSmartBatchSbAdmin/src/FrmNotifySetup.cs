/*
 * Loads the SMTP notification settings stored under the key "Default" from a remote INotifyConfigs
 * object and shows them in text boxes, then writes the edited values back. The remote proxy
 * (notifyConfig) and the loaded record (ncd) are kept in fields and shared by loading and saving.
 * Any text change enables OK and Apply, and the form uses the enabled state of Apply to know
 * whether it has unsaved edits. A save copies the text boxes into ncd, encrypts the password,
 * stamps the current Windows user and calls Update. A failed save keeps the form open. Two further
 * buttons open a test dialog and delete all notification events after the user confirms.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

#endregion

namespace AlneNo.SmartBatch.SbAdmin
{
	/// <summary>
	/// Dialog for editing the SMTP notification settings.
	/// </summary>
	public class FrmNotifySetup : ComponentFactory.Krypton.Toolkit.KryptonForm
	{
	
		#region Declarations

	    /// <summary>
	    /// Application name given to the constructor; it is written into ncd.AppName on every save
	    /// and passed to the test dialog.
	    /// </summary>
	    private String appName;
        /// <summary>
        /// Remote proxy, created on first use by GetNotifyConfigObject and reused afterwards.
        /// </summary>
        internal INotifyConfigs notifyConfig;
        /// <summary>
        /// Record loaded by ListNotifyConfig and reused by PopulateNotifyConfig, so a save sends
        /// the loaded object with its edited fields overwritten; null until a record is found or a
        /// save creates one.
        /// </summary>
        private NotifyConfigData   ncd;

	    #region Windows Controls

        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnApply;
        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnOk;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label14;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label15;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label16;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtSendFrom;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnTestNotify;
        private System.Windows.Forms.HelpProvider hlpNotifySetupHtml;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtMailServerName;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtMailServerPort;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblLastMod;
        private ComponentFactory.Krypton.Toolkit.KryptonButton btnDeleteNotify;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtMailUserName;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label1;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtPassword;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label2;
        private ComponentFactory.Krypton.Toolkit.KryptonHeaderGroup kryptonHeaderGroup5;
        private ComponentFactory.Krypton.Navigator.KryptonNavigator knAlert;
        private ComponentFactory.Krypton.Navigator.KryptonPage kryptonPage1;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
        private ComponentFactory.Krypton.Toolkit.KryptonPalette kryptonPalette1;
            
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

	    #endregion

		#region Constructor

	    /// <summary>
		/// Initializes a new instance of the <see cref="FrmNotifySetup"/> class.
		/// </summary>
		public FrmNotifySetup( String appName )
		{
			//
			// Required for Windows Form Designer support
			//
			
			InitializeComponent();

            // Stored after InitializeComponent and before ListNotifyConfig; the load does not read
            // this field.
            this.appName = appName;
            
			AdminHelp.SetHelp( this, this.hlpNotifySetupHtml, Enum.GetName( typeof( HelpTopics ), HelpTopics.NotificationSetup ) );

            // Must run after InitializeComponent because it fills the text boxes. Filling them
            // raises TextChanged, so the method ends by disabling OK and Apply again.
            this.ListNotifyConfig();
		}

        #endregion

		#region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is null only if InitializeComponent did not run; disposing it releases
            // the palette registered with it.
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmNotifySetup));
            this.txtPassword = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.kryptonPalette1 = new ComponentFactory.Krypton.Toolkit.KryptonPalette(this.components);
            this.label2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtMailUserName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.label1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtMailServerPort = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.txtMailServerName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.txtSendFrom = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.label16 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.label15 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.label14 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.btnTestNotify = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnDeleteNotify = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnApply = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.lblLastMod = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.hlpNotifySetupHtml = new System.Windows.Forms.HelpProvider();
            this.kryptonHeaderGroup5 = new ComponentFactory.Krypton.Toolkit.KryptonHeaderGroup();
            this.knAlert = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.kryptonPage1 = new ComponentFactory.Krypton.Navigator.KryptonPage();
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup5.Panel)).BeginInit();
            this.kryptonHeaderGroup5.Panel.SuspendLayout();
            this.kryptonHeaderGroup5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.knAlert)).BeginInit();
            this.knAlert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPage1)).BeginInit();
            this.kryptonPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(131, 125);
            this.txtPassword.MaxLength = 32;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Palette = this.kryptonPalette1;
            this.txtPassword.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(248, 20);
            this.txtPassword.TabIndex = 4;
            this.txtPassword.TextChanged += new System.EventHandler(this.Form_Changed);
            // 
            // kryptonPalette1
            // 
            this.kryptonPalette1.Common.StateCommon.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.kryptonPalette1.Common.StateCommon.Border.Width = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 125);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 20);
            this.label2.TabIndex = 8;
            this.label2.Values.Text = "Password:";
            // 
            // txtMailUserName
            // 
            this.txtMailUserName.Location = new System.Drawing.Point(131, 96);
            this.txtMailUserName.MaxLength = 64;
            this.txtMailUserName.Name = "txtMailUserName";
            this.txtMailUserName.Palette = this.kryptonPalette1;
            this.txtMailUserName.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.txtMailUserName.Size = new System.Drawing.Size(248, 20);
            this.txtMailUserName.TabIndex = 3;
            this.txtMailUserName.TextChanged += new System.EventHandler(this.Form_Changed);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.TabIndex = 6;
            this.label1.Values.Text = "Mail User Name:";
            // 
            // txtMailServerPort
            // 
            this.txtMailServerPort.Location = new System.Drawing.Point(131, 67);
            this.txtMailServerPort.MaxLength = 8;
            this.txtMailServerPort.Name = "txtMailServerPort";
            this.txtMailServerPort.Palette = this.kryptonPalette1;
            this.txtMailServerPort.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.txtMailServerPort.Size = new System.Drawing.Size(248, 20);
            this.txtMailServerPort.TabIndex = 2;
            this.txtMailServerPort.TextChanged += new System.EventHandler(this.Form_Changed);
            // 
            // txtMailServerName
            // 
            this.txtMailServerName.Location = new System.Drawing.Point(131, 39);
            this.txtMailServerName.MaxLength = 64;
            this.txtMailServerName.Name = "txtMailServerName";
            this.txtMailServerName.Palette = this.kryptonPalette1;
            this.txtMailServerName.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.txtMailServerName.Size = new System.Drawing.Size(248, 20);
            this.txtMailServerName.TabIndex = 1;
            this.txtMailServerName.TextChanged += new System.EventHandler(this.Form_Changed);
            // 
            // txtSendFrom
            // 
            this.txtSendFrom.Location = new System.Drawing.Point(131, 10);
            this.txtSendFrom.MaxLength = 64;
            this.txtSendFrom.Name = "txtSendFrom";
            this.txtSendFrom.Palette = this.kryptonPalette1;
            this.txtSendFrom.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
            this.txtSendFrom.Size = new System.Drawing.Size(248, 20);
            this.txtSendFrom.TabIndex = 0;
            this.txtSendFrom.TextChanged += new System.EventHandler(this.Form_Changed);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(10, 67);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(100, 20);
            this.label16.TabIndex = 2;
            this.label16.Values.Text = "Mail Server Port:";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(10, 39);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(110, 20);
            this.label15.TabIndex = 1;
            this.label15.Values.Text = "Mail Server Name:";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(10, 10);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(119, 20);
            this.label14.TabIndex = 0;
            this.label14.Values.Text = "Send From Address:";
            // 
            // btnTestNotify
            // 
            this.btnTestNotify.Location = new System.Drawing.Point(132, 186);
            this.btnTestNotify.Name = "btnTestNotify";
            this.btnTestNotify.Size = new System.Drawing.Size(100, 24);
            this.btnTestNotify.TabIndex = 0;
            this.btnTestNotify.Values.Text = "Test Notification";
            this.btnTestNotify.Click += new System.EventHandler(this.btnTestNotify_Click);
            // 
            // btnDeleteNotify
            // 
            this.btnDeleteNotify.Location = new System.Drawing.Point(238, 186);
            this.btnDeleteNotify.Name = "btnDeleteNotify";
            this.btnDeleteNotify.Size = new System.Drawing.Size(152, 24);
            this.btnDeleteNotify.TabIndex = 1;
            this.btnDeleteNotify.Values.Text = "Delete Notification Events";
            this.btnDeleteNotify.Click += new System.EventHandler(this.btnDeleteNotify_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(335, 265);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 2;
            this.btnApply.Values.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(255, 265);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Values.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(175, 265);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Values.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblLastMod
            // 
            this.lblLastMod.Location = new System.Drawing.Point(19, 265);
            this.lblLastMod.Name = "lblLastMod";
            this.lblLastMod.Size = new System.Drawing.Size(22, 18);
            this.lblLastMod.TabIndex = 81;
            this.lblLastMod.Values.Image = ((System.Drawing.Image)(resources.GetObject("lblLastMod.Values.Image")));
            this.lblLastMod.Values.Text = "";
            // 
            // kryptonHeaderGroup5
            // 
            this.kryptonHeaderGroup5.GroupBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.kryptonHeaderGroup5.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.FormClient;
            this.kryptonHeaderGroup5.HeaderStylePrimary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.kryptonHeaderGroup5.HeaderVisibleSecondary = false;
            this.kryptonHeaderGroup5.Location = new System.Drawing.Point(10, 10);
            this.kryptonHeaderGroup5.Name = "kryptonHeaderGroup5";
            // 
            // kryptonHeaderGroup5.Panel
            // 
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.txtPassword);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.label14);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.label2);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.label15);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.txtMailUserName);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.label16);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.label1);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.txtSendFrom);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.txtMailServerPort);
            this.kryptonHeaderGroup5.Panel.Controls.Add(this.txtMailServerName);
            this.kryptonHeaderGroup5.Size = new System.Drawing.Size(388, 170);
            this.kryptonHeaderGroup5.StateNormal.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-2, -2, -2, -2);
            this.kryptonHeaderGroup5.TabIndex = 104;
            this.kryptonHeaderGroup5.ValuesPrimary.Heading = "SMTP EMail Setup";
            this.kryptonHeaderGroup5.ValuesPrimary.Image = null;
            // 
            // knAlert
            // 
            this.knAlert.Bar.TabBorderStyle = ComponentFactory.Krypton.Toolkit.TabBorderStyle.OneNote;
            this.knAlert.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.knAlert.Button.ContextButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            this.knAlert.Location = new System.Drawing.Point(10, 10);
            this.knAlert.Name = "knAlert";
            this.knAlert.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
            this.kryptonPage1});
            this.knAlert.SelectedIndex = 0;
            this.knAlert.Size = new System.Drawing.Size(400, 249);
            this.knAlert.TabIndex = 105;
            // 
            // kryptonPage1
            // 
            this.kryptonPage1.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
            this.kryptonPage1.Controls.Add(this.kryptonPanel1);
            this.kryptonPage1.Flags = 65534;
            this.kryptonPage1.LastVisibleSet = true;
            this.kryptonPage1.MinimumSize = new System.Drawing.Size(50, 50);
            this.kryptonPage1.Name = "kryptonPage1";
            this.kryptonPage1.Size = new System.Drawing.Size(398, 218);
            this.kryptonPage1.Text = "EMail";
            this.kryptonPage1.ToolTipTitle = "Page ToolTip";
            this.kryptonPage1.UniqueName = "F6CD8347F7C64524F6CD8347F7C64524";
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.kryptonHeaderGroup5);
            this.kryptonPanel1.Controls.Add(this.btnDeleteNotify);
            this.kryptonPanel1.Controls.Add(this.btnTestNotify);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.kryptonPanel1.Size = new System.Drawing.Size(398, 218);
            this.kryptonPanel1.TabIndex = 97;
            // 
            // FrmNotifySetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(415, 295);
            this.Controls.Add(this.knAlert);
            this.Controls.Add(this.lblLastMod);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmNotifySetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Notification Setup Properties";
            ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup5.Panel)).EndInit();
            this.kryptonHeaderGroup5.Panel.ResumeLayout(false);
            this.kryptonHeaderGroup5.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonHeaderGroup5)).EndInit();
            this.kryptonHeaderGroup5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.knAlert)).EndInit();
            this.knAlert.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPage1)).EndInit();
            this.kryptonPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	
        /// <summary>
        /// Initializes the form.
        /// </summary>
        private void InitializeForm()
        {
            InitializeComponent();
            AdminHelp.SetHelp(this, this.hlpNotifySetupHtml, Enum.GetName(typeof(HelpTopics), HelpTopics.NotificationSetup));
        }



		/// <summary>
		/// Init the form.
		/// </summary>
		private void Init()
		{
			InitializeForm();
            this.ListNotifyConfig();    
            this.Text += " - Application Group: ";
		}

        /// <summary>
        /// Populates the notify config object from the form controls.
        /// </summary>
        private void PopulateNotifyConfig()
        {
            // No "Default" record was loaded, so the first save creates a new one.
            if ( ncd == null )
            {
                ncd = new NotifyConfigData();
            }

            ncd.AppName             	  = appName;
            ncd.SmtpSendFromAddr          = txtSendFrom.Text;
            ncd.SmtpMailServerName        = txtMailServerName.Text;
            ncd.SmtpMailServerPort        = txtMailServerPort.Text;
            ncd.SmtpUserName         	  = txtMailUserName.Text;
            // Stored encrypted; ListNotifyConfig reverses this with Crypto.Decrypt, so both sides
            // must use the same Crypto pair.
            ncd.SmtpPassword			  = Crypto.Encrypt( txtPassword.Text );
            ncd.ModUser         	      = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
        }

	    /// <summary>
	    /// Finds the item in the combo box by matching the item param.
	    /// </summary>
	    /// <param name="cb">ComboBox to search.</param>
	    /// <param name="item">Item to be matched.</param>
	    private void FindItem( ComponentFactory.Krypton.Toolkit.KryptonComboBox cb, String item )
	    {
	        int n = cb.FindStringExact( item );

	        if ( n >= 0 )
	        {
	            cb.SelectedIndex = n;
	        }
	    }

        /// <summary>
        /// Lists the notify config.
        /// </summary>
        private void ListNotifyConfig()
        {
            notifyConfig = this.GetNotifyConfigObject();
            // If this gives null, the text boxes keep their empty designer values and ncd stays
            // null until the next save.
            ncd = notifyConfig.Item( "Default" );

            if ( ncd != null )
            {
                // Tooltip text is the last modifier and the modification date joined by ", ".
                MyToolTip.SetToolTip( lblLastMod, ncd.ModUser + ", " + ncd.ModDate );
            
                txtSendFrom.Text        = ncd.SmtpSendFromAddr;
                txtMailServerName.Text  = ncd.SmtpMailServerName;
                txtMailServerPort.Text  = ncd.SmtpMailServerPort;
                txtMailUserName.Text    = ncd.SmtpUserName;
                txtPassword.Text = Crypto.Decrypt( ncd.SmtpPassword );
            }
            // Resets the buttons after the programmatic text changes above have enabled them
            // through Form_Changed.
            FrmMain.EnableOkApply( btnOk, btnApply, btnCancel, false );
        }

	    /// <summary>
	    /// Returns the NotifyConfigs remoting object.
	    /// </summary>
	    /// <returns>NotifyConfigs object.</returns>
        internal INotifyConfigs GetNotifyConfigObject()
	    {
            if ( notifyConfig == null )
            {
                // The proxy is created once for the "NotifyConfigs" URL that Remote.Url builds;
                // later calls reuse the cached instance.
                notifyConfig = (INotifyConfigs)Activator.GetObject( typeof( INotifyConfigs ),
                                Remote.Url("NotifyConfigs") );
            }
            return notifyConfig;
	    }
        
        /// <summary>
        /// Updates the notify config.
        /// </summary>
        private bool UpdateNotifyConfig()
        {
            this.notifyConfig = this.GetNotifyConfigObject();

            // Errors from building the record, such as encryption, and from the remote Update are
            // caught together.
            try
            {
                PopulateNotifyConfig();
                this.GetNotifyConfigObject().Update( ncd );
                
            }
            catch ( Exception ex )
            {
                RemoteRequest.ProcessError( "Notification", ex );
                // False tells btnOk_Click not to close and btnApply_Click not to reset the
                // buttons.
                return false;
            }
            return true;
        }



		#endregion

		#region Event Handling

		/// <summary>
		/// Handles the ok button click event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
            bool stat = false;
            // Apply is enabled only by Form_Changed and disabled after loading and after a
            // successful Apply, so it marks unsaved edits; with none, OK closes without contacting
            // the server.
            if ( this.btnApply.Enabled )
            {
                stat = UpdateNotifyConfig();
            }
            else
            {
                stat = true;
            }
			// A failed save leaves the dialog open so the user can correct the values.
			if ( stat ) this.Close();
		}

		/// <summary>
		/// Applies this instance.
		/// </summary>
		private void btnApply_Click( object sender, EventArgs e )
		{
			// The buttons are reset only after a successful save.
			if ( this.UpdateNotifyConfig() )
                FrmMain.EnableOkApply( btnOk, btnApply, btnCancel, false );
		}

        /// <summary>
        /// Handles the cancel button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the form changed event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void Form_Changed( object sender, System.EventArgs e )
        {
            // Every text box routes TextChanged here, so any edit, even one that restores the
            // original text, counts as unsaved.
            FrmMain.EnableOkApply( btnOk, btnApply, btnCancel, true );                
        }

        /// <summary>
        /// Handles the test e-mail click event.
        /// </summary>
        private void btnTestNotify_Click( object sender, EventArgs e )
        {
			// Only appName is passed; unsaved edits in this form are not given to the test dialog.
			FrmNotifyTest frmNotifyTest = new FrmNotifyTest( appName ); 
			frmNotifyTest.ShowDialog( this );
        }
        
        /// <summary>
        /// Handles the click event of the notification list delete button.
        /// </summary>
        private void btnDeleteNotify_Click( object sender, EventArgs e )
        {
            // The prompt and the deletion use FrmMain.CurrentAppName, not the appName passed to
            // this form.
            if ( MessageBox.Show( Msg.GetMsg( 11, "Notification Events", FrmMain.CurrentAppName ), 
                Application.ProductName, MessageBoxButtons.OKCancel, 
                MessageBoxIcon.Question ) == DialogResult.OK )
            {
                try
                {
                    // The wait cursor is restored in finally on success, on error and after the
                    // early return.
                    Cursor.Current = Cursors.WaitCursor;
                    NotifyNode nn = new NotifyNode( FrmMain.CurrentAppName );
                    nn.DeleteAll();
                    // The success message appears only after DeleteAll returns without an
                    // exception.
                    MessageBox.Show( Msg.GetMsg( 14, Application.ProductName ), 
                        Application.ProductName, MessageBoxButtons.OK, 
                        MessageBoxIcon.Information );
                }
                catch( Exception ex )
                {
                    // The error is reported once here and the method returns; finally still
                    // restores the cursor.
                    RemoteRequest.ProcessError( "Notification", ex );
                    return;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

        }
                                
		#endregion
        
	}
}
