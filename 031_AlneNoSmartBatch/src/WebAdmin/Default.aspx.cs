/*
 * Signs a user on: the form collects the user name, domain, Executive Server computer and
 * application group. It then asks that server's user-roles facade which roles the name holds and
 * stores the resulting access flags in the session for the other pages. Only after the session is
 * filled does it set the forms-authentication cookie and go to the status page.
 */
using System;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Logon: the user names himself (stand-in for Windows sign-in, see README), the Executive
	/// Server and the application group; his roles on that server give his access.
	/// </summary>
	public class Default : BasePage
	{
		protected HtmlForm Form1;
		protected TextBox txtUser;
		protected TextBox txtDomain;
		protected TextBox txtComputer;
		protected TextBox txtAppName;
		protected Button btnLogon;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Defaults are filled only on the first load, so a postback keeps what the user typed.
			if (!IsPostBack)
			{
				txtDomain.Text = Environment.UserDomainName;
				txtComputer.Text = "local";
				txtAppName.Text = ApplicationName;
			}
		}

		protected void btnLogon_Click(object sender, EventArgs e)
		{
			string user = txtUser.Text.Trim();
			// The proxy uses the computer typed on this form, because the session's Computer is
			// set only further down.
			IUserRoles roles = (IUserRoles)Activator.GetObject(typeof(IUserRoles),
				Remote.Url(FacadeUrl.UserRoles.ToString(), txtComputer.Text.Trim(), EsPort));
			bool viewOnly = roles.IsInRole(user, SecurityRoles.EndUsersViewOnly);

			Session[SessionManager.User] = user;
			Session[SessionManager.Domain] = txtDomain.Text.Trim();
			Computer = txtComputer.Text.Trim();
			AppName = txtAppName.Text.Trim();
			// View-only users also get end-user access: a name in EndUsersViewOnly but not in
			// EndUsers gets both EndUserAccess and EndUserReadOnly set to true.
			Session[SessionManager.EndUserAccess] = viewOnly || roles.IsInRole(user, SecurityRoles.EndUsers);
			Session[SessionManager.EndUserReadOnly] = viewOnly;
			Session[SessionManager.WebAdminAccess] = roles.IsInRole(user, SecurityRoles.Administrators)
				|| roles.IsInRole(user, SecurityRoles.Operators);

			FormsAuthentication.SetAuthCookie(user, false);
			Response.Redirect("WFrmStatus.aspx");
		}
	}
}
