/*
 * Local reference pair store. It reads the mode and changes it compare-and-set style, since
 * SetMode takes the expected and desired states and returns a bool. It also reads entries, reads
 * and writes pairs, lists pairs, tracks audit flags taking a transfer switch, checks validity and
 * computes entry fingerprints.
 */
using System.Collections.Generic;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    public interface IReferencePairLocalStoreV2
    {
        ReferenceModeState ReadMode();
        bool SetMode(ReferenceModeState expected, ReferenceModeState desired);
        ReferencePairEntryData ReadEntry(string accountId, string entryId);
        ReferencePairState ReadPair(ReferencePairKey key);
        ReferencePairResult WritePair(ReferencePairRequest request);

        IEnumerable<ReferencePairKey> ListPairs();
        bool AuditRequired(bool transfer);
        void RequireAudit();
        void CompleteAudit(bool transfer);
        bool IsValid(ReferencePairKey key, ReferencePairState state, bool transfer);
        string CalculateFingerprint(ReferencePairEntryData entry);
    }
}
