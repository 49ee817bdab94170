/*
 * Orders boxed DateTime values by time for non-generic sorting, so both arguments must be DateTime
 * or the casts throw.
 */
using System;
using System.Collections;

namespace MyMicroBalance.UserInterface.Entry
{
    public class CompareDateTimeItems : IComparer
    {
        public int Compare(Object date1, Object date2)
        {
            return ((DateTime)date1).CompareTo((DateTime)date2);
        }
    }
}
