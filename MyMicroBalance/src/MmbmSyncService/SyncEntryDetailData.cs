/*
 * Adds an entry's date, date-range kind, interval, start and end, individual dates and values, all
 * as text, to the entry summary.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class SyncEntryDetailData : SyncEntryData
    {
        [DataMember] public string Date;
        [DataMember] public string DateRangeKind;
        [DataMember] public string Interval;
        [DataMember] public string StartDate;
        [DataMember] public string EndDate;
        [DataMember] public string[] IndividualDates;
        [DataMember] public SyncEntryValueData[] Values;
    }
}
