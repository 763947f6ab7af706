using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AlneNo.SmartBatch.CommonFacade;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Shows an output file of the Executive Server's computer; the query is "?=path".
	/// </summary>
	public class WFrmDisplayFile : BasePage
	{
		protected HtmlForm Form1;
		protected Label lblFile;
		protected TextBox txtContents;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!CheckSession())
				return;
			string path = Request.QueryString[0];
			lblFile.Text = path;
			IFileData f = (IFileData)Activator.GetObject(typeof(IFileData), Remote.Url(FacadeUrl.FileData.ToString(), Computer, EsPort));
			txtContents.Text = f.GetFile(path).Contents;
		}
	}
}
