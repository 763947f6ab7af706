/*
 * Fixed-size modal box showing the product name, version and company name, all read through
 * Application, with one OK button. That button both closes the dialog with DialogResult.OK and is
 * the accept button, so Enter closes it too.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The product's name, version and maker.
    /// </summary>
    public class FrmAbout : KryptonForm
    {
        public FrmAbout()
        {
            Text = "About " + Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 130);
            Label label = new Label();
            // The line breaks put the name, the version and the company on three separate lines of
            // the label.
            label.Text = Application.ProductName + " Administrator\nVersion " + Application.ProductVersion + "\n" + Application.CompanyName;
            label.SetBounds(10, 10, 320, 70);
            KryptonButton btnOk = new KryptonButton();
            btnOk.Values.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(255, 92, 75, 27);
            Controls.AddRange(new Control[] { label, btnOk });
            AcceptButton = btnOk;
        }
    }
}
