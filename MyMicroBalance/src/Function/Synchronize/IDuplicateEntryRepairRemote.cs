/*
 * Remote side contract: list an account's entities, read one entry, and test given entry and
 * account id sets for deletions or references.
 */
using System.Collections.Generic;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.Function.Synchronize
{
    public interface IDuplicateEntryRepairRemote
    {
        IList<EntryEntity> ReadEntities(string accountId);
        ReferencePairEntryData ReadEntry(string accountId, string entryId);
        bool HasDeletionOrReference(ISet<string> entryIds, ISet<string> accountIds);
    }
}
