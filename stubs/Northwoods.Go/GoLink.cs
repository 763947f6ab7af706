// Stand-in for Northwoods GoDiagram: a link is a straight line between the edges of the nodes of
// its two ports, with an arrow head at the "to" end.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    public class GoLink : GoObject
    {
        private const float HitWidth = 4;
        private GoPort fromPort;
        private GoPort toPort;
        private Color penColor = Color.Black;
        private float penWidth = 1;
        /// <summary>
        /// GoDiagram links have no arrow head by default, but here ToArrow starts true, so every
        /// new link gets one.
        /// </summary>
        private bool toArrow = true;

        public GoPort FromPort
        {
            get { return fromPort; }
            set { fromPort = value; Changed(); }
        }

        public GoPort ToPort
        {
            get { return toPort; }
            set { toPort = value; Changed(); }
        }

        public Color PenColor
        {
            get { return penColor; }
            set { penColor = value; Changed(); }
        }

        public float PenWidth
        {
            get { return penWidth; }
            set { penWidth = value; Changed(); }
        }

        public bool ToArrow
        {
            get { return toArrow; }
            set { toArrow = value; Changed(); }
        }

        private bool Connected
        {
            get { return fromPort != null && toPort != null; }
        }

        public override RectangleF Bounds
        {
            get
            {
                if (!Connected)
                    return RectangleF.Empty;
                PointF a = fromPort.Node.Center, b = toPort.Node.Center;
                return RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
            }
            set { }
        }

        /// <summary>Where the line from the centre of r towards p leaves r.</summary>
        private static PointF Edge(RectangleF r, PointF p)
        {
            PointF c = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
            float dx = p.X - c.X, dy = p.Y - c.Y;
            if (dx == 0 && dy == 0)
                return c;
            float t = Math.Min(dx == 0 ? float.MaxValue : r.Width / 2 / Math.Abs(dx),
                               dy == 0 ? float.MaxValue : r.Height / 2 / Math.Abs(dy));
            return new PointF(c.X + dx * Math.Min(t, 1), c.Y + dy * Math.Min(t, 1));
        }

        public override bool ContainsPoint(PointF p)
        {
            if (!Connected)
                return false;
            PointF a = fromPort.Node.Center, b = toPort.Node.Center;
            float dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
            float t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2));
            float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
            return ex * ex + ey * ey <= HitWidth * HitWidth;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (!Connected)
                return;
            RectangleF from = fromPort.Node.Bounds, to = toPort.Node.Bounds;
            PointF a = Edge(from, toPort.Node.Center), b = Edge(to, fromPort.Node.Center);
            using (Pen p = new Pen(penColor, penWidth))
            {
                if (toArrow)
                    p.CustomEndCap = new AdjustableArrowCap(4, 4);
                g.DrawLine(p, a, b);
            }
        }
    }
}
