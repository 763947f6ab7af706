/*
 * Splits the current thread principal's name into domain and user parts and checks that principal
 * against roles qualified as "domain\role". The Demand overloads throw on failure after logging,
 * while IsInRole returns a bool.
 */
using System;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;

namespace AlneNo.SmartBatch.Util {

	/// <summary>
	/// Summary description for Authority.
	/// </summary>
	public class Authority {
		static Authority() { }

		public static string GetUser(){
			// For "DOMAIN\alice" this returns "alice"; a name with no backslash returns "".
			string[] userComputers = Thread.CurrentPrincipal.Identity.Name.Split('\\');
			if(userComputers.Length > 1) {
				return userComputers[1];
			}
			return "";
		}

		public static string GetDomain() {
			string[] userComputers = Thread.CurrentPrincipal.Identity.Name.Split('\\');
			// Split always yields at least one element, so this returns the text before the first
			// backslash, or the whole name when there is none.
			if(userComputers.Length >= 1) {
				return userComputers[0];
			}
			return "";
		}

		public static void Demand(string domainName, string userName, string[] roles) {
			try {
				PermissionSet permissionSet = new PermissionSet(PermissionState.None);
				foreach(string role in roles) {
					// The permissions are merged into a union, so Demand passes when the principal
					// matches userName and any one of the roles. A failure is traced and then
					// rethrown to the caller.
					PrincipalPermission permission = new PrincipalPermission(userName, domainName + @"\" + role);
					permissionSet.AddPermission(permission);
				}
				permissionSet.Demand();
			}
			catch(System.Security.SecurityException s) {
				MyTrace.WriteLineErrorEx("Permission set demand failed.  " + s.Message, s);
				throw s;
			}
		}
		public static void Demand(string domainName, string[] roles) {
			try {
				PermissionSet permissionSet = new PermissionSet(PermissionState.None);
				foreach(string role in roles) {
					PrincipalPermission permission = new PrincipalPermission(Thread.CurrentPrincipal.Identity.Name, domainName + @"\" + role);
					permissionSet .AddPermission(permission);
				}
				permissionSet.Demand();
			}
			catch(System.Security.SecurityException s) {
				MyTrace.WriteLineErrorEx("PermissionSet Demand failed.  " + s.Message, s);
				throw s;
			}
		}

		/// <summary>
		/// Returns true at the first role that matches, and false for an empty roles array.
		/// </summary>
		public static bool IsInRole(string domainName, string[] roles) {
			PermissionSet permissionSet = new PermissionSet(PermissionState.None);
			foreach(string role in roles) {
				if(Thread.CurrentPrincipal.IsInRole(domainName + @"\" + role)) {
					return true;
				}
			}
			return false;
		}

	} //class 
} //Namespace
