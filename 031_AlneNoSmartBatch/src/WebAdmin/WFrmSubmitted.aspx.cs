/*
 * Shows the jobs, steps and operations scheduled for the current session user in one grid. On the
 * first load it gets three remote facades, asks each one for the user's scheduled items, and
 * merges the three lists into a single DataView. That view is bound and stored in session under
 * "dataObject", and the sort handler re-sorts the stored copy.
 */
using System;
using AlneNo.SmartBatch;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;


namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Summary description for WFrmSubmitted.
	/// </summary>
	public class WFrmSubmitted : BasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected TopNav topNav;

		IJobs jobs = null;
		ISteps steps = null;
		IOperations operations = null;

		/// <summary>
		/// These initial empty lists are replaced by the lists the facades return in the Get
		/// methods.
		/// </summary>
		System.Collections.SortedList slOperations = new System.Collections.SortedList();
		System.Collections.SortedList slSteps = new System.Collections.SortedList();
		System.Collections.SortedList slJobs = new System.Collections.SortedList();
		protected System.Web.UI.WebControls.DataGrid dgSubmitted;

		
		protected void Page_Load(object sender, System.EventArgs e)
		{
		   if(!CheckSession())
				return;
				
			// b is pointed at this page's own navigation control so that code using b writes to
			// topNav.
			b            = topNav;

			if(!this.Page.IsPostBack)
			{
				topNav.SetEndUserButtons(this);

				// All three lists must be loaded before SortedListToDataView runs, because it
				// counts and reads all three.
				GetOperations();
				GetSteps();
				GetJobs();
				
				dgSubmitted.DataSource  = SortedListToDataView();
				SessionManager.Set(Session, (System.Data.DataView) dgSubmitted.DataSource, "dataObject");

				dgSubmitted.DataBind();
				
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgSubmitted.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgSubmitted_PageIndexChanged);
			this.dgSubmitted.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgSubmitted_SortCommand);
			this.dgSubmitted.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgSubmitted_ItemDataBound);

		}
		#endregion
  
		/// <summary>
		/// Each Get method resets the shared session data object and asks the server for items
		/// scheduled by the user held in session.
		/// </summary>
		private void GetOperations() 
		{

			Session[SessionManager.DataObject]   = null;
			operations = (IOperations)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), Computer, EsPort);

			// Clear empties the list held so far, and the field is then set to the list the server
			// returns.
			slOperations.Clear();
			slOperations = operations.ScheduledOperationsByUser(ApplicationName, SessionManager.GetSessionValue( this, SessionManager.User) );
			
		}

		private void GetSteps() 
		{
			Session[SessionManager.DataObject]   = null;
			
			steps = (ISteps)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);

			slSteps.Clear();
			slSteps = steps.ScheduledStepsByUser(ApplicationName, SessionManager.GetSessionValue( this, SessionManager.User) );
			
			
		}

		private void GetJobs() 
		{
			Session[SessionManager.DataObject]   = null;
			
			jobs = (IJobs)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), Computer, EsPort);
			
			slJobs.Clear();
			slJobs = jobs.ScheduledJobsByUser(ApplicationName, SessionManager.GetSessionValue( this, SessionManager.User));
			

		}

		private System.Data.DataView SortedListToDataView()
		{

			System.Data.DataTable   dt = new System.Data.DataTable("Submitted");

			System.Data.DataColumnCollection   dcc = dt.Columns;

			dcc.Add("ObjectType",         typeof(String));
			dcc.Add("ObjectName",         typeof(String));
			dcc.Add("Description",        typeof(String));
			dcc.Add("NextRunDate",        typeof(DateTime));
			
			int   count = 0;

			// count is the total row count; for example, 2 jobs, 0 steps and 3 operations give 5
			// and the message "5 records in list."
			count = slJobs.Count + slSteps.Count + slOperations.Count;

			System.Data.DataRow   dr   = null;

			foreach(JobData j in slJobs.Values) 
			{
				dr              = dt.NewRow();

				dr["ObjectType"]      = "Job";
				dr["ObjectName"]      = j.Name;
				dr["Description"]     = j.Description;  
				// The date comes from NextRunDate and the time from ScheduleStartTime, with
				// seconds set to 0. For example, a ScheduleStartTime of 14:35:50 gives 14:35:00 on
				// the NextRunDate day.
				dr["NextRunDate"]     = new DateTime(j.NextRunDate.Year, j.NextRunDate.Month, j.NextRunDate.Day, j.ScheduleStartTime.Hour, j.ScheduleStartTime.Minute, 0);
				dt.Rows.Add(dr);
			}

			foreach(StepData s in slSteps.Values) 
			{
				dr              = dt.NewRow();

				dr["ObjectType"]      = "Step";
				dr["ObjectName"]      = s.Name;
				dr["Description"]     = s.Description;
				dr["NextRunDate"]     = new DateTime(s.NextRunDate.Year, s.NextRunDate.Month, s.NextRunDate.Day, s.ScheduleStartTime.Hour, s.ScheduleStartTime.Minute, 0);
				dt.Rows.Add(dr);
			}
			
			// Rows are added as all jobs, then all steps, then all operations, each group in its
			// list's key order.
			foreach(OperationData o in slOperations.Values) 
			{
				dr              = dt.NewRow();

				dr["ObjectType"]      = "Operation";
				dr["ObjectName"]      = o.Name;
				dr["Description"]     = o.Description;
				dr["NextRunDate"]     = new DateTime(o.NextRunDate.Year, o.NextRunDate.Month, o.NextRunDate.Day, o.ScheduleStartTime.Hour, o.ScheduleStartTime.Minute, 0);
				dt.Rows.Add(dr);
			}	

			// With no items, the message sends the user to the history page instead of showing a
			// zero count.
			if(count == 0)
				topNav.Message.Text = "Check the History for items processed previously.  No submitted items were found.";
			else
				topNav.Message.Text = count.ToString() + " records in list.";

			return dt.DefaultView;
		}

		private void dgSubmitted_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
		}

		/// <summary>
		/// Sorts the view stored at first load, binds it and saves it back so paging keeps the
		/// chosen order.
		/// </summary>
		private void dgSubmitted_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
		{
			System.Data.DataView dv = SessionManager.Get(Session, "dataObject");

			dgSubmitted.DataSource = dv;

			SortGridData(dv, e.SortExpression.ToString());
			dgSubmitted.DataBind();

			SessionManager.SortSet(Session, dv, "dataObject");
		}

		private void dgSubmitted_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e) 
		{
			PageChanged(dgSubmitted, source, e);
		}
   }
}
