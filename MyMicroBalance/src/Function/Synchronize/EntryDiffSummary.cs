namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// Per-account delta count between local and remote entry snapshots.
    /// </summary>
    public sealed class EntryDiffSummary
    {
        public string AccountId     { get; set; }
        /// <summary>
        /// Entries present only in the local snapshot for this account.
        /// </summary>
        public int    LocalOnlyCount  { get; set; }
        /// <summary>
        /// Entries present only in the remote snapshot for this account.
        /// </summary>
        public int    RemoteOnlyCount { get; set; }
    }
}
