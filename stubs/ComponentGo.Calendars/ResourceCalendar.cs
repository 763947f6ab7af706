// Stand-in for ComponentGo Calendars: a time line with one row per resource, items drawn as
// coloured bars from their start to their end, and one column per time interval.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentGo.Calendars
{
    public class CalendarItem
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Resource { get; set; }
        public string Text { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.LightSteelBlue;
    }

    public class ResourceCalendar : ScrollableControl
    {
        private const int HeaderHeight = 20, RowHeight = 22, ResourceWidth = 140, ColumnWidth = 60;
        private readonly BindingList<CalendarItem> items = new BindingList<CalendarItem>();
        private DateTime firstDate = DateTime.Today;
        private int days = 1;
        private TimeSpan timeInterval = TimeSpan.FromMinutes(30);

        public ResourceCalendar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
            BackColor = Color.White;
            items.ListChanged += delegate { UpdateExtent(); };
            UpdateExtent();
        }

        /// <summary>The items; each resource named by an item gets a row, in order of first use.</summary>
        public IList<CalendarItem> Items
        {
            get { return items; }
        }

        public DateTime FirstDate
        {
            get { return firstDate; }
            set { firstDate = value; UpdateExtent(); }
        }

        public int Days
        {
            get { return days; }
            set { days = Math.Max(1, value); UpdateExtent(); }
        }

        /// <summary>The time one column stands for.</summary>
        public TimeSpan TimeInterval
        {
            get { return timeInterval; }
            set { timeInterval = value > TimeSpan.Zero ? value : timeInterval; UpdateExtent(); }
        }

        private List<string> Resources()
        {
            List<string> rows = new List<string>();
            foreach (CalendarItem item in items)
                if (!rows.Contains(item.Resource ?? ""))
                    rows.Add(item.Resource ?? "");
            return rows;
        }

        private int Columns
        {
            get { return (int)Math.Ceiling(TimeSpan.FromDays(days).Ticks / (double)timeInterval.Ticks); }
        }

        private float X(DateTime t)
        {
            float x = (float)((t - firstDate).Ticks / (double)timeInterval.Ticks * ColumnWidth);
            return ResourceWidth + Math.Max(0, Math.Min(Columns * ColumnWidth, x));
        }

        private void UpdateExtent()
        {
            AutoScrollMinSize = new Size(ResourceWidth + Columns * ColumnWidth, HeaderHeight + Resources().Count * RowHeight);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            List<string> rows = Resources();
            int width = ResourceWidth + Columns * ColumnWidth, height = HeaderHeight + rows.Count * RowHeight;
            using (Brush text = new SolidBrush(ForeColor))
            using (Pen grid = new Pen(Color.LightGray))
            {
                for (int c = 0; c <= Columns; c++)
                {
                    int x = ResourceWidth + c * ColumnWidth;
                    g.DrawLine(grid, x, 0, x, height);
                    DateTime t = firstDate + TimeSpan.FromTicks(timeInterval.Ticks * c);
                    if (c < Columns)
                        g.DrawString(t.TimeOfDay == TimeSpan.Zero ? t.ToString("d") : t.ToString("t"), Font, text,
                                     new RectangleF(x + 2, 2, ColumnWidth - 2, HeaderHeight - 2));
                }
                for (int r = 0; r <= rows.Count; r++)
                {
                    int y = HeaderHeight + r * RowHeight;
                    g.DrawLine(grid, 0, y, width, y);
                    if (r < rows.Count)
                        g.DrawString(rows[r], Font, text, new RectangleF(2, y + 3, ResourceWidth - 4, RowHeight - 4));
                }
            }
            foreach (CalendarItem item in items)
            {
                float x1 = X(item.Start), x2 = Math.Max(X(item.End), x1 + 3);
                RectangleF r = new RectangleF(x1, HeaderHeight + rows.IndexOf(item.Resource ?? "") * RowHeight + 2, x2 - x1, RowHeight - 4);
                using (Brush back = new SolidBrush(item.BackColor))
                using (Brush fore = new SolidBrush(item.ForeColor))
                {
                    g.FillRectangle(back, r);
                    g.DrawString(item.Text ?? "", Font, fore, r);
                }
            }
            base.OnPaint(e);
        }
    }
}
