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
        /// Returns the earliest and latest single-entry date of one account. Both are null when the
        /// account has no single entries.
        /// </summary>
        internal Tuple<DateTime?, DateTime?> getDiagnosticSingleEntryRange(string accountId, System.Threading.CancellationToken cancellation) {
            DateTime? minimum = null, maximum = null;
            lock (_threadLock) {
                // Throws unless the id is a Guid. This happens before the id is placed inside the
                // quoted XPath literal below.
                Guid.Parse(accountId);
                var nav = currentWELTATRODocument.CreateNavigator();
                nav.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                string xpath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" +
                    cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId) + "']/" +
                    cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") + "//" +
                    cryptor.encryptText("SingleEntry");
                System.Xml.XPath.XPathNodeIterator entries = nav.Select(xpath);
                while (entries.MoveNext()) {
                    // Long scans can be cancelled between entries.
                    cancellation.ThrowIfCancellationRequested();
                    string raw = cryptor.decryptText(entries.Current.GetAttribute(cryptor.encryptText("date"), string.Empty));
                    DateTime date;
                    // The full base format is tried first, then the short date format on the text
                    // before the first space. A date that fits neither throws, and no partial
                    // range is returned.
                    if (!DateTime.TryParseExact(raw, Localisation.MyMicroBalanceBaseCultur.getBaseDateFormat(),
                        Localisation.MyMicroBalanceBaseCultur.getDatamodelCultureInfo(), System.Globalization.DateTimeStyles.None, out date) &&
                        !DateTime.TryParseExact(raw.Split(' ')[0], Localisation.MyMicroBalanceBaseCultur.getShortBaseDateFormat(),
                        Localisation.MyMicroBalanceBaseCultur.getDatamodelCultureInfo(), System.Globalization.DateTimeStyles.None, out date)) {
                        throw new InvalidOperationException("InvalidData");
                    }
                    if (minimum == null || date < minimum.Value) minimum = date;
                    if (maximum == null || date > maximum.Value) maximum = date;
                }
            }
            return Tuple.Create(minimum, maximum);
        }

        public string FileName {
            get {
                return this.connectionString;
            }
        }

        public XmlFilesource(string connectionString, string password, Function.IO.Cryptic.Cryptor cryptor,
                XmlFilemanager parentFileManager, Datamodel.Datamodel datamodel)
            : this(connectionString, password, cryptor, parentFileManager, datamodel, null) {
        }

        #region non sync datetime constant


        /// <summary>
        /// Default for the last sync time when it cannot be read.
        /// </summary>
        private DateTime nonSyncStandardDateTime = ConstantSettings.NonSyncStandardDateTime;


        #endregion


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
                // Loading inside the constructor means a returned instance always holds a parsed
                // document.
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
            lock (_threadLock) {
                // A given document is used as is and the file is not read. A null document means
                // the file at connectionString is loaded.
                if (document == null) {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(connectionString,
                            System.Text.Encoding.UTF8)) {
                        document = new System.Xml.XmlDocument();
                        document.Load(reader);
                    }
                }
                this.currentWELTATRODocument = document;
                this.currentWELTATRONavigator = this.currentWELTATRODocument.CreateNavigator();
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
            // If reading fails, the current time is returned, so a failed read looks like a fresh
            // update.
            var lastUpdated = DateTime.UtcNow;
            try {
                lock (_threadLock) {
                    // Get the weltatro element
                    moveNavigatorToRoot();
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
            // If reading fails, the non-sync default is returned instead.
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

        private void generatPropertyIdHelperLists(Datamodel.Datamodel datamodel) {
            try {
                var propertyList = new List<Datamodel.Property>();
                propertyList.AddRange(getDefaultPropertyList(datamodel));
                propertyList.AddRange(getIndividualPropertyList(datamodel));
                // If building these lists fails, the error is only logged and construction goes
                // on.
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
            bool succeeded = false;
            try {
                lock (_threadLock) {
                    // Transfer bookings in other accounts are handled first, while this account's
                    // entries can still be read to find them. If that fails, the account is kept.
                    succeeded = deleteEntryReferencesReferToAccount(accountId, datamodel, deleteEntryReferences);
                    if (succeeded) {
                        moveNavigatorToRoot();
                        currentWELTATRONavigator.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                        string xpath = cryptor.encryptText("AccountList") + "/" +
                                cryptor.encryptText("Account") +
                                "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']";
                        System.Xml.XPath.XPathNodeIterator partlist = currentWELTATRONavigator.Select(xpath);
                        if (partlist.MoveNext()) {
                            partlist.Current.CreateNavigator().DeleteSelf();
                            succeeded = true;
                        }
                        // The deletion is recorded and the main timestamp updated even if no
                        // account element matched the id.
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
            bool succeeded = true;
            try {
                lock (_threadLock) {
                    // Empty-Guid text marks "no transfer" in both the filter and the unlink below.
                    var cryptedNullGuid = Guid.Empty.ToString();
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                    String xpath = "";
                    // Selects this account's single entries that have a transfer partner.
                    xpath = cryptor.encryptText("AccountList") + "/" +
                            cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" +
                            cryptor.encryptText(referToAccountId) + "']/" +
                            cryptor.encryptText("Entries") + "/" +
                            cryptor.encryptText("SingleEntries") + "//" +
                            cryptor.encryptText("SingleEntry") + "[@" + cryptor.encryptText("transferAccountId") + "!='" +
                            cryptor.encryptText(cryptedNullGuid) + "']";
                    System.Xml.XPath.XPathNodeIterator partlist= currentWELTATRONavigator.Select(xpath);

                    while (partlist.MoveNext()) {
                        // Loads the partner booking in the other account through the stored
                        // transfer ids. The partner is then deleted, or unlinked by clearing both
                        // transfer ids.
                        var tmpSingleEntry = this.getSingleEntry(
                            decryptAttributeValue("transferEntryId", partlist).ToString(),
                            decryptAttributeValue("transferAccountId", partlist).ToString());
                        if (deleteEntryReferences) {
                            succeeded = deleteEntry(tmpSingleEntry.AccountId, tmpSingleEntry, datamodel, false, true);
                        } else {
                            tmpSingleEntry.TransferAccountId = cryptedNullGuid;
                            tmpSingleEntry.TransferEntryId = cryptedNullGuid;
                            succeeded = updateEntry(tmpSingleEntry, tmpSingleEntry.AccountId, datamodel, true);
                        }
                    }
                    // delete or update related entries
                    // Find and select all regular entries which refer to this account
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(System.Xml.XPath.XPathNodeType.Element);
                    xpath = "";
                    // Same handling for regular entries with a transfer partner.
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
                            succeeded = deleteEntry(tmpRegularEntry.AccountId, tmpRegularEntry, datamodel, false, true);
                        } else {
                            tmpRegularEntry.TransferAccountId = cryptedNullGuid;
                            tmpRegularEntry.TransferEntryId = cryptedNullGuid;
                            succeeded = updateEntry(tmpRegularEntry, tmpRegularEntry.AccountId, datamodel, true);
                        }
                    }
                }
            } catch (Exception e) {
                succeeded = false;
                exceptionHandler.logException("An error occured when deleteEntryReferencesReferToAccount(): " +
                        e.ToString());
            }
            return succeeded;
        }
    }
}
