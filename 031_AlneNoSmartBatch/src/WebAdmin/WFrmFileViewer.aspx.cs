/*
 * Shows the contents of an application log file in a text box. On the first request, Page_Load
 * checks the session and reads computer and fileName from the query string. It then obtains a
 * remote IFileData proxy: the local facade URL when computer equals this machine's name ignoring
 * case, otherwise a URL built from computer and RaPort. The returned file contents fill
 * txtContents, and the back button returns to the referring page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using AlneNo.SmartBatch.CommonFacade;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.WebAdmin
{
	public class WFrmFileViewer : BasePage
	{
		
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtContents;
		protected System.Web.UI.WebControls.Label Label1;


        #region Private Methods
        private void ShowFile()
        {
            IFileData f = null;

            
            String computer = Request.QueryString["computer"];

            string fileName = Request.QueryString["fileName"];
           
            // A missing or blank fileName shows a message. A missing computer falls through and
            // leaves the box empty without any message.
            if(fileName == null || fileName.Trim().Length == 0)
            {
                b.Message.Text=@"The application log file is not available for the selected line.";
            }
            else
            if (computer != null)
            {

                if (fileName != null) 
                {

                	if( computer.ToLower() == Environment.MachineName.ToLower())
	                {
		                f = (IFileData) Activator.GetObject(typeof(IFileData), 
		                      Remote.Url((FacadeUrl.FileData).ToString()));	
	                }
	                else
	                {
                    	f = (IFileData) Activator.GetObject(typeof(IFileData), 
                                           Remote.Url((FacadeUrl.FileData).ToString(),computer,RaPort));
	                }
                    // The file to read is passed as the OutputFile of a HistoryData rather than as
                    // a plain path.
                    HistoryData h= new HistoryData();
                    h.OutputFile = fileName;
                    FileInfoData m = f.GetApplicationLogFile(h);
                    
                    txtContents.Text = m.Contents;
                }
            }
        }
        #endregion
        #region Webform Event Handlers
        protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!CheckSession()) return;
            b = TopNavigator;  
			if (!Page.IsPostBack)
			{
                ShowFile();
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    

		}
        #endregion

        #region Button Handlers
        protected void btnBack_Click(object sender, System.EventArgs e)
        {
            Response.Redirect(Request.UrlReferrer.AbsoluteUri.ToString(),false);
        }
        #endregion
	}
}
