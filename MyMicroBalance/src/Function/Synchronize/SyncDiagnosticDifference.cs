/*
 * Flags enum of single-bit differences that combine by OR; for example, Amount | Name is 136.
 */
using System;

namespace MyMicroBalance.Function.Synchronize
{
    [Flags]
    public enum SyncDiagnosticDifference
    {
        None = 0,
        LocalOnly = 1,
        RemoteOnly = 2,
        Side = 4,
        Amount = 8,
        EntryType = 16,
        Transfer = 32,
        Category = 64,
        Name = 128,
    }
}
