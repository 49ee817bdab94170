// Stand-in for the MyMicroBalance synchronisation web service (and its AI agent call): keeps per
// user, in memory and optionally in a file, what the clients push, and answers every operation
// from that store. Credentials: CheckUser registers an unknown e-mail with its password; a wrong
// password gives success=false with an empty msg (the client then shows its own credentials
// text), a fault on list and pull calls, ErrorCode "AuthenticationFailed" on diagnostics and
// NotAuthorized on the reference-pair calls. Licence keys are not checked here, and test keys
// are never issued.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Text;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Synchronize;
using MyMicroBalance.Function.Synchronize.ReferencePairs;
using MyMicroBalance.MmbmSyncService;

namespace SyncService
{
    [DataContract]
    public class UserData
    {
        [DataMember] public string Email, Password;
        [DataMember] public DateTime LastSync = DateTime.MinValue;
        [DataMember] public Dictionary<string, Property> Properties = new Dictionary<string, Property>();
        [DataMember] public Dictionary<string, Setting> Settings = new Dictionary<string, Setting>();
        [DataMember] public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        [DataMember] public Dictionary<string, Dictionary<string, Category>> Categories = new Dictionary<string, Dictionary<string, Category>>();
        [DataMember] public Dictionary<string, Dictionary<string, Entry>> Entries = new Dictionary<string, Dictionary<string, Entry>>();
        [DataMember] public List<DeletedObject> Deleted = new List<DeletedObject>();
        /// <summary>1970-01-01 tells the client that the mode's time is unknown.</summary>
        [DataMember] public ReferenceModeState Mode = new ReferenceModeState { Transfer = false, Updated = new DateTime(1970, 1, 1) };
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class SyncServer : IMyMicroBalanceSynchronize, IReferencePairSyncServiceV2
    {
        const string InvalidCredentials = "Invalid e-mail or password.";
        readonly object gate = new object();
        readonly string storeFile;
        Dictionary<string, UserData> users = new Dictionary<string, UserData>();
        /// <summary>Paging cursors: a fresh id for each page, pointing at the place to go on from.</summary>
        readonly Dictionary<string, string> pairCursors = new Dictionary<string, string>();
        readonly Dictionary<string, int> entryCursors = new Dictionary<string, int>();

        public SyncServer(string storeFile = null)
        {
            this.storeFile = storeFile;
            if (storeFile != null && File.Exists(storeFile))
                using (var stream = File.OpenRead(storeFile)) users = (Dictionary<string, UserData>)new DataContractSerializer(users.GetType()).ReadObject(stream);
        }

        /// <summary>Starts the service on baseAddress (e.g. http://127.0.0.1:8733/Sync.svc): the main
        /// contract at baseAddress/soap, the reference-pair contract at baseAddress/reference-pairs-v2.
        /// Disposing the result stops it.</summary>
        public static IDisposable Start(Uri baseAddress, string storeFile = null)
        {
            var host = new ServiceHost(new SyncServer(storeFile), baseAddress);
            Func<BasicHttpBinding> binding = () => new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, MaxBufferPoolSize = int.MaxValue, ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max };
            host.AddServiceEndpoint(typeof(IMyMicroBalanceSynchronize), binding(), baseAddress + "/soap");
            host.AddServiceEndpoint(typeof(IReferencePairSyncServiceV2), binding(), baseAddress + "/reference-pairs-v2");
            var debug = host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>();
            if (debug != null) debug.HttpHelpPageEnabled = false;
            host.Open();
            return host;
        }

        // ---- store access ----

        UserData Find(string email, string password)
        {
            UserData user;
            return email != null && users.TryGetValue(email.Trim().ToLowerInvariant(), out user) && user.Password == password ? user : null;
        }

        /// <summary>Runs a call for a known user under the lock; saves the store after a write.</summary>
        T Run<T>(string email, string password, Func<UserData, T> call, Func<T> refused, bool write = false)
        {
            lock (gate)
            {
                UserData user = Find(email, password);
                if (user == null) return refused();
                T result = call(user);
                if (write && storeFile != null)
                    using (var stream = File.Create(storeFile)) new DataContractSerializer(users.GetType()).WriteObject(stream, users);
                return result;
            }
        }
        Result Do(string email, string password, Action<UserData> call, bool write = true)
        {
            return Run(email, password, u => { call(u); return new Result { success = true }; }, () => new Result { msg = InvalidCredentials }, write);
        }
        T Get<T>(string email, string password, Func<UserData, T> call)
        {
            return Run(email, password, call, () => { throw new FaultException(InvalidCredentials); });
        }
        static V Lookup<V>(Dictionary<string, V> items, string id) where V : class
        {
            V item;
            if (id == null || items == null) return null;
            return items.TryGetValue(id, out item) ? item : items.Where(p => string.Equals(p.Key, id, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
        }
        static Dictionary<string, V> In<V>(Dictionary<string, Dictionary<string, V>> byAccount, string accountId)
        {
            var key = byAccount.Keys.FirstOrDefault(k => string.Equals(k, accountId, StringComparison.OrdinalIgnoreCase)) ?? accountId ?? "";
            Dictionary<string, V> items;
            if (!byAccount.TryGetValue(key, out items)) byAccount[key] = items = new Dictionary<string, V>();
            return items;
        }

        // ---- user, sync time, log ----

        public Result CheckUser(string email, string password, string license, int version)
        {
            lock (gate)
            {
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password)) return new Result { msg = "" };
                var key = email.Trim().ToLowerInvariant();
                if (!users.ContainsKey(key)) users[key] = new UserData { Email = email.Trim(), Password = password };
            }
            return Do(email, password, u => { }, true).success ? new Result { success = true } : new Result { msg = "" };
        }
        public Result LastUpdate(string email, string password) { return Run(email, password, u => new Result { success = true, resultobject = u.LastSync }, () => new Result { msg = InvalidCredentials }); }
        /// <summary>Kept to the whole second, as the client keeps it in its file (it compares the two).</summary>
        public Result SetSyncDateTime(string email, string password, DateTime lastsync) { return Do(email, password, u => u.LastSync = lastsync.AddTicks(-(lastsync.Ticks % TimeSpan.TicksPerSecond))); }
        public Result SendTestkey(string email, string lang) { return new Result { msg = "This stand-in issues no test keys." }; }
        public Result LogSyncError(string email, string password, string error, string msg) { return Do(email, password, u => Console.WriteLine("sync error from " + u.Email + ": " + error + " / " + msg), false); }
        public Result LogSyncSuccess(string email, string password) { return Do(email, password, u => Console.WriteLine("sync success from " + u.Email), false); }

        // ---- entity lists ----

        public SyncEntity[] GetPropertyEntities(string email, string password)
        {
            return Get(email, password, u => u.Properties.Values.Select(p => (SyncEntity)new PropertyEntity { Id = p.Id, Date = p.Updated, Fingerprint = p.Fingerprint, Name = p.Name ?? "", propertyKind = p.Kind }).ToArray());
        }
        public SyncEntity[] GetAccountEntities(string email, string password)
        {
            return Get(email, password, u => u.Accounts.Values.Select(a => (SyncEntity)new AccountEntity { Id = a.Id, Date = a.Updated, Fingerprint = a.Fingerprint, Name = a.Name ?? "", AccountUserName = u.Email }).ToArray());
        }
        public SyncEntity[] GetSettingsEntities(string email, string password, DateTime lastsync)
        {
            return Get(email, password, u => u.Settings.Values.Where(s => s.Updated > lastsync).Select(s => (SyncEntity)new SettingsEntity { Id = s.Name, Name = s.Name, Date = s.Updated, Fingerprint = Md5(s.Name + s.Value) }).ToArray());
        }
        public SyncEntity[] GetCategoryEntities(string email, string password, string accountid)
        {
            return Get(email, password, u => In(u.Categories, accountid).Values.Select(c => (SyncEntity)new CategoryEntity { Id = c.Id, Date = c.Updated, Fingerprint = c.Fingerprint, Name = c.Name ?? "", InAccountId = accountid }).ToArray());
        }
        public SyncEntity[] GetEntryEntities(string email, string password, string accountid, DateTime lastsync)
        {
            return Get(email, password, u => In(u.Entries, accountid).Values.Where(e => e.Updated >= lastsync).Select(e => (SyncEntity)new EntryEntity { Id = e.Id, Date = e.Updated, Fingerprint = e.Fingerprint, Name = Text(DefaultValue(u, e, SimplePropertyKind.String)), InAccountId = accountid }).ToArray());
        }
        /// <summary>One per account, as Account.getDateTimeOfLastExistingEntry/getTotalBalanceUntil give
        /// it locally: Date is the latest of the series' last days and the last single entry's day
        /// (today without single entries), Fingerprint the MD5 of the name and the invariant "N2"
        /// balance of everything booked before Date plus one month.</summary>
        public SyncEntity[] GetBalanceEntities(string email, string password)
        {
            return Get(email, password, u => u.Accounts.Values.Select(a =>
            {
                var entries = In(u.Entries, a.Id).Values.ToList();
                var singles = entries.OfType<SingleEntry>().ToList();
                DateTime last = entries.OfType<RegularEntry>().Select(LastDate).Concat(new[] { singles.Count == 0 ? DateTime.Today : singles.Max(s => s.Date) }).Max();
                DateTime until = last.Year < 9999 ? last.AddMonths(1).AddTicks(-1) : DateTime.MaxValue;
                double balance = entries.Where(IsBooking).Sum(e => Signed(u, e) * Occurrences(e, DateTime.MinValue, until).Count);
                return (SyncEntity)new BalanceEntity { Id = a.Id, Date = last, Name = a.Name ?? "", Fingerprint = Md5((a.Name ?? "") + balance.ToString("N2", CultureInfo.InvariantCulture)) };
            }).ToArray());
        }

        // ---- push and pull ----

        public Result PushProperty(string email, string password, Property p) { return Do(email, password, u => u.Properties[p.Id] = p); }
        public Property PullProperty(string email, string password, string propertyid) { return Get(email, password, u => Lookup(u.Properties, propertyid)); }
        public Result PushAccount(string email, string password, Account a, bool precalcallmonthlybalances) { return Do(email, password, u => u.Accounts[a.Id] = a); }
        public Account PullAccount(string email, string password, string accountid) { return Get(email, password, u => Lookup(u.Accounts, accountid)); }
        public Result PushCategory(string email, string password, Category c, string inaccountid) { return Do(email, password, u => In(u.Categories, inaccountid)[c.Id] = c); }
        public Category PullCategory(string email, string password, string categoryid, string inaccountid) { return Get(email, password, u => Lookup(In(u.Categories, inaccountid), categoryid)); }
        public Result PushSetting(string email, string password, Setting s) { return Do(email, password, u => u.Settings[s.Name] = s); }
        public Setting PullSetting(string email, string password, string settingname) { return Get(email, password, u => Lookup(u.Settings, settingname)); }
        public Result PushEntry(string email, string password, Entry e, string inaccountid, bool precalcmonthlybalance) { return Do(email, password, u => In(u.Entries, inaccountid)[e.Id] = e); }
        public Entry PullEntry(string email, string password, string entryid, string inaccountid) { return Get(email, password, u => Lookup(In(u.Entries, inaccountid), entryid)); }
        /// <summary>Balances are computed on request from the stored entries, so there is nothing to recalculate.</summary>
        public Result RecalculateAccountBalances(string email, string password, string accountid) { return Do(email, password, u => { }, false); }
        public Result RecalculateBalancesInAccountByDateRange(string email, string password, DateTime startdatetime, DateTime enddatetime, string accountid) { return Do(email, password, u => { }, false); }

        // ---- deletions ----

        public DeletedObject[] GetDeletedObjects(string email, string password, DateTime sinceUTCtime) { return Get(email, password, u => u.Deleted.Where(d => d.DeletedAt > sinceUTCtime).ToArray()); }
        public Result ProcessDeletedObjects(string email, string password, DeletedObject[] deletedObjects)
        {
            return Do(email, password, u =>
            {
                foreach (var d in deletedObjects ?? new DeletedObject[0])
                {
                    switch (d.DatamodelObjectType)
                    {
                        case DatamodelObjectType.Property: Remove(u.Properties, d.Id); break;
                        case DatamodelObjectType.Category: Remove(In(u.Categories, d.InAccountId), d.Id); break;
                        case DatamodelObjectType.Account: Remove(u.Accounts, d.Id); Remove(u.Categories, d.Id); Remove(u.Entries, d.Id); break;
                        default: Remove(In(u.Entries, d.InAccountId), d.Id); break;
                    }
                    if (!u.Deleted.Any(x => string.Equals(x.Id, d.Id, StringComparison.OrdinalIgnoreCase) && x.DatamodelObjectType == d.DatamodelObjectType)) u.Deleted.Add(d);
                }
            });
        }
        static void Remove<V>(Dictionary<string, V> items, string id) { foreach (var key in items.Keys.Where(k => string.Equals(k, id, StringComparison.OrdinalIgnoreCase)).ToList()) items.Remove(key); }

        // ---- AI agent ----

        [DataContract] class ChatMessage { [DataMember] public string Role, Content; }
        [DataContract] class ChatDialog { [DataMember] public List<ChatMessage> Messages; }

        /// <summary>No language model: the reply only reports what arrived (message count and the
        /// last user message). resultobject is the dialog JSON with that reply appended as an
        /// "assistant" message, msg the reply text.</summary>
        public Result CallAiAgent(string secToken, string licenseKey, string userLang, string aiChatDialogJson, string agentTypeString, string gdprConstentVersion, DateTime gdprConsentTime)
        {
            if (string.IsNullOrEmpty(gdprConstentVersion)) return new Result { msg = "No privacy consent was given." };
            var serializer = new DataContractJsonSerializer(typeof(ChatDialog));
            ChatDialog dialog;
            try { dialog = (ChatDialog)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(aiChatDialogJson ?? ""))); }
            catch (SerializationException) { return new Result { msg = "The dialog is not valid JSON." }; }
            var messages = dialog.Messages ?? (dialog.Messages = new List<ChatMessage>());
            var last = messages.LastOrDefault(m => m != null && m.Role == "user");
            string said = last == null ? null : (last.Content ?? "").Trim();
            string reply = "Stand-in AI service (" + (agentTypeString ?? "no agent") + ", no language model): received " + messages.Count + " message(s). "
                + (said == null ? "There is no user message." : "Your last message has " + said.Split(new[] { ' ', '\n', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length + " word(s): \"" + (said.Length > 80 ? said.Substring(0, 80) + "…" : said) + "\"");
            messages.Add(new ChatMessage { Role = "assistant", Content = reply });
            var output = new MemoryStream();
            serializer.WriteObject(output, dialog);
            return new Result { success = true, msg = reply, resultobject = Encoding.UTF8.GetString(output.ToArray()) };
        }

        // ---- diagnostics ----

        static string Iso(DateTime d) { return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        T Diagnose<T>(string email, string password, string accountId, Func<UserData, T> call) where T : SyncDiagnosticResult, new()
        {
            T result = Run(email, password, u => Lookup(u.Accounts, accountId) == null ? new T { ErrorCode = "AccountUnavailable" } : call(u), () => new T { ErrorCode = "AuthenticationFailed" });
            result.AccountId = accountId; result.ReadAtUtc = DateTime.UtcNow; result.Success = result.ErrorCode == null;
            return result;
        }

        public MonthlyBalanceDiagnosticsResult GetMonthlyBalanceDiagnostics(string email, string password, string accountId, int fromMonth, int fromYear, int toMonth, int toYear)
        {
            return Diagnose(email, password, accountId, u =>
            {
                DateTime from = new DateTime(fromYear, fromMonth, 1), to = new DateTime(toYear, toMonth, 1);
                var entries = In(u.Entries, accountId).Values.Where(IsBooking).ToList();
                var items = new List<SyncMonthlyBalanceData>();
                for (var month = from; month <= to; month = month.AddMonths(1))
                {
                    var inMonth = entries.Select(e => new { e, n = Occurrences(e, month, month.AddMonths(1).AddTicks(-1)).Count }).ToList();
                    items.Add(new SyncMonthlyBalanceData
                    {
                        Year = month.Year, Month = month.Month,
                        TotalIncome = inMonth.Where(x => x.e.Kind == EntryKind.Income).Sum(x => Amount(u, x.e) * x.n),
                        TotalExpenditures = -inMonth.Where(x => x.e.Kind == EntryKind.Expenditure).Sum(x => Amount(u, x.e) * x.n),
                        NumberOfIncomeEntries = inMonth.Where(x => x.e.Kind == EntryKind.Income).Sum(x => x.n),
                        NumberOfExpenditureEntries = inMonth.Where(x => x.e.Kind == EntryKind.Expenditure).Sum(x => x.n),
                        OpeningBalance = entries.Sum(e => Signed(u, e) * Occurrences(e, DateTime.MinValue, month.AddTicks(-1)).Count),
                        ClosingBalance = entries.Sum(e => Signed(u, e) * Occurrences(e, DateTime.MinValue, month.AddMonths(1).AddTicks(-1)).Count)
                    });
                }
                return new MonthlyBalanceDiagnosticsResult { FromDate = Iso(from), ToDate = Iso(to.AddMonths(1).AddDays(-1)), Items = items.ToArray() };
            });
        }

        public EntryDiagnosticsResult GetEntryDiagnostics(string email, string password, string accountId, DateTime dateFrom, DateTime dateTo, int pageSize, string continuationToken)
        {
            return Diagnose(email, password, accountId, u =>
            {
                int start = 0;
                if (!string.IsNullOrEmpty(continuationToken) && !entryCursors.TryGetValue(continuationToken, out start)) return new EntryDiagnosticsResult { ErrorCode = "CursorExpired" };
                var all = new List<SyncEntryOccurrenceData>();
                foreach (var e in In(u.Entries, accountId).Values.Where(IsBooking).OrderBy(e => e.Id, StringComparer.OrdinalIgnoreCase))
                {
                    string last = null; int index = 0;
                    foreach (var day in Occurrences(e, dateFrom.Date, dateTo.Date.AddDays(1).AddTicks(-1)).OrderBy(d => d))
                    {
                        var item = Describe(u, accountId, e, new SyncEntryOccurrenceData { OccurrenceDate = Iso(day) });
                        item.OccurrenceIndex = index = last == item.OccurrenceDate ? index + 1 : 0;
                        last = item.OccurrenceDate; all.Add(item);
                    }
                }
                int size = Math.Max(1, Math.Min(200, pageSize));
                var result = new EntryDiagnosticsResult { FromDate = Iso(dateFrom), ToDate = Iso(dateTo), Items = all.Skip(start).Take(size).ToArray(), HasMore = start + size < all.Count };
                if (result.HasMore) entryCursors[result.NextCursor = Guid.NewGuid().ToString()] = start + size;
                return result;
            });
        }

        public EntryDiagnosticDetailsResult GetEntryDiagnosticDetails(string email, string password, string accountId, string[] entryIds)
        {
            return Diagnose(email, password, accountId, u =>
            {
                var entries = In(u.Entries, accountId);
                var items = new List<SyncEntryDetailData>(); var missing = new List<string>();
                foreach (var id in (entryIds ?? new string[0]).Where(i => i != null).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    var e = Lookup(entries, id);
                    if (e == null || !IsBooking(e)) { missing.Add(id); continue; }
                    var d = Describe(u, accountId, e, new SyncEntryDetailData());
                    d.EntryId = id;
                    var single = e as SingleEntry; var range = e as RegularEntry;
                    if (single != null) d.Date = Iso(single.Date);
                    else
                    {
                        d.DateRangeKind = range.DateRangeKind.ToString(); d.Interval = range.Interval.ToString(); d.StartDate = Iso(range.StartDate);
                        d.EndDate = range.DateRangeKind == DateRangeKind.OpenEnd ? null : Iso(range.EndDate);
                        d.IndividualDates = (range.DateList ?? new List<DateTime>()).OrderBy(x => x).Select(Iso).ToArray();
                    }
                    d.Values = (e.ValueList ?? new List<Value>()).Select(v => new SyncEntryValueData
                    {
                        PropertyId = v.PropertyId, ValueType = v.ValueObject == null ? "null" : v.ValueObject.GetType().FullName,
                        Value = v.ValueObject is DateTime ? ((DateTime)v.ValueObject).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(v.ValueObject, CultureInfo.InvariantCulture)
                    }).ToArray();
                    items.Add(d);
                }
                return new EntryDiagnosticDetailsResult { Items = items.ToArray(), ItemErrors = new SyncDiagnosticItemError[0], RemainingEntryIds = new string[0], UnavailableEntryIds = missing.ToArray() };
            });
        }

        T Describe<T>(UserData u, string accountId, Entry e, T target) where T : SyncEntryData
        {
            target.AccountId = accountId; target.EntryId = e.Id; target.EntryType = e is SingleEntry ? "SingleEntry" : "RegularEntry"; target.Kind = e.Kind.ToString();
            target.Amount = Amount(u, e); target.Name = Text(DefaultValue(u, e, SimplePropertyKind.String)); target.CategoryId = Text(DefaultValue(u, e, SimplePropertyKind.Category));
            target.TransferAccountId = e.TransferAccountId; target.TransferEntryId = e.TransferEntryId;
            return target;
        }

        // ---- entry values and dates ----

        static bool IsBooking(Entry e) { return (e.Kind == EntryKind.Income || e.Kind == EntryKind.Expenditure) && (e is SingleEntry || e is RegularEntry); }
        static string Text(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture) ?? ""; }

        /// <summary>The value of a default property, found as the client finds it: a default
        /// SimpleProperty of the given kind, or for the amount the default AmountProperty.</summary>
        static object DefaultValue(UserData u, Entry e, SimplePropertyKind? kind)
        {
            var ids = new HashSet<string>(u.Properties.Values.Where(p => p.Kind == PropertyKind.DefaultProperty && (kind == null ? p is AmountProperty : (p as SimpleProperty)?.SimplePropertyKind == kind)).Select(p => p.Id));
            return e.ValueList?.FirstOrDefault(v => v != null && v.PropertyId != null && ids.Contains(v.PropertyId))?.ValueObject;
        }
        static double Amount(UserData u, Entry e) { var v = DefaultValue(u, e, null); return v == null ? 0 : Convert.ToDouble(v, CultureInfo.CurrentCulture); }
        static double Signed(UserData u, Entry e) { return e.Kind == EntryKind.Income ? Amount(u, e) : -Amount(u, e); }

        /// <summary>RegularEntry.getLastExistingDateTime: the last listed day, else EndDate.</summary>
        static DateTime LastDate(RegularEntry r)
        {
            return r.DateRangeKind != DateRangeKind.UnregularList ? r.EndDate : r.DateList != null && r.DateList.Count > 0 ? r.DateList.Max() : DateTime.Now;
        }

        /// <summary>The days an entry books on within [from, to], as RegularEntry.calculateCurrentDateInDateTimeRange
        /// steps them: by days, weeks, months (a start on the last or second-to-last day of a month
        /// stays there) or years, from StartDate to EndDate, open ends up to `to`.</summary>
        static List<DateTime> Occurrences(Entry e, DateTime from, DateTime to)
        {
            var days = new List<DateTime>();
            var single = e as SingleEntry;
            if (single != null) { if (from <= single.Date && single.Date <= to) days.Add(single.Date); return days; }
            var r = (RegularEntry)e;
            bool open = r.DateRangeKind == DateRangeKind.OpenEnd;
            if (open || r.DateRangeKind == DateRangeKind.SimpleInterval && r.StartDate < r.EndDate)
            {
                int i = (int)r.Interval, n = i >= 2 && i <= 6 ? new[] { 1, 7, 14, 21, 28 }[i - 2] : i >= 7 && i <= 12 ? i - 6 : i == 13 ? 1 : 0;
                if (n == 0) return days;
                DateTime start = r.StartDate, end = open || r.EndDate > to ? to : r.EndDate;
                int pin = i >= 7 && i <= 12 ? DateTime.DaysInMonth(start.Year, start.Month) - start.Day : 99;
                Func<DateTime, DateTime> pinned = d => pin <= 1 ? new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month) - pin) : d;
                for (DateTime d = start; d <= end; d = pinned(i <= 6 ? d.AddDays(n) : i == 13 ? d.AddYears(1) : d.AddMonths(n)))
                    if (d >= from) days.Add(pinned(d));
            }
            else if (r.DateRangeKind == DateRangeKind.UnregularList && r.DateList != null) days.AddRange(r.DateList.Where(d => from <= d && d <= to));
            else if (r.DateRangeKind == DateRangeKind.SimpleInterval && r.StartDate == r.EndDate && from <= r.StartDate && r.StartDate <= to) days.Add(r.StartDate);
            return days;
        }

        static string Md5(string input)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.Default.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // ---- reference pairs (V2) ----

        public ReferenceModeResult GetReferenceModeV2(string email, string password)
        {
            return Run(email, password, u => new ReferenceModeResult { Status = ReferencePairStatus.Success, State = u.Mode }, () => new ReferenceModeResult { Status = ReferencePairStatus.NotAuthorized });
        }
        /// <summary>Compare-and-set: the mode changes only if the client still knows the current one.</summary>
        public ReferenceModeResult ResolveReferenceModeV2(string email, string password, ReferenceModeRequest request)
        {
            return Run(email, password, u =>
            {
                if (request == null || !PairRules.SameMode(request.Expected, u.Mode))
                    return new ReferenceModeResult { Status = request != null && u.Mode.Transfer == request.Transfer ? ReferencePairStatus.AlreadyApplied : ReferencePairStatus.Conflict, State = u.Mode };
                u.Mode = new ReferenceModeState { Transfer = request.Transfer, Updated = DateTime.UtcNow };
                return new ReferenceModeResult { Status = ReferencePairStatus.Success, State = u.Mode };
            }, () => new ReferenceModeResult { Status = ReferencePairStatus.NotAuthorized }, true);
        }
        public ReferenceEntryResult ReadReferenceEntryV2(string email, string password, string accountId, string entryId)
        {
            return Run(email, password, u => new ReferenceEntryResult { Status = ReferencePairStatus.Success, Entry = PairRules.ToData(Lookup(In(u.Entries, accountId), entryId)) }, () => new ReferenceEntryResult { Status = ReferencePairStatus.NotAuthorized });
        }
        /// <summary>Canonical keys of the stored entries that refer to another entry, 250 a page in
        /// key order; afterEntryId is the previous page's NextCursor.</summary>
        public ReferencePairPage ListReferencePairsV2(string email, string password, string afterEntryId)
        {
            return Run(email, password, u =>
            {
                string after = "";
                if (!string.IsNullOrEmpty(afterEntryId) && !pairCursors.TryGetValue(afterEntryId, out after)) return new ReferencePairPage { Status = ReferencePairStatus.WriteFailed };
                var keys = new SortedDictionary<string, ReferencePairKey>(StringComparer.OrdinalIgnoreCase);
                foreach (var e in u.Entries.Values.SelectMany(x => x.Values).Select(PairRules.ToData).Where(PairRules.HasReference))
                {
                    try { var k = PairRules.Key(e); keys[k.FirstEntryId + "/" + k.SecondEntryId] = k; } catch (ArgumentException) { }
                }
                var page = keys.Where(k => string.Compare(k.Key, after, StringComparison.OrdinalIgnoreCase) > 0).Take(251).ToList();
                var result = new ReferencePairPage { Status = ReferencePairStatus.Success, Keys = page.Take(250).Select(k => k.Value).ToList() };
                if (page.Count > 250) pairCursors[result.NextCursor = Guid.NewGuid().ToString()] = page[249].Key;
                return result;
            }, () => new ReferencePairPage { Status = ReferencePairStatus.NotAuthorized });
        }
        public ReferencePairResult ReadReferencePairV2(string email, string password, ReferencePairKey key)
        {
            return Run(email, password, u =>
            {
                try { PairRules.ValidateKey(key); return new ReferencePairResult { Status = ReferencePairStatus.Success, State = State(u, key) }; }
                catch (ArgumentException e) { return new ReferencePairResult { Status = ReferencePairStatus.InvalidPair, Reason = e.Message }; }
            }, () => new ReferencePairResult { Status = ReferencePairStatus.NotAuthorized });
        }
        /// <summary>Writes both ends into the entry store when ReferencePairRules.CheckExpected allows it.</summary>
        public ReferencePairResult SyncReferencedEntryPairV2(string email, string password, ReferencePairRequest request)
        {
            return Run(email, password, u =>
            {
                var key = request?.Key;
                try { PairRules.ValidateKey(key); } catch (ArgumentException) { return new ReferencePairResult { Status = ReferencePairStatus.InvalidPair }; }
                if (request.First == null || request.Second == null || !PairRules.SameId(request.First.Id, key.FirstEntryId) || !PairRules.SameId(request.First.AccountId, key.FirstAccountId)
                    || !PairRules.SameId(request.Second.Id, key.SecondEntryId) || !PairRules.SameId(request.Second.AccountId, key.SecondAccountId))
                    return new ReferencePairResult { Status = ReferencePairStatus.InvalidPair, Reason = "The entries do not match the key." };
                try
                {
                    var status = PairRules.CheckExpected(request, State(u, key));
                    if (status == ReferencePairStatus.Success)
                        foreach (var side in new[] { request.First, request.Second })
                        {
                            var entries = In(u.Entries, side.AccountId);
                            Remove(entries, side.Id);
                            entries[side.Id] = PairRules.ToEntry(side);
                        }
                    return new ReferencePairResult { Status = status, State = State(u, key) };
                }
                catch (ArgumentException e) { return new ReferencePairResult { Status = ReferencePairStatus.InvalidPair, Reason = e.Message }; }
            }, () => new ReferencePairResult { Status = ReferencePairStatus.NotAuthorized }, true);
        }
        ReferencePairState State(UserData u, ReferencePairKey key)
        {
            var first = PairRules.ToData(Lookup(In(u.Entries, key.FirstAccountId), key.FirstEntryId));
            var second = PairRules.ToData(Lookup(In(u.Entries, key.SecondAccountId), key.SecondEntryId));
            Func<string, bool> deleted = id => u.Deleted.Any(d => (d.DatamodelObjectType == DatamodelObjectType.SingleEntry || d.DatamodelObjectType == DatamodelObjectType.RegularEntry) && PairRules.SameId(d.Id, id));
            return new ReferencePairState { First = first, Second = second, FirstStamp = PairRules.Stamp(first), SecondStamp = PairRules.Stamp(second), FirstDeleted = deleted(key.FirstEntryId), SecondDeleted = deleted(key.SecondEntryId), Mode = u.Mode };
        }
    }
}
