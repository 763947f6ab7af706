/*
 * A fixed-size dialog with a label, one text box and OK and Cancel buttons. Clicking OK stores the
 * trimmed text in the static ResultText, which outlives the form.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Asks for one line of text; OK leaves it in ResultText.
    /// </summary>
    public class FrmPrompt : KryptonForm
    {
        /// <summary>
        /// Because the field is static, it keeps the last value confirmed with OK across prompts.
        /// Cancel leaves it unchanged, so callers tell the two cases apart by the DialogResult.
        /// </summary>
        internal static string ResultText = string.Empty;
        private KryptonTextBox txtResult = new KryptonTextBox();

        public FrmPrompt(string title, string text)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 130);
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, 10, 380, 40);
            txtResult.SetBounds(10, 55, 380, 22);
            KryptonButton btnOk = new KryptonButton();
            btnOk.Values.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(230, 92, 75, 27);
            // Click runs before the button's DialogResult closes the form, and Enter reaches it
            // too through AcceptButton.
            btnOk.Click += delegate { ResultText = txtResult.Text.Trim(); };
            KryptonButton btnCancel = new KryptonButton();
            btnCancel.Values.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(315, 92, 75, 27);
            Controls.AddRange(new Control[] { label, txtResult, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
