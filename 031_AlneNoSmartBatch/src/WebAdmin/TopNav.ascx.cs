using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// The navigation bar on top of every page: the page links, the application group and
	/// computer, and the page's message line.
	/// </summary>
	public class TopNav : UserControl
	{
		public Label Message;
		protected Label lblAppGroup;
		protected Label lblComputer;
		protected PlaceHolder phAdmin;

		public string AppGroup
		{
			set { lblAppGroup.Text = value; }
		}

		public string Computer
		{
			set { lblComputer.Text = value; }
		}

		/// <summary>
		/// End users (who have no web admin access) see only the end-user pages.
		/// </summary>
		public void SetEndUserButtons(Page page)
		{
			phAdmin.Visible = !(SessionManager.GetSessionBooleanValue(page, SessionManager.EndUserAccess)
				&& !SessionManager.GetSessionBooleanValue(page, SessionManager.WebAdminAccess));
		}
	}
}
