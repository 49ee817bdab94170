/*
 * Pairs an entry id with the error code reported for that entry.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class SyncDiagnosticItemError
    {
        [DataMember] public string EntryId;
        [DataMember] public string ErrorCode;
    }
}
