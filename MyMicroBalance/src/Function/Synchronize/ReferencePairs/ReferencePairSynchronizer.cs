/*
 * Keeps pairs of linked entries, each identified by two account/entry GUID pairs, consistent
 * between a local store and a remote store, after first making both sites agree on a shared
 * reference mode whose Transfer flag decides which pair shapes are valid. Prepare must run first:
 * it reads both modes, may load the pair inventory and asks a caller delegate to settle a mode
 * conflict, or falls back to a legacy mode path when the remote mode cannot be read. Capture,
 * CaptureEntry and Queue then collect pair keys, and Flush reads each pending pair from both
 * sites, picks a side automatically or through the choice delegates, writes the winner remotely,
 * verifies it and copies the verified state locally. Pairs that cannot be read or are in an unsafe
 * state are postponed together with every pair sharing an entry with them, and the deferred entry
 * set lets callers skip those entries. Failures return false and leave a reason in Failure.
 */
using MyMicroBalance.Datamodel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    /// <summary>
    /// State lives in the collections below for the life of an instance; postponed, the
    /// postponement sets, stateIssues and writeAttemptedEntries are only ever added to.
    /// </summary>
    public sealed class ReferencePairSynchronizer
    {
        private readonly IReferencePairLocalStoreV2 local;
        private readonly IReferencePairRemoteStoreV2 remote;
        /// <summary>
        /// Cut-off time: ends created after it count as new in NewPair, and it is a lower bound for
        /// the timestamp given to explicitly chosen winners.
        /// </summary>
        private readonly DateTime lastSync;
        /// <summary>
        /// Mode chooser used only when ChooseModeWithDeferral is null: true picks transfer mode,
        /// false copy mode, null cancels.
        /// </summary>
        private readonly Func<ReferenceModeState, ReferenceModeState, bool?> chooseMode;
        /// <summary>
        /// Per-pair chooser used by Flush only when ChoosePairs is null.
        /// </summary>
        private readonly Func<ReferencePairConflict, ReferencePairChoice> choosePair;
        /// <summary>
        /// Called with both account ids of a pair before a remote write whose winner differs from
        /// at least one side.
        /// </summary>
        private readonly Action<string> changedAccount;
        /// <summary>
        /// Pairs waiting for Flush, keyed by the "account/entry/account/entry" id built from
        /// Identity; an entry leaves once Flush handles it or PostponePair moves it to postponed.
        /// </summary>
        private readonly Dictionary<string, ReferencePairKey> pending = new Dictionary<string, ReferencePairKey>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entry ids that IsDeferred reports; it holds both ends of every queued or postponed pair,
        /// and is rebuilt from postponed pairs only when the inventory is unavailable.
        /// </summary>
        private readonly HashSet<string> deferred = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Pairs left for later review, by a mode Skip, an all-Skip batch choice or automatic
        /// postponement; while it is non-empty ReviewDeferred is true and audits are not completed.
        /// </summary>
        private readonly Dictionary<string, ReferencePairKey> postponed = new Dictionary<string, ReferencePairKey>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Pair ids postponed because a read failed; ReadDeferred and the read warning count come
        /// from here.
        /// </summary>
        private readonly HashSet<string> readPostponed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Pair ids postponed because of a pair state problem such as a deleted end or a missing
        /// partner.
        /// </summary>
        private readonly HashSet<string> statePostponed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// One issue per id of the pair that started a state postponement, exposed through
        /// DeferredStateIssues.
        /// </summary>
        private readonly Dictionary<string, ReferencePairIssue> stateIssues = new Dictionary<string, ReferencePairIssue>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Pair ids moved by PostponePair; Flush skips them and drops plans read for them earlier
        /// in the same pass.
        /// </summary>
        private readonly HashSet<string> automaticallyPostponed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entry ids of automatically postponed pairs; Queue pulls any later pair touching one of
        /// them into the same postponement.
        /// </summary>
        private readonly HashSet<string> automaticallyPostponedEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entry ids of pairs sent to the remote store; postponing a linked group that contains one
        /// fails instead of leaving the group partly written.
        /// </summary>
        private readonly HashSet<string> writeAttemptedEntries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Inventory of pairs by pair id, holding the normalized keys from RegisterKey.
        /// </summary>
        private readonly Dictionary<string, ReferencePairKey> knownPairs = new Dictionary<string, ReferencePairKey>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps each entry id to the pairs that contain it; Capture and the traversal in
        /// PostponePair use it to find linked pairs.
        /// </summary>
        private readonly Dictionary<string, List<ReferencePairKey>> referenceIndex = new Dictionary<string, List<ReferencePairKey>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Consecutive remote read failures that looked like unavailability; at 3 ReadPairPlan
        /// stops calling the remote store and postpones instead.
        /// </summary>
        private int unavailableRemoteReads;
        private ReferenceModeState localMode;
        private ReferenceModeState remoteMode;
        /// <summary>
        /// Whether Flush has already queued the whole inventory for the current full audit;
        /// RequireFullAudit clears it.
        /// </summary>
        private bool listed;
        /// <summary>
        /// Decides whether a missing decision sets ReviewCancelled and whether the failure code
        /// reads "cancelled" or "decision required".
        /// </summary>
        internal bool Interactive { private get; set; } = true;
        /// <summary>
        /// Makes LoadReferenceIndex run its reads once until RequireFullAudit clears it.
        /// </summary>
        private bool indexLoaded;
        private bool legacyModeSynchronized;
        /// <summary>
        /// Side suggested for pairs after a mode change, when the side whose mode was kept had the
        /// later mode timestamp and the other side's timestamp fell on 1970-01-01.
        /// </summary>
        private ReferencePairChoice modeSuggestion;

        /// <summary>
        /// Checked for both accounts of a pair; null means every account is in scope, and an
        /// exception switches the inventory off through UseLegacyEntries.
        /// </summary>
        public Func<string, bool> IsAccountInSyncScope { get; set; }
        public Func<IList<ReferencePairConflict>, IList<ReferencePairChoice>> ChoosePairs { get; set; }
        public Func<ReferenceModeState, ReferenceModeState, ReferenceModeChoice> ChooseModeWithDeferral { get; set; }
        public bool ReviewCancelled { get; private set; }
        public bool ModeDeferred { get; private set; }
        /// <summary>
        /// True while the mode is deferred or any pair sits in postponed.
        /// </summary>
        public bool ReviewDeferred => ModeDeferred || postponed.Count > 0;
        public bool ReadDeferred => readPostponed.Count > 0;
        public bool StateDeferred => statePostponed.Count > 0;
        public IList<ReferencePairIssue> DeferredStateIssues => stateIssues.Values.ToList().AsReadOnly();
        public bool Prepared { get; private set; }
        public bool FullAudit { get; private set; }
        public bool InventoryUnavailable { get; private set; }
        public bool ModeUnavailable { get; private set; }
        public bool UseLegacyModeSync { get; private set; }
        /// <summary>
        /// False only while the legacy mode path is in use and SyncLegacyMode has not yet
        /// succeeded.
        /// </summary>
        public bool ExcludeModeFromSettings => !UseLegacyModeSync || legacyModeSynchronized;
        /// <summary>
        /// Requires both modes to have been read and their Transfer flags to differ; for example a
        /// remote read failure leaves remoteMode null, so nothing is required.
        /// </summary>
        public bool LegacyModeSyncRequired { get { return UseLegacyModeSync && !legacyModeSynchronized && localMode != null && remoteMode != null && localMode.Transfer != remoteMode.Transfer; } }
        /// <summary>
        /// Once either flag is set, Capture, Queue and the index do nothing; no code in this class
        /// sets them back to false.
        /// </summary>
        private bool ReferenceChecksUnavailable { get { return ModeUnavailable || InventoryUnavailable; } }
        public string Failure { get; private set; }
        internal SyncDiagnosticSummary Diagnostics { private get; set; }
        public ReferencePairConflict UnresolvedPair { get; private set; }

        /// <summary>
        /// Only stores the collaborators; Prepare has to succeed before Capture, CaptureEntry or
        /// Flush can do work.
        /// </summary>
        public ReferencePairSynchronizer(IReferencePairLocalStoreV2 local, IReferencePairRemoteStoreV2 remote, DateTime lastSync, Func<ReferenceModeState, ReferenceModeState, bool?> chooseMode, Func<ReferencePairConflict, ReferencePairChoice> choosePair, Action<string> changedAccount)
        {
            this.local = local;
            this.remote = remote;
            this.lastSync = lastSync;
            this.chooseMode = chooseMode;
            this.choosePair = choosePair;
            this.changedAccount = changedAccount;
        }

        /// <summary>
        /// Returns true when ready, including the legacy fallbacks; false with Failure set when the
        /// remote mode read reports a hard error or mode resolution fails.
        /// </summary>
        public bool Prepare()
        {
            // Reset first so any failing path below leaves the instance unprepared.
            Prepared = false;
            try
            {
                localMode = local.ReadMode();
                ReferenceModeResult remoteResult;
                // A thrown remote read is not fatal: UseLegacyMode marks Prepared and returns
                // true.
                try { remoteResult = remote.ReadMode(); }
                catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { return UseLegacyMode("ModeReadFailed"); }
                if (remoteResult == null || remoteResult.Status != ReferencePairStatus.Succeeded || remoteResult.State == null)
                {
                    // No response, WriteFailed, or Succeeded without a state fall back to legacy
                    // mode; statuses such as Conflict or NotAuthorized fail Prepare.
                    return remoteResult == null || remoteResult.Status == ReferencePairStatus.WriteFailed || remoteResult.Status == ReferencePairStatus.Succeeded
                        ? UseLegacyMode(RemoteError(remoteResult?.Status))
                        : Fail("ReadMode", "GetReferenceModeV2", RemoteError(remoteResult?.Status));
                }
                remoteMode = remoteResult.State;
                // The local audit marker, checked for the current local transfer flag, decides
                // whether every pair is re-examined.
                FullAudit = local.AuditRequired(localMode.Transfer);
                if (FullAudit || localMode.Transfer != remoteMode.Transfer)
                {
                    // With no usable inventory or no pairs at all, a mode difference is left to
                    // SyncLegacyMode instead of asking for a decision.
                    if (!LoadReferenceIndex() || knownPairs.Count == 0)
                    {
                        UseLegacyModeSync = true;
                        FullAudit = false;
                    }
                }
                if (!UseLegacyModeSync && !ResolveModeConflict()) return false;
                Prepared = true; return true;
            }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { return FailedException("Prepare", ex); }
        }

        /// <summary>
        /// Returns true at once when the Transfer flags agree; otherwise gets a decision, applies
        /// it remotely with an expected-state check, verifies it by rereading, then mirrors it
        /// locally and demands a full audit.
        /// </summary>
        private bool ResolveModeConflict()
        {
            if (localMode.Transfer == remoteMode.Transfer) return true;
            bool? decision;
            if (ChooseModeWithDeferral != null)
            {
                ReferenceModeChoice choice = ChooseModeWithDeferral(localMode, remoteMode);
                // Skip leaves the modes different: every known pair goes to postponed through
                // Queue, and Flush later returns without writing.
                if (choice == ReferenceModeChoice.Skip)
                {
                    // UseLegacyModeSync must be false before the Queue calls, or Queue would try
                    // to resolve the mode again.
                    local.RequireAudit(); ModeDeferred = true; UseLegacyModeSync = false; FullAudit = false;
                    foreach (ReferencePairKey key in knownPairs.Values.ToArray()) Queue(key);
                    Diagnostics?.referenceReviewDeferred(postponed.Count, true); return true;
                }
                // Any choice other than Transfer or Copy counts as no decision.
                decision = choice == ReferenceModeChoice.Transfer ? (bool?)true : choice == ReferenceModeChoice.Copy ? (bool?)false : null;
            }
            else
            {
                decision = chooseMode?.Invoke(localMode, remoteMode);
            }
            // ReviewCancelled is set only for interactive runs where a chooser existed; otherwise
            // the code reports that a decision is required.
            if (!decision.HasValue) { ReviewCancelled = Interactive && (chooseMode != null || ChooseModeWithDeferral != null); return Fail("ModeCancelled", "ChooseReferenceMode", Interactive ? "ModeCancelled" : "ModeDecisionRequired"); }
            var unknown = new DateTime(1970, 1, 1);
            if (decision.Value == localMode.Transfer && remoteMode.Updated.Date == unknown && localMode.Updated > remoteMode.Updated) modeSuggestion = ReferencePairChoice.Local;
            else if (decision.Value == remoteMode.Transfer && localMode.Updated.Date == unknown && remoteMode.Updated > localMode.Updated) modeSuggestion = ReferencePairChoice.Remote;
            // The local mode must still equal the value read earlier; a change in between stops
            // the run before anything is written.
            if (!ReferencePairRules.SameMode(localMode, local.ReadMode())) return Fail("ModeChanged", null, null);
            // The audit marker is set before the remote change, so it is still in place if a later
            // step fails.
            local.RequireAudit();
            // Expected carries the remote state read earlier, so the remote call can reject the
            // change if that state moved.
            var result = remote.ResolveMode(new ReferenceModeRequest { Expected = remoteMode, Transfer = decision.Value });
            // AlreadyApplied is accepted as success.
            if (result == null || (result.Status != ReferencePairStatus.Succeeded && result.Status != ReferencePairStatus.AlreadyApplied)) return Fail("ResolveMode", "ResolveReferenceModeV2", RemoteError(result?.Status));
            ReferenceModeResult verified = remote.ReadMode();
            // A fresh read must match the state returned by ResolveMode and carry the chosen flag;
            // a failed read reports its status, a mismatch reports ModeVerificationFailed.
            if (verified == null || verified.Status != ReferencePairStatus.Succeeded || !ReferencePairRules.SameMode(result.State, verified.State) || verified.State.Transfer != decision.Value) return Fail("VerifyMode", "GetReferenceModeV2", verified == null || verified.Status != ReferencePairStatus.Succeeded ? RemoteError(verified?.Status) : "ModeVerificationFailed");
            remoteMode = verified.State;
            // The local mode is copied from the verified remote state and reread to confirm both
            // sites now match.
            if (!local.SetMode(localMode, remoteMode)) return Fail("LocalMode", null, null);
            localMode = local.ReadMode();
            if (!ReferencePairRules.SameMode(localMode, remoteMode)) return Fail("LocalMode", null, null);
            // After a mode change every pair has to be checked against the new mode.
            FullAudit = true; return true;
        }

        /// <summary>
        /// Runs the caller's sync only when LegacyModeSyncRequired; its result decides
        /// ExcludeModeFromSettings.
        /// </summary>
        public bool SyncLegacyMode(Func<ReferenceModeState, ReferenceModeState, bool> sync)
        {
            if (!LegacyModeSyncRequired) return true;
            legacyModeSynchronized = sync(localMode, remoteMode);
            return legacyModeSynchronized;
        }

        /// <summary>
        /// Clears the audit marker only when the loaded inventory was empty and nothing is pending,
        /// deferred or unavailable; a non-empty inventory's audit is completed in Flush.
        /// </summary>
        public void CompleteSuccessfulSync()
        {
            if (!ReviewDeferred && !ReferenceChecksUnavailable && indexLoaded && knownPairs.Count == 0 && pending.Count == 0)
                local.CompleteAudit(local.ReadMode().Transfer);
        }

        /// <summary>
        /// Queues every known pair that contains the given entry; Identity throws FormatException
        /// for ids that are not GUIDs.
        /// </summary>
        public void Capture(string accountId, string entryId, bool fromRemote)
        {
            if (!Prepared) throw new InvalidOperationException("Reference mode has not been verified.");
            if (ReferenceChecksUnavailable) return;
            if (!LoadReferenceIndex()) return;
            if (referenceIndex.TryGetValue(Identity(accountId, entryId), out List<ReferencePairKey> keys))
                foreach (ReferencePairKey key in keys.ToArray()) Queue(key);
        }

        public void CaptureDownloadedEntry(Entry entry) => CaptureEntry(entry);

        /// <summary>
        /// A null entry yields null data, and only entries that ReferencePairRules.HasReference
        /// accepts are queued.
        /// </summary>
        public void CaptureEntry(Entry entry)
        {
            if (!Prepared) throw new InvalidOperationException("Reference mode has not been verified.");
            if (ReferenceChecksUnavailable) return;
            var data = entry == null ? null : new ReferencePairEntryData { Id = entry.Id, AccountId = entry.AccountId, TransferAccountId = entry.TransferAccountId, TransferEntryId = entry.TransferEntryId };
            if (ReferencePairRules.HasReference(data)) Queue(ReferencePairRules.Key(data));
        }

        /// <summary>
        /// Builds the inventory from local pairs plus every remote page; returns false after
        /// switching to UseLegacyEntries on any bad page, limit breach or exception.
        /// </summary>
        private bool LoadReferenceIndex()
        {
            if (indexLoaded) return true;
            try
            {
                // Local and remote keys can name the same pair; RegisterKey merges them under one
                // id.
                var keys = new List<ReferencePairKey>(local.ListPairs());
                string cursor = null;
                // Seen cursors let a repeated cursor end the loop as InvalidResponse instead of
                // paging forever.
                var cursors = new HashSet<Guid>();
                int pages = 0;
                do
                {
                    ReferencePairPage page = remote.ListPairs(cursor);
                    if (page == null || page.Status != ReferencePairStatus.Succeeded || page.Keys == null)
                        return UseLegacyEntries(RemoteError(page?.Status));
                    // Caps the inventory at 4000 pages of at most 250 keys, so at most 1,000,000
                    // remote keys.
                    if (++pages > 4000 || page.Keys.Count > 250) return UseLegacyEntries("ListLimit");
                    keys.AddRange(page.Keys);
                    cursor = page.NextCursor;
                    if (!string.IsNullOrEmpty(cursor))
                    {
                        // A continuation cursor must come with at least one key and be a new,
                        // non-empty GUID.
                        if (page.Keys.Count == 0 || !Guid.TryParse(cursor, out Guid next) || next == Guid.Empty || !cursors.Add(next)) return UseLegacyEntries("InvalidResponse");
                    }
                } while (!string.IsNullOrEmpty(cursor));
                // ValidateKey failures throw and end up in the catch below as InventoryReadFailed.
                foreach (ReferencePairKey key in keys) ReferencePairRules.ValidateKey(key);
                keys = keys.Where(IsPairInSyncScope).ToList();
                // The scope filter can itself switch to legacy entries when the scope callback
                // throws, so this is checked after filtering.
                if (ReferenceChecksUnavailable) return false;
                // Both lookups are rebuilt from scratch so a reload after RequireFullAudit does
                // not keep stale pairs.
                knownPairs.Clear(); referenceIndex.Clear(); foreach (ReferencePairKey key in keys) RegisterKey(key);
                indexLoaded = true; return true;
            }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { return UseLegacyEntries("InventoryReadFailed"); }
        }

        /// <summary>
        /// Without an inventory linked pairs cannot be found, so the deferred set is rebuilt from
        /// the ends of queued and postponed pairs and the audit marker is kept.
        /// </summary>
        private bool UseLegacyEntries(string code)
        {
            InventoryUnavailable = true;
            Diagnostics?.referenceInventoryWarning(code);
            knownPairs.Clear(); referenceIndex.Clear(); deferred.Clear();
            foreach (ReferencePairKey key in pending.Values.Concat(postponed.Values))
            {
                deferred.Add(Identity(key.FirstAccountId, key.FirstEntryId));
                deferred.Add(Identity(key.SecondAccountId, key.SecondEntryId));
            }
            RetainAudit();
            return false;
        }

        /// <summary>
        /// Treats the instance as prepared and returns true; ModeUnavailable then switches off
        /// every pair check.
        /// </summary>
        private bool UseLegacyMode(string code)
        {
            ModeUnavailable = true; UseLegacyModeSync = true;
            Diagnostics?.referenceModeWarning(code); FullAudit = false; RetainAudit();
            Prepared = true; return true;
        }

        /// <summary>
        /// Any failure to set the marker is only traced, so fallback paths never throw from here.
        /// </summary>
        private void RetainAudit()
        {
            try { local.RequireAudit(); }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
            { try { System.Diagnostics.Trace.TraceError("Reference pair audit marker could not be retained."); } catch { } }
        }

        public bool IsDeferred(string accountId, string entryId) => deferred.Contains(Identity(accountId, entryId));
        /// <summary>
        /// Returns false while checks are unavailable; a throwing scope callback turns the
        /// inventory off and counts the pair as out of scope.
        /// </summary>
        private bool IsPairInSyncScope(ReferencePairKey key)
        {
            if (ReferenceChecksUnavailable) return false;
            if (IsAccountInSyncScope == null) return true;
            try { return IsAccountInSyncScope(key.FirstAccountId) && IsAccountInSyncScope(key.SecondAccountId); }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { return UseLegacyEntries("AccountScopeReadFailed"); }
        }
        /// <summary>
        /// Clearing listed and indexLoaded makes the next Flush reload the inventory and queue
        /// every pair again.
        /// </summary>
        public void RequireFullAudit()
        {
            if (ModeDeferred || ReferenceChecksUnavailable) return;
            local.RequireAudit(); FullAudit = true; listed = false; indexLoaded = false;
        }

        /// <summary>
        /// Adds one pair to pending, to postponed when the mode is deferred, or to an existing
        /// automatic postponement when it shares an entry with one.
        /// </summary>
        public void Queue(ReferencePairKey key)
        {
            if (ReferenceChecksUnavailable) return;
            ReferencePairRules.ValidateKey(key);
            if (!IsPairInSyncScope(key)) return;
            // On the legacy mode path the first observed pair forces a real mode check; since
            // Queue returns nothing, failures are thrown after Failure is recorded.
            if (UseLegacyModeSync)
            {
                localMode = local.ReadMode();
                ReferenceModeResult current = remote.ReadMode();
                if (current == null || current.Status != ReferencePairStatus.Succeeded || current.State == null) { Fail("ReadMode", "GetReferenceModeV2", RemoteError(current?.Status)); throw new InvalidOperationException("Reference mode verification failed for an observed pair."); }
                remoteMode = current.State;
                if (!ResolveModeConflict()) throw new InvalidOperationException("Reference mode conflict for an observed pair.");
                UseLegacyModeSync = false; local.RequireAudit(); FullAudit = true;
            }
            // From here on the normalized key is used, so ids match those in knownPairs.
            key = RegisterKey(key);
            string id = Identity(key.FirstAccountId, key.FirstEntryId) + "/" + Identity(key.SecondAccountId, key.SecondEntryId);
            // A pair touching an automatically postponed entry joins that postponement rather than
            // being written.
            if (automaticallyPostponedEntries.Contains(Identity(key.FirstAccountId, key.FirstEntryId)) || automaticallyPostponedEntries.Contains(Identity(key.SecondAccountId, key.SecondEntryId)))
            {
                // It is postponed as a state issue if it shares an entry with a state-postponed
                // pair, otherwise as a read failure.
                bool stateOverlap = postponed.Any(p => statePostponed.Contains(p.Key) && SharesEntry(key, p.Value));
                if (!(stateOverlap ? PostponeStateConflict(new ReferencePairConflict { Key = key }, "RelatedPair", "RelatedPairDeferred") : PostponeReadFailure(key, "RelatedPair", "RelatedPairDeferred"))) throw new InvalidOperationException("A deferred reference overlaps an attempted write.");
                return;
            }
            // Two statements: a deferred mode sends the pair to postponed, and a pair already in
            // postponed is never put back into pending.
            if (ModeDeferred) postponed[id] = key; if (!postponed.ContainsKey(id)) pending[id] = key;
            deferred.Add(Identity(key.FirstAccountId, key.FirstEntryId));
            deferred.Add(Identity(key.SecondAccountId, key.SecondEntryId));
        }

        /// <summary>
        /// Rebuilds the key through ReferencePairRules.Key so the same pair from different sources
        /// gets one id, and indexes it under both entry ids once.
        /// </summary>
        private ReferencePairKey RegisterKey(ReferencePairKey key)
        {
            ReferencePairRules.ValidateKey(key);
            key = ReferencePairRules.Key(new ReferencePairEntryData { Id = key.FirstEntryId, AccountId = key.FirstAccountId, TransferEntryId = key.SecondEntryId, TransferAccountId = key.SecondAccountId });
            string id = Identity(key.FirstAccountId, key.FirstEntryId) + "/" + Identity(key.SecondAccountId, key.SecondEntryId);
            if (!knownPairs.ContainsKey(id))
            {
                knownPairs.Add(id, key);
                foreach (string entryId in new[] { Identity(key.FirstAccountId, key.FirstEntryId), Identity(key.SecondAccountId, key.SecondEntryId) })
                {
                    if (!referenceIndex.TryGetValue(entryId, out List<ReferencePairKey> keys)) { keys = new List<ReferencePairKey>(); referenceIndex.Add(entryId, keys); }
                    keys.Add(key);
                }
            }
            return key;
        }

        /// <summary>
        /// Returns true when every pending pair was written, found unchanged or postponed; the
        /// first failed choice, read or write stops with false and leaves the remaining pairs
        /// pending.
        /// </summary>
        public bool Flush()
        {
            if (!Prepared) return Fail("NotPrepared", null, null);
            // While the mode is deferred nothing is written; the pairs stay in postponed.
            if (ModeDeferred) return true;
            try
            {
                // During a full audit the whole inventory is queued once; listed stays true even
                // when the inventory could not be loaded.
                if (FullAudit && !listed && !ReferenceChecksUnavailable)
                {
                    if (LoadReferenceIndex()) foreach (ReferencePairKey key in knownPairs.Values.ToArray()) Queue(key);
                    listed = true;
                }
                var plans = new List<PairPlan>();
                // A copy of pending is iterated because ReadPairPlan can remove entries through
                // PostponePair.
                foreach (var item in pending.ToArray()) if (!automaticallyPostponed.Contains(item.Key)) { if (!ReadPairPlan(item.Value, out PairPlan plan)) return false; if (plan != null) { plan.PendingId = item.Key; plans.Add(plan); } }
                // A later read may postpone a group that includes a pair already planned in this
                // pass, so such plans are dropped here.
                plans.RemoveAll(p => automaticallyPostponed.Contains(p.PendingId));
                // Cancel marks plans for which no side could be picked automatically.
                var needDecision = plans.Where(p => !p.NoChange && p.Choice == ReferencePairChoice.Cancel).ToList();
                if (needDecision.Count > 0)
                {
                    IList<ReferencePairChoice> batch = null;
                    // ChoosePairs gets the whole batch at once; choosePair is asked one conflict
                    // at a time.
                    if (ChoosePairs != null) batch = ChoosePairs(needDecision.Select(p => p.Conflict).ToList().AsReadOnly());
                    else if (choosePair != null) batch = needDecision.Select(p => choosePair(p.Conflict)).ToList();
                    // No chooser, or a chooser returning null, fails with the first undecided
                    // conflict exposed in UnresolvedPair.
                    if (batch == null) { UnresolvedPair = needDecision[0].Conflict; ReviewCancelled = Interactive && ChoosePairs != null; return Fail("PairCancelled", "ChooseReferencePair", Interactive ? "PairCancelled" : "PairDecisionRequired"); }
                    if (batch.Count != needDecision.Count) return Fail("InvalidPairSelection", null, null);
                    // Skip is all or nothing: for example the answers [Skip, Local] fail as
                    // InvalidPairSelection.
                    bool postponeAll = batch.All(c => c == ReferencePairChoice.Skip);
                    if (!postponeAll && batch.Any(c => c == ReferencePairChoice.Skip)) return Fail("InvalidPairSelection", null, null);
                    if (postponeAll)
                    {
                        local.RequireAudit();
                        // Skipped plans are marked Skip so the write loop passes over them, while
                        // the loop still removes them from pending.
                        foreach (PairPlan plan in needDecision) { postponed[plan.PendingId] = plan.Conflict.Key; plan.Choice = ReferencePairChoice.Skip; }
                        Diagnostics?.referenceReviewDeferred(postponed.Count, false);
                    }
                    for (int i = 0; i < needDecision.Count; i++)
                    {
                        var item = needDecision[i];
                        if (!postponeAll)
                        {
                            UnresolvedPair = item.Conflict;
                            // Each answer must be Local or Remote and that side must be
                            // selectable; when neither side is selectable the code is NoValidPair.
                            if ((batch[i] != ReferencePairChoice.Local && batch[i] != ReferencePairChoice.Remote) || (batch[i] == ReferencePairChoice.Local && !item.Conflict.LocalSelectable) || (batch[i] == ReferencePairChoice.Remote && !item.Conflict.RemoteSelectable)) return Fail("PairCancelled", "ChooseReferencePair", !item.Conflict.LocalSelectable && !item.Conflict.RemoteSelectable ? "NoValidPair" : Interactive ? "PairCancelled" : "PairDecisionRequired");
                            item.Choice = batch[i]; item.ExplicitChoice = true;
                        }
                    }
                }
                // UnresolvedPair names the pair being written, so a failed write leaves it
                // exposed.
                foreach (PairPlan plan in plans)
                {
                    UnresolvedPair = plan.Conflict;
                    if (plan.Choice != ReferencePairChoice.Skip && !plan.NoChange && !ApplyPairPlan(plan)) return false;
                    pending.Remove(plan.PendingId);
                }
                // After any write, both sites' modes must be unchanged since Prepare or the
                // written pairs may not fit the mode.
                if (plans.Any(p => p.Choice != ReferencePairChoice.Skip))
                {
                    ReferenceModeResult current = remote.ReadMode();
                    if (current == null || current.Status != ReferencePairStatus.Succeeded) return Fail("ModeChanged", "GetReferenceModeV2", RemoteError(current?.Status));
                    if (!ReferencePairRules.SameMode(remoteMode, current.State) || !ReferencePairRules.SameMode(localMode, local.ReadMode())) return Fail("ModeChanged", null, null);
                }
                // The audit completes only when nothing was deferred and the inventory was
                // non-empty.
                if (FullAudit && !ReviewDeferred && !ReferenceChecksUnavailable && knownPairs.Count > 0) local.CompleteAudit(localMode.Transfer);
                // Without an inventory the deferred set keeps only the ends of postponed pairs,
                // since handled pending pairs no longer need skipping.
                if (InventoryUnavailable) { deferred.Clear(); foreach (ReferencePairKey key in postponed.Values) { deferred.Add(Identity(key.FirstAccountId, key.FirstEntryId)); deferred.Add(Identity(key.SecondAccountId, key.SecondEntryId)); } }
                UnresolvedPair = null; return true;
            }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { return FailedException("PairSync", ex); }
        }

        /// <summary>
        /// Sets plan to null when the pair was postponed; returns false only for failures that must
        /// stop the run.
        /// </summary>
        private bool ReadPairPlan(ReferencePairKey key, out PairPlan plan)
        {
            plan = null; ReferencePairRules.ValidateKey(key); ReferencePairState here;
            try { here = local.ReadPair(key); }
            catch (Exception ex) when (IsDeferrableReadException(ex)) { return PostponeReadFailure(key, "Local", "LocalReadFailed"); }
            if (here == null) return PostponeReadFailure(key, "Local", "InvalidResponse");
            // The local problem is worked out before the remote read so it can still be reported
            // when the remote read is skipped or fails.
            string localConflict = !ReferencePairRules.SameMode(localMode, here.Mode) ? "ModeChanged" : (here.FirstDeleted || here.SecondDeleted) ? "DeletedPair" : (here.First == null) != (here.Second == null) ? "MissingPartner" : null;
            // After three unavailable reads in a row the remote store is not called again.
            if (unavailableRemoteReads >= 3) return PostponeUnavailableRead(key, here, localConflict, "ReadCircuitOpen");
            ReferencePairResult otherResult;
            try { otherResult = remote.ReadPair(key); }
            catch (Exception ex) when (IsDeferrableReadException(ex)) { if (ex is TimeoutException || ex is CommunicationException) unavailableRemoteReads++; return PostponeUnavailableRead(key, here, localConflict, "RemoteReadFailed"); }
            // A null result counts as unavailable, a non-null failure resets the count; no
            // response, WriteFailed, or Succeeded without a state postpone the pair, other
            // statuses fail.
            if (otherResult == null || !otherResult.Succeeded || otherResult.State == null) { if (otherResult == null) unavailableRemoteReads++; else unavailableRemoteReads = 0; return otherResult == null || otherResult.Status == ReferencePairStatus.WriteFailed || otherResult.Status == ReferencePairStatus.Succeeded ? PostponeUnavailableRead(key, here, localConflict, RemoteError(otherResult?.Status, otherResult?.ErrorCode)) : Fail("ReadPair", "ReadReferencePairV2", RemoteError(otherResult?.Status, otherResult?.ErrorCode)); }
            unavailableRemoteReads = 0;
            ReferencePairState there = otherResult.State;
            // Set before the checks below so a failure exposes the pair being examined.
            UnresolvedPair = new ReferencePairConflict { Key = key, Local = here, Remote = there };
            if (!ReferencePairRules.SameMode(localMode, here.Mode) || !ReferencePairRules.SameMode(remoteMode, there.Mode)) return Fail("ModeChanged", null, null);
            bool localEnd = here.FirstDeleted || here.SecondDeleted, remoteEnd = there.FirstDeleted || there.SecondDeleted;
            if (localEnd || remoteEnd)
            {
                // Every end is missing and stamped "absent" at both sites, so nothing remains to
                // sync unless this instance already wrote to the pair.
                if (here.First == null && here.Second == null && there.First == null && there.Second == null && here.FirstStamp == "absent" && here.SecondStamp == "absent" && there.FirstStamp == "absent" && there.SecondStamp == "absent")
                {
                    if (WriteAttempted(key)) return Fail("PairChangedAfterWrite", null, null);
                    plan = new PairPlan { Conflict = UnresolvedPair, NoChange = true }; return true;  // already removed in both sites
                }
                return PostponeStateConflict(UnresolvedPair, AffectedSide(localEnd, remoteEnd), "DeletedPair");
            }
            bool localMissingPartner = (here.First == null) != (here.Second == null), remoteMissingPartner = (there.First == null) != (there.Second == null);
            if (localMissingPartner || remoteMissingPartner) return PostponeStateConflict(UnresolvedPair, AffectedSide(localMissingPartner, remoteMissingPartner), "MissingPartner");
            // Both sides have passed the partner checks, so this means neither site has the pair.
            if (here.First == null && there.First == null) return Fail("MissingPair", null, null);
            // Both states are judged by the local store against the local transfer flag.
            bool localValid = local.IsValid(key, here, localMode.Transfer), remoteValid = local.IsValid(key, there, localMode.Transfer);
            UnresolvedPair.LocalValid = localValid; UnresolvedPair.RemoteValid = remoteValid;
            // In copy mode an invalid side may still be offered as a converted copy.
            if (!localMode.Transfer)
            {
                if (!localValid) UnresolvedPair.LocalCopyProposal = CopyProposal(key, here);
                if (!remoteValid) UnresolvedPair.RemoteCopyProposal = CopyProposal(key, there);
            }
            plan = new PairPlan { Conflict = UnresolvedPair };
            if (localValid && remoteValid && SameEntries(here, there)) { plan.NoChange = true; return true; }
            ReferencePairChoice choice = ReferencePairChoice.Cancel;
            // A valid side wins automatically when the other site lacks the pair and both its ends
            // were created after lastSync; outside a full audit a strictly newer valid side wins.
            if (localValid && there.First == null && NewPair(here)) choice = ReferencePairChoice.Local;
            else if (remoteValid && here.First == null && NewPair(there)) choice = ReferencePairChoice.Remote;
            else if (localValid && remoteValid && !FullAudit)
            {
                if (Newer(here, there)) choice = ReferencePairChoice.Local;
                else if (Newer(there, here)) choice = ReferencePairChoice.Remote;
            }
            // One side missing while the other is not new cannot be settled automatically or by
            // choice, so the run fails.
            if ((here.First == null && !NewPair(there)) || (there.First == null && !NewPair(here))) return Fail("MissingOldPair", null, null);
            plan.Choice = choice;
            // The only valid side is suggested; with both valid, the side from modeSuggestion;
            // otherwise Cancel.
            plan.Conflict.SuggestedChoice = localValid && (!remoteValid || modeSuggestion == ReferencePairChoice.Local) ? ReferencePairChoice.Local : remoteValid && (!localValid || modeSuggestion == ReferencePairChoice.Remote) ? ReferencePairChoice.Remote : ReferencePairChoice.Cancel;
            return true;
        }

        /// <summary>
        /// Read errors of these types postpone the pair; any other exception reaches Flush's catch
        /// and fails the run.
        /// </summary>
        private static bool IsDeferrableReadException(Exception exception) => exception is FormatException || exception is InvalidOperationException || exception is System.Xml.XmlException || exception is TimeoutException || exception is CommunicationException;
        /// <summary>
        /// Used when the remote state is unavailable: a local mode change still fails, a known
        /// local problem is postponed as a local state issue, otherwise the pair is postponed as a
        /// remote read failure.
        /// </summary>
        private bool PostponeUnavailableRead(ReferencePairKey key, ReferencePairState here, string conflict, string readCode)
        {
            if (conflict == "ModeChanged") return Fail(conflict, null, null);
            if (conflict != null) return PostponeStateConflict(new ReferencePairConflict { Key = key, Local = here }, "Local", conflict);
            return PostponeReadFailure(key, "Remote", readCode);
        }
        /// <summary>
        /// Maps which sites are affected to "Both", "Local" or "Remote".
        /// </summary>
        private static string AffectedSide(bool local, bool remote) { return local && remote ? "Both" : (!local ? "Remote" : "Local"); }
        /// <summary>
        /// True when either entry of the pair belongs to a pair already sent to the remote store.
        /// </summary>
        private bool WriteAttempted(ReferencePairKey key)
        {
            return writeAttemptedEntries.Contains(Identity(key.FirstAccountId, key.FirstEntryId)) || writeAttemptedEntries.Contains(Identity(key.SecondAccountId, key.SecondEntryId));
        }
        /// <summary>
        /// True when the two pairs have at least one entry id in common.
        /// </summary>
        private static bool SharesEntry(ReferencePairKey a, ReferencePairKey b)
        {
            return new[] { Identity(a.FirstAccountId, a.FirstEntryId), Identity(a.SecondAccountId, a.SecondEntryId) }.Intersect(new[] { Identity(b.FirstAccountId, b.FirstEntryId), Identity(b.SecondAccountId, b.SecondEntryId) }).Any();
        }
        private bool PostponeStateConflict(ReferencePairConflict conflict, string side, string code) { return PostponePair(conflict.Key, side, code, new ReferencePairIssue { Pair = conflict, Side = side, Reason = code }); }
        private bool PostponeReadFailure(ReferencePairKey key, string side, string code) { return PostponePair(key, side, code, null); }
        /// <summary>
        /// Collects every pair reachable through shared entries, breadth first over referenceIndex,
        /// and postpones them all; fails if any of them touches an entry already written.
        /// </summary>
        private bool PostponePair(ReferencePairKey key, string side, string code, ReferencePairIssue issue)
        {
            var component = new Dictionary<string, ReferencePairKey>(StringComparer.OrdinalIgnoreCase);
            var queue = new Queue<ReferencePairKey>(); queue.Enqueue(key);
            while (queue.Count > 0)
            {
                var item = queue.Dequeue(); string id = Identity(item.FirstAccountId, item.FirstEntryId) + "/" + Identity(item.SecondAccountId, item.SecondEntryId);
                if (component.ContainsKey(id)) continue; component.Add(id, item);
                foreach (string entry in new[] { Identity(item.FirstAccountId, item.FirstEntryId), Identity(item.SecondAccountId, item.SecondEntryId) })
                {
                    // A read failure on a written group reports ReadAfterWrite, a state issue
                    // reports PairChangedAfterWrite.
                    if (writeAttemptedEntries.Contains(entry)) return Fail(issue == null ? "ReadAfterWrite" : "PairChangedAfterWrite", issue == null ? "ReadReferencePairV2" : "CheckReferencePairState", code);
                    if (referenceIndex.TryGetValue(entry, out List<ReferencePairKey> linked)) foreach (var child in linked) queue.Enqueue(child);
                }
            }
            // first becomes true when at least one pair is newly added to the read or state set.
            local.RequireAudit(); bool first = false;
            foreach (var item in component)
            {
                // Read failures and state issues are tracked in separate sets.
                first |= (issue == null ? readPostponed : statePostponed).Add(item.Key);
                automaticallyPostponed.Add(item.Key); postponed[item.Key] = item.Value; pending.Remove(item.Key);
                foreach (string entry in new[] { Identity(item.Value.FirstAccountId, item.Value.FirstEntryId), Identity(item.Value.SecondAccountId, item.Value.SecondEntryId) })
                { deferred.Add(entry); automaticallyPostponedEntries.Add(entry); }
            }
            if (issue != null)
            {
                string id = Identity(key.FirstAccountId, key.FirstEntryId) + "/" + Identity(key.SecondAccountId, key.SecondEntryId);
                // A state issue is recorded and warned about once per starting pair id; a read
                // warning is raised only when the group added a new pair.
                if (!stateIssues.ContainsKey(id)) { stateIssues.Add(id, issue); Diagnostics?.referencePairStateWarning(side, code, statePostponed.Count); }
            }
            else if (first) Diagnostics?.referencePairReadWarning(side, code, readPostponed.Count);
            return true;
        }
        /// <summary>
        /// Returns null unless the original is valid in transfer mode and the converted copy is
        /// valid in copy mode; transfer ends become expenditures with recomputed fingerprints.
        /// </summary>
        private ReferencePairState CopyProposal(ReferencePairKey key, ReferencePairState original)
        {
            if (!local.IsValid(key, original, true)) return null;
            var copy = new ReferencePairState { First = original.First.Copy(), Second = original.Second.Copy(), Mode = original.Mode };
            foreach (var end in new[] { copy.First, copy.Second }) if (end.Kind == EntryKind.Transfer) { end.Kind = EntryKind.Expenditure; end.Fingerprint = local.CalculateFingerprint(end); }
            return local.IsValid(key, copy, false) ? copy : null;
        }

        /// <summary>
        /// Writes the chosen state remotely with expected stamps, verifies it by reading back when
        /// needed, then writes the verified remote state locally.
        /// </summary>
        private bool ApplyPairPlan(PairPlan plan)
        {
            ReferencePairKey key = plan.Conflict.Key;
            // The chosen side's copy proposal wins over its raw state when one exists.
            ReferencePairState here = plan.Conflict.Local, there = plan.Conflict.Remote, winner = plan.Choice == ReferencePairChoice.Local ? plan.Conflict.LocalCopyProposal ?? here : plan.Conflict.RemoteCopyProposal ?? there;
            if (plan.ExplicitChoice)
            {
                // Explicit choices get a timestamp after every known update and lastSync: for
                // example baseline 12:00:00.400 and now 12:00:01.000 give 12:00:01.400, cut to
                // 12:00:01.
                DateTime baseline = new[] { here.First, here.Second, there.First, there.Second }.Where(e => e != null).Select(e => e.Updated).Concat(new[] { lastSync }).Max();
                DateTime operation = DateTime.UtcNow;
                DateTime modified = operation > baseline.AddSeconds(1) ? operation : baseline.AddSeconds(1);
                winner = new ReferencePairState { First = winner.First.Copy(), Second = winner.Second.Copy(), Mode = winner.Mode };
                winner.First.Updated = winner.Second.Updated = new DateTime(modified.Ticks - modified.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
            }
            // The local pair must still match the snapshot read earlier, in entries and mode, and
            // have no deleted end.
            ReferencePairState current = local.ReadPair(key);
            if (!SameEntries(current, here) || !ReferencePairRules.SameMode(current.Mode, here.Mode) || current.FirstDeleted || current.SecondDeleted) return Fail("LocalChanged", null, null);
            bool changed = !SameEntries(here, winner) || !SameEntries(there, winner);
            if (changed && changedAccount != null) { changedAccount(key.FirstAccountId); changedAccount(key.SecondAccountId); }
            // Expected stamps and mode come from the remote snapshot, and creation is allowed only
            // when the remote store had neither end.
            ReferencePairRequest request = Request(key, winner, there);
            // Entries are marked before the call, so a later postponement of their group fails
            // even if the write failed.
            writeAttemptedEntries.Add(Identity(key.FirstAccountId, key.FirstEntryId)); writeAttemptedEntries.Add(Identity(key.SecondAccountId, key.SecondEntryId));
            ReferencePairResult result = remote.WritePair(request);
            ReferencePairResult written = result;
            // A failed or missing write result is followed by a read, since the write may still
            // have taken effect.
            if (result == null || !result.Succeeded) result = remote.ReadPair(key);
            // The remote state must equal the winner, keep the remote mode and have no deleted
            // end; the code reflects the write status, or VerificationFailed when the write had
            // succeeded.
            if (result == null || !result.Succeeded || result.State == null || !SameEntries(result.State, winner) || !ReferencePairRules.SameMode(remoteMode, result.State.Mode) || result.State.FirstDeleted || result.State.SecondDeleted) return Fail("RemoteWrite", "SyncReferencedEntryPairV2", written == null || !written.Succeeded ? RemoteError(written?.Status, written?.ErrorCode) : "VerificationFailed");
            // The local write expects the local snapshot's stamps and must return exactly the
            // remote state.
            ReferencePairResult localResult = local.WritePair(Request(key, result.State, here));
            return (localResult != null && localResult.Succeeded && localResult.State != null && SameEntries(localResult.State, result.State)) || Fail("LocalWrite", null, null);
        }

        /// <summary>
        /// Both ends must exist and both must have been created after lastSync.
        /// </summary>
        private bool NewPair(ReferencePairState state) { return state.First != null && state.Second != null && state.First.CreationDate > lastSync && state.Second.CreationDate > lastSync; }
        /// <summary>
        /// a is newer when neither end is older and at least one is later: (10:05, 10:00) against
        /// (10:00, 10:01) is neither newer nor older.
        /// </summary>
        private static bool Newer(ReferencePairState a, ReferencePairState b) { return a.First.Updated >= b.First.Updated && a.Second.Updated >= b.Second.Updated && (a.First.Updated > b.First.Updated || a.Second.Updated > b.Second.Updated); }
        /// <summary>
        /// Compares the stamps of both ends; a null state never matches.
        /// </summary>
        private static bool SameEntries(ReferencePairState a, ReferencePairState b) { return a != null && b != null && ReferencePairRules.Stamp(a.First, true) == ReferencePairRules.Stamp(b.First, true) && ReferencePairRules.Stamp(a.Second, true) == ReferencePairRules.Stamp(b.Second, true); }
        private static ReferencePairRequest Request(ReferencePairKey key, ReferencePairState desired, ReferencePairState before) { return new ReferencePairRequest { Key = key, First = desired.First.Copy(), Second = desired.Second.Copy(), ExpectedMode = before.Mode, ExpectedFirstStamp = before.FirstStamp, ExpectedSecondStamp = before.SecondStamp, AllowCreate = before.First == null && before.Second == null }; }
        /// <summary>
        /// Parsing and reformatting gives one lowercase, hyphenated form for each GUID whatever the
        /// input format; non-GUID ids throw FormatException.
        /// </summary>
        private static string Identity(string accountId, string entryId) { return Guid.Parse(accountId).ToString() + "/" + Guid.Parse(entryId).ToString(); }
        /// <summary>
        /// WriteFailed passes through the reasons InvalidPropertyKind and MissingDefaultProperty;
        /// other statuses map to fixed codes, with InvalidResponse for any status not listed.
        /// </summary>
        private static string RemoteError(ReferencePairStatus? status, string reason = null) { return status == ReferencePairStatus.WriteFailed && (reason == "InvalidPropertyKind" || reason == "MissingDefaultProperty") ? reason : status == null ? "NoResponse" : status == ReferencePairStatus.Conflict ? "Conflict" : status == ReferencePairStatus.NotAuthorized ? "NotAuthorized" : status == ReferencePairStatus.InvalidPair ? "InvalidPair" : status == ReferencePairStatus.WriteFailed ? "RemoteOperationFailed" : "InvalidResponse"; }
        /// <summary>
        /// Always returns false, so callers can return it directly; the operation name defaults to
        /// the prepare or pair stage.
        /// </summary>
        private bool Fail(string reason, string operation = null, string code = null) { Failure = reason; Diagnostics?.fail("ReferencePairs", operation ?? (Prepared ? "SyncReferencePair" : "PrepareReferenceMode"), code ?? reason); return false; }
        /// <summary>
        /// Only the exception type name is traced.
        /// </summary>
        private bool FailedException(string stage, Exception ex) { System.Diagnostics.Trace.TraceError("Reference pair {0} failed: {1}", stage, ex.GetType().Name); return Fail(stage, null, null); }

        /// <summary>
        /// One pending pair's outcome from ReadPairPlan, carried through choice and write in Flush.
        /// </summary>
        private sealed class PairPlan
        {
            public string PendingId;
            public ReferencePairConflict Conflict;
            public ReferencePairChoice Choice;
            public bool ExplicitChoice;
            public bool NoChange;
        }
    }
}
