using System;
using System.Web.UI.HtmlControls;
using CrystalDecisions.Web;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Shows the report that the report's parameter page filled in, ready to print.
	/// </summary>
	public class WFrmDisplayReport : BasePage
	{
		protected HtmlForm Form1;
		protected CrystalReportViewer crViewer;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!CheckSession())
				return;
			crViewer.ReportSource = Session[SessionManager.ReportDocument];
		}
	}
}
