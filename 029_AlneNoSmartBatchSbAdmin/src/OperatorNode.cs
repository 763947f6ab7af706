/*
 * Represents the Operators folder of a group, bound to the operators facade. Its form gets the
 * tree, the list, this node and null instead of a name when a new operator is wanted.
 */
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Operators folder: lists the group's operators.
    /// </summary>
    public class OperatorNode : BaseNode
    {
        public OperatorNode(string appName)
            : base(appName, ObjectTypes.Operator, FacadeUrl.Operators, ToolBarImages.iltbOperators, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmManageOperators(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
