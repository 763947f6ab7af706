/*
 * Shows a long message in a read-only, multi-line text box that scrolls vertically and can still
 * be selected, above an OK button that closes the form with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// A message box whose text can be long: it scrolls and can be copied.
    /// </summary>
    public class FrmMsgBox : KryptonForm
    {
        internal TextBox txtMessage = new TextBox();

        public FrmMsgBox()
        {
            Text = Application.ProductName;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 220);
            txtMessage.Multiline = true;
            txtMessage.ReadOnly = true;
            txtMessage.ScrollBars = ScrollBars.Vertical;
            txtMessage.SetBounds(10, 10, 400, 165);
            // Anchored on all four sides, the text box grows with the resizable form, while OK
            // stays at the bottom right.
            txtMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            KryptonButton btnOk = new KryptonButton();
            btnOk.Values.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(335, 183, 75, 27);
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { txtMessage, btnOk });
            AcceptButton = btnOk;
        }
    }
}
