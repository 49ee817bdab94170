using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// Grid of entries over its own UltraDataSource, as MainGridProcessing fills it: the data columns, then the
    /// hidden columns "#showEntry#" (1 = up to the filter date, 0 = later), "#Id#" (the entry id, empty for the
    /// carried amount) and "#catColorCode#" (the category colour as ARGB). It hides the rows after the filter date,
    /// shows the last inserted entry in bold, colours the categories, sorts and keeps the column widths the user
    /// sets in the parameter list they came from. Cells are read-only unless the owner allows editing.
    /// </summary>
    public class WELTATROUltraGrid : UltraGrid
    {
        private const string showEntryColumn = "#showEntry#";
        private const string idColumn = "#Id#";
        private const string colorColumn = "#catColorCode#";

        private DateTime filterDateTime = DateTime.MaxValue;
        private IList columnWidths;
        private bool updating;
        private string sortColumnKey;
        private ListSortDirection sortDirection = ListSortDirection.Ascending;

        public WELTATROUltraGrid()
        {
            DataSource = new UltraDataSource();
            ReadOnly = true;
            RowHeadersVisible = false;
            AllowUserToResizeRows = false;
            BackgroundColor = Color.White;
            SortCompare += new DataGridViewSortCompareEventHandler(compareCells);
            ColumnHeaderMouseClick += (s, e) => { if (SortedColumn != null) { sortColumnKey = SortedColumn.Name; sortDirection = SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending; } };
            ColumnWidthChanged += new DataGridViewColumnEventHandler(columnWidthChanged);
            CellParsing += new DataGridViewCellParsingEventHandler(parseAmount);
        }

        /// <summary>
        /// Which entries the grid shows (income, expenditure, a year statistic ...).
        /// </summary>
        public GridType GridType { get; set; }

        /// <summary>
        /// Rows dated after this day are hidden (their "#showEntry#" is 0).
        /// </summary>
        public DateTime FilterDateTime
        {
            get { return filterDateTime; }
            set
            {
                filterDateTime = value;
                CurrentCell = null;
                foreach (DataGridViewRow row in GridRows)
                {
                    row.Visible = !"0".Equals(Convert.ToString(cellValue(row, showEntryColumn)));
                }
            }
        }

        /// <summary>
        /// The entry id of the selected row; null when no row is selected or the row is no entry (carried amount).
        /// </summary>
        public string SelectedRowId
        {
            get
            {
                string id = CurrentRow == null ? null : Convert.ToString(cellValue(CurrentRow, idColumn));
                return string.IsNullOrEmpty(id) ? null : id;
            }
        }

        /// <summary>
        /// The date of the selected row (for a recurring entry: the occurrence shown), else today.
        /// </summary>
        public DateTime SelectedDate
        {
            get { DateTime date; return CurrentRow != null && ColumnCount > 0 && DateTime.TryParse(Convert.ToString(CurrentRow.Cells[0].Value), out date) ? date : DateTime.Today; }
        }

        private DataGridViewRowCollection GridRows { get { return ((DataGridView)this).Rows; } }

        private object cellValue(DataGridViewRow row, string columnKey)
        {
            return Columns.Contains(columnKey) ? row.Cells[columnKey].Value : null;
        }

        public void StartUpdate()
        {
            updating = true;
            SuspendLayout();
        }

        public void FinishUpdate()
        {
            ResumeLayout();
            updating = false;
        }

        /// <summary>
        /// Shows the row of the given entry id in bold, all others in the normal font.
        /// </summary>
        public void HighlightLastEntry(string entryId)
        {
            Font bold = new Font(Font, FontStyle.Bold);
            foreach (DataGridViewRow row in GridRows)
            {
                row.DefaultCellStyle.Font = !string.IsNullOrEmpty(entryId) && entryId.Equals(Convert.ToString(cellValue(row, idColumn))) ? bold : null;
            }
        }

        /// <summary>
        /// Paints the category cells (the category column, in the year grids the name column) in their category's
        /// colour: the text, the background or neither.
        /// </summary>
        public void colorizeCategories(ColorizeCategories colorizeCategories)
        {
            if (!Columns.Contains(colorColumn))
            {
                return;
            }
            ColumnsCollection layoutColumns = DisplayLayout.Bands[0].Columns;
            int categoryColumn = 0;
            for (int i = 0; i < layoutColumns.Count; i++)
            {
                SimpleProperty property = layoutColumns[i].Tag as SimpleProperty;
                if (property != null && property.SimplePropertyKind == SimplePropertyKind.Category)
                {
                    categoryColumn = i;
                }
            }
            foreach (DataGridViewRow row in GridRows)
            {
                int argb;
                DataGridViewCellStyle style = row.Cells[categoryColumn].Style;
                style.ForeColor = Color.Empty;
                style.BackColor = Color.Empty;
                if (int.TryParse(Convert.ToString(cellValue(row, colorColumn)), out argb))
                {
                    if (colorizeCategories == ColorizeCategories.ColorizeText)
                    {
                        style.ForeColor = Color.FromArgb(argb);
                    }
                    else if (colorizeCategories == ColorizeCategories.ColorizeBackground)
                    {
                        style.BackColor = Color.FromArgb(argb);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the saved widths (by column index); later width changes are written back into the same list.
        /// </summary>
        public void updateColumnHeaderWidths(ArrayList widths)
        {
            columnWidths = null;
            for (int i = 0; widths != null && i < widths.Count && i < ColumnCount; i++)
            {
                int width;
                if (int.TryParse(Convert.ToString(widths[i]), out width) && width > 0)
                {
                    Columns[i].Width = Math.Max(width, Columns[i].MinimumWidth);
                }
            }
            columnWidths = widths;
        }

        private void columnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!updating && columnWidths != null && !columnWidths.IsFixedSize)
            {
                while (columnWidths.Count <= e.Column.Index)
                {
                    columnWidths.Add(0);
                }
                columnWidths[e.Column.Index] = e.Column.Width;
            }
        }

        /// <summary>
        /// Sorts by the column the user chose last, else by the first (date) column.
        /// </summary>
        public void SortRows()
        {
            if (ColumnCount == 0)
            {
                return;
            }
            DataGridViewColumn column = sortColumnKey != null && Columns.Contains(sortColumnKey) ? Columns[sortColumnKey] : Columns[0];
            Sort(column, column == Columns[0] && sortColumnKey == null ? ListSortDirection.Ascending : sortDirection);
        }

        /// <summary>
        /// Amounts by their value, values of one comparable type by themselves, everything else by its text.
        /// </summary>
        private void compareCells(object sender, DataGridViewSortCompareEventArgs e)
        {
            object x = e.CellValue1 is CurrencyClass ? (object)((CurrencyClass)e.CellValue1).Value : e.CellValue1;
            object y = e.CellValue2 is CurrencyClass ? (object)((CurrencyClass)e.CellValue2).Value : e.CellValue2;
            if (x is IComparable && y != null && x.GetType() == y.GetType())
            {
                e.SortResult = ((IComparable)x).CompareTo(y);
            }
            else
            {
                e.SortResult = string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
            }
            e.Handled = true;
        }

        /// <summary>
        /// An amount typed into a cell keeps the currency sign of the cell it replaces.
        /// </summary>
        private void parseAmount(object sender, DataGridViewCellParsingEventArgs e)
        {
            CurrencyClass old = GridRows[e.RowIndex].Cells[e.ColumnIndex].Value as CurrencyClass;
            CurrencyClass typed = old == null ? null : CurrencyClass.Parse(Convert.ToString(e.Value));
            if (typed != null)
            {
                e.Value = new CurrencyClass(typed.Value, old.CurrencySign);
                e.ParsingApplied = true;
            }
            else if (old != null)
            {
                // a text that is no amount leaves the amount as it was
                MessageBoxes.falseAmount();
                e.Value = old;
                e.ParsingApplied = true;
            }
        }
    }
}
