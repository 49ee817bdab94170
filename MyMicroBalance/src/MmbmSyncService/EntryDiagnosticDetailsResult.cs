using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Each requested id appears in exactly one of the four arrays.
    /// </summary>
    [DataContract]
    public class EntryDiagnosticDetailsResult : SyncDiagnosticResult
    {
        [DataMember] public SyncEntryDetailData[] Items;
        [DataMember] public SyncDiagnosticItemError[] ItemErrors;
        [DataMember] public string[] RemainingEntryIds;
        [DataMember] public string[] UnavailableEntryIds;
    }
}
