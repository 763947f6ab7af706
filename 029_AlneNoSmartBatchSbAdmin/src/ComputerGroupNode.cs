using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Computer Groups folder: lists the group's computer groups; expanding it shows one node
    /// per computer group.
    /// </summary>
    public class ComputerGroupNode : BaseNode
    {
        public ComputerGroupNode(string appName)
            : base(appName, ObjectTypes.ComputerGroup, FacadeUrl.ComputerGroups, ToolBarImages.iltbComputerGroups, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmComputerGroups(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void ComputerGroupNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Expand(e.Node, Facade.Items(appName).Values, name => new ComputerGroupGroupsNode(appName, name), true);
        }
    }
}
