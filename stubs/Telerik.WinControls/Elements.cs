// Stand-in for Telerik WinControls: written from this project's callers, only the members they use.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum DisplayStyle { ImageAndText, Image }

    public enum RadDropDownStyle { DropDown, DropDownList }

    /// <summary>A visual element inside a Rad control.</summary>
    public class RadElement
    {
    }

    /// <summary>The root element of a control; the control takes its shape when ApplyShapeToControl is set.</summary>
    public class RootRadElement : RadElement
    {
        public bool ApplyShapeToControl { get; set; }
    }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On }
}

namespace Telerik.WinControls.Data
{
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
    }
}

namespace Telerik.WinControls.Styles
{
    /// <summary>Colours of the default style.</summary>
    internal static class StyleColors
    {
        internal static readonly Color Back = Color.FromArgb(233, 240, 249);
        internal static readonly Color Border = Color.FromArgb(160, 171, 187);
    }
}

namespace Telerik.WinControls.Themes
{
    /// <summary>Gives a control the default theme's background.</summary>
    internal static class ControlDefaultTheme
    {
        internal static void Apply(Control control)
        {
            control.BackColor = Styles.StyleColors.Back;
        }
    }
}

namespace Telerik.WinControls.Primitives
{
    /// <summary>Draws the one-pixel border of a panel.</summary>
    internal static class BorderPrimitive
    {
        internal static void Paint(Graphics g, Rectangle bounds)
        {
            using (Pen pen = new Pen(Styles.StyleColors.Border))
                g.DrawRectangle(pen, 0, 0, bounds.Width - 1, bounds.Height - 1);
        }
    }
}
