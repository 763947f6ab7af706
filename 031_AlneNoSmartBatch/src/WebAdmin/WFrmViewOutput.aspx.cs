/*
 * Lists the output files the server reports for the session's domain and user. It also makes each
 * file label open a display page in a new window. GetFiles fetches the list through a remote
 * facade and converts it to a two-column DataView. It binds that view and stores it in session for
 * sorting. While rows bind, each label gets a click script built from the page's folder URL and
 * the label's tooltip. JsString escapes both values before they go into the script.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using AlneNo.SmartBatch;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;



namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Summary description for WFrmViewOutput.
	/// </summary>
	public class WFrmViewOutput : BasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgFileAccess;
		
		
		IUserObjectAccess                           userObject = null;
		System.Collections.SortedList               sortedList = null;


		protected void Page_Load(object sender, System.EventArgs e)
		{
			
		   if(!CheckSession())
				return;

			if(!this.Page.IsPostBack)
			{
				b.SetEndUserButtons(this);
				
				GetFiles();
			}
			
		}

		/// <summary>
		/// Resets the shared session data object, then fetches, converts and binds the file list.
		/// </summary>
		private void GetFiles() 
		{
			Session[SessionManager.DataObject]    = null;


			
			userObject                                       = (IUserObjectAccess)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.UserObjectAccess.ToString(), Computer, EsPort);
			// Both Domain and User must already be in session; if either is missing, ToString
			// throws.
			String domain                                    = Session[SessionManager.Domain].ToString();
			String user                                      = Session[SessionManager.User].ToString();
			sortedList                                       = userObject.GetFilesForUser(ApplicationName, domain, user);        

			// A null list leaves the grid unbound and the count message unset.
			if(sortedList == null)
				return;

			dgFileAccess.DataSource = SortedListToDataView(sortedList);
			SessionManager.Set(Session, (System.Data.DataView) dgFileAccess.DataSource, "dataObject");
			dgFileAccess.DataBind();
			b.Message.Text = sortedList.Count.ToString() + " records in list.";
			

		}
		
		private System.Data.DataView SortedListToDataView(System.Collections.SortedList sl)
		{
			System.Data.DataTable   dt = new System.Data.DataTable("FileAcess");

         
			System.Data.DataColumnCollection   dcc = dt.Columns;

			dcc.Add( "DateTime",   typeof(String));
			dcc.Add( "Path",   typeof(String));
			
			System.Data.DataRow   dr   = null;
			

			// Each value is cast to FileReference; rows follow the SortedList's key order.
			foreach(FileReference o in sl.Values) 
			{
					
					dr                           = dt.NewRow();
					dr["DateTime"]              = o.FileDateTime;
					dr["Path"]                  = o.Path;
					dt.Rows.Add(dr);

            }
         return dt.DefaultView;
			
		}

		/// <summary>
		/// Only data rows contain lblFile, so header and footer items are skipped by the null
		/// check.
		/// </summary>
		protected void dgFileAccess_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			System.Web.UI.WebControls.Label    lblFile         = (System.Web.UI.WebControls.Label) e.Item.FindControl("lblFile");         
			
			if(lblFile != null)
			{
            // Keeps the absolute URL up to and including its last slash. For example,
            // ".../WebAdmin/WFrmViewOutput.aspx" becomes ".../WebAdmin/".
            String currentForm = Request.Url.AbsoluteUri.Substring(0, Request.Url.AbsoluteUri.LastIndexOf("/")+1);

            // Both inserted values go through JsString so they cannot end the quoted script string
            // inside the OnClick attribute.
            lblFile.Attributes.Add("OnClick", String.Format("javascript:return fnLoadNewWindow('{0}/WFrmDisplayFile.aspx?={1}');", JsString(currentForm), JsString(lblFile.ToolTip)));
				
				
				// Shows only the file name after the last backslash. For example, "C:\out\run.log"
				// becomes "run.log"; with no backslash, LastIndexOf gives -1, so the whole text
				// stays.
				lblFile.Text               = lblFile.Text.Substring(lblFile.Text.LastIndexOf(@"\") +1);
				

		   }



        }

		private static string JsString(string value)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
			foreach(char c in value)
			{
				// Covers backslash, both quote marks, the HTML-significant characters < > &,
				// control characters below space, and the two Unicode line separators, which would
				// end a JavaScript string.
				if(c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
					sb.AppendFormat("\\u{0:x4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		protected void dgFilesAccess_PageIndexChanged(Object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e) 
		{
			PageChanged(dgFileAccess, source, e);
		}

		protected void dgFileAccess_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e) 
		{
			System.Data.DataView dv = SessionManager.Get(Session, "dataObject");

			dgFileAccess.DataSource = dv;

			SortGridData(dv, e.SortExpression.ToString());
			dgFileAccess.DataBind();

			SessionManager.SortSet(Session, dv, "dataObject");
		}



	}
}
