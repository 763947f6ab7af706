/*
 * Lists scheduled operations in a sortable, paged grid, using a remote IOperations facade on the
 * session's computer at EsPort. It follows the same load, session-view, sort and paging flow as
 * the jobs page. Execute, Enable and Disable also stamp ModUser with the current thread
 * principal's name. Dates equal to ScheduleData.LowDate are shown blank. Loading the list uses
 * AppName, while the actions use ApplicationName, which falls back to "Default".
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Threading;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.WebAdmin
{
    public class WFrmOperations : BasePage
	{
        private SortedList sortedList;
        /// <summary>
        /// Re-fetched in every handler, because a new page instance is created per request.
        /// </summary>
        private IOperations operation = null;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lblOperation;
		protected System.Web.UI.WebControls.Label lblStep;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgOperations;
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
				GetOperations();
                
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			dgOperations.PageIndexChanged  += new DataGridPageChangedEventHandler(this.dgOperations_PageIndexChanged);
			dgOperations.SortCommand += new DataGridSortCommandEventHandler(this.dgOperations_SortCommand);  
			dgOperations.ItemDataBound  += new DataGridItemEventHandler(this.dgOperations_ItemDataBound);


		}
        #endregion

        #region Private Routines

        /// <summary>
        /// Clears the old session view, fetches the list and binds it. A null list leaves the grid
        /// and the message as they were.
        /// </summary>
        private  void GetOperations()
        {
            Session[SessionManager.DataObject] = null;
            operation = (IOperations) RemoteRequest.Instance().GetFacadeObject((FacadeUrl.Operations).ToString(),Computer,EsPort);
            // AppName returns the raw session value, so a missing application name is passed as
            // null, not "Default".
            sortedList = operation.Items(AppName);

            if (sortedList == null) return;
            dgOperations.DataSource = SortedListToDataView(sortedList);
            SessionManager.Set(Session,(DataView)dgOperations.DataSource, "dataObject");
            dgOperations.DataBind();
            b.Message.Text = sortedList.Count.ToString() + " records in list.";

        }

        /// <summary>
        /// Builds a DataTable whose column names are the fields the grid's bound controls read.
        /// Rows follow the SortedList's key order.
        /// </summary>
        private DataView SortedListToDataView(SortedList sl)
        {
            System.Data.DataTable dt = new System.Data.DataTable("Operation");
            DataColumnCollection cols;
            DataRow row;

            cols = dt.Columns;
            //Note, the order in which we add the columns effects
            //how things appear on the form
            cols.Add("Name",typeof(string));
            cols.Add("Description",typeof(string));
            cols.Add("Enabled",typeof(bool));
			cols.Add("NextRunDate", typeof(DateTime));


            foreach (OperationData o in sl.Values)
            {
                row = dt.NewRow();
                row["Name"] = o.Name;
                row["Description"] = o.Description;
                row["Enabled"] = o.Enabled;
				row["NextRunDate"] = o.NextRunDate;
                dt.Rows.Add(row);
            }
            return dt.DefaultView;

        }

        #endregion
        #region Datagrid Event Handlers

        /// <summary>
        /// Sorts the session view in place, rebinds it, and saves it back so later paging uses the
        /// same order.
        /// </summary>
        private void dgOperations_SortCommand(object source, DataGridSortCommandEventArgs e)
        {
            DataView operations = SessionManager.Get(Session, "dataObject");
            dgOperations.DataSource = operations;
            SortGridData(operations, e.SortExpression.ToString());
            dgOperations.DataBind();
            SessionManager.SortSet(Session, operations, 
                                   "dataObject");
        }

        /// <summary>
        /// Turns the bool text into Yes or No. It also blanks the next run date when it parses to
        /// ScheduleData.LowDate, which marks an operation with no scheduled run.
        /// </summary>
        private void dgOperations_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            Label enabledLabel = (Label)e.Item.FindControl("lblEnabled");
            if (enabledLabel != null)
            {
                if (enabledLabel.Text.ToUpper() == "TRUE")
                    enabledLabel.Text = "Yes";
                else
                    enabledLabel.Text = "No";

            }
            Label nextRunDateLabel = (Label)e.Item.FindControl("lblNextRunDate");
            if (nextRunDateLabel != null)
            {
                if (nextRunDateLabel.Text.Length > 0)
                {
                    // Convert.ToDateTime parses the label text with the current culture before
                    // comparing it to LowDate.
                    if (System.Convert.ToDateTime(nextRunDateLabel.Text).CompareTo(ScheduleData.LowDate) == 0)
                        nextRunDateLabel.Text = "";
                }
            }


        }
        /// <summary>
        /// The name comes from the lblName label in each row. One OperationData is reused, and its
        /// AppName, Name and ModUser are set before each Execute call for a checked row.
        /// </summary>
        protected void btnExecute_Click(object sender, System.EventArgs e)
        {
			operation = (IOperations) RemoteRequest.Instance().GetFacadeObject((FacadeUrl.Operations).ToString(),Computer,EsPort);
            Label lblOperationName = null;
            CheckBox chkOperationSelect = null;
            OperationData oData = new OperationData();
            foreach (DataGridItem item in dgOperations.Items)
            {
                lblOperationName = (Label)item.FindControl("lblName");
                chkOperationSelect = (CheckBox)item.FindControl("chkSelect");
                if (chkOperationSelect.Checked)
                {
					oData.AppName = ApplicationName;
                    oData.Name = lblOperationName.Text;
					oData.ModUser = System.Threading.Thread.CurrentPrincipal.Identity.Name;
					operation.Execute(oData);
                    b.Message.Text = "The Execute request for the selected items has been sent to the Executive Server.";
                                       
                }


            }
        }

        /// <summary>
        /// Loads each checked operation with Item so its other fields are kept, sets ModUser and
        /// Enabled, and updates it. GetOperations then reloads the grid and replaces the session
        /// view, which resets any sort.
        /// </summary>
        private void EnableDisable(EventArgs e, bool enable)
        {
			operation = (IOperations)RemoteRequest.Instance().GetFacadeObject((FacadeUrl.Operations).ToString(), Computer, EsPort);
            Label lblOperationName = null;
            CheckBox chkOperationSelect = null;
            OperationData oData = null;
            foreach (DataGridItem item in dgOperations.Items)
            {
                lblOperationName = (Label)item.FindControl("lblName");
                chkOperationSelect = (CheckBox)item.FindControl("chkSelect");
                if (chkOperationSelect.Checked)
                {
                    oData = (OperationData) operation.Item(ApplicationName,lblOperationName.Text);
                    oData.ModUser = System.Threading.Thread.CurrentPrincipal.Identity.Name;
                    oData.Enabled = enable;

                    operation.Update(oData);
                       
                }

            }
            GetOperations();

        }

        protected void btnEnable_Click(object sender, System.EventArgs e)
        {
            EnableDisable( e, true);

        }

        protected void btnDisable_Click(object sender, System.EventArgs e)
        {
            EnableDisable(e,false);

        }


        /// <summary>
        /// Pages by rebinding the grid from the session view through the base helper.
        /// </summary>
        private void dgOperations_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            PageChanged(dgOperations, source, e);

        }

        #endregion

    }
}
