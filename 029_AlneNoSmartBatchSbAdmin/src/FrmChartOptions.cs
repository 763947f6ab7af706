/*
 * Options dialog whose colour buttons and symbol combo are read directly by other code through its
 * internal fields. The constructor stacks the three colour buttons and the combo in the left
 * column and puts Reset and OK on the right. It ends by calling ResetOptions, so the defaults are
 * in place before the form is first shown.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The History Chart's options: line, back and fill colours and the point symbol. It hides
    /// instead of closing, so the chart keeps reading the choices.
    /// </summary>
    public class FrmChartOptions : KryptonForm
    {
        /// <summary>
        /// Symbol names shown in the combo, in index order. The combo's selected index picks one of
        /// them.
        /// </summary>
        internal static readonly string[] Symbols = { "None", "Circle", "Square", "Diamond" };

        internal KryptonColorButton btnColorX = new KryptonColorButton();
        internal KryptonColorButton btnSelectBackColorX = new KryptonColorButton();
        internal KryptonColorButton btnSelectFillColorX = new KryptonColorButton();
        internal ComboBox cbSymbols = new ComboBox();

        public FrmChartOptions()
        {
            Text = "History Chart Options";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 150);
            btnColorX.Values.Text = "Line";
            btnSelectBackColorX.Values.Text = "Background";
            btnSelectFillColorX.Values.Text = "Fill";
            cbSymbols.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSymbols.Items.AddRange(Symbols);
            KryptonButton btnReset = new KryptonButton();
            btnReset.Values.Text = "Reset";
            btnReset.Click += delegate { ResetOptions(); };
            KryptonButton btnOk = new KryptonButton();
            btnOk.Values.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            int y = 10;
            // Four controls placed 30 apart from y 10 land at y 10, 40, 70 and 100.
            foreach (Control c in new Control[] { btnColorX, btnSelectBackColorX, btnSelectFillColorX, cbSymbols })
            {
                c.SetBounds(10, y, 150, 25);
                Controls.Add(c);
                y += 30;
            }
            btnReset.SetBounds(200, 10, 80, 25);
            btnOk.SetBounds(200, 110, 80, 25);
            Controls.Add(btnReset);
            Controls.Add(btnOk);
            ResetOptions();
        }

        /// <summary>
        /// Restores a blue line, a ghost-white background, a cornflower-blue fill and the chart's
        /// default symbol index. That index must fall within the four symbols, or setting
        /// SelectedIndex throws.
        /// </summary>
        internal void ResetOptions()
        {
            btnColorX.SelectedColor = Color.Blue;
            btnSelectBackColorX.SelectedColor = Color.GhostWhite;
            btnSelectFillColorX.SelectedColor = Color.CornflowerBlue;
            cbSymbols.SelectedIndex = HistoryChartControl.DefaultSymbolIndex;
        }
    }
}
