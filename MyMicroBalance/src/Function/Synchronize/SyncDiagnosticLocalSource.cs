/*
 * Collects local account data for sync diagnostics and converts it into sync transfer objects: an
 * account's month range, per-month totals and balances, each entry's occurrences within a month,
 * and the details of one entry. Regular entries are loaded once per account and cached. Entry ids
 * seen while listing occurrences are remembered, so a later detail lookup can map a normalized
 * GUID back to the id as stored. Every public call first resolves the account id to its stored
 * spelling. Failures surface as InvalidOperationException carrying short codes such as
 * "InvalidData" or "ReadFailed".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MyMicroBalance.Datamodel;
using MyMicroBalance.MmbmSyncService;
using RegularEntry = MyMicroBalance.Datamodel.RegularEntry;
using DateRangeKind = MyMicroBalance.Datamodel.DateRangeKind;

namespace MyMicroBalance.Function.Synchronize
{
    public sealed class SyncDiagnosticLocalSource : ISyncDiagnosticLocalSource
    {
        private readonly Datamodel.Datamodel datamodel;
        private readonly IO.Datasource.CommonDatasource datasource;
        private readonly CancellationToken cancellation;
        /// <summary>
        /// Regular entries per account, keyed case-insensitively, filled on first use by loadSeries
        /// and never refreshed for the lifetime of this instance.
        /// </summary>
        private readonly Dictionary<string, List<RegularEntry>> series = new Dictionary<string, List<RegularEntry>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per account, maps each entry id in "D" GUID form to the id as stored. Only
        /// loadLocalOccurrences fills it, so loadEntryDetails can translate ids only after
        /// occurrences for that account were loaded.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> storedEntryIds = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public SyncDiagnosticLocalSource(Datamodel.Datamodel datamodel, CancellationToken cancellation = default(CancellationToken))
        {
            this.datamodel = datamodel;
            datasource = datamodel.CommonDatasource;
            this.cancellation = cancellation;
        }

        /// <summary>
        /// Finds the earliest and latest dates across the account's single entries and regular
        /// series and returns them as first-of-month bounds.
        /// </summary>
        public SyncDiagnosticAccount describeAccount(string accountId)
        {
            var account = datamodel.AccountList.FirstOrDefault(a => string.Equals(a.Id, accountId, StringComparison.OrdinalIgnoreCase));
            if (account == null) throw new InvalidOperationException("AccountUnavailable");
            accountId = account.Id;
            var result = new SyncDiagnosticAccount { Id = account.Id, Name = account.Name };
            DateTime first, last;
            var file = datasource as IO.Datasource.XmlFilesource;
            if (file != null)
            {
                // For an XmlFilesource, a missing start or end of the single-entry range falls
                // back to today.
                var range = file.getDiagnosticSingleEntryRange(accountId, cancellation);
                first = range.Item1 ?? DateTime.Today;
                last = range.Item2 ?? DateTime.Today;
            }
            else
            {
                // Without any single entries both bounds become today, so the range always covers
                // at least the current month.
                first = datasource.getFirstExistingSingleEntry(accountId)?.Date ?? DateTime.Today;
                last = datasource.getLastExistingSingleEntry(accountId)?.Date ?? DateTime.Today;
            }
            // Series widen the range: single entries from March to May 2020 plus a series starting
            // January 2019 give FromMonth 2019-01-01.
            foreach (var entry in loadSeries(accountId))
            {
                if (entry.DateRange == null) throw new InvalidOperationException("InvalidData");
                var f = entry.getFirstExistingDateTime(); var l = entry.getLastExistingDateTime();
                if (f < first) first = f;
                if (l > last) last = l;
            }
            // Years are clamped to 1900 through 9998, so ToMonth.AddMonths(1) used in
            // getMonthlyBalances stays inside DateTime's range; a last date in December 9999
            // yields 9998-12-01.
            result.FromMonth = new DateTime(Math.Max(1900, first.Year), first.Month, 1);
            result.ToMonth = new DateTime(Math.Min(9998, last.Year), last.Month, 1);
            return result;
        }

        /// <summary>
        /// Produces one record per month from from to to inclusive; if from is after to, the list
        /// is empty. Balances are taken at the month value itself, so first-of-month inputs give
        /// month boundaries.
        /// </summary>
        public List<SyncMonthlyBalanceData> getMonthlyBalances(string accountId, DateTime from, DateTime to)
        {
            accountId = storedAccountId(accountId);
            var all = new List<SyncMonthlyBalanceData>();
            for (var month = from; month <= to; month = month.AddMonths(1))
            {
                cancellation.ThrowIfCancellationRequested();
                var local = loadLocalOccurrences(accountId, month);
                // The Kind strings compared here come from EntryKind.ToString() in copyEntry. The
                // closing balance is computed like the next month's opening balance.
                all.Add(new SyncMonthlyBalanceData
                {
                    Year = month.Year,
                    Month = month.Month,
                    TotalIncome = local.Where(e => e.Kind == "Income").Sum(e => e.Amount),
                    TotalExpenditures = local.Where(e => e.Kind == "Expenditure").Sum(e => e.Amount),
                    NumberOfIncomeEntries = local.Count(e => e.Kind == "Income"),
                    NumberOfExpenditureEntries = local.Count(e => e.Kind == "Expenditure"),
                    OpeningBalance = balanceBefore(accountId, month),
                    ClosingBalance = balanceBefore(accountId, month.AddMonths(1))
                });
            }
            return all;
        }

        /// <summary>
        /// Starts from the datasource's total for the account up to month. For an XmlFilesource, it
        /// adds each series' occurrences between 1900-01-01 and one tick before month, signed by
        /// kind: an expenditure of 50 with three such dates subtracts 150.
        /// </summary>
        private double balanceBefore(string accountId, DateTime month)
        {
            var balance = datasource.getTotalBalanceSince(month, accountId);
            if (datasource is IO.Datasource.XmlFilesource)
            {
                foreach (var entry in loadSeries(accountId))
                {
                    cancellation.ThrowIfCancellationRequested();
                    var dates = entry.calculateCurrentDateInDateTimeRange(new DateTime(1900, 1, 1), month.AddTicks(-1));
                    if (dates == null) throw new InvalidOperationException("ReadFailed");
                    // copyEntry is reused to obtain the validated amount and to reject entries
                    // from other accounts or of other kinds.
                    var copy = new SyncEntryData();
                    copyEntry(accountId, entry, copy);
                    var amount = copy.Amount;
                    balance += (entry.Kind == EntryKind.Income ? amount : -amount) * dates.Count;
                }
            }
            return balance;
        }

        public List<SyncEntryOccurrenceData> loadLocalOccurrences(string accountId, DateTime month)
        {
            accountId = storedAccountId(accountId);
            // The month is normalized to its first day, and the range ends one tick before the
            // next month, which covers the whole last day.
            var from = new DateTime(month.Year, month.Month, 1); var to = from.AddMonths(1).AddTicks(-1);
            var incomes = datasource.loadSingleIncomeList(accountId, from, to); var others = datasource.loadSingleExpendituresList(accountId, from, to);
            if (incomes == null || others == null) throw new InvalidOperationException("ReadFailed");
            // Single incomes, then single expenditures, then every series of the account, so
            // series contribute only the dates they produce within the month.
            IEnumerable<Datamodel.Entry> all = incomes.Cast<Datamodel.Entry>().Concat(others).Concat(loadSeries(accountId));
            var ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase); 
            Dictionary<string, string> storedById;
            if (!storedEntryIds.TryGetValue(accountId, out storedById))
            {
                storedEntryIds.Add(accountId, storedById = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            }
            var result = new List<SyncEntryOccurrenceData>();
            foreach (var entry in all)
            {
                cancellation.ThrowIfCancellationRequested();
                // Ids are compared in "D" GUID form, so the same id spelled differently by a
                // single entry and a series counts as a duplicate and is rejected. A non-GUID id
                // throws from Guid.Parse.
                if (entry == null || !ids.Add(Guid.Parse(entry.Id).ToString("D"))) throw new InvalidOperationException("InvalidData");
                // Remembers the stored spelling so loadEntryDetails can accept the normalized id.
                storedById[Guid.Parse(entry.Id).ToString("D")] = entry.Id;
                var single = entry as Datamodel.SingleEntry;
                var dates = single == null ? ((Datamodel.RegularEntry)entry).calculateCurrentDateInDateTimeRange(from, to) : new List<DateTime> { single.Date };
                if (dates == null) throw new InvalidOperationException("ReadFailed");
                string last = null; var index = 0;
                // Only dates whose day lies in the month are kept, sorted. The index counts
                // repeats of the same day: dates on the 5th, 5th and 12th get indices 0, 1 and 0.
                foreach (var date in dates.Where(d => d.Date >= from && d.Date <= to).OrderBy(d => d.Date))
                {
                    var dateText = date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    index = last == dateText ? index + 1 : 0;
                    var occurrence = new SyncEntryOccurrenceData { OccurrenceDate = dateText, OccurrenceIndex = index };
                    copyEntry(accountId, entry, occurrence);
                    result.Add(occurrence);
                    last = dateText;
                }
            }
            return result;
        }

        public SyncEntryDetailData loadEntryDetails(string accountId, string entryId)
        {
            accountId = storedAccountId(accountId);
            Dictionary<string, string> storedById;
            string storedEntryId;
            // If no mapping exists, the entryId is used exactly as passed.
            if (storedEntryIds.TryGetValue(accountId, out storedById) && storedById.TryGetValue(entryId, out storedEntryId))
            {
                entryId = storedEntryId;
            }
            // Series are searched first and single entries second; null is returned when neither
            // holds the id.
            Datamodel.Entry entry = loadSeries(accountId).FirstOrDefault(e => string.Equals(e.Id, entryId, StringComparison.OrdinalIgnoreCase));
            if (entry == null) entry = datasource.getSingleEntry(entryId, accountId);
            if (entry == null) return null;
            var result = new SyncEntryDetailData();
            copyEntry(accountId, entry, result);
            var single = entry as Datamodel.SingleEntry;
            if (single != null) result.Date = single.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            else
            {
                var range = ((Datamodel.RegularEntry)entry).DateRange;
                if (range == null) throw new InvalidOperationException("InvalidData");
                result.DateRangeKind = range.Kind.ToString(); result.Interval = range.Interval.ToString();
                result.StartDate = range.StartDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // Open-ended ranges report no end date.
                result.EndDate = range.Kind == DateRangeKind.OpenEnd ? null : range.EndDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // Individual dates are sorted ascending, and a null list becomes an empty array.
                result.IndividualDates = (range.DateList ?? new List<DateTime>()).OrderBy(d => d).Select(d => d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            }
            // Each value records its runtime type name, or "null". DateTime values use the
            // round-trip "o" format and other values use invariant culture.
            result.Values = entry.ValueList.Select(v => new SyncEntryValueData
            {
                PropertyId = v.PropertyId,
                ValueType = v.ValueObject == null ? "null" : v.ValueObject.GetType().FullName,
                Value = v.ValueObject is DateTime ? ((DateTime)v.ValueObject).ToString("o", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(v.ValueObject, System.Globalization.CultureInfo.InvariantCulture)
            }).ToArray();
            return result;
        }

        private List<RegularEntry> loadSeries(string accountId)
        {
            List<RegularEntry> result;
            // The cached list is returned by reference, so every caller for the same account
            // shares one instance.
            if (!series.TryGetValue(accountId, out result)) { result = datasource.loadRegularEntries(accountId); if (result == null) throw new InvalidOperationException("ReadFailed"); series.Add(accountId, result); }
            return result;
        }
        private string storedAccountId(string accountId)
        {
            var account = datamodel.AccountList.FirstOrDefault(a => string.Equals(a.Id, accountId, StringComparison.OrdinalIgnoreCase));
            if (account == null) throw new InvalidOperationException("AccountUnavailable");
            return account.Id;
        }
        /// <summary>
        /// Fills the fields common to every sync entry shape. It requires the entry to belong to
        /// accountId and to be an Income or Expenditure.
        /// </summary>
        private void copyEntry(string accountId, Datamodel.Entry entry, SyncEntryData target)
        {
            if (!string.Equals(accountId, entry.AccountId, StringComparison.OrdinalIgnoreCase) || (entry.Kind != EntryKind.Income && entry.Kind != EntryKind.Expenditure)) throw new InvalidOperationException("InvalidData");
            // Both ids are written in "D" GUID form; a non-GUID account id or entry id throws
            // FormatException.
            target.AccountId = Guid.Parse(accountId).ToString("D"); target.EntryId = Guid.Parse(entry.Id).ToString("D");
            target.EntryType = entry is Datamodel.SingleEntry ? "SingleEntry" : "RegularEntry"; target.Kind = entry.Kind.ToString();
            var amount = rawValue(entry, DefaultPropertyKind.Amount); if (amount == null) throw new InvalidOperationException("InvalidData");
            // Converts the amount with the current culture, so a string amount is parsed by local
            // number rules. An amount that is missing, NaN or infinite is rejected.
            target.Amount = Convert.ToDouble(amount, System.Globalization.CultureInfo.CurrentCulture);
            if (double.IsNaN(target.Amount) || double.IsInfinity(target.Amount)) throw new InvalidOperationException("InvalidData");
            // A missing name or category becomes an empty string, because Convert.ToString returns
            // an empty string for null.
            target.Name = Convert.ToString(rawValue(entry, DefaultPropertyKind.Name), System.Globalization.CultureInfo.InvariantCulture);
            target.CategoryId = Convert.ToString(rawValue(entry, DefaultPropertyKind.Category), System.Globalization.CultureInfo.InvariantCulture);
            target.TransferAccountId = entry.TransferAccountId;
            target.TransferEntryId = entry.TransferEntryId;
        }
        /// <summary>
        /// Looks up the configured default property for the kind and returns that entry's single
        /// value for it. More than one matching value is rejected, and none gives null.
        /// </summary>
        private object rawValue(Datamodel.Entry entry, DefaultPropertyKind kind)
        {
            var property = datamodel.PropertyConfiguration.getDefaultProperty(kind);
            if (property == null || entry.ValueList == null) throw new InvalidOperationException("InvalidData");
            var values = entry.ValueList.Where(v => v != null && v.PropertyId == property.Id).ToList();
            if (values.Count > 1) throw new InvalidOperationException("InvalidData");
            return values.Count == 0 ? null : values[0].ValueObject;
        }
    }

}
