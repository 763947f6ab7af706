// Stand-in for Northwoods GoDiagram: the document holds the diagram's objects and tells its views
// when they change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    public class GoDocument : IEnumerable<GoObject>
    {
        private readonly List<GoObject> objects = new List<GoObject>();

        /// <summary>
        /// This stub raises the event with EventArgs.Empty after each Add, each Remove that finds
        /// its object, and each Clear. GoDiagram's document instead reports each change with
        /// details of what changed.
        /// </summary>
        public event EventHandler Changed;

        public int Count
        {
            get { return objects.Count; }
        }

        /// <summary>The union of the bounds of every object.</summary>
        public RectangleF Bounds
        {
            get
            {
                RectangleF r = RectangleF.Empty;
                foreach (GoObject obj in objects)
                    if (!obj.Bounds.IsEmpty)
                        r = r.IsEmpty ? obj.Bounds : RectangleF.Union(r, obj.Bounds);
                return r;
            }
        }

        public void Add(GoObject obj)
        {
            obj.Document = this;
            objects.Add(obj);
            OnChanged();
        }

        public void Remove(GoObject obj)
        {
            if (objects.Remove(obj))
            {
                obj.Document = null;
                OnChanged();
            }
        }

        public void Clear()
        {
            foreach (GoObject obj in objects)
                obj.Document = null;
            objects.Clear();
            OnChanged();
        }

        /// <summary>The topmost object at a document point: nodes lie above links.</summary>
        public GoObject PickObject(PointF p)
        {
            GoObject link = null;
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                if (!objects[i].ContainsPoint(p))
                    continue;
                if (!(objects[i] is GoLink))
                    return objects[i];
                if (link == null)
                    link = objects[i];
            }
            return link;
        }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public IEnumerator<GoObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
