// Stand-in for the Crystal Reports web viewer: the report's name and its parameter values, and a
// button that prints the page.
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        /// <summary>The report shown: a ReportDocument; anything else shows nothing.</summary>
        public object ReportSource { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (report == null)
                return;
            writer.Write("<h3>" + HttpUtility.HtmlEncode(Path.GetFileNameWithoutExtension(report.FileName)) + "</h3><table>");
            foreach (ParameterFieldDefinition field in report.DataDefinition.ParameterFields)
                writer.Write("<tr><td>" + HttpUtility.HtmlEncode(field.ParameterFieldName) + "</td><td>" + HttpUtility.HtmlEncode(field.Value) + "</td></tr>");
            writer.Write("</table><input type=\"button\" value=\"Print\" onclick=\"window.print()\" />");
        }
    }
}
