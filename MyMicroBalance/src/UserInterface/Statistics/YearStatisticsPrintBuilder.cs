/*
 * Copies what a statistics grid currently shows into a print table. This covers the visible
 * columns in display order and the visible rows with their formatted text and colours, and can
 * append the rows of a separate totals grid as emphasized rows. capture chooses column widths and
 * numeric alignment from sample values, while captureRow reads each cell's formatted text and
 * colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Function.Print;
using MyMicroBalance.Function.Statistics;

namespace MyMicroBalance.UserInterface.Statistics
{
    public static class YearStatisticsPrintBuilder
    {
        public static YearStatisticsPrintTable capture(string title, DataGridView grid, DataGridView totals = null)
        {
            try
            {
                // Columns are taken in display order, so the print matches the on-screen
                // arrangement rather than the column indexes.
                var columns = grid.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible).OrderBy(column => column.DisplayIndex).ToList();
                var rows    = new List<YearStatisticsPrintRow>();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow || !row.Visible) { continue; }
                    // Rows whose month result has month 0 are printed emphasized.
                    bool emphasized = (row.Tag as YearStatisticsMonthResult) != null && (row.Tag as YearStatisticsMonthResult).Month == 0;
                    rows.Add(captureRow(grid, row, columns, emphasized));
                }

                if (totals != null)
                {
                    foreach (DataGridViewRow row in totals.Rows)
                    {
                        // Totals rows are read through the main grid's columns by index, so the
                        // totals grid must share that column layout; these rows are always
                        // emphasized.
                        rows.Add(captureRow(totals, row, columns, true));
                    }
                }

                var widths = new List<float>();
                var numeric = new List<bool>();
                foreach (var column in columns)
                {
                    // The first non-null value in the main grid decides the column's type, and
                    // totals rows are not sampled.
                    var sample = grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[column.Index].Value).FirstOrDefault(value => value != null);
                    bool isNumber = sample is double || sample is int;
                    // Column 0 is printed as text when any row holds an occurrence, even if its
                    // first value is a number.
                    if (column.Index == 0 && grid.Rows.Cast<DataGridViewRow>().Any(row => row.Tag is YearStatisticsOccurrence)) { isNumber = false; }
                    numeric.Add(isNumber);
                    // Numbers, dates and the Month column get a width of 110, and every other
                    // column gets 215.
                    widths.Add(isNumber ? 110 : sample is DateTime || column.Name == "Month" ? 110 : 215);
                }

                return new YearStatisticsPrintTable(title, columns.Select(column => column.HeaderText), widths, numeric, rows);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when capturing displayed V2 statistics for printing.", ex);
            }
        }

        private static YearStatisticsPrintRow captureRow(DataGridView grid, DataGridViewRow row, IEnumerable<DataGridViewColumn> columns, bool emphasized)
        {
            var cells = new List<string>();
            var foreColors = new List<Color>();
            var backColors = new List<Color>();
            foreach (var column in columns)
            {
                var cell = row.Cells[column.Index];
                var foreColor = cell.InheritedStyle.ForeColor;
                // Reading FormattedValue raises CellFormatting. This temporary handler picks up
                // any fore colour that a formatting handler set for this exact cell.
                DataGridViewCellFormattingEventHandler formatting =
                    (sender, e) => { if (e.RowIndex == row.Index && e.ColumnIndex == column.Index) { if (!e.CellStyle.ForeColor.IsEmpty) { foreColor = e.CellStyle.ForeColor; } } };

                // The handler is removed in the finally block, so it never stays on the grid, even
                // if formatting throws.
                grid.CellFormatting += formatting;
                try
                {
                    cells.Add(Convert.ToString(cell.FormattedValue));
                    var statistic = row.Tag as YearStatisticsMonthResult;
                    // The average cells of the month 0 row always print black.
                    if (statistic != null && statistic.Month == 0 && (column.Name == "AverageIncome" || column.Name == "AverageExpenses")) { foreColor = Color.Black; }
                    // Empty cells print black, so a placeholder does not take the column's colour.
                    foreColors.Add(cell.Value == null || cell.Value == DBNull.Value ? Color.Black : foreColor);
                    // A back colour is printed only when the cell's Tag holds a Color; otherwise
                    // Color.Empty is used.
                    backColors.Add(cell.Tag is Color ? (Color) cell.Tag : Color.Empty);
                }
                finally { grid.CellFormatting -= formatting; }
            }
            return new YearStatisticsPrintRow(cells, emphasized, foreColors, backColors);
        }
    }
}
