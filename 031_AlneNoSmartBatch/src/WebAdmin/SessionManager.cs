using System;
using System.Data;
using System.Web.SessionState;
using System.Web.UI;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// The session keys the pages share, and the grid data they keep in the session.
	/// </summary>
	public class SessionManager
	{
		public const string User = "User";
		public const string Domain = "Domain";
		public const string AppName = "AppName";
		public const string Computer = "Computer";
		public const string DataObject = "dataObject";
		public const string EndUserAccess = "EndUserAccess";
		public const string WebAdminAccess = "WebAdminAccess";
		public const string EndUserReadOnly = "EndUserReadOnly";
		public const string ObjectName = "ObjectName";
		public const string ObjectType = "ObjectType";
		public const string SubmitPage = "SubmitPage";
		public const string StepOperationBack = "StepOperationBack";
		public const string ParamsRendered = "ParamsRendered";
		public const string UserDefined = "UserDefined";
		public const string ReportName = "ReportName";
		public const string ReportFile = "ReportFile";
		public const string ReportDocument = "ReportDocument";

		public static DataView Get(HttpSessionState session, string key)
		{
			return (DataView)session[key];
		}

		public static void Set(HttpSessionState session, DataView dataView, string key)
		{
			session[key] = dataView;
		}

		/// <summary>
		/// Keeps the sorted view, so that paging shows the rows in the new order.
		/// </summary>
		public static void SortSet(HttpSessionState session, DataView dataView, string key)
		{
			Set(session, dataView, key);
		}

		/// <summary>
		/// The session value as text; a missing value is an empty string.
		/// </summary>
		public static string GetSessionValue(Page page, string key)
		{
			object value = page.Session[key];
			return value == null ? string.Empty : value.ToString();
		}

		public static bool GetSessionBooleanValue(Page page, string key)
		{
			bool value;
			return bool.TryParse(GetSessionValue(page, key), out value) && value;
		}

		public void SetEndUserButtons(Page page)
		{
			((BasePage)page).TopNavigator.SetEndUserButtons(page);
		}
	}
}
