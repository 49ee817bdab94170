/*
 * Repairs local entries that share one ID across two accounts before a sync, giving one of them a
 * fresh ID. Prepare gathers the IDs in the bundles' local-only lists and reads the local duplicate
 * snapshots. It checks each one against the remote entity lists and entries to decide which
 * account keeps the ID. It then builds a changes list, commits it through the XML source and
 * rewrites the bundles. Verify, run after Prepare, re-reads the remote side for every owner and
 * replacement in that list. DuplicateEntryRepairRemote reads that remote evidence through the web
 * service wrapper with stored credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.Synchronize.ReferencePairs;
using MyMicroBalance.MmbmSyncService;

namespace MyMicroBalance.Function.Synchronize
{
    public sealed class DuplicateEntryRepair
    {
        /// <summary>
        /// The changes list is cleared at the start of each Prepare and then read by Changes and
        /// Verify, so it reflects only the latest Prepare call.
        /// </summary>
        private readonly XmlFilesource source; private readonly IDuplicateEntryRepairRemote remote; private readonly List<DuplicateEntryRepairChange> changes = new List<DuplicateEntryRepairChange>();
        public DuplicateEntryRepair(XmlFilesource source, IDuplicateEntryRepairRemote remote) { this.source = source; this.remote = remote; }
        public IList<DuplicateEntryRepairChange> Changes { get { return changes.AsReadOnly(); } }
        /// <summary>
        /// Returns true when there is nothing to repair or the repair was committed. Any failed
        /// check or exception gives false, and the repair is all-or-nothing.
        /// </summary>
        public bool Prepare(IList<EntryDiffBundle> bundles, Func<ReferencePairEntryData,EntryEntity> entity)
        {
            // IDs are compared case-insensitively. With no local-only entries it returns true
            // before touching the source, but a null source with IDs present returns false.
            changes.Clear(); var ids = new HashSet<string>(bundles.SelectMany(b=>b.LocalOnly).Select(e=>e.Id), StringComparer.OrdinalIgnoreCase); if(ids.Count==0)return true; if(source==null)return false;
            // Only snapshots holding more than one entry count as duplicates, and having none is a
            // success.
            try{ var snapshots=source.ReadDuplicateEntryRepairSnapshots(ids).Where(s=>s.Entries.Count>1).ToList(); if(snapshots.Count==0)return true;
                // Every duplicate must be exactly two entries in two different accounts and not
                // flagged Unsafe, otherwise nothing is repaired.
                if(snapshots.Any(s=>s.Unsafe||s.Entries.Count!=2||s.Entries.Select(e=>e.AccountId).Distinct(StringComparer.OrdinalIgnoreCase).Count()!=2))return false;
                var snapshotIds=new HashSet<string>(snapshots.Select(s=>s.Id),StringComparer.OrdinalIgnoreCase); var accounts=new HashSet<string>(snapshots.SelectMany(s=>s.Entries).Select(e=>e.AccountId),StringComparer.OrdinalIgnoreCase);
                // ReadEntities throws when the evidence is unavailable, and the catch below turns
                // that into false.
                if(remote.HasDeletionOrReference(snapshotIds,accounts))return false; var evidence=accounts.ToDictionary(a=>a,remote.ReadEntities,StringComparer.OrdinalIgnoreCase);
                // Exactly one remote entry across all involved accounts may carry the ID, and its
                // InAccountId picks the owner. For example, if X is local in accounts A and B but
                // remote only under A, A keeps X and B's entry is renamed.
                foreach(var snapshot in snapshots){ var matches=evidence.SelectMany(p=>p.Value.Where(e=>Same(e.Id,snapshot.Id))).ToList(); if(matches.Count!=1)return false; var proof=matches[0]; var owner=snapshot.Entries.SingleOrDefault(e=>Same(e.AccountId,proof.InAccountId)); if(owner==null)return false;
                    // The owner's local content must match the remote copy. The other entry must
                    // be local-only in its own account's bundle and remote-only in no bundle.
                    var remoteOwner=remote.ReadEntry(owner.AccountId,owner.Id); if(!SameContent(owner,remoteOwner))return false; var other=snapshot.Entries.Single(e=>!Same(e.AccountId,owner.AccountId)); if(!bundles.Any(b=>Same(b.AccountId,other.AccountId)&&b.LocalOnly.Any(e=>Same(e.Id,other.Id))))return false; if(bundles.Any(b=>b.RemoteOnly.Any(e=>Same(e.Id,other.Id))))return false;
                    // Updated is cut to whole seconds because a second is 10,000,000 ticks, so
                    // 12:00:05.734 becomes 12:00:05.000.
                    var replacement=other.Copy(); replacement.Id=Guid.NewGuid().ToString(); var now=DateTime.UtcNow; replacement.Updated=new DateTime(now.Ticks-now.Ticks%10000000L,DateTimeKind.Utc);
                    changes.Add(new DuplicateEntryRepairChange{Expected=snapshot,Owner=owner,Replacement=replacement});}
                if(!HasPositiveEntries(changes.Select(c=>c.Owner)))return false; if(!source.CommitDuplicateEntryRepair(changes))return false;
                // The old ID is dropped from every bundle's local-only list, and the replacement
                // is added only to its own account's bundle.
                foreach(var change in changes)foreach(var b in bundles){b.LocalOnly.RemoveAll(e=>Same(e.Id,change.Expected.Id));if(Same(b.AccountId,change.Replacement.AccountId))b.LocalOnly.Add(entity(change.Replacement));}
                return true;
            }catch(ThreadAbortException){throw;}catch(Exception e){Trace.TraceError("Duplicate-ID repair preparation failed: {0}",e.GetType().Name);return false;}
        }
        /// <summary>
        /// Checks both the owner and the replacement of each change, and returns true when there
        /// are no changes.
        /// </summary>
        public bool Verify(){try{return HasPositiveEntries(changes.SelectMany(c=>new[]{c.Owner,c.Replacement}));}catch(ThreadAbortException){throw;}catch(Exception e){Trace.TraceError("Duplicate-ID repair verification failed: {0}",e.GetType().Name);return false;}}
        private bool HasPositiveEntries(IEnumerable<ReferencePairEntryData> expectedEntries)
        {
            // Grouping by account means the entity list is fetched once per account.
            foreach(var g in expectedEntries.GroupBy(e=>e.AccountId,StringComparer.OrdinalIgnoreCase)){ var entries=remote.ReadEntities(g.Key);
                // Each entry must appear exactly once in its account's remote list and have
                // matching fetched content.
                foreach(var e in g){if(entries.Count(x=>Same(x.Id,e.Id)&&Same(x.InAccountId,e.AccountId))!=1||!SameContent(e,remote.ReadEntry(e.AccountId,e.Id)))return false;}}
            return true;
        }
        internal static bool Same(string a,string b)=>ReferencePairRules.SameId(a,b);
        public static bool SameContent(ReferencePairEntryData a,ReferencePairEntryData b)
        {
            // Null, Regular or referenced entries never count as equal.
            if(a==null||b==null||a.Regular||b.Regular||ReferencePairRules.HasReference(a)||ReferencePairRules.HasReference(b))return false;
            // Works on copies so the caller's objects are not changed. It blanks the timestamps,
            // fingerprints and transfer IDs so that only the remaining fields decide the stamp
            // comparison.
            a=a.Copy();b=b.Copy();a.Updated=b.Updated=DateTime.MinValue;a.Fingerprint=b.Fingerprint=string.Empty;a.TransferAccountId=b.TransferAccountId=Guid.Empty.ToString();a.TransferEntryId=b.TransferEntryId=Guid.Empty.ToString();
            return ReferencePairRules.Stamp(a,true)==ReferencePairRules.Stamp(b,true);
        }
    }
    internal sealed class DuplicateEntryRepairRemote : IDuplicateEntryRepairRemote
    {
        private readonly SyncWebserviceWrapper wrapper;private readonly string username;private readonly string password;
        public DuplicateEntryRepairRemote(SyncWebserviceWrapper wrapper,string username,string password){this.wrapper=wrapper;this.username=username;this.password=password;}
        /// <summary>
        /// Throws if the call failed, the result is not a List&lt;SyncEntity&gt;, or any item is
        /// not an EntryEntity of this account.
        /// </summary>
        public IList<EntryEntity> ReadEntities(string accountId){var r=wrapper.getEntryEntities(username,password,accountId,ConstantSettings.NonSyncStandardDateTime);var v=r.resultobject as List<SyncEntity>;if(!r.success||v==null||v.Any(e=>!(e is EntryEntity)||!DuplicateEntryRepair.Same(((EntryEntity)e).InAccountId,accountId)))throw new InvalidOperationException("Account entry evidence unavailable.");return v.Cast<EntryEntity>().ToList();}
        /// <summary>
        /// Throws when the pulled entry is null or its ID or account differs from the one
        /// requested.
        /// </summary>
        public ReferencePairEntryData ReadEntry(string accountId,string entryId){var e=wrapper.pullEntry(username,password,entryId,accountId);if(e==null||!DuplicateEntryRepair.Same(e.Id,entryId)||!DuplicateEntryRepair.Same(e.AccountId,accountId))throw new InvalidOperationException("Positive entry evidence unavailable.");return ReferencePairEntryData.FromEntry(e);}        public bool HasDeletionOrReference(ISet<string> ids,ISet<string> accounts)=>wrapper.HasDuplicateRepairDeletionOrReference(username,password,ids,accounts);
    }
}
