/*
 * Decides whether the calling thread's principal may perform an action that needs one of several
 * role names, and throws ApplicationException when it may not. CheckSecurity first tries a series
 * of shortcuts: the process's own identity, Local System, an empty identity inside esservice.exe
 * or esservicedt.exe, the AllowUser setting, and membership of the administrators group. It then
 * uses either the database role table, when server settings enable user app security, or a
 * per-user cache backed by directory group lookups through Demand. All lookups live in static
 * Hashtables that are created on first use and shared by every caller. The role table is filled on
 * first access and again by RefreshAppUsers.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using System.Security.Principal;
using System.Threading;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade

{
	/// <summary>
	/// Authorize a user's access to features of the application.
	/// </summary>
	public class Authorize
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public Authorize()
		{
		}
		#endregion

		#region Private Fields

		/// <summary>
		/// Maps an identity name to the role Demand matched for it. It is consulted only when app
		/// security is off.
		/// </summary>
		private static Hashtable userPermissionCache = null;

		/// <summary>
		/// Keys are the lowercase role name followed by the lowercase domain, a backslash and the
		/// user name, so role "Operators" for HOST\Bob becomes "operatorshost\bob". Each key maps
		/// to its UserRoleData.
		/// </summary>
		private static Hashtable userRoles = null;

		/// <summary>
		/// A list of user in the administrators group.
		/// </summary>
		private static Hashtable adminUserCache = null;

		/// <summary>
		/// The AllowUser appSetting.  A user whose name ends with this value,
		/// or every user if the value is 'all', is allowed without further checks.
		/// </summary>
		private static string allowUser = null;

		/// <summary>
		/// Control for enabling server module-level security such that the server module
		/// will check user membership in group(s) which are authorized to access the server.
		/// </summary>
		private static bool appSecurity = false;

		#endregion

		/// <summary>
		/// Caches the AppDomain result. It stays null until the property is first read.
		/// </summary>
		internal static string domainName = null;

		/// <summary>
		/// The instance that Demand is called on; CheckSecurity creates it on its first call.
		/// </summary>
		internal static Authorize authorize = null;

		/// <summary>
		/// Load the list of app users who have been assigned app-level permission based
		/// on their MS group membership and this application's role access assignment.
		/// </summary>
		private static void LoadAppUsers()
		{
			
			// Failures are only traced. If loading settings throws, appSecurity stays true from
			// the line below, so CheckSecurity takes the role-table path.
			try
			{
				appSecurity = true;
				// Load settings to see if app security for user roles is enabled.
			
				ServerData serverData = ServerSettingsHandler.Instance().LoadServerSettings();
				appSecurity = serverData.UserAppSecurity;
				// When app security is off, the existing role table is left as it is.
				if (!serverData.UserAppSecurity) return;
			
				//Load the role assignments stored in the DB.
				SortedList sortedList = UserRoleListManager.Instance().UserRoleList;
				// Remove all from the authorization user cache...
				UserRoleData aUserRole = null;
				if (sortedList.Count == 0)
				{
					MyTrace.WriteLineInfo("No UserRole data found.");
				}
				// Dump the list...
				Authorize.userRoles.Clear();
				// Hashtable.Add throws on a duplicate key, and the catch below then ends the load
				// with the remaining entries missing.
				foreach (DictionaryEntry de in sortedList)
				{
					aUserRole = (UserRoleData) de.Value;
					// RoleName, MachineName\DomainName\UserName
					userRoles.Add(aUserRole.RoleName.ToLower() + aUserRole.DomainName.ToLower() + "\\" + aUserRole.UserName.ToLower(), aUserRole);
					MyTrace.WriteLineInfo("User role cache entry (" + aUserRole.RoleName.ToLower() + aUserRole.DomainName.ToLower() + "\\" + aUserRole.UserName.ToLower() + ").");
				}
			}
			catch(Exception e)
			{
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
		}

		/// <summary>
		/// Refresh the list of app users who have been assigned app-level user role permission.
		/// </summary>
		public static void RefreshAppUsers()
		{
			// If the role table has not been created yet, Clear throws and the exception is only
			// traced; the table is built on the next check instead.
			LoadAppUsers();
		}

		/// <summary>
		/// Return the application domain from the AppDomain appSetting.
		/// An empty value or '@DOMAINNAME' means the machine name is used instead.
		/// </summary>
		public static string AppDomain
		{
			get
			{
				// The first result is kept for the life of the process, so later configuration
				// changes are not seen.
				if (domainName == null)
				{
					domainName = Configuration.GetStringAppSetting("AppDomain", "");
					// The comparison ignores case because the value is upper-cased first.
					if (domainName == null || domainName.Length == 0 || domainName.ToUpper()=="@DOMAINNAME")
					{
						domainName = Environment.MachineName;
					}
				}
				return domainName;
			}
		}

		/// <summary>
		/// Throw an exception if the 'user' is not in 'domainName'.
		/// </summary>
		/// <param name="domainName">Name of the domain to validate user against.</param>
		/// <param name="user">The user login ID to validate.</param>
		private static void NotAuthorized(string domainName, string user)
		{
			string msg = "Access denied.  You (" + user + ") are not in the required role for the action selected." + " Application domain (" + domainName + ").";
			throw new ApplicationException(msg);
		}

		/// <summary>
		/// Check the security level requested.
		/// </summary>
		/// <param name="roles">Array of string reporesentation of security level(s) to check for.</param>
		public static void CheckSecurity(string[] roles)
		{
			// Defaults the caching flag to false.
			CheckSecurity(roles, false);
		}

		private static Hashtable GetUserPermissionCache()
		{
			if (userPermissionCache == null)
			{
				userPermissionCache = new Hashtable();
			}
			return userPermissionCache;
		}

		private static Hashtable GetUserRolesCache()
		{
			if (userRoles == null)
			{
				userRoles = new Hashtable();
				// The table is assigned before LoadAppUsers runs so that its Clear call has an
				// object to work on.
				LoadAppUsers();
			}
			return userRoles;
		}

		private static Hashtable GetAdminUserCache()
		{
			if (adminUserCache == null)
			{
				adminUserCache = new Hashtable();
			}
			return adminUserCache;
		}

		/// <summary>
		/// Check if the user is authorized.
		/// </summary>
		/// <param name="gp">GenericPrincipal object from request verb context.</param>
		/// <param name="roles">String array representation of roles.</param>
		private static void IsAuthorized(GenericPrincipal gp, string[] roles)
		{
			for (int i = 0; i < roles.Length; i++)
			{
				// Roles are tried in array order. For a bare name such as "bob" on machine HOST
				// with role "Operators", the key "operatorshost\bob" is tried first and then
				// "operatorsbob".
				if (gp.Identity.Name.IndexOf("\\") < 0)
				{
					string userName = Environment.MachineName.ToLower() + "\\" + gp.Identity.Name.ToString().ToLower();
					if (Authorize.GetUserRolesCache().Contains(roles[i].ToLower() + userName))
					{
						return;
					}
				}
				if (Authorize.GetUserRolesCache().Contains(roles[i].ToLower() + gp.Identity.Name.ToString().ToLower()))
				{
					return;
				}
			}
			// NotAuthorized always throws, so reaching this line denies access.
			NotAuthorized(Authorize.AppDomain, gp.Identity.Name);
		}

		/// <summary>
		/// Check the security level requested.
		/// </summary>
		/// <param name="roles">Array of string representation of security level(s) to check for.</param>
		/// <param name="cache">Control for caching flag.</param>
		public static void CheckSecurity(string[] roles, bool cache)
		{
			if (authorize == null)
			{
				authorize = new Authorize();
			}

			// The cast throws InvalidCastException when the thread principal is not a
			// GenericPrincipal.
			GenericPrincipal gp = (GenericPrincipal) Thread.CurrentPrincipal;

			// An exact, case-sensitive comparison with the process's Windows identity.
			if (WindowsIdentity.GetCurrent().Name == gp.Identity.Name)
			{
				MyTrace.WriteLineInfo( gp.Identity.Name + " Allowed. Current identity.");
				return;
			}
			else if (gp.Identity.Name == @"NT AUTHORITY\SYSTEM")
			{
				MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. Local System.");
				return;
			}
			else if (gp.Identity.Name.Length == 0)
			{
				// An empty identity is accepted only inside these two host processes; anywhere
				// else it falls through to the checks below.
				string domain = System.AppDomain.CurrentDomain.FriendlyName;
				if (domain.ToLower() == "esservice.exe" ||
					domain.ToLower() == "esservicedt.exe")
				{
					MyTrace.WriteLineInfo(gp.Identity.Name + " No identity esservice.exe request.");
					return;
				}
			}

			if (CheckAllowUser(gp))
			{
				MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. CheckAllowUser.");
				return;
			}


			// "DOMAIN\bob" splits into two parts. Names with no backslash or with more than one
			// skip the administrator check. The admin cache is keyed by the user part only, so the
			// same user name from another domain also matches.
			string[] userSplit = (gp.Identity.Name).Split('\\');
			if (userSplit.Length == 2)
			{
				if (GetAdminUserCache().ContainsKey(userSplit[1]))
				{
					MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. AdminUserCache.");
					return;
				}
				else
				{
					try
					{
						// A directory failure is traced and falls through to the role checks
						// instead of denying access.
						bool inDomainGroup = DirectoryUtil.IsInGroup(AppDomain, userSplit[1], "administrators");
						if (inDomainGroup)
						{
							if (!Authorize.GetAdminUserCache().ContainsKey(userSplit[1]))
							{
								Authorize.GetAdminUserCache().Add(userSplit[1], userSplit[1]);
							}
							MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed Administrator.");
							return;
						}
					}
					catch (Exception)
					{
						MyTrace.WriteLineError("Unable to check DirectoryUtil for 'administrators'.");
					}
				}
			}


			// Check App Level Permission next.
			// Work with this where is stored in the Database.
			GetUserRolesCache();
			// GetUserRolesCache is called first so that, on first use, LoadAppUsers has already
			// set appSecurity. On this path IsAuthorized either returns or throws, and the
			// permission cache is never consulted.
			if (appSecurity)
			{
				IsAuthorized(gp, roles);
				MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. User role cache.");
				return;
			}

			// Check cache, no refresh.
			if (GetUserPermissionCache().Contains(gp.Identity.Name))
			{
				// The cached role is compared case-sensitively. On a miss, Demand is asked again,
				// and the cached entry is left unchanged.
				String role = (string) Authorize.GetUserPermissionCache()[gp.Identity.Name];
				for (int i = 0; i < roles.Length; i++)
				{
					if (roles[i] == role) return;
				}
				authorize.Demand(Authorize.AppDomain, gp.Identity.Name, roles);
				return;
			}
			string matchedRole = authorize.Demand(Authorize.AppDomain, gp.Identity.Name, roles);
			// Demand throws when no role matches, so only successful lookups reach the cache.
			if (!GetUserPermissionCache().Contains(gp.Identity.Name))
			{
				if (cache)
				{
					Authorize.GetUserPermissionCache().Remove(gp.Identity.Name);
				}
				Authorize.GetUserPermissionCache().Add(gp.Identity.Name, matchedRole);
				MyTrace.WriteLineInfo("User cache entry (" + gp.Identity.Name + ").");
			}
		}

		/// <summary>
		/// Remove the current user from permission cache.
		/// </summary>
		public static void RemoveFromCache()
		{
			// Removes only the current principal's entry, forcing a fresh directory lookup on that
			// user's next check.
			GenericPrincipal gp = (GenericPrincipal) Thread.CurrentPrincipal;
			if (Authorize.GetUserPermissionCache().Contains(gp.Identity.Name))
			{
				Authorize.GetUserPermissionCache().Remove(gp.Identity.Name);
			}
		}

		/// <summary>
		/// This is convenience method for development and low user turnover environments.
		/// Returns true if the user name ends with the AllowUser appSetting value,
		/// or if that value is 'all'.
		/// </summary>
		/// <param name="gp">Original HTTP Principlal</param>
		/// <returns>True if the user is allowed without further checks.</returns>
		public static bool CheckAllowUser(GenericPrincipal gp)
		{
			
			if (allowUser == null)
			{
				// Read once, then trimmed and lowercased. A missing setting becomes an empty
				// string, which disables the shortcut.
				allowUser = Configuration.GetStringAppSetting("AllowUser", "").Trim().ToLower();
			}

			if (allowUser == null || allowUser.Length == 0) return false;

			// A suffix match: AllowUser "bob" allows "DOMAIN\bob" and also "DOMAIN\jimbob".
			if (gp.Identity.Name.ToLower().EndsWith(allowUser) || allowUser == "all")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check if a user is in one of the given roles by checking the
		/// user's group membership in the domain.
		/// </summary>
		/// <param name="domainName">Name of the domain to check the groups in.</param>
		/// <param name="name">The user login ID.</param>
		/// <param name="roles">A list of strings representing the roles to check.</param>
		/// <returns>The first role the user is in.</returns>
		public string Demand(string domainName, string name, string[] roles)
		{
			// Strip of a machine name if its local.
			if (name.IndexOf("\\") > 0)
			{
				// The prefix is stripped only when the backslash is not the first character.
				string[] userSplit = name.Split('\\');
				name = userSplit[1];
			}

			// Iterate over the accessible roles where the caller IsInRole
			for (int i = 0; i < roles.Length; ++i)
			{
				// Returns the first role in array order that the directory reports the user
				// belongs to.
				if (DirectoryUtil.IsInGroup(domainName, name, roles[i]))
				{
					return roles[i];
				}
			}

			NotAuthorized(Authorize.AppDomain, name);
			// NotAuthorized always throws, so this return is never reached; it only meets C#'s
			// rule that every path returns a value.
			return null;
		}
	}

	// Define the roles that we are going to use in this application
	/// <summary>
	/// A convenient place to to store roles.
	/// </summary>
	public struct Roles
	{
		public static string Administrators
		{
			get
			{
				// Reads the appSetting "AdministratorsRole" and falls back to "unknown" when it is
				// absent.
				return Configuration.GetStringAppSetting(SecurityRoles.Administrators.ToString() + "Role", "unknown");
			}
		}

		public static string Operators
		{
			get
			{
				return Configuration.GetStringAppSetting(SecurityRoles.Operators.ToString() + "Role", "unknown");
			}
		}

		public static string MonitorUsers
		{
			get
			{
				return Configuration.GetStringAppSetting(SecurityRoles.MonitorUsers.ToString() + "Role", "unknown");
			}
		}

		public static string MonitorAndControlUsers
		{
			get
			{
				return Configuration.GetStringAppSetting(SecurityRoles.MonitorAndControlUsers.ToString() + "Role", "unknown");
			}
		}

		public static string[] All
		{
			get
			{
				// The array is built once, so later changes to the settings are not reflected.
				if (all == null)
				{
					all = new string[]{Administrators, Operators, MonitorUsers, MonitorAndControlUsers};
				}
				return all;
			}
		}
		private static string[] all = null;
	}

	/// <summary>
	/// The member names form the appSetting keys used by Roles, so renaming a member changes which
	/// setting is read.
	/// </summary>
	public enum SecurityRoles
	{
		Administrators,
		Operators,
		MonitorUsers,
		MonitorAndControlUsers
	}
}
