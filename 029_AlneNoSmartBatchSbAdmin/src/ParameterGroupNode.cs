using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Parameter Groups folder: lists the group's parameter groups.
    /// </summary>
    public class ParameterGroupNode : BaseNode
    {
        public ParameterGroupNode(string appName)
            : base(appName, ObjectTypes.ParameterGroup, FacadeUrl.ParameterGroups, ToolBarImages.iltbParamGroups, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmParamGroups(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
