/*
 * Pairs an entry with one date it applies to, so a regular entry can be ranked once for each of
 * its occurrence dates.
 */
using System;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Statistics
{
    public struct SortedEntry
    {
        public DateTime dateTime;

        public Entry entry;

        public SortedEntry(DateTime dateTime, Entry entry)
        {
            this.dateTime = dateTime;
            this.entry = entry;
        }
    }
}
