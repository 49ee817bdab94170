using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Answer of most service operations. resultobject carries a DateTime (LastUpdate) or, on the client, a List of SyncEntity.
    /// </summary>
    [DataContract]
    public class Result
    {
        [DataMember] public bool success;
        [DataMember] public string msg;
        [DataMember] public object resultobject;
    }
}
