/*
 * One month's figures: income and expenditure totals, opening and closing balances, and the number
 * of income entries and the number of expenditure entries.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class SyncMonthlyBalanceData
    {
        [DataMember] public int Year;
        [DataMember] public int Month;
        [DataMember] public double TotalIncome;
        [DataMember] public double TotalExpenditures;
        [DataMember] public double OpeningBalance;
        [DataMember] public double ClosingBalance;
        [DataMember] public int NumberOfIncomeEntries;
        [DataMember] public int NumberOfExpenditureEntries;
    }
}
