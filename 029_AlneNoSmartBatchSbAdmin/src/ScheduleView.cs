/*
 * Draws a resource calendar of planned runs for the current application group, starting today,
 * with the same runs listed as rows below it. Init fetches the group's schedules once into a table
 * keyed by name. Then, for each day shown, it asks the operation, step and job facades for the
 * objects scheduled on that date. AddRuns turns each object into one or more calendar items,
 * repeating a recurring schedule at its frequency. The check boxes, day count, item cap and slot
 * interval are read each time Init runs, so changes take effect on the next List click.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using ComponentGo.Calendars;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Schedule Resource View tab: the runs of the application group's scheduled operations,
    /// steps and jobs from today on, one row per object on a time line, and listed below.
    /// </summary>
    public class ScheduleView : UserControl
    {
        /// <summary>
        /// Initial height in pixels of the calendar pane above the splitter.
        /// </summary>
        internal const int DefaultTopSize = 250;

        /// <summary>
        /// The constructor sets this, so it refers to the most recently created view.
        /// </summary>
        internal static ScheduleView SchedView;
        /// <summary>
        /// One colour dialog is shared by every view; ForeColorOf and BackColorOf read its buttons'
        /// colours for each new item.
        /// </summary>
        internal static FrmScheduleColors frmColors = new FrmScheduleColors();

        internal ResourceCalendar rs = new ResourceCalendar();
        internal ToolStripCheckBox chkOperations = new ToolStripCheckBox("Operations");
        internal ToolStripCheckBox chkSteps = new ToolStripCheckBox("Steps");
        internal ToolStripCheckBox chkJobs = new ToolStripCheckBox("Jobs");
        internal ToolStripCheckBox chkShowRecurringTimes = new ToolStripCheckBox("Recurring Times");
        internal ToolStripNumericUpDown udDays = new ToolStripNumericUpDown(1, 31);
        /// <summary>
        /// Caps the total number of calendar items across all days and objects in one Init.
        /// </summary>
        internal ToolStripNumericUpDown udMaxItems = new ToolStripNumericUpDown(1, 100000);
        internal ToolStripComboBox cbInterval = new ToolStripComboBox();
        private ListView lvItems = new ListView();

        public ScheduleView()
        {
            SchedView = this;
            cbInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            cbInterval.Items.AddRange(new object[] { "5 Minutes", "10 Minutes", "15 Minutes", "30 Minutes", "60 Minutes" });
            // Takes the number before the space: for example, "15 Minutes" gives 15, so the
            // calendar slot is 15 minutes. AddRuns also uses this slot as each item's drawn
            // length.
            cbInterval.SelectedIndexChanged += delegate { rs.TimeInterval = TimeSpan.FromMinutes(Convert.ToInt32(cbInterval.Text.Split(' ')[0])); };
            ToolStrip ts = new ToolStrip();
            ts.GripStyle = ToolStripGripStyle.Hidden;
            ts.Items.AddRange(new ToolStripItem[] {
                new ToolStripButton("List", null, delegate { Init(); }), new ToolStripSeparator(),
                chkOperations, chkSteps, chkJobs, chkShowRecurringTimes, new ToolStripSeparator(),
                new ToolStripLabel("Days"), udDays, new ToolStripLabel("Max Items"), udMaxItems, cbInterval,
                new ToolStripButton("Colors", null, delegate { frmColors.ShowDialog(this); Init(); }) });

            rs.Dock = DockStyle.Top;
            rs.Height = DefaultTopSize;
            Splitter split = new Splitter();
            split.Dock = DockStyle.Top;
            lvItems.Dock = DockStyle.Fill;
            lvItems.View = View.Details;
            foreach (string column in new string[] { "Start", "Object Type", "Object Name", "Schedule" })
                lvItems.Columns.Add(column, 140);
            // Docked controls are laid out from the last one added, so the tool strip sits at the
            // top, then the calendar, then the splitter, and the list fills the rest.
            Controls.Add(lvItems);
            Controls.Add(split);
            Controls.Add(rs);
            Controls.Add(ts);
        }

        /// <summary>
        /// Selects a saved interval by its text; text that is not in the list selects index 1, "10
        /// Minutes". The handler above updates rs.TimeInterval when the selection changes.
        /// </summary>
        internal void SetTimeInterval(string interval)
        {
            int i = cbInterval.FindStringExact(interval);
            cbInterval.SelectedIndex = (i >= 0) ? i : 1;
        }

        /// <summary>
        /// Reads the scheduled objects of each day shown and lays out their runs: at the time the
        /// object's schedule gives for that day, and with recurring times every interval of a
        /// recurring schedule until its end time.
        /// </summary>
        internal void Init()
        {
            // Read once so that every object is compared against the same group during this
            // listing.
            string appName = FrmMain.CurrentAppName;
            rs.Items.Clear();
            lvItems.Items.Clear();
            // The calendar starts at midnight today, and the day loop below covers the same udDays
            // days.
            rs.FirstDate = DateTime.Today;
            rs.Days = (int)udDays.MyNumericUpDown.Value;
            try
            {
                // Keyed by schedule name; a later schedule with the same name replaces an earlier
                // one. AddRuns looks schedules up here without a server call per object.
                Hashtable schedules = new Hashtable();
                foreach (ScheduleData sd in RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString()).Items(appName).Values)
                    schedules[sd.SchedName] = sd;
                // Runs once per shown day: for example, with Days = 3 it covers today, tomorrow
                // and the day after.
                for (DateTime day = DateTime.Today; day < DateTime.Today.AddDays(rs.Days); day = day.AddDays(1))
                {
                    // ScheduledByDate is given no group name, so AddRuns drops objects that belong
                    // to other groups.
                    if (chkOperations.MyCheckBox.Checked)
                        foreach (OperationData d in StatusScheduleNode.FacadeClass<Operations>(FacadeUrl.Operations).ScheduledByDate(day).Values)
                            AddRuns(appName, d.AppName, d.Name, ObjectTypes.Operation, d.SchedName, d.ScheduleStartTime, day, schedules);
                    if (chkSteps.MyCheckBox.Checked)
                        foreach (StepData d in StatusScheduleNode.FacadeClass<Steps>(FacadeUrl.Steps).ScheduledByDate(day).Values)
                            AddRuns(appName, d.AppName, d.Name, ObjectTypes.Step, d.SchedName, d.ScheduleStartTime, day, schedules);
                    if (chkJobs.MyCheckBox.Checked)
                        foreach (JobData d in StatusScheduleNode.FacadeClass<Jobs>(FacadeUrl.Jobs).ScheduledByDate(day).Values)
                            AddRuns(appName, d.AppName, d.Name, ObjectTypes.Job, d.SchedName, d.ScheduleStartTime, day, schedules);
                }
            }
            catch (Exception e)
            {
                // An error ends the listing, and items already added stay on screen.
                RemoteRequest.ProcessError("Schedule Resource View", e);
            }
        }

        /// <summary>
        /// The first run starts on the given day at the time that LowestTimeDt gives for the
        /// schedule on that weekday. If the schedule is not in the table, the object's own start
        /// time is used. Without a schedule, end equals start, so only one run is added.
        /// </summary>
        private void AddRuns(string appName, string objectApp, string name, ObjectTypes type, string schedName,
            DateTime startTime, DateTime day, Hashtable schedules)
        {
            if (objectApp != appName)
                return;
            ScheduleData sd = (ScheduleData)schedules[schedName];
            // DayOfWeek casts to 0 for Sunday through 6 for Saturday; only the time of day of each
            // result is kept and added to the day's midnight.
            DateTime start = day + ((sd == null) ? startTime.TimeOfDay : FrmMain.LowestTimeDt(sd, (int)day.DayOfWeek).TimeOfDay);
            DateTime end = day + ((sd == null) ? start.TimeOfDay : sd.EndTime.TimeOfDay);
            // FreqMinutes > 0 is required because with a step of 0 start would never pass end and
            // the loop below would never finish.
            bool recurring = chkShowRecurringTimes.MyCheckBox.Checked && sd != null &&
                             sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes && sd.FreqMinutes > 0;
            // The do-while always adds at least one item. For example, start 08:00, end 09:00 and
            // frequency 20 give 08:00, 08:20, 08:40 and 09:00, because the end time is included.
            do
            {
                // The cap is checked before every item and counts items from earlier days and
                // objects, so it can cut a series of recurring runs partway.
                if (rs.Items.Count >= udMaxItems.MyNumericUpDown.Value)
                    return;
                CalendarItem item = new CalendarItem();
                item.Start = start;
                // Each item is drawn one slot long, whatever the run's real duration.
                item.End = start + rs.TimeInterval;
                item.Resource = name;
                item.Text = name;
                item.ForeColor = ForeColorOf(type);
                item.BackColor = BackColorOf(type);
                rs.Items.Add(item);
                lvItems.Items.Add(new ListViewItem(new string[] { start.ToString(), type.ToString(), name, schedName }));
                // With no recurrence the start does not move, and the loop ends because recurring
                // is false.
                start = start.AddMinutes(recurring ? sd.FreqMinutes : 0);
            }
            while (recurring && start <= end);
        }

        /// <summary>
        /// Operations and steps have their own colours; any other type falls through to the job
        /// colours.
        /// </summary>
        private static Color ForeColorOf(ObjectTypes type)
        {
            if (type == ObjectTypes.Operation)
                return frmColors.btnOperationColorX.SelectedColor;
            return (type == ObjectTypes.Step) ? frmColors.btnStepColorX.SelectedColor : frmColors.btnJobColorX.SelectedColor;
        }

        private static Color BackColorOf(ObjectTypes type)
        {
            if (type == ObjectTypes.Operation)
                return frmColors.btnBgOperationColorX.SelectedColor;
            return (type == ObjectTypes.Step) ? frmColors.btnBgStepColorX.SelectedColor : frmColors.btnBgJobColorX.SelectedColor;
        }

        /// <summary>
        /// A check box on the tool strip.
        /// </summary>
        internal class ToolStripCheckBox : ToolStripControlHost
        {
            public ToolStripCheckBox(string text)
                : base(new CheckBox())
            {
                MyCheckBox.Text = text;
                MyCheckBox.AutoSize = true;
                // Every box starts checked, so a new view lists all three object types and their
                // recurring times.
                MyCheckBox.Checked = true;
                // Mono scales the box with the main window but not its place on the strip.
                MyCheckBox.SizeChanged += delegate { MyCheckBox.Size = Size; };
            }

            internal CheckBox MyCheckBox
            {
                // Control is the CheckBox passed to the base constructor.
                get { return (CheckBox)Control; }
            }
        }

        /// <summary>
        /// A number box on the tool strip.
        /// </summary>
        internal class ToolStripNumericUpDown : ToolStripControlHost
        {
            public ToolStripNumericUpDown(int minimum, int maximum)
                : base(new NumericUpDown())
            {
                // Setting Minimum to 1 raises the NumericUpDown's default value of 0 to 1.
                MyNumericUpDown.Minimum = minimum;
                MyNumericUpDown.Maximum = maximum;
                // Mono sizes the box to nothing, and scales it as the check box above.
                MyNumericUpDown.MinimumSize = new Size(60, 0);
                MyNumericUpDown.SizeChanged += delegate { MyNumericUpDown.Size = Size; };
            }

            internal NumericUpDown MyNumericUpDown
            {
                get { return (NumericUpDown)Control; }
            }
        }
    }
}
