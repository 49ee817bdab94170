/*
 * Orders list view items by one column for ListView sorting. Two cells compare as dates when both
 * Tags hold a DateTime. Failing that, they compare by value when both texts read as numbers once a
 * trailing sign is cut off. Otherwise they compare as text, ignoring case. Descending order
 * reverses the result, and SortOrder.None makes every pair equal.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// Compares the items of a list view by one column: dates by date, amounts and numbers by
    /// value, other text alphabetically.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private Datamodel.Datamodel datamodel;

        public ListViewColumnSorter(int sortColumn, SortOrder order, Datamodel.Datamodel datamodel)
        {
            SortColumn = sortColumn;
            Order = order;
            this.datamodel = datamodel;
        }

        public int SortColumn { get; set; }

        public SortOrder Order { get; set; }

        public int Compare(object x, object y)
        {
            // With no order set, every pair counts as equal.
            if (Order == SortOrder.None)
            {
                return 0;
            }
            ListViewItem itemX = (ListViewItem)x;
            ListViewItem itemY = (ListViewItem)y;
            // A column missing in either item falls back to the first column, so a SortColumn left
            // over from a wider list never indexes past the subitems.
            int column = SortColumn >= 0 && SortColumn < itemX.SubItems.Count && SortColumn < itemY.SubItems.Count ? SortColumn : 0;
            ListViewItem.ListViewSubItem subX = itemX.SubItems[column];
            ListViewItem.ListViewSubItem subY = itemY.SubItems[column];
            int result;
            double numberX, numberY;
            // Dates come from the Tags rather than the texts, so the ordering doesn't depend on
            // how the date is displayed.
            if (subX.Tag is DateTime && subY.Tag is DateTime)
            {
                result = ((DateTime)subX.Tag).CompareTo((DateTime)subY.Tag);
            }
            else if (tryParseNumber(subX.Text, out numberX) && tryParseNumber(subY.Text, out numberY))
            {
                result = numberX.CompareTo(numberY);
            }
            else
            {
                result = string.Compare(subX.Text, subY.Text, StringComparison.CurrentCultureIgnoreCase);
            }
            // Negating the result flips the order for descending sorts.
            return Order == SortOrder.Descending ? -result : result;
        }

        /// <summary>
        /// Reads a number that may be followed by a currency sign or a percent sign.
        /// </summary>
        private static bool tryParseNumber(string text, out double number)
        {
            string trimmed = text.Trim();
            int end = trimmed.Length;
            // Cuts every trailing non-digit, so in a culture with comma decimals "12,50 €" becomes
            // "12,50" and reads as 12.5, and "5 %" becomes "5". Text without any digit is cut to
            // an empty string, which fails to parse, so the texts are compared alphabetically
            // instead.
            while (end > 0 && !char.IsDigit(trimmed[end - 1]))
            {
                end--;
            }
            return double.TryParse(trimmed.Substring(0, end), NumberStyles.Number, CultureInfo.CurrentCulture, out number);
        }
    }
}
