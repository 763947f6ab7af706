// Stand-in for the Krypton Toolkit: written from this project's callers, only the members they use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("ComponentFactory.Krypton.Navigator")]

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>The themes a KryptonManager can give every Krypton control.</summary>
    public enum PaletteModeManager
    {
        ProfessionalSystem, ProfessionalOffice2003, Office2007Blue, Office2007Silver, Office2007Black,
        SparkleBlue, SparkleOrange, SparklePurple
    }

    /// <summary>A control's own palette: the global one, a named theme, or its Palette component.</summary>
    public enum PaletteMode
    {
        Global, ProfessionalSystem, ProfessionalOffice2003, Office2007Blue, Office2007Silver, Office2007Black,
        SparkleBlue, SparkleOrange, SparklePurple, Custom
    }

    public enum PaletteBackStyle { PanelClient }

    public enum PaletteBorderStyle { FormClient }

    [Flags]
    public enum PaletteDrawBorders { Top = 1, Bottom = 2, Left = 4, Right = 8 }

    public enum HeaderStyle { Primary, Secondary }

    public enum TabBorderStyle { Square, OneNote }

    public enum VisualOrientation { Top, Bottom }

    /// <summary>The colours of one theme.</summary>
    internal sealed class PaletteColors
    {
        /// <summary>
        /// Each theme is reduced here to seven flat colours, and every theme except
        /// ProfessionalSystem gets a white input colour and black text. Krypton's own palettes
        /// define many more values for each state, including gradients.
        /// </summary>
        internal readonly Color Back, Header, HeaderText, Button, Border, Input, Text;

        private PaletteColors(Color back, Color header, Color headerText, Color button, Color border, Color input, Color text)
        {
            Back = back; Header = header; HeaderText = headerText; Button = button; Border = border; Input = input; Text = text;
        }

        internal static PaletteColors For(PaletteModeManager mode)
        {
            switch (mode)
            {
                case PaletteModeManager.ProfessionalSystem:
                    return new PaletteColors(SystemColors.Control, SystemColors.ActiveCaption, SystemColors.ActiveCaptionText,
                        SystemColors.Control, SystemColors.ControlDark, SystemColors.Window, SystemColors.ControlText);
                case PaletteModeManager.ProfessionalOffice2003:
                    return Rgb(0xC4DAFA, 0x5987D6, 0xFFFFFF, 0xDDECFE, 0x3B619C);
                case PaletteModeManager.Office2007Silver:
                    return Rgb(0xD0D4DD, 0xE7EAEE, 0x4C535C, 0xE3E6EB, 0xA4ABB4);
                case PaletteModeManager.Office2007Black:
                    return Rgb(0xAFAFAF, 0x3C3C3C, 0xFFFFFF, 0xDCDCDC, 0x282828);
                case PaletteModeManager.SparkleBlue:
                    return Rgb(0xD2DCEB, 0x2B579A, 0xFFFFFF, 0xACC4E6, 0x2B579A);
                case PaletteModeManager.SparkleOrange:
                    return Rgb(0xF5E1C8, 0xE6781E, 0xFFFFFF, 0xFAC88C, 0xC86414);
                case PaletteModeManager.SparklePurple:
                    return Rgb(0xE1D7F0, 0x6E3CA0, 0xFFFFFF, 0xC8B4E6, 0x643296);
                case PaletteModeManager.Office2007Blue:
                default:
                    return Rgb(0xBFDBFF, 0xDDEAFB, 0x15428B, 0xD8E6F7, 0x6593CF);
            }
        }

        private static PaletteColors Rgb(int back, int header, int headerText, int button, int border)
        {
            return new PaletteColors(Opaque(back), Opaque(header), Opaque(headerText), Opaque(button), Opaque(border), Color.White, Color.Black);
        }

        private static Color Opaque(int rgb)
        {
            return Color.FromArgb(255, Color.FromArgb(rgb));
        }
    }

    /// <summary>Keeps a control's colours on its palette and applies them again when the palette changes.</summary>
    internal sealed class PaletteHook
    {
        private readonly Control control;
        private readonly Action<PaletteHook> apply;
        private PaletteMode mode;
        private KryptonPalette palette;
        private Color inputBack;

        internal PaletteHook(Control control, Action<PaletteHook> apply)
        {
            this.control = control;
            this.apply = apply;
            KryptonManager.GlobalPaletteChanged += OnPaletteChanged;
            control.Disposed += delegate { KryptonManager.GlobalPaletteChanged -= OnPaletteChanged; };
            Apply();
        }

        internal PaletteMode Mode
        {
            get { return mode; }
            set { mode = value; Apply(); }
        }

        internal KryptonPalette Palette
        {
            get { return palette; }
            set
            {
                palette = value;
                if (palette != null)
                    palette.Common.StateCommon.Border.Changed += OnPaletteChanged;
                Apply();
            }
        }

        internal PaletteColors Colors
        {
            get
            {
                // With Custom, this stub still takes its colours from the global theme, because
                // its KryptonPalette holds only a border, and only Border below reads that
                // palette. In Krypton, a Custom control takes all its values from the assigned
                // KryptonPalette, which may itself inherit them.
                if (mode == PaletteMode.Global || mode == PaletteMode.Custom)
                    return PaletteColors.For(KryptonManager.CurrentMode);
                return PaletteColors.For((PaletteModeManager)Enum.Parse(typeof(PaletteModeManager), mode.ToString()));
            }
        }

        /// <summary>The border the control draws: its Palette's when it uses it, else its own.</summary>
        internal PaletteBorder Border(PaletteBorder own)
        {
            return mode == PaletteMode.Custom && palette != null ? palette.Common.StateCommon.Border : own;
        }

        /// <summary>Gives an input control the theme's input colours, keeping a BackColor that the code set.</summary>
        internal void ApplyInputColors()
        {
            if (inputBack.IsEmpty || control.BackColor == inputBack)
                control.BackColor = Colors.Input;
            inputBack = Colors.Input;
            control.ForeColor = Colors.Text;
        }

        internal void Apply()
        {
            apply(this);
            control.Invalidate(true);
        }

        private void OnPaletteChanged(object sender, EventArgs e)
        {
            Apply();
        }
    }

    /// <summary>Sets the theme of every Krypton control of the program.</summary>
    public class KryptonManager : Component
    {
        private static PaletteModeManager globalMode = PaletteModeManager.Office2007Blue;

        internal static event EventHandler GlobalPaletteChanged;

        public KryptonManager()
        {
        }

        public KryptonManager(IContainer container)
        {
            container.Add(this);
        }

        internal static PaletteModeManager CurrentMode { get { return globalMode; } }

        public PaletteModeManager GlobalPaletteMode
        {
            get { return globalMode; }
            set
            {
                globalMode = value;
                if (GlobalPaletteChanged != null)
                    GlobalPaletteChanged(this, EventArgs.Empty);
            }
        }
    }

    public class PaletteBorder
    {
        /// <summary>
        /// These defaults are fixed: every side is drawn, the width is 1 and there is no rounding.
        /// In Krypton, a border's width and rounding default to -1 and its sides to an inherit
        /// value, so the base palette decides them.
        /// </summary>
        private PaletteDrawBorders drawBorders = PaletteDrawBorders.Top | PaletteDrawBorders.Bottom | PaletteDrawBorders.Left | PaletteDrawBorders.Right;
        private int width = 1;
        private int rounding;

        internal event EventHandler Changed;

        public PaletteDrawBorders DrawBorders
        {
            get { return drawBorders; }
            set { drawBorders = value; OnChanged(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; OnChanged(); }
        }

        public int Rounding
        {
            get { return rounding; }
            set { rounding = value; OnChanged(); }
        }

        internal bool Visible { get { return drawBorders != 0 && width > 0; } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class PaletteDoubleRedirect
    {
        private readonly PaletteBorder border = new PaletteBorder();

        public PaletteBorder Border { get { return border; } }
    }

    public class PaletteComboBoxRedirect
    {
        private readonly PaletteDoubleRedirect comboBox = new PaletteDoubleRedirect();

        public PaletteDoubleRedirect ComboBox { get { return comboBox; } }
    }

    public class KryptonPaletteCommon
    {
        private readonly PaletteDoubleRedirect stateCommon = new PaletteDoubleRedirect();

        public PaletteDoubleRedirect StateCommon { get { return stateCommon; } }
    }

    /// <summary>Settings that controls with PaletteMode.Custom take from it.</summary>
    public class KryptonPalette : Component
    {
        private readonly KryptonPaletteCommon common = new KryptonPaletteCommon();

        public KryptonPalette()
        {
        }

        public KryptonPalette(IContainer container)
        {
            container.Add(this);
        }

        public KryptonPaletteCommon Common { get { return common; } }
    }

    public class PaletteContent
    {
        private Padding padding = new Padding(-1);

        internal event EventHandler Changed;

        /// <summary>Space around the content; a negative side keeps the default.</summary>
        public Padding Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
            }
        }
    }

    public class PaletteHeaderState
    {
        private readonly PaletteContent content = new PaletteContent();

        public PaletteContent Content { get { return content; } }
    }

    public class PaletteHeaderGroupState
    {
        private readonly PaletteHeaderState headerPrimary = new PaletteHeaderState();

        public PaletteHeaderState HeaderPrimary { get { return headerPrimary; } }
    }
}
