/*
 * Edits one schedule record on three pages: ShowItem spreads a ScheduleData over the controls, and
 * CollectItem builds the record again from them, so how each control shows a value must match how
 * CollectItem parses it. Day choices are bit masks in which checked entry i stands for bit 1 << i.
 * DayOfMonth holds a day number or a mask, depending on the frequency. Specific times and dates
 * sit in their list boxes as "Day HH:mm" and "yyyy-MM-dd Type" texts that are split on the space.
 * The Calendar button opens FrmCalDates, and its chosen dates replace the listed dates of the type
 * picked in cbDateType through ShowDates.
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
    /// A schedule's properties: the days it runs on (by its frequency), its start time, its
    /// recurrence within the day, its duration, and its specific dates (picked in FrmCalDates)
    /// and times.
    /// </summary>
    public class FrmSchedule : FrmObject
    {
        private const string DateFormat = "yyyy-MM-dd";
        private const string TimeFormat = "HH:mm";

        internal CheckBox chkEnabled = Check();
        internal KryptonComboBox cbFrequency = Combo(false, Enum.GetNames(typeof(ScheduleTypes)));
        internal NumericUpDown numInterval = Number(int.MaxValue);
        internal CheckedListBox clbDays = new CheckedListBox();
        internal NumericUpDown numDayOfMonth = Number(31);
        internal CheckedListBox clbWeeks = new CheckedListBox();
        internal CheckedListBox clbMonthDays = new CheckedListBox();
        internal DateTimePicker dtStartTime = Picker(TimeFormat);
        internal DateTimePicker dtDurStart = Picker(DateFormat);
        internal DateTimePicker dtDurEnd = Picker(DateFormat);
        internal KryptonComboBox cbRecurrence = Combo(false, Enum.GetNames(typeof(ScheduleRecurringOptions)));
        internal NumericUpDown numMinutes = Number(1445);
        internal DateTimePicker dtEndTime = Picker(TimeFormat);
        internal KryptonComboBox cbFromTime = Combo(false, Enum.GetNames(typeof(ScheduleRecurringTime)));
        internal KryptonComboBox cbTimeDay = Combo(false, Enum.GetNames(typeof(DayOfWeek)));
        internal DateTimePicker dtTime = Picker(TimeFormat);
        internal ListBox lstTimes;
        internal KryptonComboBox cbDateType = Combo(false, Enum.GetNames(typeof(RunOnDateType)));
        internal ListBox lstDates;

        public FrmSchedule(TreeView tv, ListView lv, string name, ScheduleNode node)
            : base("Schedule", FacadeUrl.Schedules, name, node)
        {
            clbDays.Items.AddRange(Enum.GetNames(typeof(ScheduleOnDayOfWeek)));
            // None is left out of the choices; the remaining entries are read by position, entry i
            // meaning bit 1 << i in both ShowItem and CollectItem.
            clbDays.Items.Remove(ScheduleOnDayOfWeek.None.ToString());
            clbWeeks.Items.AddRange(Enum.GetNames(typeof(ScheduleOnDayOfMonth)));
            // Entry i is day i + 1, so day 1 is bit 1 and day 31 is bit 1L << 30 of DayOfMonth.
            for (int day = 1; day <= 31; day++)
                clbMonthDays.Items.Add(day.ToString());
            clbDays.Height = clbWeeks.Height = clbMonthDays.Height = 80;
            clbDays.CheckOnClick = clbWeeks.CheckOnClick = clbMonthDays.CheckOnClick = true;
            clbMonthDays.MultiColumn = true;
            ClientSize = new System.Drawing.Size(560, 640);

            TableLayoutPanel page = AddGeneralPage();
            Add(page, "Enabled:", chkEnabled);
            Add(page, "Frequency:", cbFrequency);
            Add(page, "Every (interval):", numInterval);
            Add(page, "Days of Week:", clbDays);
            Add(page, "Day of Month:", numDayOfMonth);
            Add(page, "Weeks of Month:", clbWeeks);
            Add(page, "Days of Month:", clbMonthDays);
            Add(page, "Start Time:", dtStartTime);
            Add(page, "Duration Start:", dtDurStart);
            Add(page, "Duration End:", dtDurEnd);

            page = AddPage("Recurrence");
            Add(page, "Recurrence:", cbRecurrence);
            Add(page, "Every (minutes):", numMinutes);
            Add(page, "End Time:", dtEndTime);
            Add(page, "From:", cbFromTime);
            // Each added time is stored as the weekday name, a space and the HH:mm time, e.g.
            // "Monday 09:30", which is the form CollectItem splits.
            lstTimes = AddList(page, "Specific Times:", () => cbTimeDay.Text + " " + dtTime.Value.ToString(TimeFormat), cbTimeDay, dtTime);

            page = AddPage("Specific Dates");
            // Dates reach this list through ShowDates from the Calendar button, as "yyyy-MM-dd
            // Type" entries.
            lstDates = AddList(page, "Dates:", null, cbDateType, Button("Calendar", new EventHandler(btnCalendar_Click)));
            Open();
        }

        protected override IData Read()
        {
            IData sd = base.Read();
            // A missing record, or one with an empty SchedName, counts as none, so ShowItem starts
            // from a new ScheduleData.
            return (sd == null || ((ScheduleData)sd).SchedName.Length == 0) ? null : sd;
        }

        protected override void ShowItem()
        {
            if (item == null)
                item = new ScheduleData();
            ScheduleData d = (ScheduleData)item;
            txtDescription.Text = d.Description;
            chkEnabled.Checked = d.Enabled;
            Select(cbFrequency, d.FrequencyType);
            numInterval.Value = d.FreqInterval;
            for (int i = 0; i < clbDays.Items.Count; i++)
                clbDays.SetItemChecked(i, ((int)d.DayOfWeek & (1 << i)) != 0);
            if (d.FrequencyType == ScheduleTypes.MonthlyDOM)
                numDayOfMonth.Value = Math.Min(d.DayOfMonth, 31);
            for (int i = 0; i < clbWeeks.Items.Count; i++)
                clbWeeks.SetItemChecked(i, d.FrequencyType == ScheduleTypes.MonthlyDOW && (d.DayOfMonth & (1L << i)) != 0);
            for (int i = 0; i < clbMonthDays.Items.Count; i++)
                clbMonthDays.SetItemChecked(i, d.FrequencyType == ScheduleTypes.MonthlySelectedDays && (d.DayOfMonth & (1L << i)) != 0);
            // Only the time of day is kept, placed on today's date for the picker.
            dtStartTime.Value = DateTime.Today + d.StartTime.TimeOfDay;
            // A start at or before ScheduleData.LowDate counts as unset and shows today.
            dtDurStart.Value = (d.DurStartDate <= ScheduleData.LowDate) ? DateTime.Today : d.DurStartDate;
            dtDurEnd.Value = d.DurEndDate;
            Select(cbRecurrence, d.RunBetween);
            numMinutes.Value = d.FreqMinutes;
            dtEndTime.Value = DateTime.Today + d.EndTime.TimeOfDay;
            Select(cbFromTime, d.FromTime);
            // The lists stay empty when the record has no times or no dates.
            if (d.SpecificTimes != null)
                foreach (SpecificTimeData std in d.SpecificTimes.Values)
                    lstTimes.Items.Add((DayOfWeek)std.DayOfWeek + " " + std.SpecificTime.ToString(TimeFormat));
            if (d.SpecificDates != null)
                foreach (SpecificDateData sdd in d.SpecificDates.Values)
                    lstDates.Items.Add(sdd.Date.ToString(DateFormat) + " " + sdd.Type);
        }

        protected override void CollectItem()
        {
            ScheduleData d = (ScheduleData)item;
            d.AppName = appName;
            d.SchedName = txtName.Text;
            d.Description = txtDescription.Text;
            d.Enabled = chkEnabled.Checked;
            // Combo texts are parsed back by enum name, so each combo must hold one of the names
            // it was filled with.
            d.FrequencyType = (ScheduleTypes)Enum.Parse(typeof(ScheduleTypes), cbFrequency.Text);
            d.FreqInterval = Value(numInterval);
            int days = 0;
            // Checked indices 0 and 2 give 1 | 4 = 5.
            foreach (int i in clbDays.CheckedIndices)
                days |= 1 << i;
            d.DayOfWeek = (ScheduleOnDayOfWeek)days;
            // Picks the checklist that supplies the mask; it is read only for MonthlyDOW or
            // MonthlySelectedDays.
            CheckedListBox bits = (d.FrequencyType == ScheduleTypes.MonthlyDOW) ? clbWeeks : clbMonthDays;
            // Starts from the day number for MonthlyDOM and from 0 otherwise, so bits from an
            // earlier frequency are dropped; MonthlySelectedDays with days 1 and 3 checked ends as
            // 1 | 4 = 5.
            d.DayOfMonth = (d.FrequencyType == ScheduleTypes.MonthlyDOM) ? Value(numDayOfMonth) : 0;
            if (d.FrequencyType == ScheduleTypes.MonthlyDOW || d.FrequencyType == ScheduleTypes.MonthlySelectedDays)
                foreach (int i in bits.CheckedIndices)
                    d.DayOfMonth |= 1L << i;
            d.StartTime = DateTime.Today + dtStartTime.Value.TimeOfDay;
            d.DurStartDate = dtDurStart.Value.Date;
            // The end date keeps its time of day, unlike the start date, which is cut to its date.
            d.DurEndDate = dtDurEnd.Value;
            d.RunBetween = (ScheduleRecurringOptions)Enum.Parse(typeof(ScheduleRecurringOptions), cbRecurrence.Text);
            d.FreqMinutes = Value(numMinutes);
            d.EndTime = DateTime.Today + dtEndTime.Value.TimeOfDay;
            d.FromTime = (ScheduleRecurringTime)Enum.Parse(typeof(ScheduleRecurringTime), cbFromTime.Text);
            // A new list replaces the old one, so entries removed from the list box leave the
            // record too.
            d.SpecificTimes = new SortedList();
            foreach (string entry in Entries(lstTimes))
            {
                string[] part = entry.Split(' ');
                SpecificTimeData std = new SpecificTimeData();
                std.AppName = appName;
                std.SchedName = d.SchedName;
                std.DayOfWeek = (int)Enum.Parse(typeof(DayOfWeek), part[0]);
                std.SpecificTime = DateTime.Today + TimeSpan.Parse(part[1]);
                // The key joins the weekday number and the time text, so Monday 09:30 gives
                // "109:30"; SortedList.Add throws ArgumentException on a repeated key.
                d.SpecificTimes.Add(std.DayOfWeek + part[1], std);
            }
            d.SpecificDates = new SortedList();
            foreach (string entry in Entries(lstDates))
            {
                string[] part = entry.Split(' ');
                SpecificDateData sdd = new SpecificDateData();
                sdd.AppName = appName;
                sdd.SchedName = d.SchedName;
                // Parsing with the DateFormat that built the entry gives back the same date.
                sdd.Date = DateTime.ParseExact(part[0], DateFormat, null);
                sdd.Type = (RunOnDateType)Enum.Parse(typeof(RunOnDateType), part[1]);
                // Two entries with the same date and type produce the same key, and Add throws.
                d.SpecificDates.Add(sdd.AppName + sdd.SchedName + part[0] + part[1], sdd);
            }
        }

        /// <summary>
        /// The listed dates of the chosen type.
        /// </summary>
        private DateTime[] Dates()
        {
            ArrayList dates = new ArrayList();
            foreach (string entry in Entries(lstDates))
                if (entry.EndsWith(" " + cbDateType.Text))
                    dates.Add(DateTime.ParseExact(entry.Split(' ')[0], DateFormat, null));
            return (DateTime[])dates.ToArray(typeof(DateTime));
        }

        /// <summary>
        /// Lists the dates as those of the chosen type, in place of the type's listed dates.
        /// </summary>
        internal void ShowDates(DateTime[] dates)
        {
            // The type's current dates are removed first, so applying the same set twice leaves
            // one copy of each date.
            foreach (DateTime date in Dates())
                lstDates.Items.Remove(date.ToString(DateFormat) + " " + cbDateType.Text);
            // Sorts the caller's array in place, so the list gets its dates in ascending order.
            Array.Sort(dates);
            foreach (DateTime date in dates)
                lstDates.Items.Add(date.ToString(DateFormat) + " " + cbDateType.Text);
            Changed(lstDates, EventArgs.Empty);
        }

        private void btnCalendar_Click(object sender, EventArgs e)
        {
            FrmCalDates frmCalDates = new FrmCalDates();
            // The dialog opens on the dates already listed for the chosen type.
            frmCalDates.SelectedDates = Dates();
            // Applied lets the list follow the dialog while it is still open; OK then applies the
            // final choice again, and ShowDates replaces the dates rather than adding them twice.
            frmCalDates.Applied += delegate { ShowDates(frmCalDates.SelectedDates); };
            if (frmCalDates.ShowDialog(this) == DialogResult.OK)
                ShowDates(frmCalDates.SelectedDates);
        }
    }
}
