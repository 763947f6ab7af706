/*
 * Holds six colour choices, text and background for operations, steps and jobs, on buttons whose
 * SelectedColor is read elsewhere. The constructor lays out the buttons and sets their defaults
 * through ResetColors. Reset restores those defaults at any time, and both OK and the window's
 * close box keep the same instance alive with its choices.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Schedule Resource View's colours: text and back colour of operations, steps and jobs.
    /// It hides instead of closing, so the view keeps reading the choices.
    /// </summary>
    public class FrmScheduleColors : KryptonForm
    {
        internal KryptonColorButton btnOperationColorX = new KryptonColorButton();
        internal KryptonColorButton btnStepColorX = new KryptonColorButton();
        internal KryptonColorButton btnJobColorX = new KryptonColorButton();
        internal KryptonColorButton btnBgOperationColorX = new KryptonColorButton();
        internal KryptonColorButton btnBgStepColorX = new KryptonColorButton();
        internal KryptonColorButton btnBgJobColorX = new KryptonColorButton();

        public FrmScheduleColors()
        {
            Text = "Schedule Resource Colors";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 150);
            KryptonColorButton[] buttons = { btnOperationColorX, btnStepColorX, btnJobColorX, btnBgOperationColorX, btnBgStepColorX, btnBgJobColorX };
            string[] texts = { "Operation", "Step", "Job", "Operation Back", "Step Back", "Job Back" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Values.Text = texts[i];
                // The buttons form two columns of three: i / 3 picks the column and i % 3 the row,
                // so i = 4 (Step Back) lands at x 170, y 40.
                buttons[i].SetBounds(10 + (i / 3) * 160, 10 + (i % 3) * 30, 150, 25);
                Controls.Add(buttons[i]);
            }
            KryptonButton btnReset = new KryptonButton();
            btnReset.Values.Text = "Reset";
            btnReset.Click += delegate { ResetColors(); };
            btnReset.SetBounds(150, 115, 80, 25);
            KryptonButton btnOk = new KryptonButton();
            btnOk.Values.Text = "OK";
            btnOk.Click += delegate { Hide(); };
            btnOk.SetBounds(240, 115, 80, 25);
            Controls.Add(btnReset);
            Controls.Add(btnOk);
            // Sets the default colours, so no button starts without a choice.
            ResetColors();
        }

        internal void ResetColors()
        {
            btnOperationColorX.SelectedColor = Color.Aqua;
            btnStepColorX.SelectedColor = Color.Blue;
            btnJobColorX.SelectedColor = Color.LimeGreen;
            btnBgOperationColorX.SelectedColor = Color.LightGreen;
            btnBgStepColorX.SelectedColor = Color.LightBlue;
            btnBgJobColorX.SelectedColor = Color.Salmon;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user is cancelled; a close for any other reason, such as the
            // application exiting, goes ahead.
            e.Cancel = (e.CloseReason == CloseReason.UserClosing);
            Hide();
            base.OnFormClosing(e);
        }
    }
}
