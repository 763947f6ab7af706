/*
 * Asks for the Executive Server computer and connects to it. The dialog closes with OK only once
 * Connect returns true; Cancel closes it with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Logs on to the Executive Server of the computer entered ("local" for this one). OK closes
    /// the dialog only when the server accepts the connection; Cancel ends the program.
    /// </summary>
    public class FrmLogon : KryptonForm
    {
        private KryptonTextBox txtComputer = new KryptonTextBox();

        public FrmLogon(string esComputer)
        {
            Text = Application.ProductName + " - Log On";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 110);
            KryptonLabel label = new KryptonLabel();
            label.Values.Text = "Executive Server computer:";
            label.SetBounds(10, 15, 170, 20);
            // With no computer given, the box shows "local".
            txtComputer.Text = (esComputer == null || esComputer.Length == 0) ? "local" : esComputer;
            txtComputer.SetBounds(185, 12, 160, 22);
            KryptonButton btnOk = new KryptonButton();
            btnOk.Values.Text = "OK";
            btnOk.SetBounds(185, 70, 75, 27);
            // OK has no DialogResult of its own, so the dialog stays open unless btnOk_Click sets
            // one.
            btnOk.Click += btnOk_Click;
            KryptonButton btnCancel = new KryptonButton();
            btnCancel.Values.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(270, 70, 75, 27);
            Controls.AddRange(new Control[] { label, txtComputer, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The name is trimmed, and a blank one is refused with message 1001. Nothing is
            // changed in that case.
            string computer = txtComputer.Text.Trim();
            if (computer.Length == 0)
            {
                MessageBox.Show(Msg.GetMsg(1001, "Executive Server computer"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The computer is recorded in FrmMain and in Remote before ServerSet is set to null
            // and read again for Connect.
            FrmMain.selectedComputer = computer;
            Remote.EsComputer = computer;
            FrmMain.ServerSet = null;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // If Connect returns false, the dialog stays open and nothing is shown here.
                if (FrmMain.ServerSet.Connect())
                    DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Errors are reported under the computer's name, and the dialog stays open for
                // another try.
                RemoteRequest.ProcessError(computer, ex);
            }
            finally
            {
                // In finally, so the wait cursor is reset whether Connect succeeds, fails or
                // throws.
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
