using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// One page of entry occurrences; NextCursor asks for the next page while HasMore is true.
    /// </summary>
    [DataContract]
    public class EntryDiagnosticsResult : SyncDiagnosticResult
    {
        [DataMember] public string FromDate;
        [DataMember] public string ToDate;
        [DataMember] public SyncEntryOccurrenceData[] Items;
        [DataMember] public bool HasMore;
        [DataMember] public string NextCursor;
    }
}
