/*
 * Three diagnostic calls, each taking email and password, an account id, a timeout and a
 * CancellationToken. The first covers monthly balances over a from–to range, and the second covers
 * entries over a range, paged by a cursor string. The third returns details for a given array of
 * entry ids, and each call's outcome is carried in its own result type.
 */
using System;
using System.Threading;
using MyMicroBalance.MmbmSyncService;

namespace MyMicroBalance.Function.Synchronize
{
    public interface ISyncDiagnosticService
    {
        MonthlyBalanceDiagnosticsResult getMonthlyBalanceDiagnostics(
            string email,
            string password,
            string accountId,
            DateTime from,
            DateTime to,
            TimeSpan timeout,
            CancellationToken cancellation);

        EntryDiagnosticsResult getEntryDiagnostics(
            string email,
            string password,
            string accountId,
            DateTime from,
            DateTime to,
            string cursor,
            TimeSpan timeout,
            CancellationToken cancellation);

        EntryDiagnosticDetailsResult getEntryDiagnosticDetails(
            string email,
            string password,
            string accountId,
            string[] ids,
            TimeSpan timeout,
            CancellationToken cancellation);
    }
}
