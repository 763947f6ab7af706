/*
 * Edits one parameter: its value, type, validation flag, validate and format methods, and hide
 * flag. The constructor asks the ParameterGroups facade for both method lists, builds the General
 * page and calls Open. ShowItem and CollectItem move the fields between the controls and a
 * ParamData, and ShowItem creates an empty one when the item is null.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// A parameter: its value and type, the method that validates it and the one that formats
    /// it (the server's lists), and whether its value is hidden.
    /// </summary>
    public class FrmParameters : FrmObject
    {
        internal KryptonTextBox txtValue = new KryptonTextBox();
        internal KryptonComboBox cbType = Combo(false, Enum.GetNames(typeof(ParamTypes)));
        internal CheckBox chkValidate = Check();
        internal KryptonComboBox cbValidateMethod;
        internal KryptonComboBox cbFormatMethod;
        internal CheckBox chkHide = Check();

        /// <summary>
        /// The name comes from the first selected row of the list view. isNew or an empty selection
        /// passes null instead, so the same constructor serves both new and existing parameters.
        /// </summary>
        public FrmParameters(TreeView tv, ListView lv, ParameterNode node, bool isNew)
            : base("Parameter", FacadeUrl.Parameters, (isNew || lv.SelectedItems.Count == 0) ? null : lv.SelectedItems[0].Text, node)
        {
            ParameterGroups groups = StatusScheduleNode.FacadeClass<ParameterGroups>(FacadeUrl.ParameterGroups);
            cbValidateMethod = Combo(false, Methods(groups.GetValidateMethods()));
            cbFormatMethod = Combo(false, Methods(groups.GetFormatMethods()));
            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Value:", txtValue);
            Add(page, "Type:", cbType);
            Add(page, "Validate:", chkValidate);
            Add(page, "Validate Method:", cbValidateMethod);
            Add(page, "Format Method:", cbFormatMethod);
            Add(page, "Hide Value:", chkHide);
            // A PasswordChar of '\0' shows the text again. The handler is attached before Open, so
            // any later change to chkHide, including one made while loading, updates the mask.
            chkHide.CheckedChanged += delegate { txtValue.PasswordChar = chkHide.Checked ? '*' : '\0'; };
            Open();
        }

        private static ArrayList Methods(SortedList methods)
        {
            ArrayList names = new ArrayList(methods.Values);
            names.Insert(0, "<none>");
            return names;
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new ParamData();
            ParamData d = (ParamData)item;
            txtDescription.Text = d.Description;
            txtValue.Text = d.ParamValue;
            Select(cbType, d.ParamType);
            chkValidate.Checked = d.Validate;
            Select(cbValidateMethod, d.ValidateMethod);
            Select(cbFormatMethod, d.FormatMethod);
            chkHide.Checked = d.Hide;
        }

        protected override void CollectItem()
        {
            ParamData d = (ParamData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.ParamValue = txtValue.Text;
            d.ParamType = (ParamTypes)Enum.Parse(typeof(ParamTypes), cbType.Text);
            d.Validate = chkValidate.Checked;
            d.ValidateMethod = cbValidateMethod.Text;
            d.FormatMethod = cbFormatMethod.Text;
            d.Hide = chkHide.Checked;
        }
    }
}
