// Stand-in for Telerik WinControls: written from this project's callers, only the members they use.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI.Data
{
    public class PositionChangedEventArgs : EventArgs
    {
        private readonly int position;

        public PositionChangedEventArgs(int position)
        {
            this.position = position;
        }

        public int Position { get { return position; } }
    }

    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
}

namespace Telerik.WinControls.UI
{
    /// <summary>An entry of a drop-down list or list control; it shows its Text.</summary>
    public class RadListDataItem
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>The items of a RadDropDownList or RadListControl, kept in the underlying WinForms list.</summary>
    public class RadListDataItemCollection
    {
        private readonly IList list;

        internal RadListDataItemCollection(IList list)
        {
            this.list = list;
        }

        public int Count { get { return list.Count; } }

        public RadListDataItem this[int index] { get { return (RadListDataItem)list[index]; } }

        public void Add(RadListDataItem item)
        {
            list.Add(item);
        }

        public void Add(string text)
        {
            RadListDataItem item = new RadListDataItem();
            item.Text = text;
            list.Add(item);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public void Clear()
        {
            list.Clear();
        }
    }

    public class RadDropDownList : ComboBox, ISupportInitialize
    {
        private readonly RadListDataItemCollection items;

        public RadDropDownList()
        {
            items = new RadListDataItemCollection(base.Items);
        }

        public new event PositionChangedEventHandler SelectedIndexChanged;

        public new RadListDataItemCollection Items { get { return items; } }

        public new RadListDataItem SelectedItem { get { return (RadListDataItem)base.SelectedItem; } }

        public new RadDropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; }
            set { base.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new PositionChangedEventArgs(SelectedIndex));
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    public class RadListControl : ListBox, ISupportInitialize
    {
        private readonly RadListDataItemCollection items;

        public RadListControl()
        {
            items = new RadListDataItemCollection(base.Items);
        }

        public new event PositionChangedEventHandler SelectedIndexChanged;

        public new RadListDataItemCollection Items { get { return items; } }

        public new RadListDataItem SelectedItem { get { return (RadListDataItem)base.SelectedItem; } }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new PositionChangedEventArgs(SelectedIndex));
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }

    /// <summary>A row of a RadCheckedListBox: its Text and check mark.</summary>
    public class ListViewDataItem
    {
        internal RadCheckedListBox Owner;
        internal CheckState State;

        public string Text { get; set; }

        public ToggleState CheckState
        {
            get { return State == System.Windows.Forms.CheckState.Checked ? ToggleState.On : ToggleState.Off; }
            set
            {
                State = value == ToggleState.On ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                if (Owner != null)
                    Owner.SetItemCheckState(Owner.IndexOfItem(this), State);
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class ListViewDataItemCollection
    {
        private readonly RadCheckedListBox owner;

        internal ListViewDataItemCollection(RadCheckedListBox owner)
        {
            this.owner = owner;
        }

        public int Count { get { return owner.BaseItems.Count; } }

        public ListViewDataItem this[int index] { get { return (ListViewDataItem)owner.BaseItems[index]; } }

        public void Add(string text)
        {
            ListViewDataItem item = new ListViewDataItem();
            item.Text = text;
            item.Owner = owner;
            owner.BaseItems.Add(item);
        }

        public void Clear()
        {
            owner.BaseItems.Clear();
        }
    }

    public class ListViewItemEventArgs : EventArgs
    {
        private readonly ListViewDataItem item;

        public ListViewItemEventArgs(ListViewDataItem item)
        {
            this.item = item;
        }

        public ListViewDataItem Item { get { return item; } }
    }

    public delegate void ListViewItemEventHandler(object sender, ListViewItemEventArgs e);

    /// <summary>A list of rows with check marks; a click on a row toggles it.</summary>
    public class RadCheckedListBox : CheckedListBox, ISupportInitialize
    {
        private readonly ListViewDataItemCollection items;

        public RadCheckedListBox()
        {
            CheckOnClick = true;
            items = new ListViewDataItemCollection(this);
        }

        /// <summary>Raised after a row's check mark changed.</summary>
        public event ListViewItemEventHandler ItemCheckedChanged;

        public new ListViewDataItemCollection Items { get { return items; } }

        internal CheckedListBox.ObjectCollection BaseItems { get { return base.Items; } }

        internal int IndexOfItem(ListViewDataItem item)
        {
            return base.Items.IndexOf(item);
        }

        /// <summary>
        /// Raised here from ItemCheck, which WinForms sends before the list box stores the new
        /// check mark, so State is copied from NewValue first. Telerik raises ItemCheckedChanged
        /// after the item's check state has changed.
        /// </summary>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            ListViewDataItem item = items[ice.Index];
            item.State = ice.NewValue;
            if (ItemCheckedChanged != null)
                ItemCheckedChanged(this, new ListViewItemEventArgs(item));
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }
}
