/*
 * Defines the serializable messages and the rules for writing a pair of entries that reference
 * each other, such as a transfer between two accounts. ReferencePairEntryData flattens a
 * SingleEntry or RegularEntry into plain fields and rebuilds one against a model.
 * ReferencePairRules validates pair keys and paired entries and computes a SHA-256 stamp from a
 * fixed binary encoding of an entry. CheckExpected compares a request's expected mode and stamps
 * with the current state to return Conflict, AlreadyApplied or Success. The conflict and issue
 * classes carry local and remote states so a side can be chosen.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs {
   /// <summary>
   /// ExpectedFirstStamp and ExpectedSecondStamp must be non-empty and equal the current stamps,
   /// and AllowCreate only helps when both current entries are missing; see CheckExpected.
   /// </summary>
   [DataContract] public sealed class ReferencePairRequest {
      [DataMember] public ReferencePairKey Key;
      [DataMember] public ReferencePairEntryData First;
      [DataMember] public ReferencePairEntryData Second;
      [DataMember] public string ExpectedFirstStamp;
      [DataMember] public string ExpectedSecondStamp;
      [DataMember] public ReferenceModeState ExpectedMode;
      [DataMember] public bool AllowCreate;
   }
   [DataContract] public sealed class ReferencePairResult {
      /// <summary>
      /// Starts as WriteFailed, so a result whose status is never set reads as a failure.
      /// </summary>
      [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed;
      [DataMember] public ReferencePairState State;
      [DataMember] public string Reason;
      [DataMember(EmitDefaultValue=false)] public string ErrorCode;
      /// <summary>
      /// AlreadyApplied counts as success, so replaying a write that already landed is not reported
      /// as an error.
      /// </summary>
      public Boolean Succeeded { get { return Status == ReferencePairStatus.Success || Status == ReferencePairStatus.AlreadyApplied; } }
   }
   [DataContract] public sealed class ReferenceModeRequest { [DataMember] public ReferenceModeState Expected; [DataMember] public Boolean Transfer; }
   [DataContract] public sealed class ReferenceModeResult { [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed; [DataMember] public ReferenceModeState State; }
   [DataContract] public sealed class ReferenceEntryResult {
      [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed;
      [DataMember] public ReferencePairEntryData Entry;
      [DataMember(EmitDefaultValue=false)] public string ErrorCode;
   }
   [DataContract] public sealed class ReferencePairPage {
      [DataMember] public ReferencePairStatus Status = ReferencePairStatus.WriteFailed;
      [DataMember] public List<ReferencePairKey> Keys;
      [DataMember] public String NextCursor;
   }
   [DataContract] public sealed class ReferencePairEntryData {
      [DataMember] public String Id, AccountId, TransferAccountId, TransferEntryId, Fingerprint, Longitude, Latitude;
      [DataMember] public EntryKind Kind;
      [DataMember] public DateTime CreationDate, Updated;
      [DataMember] public List<Value> ValueList;
      [DataMember] public Boolean Regular;
      [DataMember] public DateTime Date, StartDate, EndDate;
      [DataMember] public DateRangeKind RangeKind;
      [DataMember] public Interval Interval;
      [DataMember] public List<DateTime> Dates;

      /// <summary>
      /// Returns null for a null entry and throws for an entry that is neither single nor a regular
      /// entry with a range. Values are recreated rather than shared, so later edits to the data do
      /// not reach the source entry.
      /// </summary>
      public static ReferencePairEntryData FromEntry(Entry entry) {
         if (entry == null) return null;
         ReferencePairEntryData r = new ReferencePairEntryData { Id = entry.Id, AccountId = entry.AccountId, TransferAccountId = entry.TransferAccountId, TransferEntryId = entry.TransferEntryId, Kind = entry.Kind, CreationDate = entry.CreationDate, Updated = entry.Updated, Fingerprint = entry.Fingerprint, Longitude = entry.Longitude, Latitude = entry.Latitude, ValueList = CopyValues(entry.ValueList) };
         SingleEntry single = entry as SingleEntry;
         // CalendarDay keeps only the day with Unspecified kind, so a value at 14:30 becomes
         // midnight of the same day and the time or kind cannot change stamps or comparisons.
         if (single != null) r.Date = CalendarDay(single.Date);
         else {
            RegularEntry regular = entry as RegularEntry;
            if (regular == null || regular.DateRange == null) throw new ArgumentException("Complete entry required.");
            r.Regular = true; r.RangeKind = regular.DateRange.Kind; r.Interval = regular.DateRange.Interval; r.StartDate = CalendarDay(regular.DateRange.StartDate); r.EndDate = CalendarDay(regular.DateRange.EndDate); r.Dates = regular.DateRange.DateList == null ? null : regular.DateRange.DateList.Select(CalendarDay).ToList();
         }
         return r;
      }
      /// <summary>
      /// Checks the schedule fields before building anything, then returns a SingleEntry or
      /// RegularEntry whose value and date lists are fresh copies.
      /// </summary>
      public Entry ToEntry(Datamodel.Datamodel model) {
         if (model == null) throw new ArgumentNullException("model");
         ReferencePairRules.ValidateScheduleData(this);
         if (!Regular) return new SingleEntry(AccountId, CopyValues(ValueList), Kind, Id, CreationDate, Updated, Date, TransferAccountId, TransferEntryId, Longitude, Latitude, model);
         DateRange range = new DateRange(StartDate, EndDate, Interval, Dates == null ? null : new List<DateTime>(Dates), RangeKind);
         // Assigned again after construction so the range carries the transmitted RangeKind
         // whatever the constructor set.
         range.Kind = RangeKind;
         return new RegularEntry(AccountId, CopyValues(ValueList), Kind, Id, CreationDate, Updated, range, TransferAccountId, TransferEntryId, Longitude, Latitude, model);
      }
      /// <summary>
      /// MemberwiseClone shares the list references, so both lists are replaced with copies; the
      /// Value objects are rebuilt by CopyValues.
      /// </summary>
      public ReferencePairEntryData Copy() { ReferencePairEntryData c = (ReferencePairEntryData)MemberwiseClone(); c.ValueList = CopyValues(ValueList); c.Dates = Dates == null ? null : new List<DateTime>(Dates); return c; }
      private static List<Value> CopyValues(List<Value> values) { return values == null ? null : values.Select(v => v == null ? null : new Value(v.ValueObject, v.PropertyId)).ToList(); }
      private static DateTime CalendarDay(DateTime day) { return DateTime.SpecifyKind(day.Date, DateTimeKind.Unspecified); }
   }
   public static class ReferencePairRules {
      public const String ModeParameter = "transferReferencedEntries";
      public const String AbsentStamp = "absent";
      /// <summary>
      /// A transfer id that is null, empty or the text of Guid.Empty does not count, and either id
      /// alone is enough to count as a reference.
      /// </summary>
      public static Boolean HasReference(ReferencePairEntryData entry) { return entry != null && (HasId(entry.TransferAccountId) || HasId(entry.TransferEntryId)); }
      private static Boolean HasId(String id) { return !String.IsNullOrEmpty(id) && !String.Equals(id, Guid.Empty.ToString(), StringComparison.OrdinalIgnoreCase); }
      /// <summary>
      /// Orders the two sides by Guid comparison so both entries of a pair give the same key. With
      /// entry A whose id is lower than its partner B, A yields (A, B); B's own key starts as (B,
      /// A) and is swapped to (A, B).
      /// </summary>
      public static ReferencePairKey Key(ReferencePairEntryData entry) {
         if (entry == null) throw new ArgumentException("Entry required.");
         ReferencePairKey k = new ReferencePairKey { FirstAccountId = entry.AccountId, FirstEntryId = entry.Id, SecondAccountId = entry.TransferAccountId, SecondEntryId = entry.TransferEntryId };
         ValidateKey(k);
         if (Guid.Parse(k.FirstEntryId).CompareTo(Guid.Parse(k.SecondEntryId)) > 0) k = new ReferencePairKey { FirstAccountId = k.SecondAccountId, FirstEntryId = k.SecondEntryId, SecondAccountId = k.FirstAccountId, SecondEntryId = k.FirstEntryId };
         return k;
      }
      /// <summary>
      /// Compares parsed GUIDs, so case and format differences are ignored; if either side fails to
      /// parse the result is false, so two null ids are not the same.
      /// </summary>
      public static Boolean SameId(String left, String right) { Guid a, b; return Guid.TryParse(left, out a) && Guid.TryParse(right, out b) && a == b; }
      public static void ValidateKey(ReferencePairKey key) { if (key == null) throw new ArgumentException("Pair key required."); RequireId(key.FirstAccountId); RequireId(key.SecondAccountId); RequireId(key.FirstEntryId); RequireId(key.SecondEntryId); if (SameId(key.FirstAccountId, key.SecondAccountId) || SameId(key.FirstEntryId, key.SecondEntryId)) throw new ArgumentException("A reference pair requires two different accounts and entries."); }
      /// <summary>
      /// Uses the same amount property on both sides.
      /// </summary>
      public static void ValidatePair(ReferencePairKey key, Entry first, Entry second, Boolean transfer, String amountPropertyId) {
         ValidatePair(key, first, second, transfer, amountPropertyId, amountPropertyId);
      }
      /// <summary>
      /// Checks that the key matches both entries, that each references the other, and that types,
      /// sides, schedules and amounts agree. Each side may read its amount from its own property.
      /// </summary>
      public static void ValidatePair(ReferencePairKey key, Entry first, Entry second, Boolean transfer, String firstAmountPropertyId, String secondAmountPropertyId) {
         ValidateKey(key); ValidateEntry(first); ValidateEntry(second);
         if (!SameId(first.Id, key.FirstEntryId) || !SameId(first.AccountId, key.FirstAccountId) || !SameId(second.Id, key.SecondEntryId) || !SameId(second.AccountId, key.SecondAccountId) || !SameId(first.TransferEntryId, second.Id) || !SameId(second.TransferEntryId, first.Id) || !SameId(first.TransferAccountId, second.AccountId) || !SameId(second.TransferAccountId, first.AccountId)) throw new ArgumentException("Pair references must be reciprocal and retain their identities.");
         // With transfer true the entries must be on opposite sides, with transfer false on the
         // same side. The type check also keeps the casts in SameSchedule from failing.
         if (first.GetType() != second.GetType() || (first.Kind == second.Kind) == transfer) throw new ArgumentException("Entry types or income/expense sides do not match the selected mode.");
         // Amounts compare as decimals, so 1.50 and 1.5 are equal.
         if (!SameSchedule(first, second) || Amount(first, firstAmountPropertyId) != Amount(second, secondAmountPropertyId)) throw new ArgumentException("Pair amounts and schedules must agree.");
      }
      /// <summary>
      /// Enforces the stored-entry limits: GUID ids including both transfer ids, a defined side,
      /// dates in SQL range, 1 to 512 values with distinct property GUIDs, value text up to 65536
      /// characters and location text up to 128.
      /// </summary>
      public static void ValidateEntry(Entry entry) {
         if (!(entry is SingleEntry) && !(entry is RegularEntry)) throw new ArgumentException("Complete entry required.");
         RequireId(entry.Id); RequireId(entry.AccountId); RequireId(entry.TransferEntryId); RequireId(entry.TransferAccountId);
         if (!Enum.IsDefined(typeof(EntryKind), entry.Kind)) throw new ArgumentException("Invalid entry side.");
         RequireSqlDate(entry.CreationDate); RequireSqlDate(entry.Updated);
         if (entry.ValueList == null || entry.ValueList.Count == 0 || entry.ValueList.Count > 512) throw new ArgumentException("Complete, bounded value list required.");
         HashSet<Guid> properties = new HashSet<Guid>();
         foreach (Value value in entry.ValueList) {
            if (value == null || value.ValueObject == null) throw new ArgumentException("Incomplete value.");
            // Guid.Parse cannot throw here because RequireId has just accepted the same text.
            RequireId(value.PropertyId); if (!properties.Add(Guid.Parse(value.PropertyId))) throw new ArgumentException("Duplicate property.");
            if (ValueText(value).Length > 65536) throw new ArgumentException("Entry value too long.");
         }
         if ((entry.Latitude ?? "").Length > 128 || (entry.Longitude ?? "").Length > 128) throw new ArgumentException("Invalid location.");
         SingleEntry single = entry as SingleEntry;
         if (single != null) { RequireSqlDate(single.Date); return; }
         DateRange range = ((RegularEntry)entry).DateRange;
         // The date list must be non-null even for interval series, where it must then be empty.
         if (range == null || range.DateList == null || range.DateList.Count > 20000 || !Enum.IsDefined(typeof(Interval), range.Interval)) throw new ArgumentException("Complete date range required.");
         RequireSqlDate(range.StartDate); RequireSqlDate(range.EndDate);
         if (range.StartDate.Date > range.EndDate.Date) throw new ArgumentException("Reversed date range.");
         // An individual-date series needs the unregular interval and at least one date; an empty
         // one is rejected here rather than saved.
         if (range.Kind == DateRangeKind.UnregularList) {
            if (range.Interval != Interval.unregular || range.DateList.Count == 0) throw new ArgumentException("An empty individual series must use the existing deletion flow.");
            foreach (DateTime date in range.DateList) RequireSqlDate(date);
         } else if (range.Kind != DateRangeKind.SimpleInterval && range.Kind != DateRangeKind.OpenEnd || range.Interval == Interval.never || range.Interval == Interval.unregular || range.DateList.Count != 0) throw new ArgumentException("Invalid interval series.");
      }
      /// <summary>
      /// Applies the same schedule rules as ValidateEntry to flattened data. ToEntry calls it
      /// before constructing anything.
      /// </summary>
      internal static void ValidateScheduleData(ReferencePairEntryData entry) {
         if (!entry.Regular) { RequireSqlDate(entry.Date); return; }
         RequireSqlDate(entry.StartDate); RequireSqlDate(entry.EndDate);
         if (entry.Dates == null || entry.Dates.Count > 20000 || entry.StartDate.Date > entry.EndDate.Date || !Enum.IsDefined(typeof(Interval), entry.Interval)) throw new ArgumentException("Complete valid schedule required.");
         if (entry.RangeKind == DateRangeKind.UnregularList) {
            if (entry.Interval != Interval.unregular || entry.Dates.Count == 0) throw new ArgumentException("Invalid individual schedule.");
            foreach (DateTime date in entry.Dates) RequireSqlDate(date);
         } else if (entry.RangeKind != DateRangeKind.SimpleInterval && entry.RangeKind != DateRangeKind.OpenEnd || entry.Interval == Interval.never || entry.Interval == Interval.unregular || entry.Dates.Count != 0) throw new ArgumentException("Invalid interval schedule.");
      }
      public static String Stamp(Entry entry, Boolean storagePrecision = false) { return Stamp(ReferencePairEntryData.FromEntry(entry), storagePrecision); }
      /// <summary>
      /// Writes a type tag, ids as 16-byte GUIDs, the side, both timestamps, length-prefixed
      /// strings, values sorted by property GUID and dates sorted by day, then returns the Base64
      /// SHA-256. Sorting makes list order irrelevant to the stamp. Ids that are not GUIDs make
      /// Guid.Parse throw. A null entry gives AbsentStamp.
      /// </summary>
      public static String Stamp(ReferencePairEntryData entry, Boolean storagePrecision = false) {
         if (entry == null) return AbsentStamp;
         using (MemoryStream ms = new MemoryStream()) using (BinaryWriter writer = new BinaryWriter(ms, Encoding.UTF8, true)) {
            writer.Write(entry.Regular ? "regular" : "single"); WriteId(writer, entry.Id); WriteId(writer, entry.AccountId); WriteId(writer, entry.TransferAccountId); WriteId(writer, entry.TransferEntryId); writer.Write((Int32)entry.Kind); writer.Write(TimeTicks(entry.CreationDate, storagePrecision)); writer.Write(TimeTicks(entry.Updated, storagePrecision)); writer.Write(entry.Fingerprint ?? ""); writer.Write(entry.Latitude ?? ""); writer.Write(entry.Longitude ?? ""); if (entry.ValueList == null) throw new ArgumentException("Missing values."); writer.Write(entry.ValueList.Count);
            foreach (Value value in entry.ValueList.OrderBy(v => Guid.Parse(v.PropertyId))) { WriteId(writer, value.PropertyId); writer.Write(ValueText(value)); }
            if (!entry.Regular) writer.Write(entry.Date.Date.Ticks);
            else { writer.Write((Int32)entry.RangeKind); writer.Write((Int32)entry.Interval); writer.Write(entry.StartDate.Date.Ticks); writer.Write(entry.EndDate.Date.Ticks); writer.Write(entry.Dates.Count); foreach (DateTime date in entry.Dates.OrderBy(d => d.Date)) writer.Write(date.Date.Ticks); }
            using (SHA256 sha = SHA256.Create()) return Convert.ToBase64String(sha.ComputeHash(ms.ToArray()));
         }
      }
      /// <summary>
      /// A null state on either side never matches, which makes CheckExpected report Conflict.
      /// </summary>
      public static Boolean SameMode(ReferenceModeState left, ReferenceModeState right) { return left != null && right != null && left.Transfer == right.Transfer && left.Updated == right.Updated; }
      /// <summary>
      /// The order matters. Mode and deletion flags are checked first, then identity. The
      /// already-applied test runs before the expected-stamp test, so a retry whose first attempt
      /// succeeded reports AlreadyApplied and not Conflict.
      /// </summary>
      public static ReferencePairStatus CheckExpected(ReferencePairRequest request, ReferencePairState current) {
         if (request == null || current == null || !SameMode(request.ExpectedMode, current.Mode) || current.FirstDeleted || current.SecondDeleted) return ReferencePairStatus.Conflict;
         if (!KeepsIdentity(current.First, request.First) || !KeepsIdentity(current.Second, request.Second)) return ReferencePairStatus.Conflict;
         // Needs both current entries present. The desired entries are stamped with times cut to
         // whole seconds.
         if (current.First != null && current.Second != null && Stamp(request.First, true) == current.FirstStamp && Stamp(request.Second, true) == current.SecondStamp) return ReferencePairStatus.AlreadyApplied;
         if (String.IsNullOrEmpty(request.ExpectedFirstStamp) || String.IsNullOrEmpty(request.ExpectedSecondStamp) || request.ExpectedFirstStamp != current.FirstStamp || request.ExpectedSecondStamp != current.SecondStamp) return ReferencePairStatus.Conflict;
         // Creating is allowed only when both current entries are missing and AllowCreate is set.
         // One present and one missing is a Conflict.
         if ((current.First == null || current.Second == null) && (!request.AllowCreate || current.First != null || current.Second != null)) return ReferencePairStatus.Conflict;
         return ReferencePairStatus.Success;
      }
      /// <summary>
      /// A missing current entry accepts any desired value. A present one needs a desired entry
      /// with the same single/regular flag and the same four ids, so a write cannot repoint
      /// references.
      /// </summary>
      private static Boolean KeepsIdentity(ReferencePairEntryData current, ReferencePairEntryData desired) { return current == null || (desired != null && current.Regular == desired.Regular && SameId(current.Id, desired.Id) && SameId(current.AccountId, desired.AccountId) && SameId(current.TransferAccountId, desired.TransferAccountId) && SameId(current.TransferEntryId, desired.TransferEntryId)); }
      /// <summary>
      /// Only the listed primitive types are accepted, formatted with the invariant culture so
      /// stamps and amounts do not depend on thread culture: the Double 1.5 gives "1.5", never
      /// "1,5".
      /// </summary>
      public static String ValueText(Value value) {
         if (value == null || value.ValueObject == null) throw new ArgumentException("Complete value required.");
         if (!(value.ValueObject is String || value.ValueObject is Boolean || value.ValueObject is DateTime || value.ValueObject is Double || value.ValueObject is Single || value.ValueObject is Decimal || value.ValueObject is Int32 || value.ValueObject is Int64)) throw new ArgumentException("Unsupported value type.");
         return Convert.ToString(value.ValueObject, CultureInfo.InvariantCulture);
      }
      private static Decimal Amount(Entry entry, String propertyId) {
         // SingleOrDefault would throw on two matching properties; ValidateEntry rejects duplicate
         // property GUIDs before this runs.
         Value value = entry.ValueList.SingleOrDefault(v => SameId(v.PropertyId, propertyId));
         Decimal result;
         // NumberStyles.Float accepts exponents, so "1e3" parses to 1000; negative amounts are
         // rejected.
         if (value == null || !Decimal.TryParse(ValueText(value), NumberStyles.Float, CultureInfo.InvariantCulture, out result) || result < 0) throw new ArgumentException("A valid invariant amount is required.");
         return result;
      }
      /// <summary>
      /// Compares days only. For individual dates the sorted day lists must match, with duplicates
      /// counting; for interval series only the start and end days are compared.
      /// </summary>
      private static Boolean SameSchedule(Entry first, Entry second) {
         SingleEntry single = first as SingleEntry; if (single != null) return single.Date.Date == ((SingleEntry)second).Date.Date;
         DateRange a = ((RegularEntry)first).DateRange, b = ((RegularEntry)second).DateRange;
         if (a.Kind != b.Kind || a.Interval != b.Interval) return false;
         if (a.Kind == DateRangeKind.UnregularList) return a.DateList.Select(d => d.Date).OrderBy(d => d).SequenceEqual(b.DateList.Select(d => d.Date).OrderBy(d => d));
         return a.StartDate.Date == b.StartDate.Date && a.EndDate.Date == b.EndDate.Date;
      }
      private static void RequireId(String id) { Guid value; if (!Guid.TryParse(id, out value) || value == Guid.Empty) throw new ArgumentException("Non-empty GUID required."); }
      private static void WriteId(BinaryWriter writer, String id) { writer.Write(Guid.Parse(id).ToByteArray()); }
      /// <summary>
      /// With storagePrecision the sub-second ticks are dropped: 12,345,678 ticks minus 12,345,678
      /// % 10,000,000 gives 10,000,000.
      /// </summary>
      private static Int64 TimeTicks(DateTime value, Boolean storagePrecision) { return storagePrecision ? value.Ticks - (value.Ticks % TimeSpan.TicksPerSecond) : value.Ticks; }
      /// <summary>
      /// A default DateTime (DateTime.MinValue) lies before SqlDateTime.MinValue and is rejected.
      /// </summary>
      private static void RequireSqlDate(DateTime date) { if (date < SqlDateTime.MinValue.Value || date > SqlDateTime.MaxValue.Value) throw new ArgumentException("Date is outside the supported SQL date range."); }
   }
   /// <summary>
   /// A side can be chosen when its state is valid or a copy proposal exists for it.
   /// </summary>
   public sealed class ReferencePairConflict { public ReferencePairKey Key; public ReferencePairState Local, Remote, LocalCopyProposal, RemoteCopyProposal; public Boolean LocalValid, RemoteValid; public Boolean LocalSelectable { get { return LocalValid || LocalCopyProposal != null; } } public Boolean RemoteSelectable { get { return RemoteValid || RemoteCopyProposal != null; } } public ReferencePairChoice SuggestedChoice; }
   public sealed class ReferencePairIssue { public ReferencePairConflict Pair; public String Side, Reason; }
}
