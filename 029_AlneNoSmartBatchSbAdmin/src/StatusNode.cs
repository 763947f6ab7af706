/*
 * Lists one application group's status entries from the server's Status facade in the shared
 * Status tab, filtered by that tab's column and regular expression. FillList points the node at a
 * group, fills the list through BaseNode's Fill (which calls Rows), sets the status icons and
 * sorts, then rebuilds the context menu. It starts this group's refresh timer after stopping every
 * other group's, so only one group refreshes at a time. Rows records each row's StatusData in
 * listed under a computer, name and type key, and Act looks the selected rows up there to send
 * Execute, Hold, Resume or Remove back to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Status node of an application group: lists the group's live status in the Status tab,
    /// filtered as the tab's filter says, and lists it again at the tab's refresh interval.
    /// </summary>
    public class StatusNode : BaseNode
    {
        internal static readonly string[] Columns =
            { "Computer", "Object Name", "Object Type", "Status", "Schedule Time", "Status Time", "Status Detail" };

        /// <summary>
        /// Icon keys by status code; any code not in this map is shown with "StatusWait" (see
        /// SetImages).
        /// </summary>
        private static readonly Dictionary<StatusCodeValue, string> images = new Dictionary<StatusCodeValue, string>
        {
            { StatusCodeValue.Running, "StatusRun" }, { StatusCodeValue.RunningProgram, "StatusRun" },
            { StatusCodeValue.Error, "StatusError" }, { StatusCodeValue.Hold, "StatusHold" },
            { StatusCodeValue.WaitingOnDependency, "StatusDepends" }, { StatusCodeValue.Queued, "StatusQueued" }
        };

        public StatusControl cntlStatus;
        public Timer statusTimer = new Timer();

        /// <summary>
        /// The entries listed, by computer, type and name (the row's first three columns).
        /// </summary>
        private Hashtable listed = new Hashtable();

        public StatusNode(string appName)
            : base(appName, ObjectTypes.ApplicationGroup, FacadeUrl.Status, ToolBarImages.iltbStatus, null)
        {
            // Every group's StatusNode shares the main window's single Status control, so all
            // groups list into the same list view and column widths.
            cntlStatus = nodeData.FrmMain.cntlStatus;
            cntlStatus.LvStatus.SmallImageList = nodeData.Il;
            cntlStatus.LvStatus.ContextMenuStrip = nodeData.CmSv;
            statusTimer.Tick += delegate
            {
                // Stopping the timer before the listing makes the next interval count from when
                // the listing ends. The timer stays off when Fill returns false.
                statusTimer.Enabled = false;
                statusTimer.Enabled = Fill(cntlStatus.LvStatus, Columns, cntlStatus.ColumnWidths);
                SetImages();
            };
        }

        /// <summary>
        /// These width properties index ColumnWidths in the order of Columns (0 Computer through 6
        /// Status Detail), and that array is shared with StatusControl, which updates it when a
        /// column is resized.
        /// </summary>
        public int ColHdrComputerWidth
        {
            get { return cntlStatus.ColumnWidths[0]; }
            set { cntlStatus.ColumnWidths[0] = value; }
        }

        public int ColHdrObjectNameWidth
        {
            get { return cntlStatus.ColumnWidths[1]; }
            set { cntlStatus.ColumnWidths[1] = value; }
        }

        public int ColHdrObjectTypeWidth
        {
            get { return cntlStatus.ColumnWidths[2]; }
            set { cntlStatus.ColumnWidths[2] = value; }
        }

        public int ColHdrStatusWidth
        {
            get { return cntlStatus.ColumnWidths[3]; }
            set { cntlStatus.ColumnWidths[3] = value; }
        }

        public int ColHdrScheduleTimeWidth
        {
            get { return cntlStatus.ColumnWidths[4]; }
            set { cntlStatus.ColumnWidths[4] = value; }
        }

        public int ColHdrStatusTimeWidth
        {
            get { return cntlStatus.ColumnWidths[5]; }
            set { cntlStatus.ColumnWidths[5] = value; }
        }

        public int ColHdrStatusDetailWidth
        {
            get { return cntlStatus.ColumnWidths[6]; }
            set { cntlStatus.ColumnWidths[6] = value; }
        }

        public int SortColumn
        {
            // The sort column and order live in FrmMain's static sorter, so they are shared by
            // every group.
            get { return FrmMain.lvStatusSort.SortColumn; }
            set { FrmMain.lvStatusSort.SortColumn = value; }
        }

        public bool SortAscend
        {
            get { return FrmMain.lvStatusSort.Order == SortOrder.Ascending; }
            set { FrmMain.lvStatusSort.Order = value ? SortOrder.Ascending : SortOrder.Descending; }
        }

        /// <summary>
        /// Seconds between two listings; 0 lists only on request.
        /// </summary>
        public int RefreshInterval
        {
            get { return cntlStatus.RefreshInterval; }
        }

        public void FillList()
        {
            FillList(appName, true);
        }

        public override void FillList(string appName)
        {
            FillList(appName, true);
        }

        /// <summary>
        /// Lists the status; startTimer starts this group's refresh timer and stops those of the
        /// other groups.
        /// </summary>
        public void FillList(string appName, bool startTimer)
        {
            // The group is stored before Fill because Rows queries the Status facade with appName.
            this.appName = appName;
            bool listed = Fill(cntlStatus.LvStatus, Columns, cntlStatus.ColumnWidths);
            SetImages();
            AddContextMenu();
            if (startTimer)
            {
                // Other groups' timers are stopped first, so only the group listed last keeps
                // refreshing.
                StopTimers();
                // A Windows Forms Timer rejects an interval below 1, so an interval of 0 leaves
                // the previous value and simply keeps the timer off. Example: 30 seconds gives
                // 30000 ms.
                if (RefreshInterval > 0)
                    statusTimer.Interval = RefreshInterval * 1000;
                statusTimer.Enabled = listed && RefreshInterval > 0;
            }
        }

        /// <summary>
        /// Stops the refresh timers of every group's status node.
        /// </summary>
        internal static void StopTimers()
        {
            foreach (NodeReference nr in FrmMain.appGroupNodes.Values)
                nr.statusNode.statusTimer.Enabled = false;
        }

        /// <summary>
        /// The key of an entry in listed: its computer, name and type.
        /// </summary>
        private static string Key(string computer, string objectName, string objectType)
        {
            // Rows and Act must build this key from the same three columns. For example, computer
            // "PC1", name "Nightly" and type "Job" give "PC1|Nightly|Job".
            return computer + "|" + objectName + "|" + objectType;
        }

        /// <summary>
        /// The group's status entries whose filter column matches the filter's regular expression.
        /// </summary>
        protected override ArrayList Rows()
        {
            // "None" is not one of the Columns, so IndexOf gives -1 and the filter is off. Blank
            // filter text also turns it off.
            int filterColumn = Array.IndexOf(Columns, cntlStatus.FilterOn);
            string filter = cntlStatus.TxtFilter.Text;
            ArrayList rows = new ArrayList();
            // The map is cleared on each listing, so Act finds only the entries of the latest
            // listing. Two entries with the same key leave the later one.
            listed.Clear();
            foreach (StatusData sd in Status.Items(appName).Values)
            {
                // The cells follow the order of Columns. StatusCode's enum name is written here
                // because SetImages parses it back.
                string[] row = { sd.Computer, sd.ObjectName, sd.ObjectType, sd.StatusCode.ToString(),
                                 NextRun(sd.NextDateTime), sd.StatusDateTime.ToString(), sd.StatusDetail };
                // The match is case-insensitive and may fall anywhere in the cell; for example,
                // "err" matches "Error".
                if (filterColumn < 0 || filter.Trim().Length == 0 || Regex.IsMatch(row[filterColumn], filter, RegexOptions.IgnoreCase))
                {
                    rows.Add(row);
                    listed[Key(row[0], row[1], row[2])] = sd;
                }
            }
            return rows;
        }

        private IStatus Status
        {
            get { return StatusScheduleNode.FacadeClass<IStatus>(url); }
        }

        /// <summary>
        /// The Status list's context menu: the Status facade's actions on the selected entries.
        /// </summary>
        private void AddContextMenu()
        {
            ContextMenuStrip cm = nodeData.CmSv;
            // The shared menu is cleared before the items are added, so listing again does not
            // duplicate them.
            cm.Items.Clear();
            AddMenuItem(cm, "Execute", "Execute", delegate { Act((s, sd) => s.Execute(sd)); });
            AddMenuItem(cm, "Execute Ignoring Dependencies", "Execute", delegate { Act((s, sd) => s.ExecuteIgnoreDependencies(sd)); });
            AddMenuItem(cm, "Hold", "StatusHold", delegate { Act((s, sd) => s.Hold(sd)); });
            AddMenuItem(cm, "Resume", "StatusRun", delegate { Act((s, sd) => s.Resume(sd)); });
            AddMenuItem(cm, "Remove", "Delete", delegate { Act((s, sd) => s.Remove(sd)); });
        }

        /// <summary>
        /// Sends the action for each selected entry to the server, then lists the status again.
        /// </summary>
        private void Act(Action<IStatus, StatusData> action)
        {
            // One proxy serves all selected entries. Each entry's failure is reported on its own,
            // and the loop goes on with the rest.
            IStatus status = Status;
            foreach (ListViewItem item in cntlStatus.LvStatus.SelectedItems)
            {
                // The first three cells are Computer, Object Name and Object Type, matching the
                // key that Rows stored.
                StatusData sd = (StatusData)listed[Key(item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text)];
                try
                {
                    action(status, sd);
                }
                catch (Exception e)
                {
                    RemoteRequest.ProcessError(sd.ObjectName, e);
                }
            }
            // Passing false lists the status again without touching any group's timer.
            FillList(appName, false);
        }

        private void SetImages()
        {
            foreach (ListViewItem item in cntlStatus.LvStatus.Items)
            {
                string key;
                // The cell holds the enum name that Rows wrote, so parsing it restores the code.
                StatusCodeValue code = (StatusCodeValue)Enum.Parse(typeof(StatusCodeValue), item.SubItems[3].Text);
                item.ImageKey = images.TryGetValue(code, out key) ? key : "StatusWait";
            }
            // Sorting comes after the icons are set, using the shared sorter's column and order.
            FrmMain.lvStatusSort.Sort(cntlStatus.LvStatus);
        }

        /// <summary>
        /// Status entries are removed by the server.
        /// </summary>
        public override void DeleteListNode()
        {
        }
    }
}
