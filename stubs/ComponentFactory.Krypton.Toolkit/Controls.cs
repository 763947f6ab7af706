// Stand-in for the Krypton Toolkit: written from this project's callers, only the members they use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>Text and image of a button or label; setting them shows them on the control.</summary>
    public class ContentValues
    {
        private readonly Control owner;
        private readonly Action<Image> showImage;
        private Image image;

        internal ContentValues(Control owner, Action<Image> showImage)
        {
            this.owner = owner;
            this.showImage = showImage;
        }

        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; showImage(value); }
        }
    }

    /// <summary>Heading and image of a header or group box.</summary>
    public class HeaderValues
    {
        private readonly Action changed;
        private string heading = "";
        private Image image;

        internal HeaderValues(Action changed)
        {
            this.changed = changed;
        }

        public string Heading
        {
            get { return heading; }
            set { heading = value; changed(); }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; changed(); }
        }
    }

    public class KryptonForm : Form
    {
        public KryptonForm()
        {
            new PaletteHook(this, p => BackColor = p.Colors.Back);
        }
    }

    public class KryptonPanel : Panel, ISupportInitialize
    {
        public KryptonPanel()
        {
            new PaletteHook(this, p => BackColor = p.Colors.Back);
        }

        /// <summary>
        /// The style is only held: the panel always takes the palette's Back colour, while Krypton
        /// picks the background by this style.
        /// </summary>
        public PaletteBackStyle PanelBackStyle { get; set; }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    /// <summary>A group box whose children go on its Panel.</summary>
    public class KryptonGroupBox : GroupBox, ISupportInitialize
    {
        private readonly KryptonPanel panel = new KryptonPanel();
        private readonly HeaderValues values;

        public KryptonGroupBox()
        {
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            values = new HeaderValues(delegate { Text = values.Heading; });
            new PaletteHook(this, p => ForeColor = p.Colors.Text);
        }

        public KryptonPanel Panel { get { return panel; } }

        public HeaderValues Values { get { return values; } }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    /// <summary>A framed group with a heading bar (and a second, empty bar at the bottom) around its Panel.</summary>
    public class KryptonHeaderGroup : Control, ISupportInitialize
    {
        private readonly KryptonPanel panel = new KryptonPanel();
        private readonly PaletteHeaderGroupState stateNormal = new PaletteHeaderGroupState();
        private readonly HeaderValues valuesPrimary;
        private HeaderStyle headerStylePrimary;
        private bool headerVisibleSecondary = true;
        private PaletteColors colors;

        public KryptonHeaderGroup()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            valuesPrimary = new HeaderValues(Invalidate);
            stateNormal.HeaderPrimary.Content.Changed += delegate { LayoutHeaders(); };
            new PaletteHook(this, p => colors = p.Colors);
            LayoutHeaders();
        }

        public KryptonPanel Panel { get { return panel; } }

        public HeaderValues ValuesPrimary { get { return valuesPrimary; } }

        public PaletteHeaderGroupState StateNormal { get { return stateNormal; } }

        /// <summary>
        /// Both group styles are only held; OnPaint ignores them and always draws one frame in the
        /// Border colour, whereas Krypton draws background and border by these styles.
        /// </summary>
        public PaletteBackStyle GroupBackStyle { get; set; }

        public PaletteBorderStyle GroupBorderStyle { get; set; }

        public HeaderStyle HeaderStylePrimary
        {
            get { return headerStylePrimary; }
            set { headerStylePrimary = value; Invalidate(); }
        }

        public bool HeaderVisibleSecondary
        {
            get { return headerVisibleSecondary; }
            set { headerVisibleSecondary = value; LayoutHeaders(); }
        }

        private Padding ContentPadding
        {
            get
            {
                Padding p = stateNormal.HeaderPrimary.Content.Padding;
                // A negative side, such as Krypton's -1 meaning "inherit", counts as 0 here, plus
                // fixed 4 and 3 pixel margins. For example, Padding(-1) gives (4, 3, 4, 3).
                return new Padding(Math.Max(p.Left, 0) + 4, Math.Max(p.Top, 0) + 3, Math.Max(p.Right, 0) + 4, Math.Max(p.Bottom, 0) + 3);
            }
        }

        private int HeaderHeight
        {
            get { return Font.Height + ContentPadding.Vertical; }
        }

        /// <summary>The area between the header bars and inside the frame, where Panel docks.</summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                int top = HeaderHeight + 1;
                return new Rectangle(1, top, Width - 2, Height - top - (headerVisibleSecondary ? HeaderHeight : 0) - 1);
            }
        }

        private void LayoutHeaders()
        {
            PerformLayout();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutHeaders();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Only HeaderStyle.Primary gets the header colours; every other style is drawn in the
            // button colours, unlike Krypton, which has a look for each style.
            bool primary = headerStylePrimary == HeaderStyle.Primary;
            Rectangle top = new Rectangle(0, 0, Width, HeaderHeight + 1);
            using (SolidBrush back = new SolidBrush(primary ? colors.Header : colors.Button))
            {
                e.Graphics.FillRectangle(back, top);
                if (headerVisibleSecondary)
                    e.Graphics.FillRectangle(back, 0, Height - HeaderHeight - 1, Width, HeaderHeight + 1);
            }
            Padding pad = ContentPadding;
            int x = pad.Left;
            if (valuesPrimary.Image != null)
            {
                e.Graphics.DrawImage(valuesPrimary.Image, x, (top.Height - valuesPrimary.Image.Height) / 2);
                x += valuesPrimary.Image.Width + 2;
            }
            TextRenderer.DrawText(e.Graphics, valuesPrimary.Heading, Font, new Rectangle(x, 0, Width - x - pad.Right, top.Height),
                primary ? colors.HeaderText : colors.Text, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            using (Pen border = new Pen(colors.Border))
                e.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class KryptonButton : Button
    {
        private readonly ContentValues values;

        public KryptonButton()
        {
            values = new ContentValues(this, ShowImage);
            FlatStyle = FlatStyle.Flat;
            TextImageRelation = TextImageRelation.ImageBeforeText;
            new PaletteHook(this, ApplyPalette);
        }

        public ContentValues Values { get { return values; } }

        internal virtual void ShowImage(Image image)
        {
            Image = image;
        }

        private void ApplyPalette(PaletteHook p)
        {
            BackColor = p.Colors.Button;
            ForeColor = p.Colors.Text;
            FlatAppearance.BorderColor = p.Colors.Border;
        }
    }

    /// <summary>A button that picks a colour (in the colour dialog) and shows it in SelectedRect of its image.</summary>
    public class KryptonColorButton : KryptonButton
    {
        private Color selectedColor = Color.Red;
        private Rectangle selectedRect = new Rectangle(0, 0, 16, 16);

        public KryptonColorButton()
        {
            ShowImage(null);
        }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; ShowImage(Values.Image); }
        }

        public Rectangle SelectedRect
        {
            get { return selectedRect; }
            set { selectedRect = value; ShowImage(Values.Image); }
        }

        internal override void ShowImage(Image image)
        {
            Bitmap face = image == null ? new Bitmap(Math.Max(selectedRect.Right, 1), Math.Max(selectedRect.Bottom, 1)) : new Bitmap(image);
            using (Graphics g = Graphics.FromImage(face))
            using (SolidBrush brush = new SolidBrush(selectedColor))
                g.FillRectangle(brush, selectedRect);
            Image old = Image;
            Image = face;
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// The colour dialog opens straight away, whereas Krypton's colour button first shows a
        /// drop-down of colours that leads to the dialog.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = selectedColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SelectedColor = dialog.Color;
            }
            base.OnClick(e);
        }
    }

    /// <summary>A label that sizes itself to its text; Values.Image is drawn left of the text.</summary>
    public class KryptonLabel : Label
    {
        private readonly ContentValues values;

        public KryptonLabel()
        {
            AutoSize = true;
            values = new ContentValues(this, ShowImage);
            new PaletteHook(this, p => ForeColor = p.Colors.Text);
        }

        public ContentValues Values { get { return values; } }

        private void ShowImage(Image image)
        {
            Padding = new Padding(image == null ? 0 : image.Width + 2, Padding.Top, Padding.Right, Padding.Bottom);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (values.Image != null)
                e.Graphics.DrawImage(values.Image, 0, (Height - values.Image.Height) / 2);
        }
    }

    public class KryptonTextBox : TextBox
    {
        private readonly PaletteDoubleRedirect stateCommon = new PaletteDoubleRedirect();
        private readonly PaletteHook hook;

        public KryptonTextBox()
        {
            hook = new PaletteHook(this, ApplyPalette);
            stateCommon.Border.Changed += delegate { hook.Apply(); };
        }

        public PaletteDoubleRedirect StateCommon { get { return stateCommon; } }

        public KryptonPalette Palette
        {
            get { return hook.Palette; }
            set { hook.Palette = value; }
        }

        public PaletteMode PaletteMode
        {
            get { return hook.Mode; }
            set { hook.Mode = value; }
        }

        private void ApplyPalette(PaletteHook p)
        {
            p.ApplyInputColors();
            BorderStyle = p.Border(stateCommon.Border).Visible ? BorderStyle.FixedSingle : BorderStyle.None;
        }
    }

    public class KryptonListBox : ListBox
    {
        private readonly PaletteDoubleRedirect stateCommon = new PaletteDoubleRedirect();
        private readonly PaletteHook hook;

        public KryptonListBox()
        {
            hook = new PaletteHook(this, ApplyPalette);
            stateCommon.Border.Changed += delegate { hook.Apply(); };
        }

        public PaletteDoubleRedirect StateCommon { get { return stateCommon; } }

        public KryptonPalette Palette
        {
            get { return hook.Palette; }
            set { hook.Palette = value; }
        }

        public PaletteMode PaletteMode
        {
            get { return hook.Mode; }
            set { hook.Mode = value; }
        }

        private void ApplyPalette(PaletteHook p)
        {
            p.ApplyInputColors();
            BorderStyle = p.Border(stateCommon.Border).Visible ? BorderStyle.FixedSingle : BorderStyle.None;
        }
    }

    public class KryptonComboBox : ComboBox, ISupportInitialize
    {
        private readonly PaletteComboBoxRedirect stateCommon = new PaletteComboBoxRedirect();
        private readonly PaletteHook hook;

        public KryptonComboBox()
        {
            hook = new PaletteHook(this, p => p.ApplyInputColors());
        }

        /// <summary>
        /// The redirect is only held: no setting on it changes this combo box, unlike Krypton,
        /// where StateCommon styles the control.
        /// </summary>
        public PaletteComboBoxRedirect StateCommon { get { return stateCommon; } }

        public KryptonPalette Palette
        {
            get { return hook.Palette; }
            set { hook.Palette = value; }
        }

        public PaletteMode PaletteMode
        {
            get { return hook.Mode; }
            set { hook.Mode = value; }
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }
}
