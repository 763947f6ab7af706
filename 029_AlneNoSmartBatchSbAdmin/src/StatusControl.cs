using System;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Status tab: the status list of the selected application group, its refresh interval and
    /// its filter (a regular expression matched against the chosen column).
    /// </summary>
    public class StatusControl : UserControl
    {
        private const string DefaultRefresh = "30";
        private const string NoFilter = "None";

        internal ListView LvStatus = new ListView();
        internal ToolStripTextBox TxtFilter = new ToolStripTextBox();
        internal int[] ColumnWidths = { 100, 150, 80, 110, 130, 130, 250 };
        private ToolStripComboBox cbRefresh = new ToolStripComboBox();
        private ToolStripComboBox cbFilterOn = new ToolStripComboBox();

        public StatusControl()
        {
            ToolStrip ts = new ToolStrip();
            ts.GripStyle = ToolStripGripStyle.Hidden;
            cbRefresh.DropDownStyle = ComboBoxStyle.DropDownList;
            cbRefresh.Items.AddRange(new object[] { "0", "5", "10", "30", "60", "300" });
            cbRefresh.SelectedIndexChanged += delegate { ReList(); };
            cbFilterOn.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFilterOn.Items.Add(NoFilter);
            cbFilterOn.Items.AddRange(StatusNode.Columns);
            cbFilterOn.SelectedIndex = 0;
            TxtFilter.ToolTipText = "Regular expression";
            // Mono sizes an empty tool strip text box to nothing.
            TxtFilter.TextBox.MinimumSize = new System.Drawing.Size(100, 0);
            ts.Items.AddRange(new ToolStripItem[] {
                new ToolStripButton("List", null, delegate { ReList(); }),
                new ToolStripSeparator(), new ToolStripLabel("Refresh (seconds)"), cbRefresh,
                new ToolStripSeparator(), new ToolStripLabel("Filter"), TxtFilter, new ToolStripLabel("on"), cbFilterOn });

            LvStatus.Dock = DockStyle.Fill;
            LvStatus.View = View.Details;
            LvStatus.FullRowSelect = true;
            LvStatus.ColumnWidthChanged += delegate { SaveColumnWidths(); };
            Controls.Add(LvStatus);
            Controls.Add(ts);
        }

        /// <summary>
        /// Seconds between two listings of the status.
        /// </summary>
        internal int RefreshInterval
        {
            get { return Convert.ToInt32(cbRefresh.Text.Length == 0 ? "0" : cbRefresh.Text); }
        }

        /// <summary>
        /// The column the filter applies to, or "None".
        /// </summary>
        internal string FilterOn
        {
            get { return cbFilterOn.Text; }
        }

        /// <summary>
        /// Selects the saved interval; an unknown one gives 30 seconds.
        /// </summary>
        internal void SetRefreshInterval(string seconds)
        {
            int i = cbRefresh.FindStringExact(seconds);
            cbRefresh.SelectedIndex = (i >= 0) ? i : cbRefresh.FindStringExact(DefaultRefresh);
        }

        internal void SetFilterOn(string column)
        {
            int i = cbFilterOn.FindStringExact(column);
            cbFilterOn.SelectedIndex = (i >= 0) ? i : 0;
        }

        /// <summary>
        /// Lists the status of the current application group again, once the main window has
        /// started.
        /// </summary>
        internal void ReList()
        {
            if (FrmMain.MyFrmMain != null && FrmMain.MyFrmMain.formLoaded && FrmMain.appGroupNodes.Contains(FrmMain.CurrentAppName))
                ((NodeReference)FrmMain.appGroupNodes[FrmMain.CurrentAppName]).statusNode.FillList(FrmMain.CurrentAppName, true);
        }

        internal void SaveColumnWidths()
        {
            for (int i = 0; i < LvStatus.Columns.Count && i < ColumnWidths.Length; i++)
                ColumnWidths[i] = LvStatus.Columns[i].Width;
        }
    }
}
