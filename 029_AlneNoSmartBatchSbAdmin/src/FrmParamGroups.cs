/*
 * Edits a parameter group as a list of parameter names. The constructor builds the General page
 * with a list fed from a combo of the server's parameter names, then calls Open. ShowItem lists
 * the names from the item's ParamGroupParams, and CollectItem replaces that collection with a new
 * SortedList keyed by parameter name.
 */
using System.Collections;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// A parameter group and its parameters.
    /// </summary>
    public class FrmParamGroups : FrmObject
    {
        internal KryptonComboBox cbParameter;
        internal ListBox lstParameters;

        public FrmParamGroups(TreeView tv, ListView lv, string name, ParameterGroupNode node)
            : base("Parameter Group", FacadeUrl.ParameterGroups, name, node)
        {
            cbParameter = Combo(false, Names(FacadeUrl.Parameters));
            // The lambda reads cbParameter.Text each time it is called, not when the list is
            // built.
            lstParameters = AddList(AddGeneralPage(), "Parameter:", () => cbParameter.Text, cbParameter);
            Open();
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new ParamGroupData();
            ParamGroupData d = (ParamGroupData)item;
            txtDescription.Text = d.Description;
            // A null collection leaves the list empty.
            if (d.ParamGroupParams != null)
                foreach (ParamGroupParamData pgpd in d.ParamGroupParams.Values)
                    lstParameters.Items.Add(pgpd.ParamName);
        }

        protected override void CollectItem()
        {
            ParamGroupData d = (ParamGroupData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.ParamGroupParams = new SortedList();
            foreach (string name in Entries(lstParameters))
            {
                ParamGroupParamData pgpd = new ParamGroupParamData();
                pgpd.AppName = appName;
                pgpd.Name = d.Name;
                pgpd.ParamName = name;
                // SortedList.Add throws on a duplicate key, so a name listed twice stops
                // CollectItem. Each entry carries the group's own name as Name.
                d.ParamGroupParams.Add(name, pgpd);
            }
        }
    }
}
