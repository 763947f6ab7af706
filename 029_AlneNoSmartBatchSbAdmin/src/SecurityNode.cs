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

        /// <summary>
        /// The roles, in the order of SecurityRoles, under the names the server's role check
        /// (UserRoleListManager.IsInRole) looks up: the product's name and the role's words.
        /// </summary>
        internal static string[] RoleNames
        {
            get
            {
                string product = Application.ProductName.Split(' ')[0];
                string[] words = { "administrator", "operators", "monitor users", "monitor and control users", "end users", "end users view only" };
                return Array.ConvertAll(words, w => product + " " + w);
            }
        }

        internal static IUserRoles UserRoles
        {
            get { return StatusScheduleNode.FacadeClass<IUserRoles>(FacadeUrl.UserRoles); }
        }

        protected override string[] ListColumns()
        {
            return new string[] { "Role Name", "Users" };
        }

        protected override ArrayList Rows()
        {
            SortedList userRoles = UserRoles.Items();
            ArrayList rows = new ArrayList();
            foreach (string role in RoleNames)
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
            Expand(e.Node, RoleNames, name => new RoleNode(appName, name), false);
        }

        public override void DeleteListNode()
        {
        }
    }
}
