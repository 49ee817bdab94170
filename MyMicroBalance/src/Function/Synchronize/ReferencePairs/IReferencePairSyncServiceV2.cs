/*
 * WCF service contract under its own namespace, exposing six operations that each take email and
 * password first. They read a reference entry, list pairs after an entry id, get and resolve the
 * reference mode, read a pair, and sync a pair. Renaming the namespace or any operation changes
 * the contract that clients must match.
 */
using System.ServiceModel;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    [ServiceContract(Namespace = "urn:mymicrobalance:sync:reference-pairs:v2")]
    public interface IReferencePairSyncServiceV2
    {
        [OperationContract]
        ReferenceEntryResult ReadReferenceEntryV2(string email, string password, string accountId, string entryId);

        [OperationContract]
        ReferencePairPage ListReferencePairsV2(string email, string password, string afterEntryId);

        [OperationContract]
        ReferenceModeResult GetReferenceModeV2(string email, string password);

        [OperationContract]
        ReferenceModeResult ResolveReferenceModeV2(string email, string password, ReferenceModeRequest request);

        [OperationContract]
        ReferencePairResult ReadReferencePairV2(string email, string password, ReferencePairKey key);

        [OperationContract]
        ReferencePairResult SyncReferencedEntryPairV2(string email, string password, ReferencePairRequest request);
    }
}
