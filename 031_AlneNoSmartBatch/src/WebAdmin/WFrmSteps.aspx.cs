/*
 * Lists the steps of the current application in a grid and lets the user run, enable or disable
 * the ticked ones. Each action first gets a steps facade from the remote server through
 * RemoteRequest. GetSteps turns the returned SortedList into a DataView and stores it in session
 * under "dataObject". The sort handler re-sorts that stored view instead of calling the server
 * again. Enable and disable write each ticked step back to the server and then call GetSteps again
 * so the grid shows the new state.
 */
using System;
using AlneNo.SmartBatch;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;


namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Summary description for WFrmSteps.
	/// </summary>
	public class WFrmSteps : BasePage
	{
		/// <summary>
		/// Both fields are set again on every request that needs them, so no value carries over
		/// between postbacks.
		/// </summary>
		ISteps step = null;
		System.Collections.SortedList sortedList = null;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgSteps;
		protected System.Web.UI.WebControls.Button btnExecute;
		protected System.Web.UI.WebControls.Button btnEnable;
		protected System.Web.UI.WebControls.Button btnDisable;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!CheckSession())
				return;

			// The grid is filled only on the first load; on a postback its rows come back from
			// view state, which the button handlers read.
			if(!IsPostBack)
			{
				b.SetEndUserButtons(this);
				Session[SessionManager.StepOperationBack] = "";
				GetSteps();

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
			this.dgSteps.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgSteps_PageIndexChanged);
			this.dgSteps.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgSteps_SortCommand);
			this.dgSteps.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgSteps_ItemDataBound);

		}
		#endregion

		/// <summary>
		/// Clears the shared session data object, fetches the steps for AppName and binds them; the
		/// view it stores is the one every later sort works on.
		/// </summary>
		private void GetSteps() 
		{
			Session[SessionManager.DataObject]   = null;
			step = (ISteps)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
			sortedList = step.Items(AppName);
			
			
			// When the server returns no list, the grid stays unbound and the record-count message
			// is not set.
			if(sortedList == null)
				return;

			dgSteps.DataSource                   = SortedListToDataView(sortedList);
			// Keeps the bound view in session so sorting can reorder it without another remote
			// call.
			SessionManager.Set(Session, (System.Data.DataView) dgSteps.DataSource, "dataObject");
			dgSteps.DataBind();
			b.Message.Text                       = sortedList.Count.ToString() + " records in list.";
		}

		
		private System.Data.DataView SortedListToDataView(System.Collections.SortedList sl)
		{
			System.Data.DataTable   dt = new System.Data.DataTable("Step");

         
			System.Data.DataColumnCollection   dcc = dt.Columns;

			dcc.Add("Name",         typeof(String));
			dcc.Add("Description",  typeof(String));
			dcc.Add("Enabled",      typeof(Boolean));
			dcc.Add("NextRunDate",  typeof(DateTime));
			
						
			System.Data.DataRow   dr   = null;


			// Rows follow the SortedList's key order, and each value is cast to StepData, so a
			// value of another type makes the loop throw InvalidCastException.
			foreach(StepData o in sl.Values) 
			{
					
					dr                = dt.NewRow();

					dr["Name"]        = o.Name;
					dr["Description"] = o.Description;
					dr["Enabled"]     = o.Enabled;
					dr["NextRunDate"] = o.NextRunDate;

					dt.Rows.Add(dr);

            }
         return dt.DefaultView;
			
		}

		/// <summary>
		/// Reads the view stored by GetSteps, applies the clicked column's sort expression, binds,
		/// then saves the sorted view back so the next sort or page change starts from this order.
		/// </summary>
		private void dgSteps_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e) 
		{
			System.Data.DataView dv = SessionManager.Get(Session, "dataObject");

			dgSteps.DataSource      = dv;

			SortGridData(dv, e.SortExpression.ToString());
			dgSteps.DataBind();

			// back up the current sort order
			SessionManager.SortSet(Session, dv, "dataObject");
		}

		private void dgSteps_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Header and footer items have no lblEnabled, so the null check limits the change to
			// data rows; text equal to "True" in any case becomes "Yes", and any other text,
			// including empty, becomes "No".
			System.Web.UI.WebControls.Label  lblEnabled = (System.Web.UI.WebControls.Label) e.Item.FindControl("lblEnabled");       
			
			// ensure this is a gird item not a header, or footer
			if(lblEnabled != null)
				if(lblEnabled.Text.ToUpper() == (true.ToString().ToUpper()))
					lblEnabled.Text                      = "Yes";
                else
					lblEnabled.Text          = "No";


			// The link opens the operations page for the step, passing the step's displayed name
			// as stepName.
			System.Web.UI.WebControls.HyperLink   lbName     = (System.Web.UI.WebControls.HyperLink) e.Item.FindControl("lnkName");

			// ensure this is a gird item and not a header, or footer
			if(lbName != null)	
				lbName.NavigateUrl           = "WFrmStepOperations.aspx?stepName=" + lbName.Text;   

        }

		/// <summary>
		/// Sends one Execute request for each ticked row, reusing a single StepData whose AppName
		/// and Name are overwritten each time.
		/// </summary>
		protected void btnExecute_Click(object sender, System.EventArgs e)
		{
			step                                                 = (ISteps) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
			System.Web.UI.WebControls.HyperLink               lb = null;
			System.Web.UI.WebControls.CheckBox                chk = null;
			
			StepData stepData                                    = new StepData();

			foreach(System.Web.UI.WebControls.DataGridItem dgItem in dgSteps.Items)
			{

				lb                                                 = (System.Web.UI.WebControls.HyperLink)dgItem.FindControl("lnkName");      
				
				chk                                                = (System.Web.UI.WebControls.CheckBox)dgItem.FindControl("chkSelect");      

				// If no row is ticked, nothing is sent and the message is left as it was.
				if(chk.Checked)
				{
					stepData.AppName                                 = ApplicationName;
					stepData.Name                                    = lb.Text;
					step.Execute(stepData, null);
					b.Message.Text = "The Execute request for the selected items has been sent to the Executive Server.";
				}
			}
			
		}

		/// <summary>
		/// Shared body of the Enable and Disable buttons; enable is the value written to each
		/// ticked step's Enabled flag.
		/// </summary>
		private void EnableDisable(EventArgs e, bool enable)
		{
			step                                                 = (ISteps) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
			System.Web.UI.WebControls.HyperLink               lb = null;
			System.Web.UI.WebControls.CheckBox                chk = null;
			
			StepData stepData                                    = null;

			foreach(System.Web.UI.WebControls.DataGridItem dgItem in dgSteps.Items)
			{

				lb                                                 = (System.Web.UI.WebControls.HyperLink)dgItem.FindControl("lnkName");      
				
				chk                                                = (System.Web.UI.WebControls.CheckBox)dgItem.FindControl("chkSelect");      
				
				
				if(chk.Checked)
				{
					// Loads the step's full current data from the server so that only Enabled
					// changes when the record is sent back with Update.
					stepData                                        = (StepData) step.Item(ApplicationName, lb.Text);
					stepData.Enabled                                = enable;
                    step.Update(stepData);
				}
			}

            // Reloads from the server so the grid and the stored sort view reflect the updated
            // flags.
            GetSteps();
		}
		
		protected void btnEnable_Click(object sender, System.EventArgs e)
		{

			EnableDisable(e,  true);
		}

		protected void btnDisable_Click(object sender, System.EventArgs e)
		{
			EnableDisable(e,  false);
		}



		private void dgSteps_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e) 
		{
			PageChanged(dgSteps, source,e);
		}
	}
}
