/*
 * Keeps a financial data file as an in-memory XML document and handles its loading, timestamp
 * queries, account deletion and the repair of entries whose ids appear twice. The constructors
 * store their collaborators and load the document, either the one passed in or one read from the
 * file path, before any other member runs. Each method that reads or writes the document takes
 * `_threadLock`, and `currentWELTATRODocument` and `currentWELTATRONavigator` hold the state they
 * share. The duplicate-id repair is a two-step protocol: `ReadDuplicateEntryRepairSnapshots`
 * captures what the file holds for a set of ids, and `CommitDuplicateEntryRepair` re-reads that
 * state and applies changes only if it still matches. Operations on users, sharing and individual
 * parameters are not supported here and throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.IO.Datasource {
    /// <summary>
    /// This class is responsible for loading and storing data retrieved from XML files.
    /// </summary>
    public partial class XmlFilesource : CommonDatasource {

        /// <summary>
        /// Builds one snapshot per requested id by scanning every single and regular entry of every
        /// account in the live document. Each snapshot collects the entries carrying that id, a
        /// flag marking the id as unsafe to rewrite, and a stamp of their raw XML. Ids that match
        /// nothing come back with no entries and an empty stamp. `ToDictionary` throws if `ids`
        /// holds two strings that differ only in case, because the keys are compared ignoring case.
        /// </summary>
        public List<Synchronize.DuplicateEntryRepairSnapshot> ReadDuplicateEntryRepairSnapshots(
            System.Collections.Generic.ISet<string> ids)
        {
            // `CommitDuplicateEntryRepair` calls this while it already holds the same lock, which
            // works because `lock` is re-entrant on the owning thread.
            lock (_threadLock) {
                // Every requested id gets a snapshot up front, so later lookups by a requested id
                // cannot miss, even when the id is absent from the file.
                var byId = ids.ToDictionary(id => id, id => new Synchronize.DuplicateEntryRepairSnapshot { Id = id }, StringComparer.OrdinalIgnoreCase);
                // Collects one "accountId:OuterXml" string per matching entry; these are later
                // turned into the stamp that detects any change to those elements.
                var fingerprint = ids.ToDictionary(id => id, id => new List<string>(), StringComparer.OrdinalIgnoreCase);
                // Element and attribute names go through `cryptor.encryptText` before they are
                // used in XPath, so queries match the names in the form the document stores them.
                foreach (System.Xml.XmlElement account in currentWELTATRODocument.DocumentElement.SelectNodes(
                    cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account"))) {
                    var accountId = ReferenceAttributeV2(account, "id", true);
                    foreach (System.Xml.XmlElement entry in account.SelectNodes(
                        ".//" + cryptor.encryptText("SingleEntry") + " | .//" + cryptor.encryptText("RegularEntry"))) {
                        Synchronize.DuplicateEntryRepairSnapshot target;
                        var id = ReferenceAttributeV2(entry, "id", true);
                        // An entry elsewhere whose transfer link points at a requested id marks
                        // that id unsafe, because changing the id would break the link. This check
                        // runs before the id filter, so it applies even when the referring entry
                        // is not one of the requested ids.
                        if (byId.TryGetValue(ReferenceAttributeV2(entry, "transferEntryId", false), out target)) {
                            target.Unsafe = true;
                        }
                        // Only entries whose own id was requested are collected; all others were
                        // needed just for the transfer-link check above.
                        if (!byId.TryGetValue(id, out target)) {
                            continue;
                        }
                        var data = Synchronize.ReferencePairs.ReferencePairEntryData.FromEntry(ReadReferenceEntryV2(entry, accountId));
                        var owner = datamodel.getAccountFromAccountList(accountId);
                        // The flag is OR-ed with its earlier value, so a mark set by a link check
                        // is never cleared. An id is unsafe if any copy is a regular entry,
                        // carries a reference, belongs to an account that is not loaded or is
                        // shared from elsewhere, is recorded as deleted, or equals the startup
                        // value id.
                        target.Unsafe |= data.Regular || Synchronize.ReferencePairs.ReferencePairRules.HasReference(data) ||
                            owner == null || owner.SharedFrom != null || ReferenceDeletedV2(currentWELTATRODocument, id, accountId) ||
                            Synchronize.DuplicateEntryRepair.Same(param.getStartUpValueId(), id);
                        target.Entries.Add(data);
                        fingerprint[id].Add(accountId + ":" + entry.OuterXml);
                    }
                }
                // The strings are sorted before joining, so the stamp does not depend on document
                // order. For example, copies in accounts B and A give "A:<...>\nB:<...>" either
                // way.
                foreach (var s in byId.Values) {
                    s.XmlStamp = string.Join("\n", fingerprint[s.Id].OrderBy(s2 => s2, StringComparer.Ordinal));
                }
                return byId.Values.ToList();
            }
        }

        /// <summary>
        /// Atomically gives duplicated single entries their replacement ids in the local file.
        /// Every change is verified against the current file content before persistence.
        /// </summary>
        public bool CommitDuplicateEntryRepair(IList<Synchronize.DuplicateEntryRepairChange> changes) {
            // The whole validate-and-write sequence runs under one lock, so no other locked
            // operation can change the document between the checks and the file replacement.
            lock (_threadLock) {
                // Set once the temporary file name is chosen, so the finally block knows whether
                // there is a leftover file to remove.
                string temp = null;
                try {
                    // A null or empty change list commits nothing and reports false.
                    if (changes == null || changes.Count == 0) {
                        return false;
                    }
                    // Expected ids are compared ignoring case. Two changes for "A" and "a" give a
                    // set of 1 against a count of 2, so the request is rejected.
                    var original = new HashSet<string>(changes.Select(c => c.Expected.Id), StringComparer.OrdinalIgnoreCase);
                    if (original.Count != changes.Count) {
                        return false;
                    }
                    // Re-reads the current state instead of trusting what the caller captured
                    // earlier, so edits made since the snapshot was taken are detected.
                    var snapshots = ReadDuplicateEntryRepairSnapshots(original);
                    var actual = snapshots.ToDictionary(s => s.Id, StringComparer.OrdinalIgnoreCase);
                    foreach (var change in changes) {
                        // This lookup cannot miss, because the snapshot dictionary was built from
                        // exactly these expected ids.
                        var s = actual[change.Expected.Id];
                        // A change is accepted only for a real duplicate. The id must occur in
                        // exactly two entries, none of its conditions may be unsafe, the XML stamp
                        // must equal the one the caller saw, and one of the two entries must match
                        // the owner content.
                        if (s.Unsafe || s.Entries.Count != 2 || s.XmlStamp != change.Expected.XmlStamp ||
                            !s.Entries.Any(e => Synchronize.DuplicateEntryRepair.SameContent(e, change.Owner))) {
                            return false;
                        }
                        // Picks the copy in the account that will receive the new id. If both
                        // copies sat in that account, `SingleOrDefault` would throw, and the catch
                        // below turns that into false.
                        var owner = s.Entries.SingleOrDefault(e => Synchronize.DuplicateEntryRepair.Same(e.AccountId, change.Replacement.AccountId));
                        // A copy of the replacement takes the old id so the content comparison
                        // below ignores only the id difference.
                        var replacement = change.Replacement.Copy();
                        replacement.Id = s.Id;
                        // The copy being renamed must exist, must not be in the owner's account,
                        // and must have the same content as the replacement; otherwise the
                        // caller's view is stale.
                        if (owner == null || Synchronize.DuplicateEntryRepair.Same(owner.AccountId, change.Owner.AccountId) ||
                            !Synchronize.DuplicateEntryRepair.SameContent(owner, replacement)) {
                            return false;
                        }
                    }
                    // New ids must be distinct, parse as a non-empty GUID, and differ from every
                    // old id. `Guid.Parse` throws on malformed text, which the catch turns into
                    // false.
                    var replacementIds = new HashSet<string>(changes.Select(c => c.Replacement.Id), StringComparer.OrdinalIgnoreCase);
                    if (replacementIds.Count != changes.Count ||
                        replacementIds.Any(id => Guid.Parse(id) == Guid.Empty || original.Contains(id)) ||
                        ReadDuplicateEntryRepairSnapshots(replacementIds).Any(s => s.Entries.Count != 0 || s.Unsafe)) {
                        return false;
                    }
                    // If `save()` reports failure, the commit stops before anything is cloned or
                    // written.
                    if (!save()) {
                        return false;
                    }
                    // All edits go into a deep clone. If anything throws before the file swap, the
                    // live document and the in-memory model stay untouched.
                    var updatedDocument = (System.Xml.XmlDocument)currentWELTATRODocument.CloneNode(true);
                    var visibilityUpdates = new List<Action>();
                    foreach (var change in changes) {
                        // Only the copy in the replacement's account is rewritten. The owner's
                        // copy keeps the old id, which resolves the duplicate.
                        var account = ReferenceAccountV2(updatedDocument, change.Replacement.AccountId);
                        var refEntry = FindReferenceEntryV2(account, change.Expected.Id);
                        var replacement = (Datamodel.SingleEntry)change.Replacement.ToEntry(datamodel);
                        // One timestamp string, formatted with the data model's base format and
                        // culture, is written to the entry, its date containers, the account and
                        // the root element.
                        var timestamp = replacement.Updated.ToString(Localisation.MyMicroBalanceBaseCultur.getBaseDateFormat(),
                            Localisation.MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
                        refEntry.SetAttribute(cryptor.encryptText("id"), cryptor.encryptText(replacement.Id));
                        refEntry.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(timestamp));
                        refEntry.SetAttribute(cryptor.encryptText("fingerprint"), cryptor.encryptText(replacement.Fingerprint));
                        // Walks from the entry's parent up to its account and stamps each Month
                        // and Year container found on the way.
                        var found = 0;
                        for (var parent = refEntry.ParentNode as System.Xml.XmlElement; parent != null && !ReferenceEquals(parent, account);
                            parent = parent.ParentNode as System.Xml.XmlElement) {
                            if (parent.Name == cryptor.encryptText("Month") || parent.Name == cryptor.encryptText("Year")) {
                                parent.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(timestamp));
                                found++;
                            }
                        }
                        // A single entry must sit inside exactly one Month and one Year container.
                        // Any other count throws, the catch returns false, and neither the file
                        // nor the live document is changed.
                        if (found != 2) {
                            throw new InvalidOperationException("Complete single-entry date containers required.");
                        }
                        account.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(timestamp));
                        updatedDocument.DocumentElement.SetAttribute(cryptor.encryptText("updated"), cryptor.encryptText(timestamp));
                    }
                    // In-memory lists are rebuilt per account, so an account receiving several
                    // replacements gets one consistent list.
                    foreach (var group in changes.GroupBy(c => c.Replacement.AccountId, StringComparer.OrdinalIgnoreCase)) {
                        var loaded = datamodel.getAccountFromAccountList(group.Key);
                        var replaced = new HashSet<string>(group.Select(c => c.Expected.Id), StringComparer.OrdinalIgnoreCase);
                        // Starts from the loaded lists minus every entry carrying an old id; a
                        // missing list counts as empty.
                        var income = (loaded.SingleIncomeList ?? new List<Datamodel.SingleEntry>()).Where(e => !replaced.Contains(e.Id)).ToList();
                        var expense = (loaded.SingleExpendituresList ?? new List<Datamodel.SingleEntry>()).Where(e => !replaced.Contains(e.Id)).ToList();
                        foreach (var change in group) {
                            var replacement = (Datamodel.SingleEntry)change.Replacement.ToEntry(datamodel);
                            // A replacement is added only if its date lies inside the range the
                            // account currently has loaded, both ends inclusive, so the lists keep
                            // matching that range.
                            if (replacement.Date >= loaded.LoadedDateRangeStartDate && replacement.Date <= loaded.LoadedDateRangeEndDate) {
                                (replacement.Kind == Datamodel.EntryKind.Income ? income : expense).Add(replacement);
                            }
                        }
                        // The account's updated time becomes the latest replacement time in the
                        // group.
                        var updated = group.Max(c => c.Replacement.Updated);
                        // List swaps are deferred as actions and run only after the file replace
                        // succeeds, so the model never shows changes that did not reach disk.
                        visibilityUpdates.Add(() => {
                            loaded.SingleIncomeList = income;
                            loaded.SingleExpendituresList = expense;
                            loaded.Updated = updated;
                        });
                    }
                    // The navigator is created before the swap, so the document and navigator
                    // fields can be assigned together afterwards.
                    var updatedNavigator = updatedDocument.CreateNavigator();
                    // The temporary file sits next to the data file under a random name, so
                    // `File.Replace` works on one volume and concurrent runs do not collide.
                    temp = connectionString + ".id-repair-" + Guid.NewGuid().ToString("N") + ".tmp";
                    using (var writer = new System.Xml.XmlTextWriter(temp, System.Text.Encoding.UTF8)) {
                        writer.Formatting = System.Xml.Formatting.Indented;
                        updatedDocument.Save(writer);
                    }
                    // Virtual hook that runs after the temporary file is written and just before
                    // it replaces the data file.
                    DuplicateEntryRepairBeforeReplace();
                    // Swaps the new content into the data file without keeping a backup copy.
                    // After this call the temporary file no longer exists.
                    System.IO.File.Replace(temp, connectionString, null);
                    currentWELTATRODocument = updatedDocument;
                    currentWELTATRONavigator = updatedNavigator;
                    foreach (var update in visibilityUpdates) {
                        update();
                    }
                    return true;
                } catch (System.Threading.ThreadAbortException) {
                    throw;
                } catch (Exception exception) {
                    // Transient IDs and dates never reach diagnostics; file content and path are never logged here.
                    System.Diagnostics.Trace.TraceError("Duplicate-ID local commit failed: {0}", exception.GetType().Name);
                    return false;
                } finally {
                    // On any early return or failure, removes a temporary file that was written
                    // but never moved. Errors during cleanup are ignored so they cannot mask the
                    // result.
                    if (temp != null) {
                        try {
                            if (System.IO.File.Exists(temp)) {
                                System.IO.File.Delete(temp);
                            }
                        } catch {
                        }
                    }
                }
            }
        }

        /// <summary>Called right before the temporary file replaces the data file.</summary>
        protected virtual void DuplicateEntryRepairBeforeReplace() { }

        /// <summary>
        /// Returns the earliest and latest date among the account's single entries, with both null
        /// when the account has none. The cancellation token is checked once per entry.
        /// </summary>
        internal Tuple<DateTime?, DateTime?> getDiagnosticSingleEntryRange(string accountId, System.Threading.CancellationToken cancellation) {
            DateTime? minimum = null, maximum = null;
            lock (_threadLock) {
                // Throws on any id that is not a GUID, before the id is placed inside the quoted
                // XPath literal below.
                Guid.Parse(accountId);
                // A local navigator is used, so the shared navigator position used by other
                // methods is left as it is.
                var nav = currentWELTATRODocument.CreateNavigator();
                nav.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                string xpath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" +
                    cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId) + "']/" +
                    cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") + "//" +
                    cryptor.encryptText("SingleEntry");
                System.Xml.XPath.XPathNodeIterator entries = nav.Select(xpath);
                while (entries.MoveNext()) {
                    cancellation.ThrowIfCancellationRequested();
                    string raw = cryptor.decryptText(entries.Current.GetAttribute(cryptor.encryptText("date"), string.Empty));
                    DateTime date;
                    // The date attribute is parsed first with the full base format. If that fails,
                    // the text before the first space is parsed with the short format. Text
                    // matching neither throws.
                    if (!DateTime.TryParseExact(raw, Localisation.MyMicroBalanceBaseCultur.getBaseDateFormat(),
                        Localisation.MyMicroBalanceBaseCultur.getDatamodelCultureInfo(), System.Globalization.DateTimeStyles.None, out date) &&
                        !DateTime.TryParseExact(raw.Split(' ')[0], Localisation.MyMicroBalanceBaseCultur.getShortBaseDateFormat(),
                        Localisation.MyMicroBalanceBaseCultur.getDatamodelCultureInfo(), System.Globalization.DateTimeStyles.None, out date)) {
                        throw new InvalidOperationException("InvalidData");
                    }
                    // Null means no date has been seen yet, so the first entry sets both bounds.
                    if (minimum == null || date < minimum.Value) minimum = date;
                    if (maximum == null || date > maximum.Value) maximum = date;
                }
            }
            return Tuple.Create(minimum, maximum);
        }

        /// <summary>
        /// Returns the path the data file was loaded from and is written back to.
        /// </summary>
        public string FileName {
            get {
                return this.connectionString;
            }
        }

        /// <summary>
        /// Passes a null document, so the constructor below reads the XML from the file at
        /// `connectionString`.
        /// </summary>
        public XmlFilesource(string connectionString, string password, Function.IO.Cryptic.Cryptor cryptor,
                XmlFilemanager parentFileManager, Datamodel.Datamodel datamodel)
            : this(connectionString, password, cryptor, parentFileManager, datamodel, null) {
        }

        #region non sync datetime constant


        /// <summary>
        /// Default returned by `getLastSyncDateTime` when reading the stored sync time fails.
        /// </summary>
        private DateTime nonSyncStandardDateTime = ConstantSettings.NonSyncStandardDateTime;


        #endregion


        /// <summary>
        /// All fields are assigned before `loadXMLFile`, which needs the cryptor, parameters and
        /// path. A supplied document is used as is instead of reading the file.
        /// </summary>
        public XmlFilesource(string connectionString, string password, Function.IO.Cryptic.Cryptor cryptor,
                XmlFilemanager parentFileManager, Datamodel.Datamodel datamodel, System.Xml.XmlDocument document) {
            try {
                this.datamodel = datamodel;
                this.connectionString = connectionString;
                this.password = password;
                this.cryptor = cryptor;
                this.xmlFileIdManipulator = new XmlFileIdManipulator(this.cryptor);
                this.parentFileManager = parentFileManager;
                this.param = datamodel.Parameter;
                loadXMLFile(datamodel, document);
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when initializing an XML datasource: " + e.ToString());
                // At construction failure do not dispose anything, because
                // otherwise the caller would get an object that is referenced but disposed.
                // The caller must handle this exception anyway.
                throw;
            }
        }

        #region sql specific user functions
        /// <summary>
        /// Every user, sharing and individual-parameter operation in the regions below throws
        /// `NotImplementedException`, so callers must not send these requests to a file source.
        /// </summary>
        public override bool existsUser(string email, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool hasAccountADifferentMasterUser(string accountId, string userId){
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }
        public override bool existsUserEmail(string email){
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool resetPassword(string email, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool updatePassword(string userId, string newPassword) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool activateUser(string hash) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }


        public override MyMicroBalance.Datamodel.User loadUsersDetails(MyMicroBalance.Datamodel.User user,
                string email, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override DateTime? getLastUpdateDateTimeByUser(string email, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override string getUserLanguage(string email) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }


        public override bool setNewEmailToBuffer(Datamodel.User user, string newEmail, string activationHash) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }


        public override System.Net.Mail.MailAddress getNewEmailAddressActivated(string activationHash) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override string getUserIdByNewEmailActivationHash(string activationHash, string email) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool deleteActivatedEmailFromBuffer(string email, string activationHash) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool insertUser(Datamodel.User user) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool updateUser(Datamodel.User user) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool updateUserEmail(string userId, string newEmailAddress) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool deleteUser(string email, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool activateDeleteUser(string email, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool executeDeleteUser(string hash) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        #endregion

        #region sql specific account sharing functions
        public override bool storeDeviceToken(string userId, string deviceToken) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }
        public override bool shareAccountTo(string accountId, System.Net.Mail.MailAddress mailAddress) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override bool deleteShareFromAccount(string accountId, System.Net.Mail.MailAddress mailAddress) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }
        #endregion

        #region sql specific individual parameter functions
        public override bool insertOrUpdateIndividualParameter(string paramName, string paramValue, DateTime updated,
                string username, string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }

        public override Datamodel.Setting loadSpecificIndividualParameter(string paramName, string username,
                string password) {
            throw new NotImplementedException("User does not exists in XmlFilesource.");
        }
        #endregion

        /// <summary>
        /// Loads a complete xml file.
        /// </summary>
        private void loadXMLFile(Datamodel.Datamodel datamodel, System.Xml.XmlDocument document) {
            #region xmlDocument may be null to initialize a XmlFilesource while converting data from a SQL database.
            // A non-null document is taken without touching the file; this supports building a
            // file source from data converted from a SQL database.
            lock (_threadLock) {
                if (document == null) {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(connectionString,
                            System.Text.Encoding.UTF8)) {
                        document = new System.Xml.XmlDocument();
                        document.Load(reader);
                    }
                }
                // The navigator is built from the newly assigned document, so the pair always
                // describes the same document.
                this.currentWELTATRODocument = document;
                this.currentWELTATRONavigator = this.currentWELTATRODocument.CreateNavigator();
                // Parameters are loaded before the property helper lists, which may depend on
                // them.
                loadIndividualParameter();
                generatPropertyIdHelperLists(datamodel);
                // A backup file is created (first one only).
                createBackupFile(this.connectionString);
                #endregion
            }
        }

        /// <summary>
        /// The last updated datetime for xml files is store in the weltatro element.
        /// </summary>
        /// <returns>last updated datetime</returns>
        public override DateTime getFileMainUpdateDateTime() {
            // Falls back to the current UTC time when reading the stored stamp fails; the error is
            // logged and not rethrown.
            var lastUpdated = DateTime.UtcNow;
            try {
                lock (_threadLock) {
                    // Get the weltatro element
                    moveNavigatorToRoot();
                    // Positions the shared navigator on the document's top element before
                    // selecting the element that carries the stamp.
                    currentWELTATRONavigator.MoveToFirstChild();
                    lastUpdated = getUpdateDateTimeAttribute(
                            currentWELTATRONavigator.Select(cryptor.encryptText("MyMicroBalance2")));
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when getMainUpdateDateTime(): " + e.ToString());
            }
            return lastUpdated;
        }

        /// <summary>
        /// The last sync datetime for xml files is store in the weltatro element.
        /// </summary>
        /// <returns>last sync datetime</returns>
        public override DateTime getLastSyncDateTime() {
            // Falls back to `nonSyncStandardDateTime` when reading the stored sync time fails; the
            // error is logged and not rethrown.
            var lastSyncTime = this.nonSyncStandardDateTime;
            try {
                lock (_threadLock) {
                    // Get the weltatro element
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToFirstChild();
                    lastSyncTime = getSyncDateTimeAttribute(
                            currentWELTATRONavigator.Select(cryptor.encryptText("MyMicroBalance2")));
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when getLastSyncDateTime(): " + e.ToString());
            }
            return lastSyncTime;
        }

        /// <summary>
        /// Merges default and individual properties and derives from them the id lists of amount
        /// and date properties. On error the failure is logged and the lists keep their previous
        /// values.
        /// </summary>
        private void generatPropertyIdHelperLists(Datamodel.Datamodel datamodel) {
            try {
                var propertyList = new List<Datamodel.Property>();
                propertyList.AddRange(getDefaultPropertyList(datamodel));
                propertyList.AddRange(getIndividualPropertyList(datamodel));
                doubleCheckPropertyIdList = generateAmountPropertyIds(propertyList);
                dateTimeCheckPropertyIdList = generateDatePropertyIds(propertyList);
            } catch (Exception e) {
                exceptionHandler.logException(
                        "An error occured when generating property helper lists: " + e.ToString());
            }
        }

        /// <summary>
        /// Deletes an account and all Entries which refer to this account via transferAccountId
        /// </summary>
        /// <param name="accountId">Account which should be deleted</param>
        /// <param name="datamodel">Datamodel</param>
        /// <param name="deleteEntryReferences">if true then delete else set transferaccountId null</param>

        public override bool deleteAccount(string accountId,Datamodel.Datamodel datamodel, bool deleteEntryReferences) {
            // The account node is removed only if every linked counterpart entry was handled
            // successfully; otherwise the method returns false with the account still present.
            bool succeeded = false;
            try {
                lock (_threadLock) {
                    succeeded = deleteEntryReferencesReferToAccount(accountId, datamodel, deleteEntryReferences);
                    if (succeeded) {
                        moveNavigatorToRoot();
                        currentWELTATRONavigator.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                        // The account id is encrypted before it is placed in the XPath literal,
                        // matching the stored attribute form.
                        string xpath = cryptor.encryptText("AccountList") + "/" +
                                cryptor.encryptText("Account") +
                                "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']";
                        System.Xml.XPath.XPathNodeIterator partlist = currentWELTATRONavigator.Select(xpath);
                        if (partlist.MoveNext()) {
                            partlist.Current.CreateNavigator().DeleteSelf();
                            succeeded = true;
                        }
                        // Records the deletion together with the time, then updates the file's
                        // main stamp.
                        addDeletedObject(accountId, "", DateTime.UtcNow, Datamodel.DatamodelObjectType.Account);
                        setMainUpdateDatetime();
                    }
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when deleting an account: " + e.ToString());
            }
            return succeeded;
        }


        /// <summary>
        /// Deletes all entries which refer to an account via transferAccountId
        /// </summary>
        /// <param name="referToAccountId">Account which is destination of entries</param>
        /// <param name="datamodel">Datamodel</param>
        /// <param name="deleteEntryReferences">if true then delete else set transferaccountId null</param>
        private bool deleteEntryReferencesReferToAccount(string referToAccountId,
                Datamodel.Datamodel datamodel, bool deleteEntryReferences) {
            // Starts at true and is AND-ed with each result, so one failure makes the whole call
            // fail while the remaining entries are still processed.
            bool succeeded = true;
            try {
                lock (_threadLock) {
                    // The empty GUID marks an entry without a transfer link; the queries below
                    // select only entries whose link differs from it.
                    var cryptedNullGuid = Guid.Empty.ToString();
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                    String xpath = "";
                    // Selects the single entries of the given account that have a transfer link.
                    xpath = cryptor.encryptText("AccountList") + "/" +
                            cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" +
                            cryptor.encryptText(referToAccountId) + "']/" +
                            cryptor.encryptText("Entries") + "/" +
                            cryptor.encryptText("SingleEntries") + "//" +
                            cryptor.encryptText("SingleEntry") + "[@" + cryptor.encryptText("transferAccountId") + "!='" +
                            cryptor.encryptText(cryptedNullGuid) + "']";
                    System.Xml.XPath.XPathNodeIterator partlist= currentWELTATRONavigator.Select(xpath);

                    while (partlist.MoveNext()) {
                        // Loads the counterpart entry in the other account, using the link's entry
                        // id and account id.
                        var tmpSingleEntry = this.getSingleEntry(
                            decryptAttributeValue("transferEntryId", partlist).ToString(),
                            decryptAttributeValue("transferAccountId", partlist).ToString());
                        // Depending on the flag, the counterpart is deleted, or its link is
                        // cleared to the empty GUID and the entry is saved again.
                        if (deleteEntryReferences) {
                            succeeded &= deleteEntry(tmpSingleEntry.AccountId, tmpSingleEntry, datamodel, false, true);
                        } else {
                            tmpSingleEntry.TransferAccountId = cryptedNullGuid;
                            tmpSingleEntry.TransferEntryId = cryptedNullGuid;
                            succeeded &= updateEntry(tmpSingleEntry, tmpSingleEntry.AccountId, datamodel, true);
                        }
                    }
                    // delete or update related entries
                    // Find and select all regular entries which refer to this account
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                    xpath = "";
                    // Same pass as above for regular entries, which live under a separate
                    // container.
                    xpath = cryptor.encryptText("AccountList") + "/" +
                            cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" +
                            cryptor.encryptText(referToAccountId) + "']/" +
                            cryptor.encryptText("Entries") + "/" +
                            cryptor.encryptText("RegularEntries") + "//" +
                            cryptor.encryptText("RegularEntry") +
                            "[@" + cryptor.encryptText("transferAccountId") + "!='" +
                            cryptor.encryptText(cryptedNullGuid) + "']";
                    partlist = currentWELTATRONavigator.Select(xpath);
                    while (partlist.MoveNext()) {
                        var tmpRegularEntry = this.getRegularEntry(
                            decryptAttributeValue("transferEntryId", partlist).ToString(),
                            decryptAttributeValue("transferAccountId", partlist).ToString());
                        if (deleteEntryReferences) {
                            succeeded &= deleteEntry(tmpRegularEntry.AccountId, tmpRegularEntry, datamodel, false, true);
                        } else {
                            tmpRegularEntry.TransferAccountId = cryptedNullGuid;
                            tmpRegularEntry.TransferEntryId = cryptedNullGuid;
                            succeeded &= updateEntry(tmpRegularEntry, tmpRegularEntry.AccountId, datamodel, true);
                        }
                    }
                }
            } catch (Exception e) {
                // Any exception makes the result false after logging, so `deleteAccount` will not
                // remove the account.
                succeeded = false;
                exceptionHandler.logException("An error occured when deleteEntryReferencesReferToAccount(): " +
                        e.ToString());
            }
            return succeeded;
        }
    }
}
