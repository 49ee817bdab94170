/*
 * Fills a WinForms DataGridView with yearly figures per category, or with a ranked list of single
 * entries, and formats and paints its cells. The constructor subscribes to grid events and Dispose
 * removes them. bindCategories and bindTopTen each follow the same sequence: capture the view
 * state, rebuild the columns through prepareColumns, add rows, restore the saved sort for the
 * current settingsView, fit the values, and restore the view. Fields shared between binding and
 * the event handlers decide how cells are formatted and whether a sort is written back to the
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Statistics;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Statistics
{
    public sealed class YearStatisticsDetailGridBinder : IDisposable
    {
        private readonly DataGridView grid;
        private readonly Parameter parameter;
        private readonly ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        /// <summary>
        /// Set by whichever bind method runs first, so the fixed widths and the column settings
        /// object are created only once for the binder's lifetime.
        /// </summary>
        private bool columnWidthsInitialized;
        /// <summary>
        /// Read by grid_CellFormatting: column 5 holds a percentage only in the non-history
        /// category layout.
        /// </summary>
        private bool categoryHistory;
        private YearStatisticsColumnSettings columnSettings;
        /// <summary>
        /// Key for the persisted sort: 2 is the category overview, 3 the category history, and 4 or
        /// 5 a top-ten grid. It stays -1 until a bind runs, and grid_Sorted ignores sorts while it
        /// is -1.
        /// </summary>
        private int settingsView = -1;
        /// <summary>
        /// True while restoreSort sorts the grid itself, so grid_Sorted does not save that sort as
        /// a user choice.
        /// </summary>
        private bool restoringSort;
        /// <summary>
        /// One summary row per shown kind, in the same column layout as the grid rows. These rows
        /// are kept here and are not added to the grid.
        /// </summary>
        public List<object[]> Totals { get; private set; } = new List<object[]>();
        public int VisibleCategoryCount { get; private set; }
        public int VisibleEntryCount { get; private set; }

        public YearStatisticsDetailGridBinder(DataGridView grid, Parameter parameter)
        {
            this.grid = grid;
            this.parameter = parameter;
            grid.CellFormatting += grid_CellFormatting;
            grid.FontChanged += grid_FontChanged;
            grid.CellPainting += grid_CellPainting;
            grid.Sorted += grid_Sorted;
        }

        /// <summary>
        /// Adds one row per matching category for each selected kind, in the order income,
        /// expenses, balance. Each kind's summary row is built from the matching occurrences rather
        /// than by summing the rows. Any error clears the rows and is logged, not rethrown.
        /// </summary>
        public void bindCategories(YearStatisticsResult result, bool history, bool income, bool expenses, bool balance,
            bool hideZeros, string search = "", bool rootsOnly = false)
        {
            try
            {
                // Captured before the rows are cleared and invoked as the last step.
                Action restoreView = YearStatisticsGrid.remember(grid);
                categoryHistory = history;
                settingsView = history ? 3 : 2;
                Totals.Clear();
                VisibleEntryCount = VisibleCategoryCount = 0;
                List<string> headers = new List<string> { Dictionary.getWord("group") };
                // History layout: group, 12 month columns and a cross total, 14 in all. Otherwise:
                // group, total, entries, average per entry, average per month and share, 6 in all.
                if(history)
                {
                    headers.AddRange(MonthOperations.createLocalizedMonthStringArray());
                    headers.Add(Dictionary.getWord("crosstotal"));
                }
                else headers.AddRange(new[] { Dictionary.getWord("total"), Dictionary.getWord("stats_v2_entries"), Dictionary.getWord("stats_v2_average_entry_short"), Dictionary.getWord("stats_v2_average_month_short"), Dictionary.getWord("stats_v2_share") });
                prepareColumns(headers.ToArray());
                if(!columnWidthsInitialized)
                {
                    columnWidthsInitialized = true;
                    grid.Columns[0].Width = history ? 200 : 250;
                    // For the overview, i == 4 is tested before i >= 2, so the widths are 125,
                    // 150, 150, 265 and 150. The block below then overrides most of them.
                    for(int i = 1; i < grid.Columns.Count; i++) grid.Columns[i].Width = history ? 90 : i == 4 ? 265 : i >= 2 ? 150 : 125;
                    if(!history)
                    {
                        // Only the display order changes: share appears at position 2 and average
                        // per month at 3, while average per entry is hidden. The data indices stay
                        // the same, so the formatting and tooltip code keeps using indices 3, 4
                        // and 5.
                        grid.Columns[3].Visible = false;
                        grid.Columns[5].DisplayIndex = 2;
                        grid.Columns[4].DisplayIndex = 3;
                        grid.Columns[0].MinimumWidth = 200;
                        grid.Columns[1].Width = 165;
                        grid.Columns[5].Width = 140;
                        grid.Columns[4].Width = 175;
                        grid.Columns[2].Width = 130;
                    }
                    // The overview variant also receives a getter and setter for
                    // YearStatisticsV2CategoryShareWidth, so that width is kept apart from the
                    // others.
                    columnSettings = history ? new YearStatisticsColumnSettings(grid, parameter.getYearCategoryHistoryOverviewWidth,
                        parameter.setYearCategoryHistoryOverviewWidth, 14, -1, null, null) :
                        new YearStatisticsColumnSettings(grid, parameter.getYearCategoryOverviewWidth,
                        parameter.setYearCategoryOverviewWidth,
                        5, 5, () => parameter.YearStatisticsV2CategoryShareWidth,
                        value => parameter.YearStatisticsV2CategoryShareWidth = value);
                    columnSettings.apply();
                }
                if(result != null)
                {
                    HashSet<string> categories = new HashSet<string>(StringComparer.Ordinal);
                    HashSet<YearStatisticsOccurrence> occurrences = new HashSet<YearStatisticsOccurrence>();
                    // Labels get a kind prefix only when two or more kinds are selected, for
                    // example "earnings - Food" next to "balance - Food".
                    bool prefix = (income ? 1 : 0) + (expenses ? 1 : 0) + (balance ? 1 : 0) > 1;
                    for(int kind = 0; kind < 3; kind++)
                        if(kind == 0 ? income : kind == 1 ? expenses : balance)
                        {
                            // With rootsOnly, only categories with exactly one ancestor key are
                            // kept. The search text is trimmed and matched case-insensitively as a
                            // substring, so an empty search keeps every category. With hideZeros,
                            // history rows need at least one non-zero month and overview rows a
                            // non-zero total for this kind.
                            List<YearStatisticsCategoryResult> rows = result.Categories.Where(category =>
                                (!rootsOnly || category.Category.AncestorKeys.Count == 1) &&
                                category.Category.Name.IndexOf(search.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0 &&
                                (!hideZeros || (history ? category.Months.Any(month => valueForKind(month, kind) != 0) : valueForKind(category.Total, kind) != 0))).ToList();
                            // An occurrence is counted if any of its ancestor keys is among the
                            // shown categories. Because the occurrence list is filtered once
                            // rather than built per row, an entry under both a shown parent and a
                            // shown child is still counted once.
                            HashSet<string> keys = new HashSet<string>(rows.Select(category => category.Category.Key), StringComparer.Ordinal);
                            foreach(YearStatisticsCategoryResult category in rows)
                            {
                                // hideZeros is passed as false because the filter above has
                                // already applied it.
                                addCategoryRow(category, kind, history, false, prefix, result.Total);
                                categories.Add(category.Category.Key);
                            }
                            List<YearStatisticsOccurrence> categoryOccurrences =
                                result.Snapshot.Occurrences.Where(entry =>
                                    entry.Category != null && entry.Category.AncestorKeys.Any(keys.Contains) &&
                                    (kind == 2 || (int)entry.Kind == (kind == 0 ? 0 : 1))).ToList();
                            foreach(YearStatisticsOccurrence entry in categoryOccurrences) occurrences.Add(entry);
                            // Income adds and expenses subtract, so an expense total of 300
                            // becomes -300.
                            double total = categoryOccurrences.Sum(entry => (int)entry.Kind == 0 ? entry.Amount : -entry.Amount);
                            List<object> values = new List<object>{ Dictionary.getWord("total2") + (prefix ? " - " + Dictionary.getWord(kind == 0 ? "earnings" : kind == 1 ? "expenditures" : "balance") : "") };
                            if(history)
                            {
                                for(int month = 1; month <= 12; month++) values.Add(categoryOccurrences.Where(entry => entry.Date.Month == month).Sum(entry => (int)entry.Kind == 0 ? entry.Amount : -entry.Amount));
                                values.Add(total);
                            }
                            else
                            {
                                // For expenses the sign is flipped back for the averages: -300
                                // over 4 entries gives 75 per entry and 25 per month.
                                double signed = kind == 1 ? -total : total;
                                values.AddRange(new object[] { total, categoryOccurrences.Count, categoryOccurrences.Count == 0 ? 0 : signed / categoryOccurrences.Count, signed / 12, share(total, result.Total, kind) });
                            }
                            Totals.Add(values.ToArray());
                        }
                    // The sets count each category and occurrence once, even when several kinds
                    // show it.
                    VisibleCategoryCount = categories.Count;
                    VisibleEntryCount = occurrences.Count;
                }
                // The sort runs after all rows exist, and fitValues runs after the sort.
                restoreSort();
                YearStatisticsGridLayout.fitValues(grid);
                restoreView();
            }
            catch(Exception error) { grid.Rows.Clear(); exceptionHandler.logException("An error occured when displaying V2 group statistics: " + error); }
        }
        /// <summary>
        /// Rethrows failures wrapped, so the caller's handler clears the grid and logs the error.
        /// </summary>
        private void addCategoryRow(YearStatisticsCategoryResult category, int kind, bool history, bool hideZeros, bool prefix, YearStatisticsMonthResult grandTotal)
        {
            try
            {
                double total = valueForKind(category.Total, kind);
                double[] months = category.Months.Select(month => valueForKind(month, kind)).ToArray();
                if(hideZeros && (history ? months.All(value => value == 0) : total == 0)) return;
                string[] kindKeys = { "earnings", "expenditures", "balance" };
                List<object> values = new List<object>{ (prefix ? Dictionary.getWord(kindKeys[kind]) + " - " : "") + category.Category.Name };
                if(history)
                {
                    values.AddRange(months.Cast<object>()); values.Add(total);
                }
                else
                {
                    // The balance count is the income count plus the expense count.
                    int count = kind == 0 ? category.Total.IncomeCount : kind == 1 ? category.Total.ExpenseCount : category.Total.IncomeCount + category.Total.ExpenseCount;
                    double signed = kind == 1 ? -total : total;
                    values.AddRange(new object[] { total, count, count == 0 ? 0 : signed / count, signed / 12, share(total, grandTotal, kind) });
                }
                // Rows.Add returns the new index, which is used to fetch the row.
                DataGridViewRow row = grid.Rows[grid.Rows.Add(values.ToArray())];
                // grid_CellFormatting uses the Tag type to tell category rows from entry rows.
                row.Tag = category;
                foreach(DataGridViewCell cell in row.Cells) cell.ToolTipText = category.Category.Name;
                if(!history)
                {
                    row.Cells[3].ToolTipText = Dictionary.getWord("stats_v2_tooltip_average_entry") + "\n" + category.Category.Name;
                    row.Cells[4].ToolTipText = Dictionary.getWord("stats_v2_tooltip_average_month") + "\n" + category.Category.Name;
                }
                if(!history)
                    row.Cells[5].ToolTipText = Dictionary.getWord("stats_v2_tooltip_share");
                // The colour goes to column 0, which holds the name.
                setCategoryColor(row, category.Category.Color);
            }
            catch(Exception error) { throw new InvalidOperationException("An error occured when adding a V2 group row.", error); }
        }
        private static double valueForKind(YearStatisticsMonthResult value, int kind)
        {
            switch(kind)
            {
                case 0:
                    return value.Income;
                case 1:
                    return value.Expenses;
                default:
                    return value.Balance;
            }
        }
        /// <summary>
        /// Returns null for balance or when the grand total is zero, so the cell shows the column's
        /// "-" NullValue. For example, expenses of -300 against -1200 give 25.
        /// </summary>
        private static object share(double sum, YearStatisticsMonthResult total, int kind)
        {
            double whole = valueForKind(total, kind);
            return kind == 2 || whole == 0 ? (object)null : sum / whole * 100;
        }

        /// <summary>
        /// The same method serves both top-ten grids; the grid name decides which saved sort
        /// applies. Ranks start at 1 in the order the entries arrive.
        /// </summary>
        public void bindTopTen(IEnumerable<YearStatisticsOccurrence> entries)
        {
            try
            {
                settingsView = grid.Name == "expenseTopGrid" ? 5 : 4;
                Action restoreView = YearStatisticsGrid.remember(grid);
                prepareColumns(new[] { Dictionary.getWord("rank"), Dictionary.getWord("date"),
                    Dictionary.getWord("amount"), Dictionary.getWord("name"), Dictionary.getWord("group"), Dictionary.getWord("account") });
                int rank = 1;
                if(entries != null)
                    foreach(YearStatisticsOccurrence entry in entries)
                    {
                        DataGridViewRow row = grid.Rows[grid.Rows.Add(rank++, entry.Date, entry.Amount, entry.Name,
                            entry.Category == null ? string.Empty : entry.Category.Name,
                            entry.Account == null ? string.Empty : entry.Account.Name)];
                        row.Tag = entry;
                        // The colour marker goes on column 4, the group column, not on the rank.
                        if(entry.Category != null) setCategoryColor(row, entry.Category.Color, 4);
                    }
                if(!columnWidthsInitialized)
                {
                    columnWidthsInitialized = true;
                    grid.Columns[0].Width = 65; grid.Columns[1].Width = 90; grid.Columns[2].Width = 95;
                    grid.Columns[3].Width = 110; grid.Columns[4].Width = 160; grid.Columns[5].Width = 160;
                    columnSettings = new YearStatisticsColumnSettings(grid, parameter.getYearTopTenWidth,
                        parameter.setYearTopTenWidth, 5, 5, () => parameter.YearStatisticsV2TopTenAccountWidth,
                        value => parameter.YearStatisticsV2TopTenAccountWidth = value);
                    columnSettings.apply();
                }
                restoreSort();
                YearStatisticsGridLayout.fitValues(grid);
                restoreView();
            }
            catch(Exception error) { grid.Rows.Clear(); exceptionHandler.logException("An error occured when displaying V2 top ten statistics: " + error); }
        }

        /// <summary>
        /// Rows are cleared before the columns change, so no row ever has a different cell count
        /// than the columns.
        /// </summary>
        private void prepareColumns(string[] headers)
        {
            try
            {
                grid.Rows.Clear();
                // Existing columns are kept and relabelled; missing ones are added and extra
                // ones removed so the column count matches the headers.
                for(int i = grid.Columns.Count; i < headers.Length; i++) grid.Columns.Add(new DataGridViewTextBoxColumn{ Name = "column" + i, Width = i == 0 ? 300 : 135, MinimumWidth = 60, SortMode = DataGridViewColumnSortMode.Automatic });
                while(grid.Columns.Count > headers.Length) grid.Columns.RemoveAt(grid.Columns.Count - 1);
                // The "-" NullValue is what null share values display.
                for(int i = 0; i < headers.Length; i++) { grid.Columns[i].HeaderText = headers[i]; grid.Columns[i].DefaultCellStyle.NullValue = "-"; }
            }
            catch(Exception error) { throw new InvalidOperationException("An error occured when preparing V2 detail columns.", error); }
        }

        private void restoreSort()
        {
            try
            {
                restoringSort = true;
                // A negative result means no saved sort, and the grid keeps the row order in which
                // rows were added.
                int column = parameter.getYearStatisticsV2SortColumn(settingsView, grid.Columns.Count, -1);
                if(column >= 0) grid.Sort(grid.Columns[column], parameter.getYearStatisticsV2SortDirection(settingsView) == SortOrder.Descending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending);
                grid.ClearSelection();
            }
            catch(Exception error) { throw new InvalidOperationException("An error occured when restoring V2 detail sorting.", error); }
            finally { restoringSort = false; }
        }

        private void grid_Sorted(object sender, EventArgs e)
        {
            // Only sorts made by the user after a bind are stored, under the current settingsView.
            if(!restoringSort && settingsView >= 0 && grid.SortedColumn != null)
                parameter.setYearStatisticsV2Sort(settingsView, grid.SortedColumn.Index, grid.SortOrder);
        }

        private void setCategoryColor(DataGridViewRow row, Color color, int column = 0)
        {
            try
            {
                // In text mode the cell's fore colour is set. In background mode the colour is
                // stored in the cell Tag for grid_CellPainting, and a 7-pixel left padding keeps
                // the text clear of the 4-pixel strip. Any other mode leaves the cell unchanged.
                if(parameter.ColorizeCategories == ColorizeCategories.ColorizeText)
                    row.Cells[column].Style.ForeColor = color;
                else if(parameter.ColorizeCategories == ColorizeCategories.ColorizeBackground)
                {
                    row.Cells[column].Tag = color;
                    row.Cells[column].Style.Padding = new Padding(7, 0, 0, 0);
                }
            }
            catch(Exception error) { throw new InvalidOperationException("An error occured when coloring V2 detail rows.", error); }
        }

        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Column 5 of non-history category rows is shown as a percentage with one decimal.
                // Every other double is shown as currency with the configured symbol.
                if(e.Value is double)
                {
                    double value = (double)e.Value;
                    e.Value = (!categoryHistory && grid.Rows[e.RowIndex].Tag is YearStatisticsCategoryResult && e.ColumnIndex == 5) ? value.ToString("F1") + " %" : new CurrencyClass(value, parameter.getFirstSymbol()).ToString();
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    // Entry rows and the average and share columns of the overview keep the grid
                    // colour. Other values, such as totals and months, turn red when negative and
                    // green when positive.
                    bool category = grid.Rows[e.RowIndex].Tag is YearStatisticsOccurrence ||
                        (!categoryHistory && e.ColumnIndex >= 3);
                    e.CellStyle.ForeColor = category ? grid.ForeColor :
                        value < 0 ? Color.Red : (value > 0 ? Color.Green : grid.ForeColor);
                    e.FormattingApplied = true;
                }
                else if(e.Value is DateTime)
                {
                    e.Value = ((DateTime)e.Value).ToShortDateString();
                    e.FormattingApplied = true;
                }
                else if(e.Value is int)
                {
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    if(e.ColumnIndex == 0 && grid.Rows[e.RowIndex].Tag is YearStatisticsOccurrence)
                    {
                        e.Value = Dictionary.getWord("rank") + " " + e.Value;
                        e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        e.FormattingApplied = true;
                    }
                }
            }
            catch(Exception error) { exceptionHandler.logException("An error occured when formatting V2 detail values: " + error); }
        }

        public void Dispose()
        {
            grid.Sorted -= grid_Sorted; grid.CellFormatting -= grid_CellFormatting;
            grid.FontChanged -= grid_FontChanged; grid.CellPainting -= grid_CellPainting;
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Only cells whose Tag holds a Color are painted here. Header cells have negative
                // indices and are skipped.
                if(e.RowIndex < 0 || e.ColumnIndex < 0 || !(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag is Color)) return;
                // The normal cell is painted first, then a 4-pixel strip is drawn inside a 1-pixel
                // inset, at least 1 pixel high. Handled stops the grid from painting over it.
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                using(Brush brush = new SolidBrush((Color)grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag))
                    e.Graphics.FillRectangle(brush, e.CellBounds.Left + 1, e.CellBounds.Top + 1, 4, Math.Max(1, e.CellBounds.Height - 2));
                e.Handled = true;
            }
            catch(Exception error) { exceptionHandler.logException("An error occured when drawing a V2 category color: " + error); }
        }

        private void grid_FontChanged(object sender, EventArgs e)
        {
            // Refits the values whenever the font changes the text size.
            try { YearStatisticsGridLayout.fitValues(grid); }
            catch(Exception error) { exceptionHandler.logException("An error occured when resizing V2 detail text: " + error); }
        }
    }
}
