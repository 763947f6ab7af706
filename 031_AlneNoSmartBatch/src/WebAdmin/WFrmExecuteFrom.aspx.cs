/*
 * Sends an Execute request for the job or step named in the query string to the Executive Server,
 * picking the jobs or steps facade by the objectType parameter and passing whether dependencies
 * are ignored.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Executes the job or step of a status line, with or without its dependencies.
	/// </summary>
	public class WFrmExecuteFrom : BasePage
	{
		protected HtmlForm Form1;
		protected Label lblObject;
		protected CheckBox chkIgnoreDependencies;
		protected Button btnExecute;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!CheckSession())
				return;
			if (!IsPostBack)
			{
				b.SetEndUserButtons(this);
				// The query values are HTML-encoded because they come straight from the URL and
				// are shown on the page.
				lblObject.Text = HttpUtility.HtmlEncode(Request.QueryString["objectType"] + " " + Request.QueryString["objectName"]);
			}
		}

		protected void btnExecute_Click(object sender, EventArgs e)
		{
			string name = Request.QueryString["objectName"];
			// Any objectType other than "job", compared case-insensitively, is sent to the steps
			// facade.
			if (Request.QueryString["objectType"].ToLower() == "job")
			{
				JobData jobData = new JobData();
				jobData.AppName = ApplicationName;
				jobData.Name = name;
				// ModUser is the name given at logon, which Default put in the
				// forms-authentication cookie.
				jobData.ModUser = User.Identity.Name;
				((IJobs)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), Computer, EsPort)).Execute(jobData, chkIgnoreDependencies.Checked);
			}
			else
			{
				StepData stepData = new StepData();
				stepData.AppName = ApplicationName;
				stepData.Name = name;
				stepData.ModUser = User.Identity.Name;
				((ISteps)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort)).Execute(stepData, chkIgnoreDependencies.Checked);
			}
			// This confirms only that the request was handed over, not that the job or step ran.
			b.Message.Text = "The Execute request has been sent to the Executive Server.";
		}
	}
}
