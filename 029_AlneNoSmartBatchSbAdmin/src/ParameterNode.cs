using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Parameters folder: lists the group's parameters, hidden values masked.
    /// </summary>
    public class ParameterNode : BaseNode
    {
        public ParameterNode(string appName)
            : base(appName, ObjectTypes.Parameter, FacadeUrl.Parameters, ToolBarImages.iltbParameters, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmParameters(Tv, Lv, this, isNew).ShowDialog(nodeData.FrmMain);
        }
    }
}
