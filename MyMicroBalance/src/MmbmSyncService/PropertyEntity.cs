/*
 * Sync header for a column property that adds its kind.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class PropertyEntity : SyncEntity
    {
        [DataMember] public PropertyKind propertyKind;
    }
}
