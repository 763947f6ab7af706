// Stand-in for Telerik WinControls: written from this project's callers, only the members they use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Themes;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form, ISupportInitialize
    {
        private readonly RootRadElement rootElement = new RootRadElement();

        public RadForm()
        {
            ControlDefaultTheme.Apply(this);
        }

        public RootRadElement RootElement { get { return rootElement; } }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadButton : Button, ISupportInitialize
    {
        /// <summary>
        /// Telerik uses DisplayStyle to choose image, text or both; this stub only stores it, so it
        /// changes nothing.
        /// </summary>
        public DisplayStyle DisplayStyle { get; set; }

        public ContentAlignment ImageAlignment
        {
            get { return ImageAlign; }
            set { ImageAlign = value; }
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public ToggleState ToggleState
        {
            // Telerik's ToggleState also has Indeterminate; this stub reads an indeterminate box
            // as Off and sets Indeterminate as unchecked.
            get { return CheckState == CheckState.Checked ? ToggleState.On : ToggleState.Off; }
            set { CheckState = value == ToggleState.On ? CheckState.Checked : CheckState.Unchecked; }
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadRadioButton : RadioButton, ISupportInitialize
    {
        public event EventHandler CheckStateChanged;

        public CheckState CheckState
        {
            get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
            set { Checked = value == CheckState.Checked; }
        }

        public ToggleState ToggleState
        {
            get { return Checked ? ToggleState.On : ToggleState.Off; }
            set { Checked = value == ToggleState.On; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (CheckStateChanged != null)
                CheckStateChanged(this, e);
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public RadLabel()
        {
            AutoSize = true;
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        public string HeaderText
        {
            get { return Text; }
            set { Text = value; }
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadPanel : Panel, ISupportInitialize
    {
        public RadPanel()
        {
            ControlDefaultTheme.Apply(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            BorderPrimitive.Paint(e.Graphics, ClientRectangle);
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadProgressBar : ProgressBar, ISupportInitialize
    {
        /// <summary>The bar's value; a value past either end fills the bar to that end.</summary>
        public int Value1
        {
            get { return Value; }
            set { Value = Math.Min(Math.Max(value, Minimum), Maximum); }
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    [Flags]
    public enum StripViewButtons { None = 0 }

    /// <summary>The tab strip of a page view.</summary>
    public class RadPageViewStripElement : RadElement
    {
        public StripViewButtons StripButtons { get; set; }
    }

    /// <summary>Pages shown as tabs; pages are added through Controls.</summary>
    public class RadPageView : TabControl, ISupportInitialize
    {
        private readonly RadPageViewStripElement viewElement = new RadPageViewStripElement();

        public RadPageViewPage SelectedPage
        {
            get { return (RadPageViewPage)SelectedTab; }
            set { SelectedTab = value; }
        }

        public RadElement GetChildAt(int index)
        {
            return new RadElement[] { viewElement }[index];
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadPageViewPage : TabPage
    {
        public RadPageViewPage()
        {
            ControlDefaultTheme.Apply(this);
        }

        public SizeF ItemSize { get; set; }
    }
}
