/*
 * Sync header for a balance, holding only the common SyncEntity fields.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class BalanceEntity : SyncEntity
    {
    }
}
