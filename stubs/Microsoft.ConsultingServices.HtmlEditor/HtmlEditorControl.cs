// Stand-in for the HTML editor control: the body's HTML is edited as text under a toolbar whose
// buttons wrap the selection in bold, italic or underline tags.
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.ConsultingServices.HtmlEditor
{
    public class HtmlEditorControl : UserControl
    {
        private readonly ToolStrip toolbar = new ToolStrip();
        private readonly TextBox editor = new TextBox();
        private bool toolbarVisible = true;

        public HtmlEditorControl()
        {
            editor.Multiline = true;
            editor.AcceptsReturn = true;
            editor.AcceptsTab = true;
            editor.ScrollBars = ScrollBars.Both;
            editor.Dock = DockStyle.Fill;
            toolbar.Dock = DockStyle.Top;
            toolbar.Items.Add("B", null, delegate { Wrap("b"); });
            toolbar.Items.Add("I", null, delegate { Wrap("i"); });
            toolbar.Items.Add("U", null, delegate { Wrap("u"); });
            Controls.Add(editor);
            Controls.Add(toolbar);
        }

        /// <summary>The HTML inside the document's body.</summary>
        public string BodyHtml
        {
            get { return editor.Text; }
            set { editor.Text = value ?? ""; }
        }

        /// <summary>The body as plain text; setting it replaces the body with that text.</summary>
        public string InnerText
        {
            get { return WebUtility.HtmlDecode(Regex.Replace(editor.Text, "<[^>]*>", "")); }
            set { editor.Text = WebUtility.HtmlEncode(value ?? ""); }
        }

        public DockStyle ToolbarDock
        {
            get { return toolbar.Dock; }
            set { toolbar.Dock = value; }
        }

        public bool ToolbarVisible
        {
            get { return toolbarVisible; }
            set { toolbar.Visible = toolbarVisible = value; }
        }

        private void Wrap(string tag)
        {
            editor.SelectedText = "<" + tag + ">" + editor.SelectedText + "</" + tag + ">";
            editor.Focus();
        }
    }
}
