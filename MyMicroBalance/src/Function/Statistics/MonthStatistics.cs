/*
 * Builds per-month income and expense totals for a year, in two ways. MonthStatistics fills twelve
 * month slots for the data model's current account. Each month's single entries and regular-entry
 * dates are added into the slot at index month - 1. YearStatisticsDataReader instead reads one or
 * more accounts into a YearStatisticsSnapshot of dated occurrences, and each occurrence carries an
 * account, a category, a name and an amount. Categories whose paths match share one object across
 * accounts. The result types then hold the month, category and total figures, and
 * YearStatisticsKpis derives key indicators from them after every other result field has been set.
 */
using System;
using System.Collections.Generic;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Datamodel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace MyMicroBalance.Function.Statistics
{
    public class MonthStatistics : Statistics
    {
        public MonthStatistics(Datamodel.Datamodel datamodel) : base(datamodel)
        { 
        }

        /// <summary>
        /// Returns twelve fresh objects, each named from the localized month array by position. The
        /// slot at index 0 is the one that month 1 writes into later, so the name array's order has
        /// to match. Any failure is rethrown as a plain Exception whose message embeds the original
        /// exception text.
        /// </summary>
        private MonthStatisticsObject[] createEmptyMonthStatObjectList()
        {
            String[] monthStringArray = null;
            MonthStatisticsObject[] monthStatsObjectList = null;
            try
            {
                monthStatsObjectList = new MonthStatisticsObject[12];
                monthStringArray = MonthOperations.createLocalizedMonthStringArray();
                for (int index = 0; index < monthStatsObjectList.Length; index++)
                {
                    monthStatsObjectList[index] = new MonthStatisticsObject();
                    monthStatsObjectList[index].setName(monthStringArray[index]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("An error occured when creating an empty month stats object: " + ex.ToString());
            }
            return monthStatsObjectList;
        }

        /// <summary>
        /// Adds one month of the current account into the slot at month - 1 and leaves the other
        /// eleven slots untouched. The range runs from the 1st to the last day of the month, for
        /// example 1 to 29 for February 2024. Expenditure values are negated before they are added.
        /// Entries of any other kind are skipped, and each regular-entry date counts as one receipt
        /// or expenditure.
        /// </summary>
        private MonthStatisticsObject[] createMonthsStatisticValues(int year, int month, MonthStatisticsObject[] monthStatsObjectList)
        {
            Double entryValue = 0;
            DateTime startDate;
            DateTime endDate;
            try
            {
                startDate = new DateTime(year, month, 1);
                endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                List<SingleEntry> singleEntries = this.datamodel.CurrentAccount.loadSingleEntries(startDate,endDate);
                Property defaultProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                foreach (SingleEntry singleEntry in singleEntries)
                {
                    Value defaultValue = singleEntry.getValueByPropertyId(defaultProperty.Id);
                    entryValue = Convert.ToDouble(defaultValue.ValueObject);
                    if (singleEntry.Kind.Equals(EntryKind.Income))
                    {
                        monthStatsObjectList[month - 1].addReceiptsAmount(entryValue);
                        monthStatsObjectList[month - 1].addNumberOfReceipts(1);
                    }
                    else if (singleEntry.Kind.Equals(EntryKind.Expenditure))
                    {
                        // Expenditures are added in negated form, so an entry of 40 adds -40 to
                        // the expenditures amount.
                        entryValue *= -1;
                        monthStatsObjectList[month - 1].addExpendituresAmount(entryValue);
                        monthStatsObjectList[month - 1].addNumberOfExpenditures(1);
                    }
                }
                // Regular entries are not loaded by date, so every one of them is checked here.
                // Only the dates that calculateCurrentDateInDateTimeRange returns inside this
                // month contribute.
                foreach (RegularEntry regularEntry in this.datamodel.CurrentAccount.RegularEntryList)
                {
                    entryValue = Convert.ToDouble(regularEntry.getValueByPropertyId(defaultProperty.Id).ValueObject);
                    if (regularEntry.Kind.Equals(EntryKind.Expenditure))
                    {
                        // The value is negated once before the date loop, so each occurrence adds
                        // the same negated amount.
                        entryValue *= -1;
                    }
                    List<DateTime> dateList = regularEntry.calculateCurrentDateInDateTimeRange(startDate, endDate);
                    foreach (DateTime regularDate in dateList)
                    {
                        if (regularEntry.Kind.Equals(EntryKind.Income))
                        {


                            monthStatsObjectList[month - 1].addReceiptsAmount(entryValue);
                            monthStatsObjectList[month - 1].addNumberOfReceipts(1);
                        }
                        else if (regularEntry.Kind.Equals(EntryKind.Expenditure))
                        {
                            monthStatsObjectList[month - 1].addExpendituresAmount(entryValue);
                            monthStatsObjectList[month - 1].addNumberOfExpenditures(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("An error occured when creating month stats values : " + ex.ToString());
            }
            return monthStatsObjectList;
        }

        /// <summary>
        /// The same array is passed through all twelve calls, so each month's call fills its own
        /// slot in the list that createEmptyMonthStatObjectList built.
        /// </summary>
        private MonthStatisticsObject[] createYearStatisticValues(int year)
        {
            MonthStatisticsObject[] statResultList = null;
            try
            {
                statResultList = createEmptyMonthStatObjectList();
                for (int month = 1; month <= 12; month++)
                {
                    statResultList = this.createMonthsStatisticValues(year, month, statResultList);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("An error occured when creating month stats values : " + ex.ToString());
            }
            return statResultList;
        }

        /// <summary>
        /// Despite the method name, the year is whatever the caller passes in. Errors come back
        /// wrapped through three layers, and each layer prepends its own text to the inner
        /// exception's ToString output.
        /// </summary>
        public MonthStatisticsObject[] getCurrentYearStatistics(int year)
        {
            try
            {
                return this.createYearStatisticValues(year);
            }
            catch (Exception ex)
            {
                throw new Exception("An error occured when creating current month statistics: " + ex.ToString());
            }
        }
    }

    /// <summary>
    /// Describes which year and which accounts to read. It cannot be changed after construction.
    /// </summary>
    public sealed class YearStatisticsSelection
    {
        public int Year { get; private set; }
        public ReadOnlyCollection<String> AccountIds { get; private set; }
        /// <summary>
        /// Yields an id only when exactly one account remains after filtering, and null otherwise,
        /// including when there are none.
        /// </summary>
        public String AccountId { get { return AccountIds.Count == 1 ? AccountIds[0] : null; } }

        public YearStatisticsSelection(int year, String accountId)
            : this(year, new[] { accountId })
        {
        }

        public YearStatisticsSelection(int year, IEnumerable<String> accountIds)
        {
            Year = year;
            // Null and empty ids are dropped, and duplicates are removed with case-sensitive
            // ordinal comparison. The input ["a", "", "a", "b"] therefore becomes ["a", "b"].
            AccountIds = accountIds.Where(id => !String.IsNullOrEmpty(id)).Distinct(StringComparer.Ordinal).ToList().AsReadOnly();
        }
    }

    public sealed class YearStatisticsAccount
    {
        public String Id { get; private set; }
        public String Name { get; private set; }

        public YearStatisticsAccount(String id, String name)
        {
            Id = id;
            Name = name;
        }
    }

    /// <summary>
    /// A category identified by its full name path from the root. Equal paths give equal keys, even
    /// when they come from different accounts.
    /// </summary>
    public sealed class YearStatisticsCategory
    {
        public String Key { get; private set; }
        public String Name { get; private set; }
        public Color Color { get; private set; }
        public ReadOnlyCollection<String> AncestorKeys { get; private set; }

        /// <summary>
        /// Builds a length-prefixed key one segment at a time and records the key after each
        /// segment. The path ["Food", "Bakery"] gives the ancestor keys "4:Food" and
        /// "4:Food6:Bakery", and the last of these becomes Key.
        /// </summary>
        public YearStatisticsCategory(IList<String> path, Color color)
        {
            List<String> ancestorKeys = new List<String>();
            String key = String.Empty;
            foreach (String segment in path)
            {
                // The length prefix keeps keys unambiguous: ["ab", "c"] gives "2:ab1:c", while
                // ["a", "bc"] gives "1:a2:bc".
                key += segment.Length.ToString(CultureInfo.InvariantCulture) + ":" + segment;
                ancestorKeys.Add(key);
            }
            Key = key;
            Name = String.Join(" -> ", path);
            Color = color;
            AncestorKeys = ancestorKeys.AsReadOnly();
        }
    }

    /// <summary>
    /// One dated income or expense event. A regular entry produces one of these for each of its
    /// dates in the year, and all of them share the entry's Id.
    /// </summary>
    public sealed class YearStatisticsOccurrence
    {
        public DateTime Date { get; private set; }
        public EntryKind Kind { get; private set; }
        public Double Amount { get; private set; }
        public YearStatisticsAccount Account { get; private set; }
        public YearStatisticsCategory Category { get; private set; }
        public String EntryId { get; private set; }
        public String Name { get; private set; }

        /// <summary>
        /// This short form leaves Account and Category null and sets EntryId and Name to empty
        /// strings.
        /// </summary>
        public YearStatisticsOccurrence(DateTime date, EntryKind kind, Double amount)
            : this(date, kind, amount, null, null, String.Empty, String.Empty)
        {
        }

        public YearStatisticsOccurrence(DateTime date, EntryKind kind, Double amount, YearStatisticsAccount account, YearStatisticsCategory category, String entryId, String name)
        {
            Date = date;
            Kind = kind;
            Amount = amount;
            Account = account;
            Category = category;
            EntryId = entryId;
            Name = name;
        }
    }

    public sealed class YearStatisticsSnapshot
    {
        public YearStatisticsSelection Selection { get; private set; }
        public String AccountName { get; private set; }
        public ReadOnlyCollection<YearStatisticsOccurrence> Occurrences { get; private set; }
        public ReadOnlyCollection<YearStatisticsAccount> Accounts { get; private set; }
        public ReadOnlyCollection<YearStatisticsCategory> Categories { get; private set; }

        /// <summary>
        /// Single-account form. It uses selection.AccountId, which is null unless the selection
        /// holds exactly one id, and it starts with an empty category list.
        /// </summary>
        public YearStatisticsSnapshot(
            YearStatisticsSelection selection,
            String accountName,
            List<YearStatisticsOccurrence> occurrences)
            : this(
                selection,
                new List<YearStatisticsAccount> { new YearStatisticsAccount(selection.AccountId, accountName) },
                occurrences,
                new List<YearStatisticsCategory>())
        {
        }

        public YearStatisticsSnapshot(
            YearStatisticsSelection selection,
            List<YearStatisticsAccount> accounts,
            List<YearStatisticsOccurrence> occurrences,
            List<YearStatisticsCategory> categories)
        {
            Selection = selection;
            Accounts = new List<YearStatisticsAccount>(accounts).AsReadOnly();
            // Account names are joined with ", ", so two accounts named Cash and Bank give "Cash,
            // Bank".
            AccountName = String.Join(", ", accounts.Select(account => account.Name));
            Occurrences = new List<YearStatisticsOccurrence>(occurrences).AsReadOnly();
            Categories = new List<YearStatisticsCategory>(categories).AsReadOnly();
        }
    }

    /// <summary>
    /// Reads a selection into a snapshot. The caller must check the result for null, because
    /// readYear logs any failure through the exception handler and returns null instead of
    /// throwing.
    /// </summary>
    public sealed class YearStatisticsDataReader
    {
        private readonly Datamodel.Datamodel datamodel;
        private readonly Error.ExceptionHandler exceptionHandler = Error.ExceptionHandler.getInstance();

        public YearStatisticsDataReader(Datamodel.Datamodel datamodel)
        {
            this.datamodel = datamodel;
        }

        /// <summary>
        /// For each account, the category tree is indexed first. After that the year's single
        /// income and expenditure entries are read, then the regular entries, whose dates are
        /// expanded month by month. The amount is used as read, with no sign change.
        /// knownCategories is shared across all accounts, while categoriesById is rebuilt for each
        /// account, because category ids only make sense within their own account.
        /// </summary>
        public YearStatisticsSnapshot readYear(YearStatisticsSelection selection)
        {
            try
            {
                if (selection == null)
                {
                    throw new ArgumentException("Invalid year statistics selection.");
                }
                // DateTime supports 0001-01-01 through 9999-12-31.
                if (selection.Year < 1 || selection.Year > 9998)
                {
                    throw new ArgumentException("Invalid year statistics selection.");
                }
                // Both bounds are whole days, so the data source queries cover 1 January through
                // 31 December.
                DateTime start = new DateTime(selection.Year, 1, 1);
                DateTime end = new DateTime(selection.Year, 12, 31);
                // The amount, category and name properties are looked up by their default kinds.
                // Entries then find their values by matching these property ids.
                String amountPropertyId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id;
                String categoryPropertyId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category).Id;
                String namePropertyId = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id;
                List<YearStatisticsOccurrence> result = new List<YearStatisticsOccurrence>();
                List<YearStatisticsAccount> accounts = new List<YearStatisticsAccount>();
                // Keyed by YearStatisticsCategory.Key. This is what makes the same category path
                // in two accounts map to one shared object in the snapshot.
                Dictionary<String, YearStatisticsCategory> knownCategories = new Dictionary<String, YearStatisticsCategory>(StringComparer.Ordinal);

                foreach (String accountId in selection.AccountIds)
                {
                    Datamodel.Account account = datamodel.getAccountFromAccountList(accountId);
                    if (account == null)
                    {
                        // An id in the selection that no longer resolves makes the whole read
                        // fail, rather than skipping that account.
                        throw new InvalidOperationException("The selected statistics account no longer exists.");
                    }
                    YearStatisticsAccount statAccount = new YearStatisticsAccount(account.Id, account.Name);
                    accounts.Add(statAccount);
                    Dictionary<String, YearStatisticsCategory> categoriesById = new Dictionary<String, YearStatisticsCategory>(StringComparer.Ordinal);
                    readCategories(account.CategoryList, new List<String>(), categoriesById, knownCategories);

                    // Income and expenditure lists are merged into one list, and each entry keeps
                    // its own Kind.
                    List<SingleEntry> singleEntries = new List<SingleEntry>(datamodel.CommonDatasource.loadSingleIncomeList(accountId, start, end));
                    singleEntries.AddRange(datamodel.CommonDatasource.loadSingleExpendituresList(accountId, start, end));
                    foreach (SingleEntry entry in singleEntries)
                    {
                        YearStatisticsCategory category = readCategory(entry, categoryPropertyId, account, categoriesById, knownCategories);
                        result.Add(new YearStatisticsOccurrence(entry.Date, entry.Kind, readAmount(entry, amountPropertyId), statAccount, category, entry.Id, readText(entry, namePropertyId)));
                    }

                    // The year is expanded month by month, and the dates from all twelve months
                    // are collected before the entry is used.
                    foreach (RegularEntry regularEntry in datamodel.CommonDatasource.loadRegularEntries(accountId))
                    {
                        List<DateTime> dates = new List<DateTime>();
                        for (int month = 1; month <= 12; month++)
                        {
                            DateTime monthStart = new DateTime(selection.Year, month, 1);
                            DateTime monthEnd = new DateTime(selection.Year, month, DateTime.DaysInMonth(selection.Year, month));
                            dates.AddRange(regularEntry.calculateCurrentDateInDateTimeRange(monthStart, monthEnd));
                        }
                        // When an entry has no dates in the year, the loop continues before the
                        // amount, category or name is read. A missing amount on such an entry
                        // therefore never triggers the error in readAmount.
                        if (dates.Count == 0)
                        {
                            continue;
                        }
                        Double amount = readAmount(regularEntry, amountPropertyId);
                        YearStatisticsCategory category = readCategory(regularEntry, categoryPropertyId, account, categoriesById, knownCategories);
                        String name = readText(regularEntry, namePropertyId);
                        foreach (DateTime date in dates)
                        {
                            result.Add(new YearStatisticsOccurrence(
                                date,
                                regularEntry.Kind,
                                amount,
                                statAccount,
                                category,
                                regularEntry.Id,
                                name));
                        }
                    }
                }
                // The snapshot's category list holds every distinct path seen across the selected
                // accounts. It can include the fallback category that readCategory adds.
                return new YearStatisticsSnapshot(
                    selection,
                    accounts,
                    result,
                    new List<YearStatisticsCategory>(knownCategories.Values));
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when reading V2 year statistics: " + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Walks the tree depth-first and carries the name path down to each level. Each category
        /// id maps to the shared object for its path. When a path is already known, the first
        /// object stored for it is reused.
        /// </summary>
        private void readCategories(List<Category> source, List<String> parentPath, Dictionary<String, YearStatisticsCategory> byId, Dictionary<String, YearStatisticsCategory> byName)
        {
            try
            {
                foreach (Category category in source)
                {
                    // An id that appears twice in a single pass means either a duplicate or a
                    // cycle. Stopping here also keeps a cyclic tree from recursing without end.
                    if (byId.ContainsKey(category.Id))
                    {
                        throw new InvalidOperationException("Duplicate or cyclic statistics category.");
                    }
                    List<String> path = new List<String>(parentPath);
                    path.Add(category.Name);
                    YearStatisticsCategory statCategory = new YearStatisticsCategory(path, category.Color);
                    if (!byName.ContainsKey(statCategory.Key))
                    {
                        byName.Add(statCategory.Key, statCategory);
                    }
                    // The id is mapped to the object stored under the key, not to the one just
                    // created. That way ids from different accounts with the same path resolve to
                    // one instance.
                    byId.Add(category.Id, byName[statCategory.Key]);
                    // A failure deep in the tree comes back wrapped once at every level of
                    // recursion.
                    readCategories(category.SubCategoryList, path, byId, byName);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when reading V2 statistics categories.", ex);
            }
        }

        /// <summary>
        /// Resolves an entry's category. The entry's category value is tried first as an id in the
        /// index. If that fails, the account's own lookup is used, falling back to the account's
        /// default category when the value is blank. Only an account with no categories at all gets
        /// the shared fallback category.
        /// </summary>
        private YearStatisticsCategory readCategory(
            Entry entry,
            String propertyId,
            Datamodel.Account account,
            Dictionary<String, YearStatisticsCategory> byId,
            Dictionary<String, YearStatisticsCategory> categories)
        {
            try
            {
                YearStatisticsCategory result;
                // readText returns an empty string rather than null, which keeps the TryGetValue
                // call below from getting a null key.
                String categoryId = readText(entry, propertyId);
                if (byId.TryGetValue(categoryId, out result))
                {
                    return result;
                }

                // A blank or whitespace value falls back to the account's default category, and
                // anything else is looked up as a category id.
                Category accountCategory = String.IsNullOrWhiteSpace(categoryId)
                    ? account.getDefaultCategory()
                    : account.getCategory(categoryId);
                if (accountCategory != null)
                {
                    if (!byId.TryGetValue(accountCategory.Id, out result))
                    {
                        // The index is cleared before it is rebuilt. Without that, readCategories
                        // would find the ids it already holds and throw the duplicate error.
                        byId.Clear();
                        readCategories(account.CategoryList, new List<String>(), byId, categories);
                        if (!byId.TryGetValue(accountCategory.Id, out result))
                        {
                            throw new InvalidOperationException("The resolved statistics category is not in its account's category tree.");
                        }
                    }
                    return result;
                }

                // If the account has categories but neither the id nor the default resolved, the
                // read fails instead of assigning the fallback.
                if (account.CategoryList.Count != 0)
                {
                    throw new InvalidOperationException("The statistics account has no usable default category.");
                }

                // The fallback name uses the user's language when a user is loaded, and the
                // dictionary's plain lookup otherwise.
                String fallbackName = datamodel.userLoaded()
                    ? SOLVARA.Languages.Dictionary.getWord("miscellaneous", datamodel.getUserLanguage())
                    : SOLVARA.Languages.Dictionary.getWord("miscellaneous");
                // The fallback is keyed by its one-segment path. It is stored in the shared map so
                // that every account without categories reuses a single gray category.
                YearStatisticsCategory fallback = new YearStatisticsCategory(new[] { fallbackName }, Color.Gray);
                if (!categories.TryGetValue(fallback.Key, out result))
                {
                    result = fallback;
                    categories.Add(result.Key, result);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when resolving a V2 statistics category.", ex);
            }
        }

        /// <summary>
        /// Returns the first value whose property id matches, converted to a string, and an empty
        /// string when there is no match.
        /// </summary>
        private String readText(Entry entry, String propertyId)
        {
            try
            {
                foreach (Value value in entry.ValueList)
                {
                    if (value.PropertyId == propertyId)
                    {
                        // Convert.ToString on a null object gives an empty string, so a present
                        // but null value also reads as empty.
                        return Convert.ToString(value.ValueObject);
                    }
                }
                return String.Empty;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when reading V2 statistics text.", ex);
            }
        }

        /// <summary>
        /// Uses the first matching value that is not null. A missing or null amount is an error
        /// rather than zero.
        /// </summary>
        private Double readAmount(Entry entry, String amountPropertyId)
        {
            try
            {
                foreach (Value value in entry.ValueList)
                {
                    if (value.PropertyId == amountPropertyId && value.ValueObject != null)
                    {
                        Double amount = Convert.ToDouble(value.ValueObject);
                        // NaN and infinities are rejected here so they cannot spread into the sums
                        // and averages.
                        if (Double.IsNaN(amount) || Double.IsInfinity(amount))
                        {
                            throw new FormatException("Invalid statistics amount.");
                        }
                        return amount;
                    }
                }
                throw new InvalidOperationException("A statistics entry has no amount.");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when reading a V2 statistics amount.", ex);
            }
        }
    }

    /// <summary>
    /// Figures for one month. The same type serves as a year or category total, where Month is 0;
    /// dailyExpenses relies on that value.
    /// </summary>
    public sealed class YearStatisticsMonthResult
    {
        public Int32 Month { get; private set; }
        public Double Income { get; private set; }
        public Double Expenses { get; private set; }
        public Int32 IncomeCount { get; private set; }
        public Int32 ExpenseCount { get; private set; }
        /// <summary>
        /// Balance adds Expenses rather than subtracting it. With Income 1000 and Expenses -250 it
        /// gives 750.
        /// </summary>
        public Double Balance { get { return Income + Expenses; } }
        /// <summary>
        /// A count of zero yields 0 instead of a division result, so a month with no income shows
        /// an average of 0.
        /// </summary>
        public Double AverageIncome { get { return IncomeCount == 0 ? 0d : Income / IncomeCount; } }
        public Double AverageExpenses { get { return ExpenseCount == 0 ? 0d : Expenses / ExpenseCount; } }

        public YearStatisticsMonthResult(Int32 month, Double income, Double expenses, Int32 incomeCount, Int32 expenseCount)
        {
            Month = month;
            Income = income;
            Expenses = expenses;
            IncomeCount = incomeCount;
            ExpenseCount = expenseCount;
        }
    }

    /// <summary>
    /// The complete computed year. It is set up so that Kpis can be built from the finished object.
    /// </summary>
    public sealed class YearStatisticsResult
    {
        public YearStatisticsSnapshot Snapshot { get; private set; }
        public ReadOnlyCollection<YearStatisticsMonthResult> Months { get; private set; }
        public YearStatisticsMonthResult Total { get; private set; }
        public YearStatisticsKpis Kpis { get; private set; }
        public ReadOnlyCollection<YearStatisticsCategoryResult> Categories { get; private set; }
        public ReadOnlyCollection<YearStatisticsOccurrence> HighestIncome { get; private set; }
        public ReadOnlyCollection<YearStatisticsOccurrence> LowestIncome { get; private set; }
        public ReadOnlyCollection<YearStatisticsOccurrence> HighestExpenses { get; private set; }
        public ReadOnlyCollection<YearStatisticsOccurrence> LowestExpenses { get; private set; }

        public YearStatisticsResult(
            YearStatisticsSnapshot snapshot,
            List<YearStatisticsMonthResult> months,
            YearStatisticsMonthResult total,
            List<YearStatisticsCategoryResult> categories,
            List<YearStatisticsOccurrence> highestIncome,
            List<YearStatisticsOccurrence> lowestIncome,
            List<YearStatisticsOccurrence> highestExpenses,
            List<YearStatisticsOccurrence> lowestExpenses)
        {
            Snapshot = snapshot;
            // Only Months is copied. The other lists are wrapped by AsReadOnly, so a later change
            // to a list passed in would show through here.
            Months = new List<YearStatisticsMonthResult>(months).AsReadOnly();
            Total = total;
            Categories = categories.AsReadOnly();
            HighestIncome = highestIncome.AsReadOnly();
            LowestIncome = lowestIncome.AsReadOnly();
            HighestExpenses = highestExpenses.AsReadOnly();
            LowestExpenses = lowestExpenses.AsReadOnly();
            // This must stay last, because YearStatisticsKpis reads Total, Months and Snapshot
            // from this instance.
            Kpis = new YearStatisticsKpis(this);
        }
    }

    /// <summary>
    /// One category's month figures and its total, taken as given.
    /// </summary>
    public sealed class YearStatisticsCategoryResult
    {
        public YearStatisticsCategory Category { get; private set; }
        public ReadOnlyCollection<YearStatisticsMonthResult> Months { get; private set; }
        public YearStatisticsMonthResult Total { get; private set; }

        public YearStatisticsCategoryResult(YearStatisticsCategory category, List<YearStatisticsMonthResult> months, YearStatisticsMonthResult total)
        {
            Category = category;
            Months = months.AsReadOnly();
            Total = total;
        }
    }

    /// <summary>
    /// Indicators derived from a finished YearStatisticsResult. BestMonth, WorstMonth and
    /// MostExpensiveMonth stay null when the year has no occurrences.
    /// </summary>
    public sealed class YearStatisticsKpis
    {
        public Double? SavingsRate { get; private set; }
        public Double AverageMonthlyExpenses { get; private set; }
        public Double AverageDailyExpenses { get; private set; }
        public YearStatisticsMonthResult BestMonth { get; private set; }
        public YearStatisticsMonthResult WorstMonth { get; private set; }
        public YearStatisticsMonthResult MostExpensiveMonth { get; private set; }

        public YearStatisticsKpis(YearStatisticsResult result)
        {
            try
            {
                SavingsRate = savingsRate(result.Total);
                // Always divided by 12, whether or not every month has entries. Expenses of 1200
                // give 100.
                AverageMonthlyExpenses = result.Total.Expenses / 12d;
                // The total is passed with Month 0, so a 2024 total is divided over 366 days.
                AverageDailyExpenses = dailyExpenses(result.Total, result.Snapshot.Selection.Year);
                // The check counts entries, not amounts. A year whose entries all have amount 0
                // still picks months.
                if (result.Total.IncomeCount + result.Total.ExpenseCount > 0)
                {
                    // Ties are broken by the lower month number, so the earliest month with the
                    // highest balance wins.
                    BestMonth = result.Months.OrderByDescending(month => month.Balance).ThenBy(month => month.Month).First();
                    WorstMonth = result.Months.OrderBy(month => month.Balance).ThenBy(month => month.Month).First();
                    // Picks the month with the lowest Expenses value, earliest first on ties.
                    MostExpensiveMonth = result.Months.OrderBy(month => month.Expenses).ThenBy(month => month.Month).First();
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when calculating V2 key indicators.", ex);
            }
        }

        /// <summary>
        /// The result is null when income is zero or negative. With Income 1000 and Balance 750 the
        /// rate is 0.75.
        /// </summary>
        public static Double? savingsRate(YearStatisticsMonthResult period)
        {
            return period.Income > 0 ? period.Balance / period.Income : (Double?)null;
        }

        /// <summary>
        /// Month 0 means the whole year, and months 1 to 12 use their own day counts.
        /// </summary>
        public static Double dailyExpenses(YearStatisticsMonthResult period, Int32 year)
        {
            try
            {
                // Any month value outside 0 to 12 makes DaysInMonth throw, and that exception is
                // wrapped below. For a 2024 total, Expenses of 732 gives 732 / 366 = 2.
                Int32 days = period.Month == 0 ? (DateTime.IsLeapYear(year) ? 366 : 365) : DateTime.DaysInMonth(year, period.Month);
                return period.Expenses / days;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("An error occured when calculating V2 daily expenses.", ex);
            }
        }
    }
}
