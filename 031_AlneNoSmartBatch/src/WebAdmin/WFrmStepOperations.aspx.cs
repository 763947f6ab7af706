/*
 * Shows the operation names of the step given by the stepName query parameter. It fetches the step
 * from the Executive Server's steps facade, copies each operation name into a one-column table,
 * and binds that table to the grid. The Back link goes to the page stored under StepOperationBack
 * in the session.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// The operations of one step; Back returns to the job's steps when the step was reached from there.
	/// </summary>
	public class WFrmStepOperations : BasePage
	{
		protected HtmlForm Form1;
		protected Label lblStep;
		protected DataGrid dgStepOperations;
		protected HyperLink lnkBack;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!CheckSession())
				return;
			if (!IsPostBack)
			{
				b.SetEndUserButtons(this);
				string stepName = Request.QueryString["stepName"];
				lblStep.Text = HttpUtility.HtmlEncode(stepName);
				string back = SessionManager.GetSessionValue(this, SessionManager.StepOperationBack);
				// GetSessionValue turns a missing key into an empty string, so a step opened
				// without a stored page falls back to WFrmSteps.aspx.
				lnkBack.NavigateUrl = back.Length > 0 ? back : "WFrmSteps.aspx";

				StepData stepData = (StepData)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort).Item(ApplicationName, stepName);
				DataTable dt = new DataTable("StepOperation");
				dt.Columns.Add("Name", typeof(string));
				// Only the OperationName of each entry's value is kept, and the rows follow the
				// collection's enumeration order.
				foreach (DictionaryEntry entry in stepData.StepOperations)
					dt.Rows.Add(((StepOperationData)entry.Value).OperationName);
				dgStepOperations.DataSource = dt.DefaultView;
				dgStepOperations.DataBind();
				b.Message.Text = dt.Rows.Count + " records in list.";
			}
		}
	}
}
