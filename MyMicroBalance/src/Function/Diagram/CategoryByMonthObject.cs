/*
 * Keeps one running sum per month number for a category, filled through addValue;
 * containsZeroValuesOnly tells whether every month nets to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// One category of a category chart, summed per month (key 1 to 12): income counts positive,
    /// every other kind negative.
    /// </summary>
    public class CategoryByMonthObject : CategoryDiagramObject
    {
        private SortedDictionary<int, double> monthSortedList = new SortedDictionary<int, double>();

        public CategoryByMonthObject(string name, Color color)
            : base(name, color)
        {
        }

        public SortedDictionary<int, double> MonthSortedList
        {
            get { return monthSortedList; }
        }

        public override void addValue(DateTime dateTime, double amount, EntryKind entryKind)
        {
            double value = entryKind == EntryKind.Income ? Math.Abs(amount) : -Math.Abs(amount);
            double sum;
            // The key is the month number alone, so entries from March of two different years add
            // into key 3.
            monthSortedList.TryGetValue(dateTime.Month, out sum);
            // A missing month starts at 0; income 50 and an expenditure of 20 in that month leave
            // 30.
            monthSortedList[dateTime.Month] = sum + value;
        }

        public bool containsZeroValuesOnly()
        {
            // An empty map returns true, and a month with income 50 and an expenditure of 50 nets
            // 0 and counts as zero.
            foreach (double value in monthSortedList.Values)
            {
                if (value != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
