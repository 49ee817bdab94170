using System;
using System.Collections.Generic;
using System.Linq;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Utility;
using SOLVARA.Languages;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// An account of the data source: its category tree, its regular entries and the single
    /// entries of the date range loaded last. Changes go to the data source at once.
    /// </summary>
    public class Account
    {
        private ExceptionHandler exceptionHandler;
        private Datamodel datamodel;

        /// <summary>
        /// A new account with a fresh id; the current user is its master.
        /// </summary>
        public Account(string name, Datamodel datamodel)
            : this(Guid.NewGuid().ToString(), name, DateTime.UtcNow, true, true, datamodel)
        {
        }

        public Account(string id, string name, DateTime updated, bool userIsAccountMaster, bool showBalance, Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
            Id = id;
            Name = name;
            Updated = updated;
            UserIsAccountMaster = userIsAccountMaster;
            ShowBalance = showBalance;
            CategoryList = new List<Category>();
            RegularEntryList = new List<RegularEntry>();
            SingleIncomeList = new List<SingleEntry>();
            SingleExpendituresList = new List<SingleEntry>();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public DateTime Updated { get; set; }

        public bool UserIsAccountMaster { get; set; }

        public bool ShowBalance { get; set; }

        /// <summary>
        /// Who shared the account with this user; null for an own account.
        /// </summary>
        public string SharedFrom { get; set; }

        public Datamodel Datamodel
        {
            get { return datamodel; }
        }

        public string Fingerprint
        {
            get { return MD5.getMD5(Id + Name + UserIsAccountMaster + ShowBalance); }
        }

        /// <summary>
        /// The top categories; sub-categories hang in their SubCategoryList.
        /// </summary>
        public List<Category> CategoryList { get; set; }

        public List<RegularEntry> RegularEntryList { get; set; }

        public List<SingleEntry> SingleIncomeList { get; set; }

        public List<SingleEntry> SingleExpendituresList { get; set; }

        public DateTime LoadedDateRangeStartDate { get; set; }

        public DateTime LoadedDateRangeEndDate { get; set; }

        public void RefreshUpdateDateTime()
        {
            Updated = DateTime.UtcNow;
        }

        /// <summary>
        /// Every category of the tree, parents before their children.
        /// </summary>
        public List<Category> getAllCategories()
        {
            List<Category> all = new List<Category>();
            addWithSubCategories(all, CategoryList);
            return all;
        }

        private static void addWithSubCategories(List<Category> all, List<Category> categories)
        {
            foreach (Category c in categories)
            {
                all.Add(c);
                addWithSubCategories(all, c.SubCategoryList);
            }
        }

        /// <summary>
        /// Builds the tree from a flat list: a category whose parent is not in the list is a top
        /// category.
        /// </summary>
        public void setCategories(List<Category> flatList)
        {
            Dictionary<string, Category> byId = new Dictionary<string, Category>();
            foreach (Category c in flatList)
            {
                byId[c.Id] = c;
                c.SubCategoryList.Clear();
            }
            CategoryList = new List<Category>();
            foreach (Category c in flatList)
            {
                Category parent;
                if (byId.TryGetValue(c.ParentCategoryId, out parent) && parent != c)
                {
                    c.ParentCategory = parent;
                    parent.SubCategoryList.Add(c);
                }
                else
                {
                    c.ParentCategory = null;
                    CategoryList.Add(c);
                }
            }
        }

        /// <summary>
        /// The category with this id; the entries store the category id as their value.
        /// </summary>
        public Category getCategory(string id)
        {
            return getAllCategories().FirstOrDefault(c => c.Id == id);
        }

        public Category getCategoryByName(string name)
        {
            return getAllCategories().FirstOrDefault(c => c.Name == name);
        }

        public Category getCategoryByFullName(string fullName)
        {
            return getAllCategories().FirstOrDefault(c => c.ToString() == fullName);
        }

        /// <summary>
        /// The category "miscellaneous" (in the program's language), else the first category;
        /// null for an account without categories.
        /// </summary>
        public Category getDefaultCategory()
        {
            Category category = getCategoryByName(Dictionary.getWord("miscellaneous"));
            return category ?? CategoryList.FirstOrDefault();
        }

        /// <summary>
        /// Adds a category by its full path ("Food ->Restaurant"), creating the missing parents.
        /// False if the path exists already or cannot be stored.
        /// </summary>
        public bool addCategory(string fullName, string description)
        {
            bool result = false;
            try
            {
                if (string.IsNullOrWhiteSpace(fullName) || getCategoryByFullName(fullName) != null)
                {
                    return false;
                }
                string[] names = fullName.Split(new[] { Category.PathDivider }, StringSplitOptions.None);
                Category parent = null;
                string path = null;
                result = true;
                foreach (string name in names)
                {
                    path = path == null ? name.Trim() : path + Category.PathDivider + name.Trim();
                    Category existing = getCategoryByFullName(path);
                    if (existing == null)
                    {
                        existing = new Category(name.Trim(), path == fullName ? description : string.Empty,
                            parent == null ? null : parent.Id, Id, datamodel);
                        result = addOrUpdateCategory(existing, true) && result;
                    }
                    parent = existing;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when addCategory(): " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Stores a new category (and hangs it into the tree) or updates a known one.
        /// </summary>
        public bool addOrUpdateCategory(Category category, bool refreshUpdateDateTime)
        {
            bool result = false;
            try
            {
                if (refreshUpdateDateTime)
                {
                    category.RefreshUpdateDateTime();
                }
                category.AccountId = Id;
                List<Category> all = getAllCategories();
                Category known = all.FirstOrDefault(c => c.Id == category.Id);
                if (known == null)
                {
                    result = datamodel.CommonDatasource.insertCategory(category, this, category.ParentCategoryId, datamodel);
                    all.Add(category);
                }
                else
                {
                    result = datamodel.CommonDatasource.updateCategory(category, this, datamodel);
                    all[all.IndexOf(known)] = category;
                }
                setCategories(all);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when addOrUpdateCategory(): " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Loads the single entries of the date range (both ends included) into the two single
        /// lists and returns them together.
        /// </summary>
        public List<SingleEntry> loadSingleEntries(DateTime startDate, DateTime endDate)
        {
            List<SingleEntry> entries = new List<SingleEntry>();
            try
            {
                SingleIncomeList = datamodel.CommonDatasource.loadSingleIncomeList(Id, startDate, endDate);
                SingleExpendituresList = datamodel.CommonDatasource.loadSingleExpendituresList(Id, startDate, endDate);
                LoadedDateRangeStartDate = startDate;
                LoadedDateRangeEndDate = endDate;
                entries.AddRange(SingleIncomeList);
                entries.AddRange(SingleExpendituresList);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when loadSingleEntries(): " + ex.ToString());
            }
            return entries;
        }

        public void loadRegularEntries()
        {
            RegularEntryList = datamodel.CommonDatasource.loadRegularEntries(Id);
        }

        /// <summary>
        /// The regular entries as stored, also for an account that was never loaded.
        /// </summary>
        private List<RegularEntry> storedRegularEntries()
        {
            return datamodel.CommonDatasource.loadRegularEntries(Id);
        }

        /// <summary>
        /// Amount of an entry as a positive number.
        /// </summary>
        private double getAmount(Entry entry)
        {
            Property amountProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
            Value value = entry.getValueByPropertyId(amountProperty.Id);
            return value == null ? 0 : Convert.ToDouble(value.ValueObject);
        }

        /// <summary>
        /// Balance of everything booked before the date: the stored month balances before its
        /// month, the single entries of its month before it, and every occurrence of the regular
        /// entries before it.
        /// </summary>
        public double getTotalBalanceUntil(DateTime date)
        {
            double balance = 0;
            try
            {
                balance = datamodel.CommonDatasource.getTotalBalanceSince(date, Id);
                DateTime monthStart = new DateTime(date.Year, date.Month, 1);
                DateTime before = date.AddTicks(-1);
                if (before >= monthStart)
                {
                    foreach (SingleEntry s in datamodel.CommonDatasource.loadSingleIncomeList(Id, monthStart, before))
                    {
                        balance += getAmount(s);
                    }
                    foreach (SingleEntry s in datamodel.CommonDatasource.loadSingleExpendituresList(Id, monthStart, before))
                    {
                        balance -= getAmount(s);
                    }
                }
                foreach (RegularEntry r in storedRegularEntries())
                {
                    int occurrences = r.calculateCurrentDateInDateTimeRange(DateTime.MinValue, before).Count;
                    balance += (r.Kind == EntryKind.Income ? 1 : -1) * occurrences * getAmount(r);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getTotalBalanceUntil(): " + ex.ToString());
            }
            return balance;
        }

        /// <summary>
        /// Income and expenditures of the date range (both ends included), split into single
        /// (variable) and regular entries.
        /// </summary>
        public BalanceSum getBalanceSum(DateTime startDate, DateTime endDate)
        {
            double variableIncome = 0, regularIncome = 0, variableExpenditures = 0, regularExpenditures = 0;
            try
            {
                foreach (SingleEntry s in datamodel.CommonDatasource.loadSingleIncomeList(Id, startDate, endDate))
                {
                    variableIncome += getAmount(s);
                }
                foreach (SingleEntry s in datamodel.CommonDatasource.loadSingleExpendituresList(Id, startDate, endDate))
                {
                    variableExpenditures += getAmount(s);
                }
                foreach (RegularEntry r in storedRegularEntries())
                {
                    double sum = r.calculateCurrentDateInDateTimeRange(startDate, endDate).Count * getAmount(r);
                    if (r.Kind == EntryKind.Income)
                    {
                        regularIncome += sum;
                    }
                    else
                    {
                        regularExpenditures += sum;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getBalanceSum(): " + ex.ToString());
            }
            return new BalanceSum(startDate, endDate, variableIncome, regularIncome, variableExpenditures, regularExpenditures);
        }

        public DateTime getDateTimeOfFirstExistingEntry()
        {
            List<DateTime> dates = storedRegularEntries().Select(r => r.getFirstExistingDateTime()).ToList();
            SingleEntry first = datamodel.CommonDatasource.getFirstExistingSingleEntry(Id);
            if (first != null)
            {
                dates.Add(first.Date);
            }
            return dates.Count == 0 ? DateTime.Today : dates.Min();
        }

        public DateTime getDateTimeOfLastExistingEntry()
        {
            List<DateTime> dates = storedRegularEntries().Select(r => r.getLastExistingDateTime()).ToList();
            dates.Add(getDateTimeOfLastExistingSingleEntry());
            return dates.Max();
        }

        public DateTime getDateTimeOfLastExistingSingleEntry()
        {
            SingleEntry last = datamodel.CommonDatasource.getLastExistingSingleEntry(Id);
            return last == null ? DateTime.Today : last.Date;
        }

        /// <summary>
        /// A regular entry of the account or a single entry, looked up in the data source.
        /// </summary>
        public Entry getEntry(string entryId)
        {
            Entry entry = datamodel.CommonDatasource.loadRegularEntryById(Id, entryId);
            return entry ?? datamodel.CommonDatasource.loadSingleEntryById(Id, entryId);
        }

        public List<Entry> getEntries(string[] entryIds)
        {
            return entryIds.Select(getEntry).Where(e => e != null).ToList();
        }

        /// <summary>
        /// Single and regular entries changed after the earlier of the two times.
        /// </summary>
        public List<Entry> loadEntriesSinceLastSync(DateTime lastSync, DateTime lastUpdate)
        {
            DateTime since = lastSync < lastUpdate ? lastSync : lastUpdate;
            List<Entry> entries = new List<Entry>();
            entries.AddRange(datamodel.CommonDatasource.loadSingleIncomeListUpdatedSince(since, Id));
            entries.AddRange(datamodel.CommonDatasource.loadSingleExpendituresListUpdatedSince(since, Id));
            entries.AddRange(datamodel.CommonDatasource.loadRegularEntriesUpdatedSince(since, Id));
            return entries;
        }

        /// <summary>
        /// Entry names of the date range with the category each was booked on last, for
        /// proposing a category to a new entry of the same name.
        /// </summary>
        public Dictionary<string, Category> createAutoCompareCategorySource(DateTime startDate, DateTime endDate)
        {
            Dictionary<string, Category> source = new Dictionary<string, Category>();
            List<Entry> entries = new List<Entry>(datamodel.CommonDatasource.loadSingleIncomeList(Id, startDate, endDate));
            entries.AddRange(datamodel.CommonDatasource.loadSingleExpendituresList(Id, startDate, endDate));
            entries.AddRange(storedRegularEntries());
            foreach (Entry e in entries.OrderBy(e => e.Updated))
            {
                string name = e.getName();
                if (!string.IsNullOrEmpty(name))
                {
                    source[name] = e.getRelatedCategory();
                }
            }
            return source;
        }

        /// <summary>
        /// Stores a new entry or replaces a known one (same id) in this account and returns its
        /// id. Outside a sync, an entry with a transfer account gets its counterpart there (a
        /// copy or the opposite booking, after the transfer type), kept linked to it.
        /// </summary>
        public string addOrUpdateEntry(Entry entry, bool refreshUpdateDateTime, bool sync, string transferAccountId, string transferEntryId, EntryTransferType entryTransferType)
        {
            string savedId = null;
            try
            {
                if (refreshUpdateDateTime)
                {
                    entry.RefreshUpdateDateTime();
                }
                string oldAccountId = entry.AccountId;
                entry.AccountId = Id;
                entry.TransferAccountId = transferAccountId;
                entry.TransferEntryId = transferEntryId;

                Account transferAccount = datamodel.getAccountFromAccountList(entry.TransferAccountId);
                Entry counterpart = null;
                if (!sync && transferAccount != null && transferAccount != this && entryTransferType != EntryTransferType.None)
                {
                    bool newCounterpart = entry.TransferEntryId == Guid.Empty.ToString();
                    string counterpartId = newCounterpart ? Guid.NewGuid().ToString() : entry.TransferEntryId;
                    counterpart = entry.deepCopyEntryTransfer(counterpartId, transferAccount.Id, Id, entry.Id, entryTransferType, datamodel.PropertyConfiguration);
                    entry.TransferEntryId = counterpart.Id;
                }

                bool stored = storeEntry(entry, oldAccountId);
                if (counterpart != null)
                {
                    transferAccount.storeEntry(counterpart, transferAccount.Id);
                }
                savedId = stored ? entry.Id : null;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when addOrUpdateEntry(): " + ex.ToString());
            }
            return savedId;
        }

        private bool storeEntry(Entry entry, string oldAccountId)
        {
            bool known = (entry is SingleEntry && datamodel.CommonDatasource.loadSingleEntryById(oldAccountId ?? Id, entry.Id) != null)
                || (entry is RegularEntry && datamodel.CommonDatasource.loadRegularEntryById(oldAccountId ?? Id, entry.Id) != null);
            bool stored = known
                ? datamodel.CommonDatasource.updateEntry(entry, oldAccountId ?? Id, datamodel, true)
                : datamodel.CommonDatasource.insertEntry(entry, Id, datamodel, true);
            if (stored && entry is RegularEntry)
            {
                loadRegularEntries();
            }
            return stored;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
