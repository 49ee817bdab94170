/*
 * Fills a DataGridView with one row per month of a yearly statistics result plus a bold total row,
 * in either an eight-column overview layout or a six-column key-figure layout fixed at
 * construction. bind builds the columns once, applies the stored widths and the stored sort, adds
 * the rows and sorts them. The CellFormatting, header-click and font-change handlers then format
 * doubles, re-sort on demand and keep the total row's bold font current. Every row carries its
 * month result in Tag, which the comparer and the font handler read, and Dispose detaches the
 * handlers and frees the bold font.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.Statistics;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Statistics
{
    public sealed class YearStatisticsGridBinder : IDisposable
    {
        private readonly DataGridView grid;
        private readonly Parameter parameter;
        private readonly ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        private Font totalFont;
        /// <summary>
        /// Chooses the layout for the binder's whole life; because columns are built only on the
        /// first bind, the layout cannot change afterwards.
        /// </summary>
        private readonly bool kpiView;
        /// <summary>
        /// The sort column index and direction are loaded from the parameters on the first bind and
        /// then changed by header clicks.
        /// </summary>
        private int sortColumn;
        private bool descending;
        private YearStatisticsColumnSettings columnSettings;

        /// <summary>
        /// Orders rows by month number or by one column's cell value, and keeps any row whose month
        /// is 0 at the bottom in both directions.
        /// </summary>
        private sealed class MonthRowComparer : IComparer
        {
            private readonly int column;
            private readonly bool descending;

            public MonthRowComparer(int column, bool descending)
            {
                this.column = column;
                this.descending = descending;
            }

            public int Compare(object x, object y)
            {
                try
                {
                    var left = (DataGridViewRow)x; var right = (DataGridViewRow)y;
                    int leftMonth = ((YearStatisticsMonthResult)left.Tag).Month;
                    int rightMonth = ((YearStatisticsMonthResult)right.Tag).Month;
                    // This runs before the direction is applied. With left month 0 and right month
                    // 5 the result is 1 whether the sort is ascending or descending.
                    if (leftMonth == 0 || rightMonth == 0) { return leftMonth == rightMonth ? 0 : leftMonth == 0 ? 1 : -1; }
                    // The first column holds localized month names, so it compares month numbers
                    // to keep calendar order; other columns compare the raw double or int cell
                    // values, not the formatted text.
                    int result = column == 0 ? leftMonth.CompareTo(rightMonth) : Comparer.Default.Compare(left.Cells[column].Value, right.Cells[column].Value);
                    // Ties fall back to ascending month order in either direction, so rows with
                    // equal values keep a predictable order.
                    return result == 0 ? leftMonth.CompareTo(rightMonth) : descending ? -result : result;
                }
                catch (Exception ex)
                {
                    // Any failure, such as a row whose Tag is not a month result, is rethrown here
                    // with context.
                    throw new InvalidOperationException("An error occured when comparing V2 statistics rows.", ex);
                }
            }
        }

        public YearStatisticsGridBinder(DataGridView grid, Parameter parameter, bool kpiView = false)
        {
            this.grid = grid; this.parameter = parameter; this.kpiView = kpiView;
            // A bold copy of the grid font is used for the month 0 row; grid_FontChanged replaces
            // it and Dispose frees it.
            totalFont = new Font(grid.Font, FontStyle.Bold);
            // These subscriptions keep the binder attached to the grid until Dispose removes them.
            this.grid.CellFormatting += grid_CellFormatting;
            this.grid.ColumnHeaderMouseClick += grid_ColumnHeaderMouseClick;
            this.grid.FontChanged += grid_FontChanged;
        }

        public void bind(YearStatisticsResult result)
        {
            try
            {
                // This is captured before the rows are cleared, so the returned action can reapply
                // the grid's display state once the new rows are in place.
                Action restoreDisplayState = YearStatisticsGrid.remember(grid);
                grid.Rows.Clear();
                // Columns, width settings and the stored sort are set up only on the first bind;
                // later binds only replace the rows and the header texts.
                if (grid.Columns.Count == 0)
                {
                    string[] names = kpiView
                        ? new[] { "Month", "Income", "Expenses", "Balance", "SavingsRate", "DailyExpenses" }
                        : new[] { "Month", "Income", "Expenses", "Balance", "IncomeCount", "ExpenseCount", "AverageIncome", "AverageExpenses" };
                    foreach (string name in names)
                    {
                        // Widths are 106 for Month, 142 for the count columns, 174 for the average
                        // columns, and otherwise 145 in the key-figure view or 100 in the
                        // overview. Programmatic sort mode stops the grid from sorting on its own,
                        // so the header handler and the comparer control the order.
                        var column = new DataGridViewTextBoxColumn { Name = name, Width = name == "Month" ? 106 : name == "IncomeCount" || name == "ExpenseCount" ? 142 : name == "AverageIncome" || name == "AverageExpenses" ? 174 : kpiView ? 145 : 100, MinimumWidth = 70, SortMode = DataGridViewColumnSortMode.Programmatic };
                        if (name != "Month") { column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight; }
                        // Empty cells display as a dash.
                        column.DefaultCellStyle.NullValue = "-";
                        grid.Columns.Add(column);
                    }
                    columnSettings = kpiView
                        ? new YearStatisticsColumnSettings(grid, () => parameter.YearStatisticsV2KpiWidths, value => parameter.YearStatisticsV2KpiWidths = value, 6, -1)
                        : new YearStatisticsColumnSettings(grid, parameter.getYearFullOverviewWidth, parameter.setYearFullOverviewWidth, 8, -1);
                    columnSettings.apply();
                    int section = kpiView ? 1 : 0;
                    // Section 1 holds the key-figure view's sort and section 0 the overview's
                    // sort, matching the section that the header-click handler saves.
                    sortColumn = parameter.getYearStatisticsV2SortColumn(section, grid.Columns.Count);
                    descending = parameter.getYearStatisticsV2SortDirection(section) == SortOrder.Descending;
                }
                string[] headers = { Dictionary.getWord("month"), Dictionary.getWord("earnings"), Dictionary.getWord("expenditures"), Dictionary.getWord("balance"), Dictionary.getWord("number") + " " + Dictionary.getWord("earnings"), Dictionary.getWord("number") + " " + Dictionary.getWord("expenditures"), Dictionary.getWord("average") + " " + Dictionary.getWord("earnings"), Dictionary.getWord("average") + " " + Dictionary.getWord("expenditures") };
                // Headers are assigned by position. In the six-column view, indices 4 and 5
                // briefly receive the count headers and are overwritten just below.
                for (int i = 0; i < headers.Length; i++) { if (i < grid.Columns.Count) { grid.Columns[i].HeaderText = headers[i]; } }
                if (kpiView)
                {
                    grid.Columns["SavingsRate"].HeaderText = Dictionary.getWord("savingsrate");
                    grid.Columns["DailyExpenses"].HeaderText = Dictionary.getWord("expendituresperday");
                    foreach (DataGridViewColumn column in grid.Columns) { column.HeaderCell.Style.Alignment = column.Index == 0 ? DataGridViewContentAlignment.MiddleLeft : DataGridViewContentAlignment.MiddleRight; }
                }
                if (result != null)
                {
                    // The array is indexed by month minus one, so every month result must have a
                    // month from 1 to 12.
                    string[] months = Datamodel.Function.MonthOperations.createLocalizedMonthStringArray();
                    foreach (YearStatisticsMonthResult month in result.Months) { addRow(month, months[month.Month - 1], result.Snapshot.Selection.Year); }
                    // The total row is appended after the months, and the comparer then keeps it
                    // last.
                    addRow(result.Total, Dictionary.getWord("total2"), result.Snapshot.Selection.Year);
                    sortRows();
                }
                // Fitting runs after the rows exist, so the widths take the formatted values into
                // account.
                grid.ClearSelection(); YearStatisticsGridLayout.fitValues(grid);
                restoreDisplayState();
            }
            catch (Exception ex) { grid.Rows.Clear(); exceptionHandler.logException("An error occured when displaying V2 year statistics: " + ex.ToString()); }
        }

        private void addRow(YearStatisticsMonthResult month, string name, int year)
        {
            try
            {
                // Rows.Add returns the new row's index, and the cell order must match the column
                // order built in bind.
                int index = kpiView
                    ? grid.Rows.Add(name, month.Income, month.Expenses, month.Balance, YearStatisticsKpis.savingsRate(month), YearStatisticsKpis.dailyExpenses(month, year))
                    : grid.Rows.Add(name, month.Income, month.Expenses, month.Balance, month.IncomeCount, month.ExpenseCount, month.AverageIncome, month.AverageExpenses);
                var row = grid.Rows[index];
                // The comparer, the font handler and the print capture all read this Tag to find
                // the month and to recognise the month 0 row.
                row.Tag = month;
                row.Cells[1].Style.ForeColor = Color.Green;
                row.Cells[2].Style.ForeColor = Color.Red;
                row.Cells[3].Style.ForeColor = month.Balance >= 0 ? Color.Green : Color.Red;
                // In the key-figure view, the savings-rate cell takes the same sign colour as the
                // balance.
                if (kpiView) { row.Cells[4].Style.ForeColor = month.Balance >= 0 ? Color.Green : Color.Red; }
                if (!kpiView) { row.Cells[6].Style.ForeColor = Color.Green; row.Cells[7].Style.ForeColor = Color.Red; }
                // The month 0 row is drawn bold on white so that it stands out from the month
                // rows.
                if (month.Month == 0) { row.DefaultCellStyle.Font = totalFont; row.DefaultCellStyle.BackColor = Color.White; }
            }
            catch (Exception ex) { throw new InvalidOperationException("An error occured when adding a V2 statistics row.", ex); }
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Only double values are rewritten, and int counts keep the grid's default
                // formatting. A savings rate of 0.1234 shows as "12.3 %", and every other double
                // becomes a currency string with the first configured symbol. Setting
                // FormattingApplied stops the grid from formatting the value again.
                if (e.Value is double) { e.Value = grid.Columns[e.ColumnIndex].Name == "SavingsRate" ? ((double)e.Value * 100).ToString("F1") + " %" : new Datamodel.CurrencyClass((double)e.Value, parameter.getFirstSymbol()).ToString(); e.FormattingApplied = true; }
            }
            catch (Exception ex) { exceptionHandler.logException("An error occured when formatting V2 statistics: " + ex.ToString()); }
        }

        private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking the already sorted column toggles the direction, while clicking another
            // column starts ascending. For example, if column 2 is ascending, a click on 2 makes
            // it descending, and a following click on 3 sorts column 3 ascending. The choice is
            // saved per view before the rows are reordered.
            try { if (e.ColumnIndex < 0) { return; } descending = sortColumn == e.ColumnIndex && !descending; sortColumn = e.ColumnIndex; parameter.setYearStatisticsV2Sort(kpiView ? 1 : 0, sortColumn, descending ? SortOrder.Descending : SortOrder.Ascending); sortRows(); }
            catch (Exception ex) { exceptionHandler.logException("An error occured when sorting V2 statistics: " + ex.ToString()); }
        }

        private void grid_FontChanged(object sender, EventArgs e)
        {
            // The old bold font is disposed only after every month 0 row points at the new one;
            // the layout is then refitted for the new text size.
            try { var old = totalFont; totalFont = new Font(grid.Font, FontStyle.Bold); foreach (DataGridViewRow row in grid.Rows) { if (row.Tag is YearStatisticsMonthResult && ((YearStatisticsMonthResult)row.Tag).Month == 0) { row.DefaultCellStyle.Font = totalFont; } } old.Dispose(); YearStatisticsGridLayout.fitValues(grid); }
            catch (Exception ex) { exceptionHandler.logException("An error occured when resizing V2 statistics text: " + ex.ToString()); }
        }

        private void sortRows()
        {
            // Sort glyphs are set by hand because Programmatic sort mode does not draw them, and
            // only the sorted column shows one.
            try { grid.Sort(new MonthRowComparer(sortColumn, descending)); foreach (DataGridViewColumn column in grid.Columns) { column.HeaderCell.SortGlyphDirection = column.Index == sortColumn ? descending ? SortOrder.Descending : SortOrder.Ascending : SortOrder.None; } }
            catch (Exception ex) { throw new InvalidOperationException("An error occured when ordering V2 statistics rows.", ex); }
        }

        /// <summary>
        /// Detaching the handlers stops the grid from calling into this binder and its disposed
        /// font.
        /// </summary>
        public void Dispose() { try { grid.CellFormatting -= grid_CellFormatting; grid.ColumnHeaderMouseClick -= grid_ColumnHeaderMouseClick; grid.FontChanged -= grid_FontChanged; totalFont.Dispose(); } catch (Exception ex) { exceptionHandler.logException("An error occured when disposing the V2 statistics table: " + ex.ToString()); } }
    }
}
