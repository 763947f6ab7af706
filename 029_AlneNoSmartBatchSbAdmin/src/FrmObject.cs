using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// What the object forms share: pages of labelled fields above OK, Cancel and Apply. The
    /// object is read from its facade (a new one when name is null); OK and Apply store it (Add
    /// when new, else Update), show the facade's validation errors, and refresh the node's tree
    /// and list. OK and Apply are enabled by a change.
    /// </summary>
    public abstract class FrmObject : KryptonForm
    {
        protected string appName;
        protected string name;
        protected IData item;
        private FacadeUrl url;
        private INode node;
        private bool loading;

        internal KryptonNavigator knPages = new KryptonNavigator();
        internal KryptonTextBox txtName = new KryptonTextBox();
        internal KryptonTextBox txtDescription = new KryptonTextBox();
        internal KryptonButton btnOk = new KryptonButton();
        internal KryptonButton btnCancel = new KryptonButton();
        internal KryptonButton btnApply = new KryptonButton();
        private KryptonPanel pnlButtons = new KryptonPanel();

        protected FrmObject(string title, FacadeUrl url, string name, INode node)
        {
            this.url = url;
            this.name = name;
            this.node = node;
            appName = (node == null) ? FrmMain.CurrentAppName : node.AppName;
            Text = title + " Properties - " + appName;
            ClientSize = new Size(560, 470);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            knPages.Dock = DockStyle.Fill;
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Size = new Size(ClientSize.Width, 36);
            KryptonButton[] buttons = { btnApply, btnCancel, btnOk };
            string[] texts = { "Apply", "Cancel", "OK" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Values.Text = texts[i];
                buttons[i].Size = new Size(80, 26);
                buttons[i].Location = new Point(ClientSize.Width - 88 * (i + 1), 5);
                buttons[i].Anchor = AnchorStyles.Top | AnchorStyles.Right;
                pnlButtons.Controls.Add(buttons[i]);
            }
            btnOk.Click += new EventHandler(btnOk_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            btnApply.Click += new EventHandler(btnApply_Click);
            CancelButton = btnCancel;
            Controls.Add(knPages);
            Controls.Add(pnlButtons);
        }

        protected IFacade Facade
        {
            get { return RemoteRequest.Instance().GetFacadeObject(url.ToString()); }
        }

        /// <summary>
        /// Reads the object (or makes a new one) and shows it; the derived form calls it once its
        /// fields are in place.
        /// </summary>
        protected void Open()
        {
            loading = true;
            try
            {
                item = (name == null) ? null : Read();
                if (item == null)
                    name = null;
                else
                    txtName.Text = name;
                ShowItem();
            }
            catch (Exception e)
            {
                RemoteRequest.ProcessError(name, e);
            }
            txtName.ReadOnly = name != null;
            loading = false;
            FrmMain.EnableOkApply(btnOk, btnApply, btnCancel, false);
        }

        protected virtual IData Read()
        {
            return Facade.Item(appName, name);
        }

        /// <summary>
        /// Shows item in the fields; item is null for a new object, which the method makes.
        /// </summary>
        protected abstract void ShowItem();

        /// <summary>
        /// Copies the fields into item.
        /// </summary>
        protected abstract void CollectItem();

        protected virtual void Store()
        {
            if (name == null)
                Facade.Add(item);
            else
                Facade.Update(item);
        }

        /// <summary>
        /// Stores the object; false, after showing why, when the server refuses it.
        /// </summary>
        internal bool Save()
        {
            try
            {
                CollectItem();
                Store();
            }
            catch (Validation v)
            {
                Msg.ShowErrors(v.Errors);
                return false;
            }
            catch (Exception e)
            {
                RemoteRequest.ProcessError(txtName.Text, e);
                return false;
            }
            name = txtName.Text;
            txtName.ReadOnly = true;
            FrmMain.EnableOkApply(btnOk, btnApply, btnCancel, false);
            if (node != null)
                node.RefreshTv();
            return true;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!btnApply.Enabled || Save())
                Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected void Changed(object sender, EventArgs e)
        {
            if (!loading)
                FrmMain.EnableOkApply(btnOk, btnApply, btnCancel, true);
        }

        protected TableLayoutPanel AddPage(string text)
        {
            KryptonPage page = new KryptonPage();
            page.Text = text;
            page.AutoScroll = true;
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Top;
            table.AutoSize = true;
            table.Padding = new Padding(6);
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            page.Controls.Add(table);
            knPages.Pages.Add(page);
            return table;
        }

        /// <summary>
        /// The General page with the name and the description.
        /// </summary>
        protected TableLayoutPanel AddGeneralPage()
        {
            TableLayoutPanel page = AddPage("General");
            Add(page, "Name:", txtName);
            Add(page, "Description:", txtDescription);
            return page;
        }

        /// <summary>
        /// Adds a field under its label; a change in it enables OK and Apply.
        /// </summary>
        protected T Add<T>(TableLayoutPanel page, string label, T control) where T : Control
        {
            KryptonLabel lbl = new KryptonLabel();
            lbl.Values.Text = label;
            lbl.Anchor = AnchorStyles.Left;
            control.Anchor = (control is CheckBox || control is FlowLayoutPanel) ? AnchorStyles.Left : AnchorStyles.Left | AnchorStyles.Right;
            page.Controls.Add(lbl);
            page.Controls.Add(control);
            Watch(control);
            return control;
        }

        private void Watch(Control control)
        {
            control.TextChanged += Changed;
            if (control is CheckBox)
                ((CheckBox)control).CheckedChanged += Changed;
            if (control is ComboBox)
                ((ComboBox)control).SelectedIndexChanged += Changed;
            if (control is NumericUpDown)
                ((NumericUpDown)control).ValueChanged += Changed;
            if (control is DateTimePicker)
                ((DateTimePicker)control).ValueChanged += Changed;
            if (control is CheckedListBox)
                ((CheckedListBox)control).ItemCheck += Changed;
            if (control is FlowLayoutPanel)
                foreach (Control child in control.Controls)
                    Watch(child);
        }

        /// <summary>
        /// Adds an ordered list of entries: the inputs, Add (of the entry given, when there is
        /// one) and Remove above the list.
        /// </summary>
        protected ListBox AddList(TableLayoutPanel page, string label, Func<string> entry, params Control[] inputs)
        {
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true;
            row.WrapContents = false;
            foreach (Control input in inputs)
                input.Width = (input is ComboBox) ? 180 : 80;
            row.Controls.AddRange(inputs);
            ListBox list = new KryptonListBox();
            list.Height = 120;
            if (entry != null)
                row.Controls.Add(Button("Add", delegate
                {
                    string s = entry();
                    if (s.Length != 0 && !list.Items.Contains(s))
                    {
                        list.Items.Add(s);
                        Changed(list, EventArgs.Empty);
                    }
                }));
            row.Controls.Add(Button("Remove", delegate
            {
                if (list.SelectedIndex >= 0)
                {
                    list.Items.RemoveAt(list.SelectedIndex);
                    Changed(list, EventArgs.Empty);
                }
            }));
            Add(page, label, row);
            return Add(page, String.Empty, list);
        }

        protected static KryptonButton Button(string text, EventHandler click)
        {
            KryptonButton btn = new KryptonButton();
            btn.Values.Text = text;
            btn.Size = new Size(80, 24);
            btn.Click += click;
            return btn;
        }

        protected static CheckBox Check()
        {
            CheckBox chk = new CheckBox();
            chk.AutoSize = true;
            return chk;
        }

        protected static NumericUpDown Number(int maximum)
        {
            NumericUpDown num = new NumericUpDown();
            num.Maximum = maximum;
            return num;
        }

        /// <summary>
        /// The number in the box: Mono's box, unlike .NET's, does not take in a typed number when
        /// its value is read.
        /// </summary>
        protected static int Value(NumericUpDown num)
        {
            decimal typed;
            if (decimal.TryParse(num.Text, out typed) && typed >= num.Minimum && typed <= num.Maximum)
                num.Value = typed;
            return (int)num.Value;
        }

        protected static DateTimePicker Picker(string format)
        {
            DateTimePicker picker = new DateTimePicker();
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = format;
            picker.ShowUpDown = format.StartsWith("HH");
            return picker;
        }

        /// <summary>
        /// A drop-down list of the items; typed names are allowed when editable.
        /// </summary>
        protected static KryptonComboBox Combo(bool editable, IEnumerable items)
        {
            KryptonComboBox cb = new KryptonComboBox();
            cb.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            foreach (object o in items)
                cb.Items.Add(o.ToString());
            if (cb.Items.Count != 0)
                cb.SelectedIndex = 0;
            return cb;
        }

        /// <summary>
        /// The names of the group's objects of a facade, after the given first items.
        /// </summary>
        protected ArrayList Names(FacadeUrl url, params string[] first)
        {
            ArrayList names = new ArrayList(first);
            foreach (object o in RemoteRequest.Instance().GetFacadeObject(url.ToString()).Items(appName).Values)
                names.Add(BaseNode.Row(o)[0]);
            return names;
        }

        /// <summary>
        /// Selects the entry with the text; an editable box takes a text it does not list.
        /// </summary>
        protected static void Select(ComboBox cb, object value)
        {
            string text = (value == null) ? String.Empty : value.ToString();
            int i = cb.FindStringExact((text.Length == 0) ? "<none>" : text);
            if (i >= 0)
                cb.SelectedIndex = i;
            else if (cb.DropDownStyle != ComboBoxStyle.DropDownList)
                cb.Text = text;
        }

        protected static string[] Entries(ListBox list)
        {
            string[] entries = new string[list.Items.Count];
            list.Items.CopyTo(entries, 0);
            return entries;
        }
    }
}
