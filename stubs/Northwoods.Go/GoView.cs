// Stand-in for Northwoods GoDiagram: a view that draws a document of nodes (boxes or icons with
// text) and links (lines with an arrow head) and hands clicks to the object under the mouse.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public class GoView : ScrollableControl
    {
        private const int ExtentMargin = 20;
        private GoDocument document;

        public GoView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
            BackColor = Color.White;
            Document = new GoDocument();
        }

        public GoDocument Document
        {
            get { return document; }
            set
            {
                if (document != null)
                    document.Changed -= DocumentChanged;
                document = value;
                document.Changed += DocumentChanged;
                DocumentChanged(document, EventArgs.Empty);
            }
        }

        /// <summary>Document coordinates of the top left corner of the view.</summary>
        public PointF DocPosition
        {
            get { return new PointF(-AutoScrollPosition.X, -AutoScrollPosition.Y); }
        }

        /// <summary>The part of the document that the view shows.</summary>
        public RectangleF DocExtent
        {
            get { return new RectangleF(DocPosition, ClientSize); }
        }

        public PointF ConvertViewToDoc(Point p)
        {
            return new PointF(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y);
        }

        private void DocumentChanged(object sender, EventArgs e)
        {
            RectangleF b = document.Bounds;
            AutoScrollMinSize = new Size((int)Math.Ceiling(b.Right) + ExtentMargin, (int)Math.Ceiling(b.Bottom) + ExtentMargin);
            Invalidate();
        }

        /// <summary>Paints behind the objects, in document coordinates; the plain view paints nothing.</summary>
        protected virtual void PaintBackgroundDecoration(Graphics g, RectangleF clipRect)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            RectangleF clip = new RectangleF(ConvertViewToDoc(e.ClipRectangle.Location), e.ClipRectangle.Size);
            PaintBackgroundDecoration(g, clip);
            foreach (GoObject obj in document)
                if (obj is GoLink)
                    obj.Paint(g, this);
            foreach (GoObject obj in document)
                if (!(obj is GoLink))
                    obj.Paint(g, this);
            base.OnPaint(e);
        }

        /// <summary>
        /// GoDiagram's view also lets the user select, move and link objects with the mouse; this
        /// stub only hands on clicks.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            GoInputEventArgs evt = new GoInputEventArgs(e, ConvertViewToDoc(e.Location));
            GoObject obj = document.PickObject(evt.DocPoint);
            if (obj == null)
                return;
            if (e.Button == MouseButtons.Right)
                obj.OnContextClick(evt, this);
            else if (e.Button == MouseButtons.Left)
                obj.OnSingleClick(evt, this);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GoInputEventArgs evt = new GoInputEventArgs(e, ConvertViewToDoc(e.Location));
            GoObject obj = document.PickObject(evt.DocPoint);
            if (obj != null && e.Button == MouseButtons.Left)
                obj.OnDoubleClick(evt, this);
        }
    }

    public class GoInputEventArgs : EventArgs
    {
        internal GoInputEventArgs(MouseEventArgs e, PointF docPoint)
        {
            ViewPoint = e.Location;
            DocPoint = docPoint;
            Buttons = e.Button;
        }

        public Point ViewPoint { get; private set; }
        public PointF DocPoint { get; private set; }
        public MouseButtons Buttons { get; private set; }
    }
}
