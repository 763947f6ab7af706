using System;
using System.Collections;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Security node: lists the roles with the number of users in each; expanding it shows
    /// one node per role.
    /// </summary>
    public class SecurityNode : BaseNode
    {
        public SecurityNode(string appName)
            : base(appName, ObjectTypes.ApplicationGroup, FacadeUrl.UserRoles, ToolBarImages.iltbSecurity, null)
        {
        }

        internal static IUserRoles UserRoles
        {
            get { return (IUserRoles)Activator.GetObject(typeof(IUserRoles), Remote.Url(FacadeUrl.UserRoles.ToString())); }
        }

        protected override string[] ListColumns()
        {
            return new string[] { "Role Name", "Users" };
        }

        protected override ArrayList Rows()
        {
            SortedList userRoles = UserRoles.Items();
            ArrayList rows = new ArrayList();
            foreach (string role in Enum.GetNames(typeof(SecurityRoles)))
            {
                int users = 0;
                foreach (UserRoleData urd in userRoles.Values)
                {
                    if (urd.RoleName == role)
                        users++;
                }
                rows.Add(new string[] { role, users.ToString() });
            }
            return rows;
        }

        public void SecurityNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Expand(e.Node, Enum.GetNames(typeof(SecurityRoles)), name => new RoleNode(appName, name), false);
        }

        public override void DeleteListNode()
        {
        }
    }
}
