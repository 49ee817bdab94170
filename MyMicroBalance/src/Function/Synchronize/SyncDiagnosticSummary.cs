/*
 * Summarizes one synchronization run as single-line JSON log messages. The report classes (run,
 * accounts, months, entry differences) are filled elsewhere and handed to setReport, which reduces
 * them to counts in payload. While the run proceeds, step tracks the current phase and operation,
 * fail stores the first failure with the phase it happened in, repair tracks the repair outcome,
 * and the reference* methods collect warnings. toLogMessage merges payload with that state into a
 * prefixed line of at most 4096 UTF-8 bytes, or returns the caller's text instead.
 * takeWarningLogMessage emits at most one separate warning line per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using MyMicroBalance.MmbmSyncService;

namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// setReport treats a run as finished only when FinishedAtUtc is not default(DateTime), and
    /// Cancelled takes precedence over LimitReached in the status.
    /// </summary>
    public sealed class SyncDiagnosticReport
    {
        public DateTime StartedAtUtc { get; set; } = DateTime.UtcNow;
        public DateTime FinishedAtUtc { get; set; }
        public bool Cancelled { get; set; }
        public bool LimitReached { get; set; }
        public List<SyncDiagnosticAccount> Accounts { get; } = new List<SyncDiagnosticAccount>();
    }

    /// <summary>
    /// Complete alone is not enough for accountsComplete: Errors and DetailErrors must also be
    /// empty and every month consistent.
    /// </summary>
    public sealed class SyncDiagnosticAccount
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime FromMonth { get; set; }
        public DateTime ToMonth { get; set; }
        public bool Complete { get; set; }
        public bool EarlierMonthsNotChecked { get; set; }
        public List<string> Errors { get; } = new List<string>();
        public List<SyncDiagnosticMonth> Months { get; } = new List<SyncDiagnosticMonth>();
        /// <summary>
        /// Keys compare case-insensitively, so "A1" and "a1" address the same detail.
        /// </summary>
        public Dictionary<string, SyncEntryDetailData> LocalDetails { get; } = new Dictionary<string, SyncEntryDetailData>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, SyncEntryDetailData> RemoteDetails { get; } = new Dictionary<string, SyncEntryDetailData>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> DetailErrors { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> LocalEntriesNotFound { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> RemoteEntriesNotFound { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public List<DateTime> ReadTimesUtc { get; } = new List<DateTime>();
    }

    /// <summary>
    /// A month counts as consistent only when EntriesComplete is true and ErrorCode is null; only
    /// consistent months feed the occurrence and difference counts.
    /// </summary>
    public sealed class SyncDiagnosticMonth
    {
        public DateTime Month { get; set; }
        public SyncMonthlyBalanceData Local { get; set; }
        public SyncMonthlyBalanceData Remote { get; set; }
        public List<SyncDiagnosticEntryDifference> Entries { get; } = new List<SyncDiagnosticEntryDifference>();
        /// <summary>
        /// Among consistent months that have both sides and no entries, this flag decides between
        /// carryMonths and balanceOnlyMonths.
        /// </summary>
        public bool CarryOnly { get; set; }
        public bool EntriesComplete { get; set; }
        public string ErrorCode { get; set; }
    }

    public sealed class SyncDiagnosticEntryDifference
    {
        public SyncEntryOccurrenceData Local { get; set; }
        public SyncEntryOccurrenceData Remote { get; set; }
        /// <summary>
        /// Tested as a flag set, so one entry with Amount and Name set raises both the "amount" and
        /// the "name" count.
        /// </summary>
        public SyncDiagnosticDifference Difference { get; set; }
    }

    public sealed class SyncDiagnosticSummary
    {
        /// <summary>
        /// toLogMessage writes the value's name, except InProgress, which becomes "NotCompleted".
        /// </summary>
        internal enum Repair
        {
            NotAttempted,
            InProgress,
            Verified,
            Declined,
            DifferencesRemain,
            Failed
        }

        public const string Prefix = "WELTATRO-SYNC-DIAG/1:";
        /// <summary>
        /// Measured on the whole message in UTF-8 bytes, Prefix included.
        /// </summary>
        public const int MaxMessageBytes = 4096;
        public const string ReferenceInventoryWarningCode = "reference-id-selection-warning";
        public const string ReferenceModeWarningCode = "reference-mode-read-warning";
        public const string ReferenceReviewWarningCode = "reference-review-deferred";
        public const string ReferenceReadWarningCode = "reference-pair-read-warning";
        public const string WarningPrefix = "WELTATRO-SYNC-WARN/1:";

        /// <summary>Discriminator for the warning log entry.</summary>
        internal string WarningLogCode
        {
            // Priority is read, then state, then mode, then inventory; when only deferred counts
            // were recorded, the review code is returned.
            get
            {
                if (firstReadWarning != null) return ReferenceReadWarningCode;
                if (firstStateWarning != null) return ReferenceReviewWarningCode;
                if (modeWarning != null) return ReferenceModeWarningCode;
                return inventoryWarning != null ? ReferenceInventoryWarningCode : ReferenceReviewWarningCode;
            }
        }

        /// <summary>
        /// Stays "notRun" until markStarted or setReport runs, so a message built before that
        /// reports no run.
        /// </summary>
        private JObject payload = createPayload("notRun");
        /// <summary>
        /// The same runId goes into both the failure and the warning message, which lets the two
        /// lines of one run be matched.
        /// </summary>
        private readonly string runId = Guid.NewGuid().ToString("D");
        private string phase = "Start";
        private string operation = "StartSync";
        private string failedPhase;
        private string failedOperation;
        private string firstError;
        internal Repair RepairResult { get; private set; }
        private string inventoryWarning;
        private string modeWarning;
        private int deferredPairs;
        private bool deferredMode;
        private int readDeferredPairs;
        private string firstReadWarning;
        private string firstReadSide;
        private readonly JObject readWarnings = new JObject();
        private int stateDeferredPairs;
        private string firstStateWarning;
        private string firstStateSide;
        private readonly JObject stateWarnings = new JObject();
        /// <summary>
        /// Set by the first takeWarningLogMessage call that has something to report.
        /// </summary>
        private bool warningTaken;

        internal void step(string nextPhase, string nextOperation)
        {
            // Changes only the current position; once fail has stored a failure, later steps do
            // not change what toLogMessage reports for it.
            phase = nextPhase;
            operation = nextOperation;
        }

        internal void fail(string code)
        {
            // The first failure is kept; later calls must not relabel it.
            if (firstError != null) return;
            // The failure is labelled with whatever step set last, so step must come before fail
            // to name the right phase.
            failedPhase = phase;
            failedOperation = operation;
            firstError = code;
        }

        internal void fail(string failurePhase, string failureOperation, string code)
        {
            // The step is taken even when a failure is already stored, so the current phase moves
            // although the stored one stays.
            step(failurePhase, failureOperation);
            fail(code);
        }

        internal void repair(Repair value)
        {
            // Once the repair has failed, a later write cannot overwrite it.
            if (RepairResult == Repair.Failed) return;
            this.RepairResult = value;
        }

        internal void referenceInventoryWarning(string code)
        {
            // Only the first code is kept.
            if (inventoryWarning == null) inventoryWarning = code;
        }

        internal void referenceModeWarning(string code)
        {
            if (modeWarning == null) modeWarning = code;
        }

        internal void referenceReviewDeferred(int count, bool mode = false)
        {
            // The count replaces any earlier one, while the mode flag stays true once any call has
            // set it.
            deferredPairs = count;
            deferredMode |= mode;
        }

        internal void referencePairReadWarning(string side, string code, int count)
        {
            // The first code and side are kept, the count is replaced by the latest call, and each
            // side:code pair is tallied. Example: ("local","x",3) twice, then ("remote","y",5)
            // gives readWarnings {"local:x":2,"remote:y":1}, readDeferredPairs 5 and
            // firstReadWarning "x".
            if (firstReadWarning == null) {
                firstReadWarning = code;
                firstReadSide = side;
            }
            readDeferredPairs = count;
            string key = side + ":" + code;
            // The JObject indexer yields null for a missing key, which starts the tally at 0.
            readWarnings[key] = (readWarnings[key] == null ? 0 : (int)readWarnings[key]) + 1;
        }

        internal void referencePairStateWarning(string side, string code, int count)
        {
            // Same bookkeeping as the read warnings, kept in separate fields for state checks.
            if (firstStateWarning == null) {
                firstStateWarning = code;
                firstStateSide = side;
            }
            stateDeferredPairs = count;
            string key = side + ":" + code;
            stateWarnings[key] = (stateWarnings[key] == null ? 0 : (int)stateWarnings[key]) + 1;
        }

        internal string takeWarningLogMessage(string syncStatus)
        {
            // At most one warning entry per synchronization.
            if ((inventoryWarning == null && modeWarning == null && deferredPairs == 0 && !deferredMode
                 && firstReadWarning == null && firstStateWarning == null) || warningTaken) {
                return null;
            }
            // Set before the message is built, so a build that throws and returns null still uses
            // up the single warning entry.
            warningTaken = true;
            try {
                // Same priority as WarningLogCode, except that "UserDeferred" is used when only
                // deferred counts exist.
                string codeName = firstReadWarning ?? firstStateWarning ?? modeWarning ?? inventoryWarning ?? "UserDeferred";
                JObject warning = new JObject {
                    ["appVersion"] = "6.5.3",
                    ["runId"] = runId,
                    ["severity"] = "warning",
                    ["syncStatus"] = syncStatus,
                    ["warningPhase"] = "ReferencePairs",
                    ["operation"] = firstReadWarning != null ? "ReadReferencePairV2"
                        : firstStateWarning != null ? "CheckReferencePairState"
                        : modeWarning != null ? "GetReferenceModeV2"
                        : inventoryWarning != null ? "ListReferencePairsV2" : "ReviewReferencePairs",
                    ["errorCode"] = codeName,
                    ["fallback"] = firstReadWarning != null ? "DeferUnreadReferencePairs"
                        : firstStateWarning != null ? "DeferIncompleteReferencePairs"
                        : (modeWarning != null || inventoryWarning != null) ? "LegacyEntrySync" : "DeferReferencePairs"
                };
                if (firstReadWarning != null) {
                    warning["readSide"] = firstReadSide;
                    warning["referenceReadDeferredPairs"] = readDeferredPairs;
                    warning["referenceReadWarnings"] = readWarnings.DeepClone();
                    // The read branch and the state branch both write "Deferred", so when both
                    // apply the value is the same.
                    warning["repairResult"] = "Deferred";
                }
                if (deferredPairs > 0) warning["deferredReferencePairs"] = deferredPairs;
                if (deferredMode) warning["referenceModeDeferred"] = true;
                if (firstStateWarning != null) {
                    warning["stateSide"] = firstStateSide;
                    warning["referenceStateDeferredPairs"] = stateDeferredPairs;
                    warning["referenceStateWarnings"] = stateWarnings.DeepClone();
                    warning["repairResult"] = "Deferred";
                }
                // Unlike toLogMessage, no size limit is checked here.
                return WarningPrefix + warning.ToString(Formatting.None);
            } catch (Exception) {
                return null;
            }
        }

        private static JObject createPayload(string status)
        {
            return new JObject {
                ["appVersion"] = "6.5.3",
                ["status"] = status
            };
        }

        public void markStarted()
        {
            // Drops any earlier summary, so a run that ends before setReport is logged as
            // "failed".
            payload = createPayload("failed");
        }

        public void setReport(SyncDiagnosticReport report)
        {
            // Resetting first means a null report, or a report that throws below, leaves the
            // status "failed".
            markStarted();
            if (report == null) {
                return;
            }
            try {
                List<SyncDiagnosticAccount> accounts = report.Accounts;
                List<SyncDiagnosticMonth> months = accounts.SelectMany((a) => a.Months).ToList();
                List<SyncDiagnosticMonth> consistentMonths = months.Where((m) => m.EntriesComplete && m.ErrorCode == null).ToList();
                List<SyncDiagnosticEntryDifference> entries = consistentMonths.SelectMany((m) => m.Entries).ToList();
                // An empty account list is never complete and therefore yields "partial" unless
                // cancelled or limited.
                bool complete = report.FinishedAtUtc != default(DateTime)
                    && accounts.Count > 0
                    && accounts.All((a) => a.Complete && a.Errors.Count == 0 && a.DetailErrors.Count == 0)
                    && consistentMonths.Count == months.Count;
                // With Cancelled and LimitReached both true, the status is "cancelled".
                string status = report.Cancelled ? "cancelled" : report.LimitReached ? "limitReached" : complete ? "complete" : "partial";
                payload = createPayload(status);
                payload["cancelled"] = report.Cancelled;
                payload["limitReached"] = report.LimitReached;
                payload["accounts"] = accounts.Count;
                // Stricter than counting Complete alone: it also requires no errors and every
                // month of that account to be consistent.
                payload["accountsComplete"] = accounts.Count(a => a.Complete && a.Errors.Count == 0 && a.DetailErrors.Count == 0 && a.Months.All(m => m.EntriesComplete && m.ErrorCode == null));
                payload["accountsWithEarlierMonthsNotChecked"] = accounts.Count(a => a.EarlierMonthsNotChecked);
                // Summed as long values.
                payload["accountIssues"] = accounts.Sum(a => (long)a.Errors.Count);
                payload["detailReadErrors"] = accounts.Sum(a => (long)a.DetailErrors.Count);
                payload["months"] = months.Count;
                payload["monthsComplete"] = consistentMonths.Count;
                payload["monthReadErrors"] = months.Count(m => m.ErrorCode != null);
                // Counted over all months, inconsistent ones included.
                payload["monthsWithMissingSide"] = months.Count(m => m.Local == null || m.Remote == null);
                payload["carryMonths"] = consistentMonths.Count(m => m.CarryOnly && m.Local != null && m.Remote != null && m.Entries.Count == 0);
                payload["balanceOnlyMonths"] = consistentMonths.Count(m => !m.CarryOnly && m.Local != null && m.Remote != null && m.Entries.Count == 0);
                // Only entries of consistent months are counted, so occurrences of months with an
                // ErrorCode are left out.
                payload["occurrences"] = entries.Count;
                payload["differences"] = new JObject {
                    ["side"] = count(entries, SyncDiagnosticDifference.Side),
                    ["amount"] = count(entries, SyncDiagnosticDifference.Amount),
                    ["localOnly"] = count(entries, SyncDiagnosticDifference.LocalOnly),
                    ["remoteOnly"] = count(entries, SyncDiagnosticDifference.RemoteOnly),
                    ["entryType"] = count(entries, SyncDiagnosticDifference.EntryType),
                    ["transfer"] = count(entries, SyncDiagnosticDifference.Transfer),
                    ["category"] = count(entries, SyncDiagnosticDifference.Category),
                    ["name"] = count(entries, SyncDiagnosticDifference.Name)
                };
            } catch (Exception) {
                // Any exception discards the partly filled payload.
                payload = createPayload("failed");
            }
        }

        private static long count(IEnumerable<SyncDiagnosticEntryDifference> entries, SyncDiagnosticDifference flag)
        {
            // An entry counts once for each flag it shares with the requested one.
            return entries.LongCount((e) => (e.Difference & flag) != 0);
        }

        public string toLogMessage(string fallback)
        {
            // The caller's text is returned when the message is too long or cannot be built.
            string value = fallback;
            try {
                // Fields are added to a new JObject built from payload rather than to payload
                // itself.
                JObject final = new JObject(payload);
                // The exact text "sync aborted" selects "aborted" and the default errorCode
                // "Interrupted"; any other text gives "failed" and "OperationFailed".
                final["syncStatus"] = fallback == "sync aborted" ? "aborted" : "failed";
                final["runId"] = runId;
                // The stored failure position wins; without a failure the last step is reported.
                final["failurePhase"] = failedPhase ?? phase;
                final["operation"] = failedOperation ?? operation;
                final["errorCode"] = firstError ?? (fallback == "sync aborted" ? "Interrupted" : "OperationFailed");
                final["repairResult"] = RepairResult == Repair.InProgress ? "NotCompleted" : RepairResult.ToString();
                if (inventoryWarning != null) final["referenceInventoryWarning"] = inventoryWarning;
                if (modeWarning != null) final["referenceModeWarning"] = modeWarning;
                if (deferredPairs > 0) final["deferredReferencePairs"] = deferredPairs;
                if (deferredMode) final["referenceModeDeferred"] = true;
                if (firstReadWarning != null) {
                    final["referenceReadDeferredPairs"] = readDeferredPairs;
                    final["referenceReadWarnings"] = readWarnings.DeepClone();
                }
                if (firstStateWarning != null) {
                    final["referenceStateDeferredPairs"] = stateDeferredPairs;
                    final["referenceStateWarnings"] = stateWarnings.DeepClone();
                }
                string message = Prefix + final.ToString(Formatting.None);
                // Multi-byte characters count more than once here, so a message of fewer than 4096
                // characters can still exceed the limit and fall back.
                if (Encoding.UTF8.GetByteCount(message) <= MaxMessageBytes) value = message;
            } catch (Exception) {
                // Diagnostics never decide the already-computed synchronization outcome.
            }
            return value;
        }
    }
}
