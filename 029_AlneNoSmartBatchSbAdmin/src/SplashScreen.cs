/*
 * Borderless, centred window that shows the product name and version while the main window starts.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Shows the product's name while the main window starts; the main window closes it.
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);
            BackColor = Color.RoyalBlue;
            Label label = new Label();
            // The newline puts the version on a second line under the name.
            label.Text = Application.ProductName + " Administrator" + "\n" + Application.ProductVersion;
            label.Font = new Font(Font.FontFamily, 14);
            label.ForeColor = Color.White;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Dock = DockStyle.Fill;
            Controls.Add(label);
            // The constructor shows the form itself, and Refresh paints it at once instead of
            // waiting for a paint message.
            Show();
            Refresh();
        }
    }
}
