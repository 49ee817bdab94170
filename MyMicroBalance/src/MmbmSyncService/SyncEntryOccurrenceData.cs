using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// One date on which an entry books; OccurrenceIndex counts repeats of the same entry on the same date.
    /// </summary>
    [DataContract]
    public class SyncEntryOccurrenceData : SyncEntryData
    {
        [DataMember] public string OccurrenceDate;
        [DataMember] public int OccurrenceIndex;
    }
}
