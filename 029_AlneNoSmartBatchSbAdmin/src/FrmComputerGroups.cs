/*
 * Edit form for a computer group. The computers hashtable, keyed by name, holds the data object
 * behind each name in the list box. ShowItem fills it from the loaded group, and AddComputer adds
 * to it when a name is added. CollectItem then rebuilds the group's computer list by looking up
 * each list box name there. The two public constructors let either the folder node or a single
 * group node open the form.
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
    /// A computer group: how it shares the work out, and its computers. A computer added is
    /// enabled, with the maximum of operations given (0 for no limit).
    /// </summary>
    public class FrmComputerGroups : FrmObject
    {
        internal KryptonComboBox cbType = Combo(false, Enum.GetNames(typeof(ComputerGroupType)));
        /// <summary>
        /// The combo offers this machine's name as a ready choice.
        /// </summary>
        internal KryptonComboBox cbComputer = Combo(true, new string[] { Environment.MachineName });
        /// <summary>
        /// The upper bound is int.MaxValue, and 0 is taken as no limit.
        /// </summary>
        internal NumericUpDown numMaxOperations = Number(int.MaxValue);
        internal ListBox lstComputers;
        private Hashtable computers = new Hashtable();

        public FrmComputerGroups(string name, ComputerGroupNode node)
            : this(name, (INode)node)
        {
        }

        public FrmComputerGroups(string name, ComputerGroupGroupsNode node)
            : this(name, (INode)node)
        {
        }

        private FrmComputerGroups(string name, INode node)
            : base("Computer Group", FacadeUrl.ComputerGroups, name, node)
        {
            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Type:", cbType);
            lstComputers = AddList(page, "Computer, Max Operations:", AddComputer, cbComputer, numMaxOperations);
            Open();
        }

        /// <summary>
        /// The computer typed, kept with its settings (those it has, or new ones) for the list.
        /// </summary>
        private string AddComputer()
        {
            string name = cbComputer.Text.Trim();
            // A blank name or one already held adds nothing, so an existing computer keeps its
            // stored enabled flag and maximum. The trimmed name is still returned for the list.
            if (name.Length != 0 && !computers.ContainsKey(name))
            {
                ComputerGroupComputerData cgcd = new ComputerGroupComputerData();
                cgcd.ComputerName = name;
                cgcd.Enabled = true;
                cgcd.MaxOperations = Value(numMaxOperations);
                computers[name] = cgcd;
            }
            return name;
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new ComputerGroupData();
            ComputerGroupData d = (ComputerGroupData)item;
            txtDescription.Text = d.Description;
            Select(cbType, d.Type);
            if (d.Computers != null)
                foreach (ComputerGroupComputerData cgcd in d.Computers)
                {
                    computers[cgcd.ComputerName] = cgcd;
                    lstComputers.Items.Add(cgcd.ComputerName);
                }
        }

        protected override void CollectItem()
        {
            ComputerGroupData d = (ComputerGroupData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Description = txtDescription.Text;
            d.Type = (ComputerGroupType)Enum.Parse(typeof(ComputerGroupType), cbType.Text);
            // The list is rebuilt from the list box entries only, so removed computers are left
            // out. Each kept entry is stamped with the current application and group name, so a
            // renamed group carries its computers along.
            d.Computers = new ArrayList();
            foreach (string name in Entries(lstComputers))
            {
                ComputerGroupComputerData cgcd = (ComputerGroupComputerData)computers[name];
                cgcd.AppName = appName;
                cgcd.GroupName = d.Name;
                d.Computers.Add(cgcd);
            }
        }
    }
}
