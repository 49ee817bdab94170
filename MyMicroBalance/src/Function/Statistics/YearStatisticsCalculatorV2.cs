/*
 * Computes one year's statistics from a snapshot: monthly and yearly income and expense totals
 * with counts, the same figures per category, and four top-ten lists. Each occurrence counts once
 * overall and once for every key in its category's AncestorKeys. MonthAccumulator keeps slot 0 for
 * the year total and slots 1 to 12 for the months. Any failure, whether from a helper or from a
 * rule check, is logged, and calculate then returns null, so callers must test for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Statistics
{
    public sealed class YearStatisticsCalculatorV2
    {
        private readonly ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();

        public YearStatisticsResult calculate(YearStatisticsSnapshot snapshot)
        {
            try
            {
                // A null snapshot is also only logged, and null is returned.
                if (snapshot == null)
                {
                    throw new ArgumentNullException("snapshot");
                }

                var overall = new MonthAccumulator();
                // Keys compare ordinally; a duplicate category key makes Add throw, which ends the
                // calculation with null.
                var accumulators = new Dictionary<string, MonthAccumulator>(StringComparer.Ordinal);
                foreach (var category in snapshot.Categories)
                {
                    accumulators.Add(category.Key, new MonthAccumulator());
                }

                foreach (var occurrence in snapshot.Occurrences)
                {
                    // A single occurrence from another year aborts the whole calculation rather
                    // than being skipped.
                    if (occurrence.Date.Year != snapshot.Selection.Year)
                    {
                        throw new InvalidOperationException("A statistics occurrence is outside the selected year.");
                    }

                    overall.add(occurrence);
                    if (occurrence.Category != null)
                    {
                        // Every ancestor key must be among snapshot.Categories; otherwise the
                        // indexer throws KeyNotFoundException and null is returned.
                        foreach (var categoryKey in occurrence.Category.AncestorKeys)
                        {
                            accumulators[categoryKey].add(occurrence);
                        }
                    }
                }

                var categoryResults = new List<YearStatisticsCategoryResult>();
                // Category results follow the order of snapshot.Categories.
                foreach (var category in snapshot.Categories)
                {
                    var accumulator = accumulators[category.Key];
                    categoryResults.Add(new YearStatisticsCategoryResult(
                        category,
                        accumulator.getMonths(),
                        accumulator.getTotal()));
                }

                // In order, the four lists are highest income, lowest income, highest expenditure
                // and lowest expenditure.
                return new YearStatisticsResult(
                    snapshot,
                    overall.getMonths(),
                    overall.getTotal(),
                    categoryResults,
                    getTopTen(snapshot, EntryKind.Income, true),
                    getTopTen(snapshot, EntryKind.Income, false),
                    getTopTen(snapshot, EntryKind.Expenditure, true),
                    getTopTen(snapshot, EntryKind.Expenditure, false));
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when calculating V2 year statistics: " + e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Ranks occurrences of one kind by amount. Ties are ordered by date, then account Id
        /// (empty when there is no account), then entry Id, both Ids compared ordinally, and at
        /// most 10 are returned.
        /// </summary>
        private List<YearStatisticsOccurrence> getTopTen(
            YearStatisticsSnapshot snapshot,
            EntryKind kind,
            bool descending)
        {
            try
            {
                // Where and the orderings are lazy and only run at ToList, which is inside this
                // try.
                var occurrences = snapshot.Occurrences.Where(entry => entry.Kind == kind);
                var sorted = descending
                    ? occurrences.OrderByDescending(entry => entry.Amount)
                    : occurrences.OrderBy(entry => entry.Amount);

                return sorted
                    .ThenBy(entry => entry.Date)
                    .ThenBy(entry => entry.Account == null ? string.Empty : entry.Account.Id,
                        StringComparer.Ordinal)
                    .ThenBy(entry => entry.EntryId, StringComparer.Ordinal)
                    .Take(10)
                    .ToList();
            }
            catch (Exception e)
            {
                // Rethrown with the cause as InnerException; calculate's catch logs it.
                throw new InvalidOperationException("An error occured when calculating V2 top ten statistics.", e);
            }
        }

        private sealed class MonthAccumulator
        {
            /// <summary>
            /// Size 13, so a month number indexes directly and slot 0 holds the year total.
            /// </summary>
            private readonly double[] income = new double[13];
            private readonly double[] expenses = new double[13];
            private readonly int[] incomeCount = new int[13];
            private readonly int[] expenseCount = new int[13];

            public void add(YearStatisticsOccurrence occurrence)
            {
                try
                {
                    // Each occurrence is added twice: a March income of 50 adds 50 to income[0]
                    // and to income[3], and counts once in each.
                    var months = new[] { 0, occurrence.Date.Month };
                    foreach (var month in months)
                    {
                        // Kinds other than Income and Expenditure change neither sums nor counts.
                        if (occurrence.Kind == EntryKind.Income)
                        {
                            income[month] += occurrence.Amount;
                            incomeCount[month]++;
                        }
                        else if (occurrence.Kind == EntryKind.Expenditure)
                        {
                            // Expenditures are subtracted, so an expenditure of 20 leaves expenses
                            // at −20 for its month and for the year.
                            expenses[month] -= occurrence.Amount;
                            expenseCount[month]++;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("An error occured when aggregating V2 statistics.", e);
                }
            }

            public List<YearStatisticsMonthResult> getMonths()
            {
                try
                {
                    var months = new List<YearStatisticsMonthResult>();
                    // Slot 0 is skipped here; only getTotal reports it, with month number 0.
                    for (var month = 1; month <= 12; month++)
                    {
                        months.Add(new YearStatisticsMonthResult(
                            month,
                            income[month],
                            expenses[month],
                            incomeCount[month],
                            expenseCount[month]));
                    }

                    return months;
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("An error occured when creating V2 monthly results.", e);
                }
            }

            public YearStatisticsMonthResult getTotal()
            {
                return new YearStatisticsMonthResult(0, income[0], expenses[0], incomeCount[0], expenseCount[0]);
            }
        }
    }
}
