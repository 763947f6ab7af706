/*
 * Tree node for one computer group that opens the group's form and, when expanded, adds one child
 * node per computer in the group's data. Each child keeps this group's name.
 */
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One computer group: lists that group; expanding it shows its computers.
    /// </summary>
    public class ComputerGroupGroupsNode : BaseNode
    {
        public ComputerGroupGroupsNode(string appName, string groupName)
            : base(appName, ObjectTypes.ComputerGroup, FacadeUrl.ComputerGroups, ToolBarImages.iltbComputerGroups, groupName)
        {
        }

        public override void ShowForm(bool isNew)
        {
            // A new group opens the form with no name. Otherwise the name selected in the list is
            // edited.
            new FrmComputerGroups(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void ComputerGroupNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            ComputerGroupData group = (ComputerGroupData)Facade.Item(appName, objectName);
            Expand(e.Node, group.Computers, name => new ComputerGroupComputerNode(appName, objectName, name), false);
        }
    }
}
