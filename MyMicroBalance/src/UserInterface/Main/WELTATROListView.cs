using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.MainForm;

namespace MyMicroBalance.UserInterface.Main
{
    using Entry = MyMicroBalance.Datamodel.Entry;
    /// <summary>
    /// List view of entries: each item's Tag holds its Entry, each cell's Tag its Property (the
    /// date cells their DateTime). It sums the entries' amounts, colours rows and categories, and
    /// keeps the column widths the user sets in the parameter list they came from.
    /// </summary>
    public class WELTATROListView : ListView
    {
        private Datamodel.Datamodel datamodel;
        private ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        private bool autoColumnHeaderWidthSaving = true;
        private IList columnWidths;

        public WELTATROListView(Datamodel.Datamodel datamodel)
        {
            this.datamodel = datamodel;
            View = View.Details;
            FullRowSelect = true;
            ColumnWidthChanged += new ColumnWidthChangedEventHandler(columnWidthChanged);
        }

        public void deactivateAutoColumnHeaderWidthSaving()
        {
            autoColumnHeaderWidthSaving = false;
        }

        public void activateAutoColumnHeaderWidthSaving()
        {
            autoColumnHeaderWidthSaving = true;
        }

        /// <summary>
        /// Sets the widths saved for this kind of list, and fits a column without one to its header
        /// and texts; later width changes are written back into the same list.
        /// </summary>
        public void updateColumnHeadersWidth(IList widths, ListViewType listViewType, Parameter parameter)
        {
            bool saving = autoColumnHeaderWidthSaving;
            autoColumnHeaderWidthSaving = false;
            columnWidths = widths;
            for (int i = 0; i < Columns.Count; i++)
            {
                // 0 stands for a width not known yet (the grid of the same kind pads the shared list with it)
                int width = widths != null && i < widths.Count ? Convert.ToInt32(widths[i]) : 0;
                Columns[i].Width = width > 0 ? width : fittingWidth(this, i);
            }
            autoColumnHeaderWidthSaving = saving;
        }

        /// <summary>
        /// The width that shows the column's header and all its texts.
        /// </summary>
        public static int fittingWidth(ListView listView, int column)
        {
            int width = TextRenderer.MeasureText(listView.Columns[column].Text, listView.Font).Width;
            foreach (ListViewItem item in listView.Items)
            {
                if (column < item.SubItems.Count)
                {
                    width = Math.Max(width, TextRenderer.MeasureText(item.SubItems[column].Text, item.Font).Width);
                }
            }
            return width + 16;
        }

        private void columnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (autoColumnHeaderWidthSaving && columnWidths != null && !columnWidths.IsFixedSize)
            {
                while (columnWidths.Count <= e.ColumnIndex)
                {
                    columnWidths.Add(0);
                }
                columnWidths[e.ColumnIndex] = Columns[e.ColumnIndex].Width;
            }
        }

        /// <summary>
        /// The sum of the amounts of all entries in the list, expenditures negative.
        /// </summary>
        public double sumAllEntries()
        {
            return sumEntries(false);
        }

        /// <summary>
        /// The sum of the amounts of the single (not recurring) entries, expenditures negative.
        /// </summary>
        public double sumAllVariableEntries()
        {
            return sumEntries(true);
        }

        private double sumEntries(bool singleOnly)
        {
            double sum = 0;
            try
            {
                Property amountProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                foreach (ListViewItem item in Items)
                {
                    Entry entry = item.Tag as Entry;
                    if (entry == null || (singleOnly && !(entry is SingleEntry)))
                    {
                        continue;
                    }
                    Value value = entry.getValueByPropertyId(amountProperty.Id);
                    if (value != null)
                    {
                        double amount = Math.Abs(Convert.ToDouble(value.ValueObject));
                        sum += entry.Kind.Equals(EntryKind.Income) ? amount : -amount;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when summing the entries of a list view: " + ex.ToString());
            }
            return sum;
        }

        /// <summary>
        /// Gives the rows an alternating background that changes with the date in the column of
        /// the property named datePropertyName (with everyLine, on every row), the background
        /// changing after every dateSteps dates; then colours the category cells as set.
        /// </summary>
        public void colorizeListViewItems(string datePropertyName, Color alternatingColor, int dateSteps, bool everyLine, ColorizeCategories colorizeCategories)
        {
            try
            {
                int dateColumn = findColumn(datePropertyName);
                Property categoryProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);
                int categoryColumn = findColumn(categoryProperty.Name);
                string lastDate = null;
                int changes = -1;
                foreach (ListViewItem item in Items)
                {
                    string date = dateColumn >= 0 && dateColumn < item.SubItems.Count ? item.SubItems[dateColumn].Text : string.Empty;
                    if (everyLine || !date.Equals(lastDate))
                    {
                        changes++;
                        lastDate = date;
                    }
                    item.UseItemStyleForSubItems = false;
                    Color back = (changes / Math.Max(dateSteps, 1)) % 2 == 1 ? alternatingColor : BackColor;
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                    {
                        subItem.BackColor = back;
                    }
                    item.BackColor = back;
                    Entry entry = item.Tag as Entry;
                    if (categoryColumn >= 0 && categoryColumn < item.SubItems.Count && entry != null
                        && !colorizeCategories.Equals(ColorizeCategories.ColorizeNone))
                    {
                        Value value = entry.getValueByPropertyId(categoryProperty.Id);
                        Category category = value == null ? null : categoryProperty.parseValue(value) as Category;
                        if (category != null && colorizeCategories.Equals(ColorizeCategories.ColorizeText))
                        {
                            item.SubItems[categoryColumn].ForeColor = category.Color;
                        }
                        else if (category != null)
                        {
                            item.SubItems[categoryColumn].BackColor = category.Color;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when colorizing a list view: " + ex.ToString());
            }
        }

        private int findColumn(string name)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                Property property = Columns[i].Tag as Property;
                if (Columns[i].Name.Equals(name) || (property != null && property.Name.Equals(name)))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
