// Stand-in for the AJAX Control Toolkit: the extenders are plain WebForms controls that give
// their target control a little inline script when the page is rendered.
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public enum CalendarPosition
    {
        BottomLeft,
        BottomRight
    }

    public abstract class ExtenderControlBase : Control
    {
        public string TargetControlID { get; set; }

        protected Control TargetControl
        {
            get
            {
                Control target = NamingContainer.FindControl(TargetControlID);
                if (target == null)
                    throw new InvalidOperationException("The control '" + TargetControlID + "' that '" + ID + "' extends was not found.");
                return target;
            }
        }
    }

    /// <summary>Unchecks, in the browser, the other check boxes whose extenders have the same Key.</summary>
    public class MutuallyExclusiveCheckBoxExtender : ExtenderControlBase
    {
        public string Key { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            CheckBox target = (CheckBox)TargetControl;
            string key = HttpUtility.JavaScriptStringEncode(Key ?? "");
            target.InputAttributes["data-exclusive-key"] = Key ?? "";
            target.InputAttributes["onchange"] = "if(this.checked){var a=document.getElementsByTagName('input');" +
                "for(var i=0;i<a.length;i++)if(a[i]!=this&&a[i].getAttribute('data-exclusive-key')=='" + key + "')a[i].checked=false;}";
        }
    }

    /// <summary>Puts a date picker under the target text box; picking a date writes it there in Format.</summary>
    public class CalendarExtender : ExtenderControlBase
    {
        private LiteralControl picker;

        public string CssClass { get; set; }
        public string Format { get; set; } = "d";
        public CalendarPosition PopupPosition { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (picker != null)
                return;
            Control target = TargetControl;
            string pattern = Format == "d" ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : Format;
            string onchange = "var v=this.value.split('-'),d={yyyy:v[0],MM:v[1],dd:v[2],M:+v[1],d:+v[2]};" +
                "if(v.length==3)document.getElementById('" + target.ClientID + "').value='" +
                HttpUtility.JavaScriptStringEncode(pattern) + "'.replace(/yyyy|MM|dd|M|d/g,function(k){return d[k];});";
            string style = PopupPosition == CalendarPosition.BottomRight ? "display:block;margin-left:auto" : "display:block";
            // Unlike the toolkit's popup calendar, this stub adds a browser date input after the
            // target box and copies a picked date in, filling only the yyyy, MM, dd, M and d parts
            // of the pattern.
            picker = new LiteralControl(
                "<input type=\"date\" class=\"" + HttpUtility.HtmlAttributeEncode(CssClass ?? "") + "\" style=\"" + style +
                "\" onchange=\"" + HttpUtility.HtmlAttributeEncode(onchange) + "\" />");
            target.Parent.Controls.AddAt(target.Parent.Controls.IndexOf(target) + 1, picker);
        }
    }
}
