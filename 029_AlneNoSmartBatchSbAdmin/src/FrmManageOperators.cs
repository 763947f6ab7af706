/*
 * Edits an operator's notification addresses and formats, and one available time span for each
 * weekday. Each day's check box maps to one bit of DaysAvailable. Each day's begin and end times
 * are read and written through reflection, on properties named after the day. ShowItem loads these
 * values into the fields. CollectItem rebuilds the bit mask from scratch and writes every day's
 * times back. A new operator starts available on all seven days, until 23:59.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// An operator: how he is notified (e-mail, pager, alternate e-mail, messenger) and the days
    /// and hours he is available.
    /// </summary>
    public class FrmManageOperators : FrmObject
    {
        /// <summary>
        /// Index i is bit i of DaysAvailable and also part of the property names Time builds, so
        /// the order Sun to Sat matters.
        /// </summary>
        private static readonly string[] Days = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        internal CheckBox chkEnabled = Check();
        internal CheckBox chkByEmail = Check();
        internal KryptonTextBox txtEmail = new KryptonTextBox();
        internal KryptonComboBox cbEmailFormat = Combo(false, Enum.GetNames(typeof(EmailMessageFormat)));
        internal CheckBox chkByPager = Check();
        internal KryptonTextBox txtPager = new KryptonTextBox();
        internal KryptonComboBox cbPagerFormat = Combo(false, Enum.GetNames(typeof(EmailMessageFormat)));
        internal KryptonTextBox txtAltEmail = new KryptonTextBox();
        internal KryptonComboBox cbAltFormat = Combo(false, Enum.GetNames(typeof(EmailMessageFormat)));
        internal CheckBox chkByMsgr = Check();
        internal KryptonTextBox txtLocation = new KryptonTextBox();
        internal KryptonTextBox txtDomain = new KryptonTextBox();
        /// <summary>
        /// These three arrays run parallel to Days and are filled in the constructor.
        /// </summary>
        internal CheckBox[] chkDays = new CheckBox[7];
        internal DateTimePicker[] dtBegin = new DateTimePicker[7];
        internal DateTimePicker[] dtEnd = new DateTimePicker[7];

        public FrmManageOperators(TreeView tv, ListView lv, string name, OperatorNode node)
            : base("Operator", FacadeUrl.Operators, name, node)
        {
            // This General page has the name but no description, unlike AddGeneralPage.
            TableLayoutPanel page = AddPage("General");
            Add(page, "Name:", txtName);
            Add(page, "Enabled:", chkEnabled);
            Add(page, "Notify by E-mail:", chkByEmail);
            Add(page, "E-mail Address:", txtEmail);
            Add(page, "E-mail Format:", cbEmailFormat);
            Add(page, "Notify by Pager:", chkByPager);
            Add(page, "Pager Address:", txtPager);
            Add(page, "Pager Format:", cbPagerFormat);
            Add(page, "Alternate E-mail:", txtAltEmail);
            Add(page, "Alternate Format:", cbAltFormat);
            Add(page, "Notify by Messenger:", chkByMsgr);
            Add(page, "Location:", txtLocation);
            Add(page, "Domain:", txtDomain);

            page = AddPage("Availability");
            for (int i = 0; i < Days.Length; i++)
            {
                FlowLayoutPanel row = new FlowLayoutPanel();
                row.AutoSize = true;
                chkDays[i] = Check();
                // The format starts with "HH", so Picker shows an up-down time control rather than
                // a calendar.
                dtBegin[i] = Picker("HH:mm");
                dtEnd[i] = Picker("HH:mm");
                dtBegin[i].Width = dtEnd[i].Width = 80;
                // The children are added to the row before Add is called. Watch then hooks each of
                // them, so ticking a day or changing a time enables OK and Apply.
                row.Controls.AddRange(new Control[] { chkDays[i], dtBegin[i], dtEnd[i] });
                Add(page, Days[i] + " (from, to):", row);
            }
            Open();
        }

        /// <summary>
        /// For example, Time(1, "B") looks up "NotifyMonBTime". If that property is missing,
        /// GetProperty returns null and the GetValue or SetValue call that follows throws.
        /// </summary>
        private static PropertyInfo Time(int day, string end)
        {
            return typeof(OperatorData).GetProperty("Notify" + Days[day] + end + "Time");
        }

        protected override void ShowItem()
        {
            if (item == null)
            {
                OperatorData od = new OperatorData();
                // 127 is binary 1111111: all seven day bits are set, so a new operator is
                // available every day.
                od.DaysAvailable = 127;
                for (int i = 0; i < Days.Length; i++)
                    Time(i, "E").SetValue(od, DateTime.Today.AddMinutes(23 * 60 + 59), null);
                item = od;
            }
            OperatorData d = (OperatorData)item;
            chkEnabled.Checked = d.Enabled;
            chkByEmail.Checked = d.NotifyByEmail;
            txtEmail.Text = d.EmailAddress;
            Select(cbEmailFormat, d.EmailFormat);
            chkByPager.Checked = d.NotifyByPager;
            txtPager.Text = d.PagerEmailAddress;
            Select(cbPagerFormat, d.PagerFormat);
            txtAltEmail.Text = d.AlternateEmailAddress;
            Select(cbAltFormat, d.AlternateEmailFormat);
            chkByMsgr.Checked = d.NotifyByMsgr;
            txtLocation.Text = d.Location;
            txtDomain.Text = d.Domain;
            for (int i = 0; i < Days.Length; i++)
            {
                // For example, DaysAvailable 10 (binary 0001010) ticks Mon (bit 1) and Wed (bit
                // 3).
                chkDays[i].Checked = (d.DaysAvailable & (1 << i)) != 0;
                // Only the time of day is kept, put on today's date. The cast needs these
                // properties to hold DateTime values.
                dtBegin[i].Value = DateTime.Today + ((DateTime)Time(i, "B").GetValue(d, null)).TimeOfDay;
                dtEnd[i].Value = DateTime.Today + ((DateTime)Time(i, "E").GetValue(d, null)).TimeOfDay;
            }
        }

        protected override void CollectItem()
        {
            OperatorData d = (OperatorData)item;
            d.AppName = appName;
            d.Name = txtName.Text;
            d.Enabled = chkEnabled.Checked;
            d.NotifyByEmail = chkByEmail.Checked;
            d.EmailAddress = txtEmail.Text;
            d.EmailFormat = (EmailMessageFormat)Enum.Parse(typeof(EmailMessageFormat), cbEmailFormat.Text);
            d.NotifyByPager = chkByPager.Checked;
            d.PagerEmailAddress = txtPager.Text;
            d.PagerFormat = (EmailMessageFormat)Enum.Parse(typeof(EmailMessageFormat), cbPagerFormat.Text);
            d.AlternateEmailAddress = txtAltEmail.Text;
            d.AlternateEmailFormat = (EmailMessageFormat)Enum.Parse(typeof(EmailMessageFormat), cbAltFormat.Text);
            d.NotifyByMsgr = chkByMsgr.Checked;
            d.Location = txtLocation.Text;
            d.Domain = txtDomain.Text;
            // Cleared first, so days that are now unticked lose their bit. Each ticked day then
            // adds its bit back.
            d.DaysAvailable = 0;
            for (int i = 0; i < Days.Length; i++)
            {
                if (chkDays[i].Checked)
                    d.DaysAvailable |= 1 << i;
                // The stored value is today's date plus the picker's time of day.
                Time(i, "B").SetValue(d, DateTime.Today + dtBegin[i].Value.TimeOfDay, null);
                Time(i, "E").SetValue(d, DateTime.Today + dtEnd[i].Value.TimeOfDay, null);
            }
        }
    }
}
