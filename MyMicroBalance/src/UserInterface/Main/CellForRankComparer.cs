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
            // Both values default to 0, so a cell without digits compares as 0.
            int valueY = 0;
            try
            {
                // Only the first run of digits counts, so "Rank 12b" compares as 12 and "3 of 10"
                // as 3.
                int.TryParse(Regex.Match(Convert.ToString(((Infragistics.Win.UltraWinGrid.UltraGridCell)x).Value), @"\d+").Value, out valueX);
                int.TryParse(Regex.Match(Convert.ToString(((Infragistics.Win.UltraWinGrid.UltraGridCell)y).Value), @"\d+").Value, out valueY);
            }
            catch (Exception e)
            {
                // A cell without digits fails int.TryParse and compares as 0.
                handler.logException("An error occured while comparing currency values: " + e.ToString());
            }
            return valueX.CompareTo(valueY);
        }
    }
}
