/*
 * Abstract contract a data store fulfils for the data model: user and email handling, account
 * sharing, individual parameters, accounts, categories, single and regular entries, precalculated
 * monthly balances, tracking of deleted objects for sync, and saving. Concrete stores such as
 * XmlFilesource implement each abstract member and work from the protected fields below. Bool
 * results report success. In the XML store's loadAccountList, deleteEntry and
 * resetDeletedObjectsList, a caught exception is logged and turned into false or a partial list.
 * Its readEntryDates helper, by contrast, lets an exception reach the caller.
 */
using System;
using System.Collections.Generic;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Cryptic;

namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// A store of the data model (the data file, or a database): what the model reads from it
    /// and writes to it. The user, sharing and individual parameter methods belong to a database
    /// store; a data file holds one user's data.
    /// </summary>
    public abstract class CommonDatasource
    {
        /// <summary>
        /// Serialises every access to the store.
        /// </summary>
        protected readonly object _threadLock = new object();
        /// <summary>
        /// Shared singleton from ExceptionHandler.getInstance; subclass methods log caught
        /// exceptions here and carry on.
        /// </summary>
        protected ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        /// <summary>
        /// Key and IV derive only from the key text, so the same text always encrypts to the same
        /// string; that is what lets the XML store put encrypted names and ids straight into XPath
        /// comparisons.
        /// </summary>
        protected Cryptor cryptor;
        /// <summary>
        /// XmlFilemanager passes the data file's path as the connection string when it creates an
        /// XmlFilesource.
        /// </summary>
        protected string connectionString;
        /// <summary>
        /// In the XML store the password is also the key text of the cryptor that XmlFilemanager
        /// builds for the same file.
        /// </summary>
        protected string password;
        protected Datamodel.Datamodel datamodel;

        public abstract bool existsUser(string email, string password);
        public abstract bool hasAccountADifferentMasterUser(string accountId, string userId);
        public abstract bool existsUserEmail(string email);
        public abstract bool resetPassword(string email, string password);
        public abstract bool updatePassword(string userId, string newPassword);
        public abstract bool activateUser(string hash);
        public abstract User loadUsersDetails(User user, string email, string password);
        /// <summary>
        /// Nullable, so a store can answer that it holds no update time for this user.
        /// </summary>
        public abstract DateTime? getLastUpdateDateTimeByUser(string email, string password);
        public abstract string getUserLanguage(string email);
        /// <summary>
        /// The email change runs through a buffer keyed by activation hash: the new address is
        /// stored with the hash, found again by it, and removed by email and hash together.
        /// </summary>
        public abstract bool setNewEmailToBuffer(User user, string newEmail, string activationHash);
        public abstract System.Net.Mail.MailAddress getNewEmailAddressActivated(string activationHash);
        public abstract string getUserIdByNewEmailActivationHash(string activationHash, string email);
        public abstract bool deleteActivatedEmailFromBuffer(string email, string activationHash);
        public abstract bool insertUser(User user);
        public abstract bool updateUser(User user);
        public abstract bool updateUserEmail(string userId, string newEmailAddress);
        public abstract bool deleteUser(string email, string password);
        public abstract bool activateDeleteUser(string email, string password);
        /// <summary>
        /// Deleting a user takes two calls in this contract: activateDeleteUser takes the
        /// credentials, executeDeleteUser only a hash.
        /// </summary>
        public abstract bool executeDeleteUser(string hash);
        public abstract bool storeDeviceToken(string userId, string deviceToken);
        public abstract bool shareAccountTo(string accountId, System.Net.Mail.MailAddress mailAddress);
        public abstract bool deleteShareFromAccount(string accountId, System.Net.Mail.MailAddress mailAddress);
        /// <summary>
        /// Each individual parameter is stored with the DateTime passed here; the data file
        /// likewise keeps an updated attribute on every setting it writes.
        /// </summary>
        public abstract bool insertOrUpdateIndividualParameter(string paramName, string paramValue, DateTime updated, string username, string password);
        public abstract Setting loadSpecificIndividualParameter(string paramName, string username, string password);
        /// <summary>
        /// Non-nullable, unlike getLastUpdateDateTimeByUser, so an implementation has to return
        /// some time even when none was stored.
        /// </summary>
        public abstract DateTime getFileMainUpdateDateTime();
        public abstract DateTime getLastSyncDateTime();
        public abstract bool deleteAccount(string accountId, Datamodel.Datamodel datamodel, bool deleteEntryReferences);
        public abstract bool insertAccount(Account account, Datamodel.Datamodel datamodel);
        public abstract bool insertCategory(Category category, Account account, string parentCategoryId, Datamodel.Datamodel datamodel);
        /// <summary>
        /// In the XML store's deleteEntry this flag triggers a recomputation only for a
        /// SingleEntry, never for a RegularEntry.
        /// </summary>
        public abstract bool insertEntry(Entry entry, string accountId, Datamodel.Datamodel datamodel, bool precalculateMonthlyBalances);
        public abstract bool deletePrecalculatedMonthlyBalancesByAccount(string accountId);
        /// <summary>
        /// The XML store's deleteEntry passes the removed entry's date as both start and end, so an
        /// implementation has to accept a one-day range.
        /// </summary>
        public abstract bool precalculateMonthlyBalanceByDateRange(DateTime startTimeRange, DateTime endTimeRange, string accountId, Datamodel.Datamodel datamodel);
        public abstract bool insertProperty(Property property, Datamodel.Datamodel datamodel);
        /// <summary>
        /// In the data file an id is also held by referencing attributes such as parentId,
        /// transferAccountId and propertyId, as XmlFileIdManipulator handles, so a new id has to be
        /// carried to those references as well.
        /// </summary>
        public abstract bool replacePropertyId(Property p, string newId);
        public abstract bool replaceAccountId(Account a, string newId);
        public abstract bool replaceCategoryId(Category cat, string newId);
        public abstract bool replaceEntryId(Entry entry, string newId);
        public abstract bool updateAccount(Account account);
        public abstract bool updateCategory(Category category, Account account, Datamodel.Datamodel datamodel);
        public abstract bool existsCategory(string categoryId, string accountId, Datamodel.Datamodel datamodel);
        public abstract bool updateEntry(Entry entry, string oldAccountId, Datamodel.Datamodel datamodel, bool precalculateMonthlyBalances);
        public abstract SingleEntry getSingleEntry(string id, string accountId);
        public abstract RegularEntry getRegularEntry(string id, string accountId);
        public abstract bool updateProperty(Property property, Datamodel.Datamodel datamodel);
        public abstract bool updateIndividualParameter();
        public abstract List<RegularEntry> loadRegularEntries(string accountId);
        public abstract List<SingleEntry> loadSingleEntryListByCategoryId(string accountId, string propertyId, string categoryId);
        public abstract RegularEntry loadRegularEntryById(string accountId, string entryId);
        public abstract List<SingleEntry> loadSingleIncomeList(string accountId, DateTime startDate, DateTime endDate);
        public abstract List<SingleEntry> loadSingleExpendituresList(string accountId, DateTime startDate, DateTime endDate);
        public abstract SingleEntry loadSingleEntryById(string accountId, string entryId);
        /// <summary>
        /// Unlike the loaders above, these UpdatedSince variants take the time first and the
        /// account id second.
        /// </summary>
        public abstract List<RegularEntry> loadRegularEntriesUpdatedSince(DateTime updateSince, string accountId);
        public abstract List<SingleEntry> loadSingleIncomeListUpdatedSince(DateTime updateSince, string accountId);
        public abstract List<SingleEntry> loadSingleExpendituresListUpdatedSince(DateTime updateSince, string accountId);
        public abstract double getTotalBalanceSince(DateTime dateTime, string accountId);
        /// <summary>
        /// Each bound is a month number plus a year, so a range can cross the end of a year.
        /// </summary>
        public abstract List<MonthlyBalance> getMonthlyBalanceList(string accountId, int fromMonth, int fromYear, int toMonth, int toYear);
        public abstract void loadIndividualParameter();
        public abstract bool unloadDatasource();
        public abstract bool save();
        public abstract bool saveAs(string connectionString);
        public abstract List<Property> getIndividualPropertyList(Datamodel.Datamodel datamodel);
        public abstract List<Property> getIndividualPropertyListByUserId(string userId, Datamodel.Datamodel datamodel);
        public abstract List<Property> getDefaultPropertyList(Datamodel.Datamodel datamodel);
        public abstract List<Property> getDefaultPropertyListByUserId(string userId, Datamodel.Datamodel datamodel);
        /// <summary>
        /// Every element name, attribute and text of a data file is encrypted with the key, so a
        /// new key affects the whole document, not just the stored values.
        /// </summary>
        public abstract bool changeCryptionKey(string newKey);
        public abstract bool setLastSyncDateTime(DateTime lastSyncDateTime);
        /// <summary>
        /// The XML store stamps deletions with DateTime.UtcNow, so sinceUTCTime has to be a UTC
        /// time for the comparison to line up.
        /// </summary>
        public abstract List<DeletedObject> getDeletedObjectsList(DateTime sinceUTCTime);

        /// <summary>
        /// The accounts with their category trees.
        /// </summary>
        public abstract List<Account> loadAccountList(Datamodel.Datamodel datamodel);

        /// <summary>
        /// Deletes an entry of the account. Unless it is deleted for an update in the same
        /// account, it is recorded as a deleted object; the month balance is computed anew if asked.
        /// </summary>
        public abstract bool deleteEntry(string accountId, Entry entry, Datamodel.Datamodel datamodel, bool isUpdate, bool precalculateMonthlyBalances);

        /// <summary>
        /// Id of the entry of the account created last; null if it has none.
        /// </summary>
        public abstract string getLastEntryId(string accountId);

        /// <summary>
        /// The account's single entry with the earliest date; null if it has none.
        /// </summary>
        public abstract SingleEntry getFirstExistingSingleEntry(string accountId);

        /// <summary>
        /// The account's single entry with the latest date; null if it has none.
        /// </summary>
        public abstract SingleEntry getLastExistingSingleEntry(string accountId);

        /// <summary>
        /// Forgets the recorded deleted objects (after a sync handed them on).
        /// </summary>
        public abstract bool resetDeletedObjectsList();
    }
}
