/*
 * Folder node for a group's schedules. Listing and tree handling come from BaseNode, and this
 * class adds the schedule edit dialog.
 */
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Schedules folder: lists the group's schedules.
    /// </summary>
    public class ScheduleNode : BaseNode
    {
        public ScheduleNode(string appName)
            : base(appName, ObjectTypes.Schedule, FacadeUrl.Schedules, ToolBarImages.iltbSchedules, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            // A null name opens the dialog for a new schedule; otherwise the dialog edits the name
            // selected in the list.
            new FrmSchedule(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
