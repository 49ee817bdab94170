using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// FromDate/ToDate are yyyy-MM-dd: the first day of the first month and the last day of the last month.
    /// </summary>
    [DataContract]
    public class MonthlyBalanceDiagnosticsResult : SyncDiagnosticResult
    {
        [DataMember] public string FromDate;
        [DataMember] public string ToDate;
        [DataMember] public SyncMonthlyBalanceData[] Items;
    }
}
