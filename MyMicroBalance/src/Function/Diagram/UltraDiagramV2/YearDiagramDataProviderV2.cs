/*
 * Reads and caches yearly statistics for a filtered set of accounts and derives chart series from
 * them: monthly totals per entry kind, month-start carry-over balances, per-category diagram
 * objects and a signed total. SelectAccounts fixes the shared account list and clears both caches,
 * because every snapshot and carry-over is read for that list. ReadYear fills the snapshot cache
 * per year, and the other methods build on it. Cached data is only refreshed through Invalidate or
 * SelectAccounts.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Statistics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2 {
    public sealed class YearDiagramDataProviderV2 {
        private readonly Datamodel.Datamodel datamodel;
        private readonly string currentAccountId;
        private readonly bool hasVip;
        private readonly Dictionary<int, YearStatisticsSnapshot> snapshots
            = new Dictionary<int, YearStatisticsSnapshot>();
        private readonly Dictionary<int, double[]> carryOvers = new Dictionary<int, double[]>();
        private string[] accountIds = new string[0];

        public YearDiagramDataProviderV2(Datamodel.Datamodel datamodel, string currentAccountId,
            bool hasVip, int year) {
            this.datamodel = datamodel;
            this.currentAccountId = currentAccountId;
            this.hasVip = hasVip;
            CurrentYear = year;
            SelectAccounts(new[] { currentAccountId });
        }

        public int CurrentYear { get; set; }
        public bool HasVip { get { return hasVip; } }
        public ReadOnlyCollection<string> AccountIds { get { return Array.AsReadOnly(accountIds); } }
        public string AccountDescription { get { return ReadYear(CurrentYear).AccountName; } }

        public void SelectAccounts(IEnumerable<string> ids) {
            // Without VIP the passed ids are ignored and only the current account is used; a null
            // list counts as empty. Ids that are null, empty, repeated or unknown to the datamodel
            // are dropped and the rest are sorted ordinally, so the same accounts in any order
            // give the same list.
            accountIds = ((hasVip ? ids : new[] { currentAccountId }) ?? new string[0]).Where(id => !string.IsNullOrEmpty(id))
                .Distinct(StringComparer.Ordinal).Where(id => datamodel.getAccountFromAccountList(id) != null)
                .OrderBy(id => id, StringComparer.Ordinal).ToArray();
            Invalidate();
        }

        public void Invalidate() {
            snapshots.Clear();
            carryOvers.Clear();
        }

        public YearStatisticsSnapshot ReadYear(int year) {
            YearStatisticsSnapshot snapshot;
            // A snapshot is cached per year. A null read throws and is not stored, so the next
            // call tries again.
            if (!snapshots.TryGetValue(year, out snapshot)) {
                snapshot = new YearStatisticsDataReader(datamodel)
                    .readYear(new YearStatisticsSelection(year, accountIds));
                if (snapshot == null) throw new InvalidOperationException("Could not read annual diagram data.");
                snapshots.Add(year, snapshot);
            }
            return snapshot;
        }

        public double[] MonthlyAmounts(int year, EntryKind kind) {
            double[] values = new double[12];
            // Occurrence months 1 to 12 map to indexes 0 to 11, and amounts are summed as stored,
            // without a sign.
            foreach (var occurrence in ReadYear(year).Occurrences.Where(o => o.Kind == kind))
                values[occurrence.Date.Month - 1] += occurrence.Amount;
            return values;
        }

        public double[] MonthlyCarryOvers(int year) {
            double[] result;
            // Callers get a copy, so changing the returned array cannot alter the cached one.
            if (carryOvers.TryGetValue(year, out result)) return (double[])result.Clone();
            result = new double[12];
            DateTime startTime = new DateTime(year, 1, 1);
            string amountId = datamodel.PropertyConfiguration.getDefaultProperty(
                DefaultPropertyKind.Amount).Id;
            // The opening balance sums getTotalBalanceSince for every selected account. For an
            // XmlFilesource and a year after 1900 it also adds each recurring entry's amount times
            // its occurrences from 1900 up to the day before January 1, positive for income and
            // negative otherwise. A missing or non-finite recurring amount throws.
            double balance = 0;
            foreach (string accountId in accountIds) {
                balance += datamodel.CommonDatasource.getTotalBalanceSince(startTime, accountId);
                if (year > 1900 && datamodel.CommonDatasource is IO.Datasource.XmlFilesource) {
                    foreach (RegularEntry regular in datamodel.CommonDatasource.loadRegularEntries(accountId)) {
                        var value = regular.ValueList.FirstOrDefault(item => item.PropertyId == amountId);
                        if (value == null || value.ValueObject == null)
                            throw new InvalidOperationException("Missing recurring amount.");
                        double amount = Convert.ToDouble(value.ValueObject);
                        if (double.IsNaN(amount) || double.IsInfinity(amount))
                            throw new FormatException("Invalid recurring amount.");
                        int occurrences = regular.calculateCurrentDateInDateTimeRange(
                            new DateTime(1900, 1, 1), startTime.AddDays(-1)).Count;
                        balance += occurrences * amount *
                            (regular.Kind == EntryKind.Income ? 1 : -1);
                    }
                }
            }
            double[] incomes = MonthlyAmounts(year, EntryKind.Income);
            double[] expenditures = MonthlyAmounts(year, EntryKind.Expenditure);
            // Each slot holds the balance at the start of that month. For example, an opening
            // balance of 100 with January income 50 and expenditure 20 gives result[0] = 100 and
            // result[1] = 130.
            for (int month = 0; month < 12; ++month) {
                result[month] = balance;
                balance += incomes[month] - expenditures[month];
            }
            carryOvers.Add(year, result);
            return (double[])result.Clone();
        }

        public CategoryDiagramObject[] CategoryValues(int year, DiagramValueSource source,
            IEnumerable<YearStatisticsCategory> selection, CategoryDiagramType type, bool separate) {
            var selected = new HashSet<string>(selection.Select(category => category.Key),
                StringComparer.Ordinal);
            var snapshot = ReadYear(year);
            var byKey = snapshot.Categories.ToDictionary(category => category.Key, StringComparer.Ordinal);
            var objects = new Dictionary<string, CategoryDiagramObject>(StringComparer.Ordinal);
            // Descriptions are kept unique ignoring case, and the localised word for date is
            // reserved in advance. A repeated name gets a number, so two categories named Food
            // become Food and Food (2).
            var usedDescriptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { Dictionary.getWord("date") };
            // Occurrences without a category, outside the selection or excluded by the source are
            // skipped. With separate set, each category gets its own object; otherwise the
            // occurrence goes to the first of its AncestorKeys that is selected, so values roll up
            // to the chosen parent.
            foreach (var occurrence in snapshot.Occurrences) {
                if (occurrence.Category == null || !selected.Contains(occurrence.Category.Key) ||
                    !Includes(source, occurrence.Kind)) continue;
                string itemKey = separate ? occurrence.Category.Key
                    : occurrence.Category.AncestorKeys.First(selected.Contains);
                CategoryDiagramObject item;
                if (!objects.TryGetValue(itemKey, out item)) {
                    var category = byKey[itemKey];
                    string description = category.Name;
                    for (int suffix = 2; !usedDescriptions.Add(description); ++suffix)
                        description = category.Name + " (" + suffix + ")";
                    item = type == CategoryDiagramType.CategoriesByCategory
                        ? (CategoryDiagramObject)new CategoryByCategoryObject(description, category.Color)
                        : new CategoryByMonthObject(description, category.Color);
                    objects.Add(itemKey, item);
                }
                item.addValue(occurrence.Date, occurrence.Amount, occurrence.Kind);
            }
            // The result is ordered by category key, not by description.
            return objects.OrderBy(item => item.Key, StringComparer.Ordinal).Select(item => item.Value).ToArray();
        }

        public double SelectedTotal(UltraDiagramSettings settings, bool categories) {
            var selected = new HashSet<string>(settings.CategoryList.Select(category => category.Key),
                StringComparer.Ordinal);
            // Only the year of TimeRangeStartTime is read, and with categories true only entries
            // in a selected category count. Expenditures count as negative unless the source is
            // Expenditures alone: income 100 and expenditure 30 give 70 for a combined source and
            // 30 for Expenditures.
            return ReadYear(settings.TimeRangeStartTime.Year).Occurrences.Where(entry =>
                Includes(settings.DiagramValueSource, entry.Kind) &&
                (!categories || (entry.Category != null && selected.Contains(entry.Category.Key))))
                .Sum(entry => entry.Amount * (entry.Kind == EntryKind.Expenditure &&
                    settings.DiagramValueSource != DiagramValueSource.Expenditures ? -1 : 1));
        }

        /// <summary>
        /// Income is included unless the source is Expenditures, and any other kind unless the
        /// source is Income, so a combined source includes both.
        /// </summary>
        internal static bool Includes(DiagramValueSource source, EntryKind kind) {
            return (kind == EntryKind.Income && source != DiagramValueSource.Expenditures) ||
                (kind != EntryKind.Income && source != DiagramValueSource.Income);
        }
    }
}
