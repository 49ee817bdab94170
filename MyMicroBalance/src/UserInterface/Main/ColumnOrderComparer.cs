/*
 * Orders grid columns left to right by their header's visible position, for sorting a column list.
 */
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;

namespace MyMicroBalance.UserInterface.Main
{
    class ColumnOrderComparer : IComparer<UltraGridColumn>
    {
        public int Compare(UltraGridColumn x, UltraGridColumn y)
        {
            return x.Header.VisiblePosition.CompareTo(y.Header.VisiblePosition);
        }
    }
}
