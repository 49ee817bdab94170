/*
 * Sync header for an entry that adds the account it belongs to.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class EntryEntity : SyncEntity
    {
        [DataMember] public string InAccountId;
    }
}
