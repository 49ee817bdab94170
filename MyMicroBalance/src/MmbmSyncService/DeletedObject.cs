/*
 * Records a deleted model object (its id, its account, its deletion time and its object type) so
 * that the deletion can be reported to the sync service; the only constructor sets all four
 * fields.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class DeletedObject
    {
        [DataMember] public string Id;
        [DataMember] public string InAccountId;
        [DataMember] public DateTime DeletedAt;
        [DataMember] public DatamodelObjectType DatamodelObjectType;

        public DeletedObject(string id, string inAccountId, DateTime deletedAt, DatamodelObjectType datamodelObjectType)
        {
            Id = id;
            InAccountId = inAccountId;
            DeletedAt = deletedAt;
            DatamodelObjectType = datamodelObjectType;
        }
    }
}
