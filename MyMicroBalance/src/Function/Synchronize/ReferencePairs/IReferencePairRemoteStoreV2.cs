/*
 * Remote counterpart: mode read and resolve, entry and pair reads, pair writes, and a pair listing
 * paged after a given entry id.
 */
namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    public interface IReferencePairRemoteStoreV2
    {
        ReferenceModeResult ReadMode();
        ReferenceModeResult ResolveMode(ReferenceModeRequest request);
        ReferenceEntryResult ReadEntry(string accountId, string entryId);
        ReferencePairResult ReadPair(ReferencePairKey key);
        ReferencePairResult WritePair(ReferencePairRequest request);

        ReferencePairPage ListPairs(string afterEntryId);
    }
}
