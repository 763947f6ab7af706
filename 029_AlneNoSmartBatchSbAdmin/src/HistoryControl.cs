/*
 * Hosts the history list view and the tool strip that sets what it lists: the object type, the
 * date mode with its date, the filter text and automatic listing. Choosing an object type records
 * it in listType and lists again at once. The date menu only moves its check mark. The listing
 * itself is done by the current application group's history node, reached through ReList. Column
 * widths are copied into ColumnWidths whenever the user resizes a column.
 */
using System;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The History List tab: the history of operations, steps, jobs or audit information of the
    /// selected application group, for all dates, the chosen date (Exact) or from it on (Starts
    /// With), filtered by a regular expression on the names.
    /// </summary>
    public class HistoryControl : UserControl
    {
        internal ListView LvHistory = new ListView();
        /// <summary>
        /// Operations by default, matching the object button's starting text.
        /// </summary>
        internal HistoryListType listType = HistoryListType.Operation;
        /// <summary>
        /// Starting widths for up to eight columns, overwritten by SaveColumnWidths.
        /// </summary>
        internal int[] ColumnWidths = { 130, 100, 120, 120, 120, 120, 250, 200 };
        internal ToolStripDropDownButton tbObject = new ToolStripDropDownButton("Operations");
        internal ToolStripMenuItem mnuOperations = new ToolStripMenuItem("Operations");
        internal ToolStripMenuItem mnuSteps = new ToolStripMenuItem("Steps");
        internal ToolStripMenuItem mnuJobs = new ToolStripMenuItem("Jobs");
        internal ToolStripMenuItem mnuAuditInfo = new ToolStripMenuItem("Audit Info");
        internal ToolStripMenuItem mnuNone = new ToolStripMenuItem("None");
        internal ToolStripMenuItem mnuExact = new ToolStripMenuItem("Exact");
        internal ToolStripMenuItem mnuStartWith = new ToolStripMenuItem("Starts With");
        internal ToolStripTextBox TxtFilter = new ToolStripTextBox();
        private ToolStripButton tbAutoList = new ToolStripButton("Auto List");
        private DateTimePicker dtStart = new DateTimePicker();

        public HistoryControl()
        {
            tbObject.DropDownItems.AddRange(new ToolStripItem[] { mnuOperations, mnuSteps, mnuJobs, mnuAuditInfo });
            tbObject.DropDownItemClicked += ObjectClicked;
            // The button shows the checked type, also when the main window checks the saved one.
            foreach (ToolStripMenuItem item in tbObject.DropDownItems)
                item.CheckedChanged += delegate(object sender, EventArgs e) { if (((ToolStripMenuItem)sender).Checked) tbObject.Text = ((ToolStripMenuItem)sender).Text; };
            ToolStripDropDownButton tbDate = new ToolStripDropDownButton("Date");
            tbDate.DropDownItems.AddRange(new ToolStripItem[] { mnuNone, mnuExact, mnuStartWith });
            // Choosing a date mode only moves the check mark; the list changes on the next
            // listing.
            tbDate.DropDownItemClicked += delegate(object sender, ToolStripItemClickedEventArgs e) { Check(tbDate, e.ClickedItem); };
            dtStart.Format = DateTimePickerFormat.Short;
            dtStart.Width = 100;
            tbAutoList.CheckOnClick = true;
            tbAutoList.ToolTipText = "List when the tab or the application group is selected";
            TxtFilter.ToolTipText = "Regular expression";
            // Mono sizes an empty tool strip text box to nothing.
            TxtFilter.TextBox.MinimumSize = new System.Drawing.Size(100, 0);

            ToolStrip ts = new ToolStrip();
            ts.GripStyle = ToolStripGripStyle.Hidden;
            ts.Items.AddRange(new ToolStripItem[] {
                new ToolStripButton("List", null, delegate { ReList(); }), tbAutoList, new ToolStripSeparator(),
                tbObject, tbDate, new ToolStripControlHost(dtStart), new ToolStripSeparator(),
                new ToolStripLabel("Filter"), TxtFilter });

            LvHistory.Dock = DockStyle.Fill;
            LvHistory.View = View.Details;
            LvHistory.FullRowSelect = true;
            LvHistory.ContextMenuStrip = new ContextMenuStrip();
            // Every width change is saved right away, so ColumnWidths follows the current layout.
            LvHistory.ColumnWidthChanged += delegate { SaveColumnWidths(); };
            Controls.Add(LvHistory);
            Controls.Add(ts);
        }

        internal DateTime StartDate
        {
            // Returns only the date, without any time the picker holds.
            get { return dtStart.Value.Date; }
            set { dtStart.Value = value; }
        }

        internal bool AutoList
        {
            get { return tbAutoList.Checked; }
            set { tbAutoList.Checked = value; }
        }

        private static void Check(ToolStripDropDownButton menu, ToolStripItem clicked)
        {
            // Exactly one item ends up checked, and its CheckedChanged handler also sets the
            // object button's text.
            foreach (ToolStripMenuItem item in menu.DropDownItems)
                item.Checked = (item == clicked);
        }

        private void ObjectClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Check(tbObject, e.ClickedItem);
            // Any item other than steps, jobs or audit info, that is Operations, lists operations.
            if (e.ClickedItem == mnuSteps)
                listType = HistoryListType.Step;
            else if (e.ClickedItem == mnuJobs)
                listType = HistoryListType.Job;
            else if (e.ClickedItem == mnuAuditInfo)
                listType = HistoryListType.AuditInfo;
            else
                listType = HistoryListType.Operation;
            ReList();
        }

        /// <summary>
        /// Lists the history of the current application group again.
        /// </summary>
        internal void ReList()
        {
            // Nothing is listed until the main window exists and has finished loading, nor when
            // the current application has no group node.
            if (FrmMain.MyFrmMain != null && FrmMain.MyFrmMain.formLoaded && FrmMain.appGroupNodes.Contains(FrmMain.CurrentAppName))
                ((NodeReference)FrmMain.appGroupNodes[FrmMain.CurrentAppName]).historyNode.FillList(FrmMain.CurrentAppName, true);
        }

        internal void SaveColumnWidths()
        {
            // Copies only as many widths as both the columns and the array hold; extra columns are
            // not saved, and missing ones leave the old values in place.
            for (int i = 0; i < LvHistory.Columns.Count && i < ColumnWidths.Length; i++)
                ColumnWidths[i] = LvHistory.Columns[i].Width;
        }
    }
}
