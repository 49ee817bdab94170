/*
 * One value of an entry as text, with its property id and type name.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class SyncEntryValueData
    {
        [DataMember] public string PropertyId;
        [DataMember] public string ValueType;
        [DataMember] public string Value;
    }
}
