/*
 * Single dated entry in transfer form: it adds one booking date to the shared Entry fields and
 * builds a Datamodel.SingleEntry from them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class SingleEntry : Entry
    {
        [DataMember] public DateTime Date;

        public SingleEntry()
        {
        }

        public SingleEntry(Datamodel.SingleEntry entry, Dictionary<string, Datamodel.Property> properties) : base(entry)
        {
            Date = entry.Date;
        }

        public Datamodel.SingleEntry generateDatamodelSingleEntry(Datamodel.Datamodel datamodel, Dictionary<string, Datamodel.Property> properties)
        {
            // copyValues gives the new model entry its own Value objects, separate from this
            // transfer object's list.
            return new Datamodel.SingleEntry(AccountId, copyValues(ValueList), Kind, Id, CreationDate, Updated, Date, TransferAccountId, TransferEntryId, Longitude, Latitude, datamodel);
        }
    }
}
