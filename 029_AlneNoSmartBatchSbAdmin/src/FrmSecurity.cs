/*
 * Edits one user's membership in a role, read from and written to SecurityNode.UserRoles. ShowItem
 * keeps the record as it was read in original, CollectItem builds a fresh record from the fields,
 * and Store compares the two before writing.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// A user's role: the domain and user given the role. A changed user or role is given the
    /// new role before the old one is taken.
    /// </summary>
    public class FrmSecurity : FrmObject
    {
        internal KryptonComboBox cbRole = Combo(false, SecurityNode.RoleNames);
        internal KryptonTextBox txtDomain = new KryptonTextBox();
        private string roleName;
        private UserRoleData original;

        public FrmSecurity(string name, RoleNode node)
            : base("Security", FacadeUrl.UserRoles, name, node)
        {
            roleName = node.ObjectName;
            TableLayoutPanel page = AddPage("General");
            Add(page, "Role:", cbRole);
            Add(page, "Domain:", txtDomain);
            Add(page, "User Name:", txtName);
            Open();
        }

        protected override IData Read()
        {
            // Matches on the user name and the node's role only; the domain is not compared, and
            // the first match wins.
            foreach (UserRoleData urd in SecurityNode.UserRoles.Items().Values)
                if (urd.UserName == name && urd.RoleName == roleName)
                    return urd;
            return null;
        }

        protected override void ShowItem()
        {
            original = (UserRoleData)item;
            Select(cbRole, (original == null) ? roleName : original.RoleName);
            // A new entry defaults to the current user's domain.
            txtDomain.Text = (original == null) ? Environment.UserDomainName : original.DomainName;
        }

        protected override void CollectItem()
        {
            UserRoleData d = new UserRoleData();
            d.RoleName = cbRole.Text;
            d.DomainName = txtDomain.Text;
            d.UserName = txtName.Text;
            item = d;
        }

        protected override void Store()
        {
            UserRoleData d = (UserRoleData)item;
            IUserRoles userRoles = SecurityNode.UserRoles;
            // A record with no changes is not written again.
            if (original != null && original.DomainName == d.DomainName && original.UserName == d.UserName && original.RoleName == d.RoleName)
                return;
            // Because Add comes before Delete, a failing Add leaves the old entry in place.
            userRoles.Add(d);
            if (original != null)
                userRoles.Delete(original);
            // The stored record becomes the base for the next comparison, so saving again without
            // edits writes nothing.
            original = d;
        }
    }
}
