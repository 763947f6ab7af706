// Stand-in for Northwoods GoDiagram: the base of everything a document holds, with the click
// handlers that the view calls on the object under the mouse.
using System.Drawing;

namespace Northwoods.Go
{
    public class GoObject
    {
        private RectangleF bounds = new RectangleF(0, 0, 40, 40);

        public GoDocument Document { get; internal set; }

        public virtual RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                Changed();
            }
        }

        /// <summary>The top left corner.</summary>
        public PointF Position
        {
            get { return Bounds.Location; }
            set { Bounds = new RectangleF(value, Bounds.Size); }
        }

        public SizeF Size
        {
            get { return Bounds.Size; }
            set { Bounds = new RectangleF(Bounds.Location, value); }
        }

        public PointF Center
        {
            get { return new PointF(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2); }
        }

        public virtual bool ContainsPoint(PointF p)
        {
            return Bounds.Contains(p);
        }

        /// <summary>Paints the object in document coordinates.</summary>
        public virtual void Paint(Graphics g, GoView view)
        {
        }

        /// <summary>The click handlers return true when they handled the click.</summary>
        public virtual bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        /// <summary>Tells the document (and so its views) that the object changed.</summary>
        protected void Changed()
        {
            if (Document != null)
                Document.OnChanged();
        }
    }
}
