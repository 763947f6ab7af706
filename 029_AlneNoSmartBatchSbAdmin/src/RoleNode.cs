/*
 * Represents one security role, whose list holds the users given that role. It gets them by
 * filtering every user-role pair from SecurityNode.UserRoles by the role name. Deleting removes
 * the selected users' pairs one at a time and then refreshes the list.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One role under Security: lists the users given that role.
    /// </summary>
    public class RoleNode : BaseNode
    {
        public RoleNode(string appName, string roleName)
            : base(appName, ObjectTypes.ApplicationGroup, FacadeUrl.UserRoles, ToolBarImages.iltbSecurity, roleName)
        {
        }

        protected override string[] ListColumns()
        {
            return new string[] { "User Name", "Domain", "Modified By", "Modified Date" };
        }

        protected override ArrayList Rows()
        {
            ArrayList rows = new ArrayList();
            // Every user-role pair is fetched and filtered here, so the work grows with the total
            // number of pairs, not with this role's users.
            foreach (UserRoleData urd in SecurityNode.UserRoles.Items().Values)
            {
                if (urd.RoleName == objectName)
                    rows.Add(new string[] { urd.UserName, urd.DomainName, urd.ModUser, urd.ModDate.ToString() });
            }
            return rows;
        }

        public override void ShowForm(bool isNew)
        {
            new FrmSecurity(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        /// <summary>
        /// Takes the role from the selected users after the user agrees.
        /// </summary>
        public override void DeleteListNode()
        {
            if (MessageBox.Show("Remove the selected users (" + Lv.SelectedItems.Count + ") from role " + objectName + "?",
                    Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            IUserRoles userRoles = SecurityNode.UserRoles;
            foreach (ListViewItem item in Lv.SelectedItems)
            {
                try
                {
                    // The pair is looked up by the domain in the second column and the user name
                    // in the first, the order in which Rows builds each row.
                    userRoles.Delete(userRoles.Item(item.SubItems[1].Text, item.Text, objectName));
                }
                catch (Exception e)
                {
                    // A failure is reported for that user and the loop goes on, so the other
                    // selected users are still removed before the list is refreshed.
                    RemoteRequest.ProcessError(item.Text, e);
                }
            }
            RefreshList();
        }
    }
}
