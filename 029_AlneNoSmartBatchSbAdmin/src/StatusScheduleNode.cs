/*
 * Fills the Schedule List tab with the operations, steps and jobs that the facades' TodayItems
 * return for the group. Each gets one row with its schedule, next run, run times and enabled flag.
 * Sb32Node creates this node outside the tree, and the main window holds it. FillList stores the
 * group name for Rows, lets BaseNode.Fill build the list from the columns and Rows, and then sorts
 * the result.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Schedule List tab: lists the operations, steps and jobs of the application group that
    /// are scheduled to run today.
    /// </summary>
    public class StatusScheduleNode : BaseNode
    {
        /// <summary>
        /// Column order matches the order of the values in TodayRow.
        /// </summary>
        private static readonly string[] columns =
            { "Object Name", "Object Type", "Schedule", "Next Run", "Runs", "Enabled" };

        public StatusScheduleNode()
            : base(FrmMain.CurrentAppName, ObjectTypes.Schedule, FacadeUrl.Schedules, ToolBarImages.iltbSchedules, null)
        {
        }

        public override void FillList(string appName)
        {
            // Rows reads appName, so it must be set before Fill runs.
            this.appName = appName;
            Fill(nodeData.LvScheduled, columns, null);
            // Sorting after every fill puts the new rows in the main window's current order.
            FrmMain.lvScheduledSort.Sort(nodeData.LvScheduled);
        }

        /// <summary>
        /// The facade class of an object type; TodayItems is not on the facades' interfaces.
        /// </summary>
        internal static T FacadeClass<T>(FacadeUrl facade)
        {
            // Activator.GetObject builds a remoting proxy for the URL; the server is contacted
            // only when a method is called on it.
            return (T)Activator.GetObject(typeof(T), Remote.Url(facade.ToString()));
        }

        protected override ArrayList Rows()
        {
            ArrayList rows = new ArrayList();
            // Operations are added first, then steps, then jobs; the sorter in FillList sets the
            // order on screen.
            foreach (OperationData d in FacadeClass<Operations>(FacadeUrl.Operations).TodayItems(appName).Values)
                rows.Add(TodayRow(d.Name, ObjectTypes.Operation, d.SchedName, d.NextRunDate, d.RunBetween, d.ScheduleStartTime, d.Enabled));
            foreach (StepData d in FacadeClass<Steps>(FacadeUrl.Steps).TodayItems(appName).Values)
                rows.Add(TodayRow(d.Name, ObjectTypes.Step, d.SchedName, d.NextRunDate, d.RunBetween, d.ScheduleStartTime, d.Enabled));
            foreach (JobData d in FacadeClass<Jobs>(FacadeUrl.Jobs).TodayItems(appName).Values)
                rows.Add(TodayRow(d.Name, ObjectTypes.Job, d.SchedName, d.NextRunDate, d.RunBetween, d.ScheduleStartTime, d.Enabled));
            return rows;
        }

        private static string[] TodayRow(string name, ObjectTypes type, string schedule, DateTime nextRun,
            ScheduleRecurringOptions runBetween, DateTime startTime, bool enabled)
        {
            // NextRun and FrmMain.LowestTime format the date and the run times as text for the
            // list.
            return new string[] { name, type.ToString(), schedule, NextRun(nextRun),
                                  FrmMain.LowestTime(runBetween, startTime, false), enabled.ToString() };
        }
    }
}
