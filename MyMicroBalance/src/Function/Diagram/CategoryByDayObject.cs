/*
 * Keeps one running sum per calendar day for a category; addValue fills it entry by entry, and
 * CategoriesByDayDiagram reads it through DaySortedList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// One category of a category chart, summed per day: income counts positive, every other kind
    /// negative.
    /// </summary>
    public class CategoryByDayObject : CategoryDiagramObject
    {
        private SortedDictionary<DateTime, double> daySortedList = new SortedDictionary<DateTime, double>();

        public CategoryByDayObject(string name, Color color)
            : base(name, color)
        {
        }

        public SortedDictionary<DateTime, double> DaySortedList
        {
            get { return daySortedList; }
        }

        public override void addValue(DateTime dateTime, double amount, EntryKind entryKind)
        {
            // The time of day is dropped, so entries at 09:00 and 18:00 of one day share one key.
            DateTime day = dateTime.Date;
            // The sign comes from the kind, not the amount: income of -30 adds 30, and an
            // expenditure of 12 adds -12.
            double value = entryKind == EntryKind.Income ? Math.Abs(amount) : -Math.Abs(amount);
            double sum;
            // A day not yet present starts from 0; income 30 and an expenditure of 12 on that day
            // leave 18.
            daySortedList.TryGetValue(day, out sum);
            daySortedList[day] = sum + value;
        }
    }
}
