/*
 * Sends a test notification to an alert list. The constructor fills the list of alert lists for
 * the group. Send builds a NotifyData from the chosen list and the message, then adds it through
 * the Notifications facade. Send reports success or failure, and btnSend_Click shows a
 * confirmation only when it succeeds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Sends a test notification to the operators of an alert list: the notification server
    /// mails it with the application group's mail settings.
    /// </summary>
    public class FrmNotifyTest : KryptonForm
    {
        /// <summary>
        /// The application group, shown in the title and used both to list the alert lists and in
        /// the notification.
        /// </summary>
        private string appName;
        internal KryptonComboBox cbAlertList = new KryptonComboBox();
        internal KryptonTextBox txtMessage = new KryptonTextBox();

        public FrmNotifyTest(string appName)
        {
            this.appName = appName;
            Text = "Test Notification - " + appName;
            ClientSize = new Size(420, 110);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // A chained assignment: all three properties are set to false.
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            KryptonLabel lblList = new KryptonLabel();
            lblList.Values.Text = "Alert List:";
            lblList.Location = new Point(8, 12);
            KryptonLabel lblMessage = new KryptonLabel();
            lblMessage.Values.Text = "Message:";
            lblMessage.Location = new Point(8, 42);
            // A drop-down list, so only a listed alert list can be chosen.
            cbAlertList.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAlertList.SetBounds(90, 8, 320, 21);
            txtMessage.SetBounds(90, 38, 320, 21);
            txtMessage.Text = "Test notification from " + Application.ProductName + ".";
            KryptonButton btnSend = new KryptonButton();
            btnSend.Values.Text = "Send";
            btnSend.SetBounds(244, 74, 80, 26);
            btnSend.Click += new EventHandler(btnSend_Click);
            KryptonButton btnClose = new KryptonButton();
            btnClose.Values.Text = "Close";
            btnClose.SetBounds(330, 74, 80, 26);
            btnClose.DialogResult = DialogResult.Cancel;
            CancelButton = btnClose;
            Controls.AddRange(new Control[] { lblList, cbAlertList, lblMessage, txtMessage, btnSend, btnClose });
            // The box is filled last, once every control is in place.
            FrmMain.GetAlertLists(cbAlertList, appName, null);
        }

        /// <summary>
        /// Adds the test notification for the alert list; false when no list is chosen or the
        /// server refuses it.
        /// </summary>
        internal bool Send()
        {
            // An index of -1 (nothing chosen) is refused, and so is index 0. The first entry in
            // the box is never sent.
            if (cbAlertList.SelectedIndex <= 0)
            {
                MessageBox.Show("Choose the alert list to notify.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            NotifyData nd = new NotifyData();
            nd.AppName = appName;
            nd.AlertListName = cbAlertList.Text;
            nd.MessageAlpha = txtMessage.Text;
            nd.Type = NotificationType.Test;
            // Stamped with the local time of this computer.
            nd.DateTime = DateTime.Now;
            try
            {
                StatusScheduleNode.FacadeClass<INotifications>(FacadeUrl.Notifications).Add(nd);
            }
            catch (Exception e)
            {
                // The failure is reported under "Notification". The form stays open with its
                // entries kept, ready for another try.
                RemoteRequest.ProcessError("Notification", e);
                return false;
            }
            return true;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // The form stays open after a send, so more tests can follow; only Close closes it.
            if (Send())
                MessageBox.Show("The test notification is sent to alert list " + cbAlertList.Text + ".", Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
