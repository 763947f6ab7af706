/*
 * Decides whether the thread's current principal may perform an action that needs one of a list of
 * roles, and throws ApplicationException when it may not. CheckSecurity first tries a chain of
 * early accepts: the process's own Windows identity, local system, an anonymous request inside the
 * named service executables, the AllowUser setting, and membership of the administrators group.
 * Only then does it fall back to role checks. Those use either the user-role cache that LoadUsers
 * builds from UserRoleListManager, or directory lookups through Demand, whose winning role is
 * cached per identity. Every cache is a static Hashtable shared by all callers and filled lazily
 * on first use.
 */
using System;
using System.Collections;
using System.Threading;
using System.Security.Principal;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Security
{
    public class Authorize
    {
        /// <summary>
        /// Maps a full identity name to the single role Demand found for it.
        /// </summary>
        private static Hashtable userCache;
        /// <summary>
        /// Keys are role, domain, backslash and user, all lower-cased and joined with nothing
        /// between role and domain. For example, role "ops", domain "corp" and user "ann" give
        /// "opscorp\ann".
        /// </summary>
        private static Hashtable userRoleCache;
        /// <summary>
        /// Holds account names, without the domain, already confirmed as administrators, so the
        /// directory lookup runs once per account.
        /// </summary>
        private static Hashtable adminUserCache;
        /// <summary>
        /// Null means the setting has not been read yet; AppDomain fills it.
        /// </summary>
        internal static string domainName = null;
        /// <summary>
        /// Holds the trimmed, lower-cased AllowUser setting and stays null until the first
        /// CheckAllowUser call.
        /// </summary>
        private static string allowUser = null;
        /// <summary>
        /// Set to true as soon as LoadUsers starts and never reset here. Once it is true,
        /// CheckSecurity uses the user-role cache instead of Demand.
        /// </summary>
        private static bool userAppSecurity = false;
        internal static Authorize sec = null;

        public Authorize()
        {
        }

        /// <summary>
        /// Rebuilds the user-role cache from the server settings' role list. Errors are only
        /// traced, so a failure can leave the cache partly filled while userAppSecurity is already
        /// true.
        /// </summary>
        private static void LoadUsers()
        {
            try
            {
                userAppSecurity = true;

                ServerSettingsHandler.Instance().LoadServerSettings();
                System.Collections.SortedList authLists = UserRoleListManager.Instance().UserRoleList;

                Data.UserRoleData auth = null;

                if (authLists.Count == 0)
                {
                    MyTrace.WriteLineInfo("No UserRole data found.");
                }

                // On the very first call, GetUserRoleCache creates the table and calls LoadUsers
                // itself; the outer call then clears and refills it here.
                GetUserRoleCache().Clear();

                foreach (System.Collections.DictionaryEntry de in authLists)
                {
                    auth = (Data.UserRoleData)de.Value;
                    // Hashtable.Add throws on a duplicate key. That ends the loop and is caught
                    // below, so later entries are not loaded.
                    userRoleCache.Add(auth.RoleName.ToLower() + auth.DomainName.ToLower() + @"\" + auth.UserName.ToLower(), auth);
                    MyTrace.WriteLineInfo("User role cache entry (" + auth.RoleName.ToLower() + auth.DomainName.ToLower() + @"\" + auth.UserName.ToLower() + ").");
                }
            }
            catch (System.Exception ex)
            {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
        }

        /// <summary>
        /// Public entry point for reloading role data after it changes.
        /// </summary>
        public static void RefreshAppUsers()
        {
            LoadUsers();
        }

        public static string AppDomain
        {
            get 
            { 
                if (domainName == null)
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

        /// <summary>
        /// Always throws, and callers rely on it never returning.
        /// </summary>
        private static void SecurityError(string domainName, string user)
        {
            throw new ApplicationException("Access denied.  You (" + user + ") are not in the required role for the action selected." + " Application domain (" + domainName + ").");
        }

        /// <summary>
        /// <para> Check security for a user using current environment IPrincipal </para>
        /// <param name="roles">user roles allowed to perform action</param> 
        /// <exception cref="System.ApplicationException"/>
        /// </summary>
        public static void CheckSecurity(params string[] roles)
        {
            CheckSecurity(roles, false);
        }

        private static Hashtable GetUserCache()
        {
            if (userCache == null)
            {
                userCache = new Hashtable();
            }
            return userCache;
        }

        private static Hashtable GetUserRoleCache()
        {
            if (userRoleCache == null)
            {
                userRoleCache = new Hashtable();
                LoadUsers();
            }
            return userRoleCache;
        }

        private static Hashtable GetAdminUserCache()
        {
            if (adminUserCache == null)
            {
                adminUserCache = new Hashtable();
            }
            return adminUserCache;
        }

        private static void CheckUserAppSecurity(System.Security.Principal.GenericPrincipal gp, string[] roles)
        {
            for (int i = 0; i < roles.Length; i++)
            {
                if (gp.Identity.Name.IndexOf(@"\") < 0)
                {
                    string newName = System.Environment.MachineName.ToLower() + @"\" + gp.Identity.Name.ToString().ToLower();
                    if (GetUserRoleCache().Contains(roles[i].ToLower() + newName))
                    {
                        return;
                    }
                }

                if (GetUserRoleCache().Contains(roles[i].ToLower() + gp.Identity.Name.ToString().ToLower()))
                {
                    return;
                }
            }

            SecurityError(AppDomain, gp.Identity.Name);
        }

        /// <summary>
        /// <para> Check security for a user using current environment IPrincipal </para>
        /// <param name="roles">user roles allowed to perform action</param> 
        /// <exception cref="System.ApplicationException"/>
        /// </summary>
        public static void CheckSecurity(string[] roles, bool cache)
        {
            // The instance is only needed for the instance method Demand.
            if (sec == null)
            {
                sec = new Authorize();
            }
            // The cast throws InvalidCastException when the current principal is not a
            // GenericPrincipal.
            System.Security.Principal.GenericPrincipal gp = (System.Security.Principal.GenericPrincipal)(System.Threading.Thread.CurrentPrincipal);

            // A caller running as the process's own Windows account is always allowed.
            if (WindowsIdentity.GetCurrent().Name == gp.Identity.Name)
            {
                MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. Current identity.");
                return;
            }

            if (gp.Identity.Name == "NT AUTHORITY\\SYSTEM")
            {
                MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. Local System.");
                return;
            }

            // An empty identity is allowed only when the app domain's friendly name is one of the
            // two service executables.
            if ((gp.Identity.Name.Length == 0 && System.AppDomain.CurrentDomain.FriendlyName.ToLower() == "esservice.exe") || (gp.Identity.Name.Length == 0 && System.AppDomain.CurrentDomain.FriendlyName.ToLower() == "esservicedt.exe"))
            {
                MyTrace.WriteLineInfo(gp.Identity.Name + " No identity esservice.exe request.");
                return;
            }

            if (CheckAllowUser(gp))
            {
                MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. CheckAllowUser.");
                return;
            }

            string[] identityParts = gp.Identity.Name.Split('\\');
            if (identityParts.Length == 2)
            {
                if (GetAdminUserCache().ContainsKey(identityParts[1]))
                {
                    MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. AdminUserCache.");
                    return;
                }

                // Directory failures are traced and checking carries on to the role checks rather
                // than denying at this point.
                try
                {
                    if (DirectoryUtil.IsInGroup(AppDomain, identityParts[1], "administrators"))
                    {
                        if (!GetAdminUserCache().ContainsKey(identityParts[1]))
                        {
                            GetAdminUserCache().Add(identityParts[1], identityParts[1]);
                        }
                        MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed Administrator.");
                        return;
                    }
                }
                catch (System.Exception)
                {
                    MyTrace.WriteLineError("Unable to check DirectoryUtil for 'administrators'.");
                }
            }

            // Called for its side effect: the first call loads role data and sets userAppSecurity.
            GetUserRoleCache();

            if (userAppSecurity == true)
            {
                // Throws on denial, so the trace below only runs for allowed users.
                CheckUserAppSecurity(gp, roles);
                MyTrace.WriteLineInfo(gp.Identity.Name + " Allowed. User role cache.");
                return;
            }

            // A cached role that equals one of the requested roles allows at once. Otherwise
            // Demand asks the directory again and throws if no role matches, without updating the
            // cache.
            if (GetUserCache().Contains(gp.Identity.Name))
            {
                string userCacheRole = (string)GetUserCache()[gp.Identity.Name];

                for (int i = 0; i < roles.Length; i++)
                {
                    if (roles[i] == userCacheRole)
                    {
                        return;
                    }
                }

                sec.Demand(AppDomain, gp.Identity.Name, roles);
                return;
            }

            // Throws when no role matches, so nothing is cached for denied users.
            string checkingLocalRole = sec.Demand(AppDomain, gp.Identity.Name, roles);

            if (!GetUserCache().Contains(gp.Identity.Name))
            {
                if (cache == true)
                {
                    GetUserCache().Remove(gp.Identity.Name);
                }
                GetUserCache().Add(gp.Identity.Name, checkingLocalRole);
                MyTrace.WriteLineInfo("User cache entry (" + gp.Identity.Name + ").");
            }
        }

        /// <summary>
        /// Unlike CheckSecurity, this only asks UserRoleReader about each role and returns a flag,
        /// with no caches and no exception on denial.
        /// </summary>
        public static bool IsInRole(string[] roles)
        {
            System.Security.Principal.GenericPrincipal gp = (System.Security.Principal.GenericPrincipal)(System.Threading.Thread.CurrentPrincipal);

            string name = gp.Identity.Name;

            for (int i = 0; i < roles.Length; i++)
            {
                if (UserRoleReader.IsInRole(name, roles[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the current identity's cached Demand result, so its next check goes to the
        /// directory again.
        /// </summary>
        public static void RemoveFromCache()
        {
            System.Security.Principal.GenericPrincipal gp = (System.Security.Principal.GenericPrincipal)(System.Threading.Thread.CurrentPrincipal);

            if (GetUserCache().Contains(gp.Identity.Name))
            {
                GetUserCache().Remove(gp.Identity.Name);
            }
        }

        /// <summary>
        /// Matches when the name equals the setting or ends with it right after a backslash, and
        /// "all" matches everyone. For "corp\ann", the setting "ann" gives start 5, preceded by
        /// '\', and matches; "nn" gives start 6, preceded by 'a', and fails.
        /// </summary>
        public static bool CheckAllowUser(System.Security.Principal.GenericPrincipal gp)
        {
            // Allow, but only check once per session
            if (allowUser == null)
            {
                allowUser = Configuration.GetStringAppSetting("AllowUser", "true").Trim().ToLower();
            }

            if (allowUser == null)
            {
                return false;
            }

            if (allowUser == "all")
            {
                return true;
            }

            if (allowUser.Length == 0)
            {
                return false;
            }

            // Match the whole identity name or the whole account part after the domain
            string name = gp.Identity.Name.ToLower();
            if (name.EndsWith(allowUser))
            {
                int start = name.Length - allowUser.Length;
                // A setting that itself begins with a backslash matches any name ending in it,
                // such as "\ann" for "corp\ann".
                if (start == 0 || name[start - 1] == '\\' || allowUser[0] == '\\')
                {
                    return true;
                }
            }

            return false;
        }

        public string Demand(string domainName, string name, string[] roles)
        {
            if (name.IndexOf(@"\") > 0)
            {
                name = name.Split(new char[] { '\\' })[1];
            }

            for (int i = 0; i < roles.Length; i++)
            {
                if (DirectoryUtil.IsInGroup(domainName, name, roles[i]))
                {
                    return roles[i];
                }
            }

            // The message reports AppDomain and the account part of the name.
            SecurityError(AppDomain, name);

            // unreachable - keeps compiler happy
            return null;
        }

    }
}
