using MyMicroBalance.Function.Diagram;
using MyMicroBalance.Function.Error;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Turns the current account's entries into chart series: amount sums per month or per day, a
    /// running balance and per-category series. Every public method catches and logs its own
    /// exceptions and returns whatever was built up to that point, so callers may get a partial or
    /// empty result instead of an error.
    /// </summary>
    public class DatamodelValueWrapper
    {
        ExceptionHandler exceptionHandler;
        Datamodel datamodel;

        public DatamodelValueWrapper(Datamodel datamodel)
        {
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
        }

        #region Prepare for the diagramm balances
        /// <summary>
        /// Loads the amount property of the single entries and the amount property of the regular entries. Adds them by their month. 
        /// Then gives a sorted list of all balances in each month of a year.
        /// </summary>
        /// <param name="currentYear">The year which should be prepare for the balance diagram.</param>
        public SortedDictionary<int, double> createDateSortedDoubleValuesForTimeRangeByMonth(int year, EntryKind entryKind)
        {
            SortedDictionary<int, double> helpList = new SortedDictionary<int, double>();
            try
            {
                DateTime yearStart = new DateTime(year, 1, 1);
                DateTime yearEnd = new DateTime(year, 12, 31);

                //Get the single entries
                datamodel.CurrentAccount.loadSingleEntries(yearStart, yearEnd);

                // Pre-filling months 1 to 12 with zero means the result always has twelve keys. A
                // month without entries still shows as 0 on the chart, and the by-month caller can
                // index [1..12] directly.
                for (int i = 1; i <= 12; i++)
                {
                    helpList.Add(i, 0);
                }

                List<SingleEntry> currentSingleList = null;
                List<RegularEntry> currentRegularList = null;

                //Get  all lists needed 
                if (entryKind.Equals(EntryKind.Income))
                {
                    currentSingleList = datamodel.CurrentAccount.SingleIncomeList;
                }
                else if (entryKind.Equals(EntryKind.Expenditure))
                {
                    currentSingleList = datamodel.CurrentAccount.SingleExpendituresList;
                }
                // The regular list is taken for every kind. An EntryKind other than Income or
                // Expenditure leaves currentSingleList null, so the foreach below throws, the
                // exception is logged, and only the zero-filled months are returned.
                currentRegularList = datamodel.CurrentAccount.RegularEntryList;

                //Get amount property
                Property prop = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);

                //Add single entry balances of the given year
                foreach (SingleEntry entry in currentSingleList)
                {
                    // Only the first value whose PropertyId matches the amount property is added;
                    // the break below ends the value scan. A second value with the same property
                    // id on the same entry is ignored.
                    if (entry.Kind.Equals(entryKind))
                    {
                        foreach (Value value in entry.ValueList)
                        {
                            if (value.PropertyId == prop.Id)
                            {
                                if (helpList.ContainsKey(entry.Date.Month))
                                {
                                    helpList[entry.Date.Month] += Convert.ToDouble(value.ValueObject);
                                }
                                else
                                {
                                    helpList.Add(entry.Date.Month, Convert.ToDouble(value.ValueObject));
                                }
                                break;
                            }
                        }
                    }
                }
                //Add repeating entry balances of the given year
                foreach (RegularEntry entry in currentRegularList)
                {
                    // A recurring entry contributes once per occurrence date inside the year. With
                    // a monthly entry of 50 and twelve occurrences, each month gets +50.
                    if (entry.isInDateTimeRange(yearStart, yearEnd))
                    {
                        if (entry.Kind.Equals(entryKind))
                        {
                            foreach (Value value in entry.ValueList)
                            {
                                if (value.PropertyId == prop.Id)
                                {
                                    // Every occurrence in the range is summed into the month of
                                    // that occurrence, not the month of the entry's own start
                                    // date.
                                    List<DateTime> helpListDates = entry.calculateCurrentDateInDateTimeRange(yearStart, yearEnd);

                                    foreach (DateTime dt in helpListDates)
                                    {
                                        if (helpList.ContainsKey(dt.Month))
                                        {
                                            helpList[dt.Month] += Convert.ToDouble(value.ValueObject);
                                        }
                                        else
                                        {
                                            helpList.Add(dt.Month, Convert.ToDouble(value.ValueObject));
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when creating a double value list: " + exc.ToString());
            }
            return helpList;
        }

        /// <summary>
        /// Prepares a zero-valued sorted dictionary.
        /// </summary>
        /// <param name="startTime">The start time range</param>
        /// <param name="endTime">The end time range</param>
        /// <returns>A zero-valued sorted dictionary by date</returns>
        private SortedDictionary<DateTime, double> prepareZeroValuedSortedDictionary(DateTime startTime, DateTime endTime)
        {
            SortedDictionary<DateTime, double> help = new SortedDictionary<DateTime, double>();
            try
            {
                // Each day from startTime to endTime inclusive gets a zero key. A time component
                // on startTime is kept in every key, so the keys only match date-only lookups when
                // startTime is midnight. If startTime is after endTime, the result is empty.
                for (DateTime i = startTime; i <= endTime; i = i.AddDays(1))
                {
                    help.Add(i, 0.0d);
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when creating an zero valued dictionary: " + exc.ToString());
            }
            return help;
        }

        /// <summary>
        /// Loads the amount property of the single entries and the amount property of the repeating entries. Adds them and stores them by the date of the entry. 
        /// Then gives back a sorted list of the balance of every month.
        /// </summary>
        /// <param name="currentYear">The year which should be prepare for the balance diagram.</param>
        /// <returns>A sorted dictionary: key: Date of the entries; value: balance on this date</returns>
        public SortedDictionary<DateTime, double> createDateSortedDoubleValuesForTimeRange(DateTime startTime, DateTime endTime, EntryKind entryKind)
        {
            SortedDictionary<DateTime, double> helpList = new SortedDictionary<DateTime, double>();
            try
            {
                //By month
                if (startTime.Month == 1 && startTime.Day == 1
                    && endTime.Month == 12 & endTime.Day == 31
                    && startTime.Year == endTime.Year)
                {
                    SortedDictionary<int, double> helpMonthList = createDateSortedDoubleValuesForTimeRangeByMonth(startTime.Year, entryKind);
                    for (int i = 1; i <= 12; i++)
                    {
                        // Month keys become the first of each month, so callers receive DateTime
                        // keys in both modes.
                        helpList.Add(new DateTime(startTime.Year, i, 1), helpMonthList[i]);
                    }
                }//By day
                else
                {
                    helpList = createDateSortedDoubleValuesForTimeRangeByDay(startTime, endTime, entryKind);
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when createDateSortedDoubleValuesForTimeRange in DatamodelValueWrapper: " + exc.ToString());
            }
            return helpList;
        }

        /// <summary>
        /// Loads the amount property of the single entries and the amount property of the repeating entries. Adds them and stores them by the date of the entry. 
        /// Then gives back a sorted list of the balance of every day in the time range.
        /// </summary>
        /// <param name="currentYear">The year which should be prepare for the balance diagram.</param>
        /// <returns>A sorted dictionary: key: Date of the entries; value: balance on this date</returns>
        public SortedDictionary<DateTime, double> createDateSortedDoubleValuesForTimeRangeByDay(DateTime startTime, DateTime endTime, EntryKind entryKind)
        {
            SortedDictionary<DateTime, double> helpList = new SortedDictionary<DateTime, double>();
            try
            {
                //Prepares a zero-valued dictionary by day
                helpList = prepareZeroValuedSortedDictionary(startTime, endTime);

                //Get the single entries
                datamodel.CurrentAccount.loadSingleEntries(startTime, endTime);

                List<SingleEntry> currentSingleList = null;
                List<RegularEntry> currentRegularList = null;

                //Get all lists needed 
                if (entryKind.Equals(EntryKind.Income))
                {
                    currentSingleList = datamodel.CurrentAccount.SingleIncomeList;
                }
                else if (entryKind.Equals(EntryKind.Expenditure))
                {
                    currentSingleList = datamodel.CurrentAccount.SingleExpendituresList;
                }
                currentRegularList = datamodel.CurrentAccount.RegularEntryList;

                //Get amount property
                Property prop = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);

                //Add single entry balances of the given year
                foreach (SingleEntry entry in currentSingleList)
                {
                    if (entry.Kind.Equals(entryKind))
                    {
                        foreach (Value value in entry.ValueList)
                        {
                            if (value.PropertyId == prop.Id)
                            {
                                // The key is rebuilt from year, month and day so that a time of
                                // day on the entry date does not create a separate key.
                                if (helpList.ContainsKey(new DateTime(entry.Date.Year, entry.Date.Month, entry.Date.Day)))
                                {
                                    helpList[new DateTime(entry.Date.Year, entry.Date.Month, entry.Date.Day)] += Convert.ToDouble(value.ValueObject);
                                }
                                else
                                {
                                    helpList.Add(new DateTime(entry.Date.Year, entry.Date.Month, entry.Date.Day), Convert.ToDouble(value.ValueObject));
                                }
                                break;
                            }
                        }
                    }
                }
                //Add repeating entry balances of the given year
                foreach (RegularEntry entry in currentRegularList)
                {
                    if (entry.isInDateTimeRange(startTime, endTime))
                    {
                        if (entry.Kind.Equals(entryKind))
                        {
                            foreach (Value value in entry.ValueList)
                            {
                                if (value.PropertyId == prop.Id)
                                {
                                    List<DateTime> helpListDates = entry.calculateCurrentDateInDateTimeRange(startTime, endTime);

                                    foreach (DateTime dt in helpListDates)
                                    {

                                        if (helpList.ContainsKey(new DateTime(dt.Date.Year, dt.Date.Month, dt.Date.Day)))
                                        {
                                            helpList[new DateTime(dt.Date.Year, dt.Date.Month, dt.Date.Day)] += Convert.ToDouble(value.ValueObject);
                                        }
                                        else
                                        {
                                            helpList.Add(new DateTime(dt.Date.Year, dt.Date.Month, dt.Date.Day), Convert.ToDouble(value.ValueObject));
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when creating a double value list: " + exc.ToString());
            }
            return helpList;
        }

        /// <summary>
        /// Prepares the account balances. Adds the incomes and substract the expenditures
        /// </summary>
        /// <param name="incomeHelpList">The incomes</param>
        /// <param name="expendituresHelpList">The expenditures</param>
        /// <param name="startTime">The startTime</param>
        /// <param name="endTime">The endTime</param>
        /// <returns>A list, which cotains again and again the actual balance. One balance after each entry.</returns>
        public SortedDictionary<DateTime, double> createDateSortedBalanceValues(SortedDictionary<DateTime, double> incomeHelpList, SortedDictionary<DateTime, double> expendituresHelpList, DateTime startTime, DateTime endTime)
        {
            // Uses the same full-year test as createDateSortedDoubleValuesForTimeRange, so the
            // balance series has the same granularity as the income and expenditure series it is
            // drawn with.
            if (startTime.Month == 1 && startTime.Day == 1
                && endTime.Month == 12 & endTime.Day == 31
                && startTime.Year == endTime.Year)
            {
                return createDateSortedBalanceValuesByMonth(incomeHelpList, expendituresHelpList, startTime, endTime);
            }
            else
            {
                return createDateSortedBalanceValuesByDay(incomeHelpList, expendituresHelpList, startTime, endTime);
            }
        }

        /// <summary>
        /// Prepares the account balances by month. Adds the incomes and substract the expenditures
        /// </summary>
        /// <param name="incomeHelpList">The incomes</param>
        /// <param name="expendituresHelpList">The expenditures</param>
        /// <param name="startTime">The startTime</param>
        /// <param name="endTime">The endTime</param>
        /// <returns></returns>
        public SortedDictionary<DateTime, double> createDateSortedBalanceValuesByMonth(SortedDictionary<DateTime, double> incomeHelpList, SortedDictionary<DateTime, double> expendituresHelpList, DateTime startTime, DateTime endTime)
        {
            SortedDictionary<DateTime, double> returnList = new SortedDictionary<DateTime, double>();
            try
            {
                // Monthly balances ignore the passed income and expenditure lists. Each point is
                // the account total up to the first of that month, read from the account.
                for (DateTime i = startTime; i <= endTime; i = i.AddMonths(1))
                {
                    returnList.Add(i, datamodel.CurrentAccount.getTotalBalanceUntil(i));
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured in createDateSortedBalanceValuesByMonth: " + exc.ToString());
            }
            return returnList;
        }

        /// <summary>
        /// Prepares the account balances by day. Adds the incomes and substract the expenditures
        /// </summary>
        /// <param name="incomeHelpList">The incomes</param>
        /// <param name="expendituresHelpList">The expenditures</param>
        /// <param name="startTime">The startTime</param>
        /// <param name="endTime">The endTime</param>
        /// <returns></returns>
        public SortedDictionary<DateTime, double> createDateSortedBalanceValuesByDay(SortedDictionary<DateTime, double> incomeHelpList, SortedDictionary<DateTime, double> expendituresHelpList, DateTime startTime, DateTime endTime)
        {
            SortedDictionary<DateTime, double> returnList = new SortedDictionary<DateTime, double>();
            try
            {
                // The balance before startTime is the starting point, so the first day shows the
                // opening balance plus that day's net amount.
                double totalBalance = datamodel.CurrentAccount.getTotalBalanceUntil(startTime);
                //Load the entries in this time range!
                datamodel.CurrentAccount.loadSingleEntries(startTime, endTime);

                //Prepare the value property
                Property valueProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);

                //Create a zero filled list
                for (DateTime i = startTime; i <= endTime; i = i.AddDays(1))
                {
                    returnList.Add(i, 0.0);
                }

                //Add the incomes
                foreach (KeyValuePair<DateTime, double> singleIncome in incomeHelpList)
                {
                    // The indexer throws KeyNotFoundException if an income key is not one of the
                    // zero-filled days, for example when the key carries a time of day or lies
                    // outside the range. The catch then returns a partial list.
                    returnList[singleIncome.Key] += singleIncome.Value;
                }
                //Subtract the expenditures
                foreach (KeyValuePair<DateTime, double> singleIncome in expendituresHelpList)
                {
                    returnList[singleIncome.Key] -= singleIncome.Value;
                }

                //Create a list with the total Balance on every day in the given time span of days.

                //First set the total balance of the last year
                double tempBalance = totalBalance;

                // Running sum: each day adds the previous day's closing balance. With an opening
                // balance of 100, day 1 net +20 and day 2 net -50, the series is 120, 70.
                for (DateTime i = startTime; i <= endTime; i = i.AddDays(1))
                {
                    //Loads the amount
                    returnList[i] += tempBalance;

                    //sets the balance as temp balance to calculate the balance of the next day
                    tempBalance = returnList[i];
                }

            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when creating a double value list: " + exc.ToString());
            }
            return returnList;
        }

        /// <summary>
        /// Creates a category diagram by splitting one diagram in several values - one for each category
        /// </summary>
        /// <param name="startTime">The start datetime of this diagram</param>
        /// <param name="endTime">The end datetime of this diagram</param>
        /// <returns>A list of CategoryDiagramObjects. Each for one value source. Value source may be singlie and repeating entries or either the incomes or the expenditures.</returns>
        public CategoryDiagramObject[] createCategoryDiagramObject(DateTime startTime, DateTime endTime, DiagramValueSource diagramValueSource, List<Category> categoryList, CategoryDiagramType catDiagramType, bool separateSubCategories)
        {
            List<CategoryDiagramObject> diags = new List<CategoryDiagramObject>();
            try
            {
                // Single entries are reloaded for this range. The income and expenditure lists are
                // then read from the account after this call, so they reflect startTime to
                // endTime.
                datamodel.CurrentAccount.loadSingleEntries(startTime, endTime);

                List<SingleEntry> entryList = new List<SingleEntry>();
                List<RegularEntry> regularEntryList = new List<RegularEntry>();
                //Adds the incomes and expenditures
                entryList.AddRange(datamodel.CurrentAccount.SingleIncomeList);
                entryList.AddRange(datamodel.CurrentAccount.SingleExpendituresList);
                //Add all repeating entries
                regularEntryList = datamodel.CurrentAccount.RegularEntryList;

                Property amountProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                Property categoryProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);

                double tempValue = 0.0;
                Category cat = null;

                foreach (SingleEntry entry in entryList)
                {
                    // A regular entry is skipped entirely when none of its occurrences fall in the
                    // range.
                    if (isNeededKind(entry, diagramValueSource))
                    {
                        tempValue = Convert.ToDouble(entry.getValueByPropertyId(amountProperty.Id).ValueObject);
                        cat = (Category)categoryProperty.parseValue(entry.getValueByPropertyId(categoryProperty.Id));

                        bool inserted = false;
                        // Entries whose category is not in categoryList are left out. Contains
                        // uses Category equality, so the parsed category must match an element of
                        // the list.
                        if (categoryList.Contains(cat))
                        {
                            CategoryDiagramTempObject tempCatObject = new CategoryDiagramTempObject();

                            //In order to use subcategories all subcategories are to be called by the parent category
                            if (separateSubCategories)
                            {
                                tempCatObject.categoryName = cat.Name;
                                tempCatObject.color = cat.Color;
                            }
                            else
                            {
                                // When subcategories are not separated, the entry is booked under
                                // its top-level ancestor's name and colour, so all descendants
                                // merge into one series.
                                tempCatObject = getParentNameIfExists(cat, categoryList);
                            }

                            foreach (CategoryDiagramObject diag in diags)
                            {
                                // Series are matched by category name, so two distinct categories
                                // with the same name share one series.
                                if (diag.CategoryName.Equals(tempCatObject.categoryName))
                                {
                                    diag.addValue(entry.Date, tempValue, entry.Kind);
                                    inserted = true;
                                    break;
                                }
                            }
                            if (!inserted)
                            {
                                CategoryDiagramObject dia = null;
                                if (catDiagramType.Equals(CategoryDiagramType.CategoriesByDay))
                                {
                                    dia = new CategoryByDayObject(tempCatObject.categoryName, tempCatObject.color);
                                }
                                else if (catDiagramType.Equals(CategoryDiagramType.CategoriesByMonth))
                                {
                                    dia = new CategoryByMonthObject(tempCatObject.categoryName, tempCatObject.color);
                                }
                                else if (catDiagramType.Equals(CategoryDiagramType.CategoriesByCategory))
                                {
                                    dia = new CategoryByCategoryObject(tempCatObject.categoryName, tempCatObject.color);
                                }
                                // dia stays null when catDiagramType is none of the three handled
                                // kinds. The call then throws and the catch ends processing of all
                                // remaining entries.
                                dia.addValue(entry.Date, tempValue, entry.Kind);
                                diags.Add(dia);
                            }
                        }
                    }
                }

                foreach (RegularEntry entry in regularEntryList)
                {
                    if (isNeededKind(entry, diagramValueSource) && entry.isInDateTimeRange(startTime, endTime))
                    {
                        bool inserted = false;
                        tempValue = Convert.ToDouble(entry.getValueByPropertyId(amountProperty.Id).ValueObject);
                        cat = (Category)categoryProperty.parseValue(entry.getValueByPropertyId(categoryProperty.Id));
                        if (categoryList.Contains(cat))
                        {
                            // Each occurrence date of a recurring entry is added separately, with
                            // the same amount.
                            List<DateTime> tempDateList = entry.calculateCurrentDateInDateTimeRange(startTime, endTime);
                            CategoryDiagramTempObject tempCatObject = new CategoryDiagramTempObject();

                            //In order to use subcategories all subcategories are to be called by the parent category
                            if (separateSubCategories)
                            {
                                tempCatObject.categoryName = cat.Name;
                                tempCatObject.color = cat.Color;
                            }
                            else
                            {
                                tempCatObject = getParentNameIfExists(cat, categoryList);
                            }

                            foreach (DateTime tempDate in tempDateList)
                            {
                                foreach (CategoryDiagramObject diag in diags)
                                {
                                    if (diag.CategoryName.Equals(tempCatObject.categoryName))
                                    {
                                        diag.addValue(tempDate, tempValue, entry.Kind);
                                        inserted = true;
                                        break;
                                    }
                                }
                                // inserted is never reset inside the date loop. After the first
                                // occurrence creates or finds a series, later dates of the same
                                // entry go only through the name lookup above.
                                if (!inserted)
                                {
                                    CategoryDiagramObject dia = null;
                                    if (catDiagramType.Equals(CategoryDiagramType.CategoriesByDay))
                                    {
                                        dia = new CategoryByDayObject(tempCatObject.categoryName, tempCatObject.color);
                                    }
                                    else if (catDiagramType.Equals(CategoryDiagramType.CategoriesByMonth))
                                    {
                                        dia = new CategoryByMonthObject(tempCatObject.categoryName, tempCatObject.color);
                                    }
                                    else if (catDiagramType.Equals(CategoryDiagramType.CategoriesByCategory))
                                    {
                                        dia = new CategoryByCategoryObject(tempCatObject.categoryName, tempCatObject.color);
                                    }
                                    dia.addValue(tempDate, tempValue, entry.Kind);
                                    diags.Add(dia);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when creating a value list: " + exc.ToString());
            }
            return diags.ToArray();
        }

        /// <summary>
        /// Goes through the category dictionary until it hits a category, which points to Guid.Empty as the parent
        /// </summary>
        /// <param name="childCat">The category, which name is not to be found</param>
        /// <returns>The parent name</returns>
        private CategoryDiagramTempObject getParentNameIfExists(Category childCat, List<Category> categoryList)
        {
            CategoryDiagramTempObject returnObject = new CategoryDiagramTempObject();
            try
            {
                if (childCat.ParentCategoryId != null && !childCat.ParentCategoryId.Equals(Guid.Empty))
                {
                    //Look for the correct parent category
                    foreach (Category cat in categoryList)
                    {
                        if (childCat.ParentCategoryId.Equals(cat.Id))
                        {
                            returnObject = getParentNameIfExists(cat, categoryList);
                            break;
                        }
                    }
                }
                else
                {
                    //Uses the parent category or the child category name
                    returnObject.categoryName = childCat.Name;
                    returnObject.color = childCat.Color;
                }
                //sets the child category name as return if nothing else was found
                if (returnObject.categoryName == null)
                {
                    returnObject.categoryName = childCat.Name;
                    returnObject.color = childCat.Color;
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when getParentNameIfExists(): " + exc.ToString());
            }
            return returnObject;
        }

        /// <summary>
        /// Checks weather this entry is in the source of the given kind
        /// </summary>
        /// <param name="entry">The entry to check</param>
        /// <param name="diagramValueSource">The wished source of value kinds</param>
        /// <returns>true if the source is diagramValueSource</returns>
        private bool isNeededKind(Entry entry, DiagramValueSource diagramValueSource)
        {
            bool returnValue = false;
            try
            {
                if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures))
                {
                    returnValue = true;
                }
                else if (diagramValueSource.Equals(DiagramValueSource.Income))
                {
                    if (entry.Kind.Equals(EntryKind.Income))
                    {
                        returnValue = true;
                    }
                }
                else if (diagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    if (entry.Kind.Equals(EntryKind.Expenditure))
                    {
                        returnValue = true;
                    }
                }
                else if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    returnValue = true;
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when checking needed kind: " + exc.ToString());
            }
            return returnValue;
        }
        #endregion
    }
}
