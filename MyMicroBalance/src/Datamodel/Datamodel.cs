using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// The loaded data: the data source, its property configuration, its accounts and the account
    /// shown (CurrentAccount).
    /// </summary>
    public class Datamodel
    {
        private ExceptionHandler exceptionHandler;
        private CommonDatamanager datamanager;

        public Datamodel()
        {
            exceptionHandler = ExceptionHandler.getInstance();
            Parameter = Parameter.getInstance();
            AccountList = new List<Account>();
            DatamanagerKind = DatamanagerKind.Xml;
        }

        public List<Account> AccountList { get; private set; }

        public CommonDatasource CommonDatasource { get; private set; }

        public Account CurrentAccount { get; private set; }

        public DatamanagerKind DatamanagerKind { get; private set; }

        public Parameter Parameter { get; private set; }

        public PropertyConfiguration PropertyConfiguration { get; private set; }

        /// <summary>
        /// The user of a database source; null while a data file is loaded.
        /// </summary>
        public User User { get; private set; }

        /// <summary>
        /// Opens the password-protected data file. False if it does not exist, the password is
        /// wrong or it cannot be read; the data loaded before stays then. The main form shows
        /// the wait cursor meanwhile.
        /// </summary>
        public bool loadDatasource(string fileName, string password, Form mainForm, XmlFileLoadContext context)
        {
            bool success = false;
            Cursor cursor = mainForm == null ? null : mainForm.Cursor;
            try
            {
                if (mainForm != null)
                {
                    mainForm.Cursor = Cursors.WaitCursor;
                }
                XmlFilemanager manager = new XmlFilemanager();
                if (manager.existsDatasource(fileName, password, this) && manager.checkDatasourcePassword(fileName, password, this))
                {
                    CommonDatasource previous = CommonDatasource;
                    ResultObject result = manager.loadDatasource(fileName, password, this);
                    if (result.Success)
                    {
                        datamanager = manager;
                        DatamanagerKind = DatamanagerKind.Xml;
                        CommonDatasource = (CommonDatasource)result.ResObject;
                        CurrentAccount = null;
                        reloadBasicDataFromDatasource();
                        if (previous != null && previous != CommonDatasource)
                        {
                            previous.unloadDatasource();
                        }
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when loading the datasource: " + ex.ToString());
            }
            finally
            {
                if (mainForm != null)
                {
                    mainForm.Cursor = cursor;
                }
            }
            return success;
        }

        /// <summary>
        /// Reads the property configuration and the accounts from the data source again; a
        /// source without properties (a new file) gets the default ones. The current account
        /// stays current.
        /// </summary>
        public void reloadBasicDataFromDatasource()
        {
            try
            {
                List<Property> defaultProperties = CommonDatasource.getDefaultPropertyList(this);
                List<Property> individualProperties = CommonDatasource.getIndividualPropertyList(this);
                PropertyConfiguration = defaultProperties.Count == 0
                    ? new PropertyConfiguration(CommonDatasource, this)
                    : new PropertyConfiguration(defaultProperties, individualProperties, CommonDatasource, this);
                AccountList = CommonDatasource.loadAccountList(this);
                if (CurrentAccount != null)
                {
                    loadAccount(CurrentAccount.Id);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when reloadBasicDataFromDatasource(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the data to the data source.
        /// </summary>
        public bool saveData()
        {
            return CommonDatasource != null && CommonDatasource.save();
        }

        /// <summary>
        /// Makes the account current and loads its regular entries and the single entries of the
        /// current month. False if there is no such account.
        /// </summary>
        public bool loadAccount(string accountId)
        {
            bool success = false;
            try
            {
                Account account = getAccountFromAccountList(accountId);
                if (account != null)
                {
                    account.loadRegularEntries();
                    DateTime monthStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    account.loadSingleEntries(monthStart, monthStart.AddMonths(1).AddTicks(-1));
                    CurrentAccount = account;
                    success = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when loadAccount(): " + ex.ToString());
            }
            return success;
        }

        public bool datasourceLoaded()
        {
            return CommonDatasource != null;
        }

        public bool userLoaded()
        {
            return User != null;
        }

        public string getUserLanguage()
        {
            return CommonDatasource.getUserLanguage(User.Email);
        }

        public Account getAccountFromAccountList(string accountId)
        {
            return AccountList.FirstOrDefault(a => a.Id == accountId);
        }

        /// <summary>
        /// Name of the account; "" for an unknown id (such as the empty Guid of "no transfer").
        /// </summary>
        public string getAccountNameById(string accountId)
        {
            Account account = getAccountFromAccountList(accountId);
            return account == null ? string.Empty : account.Name;
        }

        public bool existsAccountById(string accountId)
        {
            return getAccountFromAccountList(accountId) != null;
        }

        /// <summary>
        /// Stores a new account or updates a known one (same id); loadAccount makes it current.
        /// </summary>
        public bool addOrUpdateAccount(Account account, bool refreshUpdateDateTime, bool loadAccount)
        {
            bool success = false;
            try
            {
                if (refreshUpdateDateTime)
                {
                    account.RefreshUpdateDateTime();
                }
                Account known = getAccountFromAccountList(account.Id);
                if (known == null)
                {
                    success = CommonDatasource.insertAccount(account, this);
                    AccountList.Add(account);
                }
                else
                {
                    success = CommonDatasource.updateAccount(account);
                    AccountList[AccountList.IndexOf(known)] = account;
                    if (CurrentAccount == known)
                    {
                        CurrentAccount = account;
                    }
                }
                if (success && loadAccount)
                {
                    this.loadAccount(account.Id);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when addOrUpdateAccount(): " + ex.ToString());
            }
            return success;
        }

        public bool replaceAccountId(string oldId, string newId)
        {
            Account account = getAccountFromAccountList(oldId);
            bool success = account != null && CommonDatasource.replaceAccountId(account, newId);
            if (success)
            {
                reloadBasicDataFromDatasource();
            }
            return success;
        }

        public bool replaceCategoryId(string oldId, string newId, string accountId)
        {
            Account account = getAccountFromAccountList(accountId);
            Category category = account == null ? null : account.getCategory(oldId);
            bool success = category != null && CommonDatasource.replaceCategoryId(category, newId);
            if (success)
            {
                reloadBasicDataFromDatasource();
            }
            return success;
        }

        public bool replaceEntryId(string oldId, string newId, string accountId)
        {
            Account account = getAccountFromAccountList(accountId);
            Entry entry = account == null ? null : account.getEntry(oldId);
            bool success = entry != null && CommonDatasource.replaceEntryId(entry, newId);
            if (success)
            {
                entry.Id = newId;
                account.loadRegularEntries();
            }
            return success;
        }

        /// <summary>
        /// Computes the stored month balances of the account anew.
        /// </summary>
        public bool recalculateBalancesInAccount(Account account)
        {
            SingleEntry first = CommonDatasource.getFirstExistingSingleEntry(account.Id);
            SingleEntry last = CommonDatasource.getLastExistingSingleEntry(account.Id);
            bool success = CommonDatasource.deletePrecalculatedMonthlyBalancesByAccount(account.Id);
            if (success && first != null && last != null)
            {
                success = CommonDatasource.precalculateMonthlyBalanceByDateRange(first.Date, last.Date, account.Id, this);
            }
            return success;
        }

        public bool recalculateBalancesInAccountByDateRange(DateTime startDate, DateTime endDate, string accountId)
        {
            return CommonDatasource.precalculateMonthlyBalanceByDateRange(startDate, endDate, accountId, this);
        }

        public DateTime getLastSyncDateTime()
        {
            return CommonDatasource.getLastSyncDateTime();
        }

        public DateTime getLastUpdateDateTime()
        {
            return CommonDatasource.getFileMainUpdateDateTime();
        }

        public bool setLastSyncDateTime(DateTime lastSyncDateTime)
        {
            return CommonDatasource.setLastSyncDateTime(lastSyncDateTime);
        }

        /// <summary>
        /// Every object deleted since the file was made.
        /// </summary>
        public List<DeletedObject> getDeletedObjectList()
        {
            return CommonDatasource.getDeletedObjectsList(ConstantSettings.NonSyncStandardDateTime);
        }

        /// <summary>
        /// Deletes here the entries and accounts that were deleted elsewhere. False if one of
        /// them could not be deleted.
        /// </summary>
        public bool processDeletedObjectList(List<DeletedObject> deletedObjects, bool precalculateMonthlyBalances)
        {
            bool success = true;
            foreach (DeletedObject deleted in deletedObjects)
            {
                Account account = getAccountFromAccountList(deleted.InAccountId);
                if (deleted.DatamodelObjectType == DatamodelObjectType.Account && getAccountFromAccountList(deleted.Id) != null)
                {
                    success &= CommonDatasource.deleteAccount(deleted.Id, this, true);
                }
                else if (account != null && (deleted.DatamodelObjectType == DatamodelObjectType.SingleEntry || deleted.DatamodelObjectType == DatamodelObjectType.RegularEntry))
                {
                    Entry entry = account.getEntry(deleted.Id);
                    if (entry != null)
                    {
                        success &= CommonDatasource.deleteEntry(account.Id, entry, this, true, precalculateMonthlyBalances);
                    }
                }
            }
            reloadBasicDataFromDatasource();
            return success;
        }

        public bool resetDeletedObjectsList()
        {
            return CommonDatasource.resetDeletedObjectsList();
        }

        /// <summary>
        /// Names of the properties in their order.
        /// </summary>
        public string[] getColumnHeaders()
        {
            return PropertyConfiguration.AllPropertiesList.OrderBy(p => p.Order).Select(p => p.Name).ToArray();
        }

        /// <summary>
        /// The accounts as list items (name, id), without the current account if asked.
        /// </summary>
        public List<Helper.ComboBoxTextValuePair> getAccountComboBoxList(bool withoutCurrentAccount)
        {
            return AccountList.Where(a => !withoutCurrentAccount || a != CurrentAccount)
                .Select(a => new Helper.ComboBoxTextValuePair { Text = a.Name, Value = a.Id }).ToList();
        }

        /// <summary>
        /// The item for "no account": empty text, the empty Guid as value.
        /// </summary>
        public Helper.ComboBoxTextValuePair getEmptyAccountComboBoxItem()
        {
            return new Helper.ComboBoxTextValuePair { Text = string.Empty, Value = Guid.Empty.ToString() };
        }

        /// <summary>
        /// The intervals a user can choose, from none and unregular to every year.
        /// </summary>
        public List<UiInterval> createUiIntervalCollection()
        {
            return Enum.GetValues(typeof(Interval)).Cast<Interval>().Where(i => i != Interval.never).Select(i => new UiInterval(i)).ToList();
        }
    }
}
