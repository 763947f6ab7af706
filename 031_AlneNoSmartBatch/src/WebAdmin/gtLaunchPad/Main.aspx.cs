/*
 * Gives one grid of all operations, steps and jobs for the application. Choosing a row starts the
 * submit wizard. GetObjects fetches three lists through remote facades and merges them into one
 * SortedList, then converts that list to a six-column DataView. The view is bound and stored in
 * session under "dataObject", and the sort handler re-sorts the stored view. Selecting a row puts
 * its name and type in session and redirects to the first wizard page.
 */
using System;
using AlneNo.SmartBatch;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.WebAdmin;


namespace AlneNo.SmartBatch.WebAdmin.gtLaunchPad
{
	/// <summary>
	/// Summary description for Main.
	/// </summary>
	public class Main : BasePage
	{
		protected System.Web.UI.WebControls.DataGrid dgObjects;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loads the objects only on the first request; postbacks rely on the grid's view
			// state.
			if(!this.Page.IsPostBack)
				GetObjects();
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
			this.dgObjects.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgObjects_ItemDataBound);
			this.dgObjects.SelectedIndexChanged += new System.EventHandler(this.dgObjects_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// The facades are held as IFacade, so only the shared Items call is used on them here.
		/// </summary>
		private IFacade operation = null;
		private IFacade step = null;
		private IFacade job = null;

		private System.Collections.SortedList slOperations = null;
		private System.Collections.SortedList slSteps = null;
		private System.Collections.SortedList slJobs = null;
		private System.Collections.SortedList slAll = null;    

		private System.Data.DataTable table = null;
   
		private void GetObjects() 
		{

			Session[SessionManager.DataObject] = null;

			// get all the operations, steps and jobs
			operation = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), Computer, EsPort);
			step = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
			job = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), Computer, EsPort);

			slOperations = operation.Items(ApplicationName);
			slSteps = step.Items(ApplicationName);
			slJobs = job.Items(ApplicationName);
			
			// If all three lists are null, the grid is not bound.
			if(slOperations  == null && slSteps == null && slJobs == null)
				return;

			// The operations list is used directly as the merged list, so steps and jobs are added
			// into that same SortedList object.
			if(slOperations != null)
				slAll = slOperations;
			else
				slAll = new System.Collections.SortedList();

			if(slSteps != null) 
			{
				// Steps are added under the key "Step" plus their name, so a step named "Load" is
				// keyed "StepLoad". If the merged list already holds that key, SortedList.Add
				// throws.
				foreach(object obj in slSteps) 
				{
					System.Collections.DictionaryEntry   de = (System.Collections.DictionaryEntry) obj;

					StepData   st = (StepData)de.Value;
					// need to prepend the Key so that all objects are available.
					slAll.Add("Step" + st.Name, st);
                 
				}

			}
			if(slJobs != null) 
			{
				// Jobs are keyed the same way with the prefix "Job".
				foreach(object obj in slJobs) 
				{
					System.Collections.DictionaryEntry   de = (System.Collections.DictionaryEntry) obj;

					JobData   jb = (JobData)de.Value;
					// need to prepend the Key so the all objects are available.
					slAll.Add("Job" + jb.Name, jb);
                 
				}

			}

			// Rows appear in the merged list's key order; the stored view is the one the sort
			// handler later reorders.
			dgObjects.DataSource = SortedListToDataView(slAll);
			SessionManager.Set(Session, (System.Data.DataView) dgObjects.DataSource, "dataObject");

			dgObjects.DataBind();
		}

		/// <summary>
		/// Returns the table field when it is set, and otherwise a new empty "Objects" table.
		/// </summary>
		private System.Data.DataTable GetDataTable()
		{
			if(table == null)
				return new System.Data.DataTable("Objects");
			else
				return table;
		}

		
		/// <summary>
		/// Adds the six columns to the table from GetDataTable and adds one row for each
		/// OperationData, JobData or StepData value. A value of any other type adds no row.
		/// </summary>
		private System.Data.DataView SortedListToDataView(System.Collections.SortedList sl)
		{
			System.Data.DataTable   dt = GetDataTable();
			
			
			System.Data.DataColumnCollection   dcc = dt.Columns;
			
			dcc.Add( "Name", typeof(String));
         dcc.Add( "Description", typeof(String));
         dcc.Add( "Enabled", typeof(Boolean));
         dcc.Add( "NextRunDate", typeof(DateTime));
         dcc.Add( "Type", typeof(String));
         dcc.Add( "Parameters", typeof(Boolean));

			System.Data.DataRow   dr               = null;
			OperationData                     o   = null;
			StepData                          s   = null;
      	JobData                           j   = null;
			
			foreach(object oData in sl.Values) 
			{
				if(oData is OperationData )
				{
					o                     = (OperationData)oData;
					dr                    = dt.NewRow();
					dr["Name"]            = o.Name;
					dr["Description"]     = o.Description;
					dr["Enabled"]         = o.Enabled;
					dr["NextRunDate"]     = o.NextRunDate;
					dr["Type"]            = "Operation";
					// Parameters is set to false for every type of object.
					dr["Parameters"]      = false;

					dt.Rows.Add(dr);
				}					
				
				if(oData is JobData )
				{
					j                     = (JobData)oData;
					dr                    = dt.NewRow();
					dr["Name"]            = j.Name;
					dr["Description"]     = j.Description;
					dr["Enabled"]         = j.Enabled;
					dr["NextRunDate"]     = j.NextRunDate;
					dr["Type"]            = "Job";
					dr["Parameters"]      = false;
					dt.Rows.Add(dr);
				}	

            if(oData is StepData )
				{
					s                     = (StepData)oData;
					dr                    = dt.NewRow();
					dr["Name"]            = s.Name;
					dr["Description"]     = s.Description;
					dr["Enabled"]         = s.Enabled;
					dr["NextRunDate"]     = s.NextRunDate;
					dr["Type"]            = "Step";
					dr["Parameters"]      = false;
					dt.Rows.Add(dr);
				}	
				
				
			}
         return dt.DefaultView;

		}

		protected void dgOperations_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e) 
		{
			System.Data.DataView dv = SessionManager.Get(Session, "dataObject");

			// Saves the stored view back to session and then sorts and binds it by the clicked
			// column's expression.
			SessionManager.SortSet(Session, dv, "dataObject"); 

			dv.Sort = e.SortExpression;
			dgObjects.DataSource = dv;
			
			dgObjects.DataBind();
		}

		private void dgObjects_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			System.Web.UI.WebControls.Label  lblEnabled = (System.Web.UI.WebControls.Label) e.Item.FindControl("lblEnabled");     
           
			// Only data rows have lblEnabled; "True" in any case shows as "Yes", and any other
			// text shows as "No".
			if(lblEnabled != null)
				if(lblEnabled.Text.ToUpper() == (true.ToString().ToUpper()))
					lblEnabled.Text                      = "Yes";
                else
					lblEnabled.Text     = "No";

		}
      
		private void dgObjects_SelectedIndexChanged(object sender, System.EventArgs e) 
		{
			
			System.Web.UI.WebControls.DataGridItem                      dgItem   = dgObjects.SelectedItem;
			System.Web.UI.WebControls.Label                             lblName  =  (System.Web.UI.WebControls.Label) dgItem.FindControl("lblName");     
         System.Web.UI.WebControls.Label                             lblType  =  (System.Web.UI.WebControls.Label) dgItem.FindControl("lblType"); 
			
         // The wizard needs both the name and the type of the object, so a row lacking either
         // label stops here with a prompt.
         if (lblName == null || lblType == null) 
			{	
				b.Message.Text = "Please select an item in the list.";
				return;
			}

         Session[SessionManager.ObjectName]        = lblName.Text;
         Session[SessionManager.ObjectType]        = lblType.Text;
         // SubmitPage starts at 1 to match opening the wizard's first page below.
         Session[SessionManager.SubmitPage]        = 1;

         // The redirect ends the current response, so the session values must be set before it.
         Response.Redirect((string)AppCommandManager.GetSubmitWizardPages()[0]);
			
		}

	}
}
