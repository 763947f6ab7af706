using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// What the tree nodes share: a node lists the objects of one type from the type's facade in
    /// the main list (all of the group's, or only its own object when objectName is set), enables
    /// the type's toolbar button, fills the context menus, deletes and refreshes.
    /// </summary>
    public abstract class BaseNode : INode
    {
        private const int ColumnWidth = 120;
        private static int topIndex = 0;

        protected string appName;
        protected string objectName;
        protected ObjectTypes objectType;
        protected FacadeUrl url;
        protected ToolBarImages button;
        protected NodeData nodeData = NodeData.GetNodeDataInstance();
        protected TreeNode treeNode;
        private bool expandable;

        protected BaseNode(string appName, ObjectTypes objectType, FacadeUrl url, ToolBarImages button, string objectName)
        {
            this.appName = appName;
            this.objectType = objectType;
            this.url = url;
            this.button = button;
            this.objectName = objectName;
        }

        public string AppName
        {
            get { return appName; }
        }

        internal string ObjectName
        {
            get { return objectName; }
        }

        protected IFacade Facade
        {
            get { return RemoteRequest.Instance().GetFacadeObject(url.ToString()); }
        }

        protected TreeView Tv
        {
            get { return nodeData.Tv; }
        }

        protected ListView Lv
        {
            get { return nodeData.Lv; }
        }

        /// <summary>
        /// The tree image: that of the node's toolbar button.
        /// </summary>
        protected virtual int ImageIndex
        {
            get { return nodeData.TbMain.Items[(int)button].ImageIndex; }
        }

        /// <summary>
        /// Keeps the first visible row, so that the next fill of the list shows it again.
        /// </summary>
        public static void SaveScrollPosition(ListView lv)
        {
            topIndex = (lv.TopItem == null) ? 0 : lv.TopItem.Index;
        }

        /// <summary>
        /// Adds a child tree node for node; an expandable one gets the "Empty" placeholder until
        /// it is expanded.
        /// </summary>
        internal TreeNode AddTreeNode(TreeNodeCollection parent, string text, BaseNode node, bool expandable)
        {
            TreeNode tn = new TreeNode(text);
            tn.Tag = node;
            tn.ImageIndex = node.ImageIndex;
            tn.SelectedImageIndex = node.ImageIndex;
            if (expandable)
                tn.Nodes.Add(FrmMain.GetEmptyNode());
            node.treeNode = tn;
            node.expandable = expandable;
            parent.Add(tn);
            return tn;
        }

        /// <summary>
        /// Replaces the "Empty" placeholder of an expanding tree node with one child per object;
        /// children already loaded stay.
        /// </summary>
        protected void Expand(TreeNode node, ICollection objects, Func<string, BaseNode> child, bool expandable)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
                return;
            node.Nodes.Clear();
            foreach (object o in objects)
            {
                string name = NameOf(o);
                AddTreeNode(node.Nodes, name, child(name), expandable);
            }
        }

        /// <summary>
        /// Expands a step's tree node to its operations, in their order in the step.
        /// </summary>
        protected void ExpandStepOperations(TreeNode node)
        {
            StepData step = (StepData)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString()).Item(appName, objectName);
            Expand(node, step.StepOperations.Values, name => new StepOperationNode(appName, name), false);
        }

        private static string NameOf(object o)
        {
            if (o is string)
                return (string)o;
            if (o is JobStepData)
                return ((JobStepData)o).StepName;
            if (o is StepOperationData)
                return ((StepOperationData)o).OperationName;
            return Row(o)[0];
        }

        /// <summary>
        /// The rows listed: the group's objects, or the node's own object.
        /// </summary>
        protected virtual ArrayList Rows()
        {
            ArrayList rows = new ArrayList();
            if (objectName == null)
            {
                foreach (object data in Facade.Items(appName).Values)
                    rows.Add(Row(data));
            }
            else
                rows.Add(Row(Facade.Item(appName, objectName)));
            return rows;
        }

        protected virtual string[] ListColumns()
        {
            return Columns(objectType);
        }

        public virtual void FillList(string appName)
        {
            this.appName = appName;
            Fill(Lv, ListColumns(), null);
            AddContextMenus();
        }

        /// <summary>
        /// Lists Rows under the columns, made with the given widths (or a default) when the list
        /// has other columns. A failing facade call is reported, leaves the list empty and returns
        /// false.
        /// </summary>
        protected bool Fill(ListView lv, string[] columns, int[] widths)
        {
            bool listed = false;
            lv.BeginUpdate();
            try
            {
                lv.Items.Clear();
                lv.View = View.Details;
                if (lv.Columns.Count != columns.Length || lv.Columns[0].Text != columns[0])
                {
                    lv.Columns.Clear();
                    for (int i = 0; i < columns.Length; i++)
                        lv.Columns.Add(columns[i], (widths == null) ? ColumnWidth : widths[i]);
                }
                foreach (string[] row in Rows())
                    AddRow(lv, row);
                listed = true;
            }
            catch (Exception e)
            {
                RemoteRequest.ProcessError(objectType.ToString(), e);
            }
            finally
            {
                lv.EndUpdate();
            }
            nodeData.FrmMain.sbListCount.Text = lv.Items.Count.ToString();
            if (topIndex > 0 && topIndex < lv.Items.Count)
                lv.EnsureVisible(topIndex);
            topIndex = 0;
            return listed;
        }

        /// <summary>
        /// Adds a row in the list colours, alternating the back colour.
        /// </summary>
        protected static ListViewItem AddRow(ListView lv, string[] row)
        {
            ListViewItem item = new ListViewItem(row);
            item.BackColor = (lv.Items.Count % 2 == 0) ? FrmMain.LvBackColor : FrmMain.LvBackAltColor;
            item.ForeColor = FrmMain.LvForeColor;
            lv.Items.Add(item);
            return item;
        }

        /// <summary>
        /// The first column is the type's name followed by "Name", e.g. "Operation Name"; FrmMain
        /// and FrmRunbook read the object type from it.
        /// </summary>
        internal static string[] Columns(ObjectTypes type)
        {
            string name = type.ToString() + " Name";
            switch (type)
            {
                case ObjectTypes.Operation:
                    return new string[] { name, "Description", "Computer Group", "Schedule", "Next Run", "Enabled", "Modified By", "Modified Date" };
                case ObjectTypes.Step:
                case ObjectTypes.Job:
                    return new string[] { name, "Description", "Schedule", "Next Run", "Enabled", "Modified By", "Modified Date" };
                case ObjectTypes.Schedule:
                    return new string[] { name, "Description", "Frequency", "Start Time", "Next Run", "Enabled", "Modified By", "Modified Date" };
                case ObjectTypes.Dependency:
                    return new string[] { name, "Description", "Type", "Object Type", "Object Name", "Enabled", "Modified By", "Modified Date" };
                case ObjectTypes.ComputerGroup:
                    return new string[] { name, "Description", "Type", "Computers", "Modified By", "Modified Date" };
                case ObjectTypes.Computer:
                    return new string[] { name, "Computer Group", "Enabled", "Max Operations", "Status", "Modified By", "Modified Date" };
                case ObjectTypes.Parameter:
                    return new string[] { name, "Description", "Value", "Type", "Modified By", "Modified Date" };
                case ObjectTypes.Operator:
                    return new string[] { name, "E-mail Address", "Pager Address", "Enabled", "Modified By", "Modified Date" };
                case ObjectTypes.ApplicationGroup:
                    return new string[] { name, "Description", "Archive Location", "Modified By", "Modified Date" };
                default:
                    return new string[] { name, "Description", "Modified By", "Modified Date" };
            }
        }

        /// <summary>
        /// The row of one object, in the order of Columns.
        /// </summary>
        internal static string[] Row(object data)
        {
            if (data is OperationData)
            {
                OperationData d = (OperationData)data;
                return new string[] { d.Name, d.Description, d.ComputerGroup, d.SchedName, NextRun(d.NextRunDate), d.Enabled.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is StepData)
            {
                StepData d = (StepData)data;
                return new string[] { d.Name, d.Description, d.SchedName, NextRun(d.NextRunDate), d.Enabled.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is JobData)
            {
                JobData d = (JobData)data;
                return new string[] { d.Name, d.Description, d.SchedName, NextRun(d.NextRunDate), d.Enabled.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is ScheduleData)
            {
                ScheduleData d = (ScheduleData)data;
                return new string[] { d.SchedName, d.Description, d.FrequencyType.ToString(), d.StartTime.ToShortTimeString(), NextRun(d.NextRunDate), d.Enabled.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is DependencyData)
            {
                DependencyData d = (DependencyData)data;
                return new string[] { d.Name, d.Description, d.DependencyType.ToString(), d.ObjectType, d.ObjectName, d.Enabled.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is ComputerGroupData)
            {
                ComputerGroupData d = (ComputerGroupData)data;
                return new string[] { d.Name, d.Description, d.Type.ToString(), (d.Computers == null) ? "0" : d.Computers.Count.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is ComputerGroupComputerData)
            {
                ComputerGroupComputerData d = (ComputerGroupComputerData)data;
                return new string[] { d.ComputerName, d.GroupName, d.Enabled.ToString(), d.MaxOperations.ToString(), d.Status, d.ModUser, d.ModDate.ToString() };
            }
            if (data is ParamData)
            {
                ParamData d = (ParamData)data;
                return new string[] { d.Name, d.Description, d.Hide ? "********" : d.ParamValue, d.ParamType.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is ParamGroupData)
            {
                ParamGroupData d = (ParamGroupData)data;
                return new string[] { d.Name, d.Description, d.ModUser, d.ModDate.ToString() };
            }
            if (data is OperatorData)
            {
                OperatorData d = (OperatorData)data;
                return new string[] { d.Name, d.EmailAddress, d.PagerEmailAddress, d.Enabled.ToString(), d.ModUser, d.ModDate.ToString() };
            }
            if (data is AlertData)
            {
                AlertData d = (AlertData)data;
                return new string[] { d.Name, d.Description, d.ModUser, d.ModDate.ToString() };
            }
            ApplicationData a = (ApplicationData)data;
            return new string[] { a.AppName, a.Description, a.ArchiveLocation, a.ModUser, a.ModDate.ToString() };
        }

        /// <summary>
        /// A date that was never set shows empty.
        /// </summary>
        internal static string NextRun(DateTime dt)
        {
            return (dt <= ScheduleData.LowDate) ? String.Empty : dt.ToString();
        }

        /// <summary>
        /// The names of the selected rows, or the node's own object when no row is selected.
        /// </summary>
        protected string SelectedName()
        {
            return (Lv.SelectedItems.Count > 0) ? Lv.SelectedItems[0].Text : objectName;
        }

        private void AddContextMenus()
        {
            nodeData.CmLv.Items.Clear();
            nodeData.CmTv.Items.Clear();
            AddMenuItem(nodeData.CmLv, "Properties", "Properties", delegate { ShowForm(false); });
            if (HasForm)
                AddMenuItem(nodeData.CmLv, "New", "Add", delegate { ShowForm(true); });
            AddMenuItem(nodeData.CmLv, "Delete", "Delete", delegate { DeleteListNode(); });
            AddMenuItem(nodeData.CmLv, "Runbook", "Runbook", delegate
            {
                new FrmRunbook(FrmMain.CurrentAppName, Tv, Lv).ShowDialog(nodeData.FrmMain);
            });
            if (objectType == ObjectTypes.Operation || objectType == ObjectTypes.Step || objectType == ObjectTypes.Job)
            {
                AddMenuItem(nodeData.CmLv, "Execute", "Execute", delegate { Execute(); });
                AddMenuItem(nodeData.CmLv, "Diagram View", "DiagramView", delegate
                {
                    if (SelectedName() != null)
                        nodeData.FrmMain.SetDiagramView(objectType.ToString(), SelectedName());
                });
            }
            else if (objectType == ObjectTypes.Dependency)
                AddMenuItem(nodeData.CmLv, "Diagram View", "DiagramView", delegate
                {
                    if (SelectedName() != null)
                        nodeData.FrmMain.SetDiagramViewDepends(SelectedName());
                });
            if (HasForm)
                AddMenuItem(nodeData.CmTv, "New", "Add", delegate { ShowForm(true); });
            AddMenuItem(nodeData.CmTv, "Refresh", "Refresh", delegate { RefreshTv(); });
        }

        /// <summary>
        /// New is offered only by the nodes whose objects have a form: those that override ShowForm.
        /// </summary>
        private bool HasForm
        {
            get { return GetType().GetMethod("ShowForm").DeclaringType != typeof(BaseNode); }
        }

        /// <summary>
        /// Asks the server to run the selected operations, steps or jobs (or the node's own), as
        /// the web admin's Operations, Steps and Jobs pages do.
        /// </summary>
        private void Execute()
        {
            ArrayList names = new ArrayList();
            foreach (ListViewItem item in Lv.SelectedItems)
                names.Add(item.Text);
            if (names.Count == 0 && objectName != null)
                names.Add(objectName);
            foreach (string name in names)
            {
                try
                {
                    if (objectType == ObjectTypes.Operation)
                        StatusScheduleNode.FacadeClass<IOperations>(url).Execute(new OperationData { AppName = appName, Name = name });
                    else if (objectType == ObjectTypes.Step)
                        StatusScheduleNode.FacadeClass<ISteps>(url).Execute(new StepData { AppName = appName, Name = name }, null);
                    else
                        StatusScheduleNode.FacadeClass<IJobs>(url).Execute(new JobData { AppName = appName, Name = name }, null);
                }
                catch (Exception e)
                {
                    RemoteRequest.ProcessError(name, e);
                }
            }
        }

        protected void AddMenuItem(ContextMenuStrip cm, string text, string image, EventHandler click)
        {
            cm.Items.Add(text, nodeData.Il.Images[image], click);
        }

        public virtual void ShowForm(bool isNew)
        {
        }

        public virtual void UpdateToolBar(ToolStrip tb)
        {
            tb.Items[(int)button].Enabled = true;
            tb.Items[(int)ToolBarImages.iltbNew].Enabled = HasForm;
        }

        public virtual void UpdateToolBarLv(ToolStrip tb)
        {
            tb.Items[(int)button].Enabled = true;
        }

        /// <summary>
        /// Deletes the selected objects through the facade after the user agrees, then refreshes
        /// the tree and the list.
        /// </summary>
        public virtual void DeleteListNode()
        {
            if (MessageBox.Show("Delete the selected " + objectType + " (" + Lv.SelectedItems.Count + ")?",
                    Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            foreach (ListViewItem item in Lv.SelectedItems)
            {
                try
                {
                    IFacade facade = Facade;
                    facade.Delete(facade.Item(appName, item.Text));
                }
                catch (Exception e)
                {
                    RemoteRequest.ProcessError(item.Text, e);
                }
            }
            RefreshTv();
        }

        /// <summary>
        /// Drops the loaded children of the tree node, so they are read again on the next expand,
        /// and lists the objects again.
        /// </summary>
        public virtual void RefreshTv()
        {
            if (expandable)
            {
                treeNode.Collapse();
                treeNode.Nodes.Clear();
                treeNode.Nodes.Add(FrmMain.GetEmptyNode());
            }
            RefreshList();
        }

        public virtual void RefreshList()
        {
            SaveScrollPosition(Lv);
            FillList(appName);
        }

        /// <summary>
        /// Nodes without a report show an empty report view.
        /// </summary>
        public virtual void CreateReport()
        {
            nodeData.CrViewer.ReportSource = null;
        }

        /// <summary>
        /// Shows the report in the report view, of the rows given, for the user and the group.
        /// </summary>
        protected void ShowReport(ReportDocument report, string[] columns, ArrayList rows)
        {
            DataTable table = new DataTable();
            foreach (string column in columns)
                table.Columns.Add(column);
            foreach (string[] row in rows)
                table.Rows.Add(row);
            report.SetDataSource(table);
            report.SetParameterValue("@ReportUserId", Environment.UserName);
            report.SetParameterValue("@AppName", appName);
            nodeData.CrViewer.ReportSource = report;
        }
    }
}
