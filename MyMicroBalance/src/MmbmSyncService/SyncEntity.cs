using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Header of one synchronisable object as the server lists it: Date is its last update, Fingerprint its content hash.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PropertyEntity))]
    [KnownType(typeof(AccountEntity))]
    [KnownType(typeof(CategoryEntity))]
    [KnownType(typeof(EntryEntity))]
    [KnownType(typeof(BalanceEntity))]
    [KnownType(typeof(SettingsEntity))]
    public class SyncEntity
    {
        [DataMember] public string Id;
        [DataMember] public DateTime Date;
        [DataMember] public string Fingerprint;
        [DataMember] public string Name;
        [DataMember] public SyncOriginType SyncOriginType;
    }
}
