using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One computer of a computer group: lists that computer. Its properties are those of the
    /// group.
    /// </summary>
    public class ComputerGroupComputerNode : BaseNode
    {
        private string groupName;

        public ComputerGroupComputerNode(string appName, string groupName, string computerName)
            : base(appName, ObjectTypes.Computer, FacadeUrl.ComputerGroups, ToolBarImages.iltbComputerGroups, computerName)
        {
            this.groupName = groupName;
        }

        protected override int ImageIndex
        {
            get { return nodeData.Il.Images.IndexOfKey("Computer"); }
        }

        protected override ArrayList Rows()
        {
            ArrayList rows = new ArrayList();
            foreach (ComputerGroupComputerData computer in ((ComputerGroupData)Facade.Item(appName, groupName)).Computers)
            {
                if (computer.ComputerName == objectName)
                    rows.Add(Row(computer));
            }
            return rows;
        }

        public override void ShowForm(bool isNew)
        {
            new FrmComputerGroups(groupName, (ComputerGroupGroupsNode)treeNode.Parent.Tag).ShowDialog(nodeData.FrmMain);
        }

        /// <summary>
        /// A computer leaves its group in the group's form, not here.
        /// </summary>
        public override void DeleteListNode()
        {
        }
    }
}
