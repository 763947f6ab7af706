/*
 * Lists the processes returned by the process manager facade, reusing the application group type
 * and the status toolbar image. FillList fills the process list view with fixed columns and then
 * reapplies the shared process sorter, so the user's last column and direction hold after each
 * refresh.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.CommonFacade;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Processes tab: lists the processes running on the Executive Server's computer.
    /// </summary>
    public class ProcessNode : BaseNode
    {
        private static readonly string[] columns =
            { "Process Id", "Process Name", "Start Time", "Priority", "User Processor Time", "Working Set", "Threads", "Handles" };

        public ProcessNode(string appName)
            : base(appName, ObjectTypes.ApplicationGroup, FacadeUrl.ProcessManager, ToolBarImages.iltbStatus, null)
        {
        }

        public override void FillList(string appName)
        {
            this.appName = appName;
            Fill(nodeData.LvProcess, columns, null);
            FrmMain.lvProcessSort.Sort(nodeData.LvProcess);
        }

        protected override ArrayList Rows()
        {
            IProcessManager pm = StatusScheduleNode.FacadeClass<IProcessManager>(url);
            ArrayList rows = new ArrayList();
            // Each process gives one row of eight strings in the order of columns. Numbers are
            // turned into text here, so the sorter compares them again by parsing them, and the
            // time fields arrive already as strings from the facade.
            foreach (ProcessInfoData p in pm.GetProcessList())
            {
                rows.Add(new string[] { p.ProcessId.ToString(), p.ProcessName, p.StartTime, p.BasePriority.ToString(),
                                        p.UserProcessorTime, p.WorkingSet.ToString(), p.ThreadCount.ToString(), p.HandleCount.ToString() });
            }
            return rows;
        }
    }
}
