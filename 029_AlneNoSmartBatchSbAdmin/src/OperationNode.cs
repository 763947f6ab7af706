using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Operations folder of an application group: lists the group's operations.
    /// </summary>
    public class OperationNode : BaseNode
    {
        public OperationNode(string appName)
            : base(appName, ObjectTypes.Operation, FacadeUrl.Operations, ToolBarImages.iltbOperations, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmOperation(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
