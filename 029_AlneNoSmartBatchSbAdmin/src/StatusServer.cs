/*
 * Tab control for remote agent status: a tool strip with a List button and an Options menu of two
 * check items, above a details list. StatusServerNode fills the list and reads the check items and
 * TimeoutInterval while building rows, so a changed option takes effect on the next List click.
 * The widths of resized columns are copied into ColumnWidths, and the node passes that array back
 * when it refills the list.
 */
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Remote Agent Status tab: the computers the group runs on, with the ping and service
    /// checks chosen in its Options menu.
    /// </summary>
    public class StatusServer : UserControl
    {
        internal ListView lv = new ListView();
        internal ToolStripMenuItem mnuCheckPing = new ToolStripMenuItem("Check Ping");
        internal ToolStripMenuItem mnuCheckService = new ToolStripMenuItem("Check Service");
        /// <summary>
        /// Default widths, in order, for Computer, Ping Time, Ping Status and Service Status.
        /// </summary>
        internal int[] ColumnWidths = { 150, 80, 120, 120 };

        public StatusServer()
        {
            mnuCheckPing.CheckOnClick = true;
            mnuCheckService.CheckOnClick = true;
            ToolStripDropDownButton options = new ToolStripDropDownButton("Options");
            options.DropDownItems.AddRange(new ToolStripItem[] { mnuCheckPing, mnuCheckService });
            ToolStrip ts = new ToolStrip();
            ts.GripStyle = ToolStripGripStyle.Hidden;
            ts.Items.AddRange(new ToolStripItem[] { new ToolStripButton("List", null, delegate { ReList(); }), options });

            lv.Dock = DockStyle.Fill;
            lv.View = View.Details;
            lv.FullRowSelect = true;
            // Any change to a column's width is stored at once, so the next refill keeps it.
            lv.ColumnWidthChanged += delegate { SaveColumnWidths(); };
            Controls.Add(lv);
            Controls.Add(ts);
        }

        /// <summary>
        /// Milliseconds the server waits for a ping answer.
        /// </summary>
        public int TimeoutInterval { get; set; }

        private void ReList()
        {
            // List does nothing until the main window exists and Sb32Node has created its server
            // status node.
            if (FrmMain.MyFrmMain != null && FrmMain.MyFrmMain.statusServerNode != null)
                FrmMain.MyFrmMain.statusServerNode.FillList(FrmMain.CurrentAppName);
        }

        internal void SaveColumnWidths()
        {
            // The bound on ColumnWidths.Length keeps any extra list columns from indexing past the
            // array.
            for (int i = 0; i < lv.Columns.Count && i < ColumnWidths.Length; i++)
                ColumnWidths[i] = lv.Columns[i].Width;
        }
    }
}
