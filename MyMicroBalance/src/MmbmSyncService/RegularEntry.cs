using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// A recurring entry with its date range: an interval series (StartDate, EndDate, Interval) or
    /// a list of individual dates (DateList).
    /// </summary>
    [DataContract]
    public class RegularEntry : Entry
    {
        [DataMember] public DateTime StartDate;
        [DataMember] public DateTime EndDate;
        [DataMember] public Interval Interval;
        [DataMember] public DateRangeKind DateRangeKind;
        [DataMember] public List<DateTime> DateList;

        public RegularEntry()
        {
        }

        public RegularEntry(Datamodel.RegularEntry entry, Dictionary<string, Datamodel.Property> properties) : base(entry)
        {
            StartDate = entry.DateRange.StartDate;
            EndDate = entry.DateRange.EndDate;
            Interval = (Interval)entry.DateRange.Interval;
            DateRangeKind = (DateRangeKind)entry.DateRange.Kind;
            DateList = entry.DateRange.DateList == null ? new List<DateTime>() : new List<DateTime>(entry.DateRange.DateList);
        }

        public Datamodel.RegularEntry generateDatamodelRegularEntry(Datamodel.Datamodel datamodel, Dictionary<string, Datamodel.Property> properties)
        {
            Datamodel.DateRange dateRange = new Datamodel.DateRange(StartDate, EndDate, (Datamodel.Interval)Interval, DateList == null ? new List<DateTime>() : new List<DateTime>(DateList), (Datamodel.DateRangeKind)DateRangeKind);
            // Set again after construction, as ReferencePairEntryData.ToEntry does, so the kind
            // holds whatever the constructor derives from the other arguments.
            dateRange.Kind = (Datamodel.DateRangeKind)DateRangeKind;
            return new Datamodel.RegularEntry(AccountId, copyValues(ValueList), Kind, Id, CreationDate, Updated, dateRange, TransferAccountId, TransferEntryId, Longitude, Latitude, datamodel);
        }
    }
}
