// Stand-in for the MyMicroBalance synchronisation web service: the server's copy of the client's
// ReferencePairRules (MyMicroBalance Function/Synchronize/ReferencePairs/ReferencePairProtocol.cs) as far as
// the server needs it (keys, stamps, the expected-state check), and the conversion between the
// stored entries and the reference-pair entry data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Synchronize.ReferencePairs;
using MyMicroBalance.MmbmSyncService;

namespace SyncService
{
    public static class PairRules
    {
        public const string AbsentStamp = "absent";

        /// <summary>Like ReferencePairEntryData.FromEntry: days are kept without time of day.</summary>
        public static ReferencePairEntryData ToData(Entry e)
        {
            if (e == null) return null;
            var r = new ReferencePairEntryData { Id = e.Id, AccountId = e.AccountId, TransferAccountId = e.TransferAccountId, TransferEntryId = e.TransferEntryId, Kind = e.Kind, CreationDate = e.CreationDate, Updated = e.Updated, Fingerprint = e.Fingerprint, Longitude = e.Longitude, Latitude = e.Latitude, ValueList = Copy(e.ValueList) };
            var single = e as SingleEntry;
            var range = e as RegularEntry;
            if (single != null) r.Date = Day(single.Date);
            else if (range != null) { r.Regular = true; r.RangeKind = range.DateRangeKind; r.Interval = range.Interval; r.StartDate = Day(range.StartDate); r.EndDate = Day(range.EndDate); r.Dates = range.DateList?.Select(Day).ToList(); }
            return r;
        }
        public static Entry ToEntry(ReferencePairEntryData d)
        {
            Entry e = d.Regular ? new RegularEntry { StartDate = d.StartDate, EndDate = d.EndDate, Interval = d.Interval, DateRangeKind = d.RangeKind, DateList = d.Dates == null ? null : new List<DateTime>(d.Dates) } : (Entry)new SingleEntry { Date = d.Date };
            e.Id = d.Id; e.AccountId = d.AccountId; e.TransferAccountId = d.TransferAccountId; e.TransferEntryId = d.TransferEntryId; e.Kind = d.Kind; e.CreationDate = d.CreationDate;
            e.Updated = d.Updated; e.Fingerprint = d.Fingerprint; e.Longitude = d.Longitude; e.Latitude = d.Latitude; e.ValueList = Copy(d.ValueList);
            return e;
        }
        static List<Value> Copy(List<Value> values) { return values?.Select(v => v == null ? null : new Value { PropertyId = v.PropertyId, ValueObject = v.ValueObject }).ToList(); }
        static DateTime Day(DateTime day) { return DateTime.SpecifyKind(day.Date, DateTimeKind.Unspecified); }

        public static bool HasReference(ReferencePairEntryData e) { return e != null && (HasId(e.TransferAccountId) || HasId(e.TransferEntryId)); }
        static bool HasId(string id) { return !string.IsNullOrEmpty(id) && !string.Equals(id, Guid.Empty.ToString(), StringComparison.OrdinalIgnoreCase); }

        /// <summary>The canonical key: the entry whose id sorts lower as a Guid comes first.</summary>
        public static ReferencePairKey Key(ReferencePairEntryData e)
        {
            var k = new ReferencePairKey { FirstAccountId = e.AccountId, FirstEntryId = e.Id, SecondAccountId = e.TransferAccountId, SecondEntryId = e.TransferEntryId };
            ValidateKey(k);
            return Guid.Parse(k.FirstEntryId).CompareTo(Guid.Parse(k.SecondEntryId)) > 0 ? new ReferencePairKey { FirstAccountId = k.SecondAccountId, FirstEntryId = k.SecondEntryId, SecondAccountId = k.FirstAccountId, SecondEntryId = k.FirstEntryId } : k;
        }
        public static void ValidateKey(ReferencePairKey k)
        {
            if (k == null) throw new ArgumentException("Pair key required.");
            foreach (var id in new[] { k.FirstAccountId, k.SecondAccountId, k.FirstEntryId, k.SecondEntryId }) { Guid g; if (!Guid.TryParse(id, out g) || g == Guid.Empty) throw new ArgumentException("Non-empty GUID required."); }
            if (SameId(k.FirstAccountId, k.SecondAccountId) || SameId(k.FirstEntryId, k.SecondEntryId)) throw new ArgumentException("A reference pair requires two different accounts and entries.");
        }
        public static bool SameId(string left, string right) { Guid a, b; return Guid.TryParse(left, out a) && Guid.TryParse(right, out b) && a == b; }
        public static bool SameMode(ReferenceModeState left, ReferenceModeState right) { return left != null && right != null && left.Transfer == right.Transfer && left.Updated == right.Updated; }

        public static ReferencePairStatus CheckExpected(ReferencePairRequest request, ReferencePairState current)
        {
            if (request == null || current == null || !SameMode(request.ExpectedMode, current.Mode) || current.FirstDeleted || current.SecondDeleted) return ReferencePairStatus.Conflict;
            if (!KeepsIdentity(current.First, request.First) || !KeepsIdentity(current.Second, request.Second)) return ReferencePairStatus.Conflict;
            if (current.First != null && current.Second != null && Stamp(request.First, true) == current.FirstStamp && Stamp(request.Second, true) == current.SecondStamp) return ReferencePairStatus.AlreadyApplied;
            if (string.IsNullOrEmpty(request.ExpectedFirstStamp) || string.IsNullOrEmpty(request.ExpectedSecondStamp) || request.ExpectedFirstStamp != current.FirstStamp || request.ExpectedSecondStamp != current.SecondStamp) return ReferencePairStatus.Conflict;
            if ((current.First == null || current.Second == null) && (!request.AllowCreate || current.First != null || current.Second != null)) return ReferencePairStatus.Conflict;
            return ReferencePairStatus.Success;
        }
        static bool KeepsIdentity(ReferencePairEntryData current, ReferencePairEntryData desired)
        {
            return current == null || (desired != null && current.Regular == desired.Regular && SameId(current.Id, desired.Id) && SameId(current.AccountId, desired.AccountId) && SameId(current.TransferAccountId, desired.TransferAccountId) && SameId(current.TransferEntryId, desired.TransferEntryId));
        }

        /// <summary>The client's stamp at storage precision (whole seconds), or "absent".</summary>
        public static string Stamp(ReferencePairEntryData e, bool storagePrecision = true)
        {
            if (e == null) return AbsentStamp;
            using (var ms = new MemoryStream()) using (var w = new BinaryWriter(ms, Encoding.UTF8, true))
            {
                Func<DateTime, long> ticks = t => storagePrecision ? t.Ticks - t.Ticks % TimeSpan.TicksPerSecond : t.Ticks;
                Action<string> id = s => w.Write(Guid.Parse(s).ToByteArray());
                w.Write(e.Regular ? "regular" : "single"); id(e.Id); id(e.AccountId); id(e.TransferAccountId); id(e.TransferEntryId);
                w.Write((int)e.Kind); w.Write(ticks(e.CreationDate)); w.Write(ticks(e.Updated)); w.Write(e.Fingerprint ?? ""); w.Write(e.Latitude ?? ""); w.Write(e.Longitude ?? "");
                if (e.ValueList == null) throw new ArgumentException("Missing values.");
                w.Write(e.ValueList.Count);
                foreach (var v in e.ValueList.OrderBy(v => Guid.Parse(v.PropertyId))) { id(v.PropertyId); w.Write(ValueText(v)); }
                if (!e.Regular) w.Write(e.Date.Date.Ticks);
                else { w.Write((int)e.RangeKind); w.Write((int)e.Interval); w.Write(e.StartDate.Date.Ticks); w.Write(e.EndDate.Date.Ticks); w.Write(e.Dates.Count); foreach (var d in e.Dates.OrderBy(d => d.Date)) w.Write(d.Date.Ticks); }
                using (var sha = SHA256.Create()) return Convert.ToBase64String(sha.ComputeHash(ms.ToArray()));
            }
        }
        static string ValueText(Value v)
        {
            var o = v?.ValueObject;
            if (!(o is string || o is bool || o is DateTime || o is double || o is float || o is decimal || o is int || o is long)) throw new ArgumentException("Unsupported value type.");
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }
    }
}
