/*
 * Maps each security role to a role name read from application settings, with the setting key
 * built from the enum member name plus "Role" and "unknown" passed as the second argument. Each
 * named property reads its setting on every access, while All gathers all six into an array built
 * on first use and returns that same array afterwards.
 */
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Security
{
    /// <summary>
    /// The member order fixes each role's slot in All, because the members are cast to ints and
    /// used as array indexes.
    /// </summary>
    public enum SecurityRoles { Administrators, Operators, MonitorUsers, MonitorAndControlUsers, EndUsers, EndUsersViewOnly };

    public struct Roles
    {
        private static string[] all = null;
        public static string Administrators
        {
            get
            {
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
            get { return Configuration.GetStringAppSetting(SecurityRoles.MonitorAndControlUsers.ToString() + "Role", "unknown"); }
        }

        public static string EndUser
        {
            get
            {
                // The key comes from the plural enum name, so this reads "EndUsersRole" even
                // though the property is named EndUser.
                return Configuration.GetStringAppSetting(SecurityRoles.EndUsers.ToString() + "Role", "unknown");
            }
        }

        public static string EndUserViewOnly
        {
            get
            {
                return Configuration.GetStringAppSetting(SecurityRoles.EndUsersViewOnly.ToString() + "Role", "unknown");
            }
        }

        public static string[] All
        {
            get
            {
                // The array is filled only on the first call, so later setting changes show up in
                // the single properties but not here.
                if (all == null)
                {
                    all = new string[6];
                    all[(int)SecurityRoles.Administrators] = Administrators;
                    all[(int)SecurityRoles.Operators] = Operators;
                    all[(int)SecurityRoles.MonitorUsers] = MonitorUsers;
                    all[(int)SecurityRoles.MonitorAndControlUsers] = MonitorAndControlUsers;
                    all[(int)SecurityRoles.EndUsers] = EndUser;
                    all[(int)SecurityRoles.EndUsersViewOnly] = EndUserViewOnly;
                }
                return all;
            }
        }
    }
}
