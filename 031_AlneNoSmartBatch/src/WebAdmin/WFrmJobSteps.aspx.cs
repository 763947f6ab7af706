/*
 * Lists the steps of the job named in the JobName query string and links each step to its
 * operations page. Page_Load checks the session and reads the job name. Only on a first load with
 * a name does it fetch the job through a remote IJobs facade and turn its step dictionary into a
 * one-column DataView bound to dgJobStep. It also keeps that view in session and records a back
 * URL for the step operations page. Paging is handed to the shared PageChanged helper.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;


namespace AlneNo.SmartBatch.WebAdmin
{
    /// <summary>
    /// Summary description for WFrmJobSteps.
    /// </summary>
    public class WFrmJobSteps : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblStep;
        protected System.Web.UI.WebControls.Label lblJob;
        protected System.Web.UI.WebControls.DataGrid dgJobStep;
        protected System.Web.UI.WebControls.HyperLink lnkStep;

        private string jobName = null;

        private void ProcessQueryString()
        {
            jobName = Request.QueryString["JobName"];
            // Without a JobName the label stays unset and Page_Load skips loading steps.
            if(jobName == null)
                return;

            lblJob.Text = HttpUtility.HtmlEncode(Request.QueryString["JobName"]);
        }
		
		private DataView ListToDataView(JobData jd)
		{
			JobStepData jsd = null;
			DataTable dt = new DataTable("JobStep");
			DataColumnCollection columns = dt.Columns;

			columns.Add("Name", typeof(string));
			// Adds one row per dictionary entry, using only the step name from the value; rows
			// follow whatever order the dictionary enumerates in.
			foreach(System.Collections.DictionaryEntry entry in jd.JobSteps)
			{
				jsd = (JobStepData)entry.Value;
				DataRow row = dt.NewRow();
				row["Name"] = jsd.StepName;
							dt.Rows.Add(row);
			}
			// For example, a job with 3 steps shows "3 records in list."
			b.Message.Text = jd.JobSteps.Count+" records in list.";
			return dt.DefaultView;
		}


		private IJobs job = null;
		private void GetSteps()
		{
			// Clears the previous data object before the new view is stored.
			Session[SessionManager.DataObject] = null;
			job = (IJobs)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), Computer, EsPort);
			JobData jobData = (JobData)job.Item(this.ApplicationName, jobName);
			dgJobStep.DataSource = ListToDataView(jobData);
			
			SessionManager.Set(Session, (DataView)dgJobStep.DataSource, "dataObject");

			dgJobStep.DataBind();
		}

        protected void Page_Load(object sender, System.EventArgs e)
        {
			if(!CheckSession())
				return;

			ProcessQueryString();
            // On postbacks the steps are not refetched and the back URL is not reset.
            if(!Page.IsPostBack && jobName != null)
            {
				b.SetEndUserButtons(this);
				GetSteps();

				Session[SessionManager.StepOperationBack] = "WFrmJobSteps.aspx?JobName="+jobName;
            }
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Handlers are attached before base.OnInit raises the Init event.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.dgJobStep.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgJobStep_PageIndexChanged);
			this.dgJobStep.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgJobStep_ItemDataBound);

		}


		private void dgJobStep_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			System.Web.UI.WebControls.HyperLink lnkName = (System.Web.UI.WebControls.HyperLink)e.Item.FindControl("lnkName");

			// Items without a lnkName control are skipped; the link's text, the step name, becomes
			// the stepName query value.
			if( lnkName != null )
				lnkName.NavigateUrl="WFrmStepOperations.aspx?stepName="+lnkName.Text;
		}

		private void dgJobStep_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			PageChanged(dgJobStep, source, e);
		}
	}
}
