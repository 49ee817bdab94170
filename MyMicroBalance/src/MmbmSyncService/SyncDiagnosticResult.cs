using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Common part of the three diagnostics answers. ErrorCode names the failure (e.g. AuthenticationFailed, ReadFailed) when Success is false.
    /// </summary>
    [DataContract]
    public class SyncDiagnosticResult
    {
        [DataMember] public bool Success;
        [DataMember] public string ErrorCode;
        [DataMember] public string AccountId;
        [DataMember] public DateTime ReadAtUtc;
    }
}
