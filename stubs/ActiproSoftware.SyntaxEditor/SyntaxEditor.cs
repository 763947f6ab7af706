// Stand-in for Actipro SyntaxEditor: a plain code editor (a text box in a fixed-width font that
// keeps tabs) and the semantic parser service that the program starts.
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    public class SyntaxEditor : TextBox
    {
        public SyntaxEditor()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 9F);
        }
    }

    public static class SemanticParserService
    {
        /// <summary>The stand-in editor parses nothing in the background, so there is nothing to start.</summary>
        public static void Start()
        {
        }
    }
}
