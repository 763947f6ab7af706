/*
 * Draws one operation, step or job as a Northwoods Go diagram laid out in fixed-width columns and
 * fixed-height rows. Every entry point goes through Draw. Draw clears the document and resets both
 * row counters, then places the object in column 2 through AddObject. After that it puts the
 * dependencies on that object in column 1, with any object each one waits for in column 0.
 * AddObject recurses rightwards through a job's steps and a step's operations and advances the
 * shared right-side row counter. A separate left-side counter advances for dependencies and the
 * schedule. The type, name and dependency last drawn are kept so the colour menu can redraw the
 * same diagram.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The diagram of an operation, step or job in place of the list: the object (highlighted)
    /// with its schedule and the dependencies it waits on at its left (each with the object it
    /// waits for), its steps and their operations in order at its right, and the object an
    /// operation runs on error. Right-clicking the background chooses the colours.
    /// </summary>
    public class DiagramViewControl : UserControl
    {
        /// <summary>
        /// Each column is 170 units wide and each row 70 high. AddNode turns column 2 at row offset
        /// 140 into position (360, 160).
        /// </summary>
        private const float ColumnWidth = 170;
        private const float RowHeight = 70;
        /// <summary>
        /// The object shown sits in column 2. Column 1 is left for its dependencies and schedule,
        /// and column 0 for the objects those dependencies wait on.
        /// </summary>
        private const int MainColumn = 2;

        /// <summary>
        /// Static, so one colour choice is shared by every diagram control and lasts between
        /// drawings.
        /// </summary>
        internal static FrmDiagramColors frmColors = new FrmDiagramColors();

        internal GoViewGradient view = new GoViewGradient();
        private string appName;
        private ObjectTypes shownType;
        private string shownName;
        private string shownDependency;
        /// <summary>
        /// Next free y offset for the main column and the columns to its right. AddObject advances
        /// it.
        /// </summary>
        private float row;
        /// <summary>
        /// Next free y offset in columns 0 and 1, shared by dependency nodes and the schedule node.
        /// </summary>
        private float leftRow;

        public DiagramViewControl()
        {
            view.Dock = DockStyle.Fill;
            view.MouseClick += new MouseEventHandler(view_MouseClick);
            Controls.Add(view);
        }

        internal void DiagramOperation(string name)
        {
            Draw(ObjectTypes.Operation, name, null);
        }

        internal void DiagramStep(string name)
        {
            Draw(ObjectTypes.Step, name, null);
        }

        internal void DiagramJob(string name)
        {
            Draw(ObjectTypes.Job, name, null);
        }

        /// <summary>
        /// The diagram of the object that the dependency holds back, the dependency highlighted.
        /// </summary>
        internal void DiagramDependencies(string name)
        {
            // The dependency is looked up in the current application. When Item returns null,
            // nothing is drawn.
            DependencyData dd = (DependencyData)Facade(FacadeUrl.Dependency).Item(FrmMain.CurrentAppName, name);
            if (dd != null)
                DiagramDependencies(name, dd.ObjectType, dd.ObjectName);
        }

        internal void DiagramDependencies(string name, string objectType, string objectName)
        {
            // The stored type must be the name of an ObjectTypes member, or Enum.Parse throws.
            Draw((ObjectTypes)Enum.Parse(typeof(ObjectTypes), objectType), objectName, name);
        }

        private static IFacade Facade(FacadeUrl url)
        {
            return RemoteRequest.Instance().GetFacadeObject(url.ToString());
        }

        private void Draw(ObjectTypes type, string name, string dependency)
        {
            // These four are kept so the Colors menu can redraw exactly this diagram.
            appName = FrmMain.CurrentAppName;
            shownType = type;
            shownName = name;
            shownDependency = dependency;
            view.Document.Clear();
            // Both sides start again from the top, so the previous drawing leaves no offset
            // behind.
            row = leftRow = 0;
            try
            {
                // Links from the main object to its steps or operations use the highlight colour.
                // Deeper levels get the normal colour through the recursion.
                GoNode main = AddObject(type, name, MainColumn, frmColors.btnLinkHilightX.SelectedColor);
                main.BrushColor = frmColors.btnlHilightIconX.SelectedColor;
                foreach (DependencyData dd in Facade(FacadeUrl.Dependency).Items(appName).Values)
                {
                    // Only dependencies holding back this very object are drawn. The type is
                    // compared by its enum name.
                    if (dd.ObjectType != type.ToString() || dd.ObjectName != name)
                        continue;
                    GoNode node = AddNode(new SbIconicNode(), dd.Name, ObjectTypes.Dependency, 1, leftRow);
                    // The dependency that DiagramDependencies asked for gets the highlight colour,
                    // marking which one led to this diagram.
                    Link(node, main, (dd.Name == dependency) ? frmColors.btnLinkHilightX.SelectedColor : frmColors.btnDependsLinkX.SelectedColor);
                    // An object-to-object dependency also shows the object it waits for, one
                    // column further left on the same row.
                    if (dd.DependencyType == DependencyTypes.ObjectToObject)
                        Link(AddNode(new SbIconicNode(), dd.CompObjectName, (ObjectTypes)Enum.Parse(typeof(ObjectTypes), dd.CompObjectType), 0, leftRow), node,
                             frmColors.btnDependsLinkX.SelectedColor);
                    leftRow += RowHeight;
                }
            }
            catch (Exception e)
            {
                // A failure while fetching data or parsing a type is reported under the shown
                // name. Nodes added before the failure stay in the view.
                RemoteRequest.ProcessError(name, e);
            }
        }

        /// <summary>
        /// Adds an object in the column at the next free row, and after it (in the next column)
        /// the steps or operations it runs, linked in the colour given; the object shown first
        /// also gets its schedule.
        /// </summary>
        private GoNode AddObject(ObjectTypes type, string name, int column, Color link)
        {
            GoNode node = AddNode(new SbIconicNode(), name, type, column, row);
            // The facade URL name is the type name plus "s", so Job gives Jobs. A type with no
            // matching FacadeUrl member makes Enum.Parse throw.
            IData data = Facade((FacadeUrl)Enum.Parse(typeof(FacadeUrl), type + "s")).Item(appName, name);
            // The row this object started on, used below to tell whether anything was placed to
            // its right.
            float top = row;
            string schedName = null;
            if (data is JobData)
            {
                schedName = ((JobData)data).SchedName;
                // Each step is placed by a recursive call that advances row itself. The steps
                // therefore stack down the next column while the job stays on its first row.
                foreach (JobStepData jsd in ((JobData)data).JobSteps.Values)
                    Link(node, AddObject(ObjectTypes.Step, jsd.StepName, column + 1, frmColors.btnNormalLinkX.SelectedColor), link);
            }
            else if (data is StepData)
            {
                schedName = ((StepData)data).SchedName;
                foreach (StepOperationData sod in ((StepData)data).StepOperations.Values)
                    Link(node, AddObject(ObjectTypes.Operation, sod.OperationName, column + 1, frmColors.btnNormalLinkX.SelectedColor), link);
            }
            else if (data is OperationData)
            {
                OperationData od = (OperationData)data;
                schedName = od.SchedName;
                // An on-error target is drawn only when both its name and type are non-empty. It
                // goes on this object's row, one column right.
                if (od.OnErrorObjectName.Length != 0 && od.OnErrorObjectType.Length != 0)
                {
                    Link(node, AddNode(new SbIconicNode(), od.OnErrorObjectName, (ObjectTypes)Enum.Parse(typeof(ObjectTypes), od.OnErrorObjectType), column + 1, row),
                         frmColors.btnErrorLinkX.SelectedColor);
                    row += RowHeight;
                }
            }
            // An object with nothing to its right still takes one row. For example, a lone
            // operation at row 0 moves row to 70 for its next sibling.
            if (row == top)
                row += RowHeight;
            if (column == MainColumn && schedName != null && schedName.Length != 0 && schedName != "<none>")
            {
                ScheduleData sd = (ScheduleData)Facade(FacadeUrl.Schedules).Item(appName, schedName);
                Link(AddNode(new DvSchedule(sd), schedName, ObjectTypes.Schedule, 1, leftRow), node, frmColors.btnNormalLinkX.SelectedColor);
                leftRow += RowHeight;
            }
            return node;
        }

        private GoNode AddNode(SbIconicNode node, string text, ObjectTypes type, int column, float y)
        {
            node.Text = text;
            node.Icon = FrmMain.MyFrmMain.ilToolBar.Images[type.ToString()];
            // Column and row offsets become absolute positions with a 20-unit margin.
            node.Position = new PointF(20 + column * ColumnWidth, 20 + y);
            view.Document.Add(node);
            return node;
        }

        private void Link(GoNode from, GoNode to, Color color)
        {
            GoLink link = new GoLink();
            link.FromPort = from.Port;
            link.ToPort = to.Port;
            link.PenColor = color;
            link.PenWidth = 2;
            view.Document.Add(link);
        }

        private void view_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a right click on empty background opens the menu. Clicks on a node or link are
            // ignored here.
            if (e.Button != MouseButtons.Right || view.Document.PickObject(view.ConvertViewToDoc(e.Location)) != null)
                return;
            ContextMenuStrip cm = new ContextMenuStrip();
            cm.Items.Add("Colors", null, delegate
            {
                frmColors.ShowDialog(this);
                // A null shownName means nothing has been drawn yet, so there is nothing to
                // redraw.
                if (shownName != null)
                    Draw(shownType, shownName, shownDependency);
            });
            cm.Show(view, e.Location);
        }
    }
}
