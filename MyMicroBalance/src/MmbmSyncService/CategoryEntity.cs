/*
 * Sync header for a category that adds the account it belongs to.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class CategoryEntity : SyncEntity
    {
        [DataMember] public string InAccountId;
    }
}
