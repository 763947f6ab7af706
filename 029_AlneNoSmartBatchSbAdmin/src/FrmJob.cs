/*
 * Edits a job's group settings, schedule and flags, plus an ordered list of its steps. The private
 * constructor builds the pages, and every public constructor leads to it. Open then reads the job
 * by name, or makes a new one when there is no name. ShowItem lists the steps in sequence order.
 * CollectItem rebuilds the step list from the list box, numbering the steps from 0.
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
    /// A job's properties and its steps, run in their order.
    /// </summary>
    public class FrmJob : FrmObject
    {
        internal KryptonComboBox cbComputerGroup;
        internal KryptonComboBox cbParamGroup = Combo(false, new string[0]);
        internal KryptonComboBox cbSchedule;
        internal CheckBox chkEnabled = Check();
        internal CheckBox chkRunOnce = Check();
        internal KryptonComboBox cbStep;
        internal ListBox lstSteps;

        /// <summary>
        /// With no name, Open makes a new job.
        /// </summary>
        public FrmJob()
            : this(null, (INode)null)
        {
        }

        /// <summary>
        /// jobData must not be null. Only its Name is taken, and the job is read again from the
        /// facade by that name.
        /// </summary>
        public FrmJob(JobData jobData, ImageList il)
            : this(jobData.Name, (INode)null)
        {
        }

        public FrmJob(string name, JobNode node)
            : this(name, (INode)node)
        {
        }

        public FrmJob(string name, JobJobNode node)
            : this(name, (INode)node)
        {
        }

        /// <summary>
        /// Takes INode, so both node types share one body.
        /// </summary>
        private FrmJob(string name, INode node)
            : base("Job", FacadeUrl.Jobs, name, node)
        {
            cbComputerGroup = Combo(false, Names(FacadeUrl.ComputerGroups, "<none>"));
            cbSchedule = Combo(false, Names(FacadeUrl.Schedules, "<none>"));
            cbStep = Combo(false, Names(FacadeUrl.Steps));
            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Computer Group:", cbComputerGroup);
            Add(page, "Parameter Group:", cbParamGroup);
            Add(page, "Schedule:", cbSchedule);
            Add(page, "Enabled:", chkEnabled);
            Add(page, "Run Once:", chkRunOnce);
            // Add takes cbStep's text and skips it when it is empty or already listed, so each
            // step can appear only once.
            lstSteps = AddList(AddPage("Steps"), "Step:", () => cbStep.Text, cbStep);
            Open();
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new JobData();
            JobData d = (JobData)item;
            txtDescription.Text = d.Description;
            Select(cbComputerGroup, d.ComputerGroup);
            FrmMain.GetParamGroupsCb(cbParamGroup, appName, d.ParamList);
            Select(cbSchedule, d.SchedName);
            chkEnabled.Checked = d.Enabled;
            chkRunOnce.Checked = d.RunOnce;
            // A SortedList returns its values in key order, which is SeqNbr. The steps are
            // therefore listed in the order they run.
            if (d.JobSteps != null)
                foreach (JobStepData jsd in d.JobSteps.Values)
                    lstSteps.Items.Add(jsd.StepName);
        }

        protected override void CollectItem()
        {
            JobData d = (JobData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.ComputerGroup = cbComputerGroup.Text;
            d.ParamList = cbParamGroup.Text;
            d.SchedName = cbSchedule.Text;
            d.Enabled = chkEnabled.Checked;
            d.RunOnce = chkRunOnce.Checked;
            // A new list replaces all of the job's stored steps with those now in the list box.
            d.JobSteps = new SortedList();
            foreach (string step in Entries(lstSteps))
            {
                JobStepData jsd = new JobStepData();
                jsd.AppName = appName;
                jsd.JobName = d.Name;
                jsd.StepName = step;
                // Count is read before Add, so the steps are numbered 0, 1, 2 in list order. For
                // example, steps A and B get keys 0 and 1.
                jsd.SeqNbr = d.JobSteps.Count;
                d.JobSteps.Add(jsd.SeqNbr, jsd);
            }
        }
    }
}
