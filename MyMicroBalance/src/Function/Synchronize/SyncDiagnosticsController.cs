/*
 * Compares an account's local data with a remote service to find sync differences. For each
 * distinct account id, it reads monthly balances in 12-month windows and keeps only the months
 * that differ. While the earliest month's opening balances disagree, it steps back by up to 12
 * months at a time. It then compares entry occurrences only in the differing months, and finally
 * fetches per-entry details for the differing entries, local one at a time and remote in batches
 * of 20. Credentials, cancellation, the request count and the stopwatch live in fields that
 * runDiagnostics sets, so the private readers only work inside that call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using MyMicroBalance.MmbmSyncService;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>同期診断として、ローカルとサーバーの月別残高と明細を比較する。</summary>
    public sealed class SyncDiagnosticsController
    {
        private readonly ISyncDiagnosticLocalSource local;
        private readonly ISyncDiagnosticService service;
        private readonly Stopwatch elapsed = new Stopwatch();
        private readonly TimeSpan maxDuration;
        private readonly int maxRequests;
        /// <summary>
        /// Counts remote requests across all accounts of one run; requestTimeout increments it and
        /// checkBudget compares it with maxRequests.
        /// </summary>
        private int requests;
        private CancellationToken cancellation;
        /// <summary>
        /// Held only while runDiagnostics runs and cleared in its finally block; every service call
        /// passes email and password from these fields.
        /// </summary>
        private string email;
        private string password;
        /// <summary>
        /// Defaults allow 90 seconds and 1000 requests per run, shared by all accounts rather than
        /// granted to each.
        /// </summary>
        public SyncDiagnosticsController(ISyncDiagnosticLocalSource local, ISyncDiagnosticService service, TimeSpan? maxDuration = null, int maxRequests = 1000)
        {
            this.local = local; this.service = service; this.maxDuration = maxDuration ?? TimeSpan.FromSeconds(90); this.maxRequests = maxRequests;
        }
        /// <summary>選択した家計簿ごとに月別残高と明細をサーバーと比較する。</summary>
        public SyncDiagnosticReport runDiagnostics(IEnumerable<string> accountIds, string email, string password, IDictionary<string, DateTime> remoteEndMonths, CancellationToken cancellation, Action<string> progress = null, IDictionary<string, string> remoteNames = null)
        {
            // Resets the per-run state, so a second call starts with a fresh budget even on the
            // same instance.
            SyncDiagnosticReport report = new SyncDiagnosticReport(); this.email = email; this.password = password; this.cancellation = cancellation; requests = 0; elapsed.Restart();
            try
            {
                // Ids are deduplicated without regard to case, so "A1" and "a1" are diagnosed once
                // under the first spelling seen.
                foreach (string accountId in accountIds.Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    SyncDiagnosticAccount account = new SyncDiagnosticAccount { Id = accountId, Name = accountId };
                    string remoteName;
                    // The remote name only survives in the report if describeAccount fails,
                    // because the next step overwrites Name with the local description.
                    if (remoteNames != null && remoteNames.TryGetValue(accountId, out remoteName) && !string.IsNullOrWhiteSpace(remoteName)) account.Name = remoteName;
                    report.Accounts.Add(account);
                    try
                    {
                        checkBudget(); var description = local.describeAccount(accountId); account.Name = description.Name; account.FromMonth = description.FromMonth; account.ToMonth = description.ToMonth;
                        DateTime remoteEnd;
                        // Extends the checked range to a later remote end month, moved to the
                        // first of its month. The year is capped at 9998, so readMonths'
                        // to.AddMonths(1) stays inside DateTime's range.
                        if (remoteEndMonths != null && remoteEndMonths.TryGetValue(accountId, out remoteEnd) && remoteEnd > account.ToMonth) account.ToMonth = new DateTime(Math.Min(remoteEnd.Year, 9998), remoteEnd.Month, 1);
                        if (progress != null) progress(account.Name);
                        // Splits the range into windows of up to 12 months. For example, Jan 2020
                        // to Mar 2021 is read as Jan–Dec 2020, then Jan–Mar 2021 with t clamped to
                        // ToMonth.
                        for (DateTime f = account.FromMonth; f <= account.ToMonth; f = f.AddMonths(12))
                        {
                            DateTime t = f.Year >= 9998 ? account.ToMonth : f.AddMonths(11); if (t > account.ToMonth) t = account.ToMonth; readMonths(account, f, t);
                        }
                        DateTime from = account.FromMonth;
                        // Only differing months are stored, so a row exists here only when the
                        // earliest month differed. The step back never passes Jan 1900: from Mar
                        // 1900 it moves (0*12+3-1)=2 months to Jan 1900, and from Jan 2020 it
                        // reads Jan–Dec 2019 and then tests Jan 2019.
                        while (from > new DateTime(1900, 1, 1) && hasOpeningDifference(account, from)) { DateTime previous = from.AddMonths(-Math.Min(12, (from.Year - 1900) * 12 + from.Month - 1)); account.FromMonth = previous; readMonths(account, previous, from.AddMonths(-1)); from = previous; }
                        // True when the backward walk stopped because openings agreed, not because
                        // it reached Jan 1900.
                        account.EarlierMonthsNotChecked = account.FromMonth > new DateTime(1900, 1, 1);
                        // Collect every entry id seen on each side across all months;
                        // classifyMissingDetails later uses them to tell a truly absent entry from
                        // an unreadable one.
                        HashSet<string> observedLocalEntryIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase), observedRemoteEntryIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        foreach (SyncDiagnosticMonth month in account.Months.OrderBy(m => m.Month))
                        {
                            try
                            {
                                // Only months with a balance difference get an entry comparison.
                                // EntriesComplete is set last, so any failure above leaves it
                                // false and records the month's error code instead.
                                checkBudget(); var localItems = local.loadLocalOccurrences(account.Id, month.Month); var remoteItems = loadRemoteOccurrences(account, month.Month); month.Entries.AddRange(compareOccurrences(localItems, remoteItems)); observedLocalEntryIds.UnionWith(localItems.Select(e => e.EntryId)); observedRemoteEntryIds.UnionWith(remoteItems.Select(e => e.EntryId)); month.EntriesComplete = true;
                            }
                            catch (OperationCanceledException) { throw; } catch (DiagnosticLimitException) { throw; } catch (ThreadAbortException) { throw; } catch (Exception ex) { month.ErrorCode = errorCode(ex); }
                        }
                        loadEntryDetails(account, observedLocalEntryIds, observedRemoteEntryIds);
                        // An account counts as complete only if it has no account errors, no
                        // detail errors, and every differing month has complete entries.
                        account.Complete = account.Errors.Count == 0 && account.Months.All(m => m.EntriesComplete) && account.DetailErrors.Count == 0;
                    }
                    catch (OperationCanceledException) { report.Cancelled = true; account.Errors.Add("Cancelled"); }
                    catch (DiagnosticLimitException) { report.LimitReached = true; account.Errors.Add("LimitReached"); }
                    catch (ThreadAbortException) { throw; }
                    catch (Exception ex) { account.Errors.Add(errorCode(ex)); }
                }
            }
            finally { this.password = null; this.email = null; elapsed.Stop(); report.FinishedAtUtc = DateTime.UtcNow; }
            return report;
        }
        private void readMonths(SyncDiagnosticAccount account, DateTime from, DateTime to)
        {
            // The local balances are read before the remote call, and a failed or mismatched
            // remote result throws before any month is added.
            checkBudget(); var local = this.local.getMonthlyBalances(account.Id, from, to); var result = service.getMonthlyBalanceDiagnostics(email, password, account.Id, from, to, requestTimeout(), cancellation); validateResult(result, account);
            // The server must echo the exact range, ending on the last day of the 'to' month; for
            // to = Feb 2024 that is "2024-02-29".
            if (result.FromDate != iso(from) || result.ToDate != iso(to.AddMonths(1).AddDays(-1))) throw new DiagnosticReadException("InvalidData");
            account.Months.AddRange(compareMonthlyBalances(local, result.Items, from, to));
        }
        /// <summary>月別残高を比較し、差異のある月だけを返す。</summary>
        public static List<SyncDiagnosticMonth> compareMonthlyBalances(IEnumerable<SyncMonthlyBalanceData> local, IEnumerable<SyncMonthlyBalanceData> remote, DateTime from, DateTime to)
        {
            if (local == null || remote == null) throw new DiagnosticReadException("ReadFailed");
            // Both sides are indexed and validated first, and remote rows are normalized before
            // indexing.
            Dictionary<DateTime, SyncMonthlyBalanceData> localByMonth = indexMonths(local, from, to), remoteByMonth = indexMonths(remote.Select(normalizeRemoteMonth), from, to);
            List<SyncDiagnosticMonth> result = new List<SyncDiagnosticMonth>();
            foreach (DateTime month in localByMonth.Keys.Union(remoteByMonth.Keys).OrderBy(d => d))
            {
                SyncMonthlyBalanceData localMonth, remoteMonth; localByMonth.TryGetValue(month, out localMonth); remoteByMonth.TryGetValue(month, out remoteMonth);
                // A month matches only if both sides exist and their totals and entry counts
                // agree. Opening and closing balances are checked on the next line.
                bool match = localMonth != null && remoteMonth != null && sameAmount(localMonth.TotalIncome, remoteMonth.TotalIncome) && sameAmount(localMonth.TotalExpenditures, remoteMonth.TotalExpenditures) && localMonth.NumberOfIncomeEntries == remoteMonth.NumberOfIncomeEntries && localMonth.NumberOfExpenditureEntries == remoteMonth.NumberOfExpenditureEntries;
                // When match is false the short-circuit avoids dereferencing a missing side.
                // CarryOnly marks a difference inherited from earlier months: local 100→150
                // against remote 90→140 differs by 10 at both ends.
                if (!match || !sameAmount(localMonth.OpeningBalance, remoteMonth.OpeningBalance) || !sameAmount(localMonth.ClosingBalance, remoteMonth.ClosingBalance)) result.Add(new SyncDiagnosticMonth { Month = month, Local = localMonth, Remote = remoteMonth, CarryOnly = match && sameAmount(localMonth.ClosingBalance - remoteMonth.ClosingBalance, localMonth.OpeningBalance - remoteMonth.OpeningBalance) });
            }
            return result;
        }
        private static SyncMonthlyBalanceData normalizeRemoteMonth(SyncMonthlyBalanceData source)
        {
            // Returns a copy with TotalExpenditures negated, so a remote -250 compares equal to a
            // local 250. The service's object is left unchanged.
            return source == null ? null : new SyncMonthlyBalanceData { Year = source.Year, Month = source.Month, TotalIncome = source.TotalIncome, TotalExpenditures = -source.TotalExpenditures, NumberOfIncomeEntries = source.NumberOfIncomeEntries, NumberOfExpenditureEntries = source.NumberOfExpenditureEntries, OpeningBalance = source.OpeningBalance, ClosingBalance = source.ClosingBalance };
        }
        private List<SyncEntryOccurrenceData> loadRemoteOccurrences(SyncDiagnosticAccount account, DateTime month)
        {
            // A CursorExpired reply on the first attempt discards all pages and restarts from no
            // cursor. On the second attempt, validateResult reports it as an error.
            for (int attempt = 0; attempt < 2; attempt++)
            {
                // seenItems spans all pages of one attempt, so an occurrence repeated across pages
                // is rejected.
                List<SyncEntryOccurrenceData> all = new List<SyncEntryOccurrenceData>(); HashSet<string> seenCursors = new HashSet<string>(StringComparer.Ordinal); HashSet<string> seenItems = new HashSet<string>(StringComparer.OrdinalIgnoreCase); string cursor = null; bool expired = false;
                while (true)
                {
                    EntryDiagnosticsResult page = service.getEntryDiagnostics(email, password, account.Id, month, month.AddMonths(1).AddDays(-1), cursor, requestTimeout(), cancellation);
                    if (page != null && !page.Success && page.ErrorCode == "CursorExpired" && attempt == 0) { expired = true; break; }
                    // Each page may hold at most 200 items and must echo the full month as its
                    // date range.
                    validateResult(page, account); if (page.Items == null || page.Items.Length > 200 || page.FromDate != iso(month) || page.ToDate != iso(month.AddMonths(1).AddDays(-1))) throw new DiagnosticReadException("InvalidData");
                    // Every item must belong to this account and month and be unique by its
                    // normalized key.
                    foreach (var item in page.Items) { validateOccurrence(item); DateTime d = DateTime.ParseExact(item.OccurrenceDate, "yyyy-MM-dd", CultureInfo.InvariantCulture); if (!sameId(item.AccountId, account.Id) || d.Year != month.Year || d.Month != month.Month || !seenItems.Add(key(item))) throw new DiagnosticReadException("InvalidData"); all.Add(item); }
                    // These checks guard against endless paging: a page with more to come must
                    // carry items and a new, never-seen cursor.
                    if (!page.HasMore) return all; if (page.Items.Length == 0 || string.IsNullOrEmpty(page.NextCursor) || !seenCursors.Add(page.NextCursor)) throw new DiagnosticReadException("NoProgress"); cursor = page.NextCursor;
                }
                if (!expired) break;
            }
            throw new DiagnosticReadException("CursorExpired");
        }
        /// <summary>明細の発生を比較し、差異のある明細だけを返す。</summary>
        public static List<SyncDiagnosticEntryDifference> compareOccurrences(IEnumerable<SyncEntryOccurrenceData> local, IEnumerable<SyncEntryOccurrenceData> remote)
        {
            if (local == null || remote == null) throw new DiagnosticReadException("ReadFailed");
            Dictionary<string, SyncEntryOccurrenceData> l = indexOccurrences(local), r = indexOccurrences(remote);
            List<SyncDiagnosticEntryDifference> result = new List<SyncDiagnosticEntryDifference>();
            // Output is sorted by ordinal key so the differences for a month come out in a stable
            // order.
            foreach (string key in l.Keys.Union(r.Keys, StringComparer.OrdinalIgnoreCase).OrderBy(k => k, StringComparer.Ordinal))
            {
                SyncEntryOccurrenceData le, re; l.TryGetValue(key, out le); r.TryGetValue(key, out re);
                SyncDiagnosticDifference flags = SyncDiagnosticDifference.None;
                // The sides are keyed by account, entry, date and index, so the same entry on
                // another date shows as one LocalOnly and one RemoteOnly row.
                if (le == null) flags = SyncDiagnosticDifference.RemoteOnly;
                else if (re == null) flags = SyncDiagnosticDifference.LocalOnly;
                else
                {
                    if (le.Kind != re.Kind) flags |= SyncDiagnosticDifference.Side;
                    if (!sameAmount(le.Amount, re.Amount)) flags |= SyncDiagnosticDifference.Amount;
                    if (le.EntryType != re.EntryType) flags |= SyncDiagnosticDifference.EntryType;
                    // Two blank transfer ids count as the same, as do two ids that both parse to
                    // Guid.Empty; otherwise they must match without regard to case.
                    if (!sameReferenceId(le.TransferAccountId, re.TransferAccountId) || !sameReferenceId(le.TransferEntryId, re.TransferEntryId)) flags |= SyncDiagnosticDifference.Transfer;
                    if (!sameId(le.CategoryId, re.CategoryId)) flags |= SyncDiagnosticDifference.Category;
                    if (!string.Equals(le.Name, re.Name, StringComparison.Ordinal)) flags |= SyncDiagnosticDifference.Name;
                }
                // Several flags can be combined on one row, for example Amount|Name.
                if (flags != SyncDiagnosticDifference.None) result.Add(new SyncDiagnosticEntryDifference { Local = le, Remote = re, Difference = flags });
            }
            return result;
        }
        private void loadEntryDetails(SyncDiagnosticAccount account, HashSet<string> localEntryIds, HashSet<string> remoteEntryIds)
        {
            HashSet<string> localMissing = new HashSet<string>(StringComparer.OrdinalIgnoreCase), remoteMissing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Only entries that differ need details; ids from both sides are merged and
            // deduplicated without regard to case.
            List<string> ids = account.Months.SelectMany(m => m.Entries).SelectMany(e => new[] { e.Local == null ? null : e.Local.EntryId, e.Remote == null ? null : e.Remote.EntryId }).Where(id => id != null).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            foreach (string entryId in ids)
            {
                checkBudget();
                try
                {
                    SyncEntryDetailData detail = local.loadEntryDetails(account.Id, entryId);
                    // A local detail must match both ids; a null result only marks the id as
                    // missing, for later classification.
                    if (detail != null) { if (!sameId(detail.AccountId, account.Id) || !sameId(detail.EntryId, entryId)) throw new DiagnosticReadException("InvalidData"); account.LocalDetails[entryId] = detail; }
                    else localMissing.Add(entryId);
                }
                catch (ThreadAbortException) { throw; } catch (OperationCanceledException) { throw; } catch (Exception ex) { account.DetailErrors[entryId] = errorCode(ex); }
            }
            for (int start = 0; start < ids.Count; start += 20)
            {
                string[] batch = ids.Skip(start).Take(20).ToArray();
                // The server may resolve only part of a batch. For example, 15 items and 5
                // remaining ids lead to a follow-up request for the 5.
                while (batch.Length != 0)
                {
                    EntryDiagnosticDetailsResult result = service.getEntryDiagnosticDetails(email, password, account.Id, batch, requestTimeout(), cancellation);
                    validateResult(result, account);
                    if (result.Items == null || result.ItemErrors == null || result.RemainingEntryIds == null || result.UnavailableEntryIds == null) throw new DiagnosticReadException("InvalidData");
                    // seen makes sure each requested id is answered at most once across items,
                    // item errors, unavailable ids and remaining ids.
                    HashSet<string> set = new HashSet<string>(batch, StringComparer.OrdinalIgnoreCase), seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (SyncEntryDetailData item in result.Items) { if (item == null || !sameId(item.AccountId, account.Id) || !set.Contains(item.EntryId) || !seen.Add(item.EntryId)) throw new DiagnosticReadException("InvalidData"); account.RemoteDetails[item.EntryId] = item; }
                    foreach (SyncDiagnosticItemError error in result.ItemErrors) { if (error == null || !set.Contains(error.EntryId) || !seen.Add(error.EntryId)) throw new DiagnosticReadException("InvalidData"); account.DetailErrors[error.EntryId] = error.ErrorCode ?? "ReadFailed"; }
                    foreach (string id in result.UnavailableEntryIds) { if (!set.Contains(id) || !seen.Add(id)) throw new DiagnosticReadException("InvalidData"); remoteMissing.Add(id); }
                    // Checked before the remaining ids are added, so a reply that resolves nothing
                    // and only echoes ids back fails instead of looping forever.
                    if (seen.Count == 0) throw new DiagnosticReadException("NoProgress");
                    foreach (string id in result.RemainingEntryIds) { if (!set.Contains(id) || !seen.Add(id)) throw new DiagnosticReadException("InvalidData"); }
                    // Every id in the batch must be accounted for exactly once.
                    if (!seen.SetEquals(set)) throw new DiagnosticReadException("InvalidData");
                    batch = result.RemainingEntryIds;
                }
            }
            // Classification runs only after both sides are fully fetched, because each call looks
            // up the other side's details.
            cancellation.ThrowIfCancellationRequested(); classifyMissingDetails(account, localMissing, localEntryIds, account.RemoteDetails, account.LocalEntriesNotFound); classifyMissingDetails(account, remoteMissing, remoteEntryIds, account.LocalDetails, account.RemoteEntriesNotFound);
        }
        private static void classifyMissingDetails(SyncDiagnosticAccount account, IEnumerable<string> missing, HashSet<string> observed, IDictionary<string, SyncEntryDetailData> counterpart, HashSet<string> confirmed)
        {
            // An absence is treated as proven only when every differing month was read without
            // error on both sides.
            bool proven = account.Errors.Count == 0 && account.Months.All(m => m.EntriesComplete && m.ErrorCode == null && m.Local != null && m.Remote != null);
            // An id missing on one side is confirmed absent only if that side never listed it and
            // the other side has its detail. Otherwise it is marked Unavailable, unless it already
            // has a more specific error.
            foreach (string id in missing) if (!account.DetailErrors.ContainsKey(id)) { if (proven && !observed.Contains(id) && counterpart.ContainsKey(id)) confirmed.Add(id); else account.DetailErrors[id] = "Unavailable"; }
        }
        /// <summary>
        /// A reference counts when it is non-blank and either is not a Guid or is a Guid other than
        /// Guid.Empty.
        /// </summary>
        internal static bool hasReferenceId(string id) { Guid value; return !string.IsNullOrWhiteSpace(id) && (!Guid.TryParse(id, out value) || value != Guid.Empty); }
        private static bool sameReferenceId(string a, string b) { return !hasReferenceId(a) && !hasReferenceId(b) || sameId(a, b); }
        /// <summary>
        /// Non-finite values are rejected, and the rest are compared after rounding half away from
        /// zero to cents. For example, 10.004 and 10.001 are equal, but 10.005 becomes 10.01.
        /// </summary>
        public static bool sameAmount(double a, double b) { if (!finite(a) || !finite(b)) throw new DiagnosticReadException("InvalidData"); return Math.Round((decimal)a, 2, MidpointRounding.AwayFromZero) == Math.Round((decimal)b, 2, MidpointRounding.AwayFromZero); }
        private static bool finite(double value) { return !double.IsNaN(value) && !double.IsInfinity(value); }
        private static bool sameId(string a, string b) { return string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase); }
        private static string iso(DateTime date) { return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        /// <summary>
        /// Parsing and re-formatting the ids makes keys independent of id case and format. A
        /// non-Guid id throws FormatException, which errorCode reports as ReadFailed.
        /// </summary>
        private static string key(SyncEntryOccurrenceData item) { return Guid.Parse(item.AccountId).ToString("D") + "/" + Guid.Parse(item.EntryId).ToString("D") + "/" + item.OccurrenceDate + "/" + item.OccurrenceIndex; }
        /// <summary>
        /// ParseExact throws for a date that is not exactly yyyy-MM-dd, so invalid dates fail here
        /// too.
        /// </summary>
        private static void validateOccurrence(SyncEntryOccurrenceData item) { if (item == null || item.OccurrenceIndex < 0 || item.Kind != "Income" && item.Kind != "Expenditure" || item.EntryType != "SingleEntry" && item.EntryType != "RegularEntry" || !finite(item.Amount)) throw new DiagnosticReadException("InvalidData"); DateTime.ParseExact(item.OccurrenceDate, "yyyy-MM-dd", CultureInfo.InvariantCulture); }
        private static Dictionary<string, SyncEntryOccurrenceData> indexOccurrences(IEnumerable<SyncEntryOccurrenceData> items) { var result = new Dictionary<string, SyncEntryOccurrenceData>(StringComparer.OrdinalIgnoreCase); foreach (var item in items) { validateOccurrence(item); string id = key(item); if (result.ContainsKey(id)) throw new DiagnosticReadException("InvalidData"); result.Add(id, item); } return result; }
        /// <summary>
        /// Rows outside from..to, duplicate months and negative counts are rejected, so each month
        /// appears once within the range.
        /// </summary>
        private static Dictionary<DateTime, SyncMonthlyBalanceData> indexMonths(IEnumerable<SyncMonthlyBalanceData> items, DateTime from, DateTime to) { var result = new Dictionary<DateTime, SyncMonthlyBalanceData>(); foreach (var item in items) { if (item == null || !finite(item.TotalIncome) || !finite(item.TotalExpenditures) || !finite(item.OpeningBalance) || !finite(item.ClosingBalance) || item.NumberOfIncomeEntries < 0 || item.NumberOfExpenditureEntries < 0) throw new DiagnosticReadException("InvalidData"); DateTime d = new DateTime(item.Year, item.Month, 1); if (d < from || d > to || result.ContainsKey(d)) throw new DiagnosticReadException("InvalidData"); result.Add(d, item); } return result; }
        private bool hasOpeningDifference(SyncDiagnosticAccount account, DateTime month) { var row = account.Months.FirstOrDefault(m => m.Month == month); return row != null && row.Local != null && row.Remote != null && !sameAmount(row.Local.OpeningBalance, row.Remote.OpeningBalance); }
        /// <summary>
        /// The server's ErrorCode becomes the reported code when present. Each accepted result's
        /// read time is recorded on the account.
        /// </summary>
        private void validateResult(SyncDiagnosticResult result, SyncDiagnosticAccount account) { if (result == null || !result.Success) throw new DiagnosticReadException(result == null || result.ErrorCode == null ? "ReadFailed" : result.ErrorCode); if (!sameId(result.AccountId, account.Id)) throw new DiagnosticReadException("InvalidData"); account.ReadTimesUtc.Add(result.ReadAtUtc); }
        /// <summary>
        /// Counts the request and gives it the remaining run time, clamped to 1 ms–15 s. With a 90
        /// s budget and 80 s used, the timeout is 10 s.
        /// </summary>
        private TimeSpan requestTimeout() { checkBudget(); requests++; return TimeSpan.FromMilliseconds(Math.Max(1, Math.Min(15000, (maxDuration - elapsed.Elapsed).TotalMilliseconds))); }
        /// <summary>
        /// Cancellation is checked before the limits, so a cancelled run reports Cancelled rather
        /// than LimitReached.
        /// </summary>
        private void checkBudget() { cancellation.ThrowIfCancellationRequested(); if (requests >= maxRequests || elapsed.Elapsed >= maxDuration) throw new DiagnosticLimitException(); }
        /// <summary>
        /// Only DiagnosticReadException codes pass through as they are; any other exception becomes
        /// ReadFailed.
        /// </summary>
        private static string errorCode(Exception ex) { DiagnosticReadException read = ex as DiagnosticReadException; return read == null ? "ReadFailed" : read.Message; }
        private sealed class DiagnosticReadException : Exception { internal DiagnosticReadException(string code) : base(code) { } }
        private sealed class DiagnosticLimitException : Exception { }
    }
}
