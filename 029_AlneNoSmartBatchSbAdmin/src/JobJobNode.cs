using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// One job under the Jobs folder: lists that job; expanding it shows the job's steps.
    /// </summary>
    public class JobJobNode : BaseNode
    {
        public JobJobNode(string appName, string jobName)
            : base(appName, ObjectTypes.Job, FacadeUrl.Jobs, ToolBarImages.iltbJobs, jobName)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmJob(isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }

        public void JobJobNode_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            JobData job = (JobData)Facade.Item(appName, objectName);
            Expand(e.Node, job.JobSteps.Values, name => new JobStepNode(appName, name), true);
        }
    }
}
