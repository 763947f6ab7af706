/*
 * Represents the Parameter Groups folder of a group. Its report flattens every group's parameters
 * into rows: each row holds the group's name and description, followed by that parameter's own
 * columns looked up through the parameters facade.
 */
using System.Collections;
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

        /// <summary>
        /// The report of the groups' parameters, a row for each parameter of each group.
        /// </summary>
        public override void CreateReport()
        {
            // Each group entry only gives a parameter name, so this second facade is used to load
            // the parameter's full data for the row.
            IFacade parameters = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString());
            ArrayList rows = new ArrayList();
            foreach (ParamGroupData pgd in Facade.Items(appName).Values)
                foreach (ParamGroupParamData pgpd in pgd.ParamGroupParams.Values)
                {
                    ArrayList row = new ArrayList(new string[] { pgd.Name, pgd.Description });
                    row.AddRange(Row(parameters.Item(appName, pgpd.ParamName)));
                    // A row is added per parameter, so a group without parameters adds no row and
                    // does not appear in the report.
                    rows.Add(row.ToArray(typeof(string)));
                }
            ArrayList columns = new ArrayList(new string[] { "Parameter Group Name", "Parameter Group Description" });
            // The two group columns come first here, matching their place at the start of each row
            // built above.
            columns.AddRange(Columns(ObjectTypes.Parameter));
            ShowReport(new Reports.LorbeVex.ParameterGroupReport(), (string[])columns.ToArray(typeof(string)), rows);
        }
    }
}
