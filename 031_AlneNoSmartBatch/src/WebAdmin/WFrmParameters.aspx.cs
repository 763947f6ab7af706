/*
 * Shows the parameters of the current application in a sortable, paged grid. On the first visit
 * the page asks a remote facade for the parameters and gets back a SortedList of ParamData. It
 * copies them into a DataView, stores that view in session under "dataObject" and binds the grid.
 * Sorting later reuses the view stored in session instead of asking the facade again. Paging is
 * handed to the base page. Values flagged as hidden are masked each time a row is bound.
 */
namespace AlneNo.SmartBatch.WebAdmin
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Runtime.Remoting;
    using AlneNo.SmartBatch.Util;
    using AlneNo.SmartBatch.Facade;
    using AlneNo.SmartBatch.Data;

    public class WFrmParameters : BasePage
    {
        #region Web Form Designer generated code
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgParameters;
        /// <summary>
        /// Filled only inside GetParameters during the request that calls it; it is not carried
        /// over between postbacks.
        /// </summary>
        private SortedList sortedList;

        private IFacade parameter=null;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
			// Without a valid session nothing is loaded or bound.
			if(! CheckSession())
				return;
			SessionManager sessMgr=(SessionManager) this.sessionManager;
            // Only the first request fetches data; on postbacks, sorting and paging work from the
            // view stored in session.
            if(!Page.IsPostBack)
			{
				sessMgr.SetEndUserButtons(this);	
                GetParameters();
			}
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
			this.dgParameters.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgParameters_PageIndexChanged);
			this.dgParameters.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgParameters_SortCommand);
			this.dgParameters.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgParameters_ItemDataBound);

		}

        private void GetParameters()
        {
            // Cleared before fetching; if Items returns null, the method returns early, this entry
            // stays null, and the grid and message are left untouched.
            Session[SessionManager.DataObject]=null;
            // A facade is obtained for the configured computer and port on every load, so the list
            // always reflects the server's current state.
            parameter = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), this.Computer, this.EsPort);
            sortedList=parameter.Items(this.AppName);
            if (sortedList == null)
                return;
            dgParameters.DataSource=SortedListToDataView(sortedList);

			//Cache the dataObject in the session.
            SessionManager.Set(Session, (DataView)dgParameters.DataSource, "dataObject");
            dgParameters.DataBind();
			Message.Text=sortedList.Count.ToString()+" records in list.";
            
        }

        /// <summary>
        /// Builds a four-column table with one row per ParamData; SortedList.Values enumerates in
        /// key order, so the rows start out ordered by key, and the Hide column is what
        /// ItemDataBound reads later.
        /// </summary>
        private DataView SortedListToDataView(SortedList sl)
        {
            DataTable dataTable= new DataTable("Parameter");
            DataColumnCollection columns = dataTable.Columns;
            columns.Add("Name",typeof(System.String));
            columns.Add("Description",typeof(System.String));
            columns.Add("Value",typeof(System.String));
            columns.Add("Hide",typeof(System.Boolean));
            DataRow row;
            // Every value must be a ParamData; any other type in the list fails the cast here.
            foreach (ParamData paramData in sl.Values)
            {
                row = dataTable.NewRow();
                row["Name"] = paramData.Name;
                row["Description"] = paramData.Description;
                row["Value"] = paramData.ParamValue;
                row["Hide"] = paramData.Hide;
                dataTable.Rows.Add(row);
            }
            DataView view = dataTable.DefaultView;
            return view;
        }

        private void dgParameters_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {
            // Get the DataView object from the cache.
            DataView dv = (DataView) SessionManager.Get(Session, "dataObject");

            // Set the sort column and sort order.
            dgParameters.DataSource = dv;

            // Sorts the view from session by the clicked column, rebinds, and then stores the
            // sorted view back so the next sort or page change starts from it.
            SortGridData(dv, e.SortExpression.ToString());
            dgParameters.DataBind();
            SessionManager.SortSet(Session, dv, "dataObject");
        }

        private void dgParameters_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header, footer and pager rows have no lblValue, so they are skipped.
            Label lblValue = (Label)e.Item.FindControl("lblValue");
            if (lblValue == null)
                return;
            DataRowView rowView = e.Item.DataItem as DataRowView;
            // DataItem is a DataRowView only for data rows; when Hide is true, the displayed value
            // is replaced by a fixed mask while the stored row keeps the real value.
            if (rowView != null && (bool)rowView["Hide"])
                lblValue.Text = "**********";
        }

        /// <summary>
        /// Paging is handled by BasePage.PageChanged, which works with the grid and the event
        /// arguments.
        /// </summary>
        private void dgParameters_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Set the new page index for the server side pager.
            PageChanged(dgParameters, source, e);
        }
    }
}
