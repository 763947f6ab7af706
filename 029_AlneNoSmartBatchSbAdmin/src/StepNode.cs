using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Steps folder: lists the group's steps; expanding it shows one node per step.
    /// </summary>
    public class StepNode : BaseNode
    {
        public StepNode(string appName)
            : base(appName, ObjectTypes.Step, FacadeUrl.Steps, ToolBarImages.iltbSteps, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmStep(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void StepNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Expand(e.Node, Facade.Items(appName).Values, name => new StepStepNode(appName, name), true);
        }
    }
}
