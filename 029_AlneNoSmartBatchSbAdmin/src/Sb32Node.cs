/*
 * Builds the navigation tree. It makes one root named after the product, with one child per
 * application group the facade returns, and gives each group the same twelve folder nodes. A
 * Security node then goes under the root. Each group's folder objects are kept in a NodeReference,
 * stored in the shared FrmMain.appGroupNodes table under the group's name, so the status tab's
 * ReList can reach a group's status node by name. InitialNode stops the status timers and empties
 * that table before rebuilding, so calling it again rebuilds the whole tree from the server.
 */
using System;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The root of the tree: lists the application groups, and builds the tree of each group's
    /// folders and the Security node.
    /// </summary>
    public class Sb32Node : BaseNode
    {
        /// <summary>
        /// The root stands above all groups, so it carries no application name; its facade is the
        /// one that lists the application groups.
        /// </summary>
        public Sb32Node()
            : base(String.Empty, ObjectTypes.ApplicationGroup, FacadeUrl.ApplicationGroups, ToolBarImages.iltbRefresh, null)
        {
        }

        protected override int ImageIndex
        {
            // IndexOfKey returns -1 when the image list has no entry under that key.
            get { return nodeData.Il.Images.IndexOfKey("SmartBatch"); }
        }

        /// <summary>
        /// Builds the tree from the server's application groups and records each group's folder
        /// nodes in FrmMain.appGroupNodes.
        /// </summary>
        public void InitialNode(FrmMain frmMain)
        {
            // The old groups' status nodes would go on listing at their refresh interval.
            StatusNode.StopTimers();
            // Emptying the table before the loop keeps entries from an earlier build out of this
            // one.
            FrmMain.appGroupNodes.Clear();
            // Reset so that the check at the end of the loop picks the first group added in this
            // pass.
            frmMain.FirstAppGroupNode = null;
            TreeNode root = AddTreeNode(Tv.Nodes, Application.ProductName, this, false);
            try
            {
                // Groups are added to the tree in the order the facade's collection yields its
                // values.
                foreach (ApplicationData app in Facade.Items(appName).Values)
                {
                    string name = app.AppName;
                    TreeNode tn = AddTreeNode(root.Nodes, name, new ApplicationNode(name), false);
                    NodeReference nr = new NodeReference();
                    nr.operationNode = new OperationNode(name);
                    nr.stepNode = new StepNode(name);
                    nr.jobNode = new JobNode(name);
                    nr.scheduleNode = new ScheduleNode(name);
                    nr.dependencyNode = new DependencyNode(name);
                    nr.computerGroupNode = new ComputerGroupNode(name);
                    nr.parameterNode = new ParameterNode(name);
                    nr.parameterGroupNode = new ParameterGroupNode(name);
                    nr.operatorNode = new OperatorNode(name);
                    nr.alertNode = new AlertNode(name);
                    nr.statusNode = new StatusNode(name);
                    nr.historyNode = new HistoryNode(name, frmMain.cntlHistory);
                    AddTreeNode(tn.Nodes, "Operations", nr.operationNode, false);
                    AddTreeNode(tn.Nodes, "Steps", nr.stepNode, true);
                    AddTreeNode(tn.Nodes, "Jobs", nr.jobNode, true);
                    AddTreeNode(tn.Nodes, "Schedules", nr.scheduleNode, false);
                    AddTreeNode(tn.Nodes, "Dependencies", nr.dependencyNode, false);
                    AddTreeNode(tn.Nodes, "Computer Groups", nr.computerGroupNode, true);
                    AddTreeNode(tn.Nodes, "Parameters", nr.parameterNode, false);
                    AddTreeNode(tn.Nodes, "Parameter Groups", nr.parameterGroupNode, false);
                    AddTreeNode(tn.Nodes, "Operators", nr.operatorNode, false);
                    AddTreeNode(tn.Nodes, "Alert Lists", nr.alertNode, false);
                    AddTreeNode(tn.Nodes, "Status", nr.statusNode, false);
                    AddTreeNode(tn.Nodes, "History", nr.historyNode, false);
                    // Stored under the group's name; StatusControl.ReList uses
                    // FrmMain.CurrentAppName as the key to reach this group's statusNode.
                    FrmMain.appGroupNodes[name] = nr;
                    if (frmMain.FirstAppGroupNode == null)
                        frmMain.FirstAppGroupNode = tn;
                }
            }
            catch (Exception e)
            {
                // A failure while listing groups keeps the groups already added, and the steps
                // below still run, so the Security node and the status nodes always exist after
                // this method.
                RemoteRequest.ProcessError(ObjectTypes.ApplicationGroup.ToString(), e);
            }
            // The Security and status nodes are built for FrmMain.CurrentAppName, not per group.
            frmMain.securityNode = new SecurityNode(FrmMain.CurrentAppName);
            AddTreeNode(root.Nodes, "Security", frmMain.securityNode, true);
            // The schedule list and server status nodes are not added to the tree; frmMain holds
            // them for its tabs.
            frmMain.statusScheduleNode = new StatusScheduleNode();
            frmMain.statusServerNode = new StatusServerNode(FrmMain.CurrentAppName, frmMain.statusServer.lv);
            // Only the root is expanded, so the group nodes show folded.
            root.Expand();
        }
    }
}
