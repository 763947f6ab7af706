/*
 * Lists a group's alert lists through BaseNode; overriding ShowForm turns on the New menu and
 * toolbar button.
 */
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Alert Lists folder: lists the group's alert lists.
    /// </summary>
    public class AlertNode : BaseNode
    {
        public AlertNode(string appName)
            : base(appName, ObjectTypes.Alert, FacadeUrl.Alerts, ToolBarImages.iltbAlertLists, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            // With no row selected, SelectedName returns the null objectName, so the form gets
            // null just as it does for New.
            new FrmAlertList(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
