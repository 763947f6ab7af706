using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One step of a job: lists that step; expanding it shows the step's operations.
    /// </summary>
    public class JobStepNode : BaseNode
    {
        public JobStepNode(string appName, string stepName)
            : base(appName, ObjectTypes.Step, FacadeUrl.Steps, ToolBarImages.iltbSteps, stepName)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmStep(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void JobStepNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            ExpandStepOperations(e.Node);
        }
    }
}
