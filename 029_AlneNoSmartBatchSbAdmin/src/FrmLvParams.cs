using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The group's parameters beside a text box: a double-click (or Enter) puts the chosen
    /// parameter's name in the text box, at the caret or in place of its text.
    /// </summary>
    public class FrmLvParams : KryptonForm
    {
        private KryptonTextBox tb;
        private bool replaceAll;
        internal ListView lv = new ListView();

        public FrmLvParams(string appName, Point location, KryptonTextBox tb, bool replaceAll)
        {
            this.tb = tb;
            this.replaceAll = replaceAll;
            Text = "Parameters - " + appName;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = location;
            Size = new Size(420, 260);
            Owner = tb.FindForm();
            lv.Dock = DockStyle.Fill;
            lv.View = View.Details;
            lv.FullRowSelect = true;
            lv.MultiSelect = false;
            foreach (string column in BaseNode.Columns(ObjectTypes.Parameter))
                lv.Columns.Add(column, 120);
            foreach (object pd in RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString()).Items(appName).Values)
                lv.Items.Add(new ListViewItem(BaseNode.Row(pd)));
            lv.DoubleClick += delegate { Insert(); };
            lv.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) Insert(); };
            Controls.Add(lv);
        }

        /// <summary>
        /// Puts the selected parameter's name in the text box and closes.
        /// </summary>
        internal void Insert()
        {
            if (lv.SelectedItems.Count == 0)
                return;
            if (replaceAll)
                tb.Text = lv.SelectedItems[0].Text;
            else
                tb.SelectedText = lv.SelectedItems[0].Text;
            Close();
        }
    }
}
