/*
 * Base for single and regular entries in transfer form. The protected constructor copies the
 * fields every entry shares from a Datamodel.Entry, and copyValues gives each side its own value
 * list, which the subclasses also use when they build model entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Transfer form of an entry. Values keep their CLR types and times keep their ticks, so an
    /// entry pulled back compares equal (same fingerprint and reference-pair stamp) to the one
    /// pushed.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SingleEntry))]
    [KnownType(typeof(RegularEntry))]
    public abstract class Entry
    {
        [DataMember] public string Id;
        [DataMember] public string AccountId;
        [DataMember] public string TransferAccountId;
        [DataMember] public string TransferEntryId;
        [DataMember] public string Fingerprint;
        [DataMember] public string Longitude;
        [DataMember] public string Latitude;
        [DataMember] public Datamodel.EntryKind Kind;
        [DataMember] public DateTime CreationDate;
        [DataMember] public DateTime Updated;
        [DataMember] public List<Datamodel.Value> ValueList;

        protected Entry()
        {
        }

        protected Entry(Datamodel.Entry entry)
        {
            Id = entry.Id;
            AccountId = entry.AccountId;
            TransferAccountId = entry.TransferAccountId;
            TransferEntryId = entry.TransferEntryId;
            Fingerprint = entry.Fingerprint;
            Longitude = entry.Longitude;
            Latitude = entry.Latitude;
            Kind = entry.Kind;
            CreationDate = entry.CreationDate;
            Updated = entry.Updated;
            // Copied through copyValues so that this transfer object and the model entry never
            // share a list or Value objects.
            ValueList = copyValues(entry.ValueList);
        }

        /// <summary>
        /// Builds a new list with a new Datamodel.Value for each element, keeping ValueObject and
        /// PropertyId and the original order; a list of two values gives two new Value objects. A
        /// null list becomes an empty list, so callers can iterate without checking for null.
        /// </summary>
        protected static List<Datamodel.Value> copyValues(List<Datamodel.Value> values)
        {
            return values == null ? new List<Datamodel.Value>() : values.Select(v => new Datamodel.Value(v.ValueObject, v.PropertyId)).ToList();
        }
    }
}
