/*
 * Edits one dependency: which operation, step or job waits, how long, and what it waits for. Two
 * pairs of combo boxes each pick an object type and then a name. Changing the type reloads the
 * names from the application group's facade for that type. FrmObject.Open calls ShowItem to load
 * the stored values into the fields. When saved, CollectItem writes them back. The completion
 * object is kept only for the ObjectToObject type; the file, folder and .NET fields are stored
 * whatever the type.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// A dependency: the operation, step or job that waits, and what it waits for (by type: the
    /// completion of another object, a file, changes in a folder, or a .NET method).
    /// </summary>
    public class FrmDependency : FrmObject
    {
        /// <summary>
        /// ListNames adds "s" to one of these names to find its facade, so "Step" looks up
        /// FacadeUrl "Steps". Each name here therefore needs a FacadeUrl member spelled that way,
        /// or Enum.Parse throws.
        /// </summary>
        private static readonly string[] ObjectTypeNames = { ObjectTypes.Operation.ToString(), ObjectTypes.Step.ToString(), ObjectTypes.Job.ToString() };

        internal CheckBox chkEnabled = Check();
        internal KryptonComboBox cbObjectType = Combo(false, ObjectTypeNames);
        /// <summary>
        /// Editable, so a name that is not listed can be typed. Its items come from ListNames, not
        /// from here.
        /// </summary>
        internal KryptonComboBox cbObjectName = Combo(true, new string[0]);
        internal KryptonComboBox cbDependencyType = Combo(false, Enum.GetNames(typeof(DependencyTypes)));
        /// <summary>
        /// NumericUpDown keeps its default minimum of 0, so the range is 0 to int.MaxValue. Setting
        /// Value outside it throws ArgumentOutOfRangeException.
        /// </summary>
        internal NumericUpDown numTimeout = Number(int.MaxValue);
        internal CheckBox chkContinue = Check();
        internal NumericUpDown numWaitBefore = Number(int.MaxValue);
        internal NumericUpDown numWaitAfter = Number(int.MaxValue);
        internal KryptonComboBox cbCompType = Combo(false, ObjectTypeNames);
        internal KryptonComboBox cbCompName = Combo(true, new string[0]);
        internal NumericUpDown numCompMinutes = Number(int.MaxValue);
        internal KryptonTextBox txtFileName = new KryptonTextBox();
        /// <summary>
        /// These boxes list only enum names and are not editable, so CollectItem's Enum.Parse
        /// always gets a valid name.
        /// </summary>
        internal KryptonComboBox cbFileAttribute = Combo(false, Enum.GetNames(typeof(FileSetting)));
        internal KryptonComboBox cbCondition = Combo(false, Enum.GetNames(typeof(DependencyFileCondition)));
        internal KryptonTextBox txtParamName = new KryptonTextBox();
        internal KryptonTextBox txtDirName = new KryptonTextBox();
        internal CheckBox chkSubDirs = Check();
        internal CheckBox chkCreated = Check();
        internal CheckBox chkDeleted = Check();
        internal CheckBox chkRenamed = Check();
        internal CheckBox chkChanged = Check();
        internal KryptonTextBox txtAssembly = new KryptonTextBox();
        internal KryptonTextBox txtType = new KryptonTextBox();
        internal KryptonTextBox txtMethod = new KryptonTextBox();

        public FrmDependency(TreeView tv, ListView lv, string name, DependencyNode node)
            : base("Dependency", FacadeUrl.Dependency, name, node)
        {
            // These handlers run when ShowItem selects a type, so the name list is refilled before
            // the matching name is selected. They are attached before Add also hooks Changed to
            // the same event.
            cbObjectType.SelectedIndexChanged += delegate { ListNames(cbObjectType, cbObjectName); };
            cbCompType.SelectedIndexChanged += delegate { ListNames(cbCompType, cbCompName); };
            // Combo has already selected the first type, so this first fill lists operations. It
            // must happen before Open, so that ShowItem can find a stored name in the list.
            ListNames(cbObjectType, cbObjectName);
            ListNames(cbCompType, cbCompName);

            // AddGeneralPage has already put the name and description at the top of this page.
            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Enabled:", chkEnabled);
            Add(page, "Object Type:", cbObjectType);
            Add(page, "Object Name:", cbObjectName);
            Add(page, "Dependency Type:", cbDependencyType);
            Add(page, "Timeout (minutes):", numTimeout);
            Add(page, "Continue After Timeout:", chkContinue);
            Add(page, "Wait Before (seconds):", numWaitBefore);
            Add(page, "Wait After (seconds):", numWaitAfter);

            page = AddPage("Depends On");
            Add(page, "Completion of Type:", cbCompType);
            Add(page, "Completion of Name:", cbCompName);
            Add(page, "Completed Within (minutes):", numCompMinutes);
            Add(page, "File Name:", txtFileName);
            Add(page, "File Attribute:", cbFileAttribute);
            Add(page, "Condition:", cbCondition);
            Add(page, "Parameter:", txtParamName);
            Add(page, "Watch Folder:", txtDirName);
            Add(page, "Include Subfolders:", chkSubDirs);
            Add(page, "File Created:", chkCreated);
            Add(page, "File Deleted:", chkDeleted);
            Add(page, "File Renamed:", chkRenamed);
            Add(page, "File Changed:", chkChanged);
            Add(page, ".NET Assembly:", txtAssembly);
            Add(page, ".NET Type:", txtType);
            Add(page, ".NET Method:", txtMethod);
            // Open comes last, once every field exists and is watched. Loading the values then
            // does not enable OK and Apply.
            Open();
        }

        /// <summary>
        /// Lists the group's objects of the type chosen.
        /// </summary>
        private void ListNames(ComboBox type, ComboBox names)
        {
            // Clearing first keeps the previous type's names out of the list. For example,
            // choosing "Job" replaces the list with the names the Jobs facade returns for the
            // group.
            names.Items.Clear();
            names.Items.AddRange(Names((FacadeUrl)Enum.Parse(typeof(FacadeUrl), type.Text + "s")).ToArray());
        }

        protected override void ShowItem()
        {
            // Open leaves item null for a new dependency, so a default DependencyData is shown.
            if (item == null)
                item = new DependencyData();
            DependencyData d = (DependencyData)item;
            txtDescription.Text = d.Description;
            chkEnabled.Checked = d.Enabled;
            // The type must be selected before the name: its SelectedIndexChanged handler clears
            // and refills the name list.
            Select(cbObjectType, d.ObjectType);
            Select(cbObjectName, d.ObjectName);
            Select(cbDependencyType, d.DependencyType);
            numTimeout.Value = d.TimeoutMinutes;
            chkContinue.Checked = d.ContinueAfterTimeout;
            numWaitBefore.Value = d.WaitBefore;
            numWaitAfter.Value = d.WaitAfter;
            Select(cbCompType, d.CompObjectType);
            Select(cbCompName, d.CompObjectName);
            numCompMinutes.Value = d.ObjectToObjectCompMinutes;
            txtFileName.Text = d.FileName;
            Select(cbFileAttribute, d.FileAttribute);
            Select(cbCondition, d.Condition);
            txtParamName.Text = d.ParamName;
            txtDirName.Text = d.DirName;
            chkSubDirs.Checked = d.CheckSubDirs;
            chkCreated.Checked = d.FileCreated;
            chkDeleted.Checked = d.FileDeleted;
            chkRenamed.Checked = d.FileRenamed;
            chkChanged.Checked = d.FileChanged;
            txtAssembly.Text = d.DotNetAssembly;
            txtType.Text = d.DotNetType;
            txtMethod.Text = d.DotNetMethod;
        }

        protected override void CollectItem()
        {
            DependencyData d = (DependencyData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.Enabled = chkEnabled.Checked;
            d.ObjectType = cbObjectType.Text;
            d.ObjectName = cbObjectName.Text;
            // The drop-down list always holds one of the enum names, so Enum.Parse succeeds.
            d.DependencyType = (DependencyTypes)Enum.Parse(typeof(DependencyTypes), cbDependencyType.Text);
            // Value first takes in a number that was typed but not yet committed, then returns it
            // as an int.
            d.TimeoutMinutes = Value(numTimeout);
            d.ContinueAfterTimeout = chkContinue.Checked;
            d.WaitBefore = Value(numWaitBefore);
            d.WaitAfter = Value(numWaitAfter);
            // Only ObjectToObject keeps the completion object's type and name; every other type
            // stores empty strings. The completion minutes are stored whatever the type.
            bool objectToObject = d.DependencyType == DependencyTypes.ObjectToObject;
            d.CompObjectType = objectToObject ? cbCompType.Text : String.Empty;
            d.CompObjectName = objectToObject ? cbCompName.Text : String.Empty;
            d.ObjectToObjectCompMinutes = Value(numCompMinutes);
            d.FileName = txtFileName.Text;
            d.FileAttribute = (FileSetting)Enum.Parse(typeof(FileSetting), cbFileAttribute.Text);
            d.Condition = (DependencyFileCondition)Enum.Parse(typeof(DependencyFileCondition), cbCondition.Text);
            d.ParamName = txtParamName.Text;
            d.DirName = txtDirName.Text;
            d.CheckSubDirs = chkSubDirs.Checked;
            d.FileCreated = chkCreated.Checked;
            d.FileDeleted = chkDeleted.Checked;
            d.FileRenamed = chkRenamed.Checked;
            d.FileChanged = chkChanged.Checked;
            d.DotNetAssembly = txtAssembly.Text;
            d.DotNetType = txtType.Text;
            d.DotNetMethod = txtMethod.Text;
        }
    }
}
