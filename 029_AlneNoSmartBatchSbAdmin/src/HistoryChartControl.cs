/*
 * Shows monthly history totals both as a chart and as a table. Reset fetches the history and audit
 * counts from FrmMain.ServerSet, refills the table and invalidates the chart panel. The panel's
 * Paint handler draws from the counts field, taking colours and the point symbol from the shared
 * FrmChartOptions dialog at each paint. The newest instance is kept in the static ChartControl.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The History Chart tab: the number of history entries per month drawn as a line over a
    /// filled area, with the counts of run and audit entries listed below.
    /// </summary>
    public class HistoryChartControl : UserControl
    {
        internal const int DefaultTopSize = 220;
        /// <summary>
        /// Index 1 is the circle in DrawSymbol.
        /// </summary>
        internal const int DefaultSymbolIndex = 1;

        /// <summary>
        /// One options dialog serves every chart; Options shows it modally and redraws afterwards.
        /// </summary>
        internal static FrmChartOptions frmChartOptions = new FrmChartOptions();
        internal static HistoryChartControl ChartControl;

        internal GroupBox gbChart = new GroupBox();
        private Panel chart = new Panel();
        private ListView lvCounts = new ListView();
        /// <summary>
        /// Keyed by DateTime months with int counts, as PaintChart and Reset cast them, in date
        /// order; it stays empty until Reset succeeds.
        /// </summary>
        private SortedList counts = new SortedList();

        public HistoryChartControl()
        {
            ChartControl = this;
            ToolStrip ts = new ToolStrip();
            ts.GripStyle = ToolStripGripStyle.Hidden;
            ts.Items.AddRange(new ToolStripItem[] {
                new ToolStripButton("List", null, delegate { Reset(); }),
                new ToolStripButton("Options", null, delegate { frmChartOptions.ShowDialog(this); chart.Invalidate(); }) });

            gbChart.Text = "History entries by month";
            gbChart.Dock = DockStyle.Top;
            gbChart.Height = DefaultTopSize;
            chart.Dock = DockStyle.Fill;
            chart.Paint += PaintChart;
            // Redraws on resize so the points are spread over the new width.
            chart.Resize += delegate { chart.Invalidate(); };
            gbChart.Controls.Add(chart);
            Splitter split = new Splitter();
            split.Dock = DockStyle.Top;
            lvCounts.Dock = DockStyle.Fill;
            lvCounts.View = View.Details;
            lvCounts.Columns.Add("Month", 120);
            lvCounts.Columns.Add("History Entries", 120);
            lvCounts.Columns.Add("Audit Entries", 120);
            // Docked controls are laid out in reverse order of adding, so the tool strip and the
            // chart group take the top first and the list fills what is left below the splitter.
            Controls.Add(lvCounts);
            Controls.Add(split);
            Controls.Add(gbChart);
            Controls.Add(ts);
        }

        /// <summary>
        /// Reads the monthly counts from the server and draws them again.
        /// </summary>
        internal void Reset()
        {
            try
            {
                counts = FrmMain.ServerSet.HistoryCountsByMonth();
                SortedList audits = FrmMain.ServerSet.AuditInfoCountsByMonth();
                lvCounts.Items.Clear();
                foreach (DictionaryEntry d in counts)
                {
                    // A month with history but no audit entries shows 0; months with only audit
                    // entries do not appear.
                    object audit = audits[d.Key];
                    lvCounts.Items.Add(new ListViewItem(new string[] {
                        ((DateTime)d.Key).ToString("yyyy-MM"), d.Value.ToString(), (audit == null) ? "0" : audit.ToString() }));
                }
            }
            catch (Exception e)
            {
                // Errors are reported, and the chart is still redrawn with whatever counts it
                // holds.
                RemoteRequest.ProcessError("History Chart", e);
            }
            chart.Invalidate();
        }

        private void PaintChart(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = chart.ClientRectangle;
            using (Brush back = new SolidBrush(frmChartOptions.btnSelectBackColorX.SelectedColor))
                g.FillRectangle(back, r);
            if (counts.Count == 0)
                return;
            // Leaves margins of 20 pixels left and right and 15 top and bottom for the labels.
            r.Inflate(-20, -15);
            // Starting at 1 keeps the divisor above zero when every month counts 0.
            int max = 1;
            foreach (int n in counts.Values)
                max = Math.Max(max, n);
            PointF[] points = new PointF[counts.Count];
            for (int i = 0; i < counts.Count; i++)
            {
                // A single month sits in the middle; otherwise the months are spaced evenly, so
                // five months over a width of 400 fall 100 pixels apart.
                float x = r.Left + ((counts.Count == 1) ? r.Width / 2f : i * r.Width / (float)(counts.Count - 1));
                // Heights scale to the largest count: with a height of 160 and max 80, a count of
                // 40 sits 80 pixels above the bottom.
                points[i] = new PointF(x, r.Bottom - (int)counts.GetByIndex(i) * r.Height / (float)max);
                g.DrawString(((DateTime)counts.GetKey(i)).ToString("MMM yy"), Font, Brushes.Black, x - 15, r.Bottom + 1);
            }
            // The fill polygon adds a baseline point under the first and the last month, closing
            // the shape beneath the line.
            PointF[] area = new PointF[points.Length + 2];
            points.CopyTo(area, 1);
            area[0] = new PointF(points[0].X, r.Bottom);
            area[area.Length - 1] = new PointF(points[points.Length - 1].X, r.Bottom);
            using (Brush fill = new SolidBrush(frmChartOptions.btnSelectFillColorX.SelectedColor))
                g.FillPolygon(fill, area);
            using (Pen line = new Pen(frmChartOptions.btnColorX.SelectedColor, 2))
            {
                // DrawLines needs at least two points, so a single month gets only its symbol.
                if (points.Length > 1)
                    g.DrawLines(line, points);
                foreach (PointF p in points)
                    DrawSymbol(g, line, p);
            }
            // The largest count labels the top of the scale.
            g.DrawString(max.ToString(), Font, Brushes.Black, 0, r.Top - 12);
        }

        private static void DrawSymbol(Graphics g, Pen pen, PointF p)
        {
            RectangleF s = new RectangleF(p.X - 4, p.Y - 4, 8, 8);
            // Index 1 draws a circle, 2 a square and 3 a diamond inside an 8-pixel box around the
            // point; any other index draws nothing.
            switch (frmChartOptions.cbSymbols.SelectedIndex)
            {
                case 1:
                    g.DrawEllipse(pen, s);
                    break;
                case 2:
                    g.DrawRectangle(pen, s.X, s.Y, s.Width, s.Height);
                    break;
                case 3:
                    g.DrawPolygon(pen, new PointF[] { new PointF(p.X, s.Top), new PointF(s.Right, p.Y), new PointF(p.X, s.Bottom), new PointF(s.Left, p.Y) });
                    break;
            }
        }
    }
}
