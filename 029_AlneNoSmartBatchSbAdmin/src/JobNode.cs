using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Jobs folder: lists the group's jobs; expanding it shows one node per job.
    /// </summary>
    public class JobNode : BaseNode
    {
        public JobNode(string appName)
            : base(appName, ObjectTypes.Job, FacadeUrl.Jobs, ToolBarImages.iltbJobs, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmJob(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void JobNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Expand(e.Node, Facade.Items(appName).Values, name => new JobJobNode(appName, name), true);
        }
    }
}
