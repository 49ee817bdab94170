/*
 * Reads, lists and atomically rewrites pairs of linked entries kept in an in-memory XML document
 * whose element and attribute names are looked up through cryptor.encryptText and whose attribute
 * values are read back through cryptor.decryptText. Every public method holds _threadLock while it
 * touches currentWELTATRODocument, so reads never see a half-staged write. ApplyReferencePairV2
 * validates the request and compares it with the pair's current state. It then edits a deep clone,
 * re-reads the clone to confirm both entries round-trip, and prepares in-memory account cache
 * updates. Only then does it swap the clone in and run those updates. The audit-mode attribute on
 * the root element records which transfer mode the pairs were last audited under.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MyMicroBalance.Datamodel;
using System.Diagnostics;
using System.Globalization;
using MyMicroBalance.Function.Localisation;
using System.Xml.Serialization;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.IO.Config;
using Infragistics.Win.Touch;
using System.Reflection;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Data;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.Function.IO.Datasource
{
    public partial class XmlFilesource : CommonDatasource
    {
        
        #region FIELDS
        
        /// <summary>
        /// Live document that every reader and writer here uses; ApplyReferencePairV2 replaces it
        /// wholesale with a staged clone instead of editing it in place.
        /// </summary>
        private XmlDocument currentWELTATRODocument;
        /// <summary>
        /// Replaced together with currentWELTATRODocument on a successful pair write, so both
        /// always refer to the same document.
        /// </summary>
        private XPathNavigator currentWELTATRONavigator;
        private XmlFilemanager parentFileManager;
        /// <summary>
        /// Supplies the transferReferencedEntries setting and the transfer flag reported in
        /// ReferencePairState.Mode.
        /// </summary>
        private Parameter param;
        
        private MyMicroBalance.Datamodel.Property amountProperty;
        /// <summary>
        /// Property IDs whose stored value text ReadReferenceEntryV2 parses as double with the
        /// datamodel culture.
        /// </summary>
        private List<string> doubleCheckPropertyIdList;
        /// <summary>
        /// Property IDs whose stored value text ReadReferenceEntryV2 parses as DateTime; IDs in
        /// neither list keep the raw decrypted string.
        /// </summary>
        private List<string> dateTimeCheckPropertyIdList;

        private XmlFileIdManipulator xmlFileIdManipulator;

        #endregion
        
        
        
        #region PUBLIC METHODS
        
        /// <summary>
        /// Returns one entry of a uniquely matched account plus its optional fingerprint, which is
        /// empty when the attribute is absent; a zero or duplicate account match throws
        /// InvalidOperationException.
        /// </summary>
        public ReferencePairEntryData ReadReferenceEntryV2(string accountId, string entryId)
        {
            lock (_threadLock)
            {
                XmlElement acc = ReferenceAccountV2(currentWELTATRODocument, accountId);
                XmlElement element = FindReferenceEntryV2(acc, entryId);
                ReferencePairEntryData data = ReferencePairEntryData.FromEntry(ReadReferenceEntryV2(element, accountId));
                if (data != null)
                    data.Fingerprint = ReferenceAttributeV2(element, "fingerprint", false);
                return data;
            }
        }

        /// <summary>
        /// Walks every SingleEntry and RegularEntry under every account and keeps the entries that
        /// ReferencePairRules says carry a reference. Transfer attributes are optional and read as
        /// empty when absent, while account and entry IDs are required.
        /// </summary>
        public List<ReferencePairKey> ListReferencePairsV2()
        {
            lock (_threadLock)
            {
                // Keys are compared ignoring case, so two entries that yield the same first and
                // second entry IDs collapse into one result, with the later one winning.
                Dictionary<string, ReferencePairKey> keys = new Dictionary<string, ReferencePairKey>(StringComparer.OrdinalIgnoreCase);
                foreach (XmlElement acc in currentWELTATRODocument.DocumentElement.SelectNodes(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account")))
                {
                    foreach (XmlElement element in acc.SelectNodes(".//" + cryptor.encryptText("SingleEntry") + " | .//" + cryptor.encryptText("RegularEntry")))
                    {
                        ReferencePairEntryData data = new ReferencePairEntryData {
                            AccountId = ReferenceAttributeV2(acc, "id"),
                            Id = ReferenceAttributeV2(element, "id"),
                            TransferAccountId = ReferenceAttributeV2(element, "transferAccountId", false),
                            TransferEntryId = ReferenceAttributeV2(element, "transferEntryId", false)
                        };
                        if (ReferencePairRules.HasReference(data))
                        {
                            ReferencePairKey key = ReferencePairRules.Key(data);
                            keys[key.FirstEntryId + "/" + key.SecondEntryId] = key;
                        }
                    }
                }
                return keys.Values.ToList();
            }
        }

        /// <summary>
        /// Returns true unless the stored mode equals transfer.ToString(). A missing attribute
        /// reads as empty, so a document never audited, or reset by RequireReferencePairAuditV2,
        /// always reports that an audit is needed.
        /// </summary>
        public bool ReferencePairAuditRequiredV2(bool transfer)
        {
            lock (_threadLock)
            {
                string value = ReferenceAttributeV2(currentWELTATRODocument.DocumentElement, "referencePairAuditModeV2", false);
                return value != transfer.ToString();
            }
        }

        /// <summary>
        /// Stores the mode as the bool's string form ("True" or "False"), which is exactly what
        /// ReferencePairAuditRequiredV2 compares against.
        /// </summary>
        public void CompleteReferencePairAuditV2(bool transfer)
        {
            lock (_threadLock)
                currentWELTATRODocument.DocumentElement.SetAttribute(cryptor.encryptText("referencePairAuditModeV2"), cryptor.encryptText(transfer.ToString()));
        }

        /// <summary>
        /// Removing the attribute makes the next ReferencePairAuditRequiredV2 call return true for
        /// either mode.
        /// </summary>
        public void RequireReferencePairAuditV2()
        {
            lock (_threadLock)
                currentWELTATRODocument.DocumentElement.RemoveAttribute(cryptor.encryptText("referencePairAuditModeV2"));
        }

        /// <summary>
        /// Rebuilds the precalculated monthly balances of one account over the span covered by its
        /// entries: each single entry's date, and the first and last existing dates of each regular
        /// entry. Every exception is traced by type name only and reported as false.
        /// </summary>
        public bool RecalculateReferencePairBalancesV2(string accountId)
        {
            lock (_threadLock)
            {
                try
                {
                    XmlElement account = ReferenceAccountV2(currentWELTATRODocument, accountId);
                    List<DateTime> relevantDates = new List<DateTime>();
                    foreach (XmlElement single in account.SelectNodes(".//" + cryptor.encryptText("SingleEntry")))
                        relevantDates.Add(ReferenceDateV2(single, "date"));
                    foreach (XmlElement element in account.SelectNodes(".//" + cryptor.encryptText("RegularEntry")))
                    {
                        RegularEntry regular = (RegularEntry)ReadReferenceEntryV2(element, accountId);
                        relevantDates.Add(regular.getFirstExistingDateTime());
                        relevantDates.Add(regular.getLastExistingDateTime());
                    }

                    // The old balances are deleted before the range is known, so an account with
                    // no entries ends with no precalculated balances and still returns true.
                    if (!deletePrecalculatedMonthlyBalancesByAccount(accountId))
                        return false;
                    if (relevantDates.Count == 0)
                        return true;
                    DateTime minimum = relevantDates.Min();
                    DateTime maximum = relevantDates.Max();
                    // The range starts on January 1 of the earliest year. For example, if the
                    // earliest date falls in May of year Y, recalculation starts at the beginning
                    // of Y and runs to the latest date.
                    return precalculateMonthlyBalanceByDateRange(
                        new DateTime(minimum.Year, 1, 1), maximum, accountId, datamodel);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Reference pair balance calculation failed: {0}", new object[] { ex.GetType().Name });
                    return false;
                }
            }
        }

        /// <summary>
        /// ValidateKey runs before the read, so a bad key fails before any document lookup.
        /// </summary>
        public ReferencePairState ReadReferencePairV2(ReferencePairKey key)
        {
            lock (_threadLock)
            {
                ReferencePairRules.ValidateKey(key);
                return ReadReferencePairDocumentV2(currentWELTATRODocument, key);
            }
        }

        /// <summary>
        /// Writes both entries of a pair as one unit. Any ArgumentException in the try block
        /// becomes InvalidPair, and every other exception becomes WriteFailed. In both cases the
        /// live document and account caches are left as they were, because the swap and cache
        /// commits are the last steps.
        /// </summary>
        public ReferencePairResult ApplyReferencePairV2(ReferencePairRequest request)
        {
            lock (_threadLock)
            {
                try
                {
                    if (request == null || request.ExpectedMode == null)
                        throw new ArgumentException("Complete pair request required.");
                    // Looked up before the entry null check, so a missing default amount property
                    // fails here first.
                    string amountId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id;
                    if (request.First == null || request.Second == null)
                        throw new ArgumentException("Both entries required.");
                    // Both ownership checks run against the live document. An entry ID found under
                    // any other account is rejected as an invalid pair.
                    RequireUniqueReferenceOwnerV2(request.First);
                    RequireUniqueReferenceOwnerV2(request.Second);
                    Entry first = request.First.ToEntry(datamodel);
                    Entry second = request.Second.ToEntry(datamodel);
                    ReferencePairRules.ValidatePair(request.Key, first, second, request.ExpectedMode.Transfer, amountId);
                    ReferencePairState current = ReadReferencePairDocumentV2(currentWELTATRODocument, request.Key);
                    // Optimistic concurrency step: if the stored pair no longer matches what the
                    // caller expected, the current state is returned with the conflict status and
                    // nothing is written.
                    ReferencePairStatus conflict = ReferencePairRules.CheckExpected(request, current);
                    if (conflict != ReferencePairStatus.Success)
                        return new ReferencePairResult { Status = conflict, State = current };

                    // All edits go to a deep clone so the live document is only replaced after
                    // both entries are staged and checked. Any exception before the swap below
                    // leaves currentWELTATRODocument untouched.
                    XmlDocument staged = (XmlDocument)currentWELTATRODocument.CloneNode(true);
                    StageReferenceEntryV2(staged, first);
                    // Hook reporting how many steps have completed. An exception thrown from an
                    // override is caught as WriteFailed, and the live document is untouched
                    // because the swap comes later.
                    ReferencePairWriteCheckpointV2(1);
                    StageReferenceEntryV2(staged, second);
                    ReferencePairWriteCheckpointV2(2);
                    // Re-reading from the staged clone proves that the serialized XML parses back
                    // to the same stamps the request describes.
                    ReferencePairState stagedState = ReadReferencePairDocumentV2(staged, request.Key);
                    if (stagedState.FirstStamp != ReferencePairRules.Stamp(request.First, true) ||
                        stagedState.SecondStamp != ReferencePairRules.Stamp(request.Second, true))
                        throw new InvalidOperationException("The complete pair did not round-trip through XML.");
                    // The cache updates are built before the swap but not applied yet. A failure
                    // here, for example an account that is not loaded, aborts while document and
                    // cache still agree.
                    Action commitFirstCache = PrepareReferenceCacheV2(stagedState.First.ToEntry(datamodel),
                        ReferenceDateV2(ReferenceAccountV2(staged, stagedState.First.AccountId), "updated"));
                    Action commitSecondCache = PrepareReferenceCacheV2(stagedState.Second.ToEntry(datamodel),
                        ReferenceDateV2(ReferenceAccountV2(staged, stagedState.Second.AccountId), "updated"));
                    string body = DateTime.UtcNow.ToString(
                        MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
                    staged.DocumentElement.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(body));
                    // Reports 3 once the root updated stamp is written, the last change made
                    // before the swap.
                    ReferencePairWriteCheckpointV2(3);
                    // The navigator is created before either field is assigned, so no exception
                    // can leave the document and navigator out of step.
                    XPathNavigator stagedNavigator = staged.CreateNavigator();
                    currentWELTATRODocument = staged;
                    currentWELTATRONavigator = stagedNavigator;
                    commitFirstCache();
                    commitSecondCache();
                    return new ReferencePairResult { Status = ReferencePairStatus.Success, State = stagedState };
                }
                catch (ArgumentException)
                {
                    return new ReferencePairResult { Status = ReferencePairStatus.InvalidPair, Reason = "InvalidPair" };
                }
                catch (Exception ex)
                {
                    Trace.TraceError("XML reference-pair write failed: {0}", new object[] { ex.GetType().Name });
                    return new ReferencePairResult { Status = ReferencePairStatus.WriteFailed, Reason = "LocalWriteFailed" };
                }
            }
        }
        #endregion

        
        #region PRIVATE METHODS
        /// <summary>
        /// Intentionally empty; subclasses may override it to observe or interrupt the write after
        /// each staging step.
        /// </summary>
        protected virtual void ReferencePairWriteCheckpointV2(int completedEntries)
        {
        }

        /// <summary>
        /// Scans every account except the entry's own. An entry with the same ID elsewhere throws
        /// ArgumentException; more than one match inside a single account throws
        /// InvalidOperationException from FindReferenceEntryV2.
        /// </summary>
        private void RequireUniqueReferenceOwnerV2(ReferencePairEntryData entry)
        {
            foreach (XmlElement account in currentWELTATRODocument.DocumentElement.SelectNodes(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account")))
            {
                if (!ReferencePairRules.SameId(ReferenceAttributeV2(account, "id", true), entry.AccountId) &&
                    FindReferenceEntryV2(account, entry.Id) != null)
                    throw new ArgumentException("Entry ID belongs to a different account.");
            }
        }

        /// <summary>
        /// Builds a snapshot of both sides of the pair from the given document, which may be the
        /// live one or a staged clone. Each account must match uniquely. A missing entry is passed
        /// to FromEntry as null, and its fingerprint is read only when the resulting data is
        /// non-null.
        /// </summary>
        private ReferencePairState ReadReferencePairDocumentV2(XmlDocument document, ReferencePairKey key)
        {
            if (document == null)
                throw new InvalidOperationException("No XML document loaded.");
            XmlElement firstAccount = ReferenceAccountV2(document, key.FirstAccountId);
            XmlElement secondAccount = ReferenceAccountV2(document, key.SecondAccountId);
            Entry first = ReadReferenceEntryV2(FindReferenceEntryV2(firstAccount, key.FirstEntryId), key.FirstAccountId);
            Entry second = ReadReferenceEntryV2(FindReferenceEntryV2(secondAccount, key.SecondEntryId), key.SecondAccountId);
            // Only this setting's Updated value is used; the transfer flag itself comes from
            // param.TransferReferencedEntries.
            Setting mode = param.getParameterSettingByName("transferReferencedEntries");
            ReferencePairEntryData firstData = ReferencePairEntryData.FromEntry(first);
            ReferencePairEntryData secondData = ReferencePairEntryData.FromEntry(second);
            if (firstData != null)
                firstData.Fingerprint = ReferenceAttributeV2(FindReferenceEntryV2(firstAccount, key.FirstEntryId), "fingerprint", false);
            if (secondData != null)
                secondData.Fingerprint = ReferenceAttributeV2(FindReferenceEntryV2(secondAccount, key.SecondEntryId), "fingerprint", false);
            return new ReferencePairState {
                First = firstData,
                Second = secondData,
                FirstStamp = ReferencePairRules.Stamp(firstData, false), SecondStamp = ReferencePairRules.Stamp(secondData, false),
                FirstDeleted = ReferenceDeletedV2(document, key.FirstEntryId, key.FirstAccountId),
                SecondDeleted = ReferenceDeletedV2(document, key.SecondEntryId, key.SecondAccountId),
                Mode = new ReferenceModeState { Transfer = param.TransferReferencedEntries, Updated = mode.Updated }
            };
        }

        /// <summary>
        /// Requires exactly one account under the account list whose required id matches by
        /// ReferencePairRules.SameId; zero or several matches throw.
        /// </summary>
        private XmlElement ReferenceAccountV2(XmlDocument document, string accountId)
        {
            XmlElement[] matches = document.DocumentElement.SelectNodes(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account")).Cast<XmlElement>()
                .Where(delegate(XmlElement candidate) { return ReferencePairRules.SameId(ReferenceAttributeV2(candidate, "id", true), accountId); }).ToArray();
            if (matches.Length != 1)
                throw new InvalidOperationException("Unique local account required.");
            return matches[0];
        }

        /// <summary>
        /// Searches all descendant single and regular entries of the account. No match returns
        /// null, and several matches throw instead of picking one.
        /// </summary>
        private XmlElement FindReferenceEntryV2(XmlElement account, string entryId)
        {
            XmlElement[] matches = account.SelectNodes(".//" + cryptor.encryptText("SingleEntry") + " | .//" + cryptor.encryptText("RegularEntry")).Cast<XmlElement>()
                .Where(delegate(XmlElement candidate) { return ReferencePairRules.SameId(ReferenceAttributeV2(candidate, "id", true), entryId); }).ToArray();
            if (matches.Length > 1)
                throw new InvalidOperationException("Ambiguous local entry ID.");
            return matches.SingleOrDefault();
        }

        /// <summary>
        /// True when any DeletedObject anywhere in the document has an id matching the entry ID or
        /// the account ID, so a deleted account marks its entries as deleted too.
        /// </summary>
        private bool ReferenceDeletedV2(XmlDocument document, string id, string accountId)
        {
            return document.GetElementsByTagName(cryptor.encryptText("DeletedObject")).Cast<XmlElement>().Any(delegate(XmlElement element)
            {
                return ReferencePairRules.SameId(ReferenceAttributeV2(element, "id"), id) ||
                    ReferencePairRules.SameId(ReferenceAttributeV2(element, "id"), accountId);
            });
        }

        /// <summary>
        /// Rebuilds a SingleEntry or RegularEntry from its XML, or returns null for a null element.
        /// The element's name decides the type; any non-single element is treated as regular and
        /// must contain a DateRange.
        /// </summary>
        private Entry ReadReferenceEntryV2(XmlElement element, string accountId)
        {
            if (element == null)
                return null;
            string id = ReferenceAttributeV2(element, "id", true);
            List<Value> values = new List<Value>();
            foreach (XmlElement value in element.SelectNodes(cryptor.encryptText("ValueList") + "/" + cryptor.encryptText("value")))
            {
                string propertyId = ReferenceAttributeV2(value, "propertyId");
                string raw = ReferenceAttributeV2(value, "valueObject");
                object restored = raw;
                if (doubleCheckPropertyIdList.Contains(propertyId))
                    restored = double.Parse(raw, MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
                else if (dateTimeCheckPropertyIdList.Contains(propertyId))
                    restored = DateTime.Parse(raw, MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
                values.Add(new Value(restored, propertyId));
            }
            // Enum.Parse throws on text that names no EntryKind member, which ApplyReferencePairV2
            // reports as an invalid pair.
            EntryKind kind = (EntryKind)Enum.Parse(typeof(EntryKind), ReferenceAttributeV2(element, "kind"));
            DateTime created = ReferenceDateV2(element, "creationDate");
            DateTime updated = ReferenceDateV2(element, "updated");
            string transferAccountId = ReferenceAttributeV2(element, "transferAccountId", false);
            string transferEntryId = ReferenceAttributeV2(element, "transferEntryId", false);
            string longitude = ReferenceAttributeV2(element, "longitude", false);
            string latitude = ReferenceAttributeV2(element, "latitude", false);
            if (element.Name == cryptor.encryptText("SingleEntry"))
                return new SingleEntry(accountId, values, kind, id, created, updated,
                    ReferenceDateV2(element, "date"), transferAccountId, transferEntryId, longitude, latitude, datamodel);
            XmlElement range = (XmlElement)element.SelectSingleNode(cryptor.encryptText("DateRange"));
            if (range == null)
                throw new InvalidOperationException("Missing date range.");
            // The explicit day list is read in document order; an empty DateList yields an empty
            // list rather than an error.
            List<DateTime> days = range.SelectNodes(cryptor.encryptText("DateList") + "/" + cryptor.encryptText("DateUnit")).Cast<XmlElement>()
                .Select(delegate(XmlElement day) { return ReferenceDateV2(day, "date"); }).ToList();
            DateRangeKind rangeKind = (DateRangeKind)Enum.Parse(typeof(DateRangeKind), ReferenceAttributeV2(range, "kind"));
            Interval interval = (Interval)Enum.Parse(typeof(Interval), ReferenceAttributeV2(range, "interval"));
            DateRange parsedRange = new DateRange(ReferenceDateV2(range, "startDate"), ReferenceDateV2(range, "endDate"), interval, days, rangeKind);
            parsedRange.Kind = rangeKind;
            return new RegularEntry(accountId, values, kind, id, created, updated, parsedRange, transferAccountId, transferEntryId, longitude, latitude, datamodel);
        }

        /// <summary>
        /// Moves an entry into its correct place in the staged document. Any old copy is removed
        /// from wherever it sits under the account. A single entry is filed under year and month
        /// containers for its current date, so a changed date relocates it. A regular entry goes
        /// under the regular-entries container.
        /// </summary>
        private void StageReferenceEntryV2(XmlDocument staged, Entry entry)
        {
            XmlElement account = ReferenceAccountV2(staged, entry.AccountId);
            XmlElement old = FindReferenceEntryV2(account, entry.Id);
            if (old != null)
                old.ParentNode.RemoveChild(old);
            XmlElement container = (XmlElement)account.SelectSingleNode(cryptor.encryptText("Entries"));
            if (container == null)
                throw new InvalidOperationException("Missing entries container.");
            XmlElement parent;
            XmlElement serialized;
            SingleEntry single = entry as SingleEntry;
            if (single != null)
            {
                parent = (XmlElement)container.SelectSingleNode(cryptor.encryptText("SingleEntries"));
                if (parent == null)
                    throw new InvalidOperationException("Missing single entries container.");
                // Year and month containers are created on demand, so the first entry of a new
                // month succeeds.
                parent = ReferenceDateContainerV2(parent, "Year", single.Date.Year);
                parent = ReferenceDateContainerV2(parent, "Month", single.Date.Month);
                serialized = createSingleEntryElement(single);
            }
            else
            {
                parent = (XmlElement)container.SelectSingleNode(cryptor.encryptText("RegularEntries"));
                serialized = createRegularEntryElement((RegularEntry)entry);
            }
            if (parent == null || serialized == null)
                throw new InvalidOperationException("Incomplete entry serialization.");
            // ImportNode makes a deep copy owned by the staged document, which is the node
            // actually appended.
            parent.AppendChild(staged.ImportNode(serialized, true));
            string body = DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
            account.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(body));
            // For single entries, the month container and its parent year container get the same
            // updated stamp as the account.
            if (single != null)
            {
                parent.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(body));
                ((XmlElement)parent.ParentNode).SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(body));
            }
        }

        /// <summary>
        /// Returns the child container whose number attribute equals the invariant-culture text of
        /// number, or appends a new one. Matching is by exact string: month 3 compares as "3", so a
        /// container stored as "03" would not match and a second container would be created.
        /// </summary>
        private XmlElement ReferenceDateContainerV2(XmlElement parent, string tag, int number)
        {
            string value = number.ToString(CultureInfo.InvariantCulture);
            XmlElement[] matches = parent.SelectNodes(cryptor.encryptText(tag)).Cast<XmlElement>()
                .Where(delegate(XmlElement element) { return ReferenceAttributeV2(element, "number") == value; }).ToArray();
            if (matches.Length > 1)
                throw new InvalidOperationException("Ambiguous date container.");
            if (matches.Length == 1)
                return matches[0];
            XmlElement created = parent.OwnerDocument.CreateElement(cryptor.encryptText(tag));
            created.SetAttribute(cryptor.encryptText("number"), cryptor.encryptText(value));
            parent.AppendChild(created);
            return created;
        }

        /// <summary>
        /// Looks up the attribute under its encrypted name and returns the decrypted value. A
        /// missing required attribute throws InvalidOperationException, while a missing optional
        /// one returns an empty string.
        /// </summary>
        private string ReferenceAttributeV2(XmlElement element, string name, bool required = true)
        {
            string encrypted = cryptor.encryptText(name);
            if (!element.HasAttribute(encrypted))
            {
                if (required)
                    throw new InvalidOperationException("Missing XML entry attribute.");
                return string.Empty;
            }
            return cryptor.decryptText(element.GetAttribute(encrypted));
        }

        /// <summary>
        /// Uses ParseExact with the shared base date format and datamodel culture; a missing
        /// attribute or text in any other format throws.
        /// </summary>
        private DateTime ReferenceDateV2(XmlElement element, string name)
        {
            return DateTime.ParseExact(ReferenceAttributeV2(element, name), MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
        }

        /// <summary>
        /// Builds replacement lists for the entry's loaded account without touching the current
        /// ones: every list drops items with the entry's ID and null lists count as empty. The
        /// returned action only assigns the prepared lists and the updated stamp, so it can run
        /// after the document swap.
        /// </summary>
        private Action PrepareReferenceCacheV2(Entry entry, DateTime accountUpdated)
        {
            Account account = datamodel.getAccountFromAccountList(entry.AccountId);
            if (account == null)
                throw new InvalidOperationException("Local account is not loaded.");
            List<RegularEntry> regular = (account.RegularEntryList ?? new List<RegularEntry>())
                .Where(delegate(RegularEntry item) { return !ReferencePairRules.SameId(item.Id, entry.Id); }).ToList();
            List<SingleEntry> income = (account.SingleIncomeList ?? new List<SingleEntry>())
                .Where(delegate(SingleEntry item) { return !ReferencePairRules.SameId(item.Id, entry.Id); }).ToList();
            List<SingleEntry> expense = (account.SingleExpendituresList ?? new List<SingleEntry>())
                .Where(delegate(SingleEntry item) { return !ReferencePairRules.SameId(item.Id, entry.Id); }).ToList();
            if (entry is RegularEntry)
                regular.Add((RegularEntry)entry);
            else
            {
                SingleEntry single = (SingleEntry)entry;
                // A single entry outside the account's loaded date range, inclusive at both ends,
                // is only removed from the cache and not re-added. Income-kind entries go to the
                // income list, and every other kind goes to expenditures.
                if (single.Date >= account.LoadedDateRangeStartDate && single.Date <= account.LoadedDateRangeEndDate)
                    (single.Kind == EntryKind.Income ? income : expense).Add(single);
            }
            return delegate { account.RegularEntryList = regular; account.SingleIncomeList = income; account.SingleExpendituresList = expense; account.Updated = accountUpdated; };
        }
        #endregion
    }
}
