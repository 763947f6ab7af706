// Stand-in for Northwoods GoDiagram: nodes with a text, a port that links attach to, and two
// looks: a box with the text inside (GoBasicNode) or an icon with the text below (GoIconicNode).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public class GoNode : GoObject
    {
        private string text = "";
        private Color brushColor = Color.Empty;
        private Color penColor = Color.Black;

        public GoNode()
        {
            Port = new GoPort(this);
        }

        public GoPort Port { get; private set; }

        public virtual string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                Resize();
            }
        }

        /// <summary>The fill behind the node; Color.Empty leaves it unfilled.</summary>
        public Color BrushColor
        {
            get { return brushColor; }
            set { brushColor = value; Changed(); }
        }

        /// <summary>The colour of the outline and the text.</summary>
        public Color PenColor
        {
            get { return penColor; }
            set { penColor = value; Changed(); }
        }

        protected static SizeF TextSize(string s)
        {
            return TextRenderer.MeasureText(s.Length == 0 ? " " : s, Control.DefaultFont);
        }

        /// <summary>Fits the bounds to the content, keeping the centre where it was.</summary>
        protected void Resize()
        {
            PointF c = Center;
            SizeF s = ContentSize();
            Bounds = new RectangleF(c.X - s.Width / 2, c.Y - s.Height / 2, s.Width, s.Height);
        }

        protected virtual SizeF ContentSize()
        {
            return Size;
        }

        protected void PaintText(Graphics g, RectangleF r)
        {
            using (StringFormat f = new StringFormat())
            using (Brush b = new SolidBrush(penColor))
            {
                f.Alignment = StringAlignment.Center;
                f.LineAlignment = StringAlignment.Center;
                g.DrawString(text, Control.DefaultFont, b, r, f);
            }
        }
    }

    public class GoBasicNode : GoNode
    {
        private const float Pad = 8;

        public GoBasicNode()
        {
            BrushColor = Color.White;
            Resize();
        }

        protected override SizeF ContentSize()
        {
            SizeF s = TextSize(Text);
            return new SizeF(s.Width + 2 * Pad, s.Height + 2 * Pad);
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            if (!BrushColor.IsEmpty)
                using (Brush b = new SolidBrush(BrushColor))
                    g.FillRectangle(b, r);
            // GoDiagram draws a GoBasicNode's shape as an ellipse by default; this stub draws a
            // rectangle.
            using (Pen p = new Pen(PenColor))
                g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
            PaintText(g, r);
        }
    }

    public class GoIconicNode : GoNode
    {
        private static readonly SizeF NoIcon = new SizeF(32, 32);
        private Image icon;

        public GoIconicNode()
        {
            Resize();
        }

        /// <summary>The picture; without one an empty square of the same size is drawn.</summary>
        public Image Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                Resize();
            }
        }

        private SizeF IconSize
        {
            get { return icon == null ? NoIcon : (SizeF)icon.Size; }
        }

        protected override SizeF ContentSize()
        {
            SizeF t = TextSize(Text);
            return new SizeF(Math.Max(IconSize.Width, t.Width), IconSize.Height + t.Height);
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            if (!BrushColor.IsEmpty)
                using (Brush b = new SolidBrush(BrushColor))
                    g.FillRectangle(b, r);
            RectangleF ir = new RectangleF(r.X + (r.Width - IconSize.Width) / 2, r.Y, IconSize.Width, IconSize.Height);
            if (icon != null)
                g.DrawImage(icon, ir);
            else
                using (Pen p = new Pen(PenColor))
                    g.DrawRectangle(p, ir.X, ir.Y, ir.Width, ir.Height);
            PaintText(g, new RectangleF(r.X, ir.Bottom, r.Width, r.Height - ir.Height));
        }
    }

    /// <summary>Where a link attaches to a node.</summary>
    public class GoPort
    {
        internal GoPort(GoNode node)
        {
            Node = node;
        }

        public GoNode Node { get; private set; }
    }
}
