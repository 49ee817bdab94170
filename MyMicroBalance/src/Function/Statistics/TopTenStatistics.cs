/*
 * Produces ranked lists of up to ten income or expenditure entries for one month or one year. Each
 * public method works out the first and last day of its period and calls getSortedEntries. That
 * method loads the account's single entries for the range, wraps each single entry with its own
 * date and adds one item for each date that a matching regular entry falls on. It then sorts
 * everything with the shared sorter and cuts the list to the limit. Errors are not logged here:
 * each layer wraps them in a new Exception whose message embeds the inner text.
 */
using MyMicroBalance.Datamodel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyMicroBalance.Function.Statistics
{
    public class TopTenStatistics : Statistics
    {
        /// <summary>
        /// Limit passed as numberOfResults by every public method.
        /// </summary>
        private int numberOfTopEntries = 10;

        /// <summary>
        /// Reused for every call, with its Order set just before each sort.
        /// </summary>
        private EntryAmountSorter entryAmountSorte;


        public TopTenStatistics(Datamodel.Datamodel datamodel) : base(datamodel)
        {
            entryAmountSorte = new EntryAmountSorter(SortOrder.Ascending, datamodel);
        }

        /// <summary>
        /// This method collects the entries of the given kind in the given time range and returns them sorted by amount.
        /// </summary>
        /// <param name="entryKind">here the kind [income,expenditure,...] of the entries must be given</param>
        private SortedEntry[] getSortedEntries(DateTime startDate, DateTime endDate, int numberOfResults, SortOrder sortOrder, EntryKind entryKind)
        {
            SortedEntry[] arr = null;
            try
            {
                List<SortedEntry> sum = new List<SortedEntry>();
                datamodel.CurrentAccount.loadSingleEntries(startDate, endDate);

                List<SingleEntry> singleSum = new List<SingleEntry>();
                // Only Income and Expenditure add single entries; any other kind contributes only
                // regular entries.
                if (entryKind.Equals(EntryKind.Income))
                {
                    singleSum.AddRange(datamodel.CurrentAccount.SingleIncomeList.ToArray());
                }
                else if (entryKind.Equals(EntryKind.Expenditure))
                {
                    singleSum.AddRange(datamodel.CurrentAccount.SingleExpendituresList.ToArray());
                }

                foreach (SingleEntry entry in singleSum)
                {
                    sum.Add(new SortedEntry(entry.Date, entry));
                }

                // A regular entry with three dates in the range adds three items that share the
                // same entry, so it can fill several top places.
                foreach(RegularEntry entry in datamodel.CurrentAccount.RegularEntryList)
                {
                    if (entry.Kind.Equals(entryKind))
                    {
                        List<DateTime> dt = entry.calculateCurrentDateInDateTimeRange(startDate,endDate);
                        foreach(DateTime t in dt)
                        {
                            sum.Add(new SortedEntry(t,entry));
                        }
                    }
                }

                // ArrayList.Sort takes the non-generic IComparer that the sorter provides, so the
                // items are copied into an ArrayList.
                ArrayList sortArray = new ArrayList();
                sortArray.AddRange(sum.ToArray());
                entryAmountSorte.Order = sortOrder;
                sortArray.Sort(entryAmountSorte);
                // Keeps the first numberOfResults after sorting: 14 items with a limit of 10 call
                // RemoveRange(10, 4).
                if (sortArray.Count > numberOfResults)
                {
                    sortArray.RemoveRange(numberOfResults, sortArray.Count - numberOfResults);
                }
                arr = new SortedEntry[sortArray.Count];
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i] = (SortedEntry)sortArray[i];
                }
            }
            catch (Exception e)
            {
                // The cause is kept only as text in the message, not as InnerException, and the
                // public methods wrap it again.
                throw new Exception("An error occured when creating a sorted list: " + e.ToString());
            }
            return arr;
        }

        /// <summary>
        /// This method returns the top receipts of one month.
        /// </summary>
        public SortedEntry[] getTopTenReceiptsOfMonth(int year, int month, SortOrder sortOrder)
        {
            try
            {
                // DaysInMonth gives the last day, e.g. 29 for February 2024; an invalid year or
                // month throws and is wrapped below.
                DateTime startOfMonth = new DateTime(year, month, 1);
                DateTime endOfMonth = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                return getSortedEntries(startOfMonth, endOfMonth, numberOfTopEntries, sortOrder, EntryKind.Income);
            }
            catch (Exception e)
            {
                throw new Exception("An error occured searching for the top receipts: " + e.ToString());
            }
        }

        /// <summary>
        /// Same steps as getTopTenReceiptsOfMonth, but for expenditures.
        /// </summary>
        public SortedEntry[] getTopTenExpensesOfMonth(int year, int month, SortOrder sortOrder) 
        {
            try
            {
                DateTime startOfMonth = new DateTime(year, month, 1);
                DateTime endOfMonth = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                return getSortedEntries(startOfMonth, endOfMonth, numberOfTopEntries, sortOrder, EntryKind.Expenditure);
            }
            catch (Exception e)
            {
                throw new Exception("An error occured searching for the top expenses: " + e.ToString());
            }
        }

        public SortedEntry[] getTopTenReceiptsOfYear(int year, SortOrder sortOrder)
        {
            try
            {
                DateTime startOfYear = new DateTime(year, 1, 1);
                // December has 31 days, so this yields 31 December of the year.
                DateTime endOfYear = new DateTime(year, 12, DateTime.DaysInMonth(year, 12));
                return getSortedEntries(startOfYear, endOfYear, numberOfTopEntries, sortOrder, EntryKind.Income);
            }
            catch (Exception e)
            {
                throw new Exception("An error occured searching for the top receipts: " + e.ToString());
            }
        }

        public SortedEntry[] getTopTenExpensesOfYear(int year, SortOrder sortOrder)
        {
            try
            {
                DateTime startOfYear = new DateTime(year, 1, 1);
                DateTime endOfYear = new DateTime(year, 12, DateTime.DaysInMonth(year, 12));
                return getSortedEntries(startOfYear, endOfYear, numberOfTopEntries, sortOrder, EntryKind.Expenditure);
            }
            catch (Exception e)
            {
                throw new Exception("An error occured searching for the top expenses: " + e.ToString());
            }
        }
    }
}
