/*
 * Orders grid cells holding month names by calendar position, with the total row placed after
 * December. Each call builds the name-to-number table afresh through Dictionary.getWord, so keys
 * match the words the grid shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SOLVARA.Languages;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// Sort an DataCell allow to sort a Cell with a month name value.
    /// </summary>
    public class CellForMonthNameComparer : IComparer
    {
        /// <summary>
        /// Compare two month names in sorting grid
        /// </summary>
        /// <param name="x">First month cell</param>
        /// <param name="y">Second month cell</param>
        public int Compare(object x, object y)
        {
            ExceptionHandler handler = ExceptionHandler.getInstance();
            // Keys are the translated month names; each value is the sort position.
            Dictionary<string, int> months = new Dictionary<string, int>();
            months.Add(Dictionary.getWord("january"), 1);
            months.Add(Dictionary.getWord("february"), 2);
            months.Add(Dictionary.getWord("march"), 3);
            months.Add(Dictionary.getWord("april"), 4);
            months.Add(Dictionary.getWord("may"), 5);
            months.Add(Dictionary.getWord("june"), 6);
            months.Add(Dictionary.getWord("july"), 7);
            months.Add(Dictionary.getWord("august"), 8);
            months.Add(Dictionary.getWord("september"), 9);
            months.Add(Dictionary.getWord("october"), 10);
            months.Add(Dictionary.getWord("november"), 11);
            months.Add(Dictionary.getWord("december"), 12);
            // The total row gets 13 so it sorts after December.
            months.Add(Dictionary.getWord("total2"), 13);
            int valueX = 1;
            int valueY = 2;
            try
            {
                // TryGetValue writes 0 when the text is not a known name, so unmatched cells sort
                // before January.
                months.TryGetValue(((Infragistics.Win.UltraWinGrid.UltraGridCell)x).Value.ToString(), out valueX);
                months.TryGetValue(((Infragistics.Win.UltraWinGrid.UltraGridCell)y).Value.ToString(), out valueY);
            }
            catch (Exception e)
            {
                // If a cast or ToString throws, any value not yet read keeps its default: a
                // failing x leaves 1 against 2 and returns -1.
                handler.logException("An error occured while comparing currency values: " + e.ToString());
            }
            return valueX.CompareTo(valueY);
        }
    }
}
