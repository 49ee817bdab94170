/*
 * Adapters for reference-pair synchronization. The local store works on the model's XML file
 * source and its parameter settings, and the remote store passes each call to the sync web service
 * wrapper along with the stored username and password. The local store changes the transfer mode
 * only after checking the current mode against the caller's expected one. It validates a pair by
 * turning both stored sides into model entries and giving them to ReferencePairRules. The remote
 * store loads the desktop account ids on the first ownership query and keeps them for later
 * queries.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs {
    public sealed class ReferencePairXmlStoreV2:IReferencePairLocalStoreV2 {
        readonly MyMicroBalance.Datamodel.Datamodel model;
        readonly MyMicroBalance.Function.IO.Datasource.XmlFilesource source;
        public ReferencePairXmlStoreV2(MyMicroBalance.Datamodel.Datamodel model) {
            this.model=model;
            // Construction fails unless the model's source is an XML file source, so later members
            // can use source without null checks.
            source=model.CommonDatasource as MyMicroBalance.Function.IO.Datasource.XmlFilesource;
            if(source==null)
                throw new InvalidOperationException("The desktop pair sync requires an XML file.");
        }
        public ReferenceModeState ReadMode() {
            return new ReferenceModeState {
                Transfer=model.Parameter.TransferReferencedEntries,
                Updated=model.Parameter.getParameterSettingByName("transferReferencedEntries").Updated
            };
        }
        public bool SetMode(ReferenceModeState expected,ReferenceModeState desired) {
            // Because && short-circuits, nothing is written when SameMode says the current mode no
            // longer matches expected; the method then returns false, and otherwise it returns
            // whatever setParameter reports.
            return ReferencePairRules.SameMode(expected,ReadMode())
                   &&model.Parameter.setParameter("transferReferencedEntries",desired.Transfer,desired.Updated);
        }
        public ReferencePairEntryData ReadEntry(string accountId,string entryId) {
            return source.ReadReferenceEntryV2(accountId,entryId);
        }
        public ReferencePairState ReadPair(ReferencePairKey key) { return source.ReadReferencePairV2(key); }
        public ReferencePairResult WritePair(ReferencePairRequest request) {
            return source.ApplyReferencePairV2(request);
        }
        public IEnumerable<ReferencePairKey> ListPairs() { return source.ListReferencePairsV2(); }
        public bool AuditRequired(bool transfer) { return source.ReferencePairAuditRequiredV2(transfer); }
        public void RequireAudit() { source.RequireReferencePairAuditV2(); }
        public void CompleteAudit(bool transfer) { source.CompleteReferencePairAuditV2(transfer); }
        public string CalculateFingerprint(ReferencePairEntryData entry) {
            // The fingerprint is taken from the model entry built from the data, so it depends on
            // the current model as well as on the entry.
            return entry.ToEntry(model).Fingerprint;
        }
        public bool IsValid(ReferencePairKey key,ReferencePairState state,bool transfer) {
            try {
                // A pair that lacks either side counts as invalid and is not treated as an error.
                if(state.First==null||state.Second==null) return false;
                // ValidatePair reports a broken pair with ArgumentException, which becomes false
                // below, while other exception types propagate; the id of the default amount
                // property is passed along with both entries.
                ReferencePairRules.ValidatePair(key,state.First.ToEntry(model),state.Second.ToEntry(model),transfer,
                    model.PropertyConfiguration.getDefaultProperty(
                        MyMicroBalance.Datamodel.DefaultPropertyKind.Amount).Id);
                return true;
            }
            catch(ArgumentException) { return false; }
        }
    }
    public sealed class ReferencePairRemoteStoreV2:IReferencePairRemoteStoreV2 {
        readonly SyncWebserviceWrapper wrapper;
        readonly string username,password;
        /// <summary>
        /// Stays null until the first IsOwnAccount call and, once filled, is never refreshed for
        /// this instance.
        /// </summary>
        HashSet<string> ownAccountIds;
        public ReferencePairRemoteStoreV2(SyncWebserviceWrapper wrapper,string username,string password) {
            this.wrapper=wrapper; this.username=username; this.password=password;
        }
        public ReferenceModeResult ReadMode() {
            return wrapper.getReferenceModeV2(username,password);
        }
        public ReferenceModeResult ResolveMode(ReferenceModeRequest request) {
            return wrapper.resolveReferenceModeV2(username,password,request);
        }
        public ReferenceEntryResult ReadEntry(string accountId,string entryId) {
            return wrapper.readReferenceEntryV2(username,password,accountId,entryId);
        }
        public ReferencePairResult ReadPair(ReferencePairKey key) {
            return wrapper.readReferencePairV2(username,password,key);
        }
        public ReferencePairResult WritePair(ReferencePairRequest request) {
            return wrapper.syncReferencedEntryPairV2(username,password,request);
        }
        public ReferencePairPage ListPairs(string cursor) {
            return wrapper.listReferencePairsV2(username,password,cursor);
        }
        public bool IsOwnAccount(string accountId) {
            if(ownAccountIds==null) {
                MyMicroBalance.MmbmSyncService.Result result=wrapper.getAccountEntities(username,password);
                List<SyncEntity> accounts=result==null?null:result.resultobject as List<SyncEntity>;
                // A failed or non-list result throws before the cache is assigned, so the next
                // call tries the load again.
                if(result==null||!result.success||accounts==null)
                    throw new InvalidOperationException("Desktop account inventory unavailable.");
                var ids=new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach(SyncEntity account in accounts) {
                    Guid parsed;
                    // One non-account entity, unparsable id or empty Guid fails the whole
                    // inventory; it is not skipped.
                    if(!(account is AccountEntity)||
                       !Guid.TryParse(account.Id,out parsed)||parsed==Guid.Empty)
                        throw new InvalidOperationException("Invalid desktop account inventory.");
                    // Ids are stored in Guid.ToString's hyphenated lowercase form, so the braced
                    // uppercase form of an id and its bare form end up as the same key.
                    ids.Add(parsed.ToString());
                }
                ownAccountIds=ids;
            }
            // The query is brought into the same normalized Guid form before matching, so
            // braced or unhyphenated ids are found as well.
            Guid queried;
            // An accountId that is not a Guid gives false and does not throw.
            return Guid.TryParse(accountId,out queried)&&ownAccountIds.Contains(queried.ToString());
        }
    }
}
