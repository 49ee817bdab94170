using MyMicroBalance.Function.Error;
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// Sort an DataCell allow to sort a Cell by the number contained in its value.
    /// </summary>
    public class CellForRankComparer : IComparer
    {
        /// <summary>
        /// Compare two rank cells in sorting grid
        /// </summary>
        /// <param name="x">First rank cell</param>
        /// <param name="y">Second rank cell</param>
        public int Compare(object x, object y)
        {
            ExceptionHandler handler = ExceptionHandler.getInstance();
            int valueX = 0;
            // Different defaults mean that if neither value parses, x sorts before y.
            int valueY = 1;
            try
            {
                // Only the first run of digits counts, so "Rank 12b" compares as 12 and "3 of 10"
                // as 3.
                valueX = int.Parse(Regex.Match(((Infragistics.Win.UltraWinGrid.UltraGridCell)x).Value.ToString(), @"\d+").Value);
                valueY = int.Parse(Regex.Match(((Infragistics.Win.UltraWinGrid.UltraGridCell)y).Value.ToString(), @"\d+").Value);
            }
            catch (Exception e)
            {
                // A cell without digits fails int.Parse and keeps its default, 0 for x and 1 for
                // y.
                handler.logException("An error occured while comparing currency values: " + e.ToString());
            }
            return valueX.CompareTo(valueY);
        }
    }
}
