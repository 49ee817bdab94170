using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// Sort an DataCell allow to sort a Cell with CurrencyClass value.
    /// </summary>
    public class CellForCurrencyClassComparer : IComparer
    {
        /// <summary>
        /// Compare two CurrencyClass in sorting grid
        /// </summary>
        /// <param name="x">First CurrencyClass</param>
        /// <param name="y">Second CurrencyClass</param>
        public int Compare(object x, object y)
        {
            ExceptionHandler handler = ExceptionHandler.getInstance();
            CurrencyClass valueX = null;
            CurrencyClass valueY = null;
            try
            {
                // A cell whose Value is not a CurrencyClass is treated as empty.
                valueX = ((Infragistics.Win.UltraWinGrid.UltraGridCell)x).Value as CurrencyClass;
                valueY = ((Infragistics.Win.UltraWinGrid.UltraGridCell)y).Value as CurrencyClass;
            }
            catch (Exception e)
            {
                // The failure is only logged, so the comparison below still runs with whatever was
                // assigned.
                handler.logException("An error occured while comparing currency values: " + e.ToString());
            }
            // Orders by the numeric amount inside each CurrencyClass, not by its displayed text.
            if (valueX == null || valueY == null)
                return (valueX == null ? 0 : 1) - (valueY == null ? 0 : 1);
            return valueX.Value.CompareTo(valueY.Value);
        }
    }
}
