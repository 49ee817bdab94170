/*
 * Sizes a statistics grid to its content: row height follows the font, numeric column widths
 * follow the formatted values, and header height follows the wrapped header text. When the grid is
 * a YearStatisticsGrid, the width work goes through its own fitting methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.UserInterface.Statistics
{
    internal static class YearStatisticsGridLayout
    {
        public static void fitValues(DataGridView grid)
        {
            try
            {
                // Rows are at least 34 pixels high; a font height of 25 gives 37.
                grid.RowTemplate.Height = Math.Max(34, grid.Font.Height + 12);
                foreach (DataGridViewRow row in grid.Rows) { row.Height = grid.RowTemplate.Height; }
                int headerWidth = Math.Max(40, grid.Font.Height + 12);
                var typedGrid = grid as YearStatisticsGrid;
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    // Widths only grow. The start width is widened to each double, int or date
                    // value's formatted text plus 16 pixels, and text-only columns keep their
                    // width.
                    int width = typedGrid == null ? column.Width : typedGrid.contentWidth(column);
                    bool numeric = false;
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        object value = row.Cells[column.Index].Value;
                        if (value is double || value is int || value is DateTime)
                        {
                            numeric = true; string text = Convert.ToString(row.Cells[column.Index].FormattedValue);
                            width = Math.Max(width, TextRenderer.MeasureText(text, row.Cells[column.Index].InheritedStyle.Font).Width + 16);
                        }
                    }
                    if (numeric) { if (typedGrid == null) { column.Width = width; } else { typedGrid.fitColumn(column, width); } }
                    // The header height is the tallest word-wrapped header, measured within its
                    // column width less 24, plus 12, and never less than 40.
                    headerWidth = Math.Max(headerWidth, TextRenderer.MeasureText(column.HeaderText, grid.Font, new Size(Math.Max(1, column.Width - 24), int.MaxValue), TextFormatFlags.WordBreak).Height + 12);
                }
                grid.ColumnHeadersHeight = headerWidth;
                if (typedGrid != null && grid.ColumnHeadersVisible) { typedGrid.fillAvailableWidth(); }
            }
            catch (Exception ex) { throw new InvalidOperationException("An error occured when fitting V2 statistics values to their table cells.", ex); }
        }
    }
}
