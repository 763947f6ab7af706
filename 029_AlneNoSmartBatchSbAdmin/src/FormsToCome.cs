// Placeholders, so that the main window builds and runs, for the object forms and the diagram
// that are written next (issue 11): each has only the constructors and members its callers use
// and shows an empty dialog. Replace each one here by the real class in its own file.
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.SbAdmin
{
    public class FrmOperation : KryptonForm
    {
        internal static FormWindowState editorWindowState = FormWindowState.Normal;
        internal static Size editorSize = new Size(FrmMain.lvMainDefaultHeight, FrmMain.lvMainDefaultHeight);
        internal static Point editorLocation = Point.Empty;
        internal static bool buildTabVisible = false;
        internal static Size buildTabSize = new Size(750, 200);

        public FrmOperation() { }
        public FrmOperation(OperationData operationData, ImageList il) { }
        public FrmOperation(TreeView tv, ListView lv, string name, OperationNode node) { }
        public FrmOperation(TreeView tv, ListView lv, string name, StepOperationNode node) { }
    }

    public class FrmStep : KryptonForm
    {
        public FrmStep() { }
        public FrmStep(StepData stepData, ImageList il) { }
        public FrmStep(string name, StepNode node) { }
        public FrmStep(string name, StepStepNode node) { }
        public FrmStep(string name, JobStepNode node) { }
    }

    public class FrmJob : KryptonForm
    {
        public FrmJob() { }
        public FrmJob(JobData jobData, ImageList il) { }
        public FrmJob(string name, JobNode node) { }
        public FrmJob(string name, JobJobNode node) { }
    }

    public class FrmSchedule : KryptonForm
    {
        public FrmSchedule(TreeView tv, ListView lv, string name, ScheduleNode node) { }
    }

    public class FrmAlertList : KryptonForm
    {
        public FrmAlertList(TreeView tv, ListView lv, string name, AlertNode node) { }
    }

    public class FrmDependency : KryptonForm
    {
        public FrmDependency(TreeView tv, ListView lv, string name, DependencyNode node) { }
    }

    public class FrmParamGroups : KryptonForm
    {
        public FrmParamGroups(TreeView tv, ListView lv, string name, ParameterGroupNode node) { }
    }

    public class FrmManageOperators : KryptonForm
    {
        public FrmManageOperators(TreeView tv, ListView lv, string name, OperatorNode node) { }
    }

    public class FrmParameters : KryptonForm
    {
        public FrmParameters(TreeView tv, ListView lv, ParameterNode node, bool isNew) { }
    }

    public class FrmComputerGroups : KryptonForm
    {
        public FrmComputerGroups(string name, ComputerGroupNode node) { }
        public FrmComputerGroups(string name, ComputerGroupGroupsNode node) { }
    }

    public class FrmSecurity : KryptonForm
    {
        public FrmSecurity(string name, RoleNode node) { }
    }

    public class FrmServiceSettings : KryptonForm
    {
    }

    public class FrmNotifyTest : KryptonForm
    {
        public FrmNotifyTest(string appName) { }
    }

    public class FrmLvParams : KryptonForm
    {
        public FrmLvParams(string appName, Point location, KryptonTextBox tb, bool replaceAll) { }
    }

    public class DiagramViewControl : UserControl
    {
        internal static FrmDiagramColors frmColors = new FrmDiagramColors();

        internal void DiagramOperation(string name) { }
        internal void DiagramStep(string name) { }
        internal void DiagramJob(string name) { }
        internal void DiagramDependencies(string name) { }
        internal void DiagramDependencies(string name, string objectType, string objectName) { }
    }
}
