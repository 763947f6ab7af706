using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One operation of a step, under the step's tree node: lists that operation.
    /// </summary>
    public class StepOperationNode : BaseNode
    {
        public StepOperationNode(string appName, string operationName)
            : base(appName, ObjectTypes.Operation, FacadeUrl.Operations, ToolBarImages.iltbOperations, operationName)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmOperation(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
