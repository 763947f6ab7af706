using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The History node of an application group: lists the group's history of the type chosen in
    /// the History tab, by date when a date selection is chosen, filtered by name.
    /// </summary>
    public class HistoryNode : BaseNode
    {
        internal static readonly string[] Columns =
            { "Date/Time", "Computer", "Operation", "Step", "Job", "Event", "Description", "Application Log File" };

        /// <summary>
        /// The history events of object runs, and those of audit information.
        /// </summary>
        private const string RunEvents = "1,2,6,10,11,12,20,21,22,80,81,82";
        private const string AuditEvents = "90,91,92";

        public HistoryControl cntlHistory;
        public ListView lvHistory;
        public HistoryListType listType = HistoryListType.Operation;

        /// <summary>
        /// The entries listed, by row; the Tag of each row.
        /// </summary>
        private ArrayList listed = new ArrayList();

        public HistoryNode(string appName, HistoryControl cntlHistory)
            : base(appName, ObjectTypes.ApplicationGroup, FacadeUrl.History, ToolBarImages.iltbHistory, null)
        {
            this.cntlHistory = cntlHistory;
            lvHistory = cntlHistory.LvHistory;
        }

        public int ColHdrDateTimeSize
        {
            get { return cntlHistory.ColumnWidths[0]; }
            set { cntlHistory.ColumnWidths[0] = value; }
        }

        public int ColHdrComputerSize
        {
            get { return cntlHistory.ColumnWidths[1]; }
            set { cntlHistory.ColumnWidths[1] = value; }
        }

        public int ColHdrOperationSize
        {
            get { return cntlHistory.ColumnWidths[2]; }
            set { cntlHistory.ColumnWidths[2] = value; }
        }

        public int ColHdrStepSize
        {
            get { return cntlHistory.ColumnWidths[3]; }
            set { cntlHistory.ColumnWidths[3] = value; }
        }

        public int ColHdrJobSize
        {
            get { return cntlHistory.ColumnWidths[4]; }
            set { cntlHistory.ColumnWidths[4] = value; }
        }

        public int ColHdrEventSize
        {
            get { return cntlHistory.ColumnWidths[5]; }
            set { cntlHistory.ColumnWidths[5] = value; }
        }

        public int ColHdrDescriptionSize
        {
            get { return cntlHistory.ColumnWidths[6]; }
            set { cntlHistory.ColumnWidths[6] = value; }
        }

        public int ColHdrApplLogFileSize
        {
            get { return cntlHistory.ColumnWidths[7]; }
            set { cntlHistory.ColumnWidths[7] = value; }
        }

        public int SortColumn
        {
            get { return FrmMain.lvHistorySort.SortColumn; }
            set { FrmMain.lvHistorySort.SortColumn = value; }
        }

        public bool SortAscend
        {
            get { return FrmMain.lvHistorySort.Order == SortOrder.Ascending; }
            set { FrmMain.lvHistorySort.Order = value ? SortOrder.Ascending : SortOrder.Descending; }
        }

        private IHistory History
        {
            get { return StatusScheduleNode.FacadeClass<IHistory>(url); }
        }

        /// <summary>
        /// Lists the history of the group selected now; FrmMain keeps one history node.
        /// </summary>
        public void FillList()
        {
            FillList(FrmMain.CurrentAppName, true);
        }

        public override void FillList(string appName)
        {
            FillList(appName, true);
        }

        /// <summary>
        /// Lists the history; addContextMenu also puts the list's context menu in place.
        /// </summary>
        public void FillList(string appName, bool addContextMenu)
        {
            this.appName = appName;
            listType = cntlHistory.listType;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                listed.Clear();
                Fill(lvHistory, Columns, cntlHistory.ColumnWidths);
                for (int i = 0; i < lvHistory.Items.Count; i++)
                    lvHistory.Items[i].Tag = listed[i];
                FrmMain.lvHistorySort.Sort(lvHistory);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            if (addContextMenu)
                AddContextMenuLv();
        }

        /// <summary>
        /// The report of the step or operation history listed.
        /// </summary>
        public override void CreateReport()
        {
            listType = cntlHistory.listType;
            if (listType == HistoryListType.Step)
                ShowReport(new Reports.HistoryStepReport(), Columns, Rows());
            else if (listType == HistoryListType.Operation)
                ShowReport(new Reports.LorbeVex.HistoryOperationReport(), Columns, Rows());
            else
                base.CreateReport();
        }

        /// <summary>
        /// The entries of the chosen type; with a date selection those of that date (Exact) or
        /// from that date on (Starts With). The name filter is a regular expression matched
        /// against the job, step and operation.
        /// </summary>
        protected override ArrayList Rows()
        {
            string inTypes = (listType == HistoryListType.AuditInfo) ? AuditEvents : RunEvents;
            HistoryDateSpecifier dateSpecifier = HistoryDateSpecifier.None;
            if (cntlHistory.mnuExact.Checked)
                dateSpecifier = HistoryDateSpecifier.Exact;
            else if (cntlHistory.mnuStartWith.Checked)
                dateSpecifier = HistoryDateSpecifier.StartsWith;
            SortedList list = (dateSpecifier == HistoryDateSpecifier.None)
                ? History.Items(appName, listType, listType.ToString(), String.Empty, inTypes)
                : History.Items(appName, listType.ToString(), String.Empty, dateSpecifier, cntlHistory.StartDate, inTypes);

            string filter = cntlHistory.TxtFilter.Text.Trim();
            ArrayList rows = new ArrayList();
            foreach (HistoryData hd in list.Values)
            {
                if (filter.Length != 0 && !Regex.IsMatch(hd.ObjectName + " " + hd.StepName + " " + hd.OperationName, filter, RegexOptions.IgnoreCase))
                    continue;
                listed.Add(hd);
                rows.Add(new string[] { hd.EntryDate.ToString(), hd.Computer, hd.OperationName, hd.StepName, hd.ObjectName,
                                        ((HistoryEvents)hd.LogEventCd).ToString(), hd.LogEvent, hd.OutputFile });
            }
            return rows;
        }

        /// <summary>
        /// The history list's context menu: list again, delete the selected entries.
        /// </summary>
        public void AddContextMenuLv()
        {
            ContextMenuStrip cm = lvHistory.ContextMenuStrip;
            cm.Items.Clear();
            AddMenuItem(cm, "List", "Refresh", delegate { FillList(appName, false); });
            AddMenuItem(cm, "Delete", "Delete", delegate { DeleteListNode(); });
        }

        /// <summary>
        /// Deletes the selected history entries after the user agrees.
        /// </summary>
        public override void DeleteListNode()
        {
            if (lvHistory.SelectedItems.Count == 0 ||
                MessageBox.Show("Delete the selected history entries (" + lvHistory.SelectedItems.Count + ")?",
                    Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            ArrayList entries = new ArrayList();
            foreach (ListViewItem item in lvHistory.SelectedItems)
                entries.Add(item.Tag);
            try
            {
                History.DeleteList(entries);
            }
            catch (Exception e)
            {
                RemoteRequest.ProcessError(ObjectTypes.ApplicationGroup.ToString(), e);
            }
            FillList(appName, false);
        }
    }
}
