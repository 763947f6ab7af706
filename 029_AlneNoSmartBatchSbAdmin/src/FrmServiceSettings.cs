/*
 * Shows and edits the server settings record returned by FrmMain.GetServiceData and sends it back
 * through FrmMain.ServerSet.Update. ShowItem and CollectItem copy the fields in both directions on
 * the same ServerData instance. The password goes through Crypto.Decrypt on the way in and
 * Crypto.Encrypt on the way out, so the text box holds plain text only while the form is open.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Executive Server's settings (IServerSettings): the names of its services and its
    /// database connection, the password kept encrypted.
    /// </summary>
    public class FrmServiceSettings : FrmObject
    {
        internal KryptonTextBox txtComputer = new KryptonTextBox();
        internal KryptonTextBox txtEsName = new KryptonTextBox();
        internal KryptonTextBox txtEsDisplayName = new KryptonTextBox();
        internal KryptonTextBox txtRaName = new KryptonTextBox();
        internal KryptonTextBox txtRaDisplayName = new KryptonTextBox();
        internal KryptonTextBox txtNsName = new KryptonTextBox();
        internal KryptonTextBox txtNsDisplayName = new KryptonTextBox();
        internal KryptonComboBox cbDatabaseType = Combo(false, Enum.GetNames(typeof(DbmsName)));
        internal KryptonTextBox txtConnect = new KryptonTextBox();
        internal KryptonTextBox txtUser = new KryptonTextBox();
        internal KryptonTextBox txtPassword = new KryptonTextBox();

        public FrmServiceSettings()
            : base("Service Settings", FacadeUrl.ServerSettings, String.Empty, null)
        {
            Text = "Service Settings";
            // The computer name is only shown; CollectItem never copies it back, so it keeps the
            // value that was read.
            txtComputer.ReadOnly = true;
            // Masks the typed password with asterisks.
            txtPassword.PasswordChar = '*';
            TableLayoutPanel page = AddPage("Services");
            Add(page, "Executive Server Computer:", txtComputer);
            Add(page, "Executive Server Service:", txtEsName);
            Add(page, "Display Name:", txtEsDisplayName);
            Add(page, "Remote Agent Service:", txtRaName);
            Add(page, "Display Name:", txtRaDisplayName);
            Add(page, "Notification Service:", txtNsName);
            Add(page, "Display Name:", txtNsDisplayName);
            page = AddPage("Database");
            Add(page, "Database Type:", cbDatabaseType);
            Add(page, "Connect:", txtConnect);
            Add(page, "User:", txtUser);
            Add(page, "Password:", txtPassword);
            Open();
        }

        protected override IData Read()
        {
            return FrmMain.GetServiceData();
        }

        protected override void ShowItem()
        {
            // The record from Read is used as it is; ShowItem creates no default record here.
            ServerData d = (ServerData)item;
            txtComputer.Text = d.ESComputer;
            txtEsName.Text = d.ESServiceName;
            txtEsDisplayName.Text = d.ESServiceDisplayName;
            txtRaName.Text = d.RAServiceName;
            txtRaDisplayName.Text = d.RAServiceDisplayName;
            txtNsName.Text = d.NSServiceName;
            txtNsDisplayName.Text = d.NSServiceDisplayName;
            // Select receives the stored type name, the same text that CollectItem writes back
            // from the combo.
            Select(cbDatabaseType, d.DatabaseType);
            txtConnect.Text = d.Connect;
            txtUser.Text = d.DatabaseUser;
            txtPassword.Text = Crypto.Decrypt(d.DatabasePassword);
        }

        protected override void CollectItem()
        {
            // Changes the record read earlier in place, so fields that are not on the form keep
            // their values.
            ServerData d = (ServerData)item;
            d.ESServiceName = txtEsName.Text;
            d.ESServiceDisplayName = txtEsDisplayName.Text;
            d.RAServiceName = txtRaName.Text;
            d.RAServiceDisplayName = txtRaDisplayName.Text;
            d.NSServiceName = txtNsName.Text;
            d.NSServiceDisplayName = txtNsDisplayName.Text;
            d.DatabaseType = cbDatabaseType.Text;
            d.Connect = txtConnect.Text;
            d.DatabaseUser = txtUser.Text;
            // The password is encrypted again on every save, whether or not it changed.
            d.DatabasePassword = Crypto.Encrypt(txtPassword.Text);
        }

        protected override void Store()
        {
            // Sends the whole edited record to the server in one update.
            FrmMain.ServerSet.Update((ServerData)item);
        }
    }
}
