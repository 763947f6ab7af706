using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One step under the Steps folder: lists that step; expanding it shows its operations.
    /// </summary>
    public class StepStepNode : BaseNode
    {
        public StepStepNode(string appName, string stepName)
            : base(appName, ObjectTypes.Step, FacadeUrl.Steps, ToolBarImages.iltbSteps, stepName)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmStep(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void StepStepNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            ExpandStepOperations(e.Node);
        }
    }
}
