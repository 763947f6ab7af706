/*
 * Edits a step: its groups, its schedule, its flags and the ordered list of operations it runs.
 * All public constructors lead to one private constructor, which fills the combos from the facade
 * lists and builds the General and Operations pages. ShowItem then fills the controls from a
 * StepData, and CollectItem writes them back, numbering the operations by their place in the list.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// A step's properties and its operations, run in their order.
    /// </summary>
    public class FrmStep : FrmObject
    {
        internal KryptonComboBox cbComputerGroup;
        internal KryptonComboBox cbParamGroup = Combo(false, new string[0]);
        internal KryptonComboBox cbSchedule;
        internal CheckBox chkEnabled = Check();
        internal CheckBox chkRunOnce = Check();
        internal CheckBox chkParallel = Check();
        internal KryptonComboBox cbOperation;
        internal ListBox lstOperations;

        public FrmStep()
            : this(null, (INode)null)
        {
        }

        /// <summary>
        /// Only the step's name is used; the image list is ignored and no node is attached.
        /// </summary>
        public FrmStep(StepData stepData, ImageList il)
            : this(stepData.Name, (INode)null)
        {
        }

        public FrmStep(string name, StepNode node)
            : this(name, (INode)node)
        {
        }

        public FrmStep(string name, StepStepNode node)
            : this(name, (INode)node)
        {
        }

        public FrmStep(string name, JobStepNode node)
            : this(name, (INode)node)
        {
        }

        /// <summary>
        /// Every constructor ends here; their casts to INode select this overload even when the
        /// node is null.
        /// </summary>
        private FrmStep(string name, INode node)
            : base("Step", FacadeUrl.Steps, name, node)
        {
            cbComputerGroup = Combo(false, Names(FacadeUrl.ComputerGroups, "<none>"));
            cbSchedule = Combo(false, Names(FacadeUrl.Schedules, "<none>"));
            cbOperation = Combo(false, Names(FacadeUrl.Operations));
            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Computer Group:", cbComputerGroup);
            // cbParamGroup starts empty; ShowItem fills it for the application through
            // FrmMain.GetParamGroupsCb, together with the stored parameter list.
            Add(page, "Parameter Group:", cbParamGroup);
            Add(page, "Schedule:", cbSchedule);
            Add(page, "Enabled:", chkEnabled);
            Add(page, "Run Once:", chkRunOnce);
            Add(page, "Parallel Mode:", chkParallel);
            lstOperations = AddList(AddPage("Operations"), "Operation:", () => cbOperation.Text, cbOperation);
            Open();
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new StepData();
            StepData d = (StepData)item;
            txtDescription.Text = d.Description;
            Select(cbComputerGroup, d.ComputerGroup);
            FrmMain.GetParamGroupsCb(cbParamGroup, appName, d.ParamList);
            Select(cbSchedule, d.SchedName);
            chkEnabled.Checked = d.Enabled;
            chkRunOnce.Checked = d.RunOnce;
            chkParallel.Checked = d.ParallelMode;
            // Operations are listed in the order of the stored SortedList.
            if (d.StepOperations != null)
                foreach (StepOperationData sod in d.StepOperations.Values)
                    lstOperations.Items.Add(sod.OperationName);
        }

        protected override void CollectItem()
        {
            StepData d = (StepData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.ComputerGroup = cbComputerGroup.Text;
            d.ParamList = cbParamGroup.Text;
            d.SchedName = cbSchedule.Text;
            d.Enabled = chkEnabled.Checked;
            d.RunOnce = chkRunOnce.Checked;
            d.ParallelMode = chkParallel.Checked;
            // A new SortedList replaces the old operations, so entries removed from the list box
            // are dropped.
            d.StepOperations = new SortedList();
            foreach (string operation in Entries(lstOperations))
            {
                StepOperationData sod = new StepOperationData();
                sod.AppName = appName;
                sod.StepName = d.Name;
                sod.OperationName = operation;
                // The sequence number is the count before the add, so three operations get 0, 1
                // and 2; with this number as the key, the SortedList keeps list order and accepts
                // the same operation more than once.
                sod.SeqNbr = d.StepOperations.Count;
                d.StepOperations.Add(sod.SeqNbr, sod);
            }
        }
    }
}
