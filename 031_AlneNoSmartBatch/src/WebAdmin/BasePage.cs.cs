/*
 * Shared base for the admin pages. OnInit hooks Page_Load, and Page_Load copies the session's
 * application name and computer into the TopNav control held in b. Derived pages call CheckSession
 * first, then use the sorting, paging and query-string helpers. The grid's current DataView is
 * kept in session under "dataObject", so sort and page postbacks rebind from it without calling
 * the remote facade again. The ports and the session-backed properties give every page the same
 * target computer and application.
 */
using System;
using System.Configuration;
using System.Resources;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;



namespace AlneNo.SmartBatch.WebAdmin
{
    public class BasePage : System.Web.UI.Page
	{

        protected bool AdminPass;
        protected bool DataEntryPass;

        /// <summary>
        /// TopNav control that pages write status text to through Message; SetInfo and
        /// SetEndUserButtons dereference it, so it must be assigned first.
        /// </summary>
        protected TopNav b;
        protected SessionManager sessionManager = new SessionManager();
		
        /// <summary>
        /// Null means the setting has not been read yet for this page instance; RaPort and EsPort
        /// fill these on first access.
        /// </summary>
        private string raPort=null;
        private string esPort=null;

		public BasePage(){

        }
        #region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
		/// page lifecycle reaches Load.
		/// </summary>
		override protected void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            MyInitComponent();
			base.OnInit(e);
		}
		

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
        #endregion
        #region Page Utility Routines
        private void MyInitComponent()
        {
            
        }
        #endregion

        #region Subclassed Methods


        /// <summary>
        /// An empty user value in session is treated as not logged in. Redirect with endResponse
        /// true ends the response, so the false return is what callers test to stop their own
        /// Page_Load.
        /// </summary>
        internal bool CheckSession()
        {
            if (SessionManager.GetSessionValue(this, SessionManager.User).Length == 0)
            {
                Response.Redirect(@"Default.aspx", true);
                return false;
            }
            else return true;

        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
			SetInfo();
		}
        #endregion


        /// <summary>
        /// Picks the separator from whether a "?" is already present. For example, "Page.aspx" with
        /// ("id","5") gives "Page.aspx?id=5", and adding ("x","1") then gives
        /// "Page.aspx?id=5&amp;x=1".
        /// </summary>
        internal string BuildQueryString(string queryString, string name, string value)
        {
            if (queryString.IndexOf("?") < 0)
            {
                queryString += "?";
            }
            else
            {
                queryString += "&";
            }
            queryString = queryString + name + "=" + value;
            return queryString;
        }

        /// <summary>
        /// Expects sortOrder shaped like "Column ASC" or "Column DESC" and takes the column as the
        /// text before the last space. The method first strips each header back to its last
        /// "&amp;nbsp;", which removes an earlier icon, then appends the icon where SortExpression
        /// matches ignoring case. For example, "Name DESC" puts the descending icon on the column
        /// whose SortExpression is "name".
        /// </summary>
        protected void SetSortIcon(DataGrid dg, string sortOrder)
        {

            string colName = string.Empty;
            string icon = string.Empty;
            if (sortOrder.Length > 0)
            {
                int i = sortOrder.LastIndexOf(" ");
                colName = sortOrder.Substring(0, i );
                if (sortOrder.IndexOf(" DESC") > 0)
                {
                    icon = @"&nbsp;<img src='/images/sortdesc.gif' border='0'/>";
                    
                }
                else
                {
                    icon = @"&nbsp;<img src='/images/sortasc.gif'border='0'/>";
                    
                }

                for (int j = 0; j < dg.Columns.Count; j++)
                {
                	i = dg.Columns[j].HeaderText.LastIndexOf(@"&nbsp;");
                	if( i >= 0) dg.Columns[j].HeaderText = dg.Columns[j].HeaderText.Substring(0, i);			

                	if (dg.Columns[j].SortExpression.ToUpper() == colName.ToUpper())
						dg.Columns[j].HeaderText = dg.Columns[j].HeaderText + icon;

                }
            }
        }

        /// <summary>
        /// Sorts the view in place and toggles direction when the same column is clicked twice. An
        /// empty sort becomes "expr DESC". Otherwise the suffix is stripped and blnAsc records
        /// whether it was ASC or absent. Trace: Sort "Name DESC" plus a click on Name gives "Name
        /// ASC", a second click gives "Name DESC", and a click on Date gives "Date ASC".
        /// </summary>
        internal void SortGridData(DataView gridData, string sortExpression)
        {
            
                bool blnAsc = true;
                if (gridData.Sort.Length == 0)
                {
                    gridData.Sort = sortExpression + @" DESC";
                    
                }
                else
                {
                    if (gridData.Sort.EndsWith(@" DESC"))
                    {
                        gridData.Sort = gridData.Sort.Remove(gridData.Sort.LastIndexOf(@" DESC"),
                                                             @" DESC".Length);
                        blnAsc = false;
                    }
                    if (gridData.Sort.EndsWith(@" ASC"))
                    {
                        gridData.Sort = gridData.Sort.Remove(gridData.Sort.LastIndexOf(@" ASC"),
                                                             @" ASC".Length);
                    }
                    
                    //ensure that the statement is clean
                    gridData.Sort = gridData.Sort.Trim();
                    
                    //See if we were handed the same sort expression as the last
                    //time through here, if so toggle from asc to desc or vice-versa.
                    if (sortExpression == gridData.Sort)
                    {
                        // The comparison above is case-sensitive, so "name" against a stored
                        // "Name" starts a fresh ascending sort.
                        gridData.Sort = sortExpression;
                        if (blnAsc)
                        {
                            gridData.Sort += @" DESC";
                        }
                        else
                            gridData.Sort += @" ASC";

                    }
                    else
                    {
                        gridData.Sort = sortExpression + @" ASC";
                    }
                }
        }

        /// <summary>
        /// Rebinds from the session view rather than refetching, which keeps the current sort
        /// order. It needs a view stored earlier under "dataObject".
        /// </summary>
        internal void PageChanged(DataGrid dg, object source, DataGridPageChangedEventArgs e)
        {
            dg.CurrentPageIndex = (int)e.NewPageIndex;
            DataView gridData = SessionManager.Get(Session, "dataObject");
            dg.DataSource = gridData;
            dg.DataBind();

        }


        /// <summary>
        /// Unlike AppName, this falls back to "Default" when the session holds no application name.
        /// </summary>
        internal string ApplicationName
        {
            get
            {
                return (Session[SessionManager.AppName] == null 
                                             ? "Default" 
                                             : Session[SessionManager.AppName].ToString());
            }
        }
        
        internal AlneNo.SmartBatch.WebAdmin.TopNav TopNavigator
        {
			get{return b;}
        	set{b=value;}
        }
        /// <summary>
        /// Read from the "RAPort" app setting with "3232" as default, then cached for the rest of
        /// this page instance.
        /// </summary>
        internal string RaPort
        {
        	get
        	{
        		if( raPort == null)
        		    raPort = AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("RAPort","3232");

        		return raPort;
        	}
        }
        internal string EsPort
        {
			get
			{
				if(esPort== null)
					esPort = AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("ESPort","3230");

				return esPort;
			}
        }
        /// <summary>
        /// Computer and AppName live in session, so a value set on one page is seen by every later
        /// page in the same session.
        /// </summary>
        internal string Computer
        {
        	get{return (string)Session[SessionManager.Computer];}
        	set{Session[SessionManager.Computer] = value;}
        }

        internal string AppName
        {
			get{return (string)Session[SessionManager.AppName];}
        	set{Session[SessionManager.AppName] = value;}
        }
        protected Label Message
        {
            get { return b.Message; }
        }

        protected void SetEndUserButtons(Page page)
        {
            b.SetEndUserButtons(page);
        }

        /// <summary>
        /// Copies session values onto the navigation bar; b must already be set when this runs.
        /// </summary>
        internal void SetInfo()
        {
            b.AppGroup = (string)Session[SessionManager.AppName];
            b.Computer = (string)Session[SessionManager.Computer];

        }

	}
}
