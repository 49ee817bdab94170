/*
 * Holds, for one account, the entry entities that exist only locally and those that exist only on
 * the server; the counts are read live from the lists.
 */
using System.Collections.Generic;

namespace MyMicroBalance.Function.Synchronize
{
    public sealed class EntryDiffBundle
    {
        public string AccountId { get; set; }

        public string AccountName { get; set; }

        public int LocalOnlyCount => LocalOnly.Count;

        public int RemoteOnlyCount => RemoteOnly.Count;

        /// <summary>
        /// The lists are created with the object and have no setter, so callers fill them in place.
        /// </summary>
        public List<SyncEntity> LocalOnly { get; } = new List<SyncEntity>();

        public List<SyncEntity> RemoteOnly { get; } = new List<SyncEntity>();
    }
}
