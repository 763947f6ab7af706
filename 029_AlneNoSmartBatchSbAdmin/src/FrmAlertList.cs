/*
 * Edit form for an alert list, built on FrmObject. ShowItem fills the description and operator
 * list from the loaded item, or from a new AlertData when there is none. CollectItem writes the
 * fields back and rebuilds every operator entry from the list box.
 */
using System.Collections;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// An alert list and the operators it notifies.
    /// </summary>
    public class FrmAlertList : FrmObject
    {
        internal KryptonComboBox cbOperator;
        internal ListBox lstOperators;

        public FrmAlertList(TreeView tv, ListView lv, string name, AlertNode node)
            : base("Alert List", FacadeUrl.Alerts, name, node)
        {
            // The combo offers the names of all operators, and its text becomes each new list
            // entry.
            cbOperator = Combo(false, Names(FacadeUrl.Operators));
            lstOperators = AddList(AddGeneralPage(), "Operator:", () => cbOperator.Text, cbOperator);
            Open();
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new AlertData();
            AlertData d = (AlertData)item;
            txtDescription.Text = d.Description;
            // An item with no operators leaves the list empty.
            if (d.AlertOperators != null)
                foreach (AlertOperatorData aod in d.AlertOperators.Values)
                    lstOperators.Items.Add(aod.OperatorName);
        }

        protected override void CollectItem()
        {
            AlertData d = (AlertData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            // A fresh SortedList keyed by operator name replaces the old one, so operators removed
            // from the list box are dropped. A name listed twice would make Add throw.
            d.AlertOperators = new SortedList();
            foreach (string name in Entries(lstOperators))
            {
                AlertOperatorData aod = new AlertOperatorData();
                aod.AppName = appName;
                aod.AlertListName = d.Name;
                aod.OperatorName = name;
                d.AlertOperators.Add(name, aod);
            }
        }
    }
}
