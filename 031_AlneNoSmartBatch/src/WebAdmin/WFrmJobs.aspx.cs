/*
 * Lists the jobs of the session's application in a sortable, paged grid, using a remote IJobs
 * facade on the session's computer at EsPort. GetJobs turns the returned SortedList into a
 * DataView and stores it in session under "dataObject", and the sort and paging handlers reuse
 * that view. Execute sends a request for each checked row. Enable and Disable fetch each checked
 * job, change Enabled and update it, then call GetJobs, which rebuilds the view and drops any
 * earlier sort.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.WebAdmin
{
	public class WFrmJobs : BasePage
	{
        /// <summary>
        /// A new page instance serves each request, so every handler fetches this proxy again
        /// before using it.
        /// </summary>
        private IJobs job =null;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgJobs;
        private SortedList sortedList;
		protected System.Web.UI.WebControls.Button btnExecute;
		protected System.Web.UI.WebControls.Button btnEnable;
		protected System.Web.UI.WebControls.Button btnDisable;

        #region Webform Event Handlers
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!CheckSession()) return;
            b = TopNavigator;  
			if (!Page.IsPostBack)
			{
                b.SetEndUserButtons(this);
				GetJobs();
                
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			dgJobs.PageIndexChanged  += new DataGridPageChangedEventHandler(this.dgJobs_PageIndexChanged);
			dgJobs.SortCommand += new DataGridSortCommandEventHandler(this.dgJobs_SortCommand);  
			dgJobs.ItemDataBound  += new DataGridItemEventHandler(this.dgJobs_ItemDataBound);


		}
        #endregion
        #region Private Routines
        /// <summary>
        /// Clears the old session view before fetching. If Items returns null, the grid is not
        /// rebound and the message is left unchanged.
        /// </summary>
        private  void GetJobs()
        {
            Session[SessionManager.DataObject] = null;

            job = (IJobs) RemoteRequest.Instance().GetFacadeObject((FacadeUrl.Jobs).ToString(),Computer, EsPort);
            sortedList = job.Items(ApplicationName);

            if (sortedList == null) return;
            dgJobs.DataSource = SortedListToDataView(sortedList);
            SessionManager.Set(Session,(DataView)dgJobs.DataSource, "dataObject");
            dgJobs.DataBind();
            b.Message.Text = sortedList.Count.ToString() + " records in list.";

        }

        /// <summary>
        /// Rows are added in the SortedList's key order. Enabled is typed bool, so the grid renders
        /// "True" or "False", which ItemDataBound then rewrites.
        /// </summary>
        private DataView SortedListToDataView(SortedList sl)
        {
            System.Data.DataTable dt = new System.Data.DataTable("Job");
            DataColumnCollection cols;
            DataRow row;
            
            cols = dt.Columns;
            //Note, the order in which we add the columns effects
            //how things appear on the form
            cols.Add("Name",typeof(string));
            cols.Add("Description",typeof(string));
            cols.Add("Enabled",typeof(bool));
			cols.Add("NextRunDate", typeof(DateTime));
            


            foreach (JobData j in sl.Values)
            {
                row = dt.NewRow();
                row["Name"] = j.Name;
                row["Description"] = j.Description;
                row["Enabled"] = j.Enabled;
				row["NextRunDate"] = j.NextRunDate;
				 dt.Rows.Add(row);
            }
            return dt.DefaultView;

        }

        #endregion
        #region Datagrid Event Handlers

        /// <summary>
        /// Header and footer items have no lblEnabled or lnkJobName, so the null checks skip them.
        /// Each job name links to its steps page through the jobName query value.
        /// </summary>
        private void dgJobs_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            Label enabledLabel = (Label)e.Item.FindControl("lblEnabled");
            if (enabledLabel != null)
                if (enabledLabel.Text.ToUpper() == "TRUE")
                    enabledLabel.Text = "Yes";
                else
                    enabledLabel.Text = "No";

            HyperLink jobLink = (HyperLink)e.Item.FindControl("lnkJobName");
            if (jobLink != null)
                jobLink.NavigateUrl = @"WFrmJobSteps.aspx?jobName=" + jobLink.Text;

        }
        /// <summary>
        /// One JobData is reused for every checked row, with only AppName and Name set before each
        /// Execute. If nothing is checked, no request is sent and the message is unchanged.
        /// </summary>
        protected void btnExecute_Click(object sender, System.EventArgs e)
        {
			job = (IJobs) RemoteRequest.Instance().GetFacadeObject((FacadeUrl.Jobs).ToString(),Computer,EsPort);
            HyperLink linkJobName = null;
            CheckBox chkJobSelect = null;
            JobData jData = new JobData();
            foreach (DataGridItem item in dgJobs.Items)
            {
                linkJobName = (HyperLink)item.FindControl("lnkJobName");
                chkJobSelect = (CheckBox)item.FindControl("chkSelect");
                if (chkJobSelect.Checked)
                {
                    jData.AppName = ApplicationName;
                    jData.Name = linkJobName.Text;
                    job.Execute(jData,null);
                    b.Message.Text = "The Execute request for the selected items has been sent to the Executive Server."; 
                }


            }
        }

        /// <summary>
        /// Loads each checked job through Item so its other fields are kept, changes only Enabled,
        /// and updates it. The final GetJobs shows the new state and replaces the session view.
        /// </summary>
        private void EnableDisable(EventArgs e, bool enable)
        {
			job= (IJobs) RemoteRequest.Instance().GetFacadeObject((FacadeUrl.Jobs).ToString(),Computer,EsPort);
            HyperLink linkJobName = null;
            CheckBox chkJobSelect = null;
            JobData jData = null;
            foreach (DataGridItem item in dgJobs.Items)
            {
                linkJobName = (HyperLink)item.FindControl("lnkJobName");
                chkJobSelect = (CheckBox)item.FindControl("chkSelect");
                if (chkJobSelect.Checked)
                {
                    jData = (JobData ) job.Item(ApplicationName,linkJobName.Text);
                    jData.Enabled = enable;

                    job.Update(jData);
                       
                }

            }
            GetJobs();

        }

        protected void btnEnable_Click(object sender, System.EventArgs e)
        {
            EnableDisable( e, true);

        }

        protected void btnDisable_Click(object sender, System.EventArgs e)
        {
            EnableDisable(e, false);

        }


        /// <summary>
        /// Sorts the shared session view in place, binds the grid, then stores the view back with
        /// SortSet so paging keeps the order.
        /// </summary>
        private void dgJobs_SortCommand(object source, DataGridSortCommandEventArgs e)
        {
            DataView jobs = SessionManager.Get(Session, "dataObject");
            dgJobs.DataSource = jobs;
            SortGridData(jobs, e.SortExpression.ToString());
            dgJobs.DataBind();
            SessionManager.SortSet(Session, jobs, 
                                              "dataObject");
        }

        /// <summary>
        /// Delegates to the base helper, which binds the grid from the session view.
        /// </summary>
        private void dgJobs_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            PageChanged(dgJobs, source, e);

        }


        #endregion
    }
}
