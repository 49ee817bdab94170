/*
 * Data holders for repairing duplicate entries. A snapshot groups entry data under an id with an
 * Unsafe flag and an internal XML stamp. A change pairs the snapshot it expects with an owner
 * entry and a replacement entry.
 */
using System.Collections.Generic;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.Function.Synchronize
{
    public sealed class DuplicateEntryRepairSnapshot
    {
        public string Id;
        public bool Unsafe;
        /// <summary>
        /// Internal, so only code in this assembly can set or read the stamp.
        /// </summary>
        internal string XmlStamp;
        public readonly List<ReferencePairEntryData> Entries = new List<ReferencePairEntryData>();
    }

    public sealed class DuplicateEntryRepairChange
    {
        public DuplicateEntryRepairSnapshot Expected;
        public ReferencePairEntryData Owner;
        public ReferencePairEntryData Replacement;
    }
}
