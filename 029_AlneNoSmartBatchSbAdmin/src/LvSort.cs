/*
 * Orders list view rows by one column and keeps that column and direction between calls, so a
 * later Sort after a refill reapplies the user's last choice. Compare tries dates first, then
 * numbers, then case-insensitive text in the current culture, and flips the sign for descending
 * order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Sorts a list view by the clicked column; a second click on the same column reverses the
    /// order. Dates and numbers compare by value, other text alphabetically.
    /// </summary>
    internal class LvSort : IComparer
    {
        internal int SortColumn = 0;
        internal SortOrder Order = SortOrder.Ascending;

        public void OnListViewColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == SortColumn)
                Order = (Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                SortColumn = e.Column;
                Order = SortOrder.Ascending;
            }
            Sort((ListView)sender);
        }

        internal void Sort(ListView lv)
        {
            lv.ListViewItemSorter = this;
            lv.Sort();
        }

        public int Compare(object x, object y)
        {
            string a = Text((ListViewItem)x);
            string b = Text((ListViewItem)y);
            DateTime da, db;
            double na, nb;
            int result;
            // Both cells must parse as the same kind; if only one of them parses as a date or a
            // number, the pair falls through and is compared as text.
            if (DateTime.TryParse(a, out da) && DateTime.TryParse(b, out db))
                result = da.CompareTo(db);
            else if (double.TryParse(a, out na) && double.TryParse(b, out nb))
                result = na.CompareTo(nb);
            else
                result = String.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            return (Order == SortOrder.Descending) ? -result : result;
        }

        private string Text(ListViewItem item)
        {
            // A row with fewer subitems than the sort column compares as empty text, so it sorts
            // first when ascending.
            return (SortColumn < item.SubItems.Count) ? item.SubItems[SortColumn].Text : String.Empty;
        }
    }
}
