/*
 * Lists the status of jobs, steps and operations for the current application and lets the user
 * send Execute, Hold, Resume or Remove for the rows they tick. GetStatus fetches the status list
 * through a remote facade. End users without admin access get a list filtered to their own user
 * name. The list is turned into a DataView, stored in session under "dataObject" and bound to the
 * grid. Each action button calls ProcessAction, which reads the ticked rows, calls the job, step
 * or operation facade for each one and then reloads the list. While rows are bound, ItemDataBound
 * picks a status icon and builds an "execute from" link.
 */
namespace AlneNo.SmartBatch.WebAdmin
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Threading;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Runtime.Remoting;
    using AlneNo.SmartBatch.Util;
    using AlneNo.SmartBatch.Facade;
    using AlneNo.SmartBatch.Data;

    /// <summary>
    /// Show this web page to see status
    /// </summary>
    public class WFrmStatus : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgStatus;
        protected System.Web.UI.WebControls.Button btnExecute;
        protected System.Web.UI.WebControls.Button btnHold;
        protected System.Web.UI.WebControls.Button btnResume;
        protected System.Web.UI.WebControls.Button btnRemove;
        protected System.Web.UI.WebControls.Button btnRefresh;
        /// <summary>
        /// Remote facade proxies; they are assigned in GetStatus or ProcessAction during the
        /// request that uses them and are not kept between requests.
        /// </summary>
        private IStatus status=null;
        private IJobs job=null;
        private ISteps step=null;
        private IOperations operation=null;
        
        /// <summary>
        /// Result of the last GetStatus call within this request.
        /// </summary>
        private SortedList sortedList;
       
        /// <summary>
        /// Chooses which facade method ProcessAction calls; the enum name also appears in the
        /// confirmation message.
        /// </summary>
        private enum StatusAction
        {
            Execute, Resume, Hold, Remove
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
			if(! CheckSession())
				return;
			SessionManager sessMgr=(SessionManager) this.sessionManager;
            // Only the first request loads data; postbacks reach GetStatus through the button
            // handlers or use the view stored in session for sorting and paging.
            if(!Page.IsPostBack)
            {
                sessMgr.SetEndUserButtons(this);	
                GetStatus();
            }
        }

        private void GetStatus()
        {
            // Reset before loading; when the facade returns null, the method exits with this entry
            // still null.
            Session[SessionManager.DataObject]=null;
            status = (IStatus) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Status.ToString(), this.Computer, this.EsPort);
            // Both conditions must hold: a user with the end-user flag who also has web admin
            // access falls through to the full list and keeps every button.
            if (SessionManager.GetSessionBooleanValue(this, SessionManager.EndUserAccess) == true
                && SessionManager.GetSessionBooleanValue(this, SessionManager.WebAdminAccess) == false)
            {
                // The list is limited to items for the session's user, and the execute, hold and
                // resume buttons are hidden.
                sortedList = status.Items(this.AppName, (string)SessionManager.GetSessionValue(this,SessionManager.User));
                // End users get no action buttons; read-only end users cannot remove either
                btnExecute.Visible=false;
                btnHold.Visible=false;
                btnResume.Visible=false;
                // Remove stays available to end users unless they are also marked read-only.
                if (SessionManager.GetSessionBooleanValue(this, SessionManager.EndUserReadOnly) == true)
                {
                    btnRemove.Visible = false;
                }
            }
            else
            {
                // Administrators and other users see every status item for the application.
                sortedList=status.Items(this.AppName);
            }
            
            // With no list, the grid is not rebound and the record count message is not updated.
            if (sortedList == null)
                return;
            dgStatus.DataSource=SortedListToDataView(sortedList);

            SessionManager.Set(Session, (DataView)dgStatus.DataSource, "dataObject");
            dgStatus.DataBind();
			this.Message.Text=sortedList.Count.ToString()+" records in list.";
            
        }
        /// <summary>
        /// Builds one row per StatusData with seven columns; the Status column holds the StatusCode
        /// that ItemDataBound later turns into an icon, and both time columns are typed DateTime so
        /// they sort by date rather than as text.
        /// </summary>
        private DataView SortedListToDataView(SortedList sl)
        {
            DataTable dataTable= new DataTable("Status");
            DataColumnCollection columns = dataTable.Columns;
            columns.Add("Computer",typeof(System.String));
            columns.Add("ObjectType",typeof(System.String));
            columns.Add("ObjectName",typeof(System.String));
            columns.Add("Status",typeof(System.String));
            columns.Add("StatusTime",typeof(System.DateTime));
            columns.Add("NextRunDate",typeof(System.DateTime));
            columns.Add("StatusDetail",typeof(System.String));
            DataRow row;
            foreach (StatusData statusData in sl.Values)
            {
                row = dataTable.NewRow();
                row["Computer"] = statusData.Computer;
                row["ObjectType"] = statusData.ObjectType;
                row["ObjectName"] = statusData.ObjectName;
                row["Status"] = statusData.StatusCode;
                row["StatusTime"] = statusData.StatusDateTime;
                row["NextRunDate"] = statusData.NextDateTime;
                row["StatusDetail"] = statusData.StatusDetail;
                dataTable.Rows.Add(row);
            }
            DataView view = dataTable.DefaultView;
            return view;
        }

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgStatus.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgStatus_PageIndexChanged);
			this.dgStatus.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgStatus_SortCommand);
			this.dgStatus.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgStatus_ItemDataBound);
		}

        /// <summary>
        /// All three facades are fetched before the rows are examined, so they are obtained even
        /// when no row is ticked.
        /// </summary>
        private void ProcessAction(StatusAction action)
		{
            operation = (IOperations) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), this.Computer, this.EsPort);
            step = (ISteps) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), this.Computer, this.EsPort);
            job = (IJobs) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), this.Computer, this.EsPort);
            Label lblObjectName=null;
			Label lblObjectType =null;
            CheckBox chkSelected=null;
            OperationData opData;
			StepData stepData;
            JobData jobData;
            // DataGrid.Items holds only the rows rendered on the current page, so ticked rows on
            // other pages are not acted on.
            foreach (DataGridItem item in dgStatus.Items)
            {
                lblObjectName =(Label) item.FindControl("lblObjectName");
                lblObjectType =(Label) item.FindControl("lblObjectType");
                chkSelected =(CheckBox) item.FindControl("chkSelect");
                // Only ticked rows produce a call; each row is handled on its own, so one action
                // can cover a mix of jobs, steps and operations.
                if (chkSelected.Checked == true)
                {
					// The type label is compared in lower case, so "Job" and "job" both match;
					// unknown types are written to the error trace and skipped.
					switch(lblObjectType.Text.ToLower())
					{
						case "operation":
							opData = new OperationData();
							// Each request object carries the application name, the row's object
							// name, and the current principal's name as ModUser.
							opData.AppName=ApplicationName;
							opData.Name=lblObjectName.Text;
							opData.ModUser=Thread.CurrentPrincipal.Identity.Name;
							// Since action is a single enum value, only one of these four calls
							// runs for the row; every call passes an empty string as its second
							// argument.
							if (action==StatusAction.Execute)
								operation.Execute(opData,"");
							if (action==StatusAction.Hold)
								operation.Hold(opData,"");
							if (action==StatusAction.Resume)
								operation.Resume(opData,"");
							if (action==StatusAction.Remove)
								operation.Remove(opData,"");
							break;
						case "step":
							stepData = new StepData();
							stepData.AppName=ApplicationName;
							stepData.Name=lblObjectName.Text;
							stepData.ModUser=Thread.CurrentPrincipal.Identity.Name;
							if (action==StatusAction.Execute)
								step.Execute(stepData,"");
							if (action==StatusAction.Hold)
								step.Hold(stepData,"");
							if (action==StatusAction.Resume)
								step.Resume(stepData,"");
							if (action==StatusAction.Remove)
								step.Remove(stepData,"");
							break;
						case "job":
							jobData = new JobData();
							jobData.AppName=ApplicationName;
							jobData.Name=lblObjectName.Text;
							jobData.ModUser=Thread.CurrentPrincipal.Identity.Name;
							if (action==StatusAction.Execute)
								job.Execute(jobData,"");
							if (action==StatusAction.Hold)
								job.Hold(jobData,"");
							if (action==StatusAction.Resume)
								job.Resume(jobData,"");
							if (action==StatusAction.Remove)
								job.Remove(jobData,"");
							break;
						default:
							// No facade call is made for this row; processing continues with the
							// next row.
							MyTrace.WriteLineError("Unknown object type ("+lblObjectType.Text+").");
							break;
					}
                }
            }
            // to update status message on GUI
            GetStatus();

            // Overwrites the record count set by GetStatus; for example, Hold produces "The Hold
            // for the selected items has been sent to the Executive Server."
            Message.Text="The "+action+" for the selected items has been sent to the Executive Server.";
		}

        /// <summary>
        /// Each action button only forwards its enum value to ProcessAction.
        /// </summary>
        protected void btnExecute_Click(object sender, System.EventArgs e)
        {
            ProcessAction(StatusAction.Execute);
        }

        protected void btnHold_Click(object sender, System.EventArgs e)
        {
            ProcessAction(StatusAction.Hold);
        }

        protected void btnResume_Click(object sender, System.EventArgs e)
        {
            ProcessAction(StatusAction.Resume);
        }

        /// <summary>
        /// Reloads from the facade, which also replaces the view stored in session and rebinds the
        /// grid.
        /// </summary>
        protected void btnRefresh_Click(object sender, System.EventArgs e)
        {
            GetStatus();
        }

        protected void btnRemove_Click(object sender, System.EventArgs e)
        {
            ProcessAction(StatusAction.Remove);
        }

        private void dgStatus_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Rows without imgStatus, such as the header and footer, leave the handler before any
            // label is read.
            Label statusCode = (Label)e.Item.FindControl("lblStatus");
            System.Web.UI.WebControls.Image imgStatus = (System.Web.UI.WebControls.Image)e.Item.FindControl("imgStatus");
            if (imgStatus == null)
                return;
            // Matching is case-insensitive; "pending" and "error" share the error icon, and any
            // other status gets the waiting icon with its AlternateText left unchanged.
            switch (statusCode.Text.ToLower())
            {
                case "running":
                    imgStatus.AlternateText = "Running";
                    imgStatus.ImageUrl = @"images\statusRunning.bmp";
                    break;
                case "waitingondependency":
                    imgStatus.AlternateText = "Waiting on dependency";
                    imgStatus.ImageUrl = @"images\statusDepend.bmp";
                    break;
                case "pending":
                    imgStatus.AlternateText = "Pending";
                    imgStatus.ImageUrl = @"images\statusError.bmp";
                    break;
                case "error":
                    imgStatus.AlternateText = "Error";
                    imgStatus.ImageUrl = @"images\statusError.bmp";
                    break;
                case "queued":
                    imgStatus.AlternateText = "Queued";
                    imgStatus.ImageUrl = @"images\statusQueued.bmp";
                    break;
                case "hold":
                    imgStatus.AlternateText = "Hold";
                    imgStatus.ImageUrl = @"images\statusHold.bmp";
                    break;
                default:
                    imgStatus.ImageUrl = @"images\statusWaiting.bmp";
                    break;
            }
            Label lblObjectType = (Label)e.Item.FindControl("lblObjectType");
            Label lblObjectName = (Label)e.Item.FindControl("lblObjectName");
            HyperLink hyperLink = (HyperLink)e.Item.FindControl("hlnkExecuteFrom");
            // Operations get a disabled link; for jobs and steps the type and name go into the
            // query string, for example type Job and name Nightly give
            // "WFrmExecuteFrom.aspx?objectType=Job&objectName=Nightly".
            if (lblObjectType.Text.ToLower() == "operation")
            {
                hyperLink.Enabled = false;
            }
            else
            {
                hyperLink.NavigateUrl = @"WFrmExecuteFrom.aspx?objectType=" + lblObjectType.Text + "&objectName=" + lblObjectName.Text;
                hyperLink.ToolTip = "Execute " + lblObjectType.Text + " " + lblObjectName.Text;
            }
        }

        private void dgStatus_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {
            // Get the DataView object from the cache.
            DataView dv = (DataView) SessionManager.Get(Session, "dataObject");

            // Set the sort column and sort order.
            dgStatus.DataSource = dv;

            // Sorts the view from session by the clicked column, rebinds, and saves the sorted
            // view so later sorts and page changes keep this order.
            SortGridData(dv, e.SortExpression.ToString());
            dgStatus.DataBind();
            SessionManager.SortSet(Session, dv, "dataObject");
        }

        /// <summary>
        /// Paging is delegated to BasePage.PageChanged with this grid and the event arguments.
        /// </summary>
        private void dgStatus_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Set the new page index for the server side pager.
            PageChanged(dgStatus, source, e);
        }
    }
}
