/*
 * Flat, text-typed summary of one entry, shared by the occurrence and detail records of the
 * diagnostics answers: its account, type, kind, name, category, transfer link and amount.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// EntryType is SingleEntry or RegularEntry, Kind is Income or Expenditure.
    /// </summary>
    [DataContract]
    public class SyncEntryData
    {
        [DataMember] public string AccountId;
        [DataMember] public string EntryId;
        [DataMember] public string EntryType;
        [DataMember] public string Kind;
        [DataMember] public string Name;
        [DataMember] public string CategoryId;
        [DataMember] public string TransferAccountId;
        [DataMember] public string TransferEntryId;
        [DataMember] public double Amount;
    }
}
