// Stand-in for the Krypton Navigator: written from this project's callers, only the members they use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Navigator
{
    public enum ButtonDisplay { Logic, Hide }

    /// <summary>A page of a navigator, shown as one tab.</summary>
    public class KryptonPage : TabPage, ISupportInitialize
    {
        public Size AutoHiddenSlideSize { get; set; }

        public int Flags { get; set; }

        public bool LastVisibleSet { get; set; }

        public string ToolTipTitle { get; set; }

        public string UniqueName { get; set; }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    /// <summary>The pages of a navigator, kept as its tab pages.</summary>
    public class KryptonPageCollection
    {
        private readonly KryptonNavigator owner;

        internal KryptonPageCollection(KryptonNavigator owner)
        {
            this.owner = owner;
        }

        public int Count { get { return owner.TabPages.Count; } }

        public KryptonPage this[int index] { get { return (KryptonPage)owner.TabPages[index]; } }

        public void Add(KryptonPage page)
        {
            owner.TabPages.Add(page);
        }

        public void AddRange(KryptonPage[] pages)
        {
            owner.TabPages.AddRange(pages);
        }

        public void Remove(KryptonPage page)
        {
            owner.TabPages.Remove(page);
        }
    }

    /// <summary>Where the tab bar stands and how its tabs are drawn.</summary>
    public class NavigatorBar
    {
        private readonly KryptonNavigator owner;
        private TabBorderStyle tabBorderStyle;

        internal NavigatorBar(KryptonNavigator owner)
        {
            this.owner = owner;
        }

        public VisualOrientation BarOrientation
        {
            get { return owner.Alignment == TabAlignment.Bottom ? VisualOrientation.Bottom : VisualOrientation.Top; }
            // Left and Right both become Top here, so the tabs stay above the pages, whereas
            // Krypton places the bar along the chosen side.
            set { owner.Alignment = value == VisualOrientation.Bottom ? TabAlignment.Bottom : TabAlignment.Top; }
        }

        public TabBorderStyle TabBorderStyle
        {
            get { return tabBorderStyle; }
            set { tabBorderStyle = value; owner.Invalidate(); }
        }
    }

    /// <summary>The bar's close and context buttons; a tab control has neither, so both stay hidden.</summary>
    public class NavigatorButton
    {
        public ButtonDisplay CloseButtonDisplay { get; set; }

        public ButtonDisplay ContextButtonDisplay { get; set; }
    }

    /// <summary>Pages shown as tabs in the colours of the palette.</summary>
    public class KryptonNavigator : TabControl, ISupportInitialize
    {
        private readonly KryptonPageCollection pages;
        private readonly NavigatorBar bar;
        private readonly NavigatorButton button = new NavigatorButton();
        private PaletteColors colors;

        public KryptonNavigator()
        {
            pages = new KryptonPageCollection(this);
            bar = new NavigatorBar(this);
            DrawMode = TabDrawMode.OwnerDrawFixed;
            new PaletteHook(this, ApplyPalette);
        }

        public event EventHandler SelectedPageChanged;

        public KryptonPageCollection Pages { get { return pages; } }

        public NavigatorBar Bar { get { return bar; } }

        public NavigatorButton Button { get { return button; } }

        public KryptonPage SelectedPage
        {
            get { return (KryptonPage)SelectedTab; }
            set { SelectedTab = value; }
        }

        private void ApplyPalette(PaletteHook p)
        {
            colors = p.Colors;
            foreach (TabPage page in TabPages)
                page.BackColor = colors.Back;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.BackColor = colors.Back;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedPageChanged != null)
                SelectedPageChanged(this, e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle r = GetTabRect(e.Index);
            bool selected = e.Index == SelectedIndex;
            using (SolidBrush back = new SolidBrush(selected ? colors.Header : colors.Button))
            {
                // Only OneNote gets its own shape; every other TabBorderStyle is drawn as a plain
                // rectangle in this stub, unlike Krypton, which draws a distinct tab outline for
                // each style.
                if (bar.TabBorderStyle == TabBorderStyle.OneNote)
                {
                    // The leading edge slants towards the page side.
                    bool bottom = Alignment == TabAlignment.Bottom;
                    int near = bottom ? r.Top : r.Bottom, far = bottom ? r.Bottom : r.Top;
                    e.Graphics.FillPolygon(back, new Point[] {
                        new Point(r.Left, near), new Point(r.Left + r.Height / 2, far), new Point(r.Right, far), new Point(r.Right, near) });
                }
                else
                    e.Graphics.FillRectangle(back, r);
            }
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, r, selected ? colors.HeaderText : colors.Text,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }
}
