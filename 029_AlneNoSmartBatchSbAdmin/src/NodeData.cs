/*
 * Holds one shared set of references to the main window and its tree, lists, menus, toolbar and
 * report viewer, so every node reaches the same controls through GetNodeDataInstance.
 */
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The main window and its controls, shared by all nodes. FrmMain fills it before the tree is
    /// built.
    /// </summary>
    public class NodeData
    {
        private static NodeData nodeData = null;

        private NodeData()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same one afterwards; the private
        /// constructor makes this the only way to get one.
        /// </summary>
        public static NodeData GetNodeDataInstance()
        {
            if (nodeData == null)
                nodeData = new NodeData();
            return nodeData;
        }

        /// <summary>
        /// Each property stays null until it is set.
        /// </summary>
        internal FrmMain FrmMain { get; set; }
        internal TreeView Tv { get; set; }
        internal ListView Lv { get; set; }
        internal ImageList Il { get; set; }
        internal ContextMenuStrip CmTv { get; set; }
        internal ContextMenuStrip CmLv { get; set; }
        internal ContextMenuStrip CmSv { get; set; }
        internal ToolStrip TbMain { get; set; }
        internal CrystalDecisions.Windows.Forms.CrystalReportViewer CrViewer { get; set; }
        internal ListView LvProcess { get; set; }
        internal ListView LvScheduled { get; set; }
    }
}
