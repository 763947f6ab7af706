/*
 * A diagram node bound to one ScheduleData record. Right-clicking it shows a menu with Properties
 * and Runbook entries. Double-clicking it or choosing Properties opens the schedule dialog modally
 * for the schedule's name. Runbook opens the runbook form for the current application group, with
 * object type "Schedule" and that name. `sd` must be set through the constructor or
 * GetScheduleData before any of these handlers run, because each of them reads `sd.SchedName`.
 */
using Northwoods.Go;

using AlneNo.SmartBatch.Data;
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AlneNo.SmartBatch.SbAdmin
{
    public class DvSchedule : SbIconicNode
    {
        /// <summary>
        /// Schedule record that every handler reads its name from; it stays null after the
        /// parameterless constructor.
        /// </summary>
        private ScheduleData sd;
        public DvSchedule() : base()
        {

        }
        public DvSchedule(ScheduleData sd) : base()
        {
            expandable = expandable;
            this.sd = sd;
        }

        internal ScheduleData GetScheduleData
        {
            get { return sd; }
            set { sd = value; }
        }

        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            ContextMenuStrip cm = new ContextMenuStrip();
            
            cm.Items.Add("Properties", FrmMain.MyFrmMain.ilToolBar.Images["Properties"], new EventHandler(Properties_Command));
            cm.Items.Add("Runbook", FrmMain.MyFrmMain.ilToolBar.Images["Runbook"], new EventHandler(Runbook_Command));
            // The menu appears at the click point, converted from view coordinates to screen
            // coordinates.
            cm.Show(view.PointToScreen(evt.ViewPoint));

            // Returning true marks the right-click as handled by this node.
            return true;
        }

        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            FrmSchedule frmSchedule = new FrmSchedule(FrmMain.MyFrmMain.tvMain, FrmMain.MyFrmMain.lvMain, sd.SchedName, null);
            frmSchedule.ShowDialog();
            return base.OnDoubleClick(evt, view);
        }

        public void Properties_Command(object sender, System.EventArgs e)
        {
            FrmSchedule frmSchedule = new FrmSchedule(FrmMain.MyFrmMain.tvMain, FrmMain.MyFrmMain.lvMain, sd.SchedName, null);
            frmSchedule.ShowDialog();
        }

        public void Runbook_Command(object sender, System.EventArgs e)
        {
            FrmRunbook frmRunbook = new FrmRunbook(FrmMain.CurrentAppName, "Schedule", sd.SchedName);
            frmRunbook.ShowDialog();
        }
   }
}
