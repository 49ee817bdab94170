/*
 * Builds the column layouts, row arrays and editor value lists for grids bound to UltraDataSource
 * objects, and writes a grid's column order back to the properties. Entry grids are built from the
 * data model's property list: createDataSourceColumns adds one column per visible property plus
 * three trailing helper columns, and createDataSourceRow fills an object array laid out the same
 * way, so the two must be called with matching property lists. The yearly summary grids instead
 * use a name-to-type dictionary from one of the createYearly*Columns methods, passed to the
 * dictionary overload of createDataSourceColumns. Most methods catch any exception, log it through
 * the shared handler and return whatever they had built so far.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;
using MyMicroBalance.Datamodel;
using Infragistics.Win;
using MyMicroBalance.Function.Error;
using Infragistics.Win.UltraWinDataSource;
using SOLVARA.Languages;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.MainGrid
{
    public class MainGridHelperClass
    {
        /// <summary>
        /// Taken from ExceptionHandler.getInstance() in the constructor and used by every catch
        /// block in the class.
        /// </summary>
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// Supplies the property configuration, current account, categories and account lookups
        /// used by the row, value-list and edit-check methods.
        /// </summary>
        private MyMicroBalance.Datamodel.Datamodel datamodel;
        /// <summary>
        /// Used only by CreateToolTipText for the second-currency factor and symbol.
        /// </summary>
        private Parameter objParameter;

        public MainGridHelperClass(Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
            this.objParameter = parameter;
        }

        /// <summary>
        /// Rows are cleared before the columns, leaving the data source with no band columns, so a
        /// following createDataSourceColumns call starts from index 0.
        /// </summary>
        public  void clearDataSource(UltraDataSource dataSource)
        {
            dataSource.Rows.Clear();
            dataSource.Band.Columns.Clear();
        }

        /// <summary>
        /// Each visible property becomes a column keyed by its name and typed by getValueType(),
        /// with the Property object kept in the column's Tag so later code can map a column back to
        /// its property. Hidden properties get no column, so column positions count only visible
        /// properties. The three helper columns are appended after all property columns, in the
        /// same order createDataSourceRow fills its last three slots. If any step throws, the error
        /// is logged and the columns added so far remain.
        /// </summary>
        public  void  createDataSourceColumns(UltraDataSource dataSource, List<Datamodel.Property> propertyList)
        {
            try
            {
                string name;
                Type type;

                int count = 0;

                foreach (Datamodel.Property property in propertyList)
                {
                    if (property.Visible)
                    {
                        name = property.Name;
                        type = property.getValueType();
                        dataSource.Band.Columns.Add(name, type).Tag = property;

                        // count advances only for visible properties, so it tracks the index of
                        // the column just added.
                        dataSource.Band.Columns[count++].Tag = property;
                    }
                }

                // this is the first empty Column with Tag = null
                dataSource.Band.Columns[0].Tag = null;

                //add addtional columns
                dataSource.Band.Columns.Add("#showEntry#", typeof(int));
                dataSource.Band.Columns.Add("#Id#", typeof(string));
                dataSource.Band.Columns.Add("#catColorCode#", typeof(string));
                
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured while creating DataSource columns: " + exc.ToString());
            }
        }

        /// <summary>
        /// Columns are added in the order the dictionary enumerates its pairs, which for the
        /// createYearly*Columns dictionaries is the order they were filled in;
        /// setColorsForYearlyExReColumns depends on those positions.
        /// </summary>
        public void createDataSourceColumns(UltraDataSource dataSource, Dictionary<String, Type> columnList)
        {
            try
            {
                foreach (KeyValuePair<String, Type> pair in columnList)
                {
                    dataSource.Band.Columns.Add(pair.Key, pair.Value);
                }

            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured while creating DataSource columns: " + exc.ToString());
            }
        }

        /// <summary>
        /// Linear scan comparing each column key with the property name using case-sensitive string
        /// equality; the first match wins. Returns -1 when no column matches or when the scan
        /// throws, for example when prop is null.
        /// </summary>
        public  int getDataSourceColumnIndexByProperty(UltraDataSource dataSource, Datamodel.Property prop)
        {
            int index = -1;

            try
            {
                int i = 0;

                foreach(UltraDataColumn col in dataSource.Band.Columns)
                {
                    if(col.Key.Equals(prop.Name))
                    {
                        index = i;
                        break;
                    }

                    i++;
                }

            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when getDataSourceColumnIndexByProperty(): " + exc.ToString());
            }

            return index;
        }

        /// <summary>
        /// Column captions come from Dictionary.getWord, so they follow the current language. If
        /// two captions translate to the same text, Dictionary.Add throws a duplicate-key
        /// exception, the error is logged and only the columns added before it are returned.
        /// </summary>
        public  Dictionary<String, Type> createYearlyExReColumns()
        {
            Dictionary<String, Type> columnList = new Dictionary<String, Type>();
            try
            {
                columnList.Add(Dictionary.getWord("month")
                                 , typeof(String));
                columnList.Add(Dictionary.getWord("earnings")
                                 , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("expenditures")
                                 , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("balance")
                                 , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("number") + " " + Dictionary.getWord("earnings")
                                 , typeof(int));
                columnList.Add(Dictionary.getWord("number") + " " + Dictionary.getWord("expenditures")
                                 , typeof(int));
                columnList.Add(Dictionary.getWord("average") + " " + Dictionary.getWord("earnings")
                                 , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("average") + " " + Dictionary.getWord("expenditures")
                                 , typeof(CurrencyClass));
                // The trailing "#Id#" key is not translated, so it stays the same in every
                // language.
                columnList.Add("#Id#"
                                 , typeof(String));
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured in createYearlyExReColumns: " + exc.ToString());
            }

            return columnList;
        }

        /// <summary>
        /// Colours are set by position, not by key, and assume the order from
        /// createYearlyExReColumns: index 0 month, 1 earnings, 2 expenditures, 3 balance, 4 and 5
        /// the counts, 6 and 7 the averages. No try block here, so a collection with fewer columns
        /// raises an exception to the caller.
        /// </summary>
        public  void setColorsForYearlyExReColumns(ColumnsCollection colCol)
        {
            // earnings
            colCol[1].CellAppearance.ForeColor = System.Drawing.Color.Green;
            // expenditures
            colCol[2].CellAppearance.ForeColor = System.Drawing.Color.Red;
            // average earnings
            colCol[6].CellAppearance.ForeColor = System.Drawing.Color.Green;
            // average expenditures
            colCol[7].CellAppearance.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Same pattern as createYearlyExReColumns, with localized captions followed by the
        /// untranslated helper keys "#showEntry#", "#Id#" and "#catColorCode#". Here "#Id#" is
        /// typed int.
        /// </summary>
        public Dictionary<String, Type> createYearlyCatColumns()
        {
            Dictionary<String, Type> columnList = new Dictionary<String, Type>();
            try
            {
                columnList.Add(Dictionary.getWord("group")
                                    , typeof(String));
                columnList.Add(Dictionary.getWord("total")
                                    , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("numberofentries")
                                    , typeof(int));
                columnList.Add(Dictionary.getWord("averageperentry")
                                    , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("averagepermonth")
                                    , typeof(CurrencyClass));
                columnList.Add("#showEntry#"
                                     , typeof(int));
                columnList.Add("#Id#"
                                     , typeof(int));
                columnList.Add("#catColorCode#"
                                     , typeof(String));
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured in createYearlyCatColumns: " + exc.ToString());
            }

            return columnList;
        }

        /// <summary>
        /// One group column, twelve month columns and a cross-total column, all localized, followed
        /// by the three untranslated helper columns.
        /// </summary>
        public Dictionary<String, Type> createYearlyCatHistoryColumns()
        {
            Dictionary<String, Type> columnList = new Dictionary<String, Type>();
            try
            {
                columnList.Add(Dictionary.getWord("group")
                                  , typeof(String));
                columnList.Add(Dictionary.getWord("january")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("february")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("march")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("april")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("may")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("june")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("july")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("august")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("september")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("october")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("november")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("december")
                                  , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("crosstotal")
                                  , typeof(CurrencyClass));
                columnList.Add("#showEntry#"
                                     , typeof(int));
                columnList.Add("#Id#"
                                     , typeof(int));
                columnList.Add("#catColorCode#"
                                     , typeof(String));
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured in createYearlyCatHistoryColumns(): " + exc.ToString());
            }

            return columnList;
        }

        /// <summary>
        /// The group column is typed Category rather than String, so cells hold Category objects
        /// and display whatever text the grid gets from them.
        /// </summary>
        public  Dictionary<String, Type> createYearlyTopTenColumns()
        {
            Dictionary<String, Type> columnList = new Dictionary<String, Type>();
            try
            {
                columnList.Add(Dictionary.getWord("rank")
                                 , typeof(String));
                columnList.Add(Dictionary.getWord("date")
                                 , typeof(DateTime));
                columnList.Add(Dictionary.getWord("amount")
                                 , typeof(CurrencyClass));
                columnList.Add(Dictionary.getWord("name")
                                 , typeof(String));
                columnList.Add(Dictionary.getWord("group")
                                 , typeof(Category));
                columnList.Add("#showEntry#"
                                     , typeof(int));
                columnList.Add("#Id#"
                                     , typeof(int));
                columnList.Add("#catColorCode#"
                                     , typeof(String));
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured in createYearlyTopTenColumns: " + exc.ToString());
            }

            return columnList;
        }

        /// <summary>
        /// Slot 0 holds the entry date, and slots 1 to Count-1 hold the values for propertyList[1]
        /// onwards. The last three slots hold the show flag, the entry id and the category colour
        /// as an ARGB integer. If anything throws, the error is logged and the partly filled array
        /// is returned, with unset slots left null.
        /// </summary>
        public  object[] createDataSourceRow(Entry entry
                                                     , List<Datamodel.Property> propertyList
                                                     , DateTime entryDate
                                                     , DateTime filterDate)
        {
            // With 5 properties the array has 8 slots: 0 to 4 for date and property values, 5 for
            // the show flag, 6 for the id and 7 for the colour.
            object[] dataSourceRow = new object[propertyList.Count + 3];   // propertyCount + 3 additional values

            try
            {
                dataSourceRow[0] = entryDate;

                for (int i = 1; i < propertyList.Count; i++)
                {
                    Datamodel.Property property = propertyList[i];
                    // The reference property gets a text/value pair instead of a parsed value, so
                    // the cell can show the transfer account's name while keeping its id as the
                    // value.
                    if (property.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Reference)))
                    {
                        string name = datamodel.getAccountNameById(entry.TransferAccountId);

                        Datamodel.Helper.ComboBoxTextValuePair tvp = new Datamodel.Helper.ComboBoxTextValuePair();
                        tvp.Text = name;
                        tvp.Value = entry.TransferAccountId;

                        dataSourceRow[i] = tvp;
                    }
                    else
                    {
                        object tmp = property.parseValue(entry);

                        // if tmp is null it has to be converted into an empty string
                        // so null indicates that a row doesn't belong to a grid anymore
                        if (tmp == null)
                            tmp = string.Empty;

                        dataSourceRow[i] = tmp;
                    }
                }

                // 1 = show, 0 = hide
                dataSourceRow[propertyList.Count] = (entryDate > filterDate) ? 0 : 1;
                // Stored as the id that CheckIfEntryAllowsInlineEdit later passes to getEntry.
                dataSourceRow[propertyList.Count + 1] = entry.Id;
                dataSourceRow[propertyList.Count + 2] = entry.getRelatedCategory().Color.ToArgb();
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured while creating DataSource rows: " + exc.ToString());
            }

            return dataSourceRow;
        }

        /// <summary>
        /// Builds the carry-over row in the same layout as createDataSourceRow. Only the default
        /// Amount and Name columns get values, and every other property slot stays null. For
        /// example, carriedAmount 125.5 becomes a CurrencyClass of 125.5 using the amount
        /// property's currency sign. This method has no try block, so a failing cast or lookup
        /// reaches the caller.
        /// </summary>
        public  object[] createCarriedAmountRow(double carriedAmount
                                                      , List<Datamodel.Property> propertyList
                                                      , DateTime entryDate)
        {
            object[] dataSourceRow = new object[propertyList.Count + 3]; // count + 3 additional values

            dataSourceRow[0] = entryDate;

            for (int i = 1; i < propertyList.Count; i++)
            {
                if (propertyList[i].Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount)))
                {
                    // The cast assumes the default Amount property is an AmountProperty; any other
                    // type throws InvalidCastException.
                    AmountProperty amountProp = (AmountProperty)propertyList[i];
                    dataSourceRow[i] = new Datamodel.CurrencyClass(carriedAmount, amountProp.CurrencySign);
                }
                else if (propertyList[i].Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name)))
                {
                    dataSourceRow[i] = Dictionary.getWord("carryprevmonth");
                }
                else
                {
                    dataSourceRow[i] = null;
                }
            }

            // 1 = show, 0 = hide
            dataSourceRow[propertyList.Count] = 1;
            // The id and colour slots are empty strings, so the carry-over row has no entry id.
            dataSourceRow[propertyList.Count + 1] = string.Empty;
            dataSourceRow[propertyList.Count + 2] = string.Empty;

            return dataSourceRow;
        }

        /*********************/
        /* EDITOR COMPONENTS */
        /*********************/
        #region EditorComponents
        public  ValueList GetCategoryList()
        {
            // Categories are added depth-first with each parent before its subcategories, and the
            // list is then sorted by value. The display order therefore comes from the sort, not
            // from the tree.
            ValueList valueList = new ValueList();
            List<Category> mainCategories = datamodel.CurrentAccount.CategoryList;

            // add entries recursively
            valueList = RecursiveAdd(valueList, mainCategories);

            valueList.SortStyle = ValueListSortStyle.AscendingByValue;

            return valueList;
        }

        /// <summary>
        /// Returns the same ValueList instance it was given. Each recursion level has its own try
        /// block, so an exception inside one subcategory branch is logged there and the caller
        /// continues with the next sibling.
        /// </summary>
        private ValueList RecursiveAdd(ValueList vl, List<Category> categories)
        {
            try
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    Category cat = categories[i];
                    vl.ValueListItems.Add(cat);

                    if (cat.SubCategoryList.Count > 0)
                    {
                        RecursiveAdd(vl, cat.SubCategoryList);
                    }
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when RecursiveAdd(): " + exc.ToString());
            }

            return vl;
        }

        public  ValueList GetAccountNameList()
        {
            ValueList valueList = new ValueList();
            // The empty-account item is added before the real accounts, but the ascending sort
            // below can still move it.
            valueList.ValueListItems.Add(datamodel.getEmptyAccountComboBoxItem());
            List<Datamodel.Helper.ComboBoxTextValuePair> accList = datamodel.getAccountComboBoxList(true);

            foreach (Datamodel.Helper.ComboBoxTextValuePair comboBoxItem in accList)
            {
                valueList.ValueListItems.Add(comboBoxItem);
            }

            valueList.SortStyle = ValueListSortStyle.AscendingByValue;

            return valueList;
        }

        /// <summary>
        /// Each item's value is the Interval member, and its display text is the translation looked
        /// up by the member's name, so Interval.everyWeek is shown as
        /// Dictionary.getWord("everyWeek"). No sort style is set, so items keep the order they are
        /// added in.
        /// </summary>
        public  ValueList GetIntervalList()
        {
            ValueList valueList = new ValueList();

            valueList.ValueListItems.Add(Interval.none
                                           , Dictionary.getWord(Interval.none.ToString()));
            valueList.ValueListItems.Add(Interval.unregular
                                           , Dictionary.getWord(Interval.unregular.ToString()));
            valueList.ValueListItems.Add(Interval.everyDay
                                           , Dictionary.getWord(Interval.everyDay.ToString()));
            valueList.ValueListItems.Add(Interval.everyWeek
                                           , Dictionary.getWord(Interval.everyWeek.ToString()));
            valueList.ValueListItems.Add(Interval.every2ndWeek
                                           , Dictionary.getWord(Interval.every2ndWeek.ToString()));
            valueList.ValueListItems.Add(Interval.every3rdWeek
                                           , Dictionary.getWord(Interval.every3rdWeek.ToString()));
            valueList.ValueListItems.Add(Interval.every4thWeek
                                           , Dictionary.getWord(Interval.every4thWeek.ToString()));
            valueList.ValueListItems.Add(Interval.everyMonth
                                           , Dictionary.getWord(Interval.everyMonth.ToString()));
            valueList.ValueListItems.Add(Interval.every2ndMonth
                                           , Dictionary.getWord(Interval.every2ndMonth.ToString()));
            valueList.ValueListItems.Add(Interval.every3rdMonth
                                           , Dictionary.getWord(Interval.every3rdMonth.ToString()));
            valueList.ValueListItems.Add(Interval.every4thMonth
                                           , Dictionary.getWord(Interval.every4thMonth.ToString()));
            valueList.ValueListItems.Add(Interval.every5thMonth
                                           , Dictionary.getWord(Interval.every5thMonth.ToString()));
            valueList.ValueListItems.Add(Interval.every6thMonth
                                           , Dictionary.getWord(Interval.every6thMonth.ToString()));
            valueList.ValueListItems.Add(Interval.everyYear
                                           , Dictionary.getWord(Interval.everyYear.ToString()));

            return valueList;
        }

        /// <summary>
        /// Amount properties and simple properties of any kind except Interval allow inline
        /// editing. Every other property type returns false, including null, because an is-check on
        /// null is false.
        /// </summary>
        public  bool CheckIfPropertyAllowsInlineEdit(Datamodel.Property prop)
        {
            try
            {
                if (prop is AmountProperty)
                {
                    return true;
                }
                if (prop is SimpleProperty)
                {
                    SimpleProperty sp = (SimpleProperty)prop;
                    if (sp.SimplePropertyKind != SimplePropertyKind.Interval)
                    {
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured while checking PropertyType in GridHelperClass: " + exc.ToString());
            }

            return false;
        }

        /// <summary>
        /// The result starts as true and either check can set it to false. If getEntry or a later
        /// call throws, the error is logged and the value decided so far is returned.
        /// </summary>
        public  bool CheckIfEntryAllowsInlineEdit(string entryId)
        {
            bool ret = true;
            try
            {
                // An entry id equal to the text of Guid.Empty marks an entry without a transfer
                // account, so only entries that reference an account are checked against the
                // existing accounts.
                Entry entry = datamodel.CurrentAccount.getEntry(entryId);

                // dependent entries are not editable
                if (entry is RegularEntry)
                { ret = false; }

                // if the referenced account is deleted the amount can't be changed
                if (!entry.TransferAccountId.Equals(Guid.Empty.ToString()) && !datamodel.existsAccountById(entry.TransferAccountId))
                { ret = false; }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured while checking Entry in GridHelperClass: " + exc.ToString());
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// The second-currency amount is the value times the parameter factor: with amount 10 and
        /// factor 2 the converted value is 20, shown with the second symbol. The tip text is the
        /// description in parentheses (omitted when empty), then the amount text, " = ", and the
        /// converted text.
        /// </summary>
        public  string CreateToolTipText(string description, Datamodel.CurrencyClass amount)
        {
            string ret = string.Empty;

            CurrencyClass secondCurrencyAmount = new CurrencyClass(
                amount.Value * objParameter.getSecondCurrencyValue(), objParameter.getSecondSymbol());

            if (description.Length > 0)
                ret += "(" + description + ") ";

            ret += amount.ToString() + " = " + secondCurrencyAmount.ToString();
            return ret;
        }

        /// <summary>
        /// Sorts the caller's column list in place with ColumnOrderComparer, then collects the
        /// Property tags in that order; columns with other tags are skipped. Each configured
        /// property gets Order set to its position plus one, and any property without a column gets
        /// 0 because IndexOf returns -1. For example, the third tagged column's property gets Order
        /// 3.
        /// </summary>
        public void SaveColumnPropertyPositions(List<UltraGridColumn> cols)
        {
            try
            {
                cols.Sort(new MyMicroBalance.UserInterface.Main.ColumnOrderComparer());
                List<Datamodel.Property> sortedPropertyList = new List<Datamodel.Property>();

                foreach (var item in cols)
                {
                  if (item.Tag is Datamodel.Property)
                  {
                    sortedPropertyList.Add((Datamodel.Property)item.Tag);
                  }
                }

                foreach (Datamodel.Property prop in datamodel.PropertyConfiguration.AllPropertiesList)
                {
                    prop.Order = sortedPropertyList.IndexOf(prop) + 1;
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured while Saving ColumnProperty positions GridHelperClass: " + exc.ToString());
            }
        }
    }
}
