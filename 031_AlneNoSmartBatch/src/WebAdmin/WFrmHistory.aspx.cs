/*
 * An ASP.NET page that lists batch history entries from a remote history facade and shows them in
 * a paged, sortable grid. On refresh, GetHistory gets a facade proxy. GetList reads the radio
 * buttons to pick a list type (job, step or operation) and a date criterion, then calls the
 * matching Items overload, narrowed to the session's domain and user for end users.
 * SortedListToDataView turns the result into a DataView, keeping only entries whose name matches
 * the filter text. That view is cached in session, so paging and sorting rebind without another
 * remote call. ItemDataBound turns numeric event codes into text and row colours, while delete and
 * view-log act on the rows whose checkbox is ticked.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.WebAdmin 
{
	public class WFrmHistory : AlneNo.SmartBatch.WebAdmin.BasePage 
	{
		/// <summary>
		/// Comma-separated event codes passed unchanged as an argument to every history.Items call
		/// in GetList.
		/// </summary>
		internal static string HistoryLogEvents = "1,2,6,12,10,11,20,21,22,80,81,82";

		/// <summary>
		/// Proxy to the history facade; it is null until GetHistory or btnDelete_Click assigns it,
		/// and GetList calls it, so it must be set before GetList runs.
		/// </summary>
		AlneNo.SmartBatch.Facade.IHistory history = null;
		/// <summary>
		/// Rewritten by GetList from rbListObjects on every call.
		/// </summary>
		HistoryListType listType;
	
		SortedList sortedList;
		/// <summary>
		/// Running total of rows added by SortedListToDataView, reported in the message label;
		/// being an instance field, it starts at zero for each request.
		/// </summary>
		int count = 0;
		/// <summary>
		/// Indexes into dgHistory.Columns, so the column order declared in the page markup must
		/// match these values.
		/// </summary>
		private static readonly int InstanceIdColumn = 0;
		private static readonly int JobColumn = 4;
		private static readonly int StepColumn = 5;

		protected System.Web.UI.HtmlControls.HtmlForm _ctl0;
		protected System.Web.UI.WebControls.DataGrid dgHistory;
		protected System.Web.UI.WebControls.RadioButtonList rbListObjects;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtFilter;
		protected System.Web.UI.WebControls.RadioButtonList rbDateSelect;
		protected System.Web.UI.WebControls.TextBox txtStartWith;
		protected System.Web.UI.WebControls.Button btnRefresh;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnViewLog;

		/// <summary>
		/// Display text for the event codes decoded by EventCodeAndFormat.
		/// </summary>
		public struct HistoryEventText
		{
			public const string Started = "Started";
			public const string Completed = "Completed";
			public const string Error = "Error";
			public const string Retry = "Retry";
			public const string OperatorAction = "Operator";
			public const string DependencyIgnored = "Dependency Ignored";
			public const string DepedencyTimeout = "Dependency Timeout";
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// When CheckSession fails, nothing below runs, not even the base page load or the
			// script registration.
			if (!CheckSession()) return; 

			base.Page_Load(sender, e);

			// Registers, under the key "DeletePrompt", the script built by
			// ClientScripts.PromptUserOnSubmit for the delete button, which asks for confirmation
			// before the delete is submitted.
			ClientScript.RegisterClientScriptBlock(this.GetType(),"DeletePrompt", 
				ClientScripts.PromptUserOnSubmit(this.btnDelete.ID.ToString(), "Are you sure you want to delete the selected rows?"));

			// Button visibility is set only on the first request; later postbacks keep it through
			// view state.
			if (!this.Page.IsPostBack) 
			{
				this.SetEndUserButtons(this);
				if (SessionManager.GetSessionBooleanValue(this, SessionManager.EndUserAccess))
				{
					//
					// Remove buttons that an end user does not need.
					//
					this.btnDelete.Visible = false;
					this.btnViewLog.Visible = false;
				}
			}
		}

		/// <summary>
		/// Returns true only when the session grants end-user access without web-admin access; a
		/// session holding both flags gets false, so such a user sees unfiltered lists.
		/// </summary>
		private bool EndUserAccess()
		{
			bool returnValue = false;
			if (SessionManager.GetSessionBooleanValue(this, SessionManager.EndUserAccess))
			{
				//
				// Check that the user is not a webAdminAccess user
				//
				if (SessionManager.GetSessionBooleanValue(this, SessionManager.WebAdminAccess))
				{
					// Bad user configuration
					returnValue = false;
				}
				else returnValue = true;
			}
			else returnValue = false;
			return returnValue;
		}

		//
		// Description
		//  
		//   Produce a list of sorted history data.
		//
		private SortedList GetList()
		{
			HistoryDateSpecifier listSelector = HistoryDateSpecifier.None ;

			//
			// Determine the date criteria
			//
			listSelector = HistoryDateSpecifier.None ;
			// With item 0 selected the selector stays None, meaning no date criterion; item 1
			// means StartsWith and item 2 means Exact.
			if (rbDateSelect.Items[1].Selected) listSelector = HistoryDateSpecifier.StartsWith ;
			if (rbDateSelect.Items[2].Selected) listSelector = HistoryDateSpecifier.Exact ;

			// 
			// Determine the date to start listing
			//
			DateTime lastDateTime = DateTime.Now ;

			// A blank box keeps the current time as the date; text that does not convert sets the
			// message and returns null, which GetHistory takes as a signal to stop without
			// binding.
			if (txtStartWith.Text.Trim().Length != 0)
			{
				try
				{
					lastDateTime = Convert.ToDateTime(this.txtStartWith.Text);
				}
				catch (Exception)
				{
					this.Message.Text = "The filter date is not valid.  Please reenter or leave blank.";
					return null;
				}
			}

			// Job and Step columns are hidden first, then each branch shows what it needs: Job
			// lists show neither, Step lists show Step, and Operation lists show both.
			this.dgHistory.Columns[JobColumn].Visible = false;
			this.dgHistory.Columns[StepColumn].Visible = false;

			//
			// Determine the list type to retrieve
			//
			if (rbListObjects.Items[1].Selected) listType = HistoryListType.Step ; 
			else if (rbListObjects.Items[2].Selected) listType = HistoryListType.Operation ; 
			else listType = HistoryListType.Job ; 

			if (listType == HistoryListType.Invalid) listType = HistoryListType.Job ;

			// Without a date criterion, the overload taking the list type is used; with one, the
			// overload taking the selector and lastDateTime is used instead. End users add domain
			// and user arguments in both cases. The name string differs by type: Job lists pass
			// "Operation", Step lists pass "Step" and Operation lists pass "Job".
			if (HistoryDateSpecifier.None == listSelector)
			{
				if (listType.CompareTo(HistoryListType.Job) == 0)
				{
					if (this.EndUserAccess())
						return history.Items(ApplicationName, listType , "Operation", "", HistoryLogEvents, 
							SessionManager.GetSessionValue(this, SessionManager.Domain),
							SessionManager.GetSessionValue(this, SessionManager.User) );
					else return history.Items(ApplicationName, listType , "Operation", "", HistoryLogEvents );
				}

				if (listType.CompareTo(HistoryListType.Step) == 0)
				{
					this.dgHistory.Columns[StepColumn].Visible = true;
					if (this.EndUserAccess())
						return history.Items (ApplicationName, listType , "Step", "", HistoryLogEvents,
							SessionManager.GetSessionValue(this, SessionManager.Domain),
							SessionManager.GetSessionValue(this, SessionManager.User) );
					else return history.Items (ApplicationName, listType , "Step", "", HistoryLogEvents );
				}
		
				if (listType.CompareTo(HistoryListType.Operation) == 0)
				{
					this.dgHistory.Columns[JobColumn].Visible = true;
					this.dgHistory.Columns[StepColumn].Visible = true;
					if (this.EndUserAccess())
						return history.Items(ApplicationName, listType, "Job", "", HistoryLogEvents,
							SessionManager.GetSessionValue(this, SessionManager.Domain),
							SessionManager.GetSessionValue(this, SessionManager.User) );
					else return history.Items (ApplicationName, listType, "Job", "", HistoryLogEvents );
				}
			}
			else
			{	
				if (listType.CompareTo(HistoryListType.Job) == 0)
				{
					if (this.EndUserAccess())
						return history.Items (ApplicationName, "Operation", "", listSelector, lastDateTime, HistoryLogEvents,
							SessionManager.GetSessionValue(this, SessionManager.Domain),
							SessionManager.GetSessionValue(this, SessionManager.User) );
					else return history.Items (ApplicationName, "Operation", "", listSelector, lastDateTime, HistoryLogEvents );
				}

				if (listType.CompareTo(HistoryListType.Step) == 0)
				{
					this.dgHistory.Columns[StepColumn].Visible = true;
					if (this.EndUserAccess())
						return history.Items (ApplicationName, "Step", "", listSelector, lastDateTime, HistoryLogEvents,
							SessionManager.GetSessionValue(this, SessionManager.Domain),
							SessionManager.GetSessionValue(this, SessionManager.User) );
					else return history.Items (ApplicationName, "Step", "", listSelector, lastDateTime, HistoryLogEvents );
				}
		
				if (listType.CompareTo(HistoryListType.Operation) == 0)
				{
					this.dgHistory.Columns[JobColumn].Visible = true;
					this.dgHistory.Columns[StepColumn].Visible = true;
					if (this.EndUserAccess())
						return history.Items(ApplicationName, "Job", "", listSelector, lastDateTime, HistoryLogEvents,
							SessionManager.GetSessionValue(this, SessionManager.Domain),
							SessionManager.GetSessionValue(this, SessionManager.User) );
					else return history.Items(ApplicationName, "Job", "", listSelector, lastDateTime, HistoryLogEvents );
				}
			}

			// Reached only if listType matched none of the three branches; the caller then binds
			// nothing.
			return null;
		}

		//
		// Description
		//  
		//  Load the history data and bind it to the data grid.
		//
		private void GetHistory()
		{
			// Clearing the cache first means that a rejected date leaves no stale view, and
			// LoadDataSource will then fetch again instead of reusing the cache.
			Session[SessionManager.DataObject] = null;

			// A fresh proxy is obtained on every load, addressed by Computer and EsPort.
			history	= (IHistory) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.History.ToString(), Computer, EsPort);

			sortedList	= GetList();

			if (sortedList == null) return; // Signal bad user input in Date
		
			this.dgHistory.DataSource        = SortedListToDataView(sortedList);

			// This cache will support sorting operations without hitting middle tier again.
			SessionManager.Set(Session, (DataView) dgHistory.DataSource, SessionManager.DataObject);

			this.dgHistory.DataBind();
		}
		
		//
		// Decode text columns
		//  
		private string EventCodeAndFormat(int eventCode, DataGridItemEventArgs e)
		{

			// Each case sets the whole row's text colour as well as returning the label; for
			// example, an Error code gives a red row reading "Error", and any code not listed
			// gives a gray row reading "Unknown".
			switch (eventCode)
			{
				case (int) HistoryEvents.StartedOperation  :
					e.Item.ForeColor = Color.Green ; 
					return HistoryEventText.Started;
				case (int) HistoryEvents.StartedJob  :
					e.Item.ForeColor = Color.Green ; 
					return HistoryEventText.Started;
				case (int) HistoryEvents.CompletedOperation  :
					e.Item.ForeColor = Color.Green ; 
					return HistoryEventText.Completed;
				case (int) HistoryEvents.CompletedJob  :
					e.Item.ForeColor = Color.Green ; 
					return HistoryEventText.Completed;
				case (int) HistoryEvents.Error :
					e.Item.ForeColor = Color.Red ; 
					return HistoryEventText.Error;
				case (int) HistoryEvents.Retry  :
					e.Item.ForeColor = Color.Brown ; 
					return HistoryEventText.Retry;
				case (int) HistoryEvents.OperatorAction  :
					e.Item.ForeColor = Color.DarkBlue ; 
					return HistoryEventText.OperatorAction;
				case (int) HistoryEvents.StartedStep  :
					e.Item.ForeColor = Color.Green ; 
					return HistoryEventText.Started;
				case (int) HistoryEvents.CompletedStep  :
					e.Item.ForeColor = Color.Green ; 
					return HistoryEventText.Completed;
				case (int) HistoryEvents.DependencyIgnored  :
					e.Item.ForeColor = Color.DarkGoldenrod;
					return HistoryEventText.DependencyIgnored;
                case (int)HistoryEvents.DependencyTimeout:
					e.Item.ForeColor = Color.DarkGoldenrod;
					return HistoryEventText.DepedencyTimeout;
				default:
					e.Item.ForeColor = Color.Gray;
					return "Unknown";
			}
		}

		//
		// Description
		//  
		//  Does the filter regular expression match the database job, operation or
		//  step.
		//
		private bool Match(string name)
		{
			// An empty or whitespace filter matches everything. Otherwise the text is an
			// unanchored, case-insensitive regular expression, so "load" matches "Nightly_Load". A
			// pattern that fails to parse throws ArgumentException, which is caught as no match,
			// so every row is dropped and the count shows 0.
			if (this.txtFilter.Text == null || this.txtFilter.Text.Trim().Length == 0) return true;
			try { return Regex.Match(name, txtFilter.Text, RegexOptions.IgnoreCase).Success; }
			catch (ArgumentException) { return false; }
		}
		
		//
		//
		// Description
		//  
		//  convert the sortedList into output table
		//
		//
		private DataView SortedListToDataView(SortedList sl) 
		{
			DataTable dt = new DataTable("History");
			DataColumnCollection dataColumns = dt.Columns;
			dataColumns.Add("InstanceId", typeof(System.String));
			dataColumns.Add("DateTime", typeof(System.DateTime));
			dataColumns.Add("Computer", typeof(System.String));
			dataColumns.Add("Job", typeof(System.String));
			dataColumns.Add("Step", typeof(System.String));
			dataColumns.Add("Operation", typeof(System.String));
			dataColumns.Add("Event", typeof(System.String));
			dataColumns.Add("Description", typeof(System.String));
			dataColumns.Add("ApplicationLogFile", typeof(System.String));
			DataRow dr;

			// Rows follow the SortedList's key order until a sort is applied. The filter tests
			// ObjectName, the value shown in the Job column.
			foreach (HistoryData item in sl.Values) 
			{
				if (Match(item.ObjectName))
				{
					dr = dt.NewRow();

					dr["InstanceId"]		= item.InstanceId ; 
					dr["Computer"]			= item.Computer ; 
					dr["DateTime"]			= item.EntryDate ; 
					dr["Operation"]			= item.OperationName ; 
					dr["Step"]				= item.StepName ; 
					dr["Job"]				= item.ObjectName ; 
					// Stores the raw event code; dgHistory_ItemDataBound replaces it with text
					// when the grid binds.
					dr["Event"]				= item.LogEventCd ; 
					dr["Description"]		= item.LogEvent ; 
					dr["ApplicationLogFile"]= item.OutputFile ; 
		  
					dt.Rows.Add(dr);
					count++;
				}
			}
			this.Message.Text = count.ToString() + " records in list."; 
			return dt.DefaultView;
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}

		/// <summary>
		/// Runs for every grid item, including header and footer; where no lblEvent is found, the
		/// item is skipped. Text that does not parse as an integer is left as it is.
		/// </summary>
		protected void dgHistory_ItemDataBound(object sender, DataGridItemEventArgs e) 
		{	
			Label lblEvent = (Label) e.Item.FindControl("lblEvent");
			if (lblEvent != null )
			{
				int code = 0;
				bool ret = Int32.TryParse(lblEvent.Text, out code);
				if (ret) lblEvent.Text = EventCodeAndFormat(code, e);
			}
		}

		// Search for the nominiated data
		protected void btnRefresh_Click(object sender, System.EventArgs e) 
		{
			GetHistory();
		}

		//
		// Description
		// 	Delete the selected history rows.
		//	
		protected void btnDelete_Click(object sender, System.EventArgs e) 
		{
			try 
			{		
				Label label = null;
				CheckBox cb = null;

				// Here the proxy comes from Activator.GetObject with a URL built by Remote.Url,
				// rather than from RemoteRequest as in GetHistory.
				history	= (IHistory) Activator.GetObject(typeof(IHistory), AlneNo.SmartBatch.Util.Remote.Url("History", Computer, EsPort));
		
				ArrayList deleteList = new ArrayList();
		
				foreach (DataGridItem item in (dgHistory.Items)) 
				{
					label = (Label) item.FindControl("lblInstanceId");
					cb = (CheckBox) item.FindControl("chkSelect");
				
					// Collects the instance id from each checked row's label; the label stays in
					// the row even though its column is hidden.
					if (cb.Checked == true) deleteList.Add(label.Text);
				}
				if (deleteList.Count > 0) history.DeleteList(deleteList);
			}
			catch (Exception) 
			{
			}
			// Reloads from the facade whether or not the delete succeeded, so the grid shows what
			// the store now holds.
			GetHistory();
		} 

		//
		// Description
		// 	Used to hide columns from view.
		//	
		protected void dgHistory_PreRender(object sender, EventArgs e)
		{
			// Hides the instance-id column on every render; btnDelete_Click still reads its label
			// from each row.
			dgHistory.Columns[InstanceIdColumn].Visible = false;
		}

		protected void btnViewLog_Click(object sender, System.EventArgs e) 
		{
			try
			{
				Label ctl = null;
				CheckBox ckBox = null;
				string[] name;
				string box = null;
				HistoryData data = null ;

				foreach (DataGridItem item in (dgHistory.Items)) 
				{
					ckBox = (CheckBox) item.FindControl("chkSelect");
					if (ckBox.Checked == true)
					{
						ctl = (Label) item.FindControl("lblComputer");
						name = ctl.Text.Split('.');
						if (name.Length == 2) box = name[1];
						else box = name[0];
						if (box == "<none>" || box == "<local>" || box.Length == 0) box = System.Environment.MachineName;
					
						data = new HistoryData();

						data.OutputFile = ((Label) item.FindControl("lblApplication")).Text;
						string url = "WFrmFileViewer.aspx?fileName=" + data.OutputFile + "&computer=" + box;
						// Passing false lets the response continue instead of ending it, and the
						// break means only the first checked row is opened.
						Response.Redirect(url, false);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void CacheLoad()
		{	
			DataView dataSource = null;
			// Reads the view that GetHistory cached in session.
			dataSource = SessionManager.Get (Session, "dataObject");
			dgHistory.DataSource = dataSource;
			dgHistory.DataBind();
		}
		
		/// <summary>
		/// Uses the cached view when present; otherwise it fetches again, which also refills the
		/// cache.
		/// </summary>
		private void LoadDataSource()
		{
			if (Session[SessionManager.DataObject] == null) GetHistory();
			else CacheLoad();
		}	
		
		protected void dgHistory_PageIndexChanged(object source, DataGridPageChangedEventArgs e) 
		{
			// The new page index is set before rebinding, and resetting EditItemIndex to -1 leaves
			// no row in edit mode.
			dgHistory.CurrentPageIndex = e.NewPageIndex; 
			dgHistory.EditItemIndex = -1;
		
			LoadDataSource();
			dgHistory.DataBind();
		}
		
		//
		// Description
		// 	Used to sort grid tables.
		//	
		protected void dgHistory_SortCommand(object source, DataGridSortCommandEventArgs e) 
		{
			DataView dataSource = null;

			// Retrieve the table from the session object.
			dataSource = SessionManager.Get(Session, "dataObject");

			dgHistory.DataSource = dataSource;

			// Sort the data.
			SortGridData(dataSource, e.SortExpression.ToString());
			
			dgHistory.DataBind();

			// Set the sort direction and expression for the page.
			SessionManager.SortSet(Session, dataSource, "dataObject");  
		}
	}
}
