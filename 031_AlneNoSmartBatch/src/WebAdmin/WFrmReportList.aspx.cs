/*
 * Lists the .rpt files of the site's Reports folder; choosing one stores its name and file name in
 * the session and opens WFrmReportEntry.aspx, which reads them.
 */
using System;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// The report files of the site's Reports folder; choosing one opens its parameter page.
	/// </summary>
	public class WFrmReportList : BasePage
	{
		protected HtmlForm Form1;
		protected ListBox lstReports;
		protected Button btnSelect;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!CheckSession())
				return;
			if (!IsPostBack)
			{
				b.SetEndUserButtons(this);
				// Each item shows the name without its extension and carries the file name as its
				// value: Reports\Jobs.rpt shows "Jobs" with the value "Jobs.rpt".
				foreach (string file in Directory.GetFiles(MapPath("Reports"), "*.rpt"))
					lstReports.Items.Add(new ListItem(Path.GetFileNameWithoutExtension(file), Path.GetFileName(file)));
				b.Message.Text = lstReports.Items.Count + " records in list.";
			}
		}

		protected void btnSelect_Click(object sender, EventArgs e)
		{
			// With nothing selected, the page stays and no session value is touched.
			if (lstReports.SelectedIndex < 0)
			{
				b.Message.Text = "Please select a report in the list.";
				return;
			}
			Session[SessionManager.ReportName] = lstReports.SelectedItem.Text;
			Session[SessionManager.ReportFile] = lstReports.SelectedValue;
			Response.Redirect("WFrmReportEntry.aspx");
		}
	}
}
