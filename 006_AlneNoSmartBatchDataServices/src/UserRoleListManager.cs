/*
 * Keeps an in-memory sorted list of user-role entries keyed by domain, user and role, and answers
 * role checks. Instance creates one shared manager on first use and reloads the list from the
 * database on every call, under a lock on the list's SyncRoot. IsInRole maps short role names to
 * product-prefixed names and then asks UserRoleReader.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	public class UserRoleListManager
	{
		protected static UserRoleListManager urlm = null;
		public UserRoleListManager()
		{
		}
		
		private SortedList userRoleList = null;

		static private string product = string.Empty;

		/// <summary>
		/// Every call, not only the first, clears and reloads the list, so callers get current data
		/// at the cost of a database read.
		/// </summary>
		public static UserRoleListManager Instance()
		{
			if (urlm == null)
			{
				urlm = new UserRoleListManager();
			}

			urlm.LoadUserRolesFromDb();

			return urlm;
		}

		static private string domainName = string.Empty;

		public static string AppDomain
		{
			get
			{
				if (domainName == null || domainName.Length == 0)
				{
					domainName = Configuration.GetStringAppSetting("AppDomain", "");

					if (domainName == null || domainName.Length == 0 || domainName.ToUpper() == "@DOMAINNAME")
					{
						domainName = System.Environment.MachineName;
					}
				}

				return domainName;
			}
		}

        private void LoadUserRolesFromDb()
        {
            using (LockTokenOn ltOn = new SyncLockOn(UserRoleList.SyncRoot, "UserRoleReader", Database.DefaultLockObjectTimeout).Lock())
            {
                // Cleared before the read, so after the call the list holds only what
                // ReadAllUserRoles leaves in it.
                UserRoleList.Clear();

                UserRoleReader.ReadAllUserRoles(this);
            }
        }



       public SortedList UserRoleList
		{
			get
			{
				if (userRoleList == null)
					userRoleList = new SortedList();
				
				return userRoleList;
			}
		}

		public UserRoleData Item(string domainName, string userName, string roleName)
		{
			// The key is the three parts joined with no separator: domain "D", user "ann" and role
			// "R" give "DannR".
			if (!UserRoleList.ContainsKey(domainName + userName + roleName)) return null;
			return (UserRoleData)userRoleList[domainName + userName + roleName];
		}

		public bool UserRoleExists(string domainName, string userName, string roleName)
		{
			if (!UserRoleList.ContainsKey(domainName + userName + roleName)) return false;
			return true;
		}

		public bool IsInRole(string user, string role)
		{
			if (product.Length == 0)
			{
				// The product name comes from the entry assembly's file version info, cut at the
				// first space ("Abc Def" becomes "Abc"), and is cached in a static field.
				product = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
				int p = product.IndexOf(" ");
				if (p > 0) product = product.Substring(0, p);
			}
			
			string pattern = "{0} {1}";

			// Matched case-insensitively. A known short name becomes "<product> <role text>", and
			// any other role passes through unchanged. Administrators are first checked against
			// the directory group on AppDomain.
			switch (role.ToLower())
			{
				case "administrators":
					if (DirectoryUtil.IsInGroup(AppDomain, user, "administrators")) return true;
					role = String.Format(pattern, product, "administrator");
					break;

				case "endusers":
					role = String.Format(pattern, product, "end users");
					break;

				case "endusersviewonly":
					role = String.Format(pattern, product, "end users view only");
					break;

				case "monitorusers":
					role = String.Format(pattern, product, "monitor users");
					break;

				case "monitorandcontrolusers":
					role = String.Format(pattern, product, "monitor and control users");
					break;

				case "operators":
					role = String.Format(pattern, product, "operators");
					break;

				default:
					break;
			}
			
			return UserRoleReader.IsInRole(user, role);
		}

		public void AddToList(UserRoleData userRoleData)
		{
			// Duplicate keys are skipped, since SortedList.Add would throw on them.
			if (!UserRoleExists(userRoleData.DomainName, userRoleData.UserName, userRoleData.RoleName))
			{
				UserRoleList.Add(userRoleData.DomainName + userRoleData.UserName + userRoleData.RoleName, 
					userRoleData);
			}
		}

		public void RemoveFromList(UserRoleData userRoleData)
		{
			// Removing an absent entry does nothing.
			if (UserRoleExists(userRoleData.DomainName, userRoleData.UserName, userRoleData.RoleName))
			{
				UserRoleList.Remove(userRoleData.DomainName + userRoleData.UserName + userRoleData.RoleName);
			}
		}
	}
}
