/*
 * Fills the remote agent list from the server settings facade's StatusServerList for the current
 * group. The ping and service checks are requested only when the tab's menu items are ticked. The
 * node keeps the tab's list view, which Sb32Node passes in, while widths and options are read
 * through the main window's statusServer. The four Get… properties read and write the same
 * ColumnWidths array that the tab updates on resize.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Remote Agent Status tab: lists the computers the group's operations and computer groups
    /// run on, with their ping and service state as the server finds them.
    /// </summary>
    public class StatusServerNode : BaseNode
    {
        private static readonly string[] columns = { "Computer", "Ping Time", "Ping Status", "Service Status" };
        private ListView lv;

        public StatusServerNode(string appName, ListView lv)
            : base(appName, ObjectTypes.Computer, FacadeUrl.ServerSettings, ToolBarImages.iltbStatus, null)
        {
            this.lv = lv;
        }

        /// <summary>
        /// Looked up through nodeData.FrmMain on every use instead of being stored in the node.
        /// </summary>
        private StatusServer Control
        {
            get { return nodeData.FrmMain.statusServer; }
        }

        public int GetHdrComputerNameSize
        {
            get { return Control.ColumnWidths[0]; }
            set { Control.ColumnWidths[0] = value; }
        }

        public int GetHdrPingSize
        {
            get { return Control.ColumnWidths[1]; }
            set { Control.ColumnWidths[1] = value; }
        }

        public int GetHdrStatusPingSize
        {
            get { return Control.ColumnWidths[2]; }
            set { Control.ColumnWidths[2] = value; }
        }

        public int GetHdrStatusSize
        {
            get { return Control.ColumnWidths[3]; }
            set { Control.ColumnWidths[3] = value; }
        }

        public override void FillList(string appName)
        {
            // Rows reads appName, so it is set before Fill runs.
            this.appName = appName;
            // The wait cursor is shown while Fill calls the server for the rows.
            Cursor.Current = Cursors.WaitCursor;
            Fill(lv, columns, Control.ColumnWidths);
            Cursor.Current = Cursors.Default;
        }

        protected override ArrayList Rows()
        {
            ArrayList rows = new ArrayList();
            // The service flag, the timeout in milliseconds and the ping flag are passed in that
            // order, taken from the tab's current settings.
            foreach (StatusServerData ssd in FrmMain.ServerSet.StatusServerList(appName, Control.mnuCheckService.Checked,
                         Control.TimeoutInterval, Control.mnuCheckPing.Checked, String.Empty, String.Empty, String.Empty).Values)
                rows.Add(new string[] { ssd.Computer, ssd.PingTime.ToString(), ssd.PingStatus, ssd.ScmStatus });
            return rows;
        }
    }
}
