/*
 * Two serialized origins; Local is an alias holding Datamodel's value.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.Function.Synchronize
{
    [DataContract]
    public enum SyncOriginType
    {
        [EnumMember]
        Datamodel,
        [EnumMember]
        Remote,
        Local = Datamodel,
    }
}
