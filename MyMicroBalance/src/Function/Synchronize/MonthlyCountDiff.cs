namespace MyMicroBalance.Function.Synchronize
{
    /// <summary>
    /// Per-month delta record pairing the local-side and remote-side
    /// entry counts for one calendar bucket.
    /// </summary>
    public sealed class MonthlyCountDiff
    {
        public int Year        { get; set; }
        public int Month       { get; set; }
        public int LocalCount  { get; set; }
        public int RemoteCount { get; set; }
        /// <summary>
        /// Positive when the local side has more entries. For example, local 12 and remote 9 give
        /// 3.
        /// </summary>
        public int Delta       { get { return LocalCount - RemoteCount; } }
        public override string ToString()
        {
            // Month is zero-padded, e.g. "2024-03: local=12, remote=9, Δ=3".
            return string.Format("{0}-{1:D2}: local={2}, remote={3}, Δ={4}", Year, Month, LocalCount, RemoteCount, Delta);
        }
    }
}
