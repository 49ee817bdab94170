/*
 * Local data that sync diagnostics read: an account description, monthly balances over a date
 * range, one month's entry occurrences, and one entry's details, all keyed by account id.
 */
using System;
using System.Collections.Generic;
using MyMicroBalance.MmbmSyncService;

namespace MyMicroBalance.Function.Synchronize
{
    public interface ISyncDiagnosticLocalSource
    {
        SyncDiagnosticAccount describeAccount(string accountId);
        List<SyncMonthlyBalanceData> getMonthlyBalances(string accountId, DateTime from, DateTime to);
        List<SyncEntryOccurrenceData> loadLocalOccurrences(string accountId, DateTime month);
        SyncEntryDetailData loadEntryDetails(string accountId, string entryId);
    }
}
