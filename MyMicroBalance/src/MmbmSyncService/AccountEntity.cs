/*
 * Sync header for an account that adds the account user's name.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class AccountEntity : SyncEntity
    {
        [DataMember] public string AccountUserName;
    }
}
