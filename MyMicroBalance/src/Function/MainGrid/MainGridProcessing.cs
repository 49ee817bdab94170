/*
 * Fills the Infragistics data sources behind WELTATROUltraGrid controls for several views: income
 * or expenditure entry lists, a yearly top-ten list, yearly per-category totals, per-category
 * monthly history, and a monthly receipts and expenditures overview with a total row. Every public
 * method, and the private updateSingleUltraGrid that updateWeltatroUltraGrid calls, runs the same
 * sequence: StartUpdate, clear the UltraDataSource, build columns through MainGridHelperClass, add
 * one object array per row, hide the trailing bookkeeping columns, apply widths from Parameter,
 * and call FinishUpdate in a finally block. The helper is built from the same Parameter and
 * Datamodel instances this class holds. Exceptions are logged through the ExceptionHandler
 * singleton and not rethrown, so a failure leaves the grid with whatever rows were added before
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyMicroBalance.Function.Diagram;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using System.Drawing;

namespace MyMicroBalance.Function.MainGrid
{
    /// <summary>
    /// This class is used by the UI (WinForms, ...) in order to update the Ultra Grids.
    /// </summary>
    public class MainGridProcessing
    {
        private ExceptionHandler exceptionHandler;
        private Parameter objParameter;
        private Datamodel.Datamodel datamodel;
        private MainGridHelperClass mainGridHelper;
        /// <summary>
        /// Key of the date column that updateWeltatroUltraGrid adds in front of the configured
        /// properties, so the date becomes the first grid column.
        /// </summary>
        private string dateTimeColumnId = "-99999";


        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="parameter">An instance of the configuration.</param>
        /// <param name="datamodel">An instance of the datamodel.</param>
        public MainGridProcessing(Parameter parameter, Datamodel.Datamodel datamodel)
        {
            // The handler is fetched once here and used by every catch block below.
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.objParameter = parameter;
            this.datamodel = datamodel;
            // The helper receives the same parameter and datamodel references, so it builds rows
            // and columns from the same account and configuration this class reads.
            this.mainGridHelper = new MainGridHelperClass(this.objParameter, this.datamodel);
        }


        /// <summary>
        /// Updates the given income or expenditure UltraGrid.
        /// </summary>
        /// <param name="grid">The UltraGrid control which shall be updated.</param>
        /// <param name="gridType">The GridType, either income or expenditure.</param>
        /// <param name="startDateTime">Start date, only entries between given start and end dateTime will be shown.</param>
        /// <param name="endDateTime">End date, only entries between given start and end dateTime will be shown.</param>
        /// <param name="filterDateTime">For history only : Only entries up to the given end dateTime will be shown.</param>
        /// <param name="lastInsertedEntryID">The ID of the last inserted entry will be shown in bold font.</param>
        /// <param name="showCarriedAmount">Can be activated in order to display carried amounts.</param>
        public void updateWeltatroUltraGrid(WELTATROUltraGrid grid, GridType gridType, DateTime startDateTime, DateTime endDateTime, DateTime filterDateTime, string lastInsertedEntryID, bool showCarriedAmount)
        {
            try
            {
                // With no loaded data source or no current account the method returns without
                // touching the grid, so the grid keeps its previous rows.
                if (this.datamodel.datasourceLoaded() && this.datamodel.CurrentAccount != null)
                {
                    List<Property> properties = this.datamodel.PropertyConfiguration.AllPropertiesList;
                    // Inserting at index 0 places the date property first, so
                    // createDataSourceColumns makes it the first column and createDataSourceRow
                    // fills it from the date passed for each row.
                    properties.Insert(0, new SimpleProperty(Dictionary.getWord("date"), DateTime.Now, PropertyKind.IndividualProperty, -99999, this.dateTimeColumnId, DateTime.Now, true, true, SimplePropertyKind.DateTime, this.datamodel));

                    List<Entry> entries = new List<Entry>();
                    // Regular entries of both kinds are added here; updateSingleUltraGrid later
                    // keeps only those whose Kind matches the grid type.
                    entries.AddRange(this.datamodel.CurrentAccount.RegularEntryList.ToArray());

                    // The single-entry lists are read only after this call with the same start and
                    // end dates the grid is built for.
                    this.datamodel.CurrentAccount.loadSingleEntries(startDateTime, endDateTime);
                    // For any grid type other than Income or Expenditure no single entries are
                    // added, and only regular entries are passed on.
                    if (gridType == GridType.Income)
                    {
                        entries.AddRange(this.datamodel.CurrentAccount.SingleIncomeList.ToArray());
                    } else if (gridType == GridType.Expenditure)
                    {
                        entries.AddRange(this.datamodel.CurrentAccount.SingleExpendituresList.ToArray());
                    }

                    this.updateSingleUltraGrid(grid, properties, entries, gridType, startDateTime, endDateTime, filterDateTime, showCarriedAmount, lastInsertedEntryID);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An exception occured while updating income and outcome Grid: " + e.ToString());
            }
        }


        /// <summary>
        /// Updates the given WELTATROUltraGrid.
        /// </summary>
        /// <param name="grid">The UltraGrid which shall be updated.</param>
        /// <param name="propertyList">A list of all entry properties.</param>
        /// <param name="entryList">A list of all entries (singles and regulars) which shall be shown.</param>
        /// <param name="gridType">The GridType.</param>
        /// <param name="startDateTime">Start dateTime for filtered entries for both, regulars and singles. Only relevant for grid types "income" and "expenditure".</param>
        /// <param name="endDateTime">End dateTime for filtered entries for both, regulars and singles. Only relevant for grid types "income" and "expenditure".</param>
        /// <param name="filterDateTime">The end dateTime up to which the entries shall be shown.</param>
        /// <param name="showCarriedAmount">Can be used for displaying the carried (balance) amount in the first row of expenditure or income grids.</param>
        /// <param name="lastEntryId">The ID of the last inserted entry. This row will be shown in a bold font face. An empty string can be used if no special entry shall be highlighted.</param>
        private void updateSingleUltraGrid(WELTATROUltraGrid grid, List<Property> propertyList, List<Entry> entryList, GridType gridType, DateTime startDateTime, DateTime endDateTime, DateTime filterDateTime, bool showCarriedAmount, string lastEntryId)
        {
            try
            {
                // Set once any entry has a transfer account; when it stays false the reference
                // column may be removed at the end.
                bool putEntryToSameSide = false;
                Guid emptyGuid = Guid.Empty;
                // An entry counts as a transfer when its TransferAccountId string differs from the
                // string form of Guid.Empty.
                string emptyGuidString = emptyGuid.ToString();
                // Stays -1 when no column belongs to the reference property, which blocks the
                // RemoveAt at the end.
                int referenceColumnIndex = -1;

                // Paired with FinishUpdate in the finally block, so the grid leaves update mode
                // even when a step below throws.
                grid.StartUpdate();

                // The cast requires the grid to be bound to an UltraDataSource; any other source
                // throws here, which is logged, and no rows are built.
                UltraDataSource dataSource = (UltraDataSource)grid.DataSource;

                this.mainGridHelper.clearDataSource(dataSource);
                // Columns are rebuilt on every call from the property list, so their order follows
                // that list, with the date column first.
                this.mainGridHelper.createDataSourceColumns(dataSource, propertyList);
                referenceColumnIndex = this.mainGridHelper.getDataSourceColumnIndexByProperty(dataSource, this.datamodel.PropertyConfiguration.getDefaultProperty(Datamodel.DefaultPropertyKind.Reference));

                // Every grid type other than Income is treated as Expenditure when regular entries
                // are filtered below.
                EntryKind entryKind;
                if (gridType.Equals(GridType.Income)) {
                    entryKind = Datamodel.EntryKind.Income;
                } else
                {
                    entryKind = Datamodel.EntryKind.Expenditure;
                }

                if (showCarriedAmount)
                {
                    object[] carriedAmountRow = null;
                    // Moves the start to the first day of its month at midnight, for example 17
                    // March 14:30 becomes 1 March 00:00. The reassigned value is also used below
                    // when regular entry dates are calculated, so with carried amounts on,
                    // regulars are listed from the month start.
                    startDateTime = new DateTime(startDateTime.Year, startDateTime.Month, 1, 0, 0, 0);
                    double totalBalanceUntil = this.datamodel.CurrentAccount.getTotalBalanceUntil(startDateTime);

                    // A positive balance becomes a carried row on the income grid and a negative
                    // one on the expenditure grid with its sign flipped, for example -250 shows as
                    // 250; a zero balance or a mismatched sign adds no row.
                    if (totalBalanceUntil > 0 && gridType == GridType.Income)
                    {
                        carriedAmountRow = this.mainGridHelper.createCarriedAmountRow(totalBalanceUntil, propertyList, startDateTime);
                    } else if (totalBalanceUntil < 0 && gridType == GridType.Expenditure)
                    {
                        carriedAmountRow = this.mainGridHelper.createCarriedAmountRow(totalBalanceUntil * -1, propertyList, startDateTime);
                    }

                    if (carriedAmountRow != null)
                    {
                        dataSource.Rows.Add(carriedAmountRow);
                    }
                }

                // Regular entries can produce several rows, one per date calculated in the range,
                // while each single entry produces exactly one row on its own date.
                foreach (Entry entry in entryList)
                {

                    if (entry is RegularEntry)
                    {
                        RegularEntry regularEntry = (RegularEntry)entry;
                        // Regular entries of the other kind produce no rows, but they still reach
                        // the transfer check below.
                        if (regularEntry.Kind.Equals(entryKind))
                        {
                            List<DateTime> dates = regularEntry.calculateCurrentDateInDateTimeRange(startDateTime, endDateTime);
                            foreach (DateTime date in dates)
                            {
                                object[] row = this.mainGridHelper.createDataSourceRow(entry, propertyList, date, filterDateTime);
                                dataSource.Rows.Add(row);
                            }
                        }
                    } else
                    {
                        // Any entry that is not a RegularEntry is cast to SingleEntry; another
                        // subtype would throw here and end the loop through the catch.
                        object[] row = this.mainGridHelper.createDataSourceRow(entry, propertyList, ((SingleEntry)entry).Date, filterDateTime);
                        dataSource.Rows.Add(row);
                    }
                    // This check runs for every entry in the list, whether or not it added a row.
                    if (!entry.TransferAccountId.Equals(emptyGuidString))
                    {
                        putEntryToSameSide = true;
                    }
                }

                // These three columns are looked up by key and hidden, so they stay in the data
                // source for the grid's own use without being displayed.
                grid.DisplayLayout.Bands[0].Columns[grid.DisplayLayout.Bands[0].Columns.IndexOf("#showEntry#")].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[grid.DisplayLayout.Bands[0].Columns.IndexOf("#Id#")].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[grid.DisplayLayout.Bands[0].Columns.IndexOf("#catColorCode#")].Hidden = true;
                // The entry with this id is shown in bold; an empty id highlights nothing, as the
                // parameter note states.
                grid.HighlightLastEntry(lastEntryId);
                grid.colorizeCategories(this.objParameter.ColorizeCategories);
                grid.GridType = gridType;
                // Widths come from the stored configuration for this grid type; this runs before
                // the reference column may be removed below.
                grid.updateColumnHeaderWidths(this.objParameter.getGridColumnsWidth(gridType));
                grid.SortRows();
                grid.FilterDateTime = filterDateTime;

                // The reference column is dropped only when the dynamic option is on, no entry is
                // a transfer, and the column exists. It is removed from the data source band after
                // sorting and width setup.
                if (objParameter.ShowReferenceColumnDynamically && !putEntryToSameSide && referenceColumnIndex >= 0)
                {
                    dataSource.Band.Columns.RemoveAt(referenceColumnIndex);
                }
            } catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured while updating single UltraGrid: " + e.ToString());
            } finally
            {
                // Runs after both success and failure, so a grid started above is always finished.
                grid.FinishUpdate();
            }
        }

        /// <summary>
        /// Fills the given WELTATROUltraGrid with test content.
        /// </summary>
        /// <param name="grid">The UltraGrid to be filled.</param>
        public void fillTestGrid(WELTATROUltraGrid grid)
        {
            try
            {
                grid.StartUpdate();
                UltraDataSource dataSource = (UltraDataSource)grid.DataSource;

                // Clears existing rows and columns before the three fixed test columns are added,
                // so repeated calls do not stack columns.
                this.mainGridHelper.clearDataSource(dataSource);

                dataSource.Band.Columns.Add("Col 1");
                dataSource.Band.Columns.Add("Col 2");
                dataSource.Band.Columns.Add("Col 3");

                // Three rows of text values, 1 to 9 in reading order, one value per column.
                dataSource.Rows.Add("1", "2", "3");
                dataSource.Rows.Add("4", "5", "6");
                dataSource.Rows.Add("7", "8", "9");
            } catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in fillTestGrid: " + e.ToString());
            } finally
            {
                grid.FinishUpdate();
            }
        }

        /// <summary>
        /// Updates the YearlyTopTenGridType.
        /// </summary>
        /// <param name="grid">The GridControl of the grid.</param>
        /// <param name="year">The year which shall be evaluated.</param>
        /// <param name="sortOrder">The order in which the entries shall be displayed.</param>
        /// <param name="gridType">Either YearlyTopTenRe or YearlyTopTenEx.</param>
        public void updateYearlyTopTenGrid(WELTATROUltraGrid grid, int year, SortOrder sortOrder, GridType gridType)
        {
            try
            {
                grid.StartUpdate();

                UltraDataSource dataSource = (UltraDataSource)grid.DataSource;
                this.mainGridHelper.clearDataSource(dataSource);
                // The dictionary maps column names to types; its last three entries are
                // bookkeeping columns hidden after the rows are added.
                Dictionary<string, Type> columnNames = this.mainGridHelper.createYearlyTopTenColumns();
                this.mainGridHelper.createDataSourceColumns(dataSource, columnNames);

                TopTenStatistics topTenStatistics = new TopTenStatistics(this.datamodel);
                SortedEntry[] topTen = null;

                // Any grid type other than YearlyTopTenRe is filled with the top-ten expenses.
                if (gridType == GridType.YearlyTopTenRe)
                {
                    topTen = topTenStatistics.getTopTenReceiptsOfYear(year, sortOrder);
                }
                else
                {
                    topTen = topTenStatistics.getTopTenExpensesOfYear(year, sortOrder);
                }

                // Ranks start at 1 and follow the order of the returned array, so the first
                // element shows as the localized rank word plus " 1".
                int count = 1;
                Property categoryProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);
                Property amountProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                Property textProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name);
                string rankWord = Dictionary.getWord("rank") + " ";

                foreach (SortedEntry element in topTen)
                {
                    string rank = rankWord + count++;
                    DateTime dateTime = element.dateTime;
                    CurrencyClass amount = new CurrencyClass(Convert.ToDouble(element.entry.getValueByPropertyId(amountProperty.Id).ValueObject), this.objParameter.getFirstSymbol());
                    string text = element.entry.getValueByPropertyId(textProperty.Id).ValueObject.ToString();
                    // The category value is parsed through the category property and cast to
                    // Category, so its color can fill the last column.
                    Category category = (Category)(categoryProperty.parseValue(element.entry.getValueByPropertyId(categoryProperty.Id)));
                    // Row layout is rank, date, amount, text, category, then the values 1 and -1
                    // and the category color as an ARGB integer; these last three fill the hidden
                    // columns.
                    object[] row = new object[] { rank,
                    dateTime,
                    amount,
                    text,
                    category,
                    1,
                    -1,
                    category.Color.ToArgb() };
                    dataSource.Rows.Add(row);
                }

                grid.GridType = gridType;
                // The filter date is set to 31 December of the chosen year.
                grid.FilterDateTime = new DateTime(year, 12, 31);
                // The three hidden columns are found by position counted from the end of the
                // column dictionary, so they must stay the last three entries it returns.
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 3].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 2].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 1].Hidden = true;
                grid.colorizeCategories(this.objParameter.ColorizeCategories);
                // Column widths for this view come from a separate configuration value, not the
                // one used by the entry grids.
                grid.updateColumnHeaderWidths(this.objParameter.getYearTopTenWidth());
            } catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in updateYearlyExReGrid: " + e.ToString());
            } finally
            {
                grid.FinishUpdate();
            }
        }

        /// <summary>
        /// Updates the given yearly income or expenses grid.
        /// </summary>
        /// <param name="grid">The UltraGrid which shall be updated.</param>
        /// <param name="year">Only entries from within this year will be shown.</param>
        /// <param name="disableZeros">True if categories with zero total expenditures or income amounts shall not be shown.</param>
        /// <param name="showBalance">Can be used in order to show only balance amounts (mixed incomes and expenses).</param>
        public void updateYearlyCatGrid(WELTATROUltraGrid grid, int year, bool disableZeros, bool showBalance, bool showIncome, bool showExpenses)
        {
            try
            {
                grid.StartUpdate();
                UltraDataSource dataSource = (UltraDataSource)grid.DataSource;

                this.mainGridHelper.clearDataSource(dataSource);
                Dictionary<string, Type> columnNames = this.mainGridHelper.createYearlyCatColumns();
                this.mainGridHelper.createDataSourceColumns(dataSource, columnNames);

                CategoryStatistics categoryStatistics = new CategoryStatistics(this.datamodel);
                // The showBalance flag is passed to the statistics, which decide whether incomes
                // and expenses are combined.
                CategoryStatisticsObject[] statistics = categoryStatistics.getYearStatistics(year, showBalance);

                foreach (CategoryStatisticsObject statisticsObject in statistics)
                {
                    // With disableZeros set, categories whose sum is exactly zero are skipped;
                    // otherwise every category is listed.
                    if (statisticsObject.getSum() != 0 || !disableZeros)
                    {
                        string catName = statisticsObject.getName();
                        // The type of a category is taken from its name prefix in the current
                        // language. A name with neither prefix is always listed, while a prefixed
                        // name is listed only when its matching show flag is set.
                        bool isExpenditure = catName.StartsWith(Dictionary.getWord("expenditures"));
                        bool isIncome = catName.StartsWith(Dictionary.getWord("earnings"));
                        if ((!isExpenditure || showExpenses) && (!isIncome || showIncome))
                        {
                            int catColor = statisticsObject.CategoryColor.ToArgb();
                            CurrencyClass catSum = new CurrencyClass(statisticsObject.getSum(), this.objParameter.getFirstSymbol());
                            if (isExpenditure)
                            {
                                // Expenditure sums have their sign flipped, so a sum of 120 is
                                // shown as -120 and its cell is colored red below.
                                catSum.Value *= -1;
                            }
                            int numOfEntries = statisticsObject.getNumberOfEntries();
                            CurrencyClass avgAmountByEntries = new CurrencyClass(statisticsObject.getAverageAmountByEntries(), this.objParameter.getFirstSymbol());
                            CurrencyClass avgPerMonth = new CurrencyClass(statisticsObject.getAverageAmountByMonth(), this.objParameter.getFirstSymbol());
                            // Row layout is name, sum, number of entries, average per entry,
                            // average per month, then 1, -1 and the category color in the three
                            // hidden columns.
                            object[] row = new object[] { catName, catSum, numOfEntries, avgAmountByEntries, avgPerMonth, 1, -1, catColor };
                            dataSource.Rows.Add(row);
                            // The color is applied to the grid row just added, read as the last
                            // row of grid.Rows, so it must run right after Rows.Add; Cells[1] is
                            // the sum column.
                            if (catSum.Value < 0)
                            {
                                grid.Rows[grid.Rows.Count - 1].Cells[1].Appearance.ForeColor = System.Drawing.Color.Red;
                            }
                            else if (catSum.Value > 0)
                            {
                                grid.Rows[grid.Rows.Count - 1].Cells[1].Appearance.ForeColor = System.Drawing.Color.Green;
                            }
                            else
                            {
                                grid.Rows[grid.Rows.Count - 1].Cells[1].Appearance.ForeColor = System.Drawing.Color.Black;
                            }
                        }
                    }
                }

                grid.GridType = GridType.YearlyCat;
                // Hides the 1, -1 and color columns by position from the end of the column
                // dictionary.
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 3].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 2].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 1].Hidden = true;
                grid.colorizeCategories(this.objParameter.ColorizeCategories);

                grid.updateColumnHeaderWidths(this.objParameter.getYearCategoryOverviewWidth());

            } catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in updateYearlyCatGrid: " + e.ToString());
            } finally
            {
                grid.FinishUpdate();
            }
        }

        /// <summary>
        /// Updates the WELTATROUltraGrid for income or expense history grids.
        /// </summary>
        /// <param name="grid">The UltraGrid which shall be updated.</param>
        /// <param name="year">Only entries from within this year will be shown.</param>
        /// <param name="disableZeros">True if categories with zero total expenditures or income amounts shall not be shown.</param>
        /// <param name="showBalance">Can be used in order to show only balance amounts (incomes and expenditures will be calculated together).</param>
        public void updateYearlyCatHisotryGrid(WELTATROUltraGrid grid, int year, bool disableZeros, bool showBalance, bool showIncome, bool showExpenses)
        {
            try
            {
                grid.StartUpdate();
                UltraDataSource dataSource = (UltraDataSource)grid.DataSource;

                this.mainGridHelper.clearDataSource(dataSource);
                Dictionary<string, Type> columnNames = this.mainGridHelper.createYearlyCatHistoryColumns();
                this.mainGridHelper.createDataSourceColumns(dataSource, columnNames);

                CategoryStatistics categoryStatistics = new CategoryStatistics(this.datamodel);
                // One object per category, each holding values keyed by month number 1 to 12.
                CategoryByMonthObject[] history = categoryStatistics.getYearHistory(year, showBalance);

                foreach (CategoryByMonthObject catByMonth in history)
                {
                    // With disableZeros set, a category is skipped only when all its monthly
                    // values are zero.
                    if (!catByMonth.containsZeroValuesOnly() || !disableZeros)
                    {
                        string catName = catByMonth.CategoryName;
                        // Same prefix test as in the yearly category grid: unprefixed names are
                        // always shown, prefixed names only when their show flag is set.
                        bool isExpenditure = catName.StartsWith(Dictionary.getWord("expenditures"));
                        bool isIncome = catName.StartsWith(Dictionary.getWord("earnings"));
                        if ((!isExpenditure || showExpenses) && (!isIncome || showIncome))
                        {
                            int catColor = catByMonth.CategoryColor.ToArgb();
                            List<object> row = new List<object>();
                            List<Color> colors = new List<Color>();

                            row.Add(catName);
                            double sumOfRow = 0;
                            int lastMonthWithValue = 0;
                            // Exactly twelve month cells are added, so every row has the same
                            // width whether or not the category has values for each month.
                            for (int i = 1, end = 12; i <= end; i++)
                            {
                                double monthValue = 0;
                                // A month missing from the list leaves monthValue at 0, so it
                                // shows as zero in black.
                                catByMonth.MonthSortedList.TryGetValue(i, out monthValue);
                                sumOfRow += monthValue;
                                CurrencyClass cmonthValue = new CurrencyClass(monthValue, this.objParameter.getFirstSymbol());
                                row.Add(cmonthValue);

                                // One color per month is collected in the same order as the cells,
                                // so the list index lines up with the cell index after the row is
                                // added.
                                if (monthValue < 0)
                                {
                                    colors.Add(System.Drawing.Color.Red);
                                } else if (monthValue > 0)
                                {
                                    colors.Add(System.Drawing.Color.Green);
                                } else
                                {
                                    colors.Add(System.Drawing.Color.Black);
                                }

                                lastMonthWithValue = i;
                            }
                            // The row total is the plain sum of the twelve months, for example 100
                            // in January and -30 in March give 70, colored green.
                            row.Add(new CurrencyClass(sumOfRow, this.objParameter.getFirstSymbol()));
                            if (sumOfRow < 0)
                            {
                                colors.Add(System.Drawing.Color.Red);
                            } else if (sumOfRow > 0)
                            {
                                colors.Add(System.Drawing.Color.Green);
                            } else
                            {
                                colors.Add(System.Drawing.Color.Black);
                            }
                            // Row layout is name, twelve months, total, then 1, -1 and the
                            // category color, seventeen values in all.
                            row.Add(1);
                            row.Add(-1);
                            row.Add(catColor);
                            dataSource.Rows.Add(row.ToArray());
                            // Cells 1 to 13 are the twelve months and the total and take colors 0
                            // to 12; cell 0, the name, keeps its default color.
                            for (int i = 1, end = 13; i <= end; i++)
                            {
                                grid.Rows[grid.Rows.Count - 1].Cells[i].Appearance.ForeColor = colors[i - 1];
                            }
                        }
                    }
                }

                grid.GridType = GridType.YearlyCatHistory;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 3].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 2].Hidden = true;
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 1].Hidden = true;
                grid.colorizeCategories(this.objParameter.ColorizeCategories);

                grid.updateColumnHeaderWidths(this.objParameter.getYearCategoryHistoryOverviewWidth());

            } catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in updateYearlyCatHisotryGrid(): " + e.ToString());
            } finally
            {
                grid.FinishUpdate();
            }
        }

        /// <summary>
        /// Updates the given yearly full overview grid.
        /// </summary>
        /// <param name="grid">The UltraGrid which shall be updated.</param>
        /// <param name="year">Only entries from within this year will be shown.</param>
        public void updateYearlyExReGrid(WELTATROUltraGrid grid, int year)
        {
            try
            {
                grid.StartUpdate();
                UltraDataSource dataSource = (UltraDataSource)grid.DataSource;

                this.mainGridHelper.clearDataSource(dataSource);
                Dictionary<string, Type> columnNames = this.mainGridHelper.createYearlyExReColumns();
                this.mainGridHelper.createDataSourceColumns(dataSource, columnNames);
                // Column colors are set on the layout before any rows are added.
                this.mainGridHelper.setColorsForYearlyExReColumns(grid.DisplayLayout.Bands[0].Columns);

                MonthStatistics monthStatistics = new MonthStatistics(this.datamodel);
                // One statistics object per month of the year, each giving sums, counts and
                // averages.
                MonthStatisticsObject[] monthStatisticsObjectArray = monthStatistics.getCurrentYearStatistics(year);

                CurrencyClass grandTotalReceipts = new CurrencyClass(0, this.objParameter.getFirstSymbol());
                CurrencyClass grandTotalExpenditures = new CurrencyClass(0, this.objParameter.getFirstSymbol());
                CurrencyClass grandTotalIncome = new CurrencyClass(0, this.objParameter.getFirstSymbol());
                int grandTotalReceitpNumber = 0;
                int grandTotalExpenditureNumber = 0;

                foreach (MonthStatisticsObject month in monthStatisticsObjectArray)
                {
                    string monthName = month.getName();
                    CurrencyClass receiptsSum = new CurrencyClass(month.getReceiptsSum(), this.objParameter.getFirstSymbol());
                    CurrencyClass expendituresSum = new CurrencyClass(month.getExpendituresSum(), this.objParameter.getFirstSymbol());
                    CurrencyClass sum = new CurrencyClass(month.getSum(), this.objParameter.getFirstSymbol());
                    int receiptsCount = month.getNumberOfReceipts();
                    int expendituresCount = month.getNumberOfExpenditures();
                    CurrencyClass averageReceipts = new CurrencyClass(month.getReceiptsAverageAmount(), this.objParameter.getFirstSymbol());
                    CurrencyClass averageExpenditures = new CurrencyClass(month.getExpendituresAverageAmount(), this.objParameter.getFirstSymbol());

                    // The last value, -1, fills the id column; the total row below uses "totalId"
                    // there so it can be highlighted.
                    object[] row = new object[] { monthName, receiptsSum, expendituresSum, sum, receiptsCount, expendituresCount, averageReceipts, averageExpenditures, -1 };
                    dataSource.Rows.Add(row);
                    // A zero balance is shown green here, while the category grids show zero in
                    // black.
                    if (sum.Value >= 0)
                    {
                        grid.Rows[grid.Rows.Count - 1].Cells[3].Appearance.ForeColor = System.Drawing.Color.Green;
                    }
                    else
                    {
                        grid.Rows[grid.Rows.Count - 1].Cells[3].Appearance.ForeColor = System.Drawing.Color.Red;
                    }
                    // Receipts and expenditures are added with the CurrencyClass + operator, while
                    // the overall balance is added as a plain double through Value.
                    grandTotalReceipts += receiptsSum;
                    grandTotalExpenditures += expendituresSum;
                    grandTotalIncome.Value += month.getSum();
                    grandTotalReceitpNumber += receiptsCount;
                    grandTotalExpenditureNumber += expendituresCount;
                }

                CurrencyClass grandAverageReceiptAmount = new CurrencyClass(0, this.objParameter.getFirstSymbol());
                CurrencyClass grandAverageExpenditureAmount = new CurrencyClass(0, this.objParameter.getFirstSymbol());
                // Yearly averages divide the yearly sums by the yearly counts, not by the number
                // of months. For example, two January receipts totalling 300 and one February
                // receipt of 100 give 400 / 3 = 133.33. A count of zero leaves the average at 0.
                if (grandTotalReceitpNumber > 0)
                {
                    grandAverageReceiptAmount.Value = (grandTotalReceipts.Value / grandTotalReceitpNumber);
                }
                if (grandTotalExpenditureNumber > 0)
                {
                    grandAverageExpenditureAmount.Value = (grandTotalExpenditures.Value / grandTotalExpenditureNumber);
                }

                // The total row has the same nine-value layout, with the localized total label
                // first and "totalId" as its id.
                object[] totalRow = new object[] { Dictionary.getWord("total2"), grandTotalReceipts, grandTotalExpenditures, grandTotalIncome, grandTotalReceitpNumber, grandTotalExpenditureNumber, grandAverageReceiptAmount, grandAverageExpenditureAmount, "totalId" };

                dataSource.Rows.Add(totalRow);

                // The total balance cell is colored the same way as the month rows, green for zero
                // or more and red below zero.
                if (grandTotalIncome.Value >= 0)
                {
                    grid.Rows[grid.Rows.Count - 1].Cells[3].Appearance.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    grid.Rows[grid.Rows.Count - 1].Cells[3].Appearance.ForeColor = System.Drawing.Color.Red;
                }

                grid.GridType = GridType.YearlyReEx;
                // Only the last column, which holds the row id, is hidden in this view.
                grid.DisplayLayout.Bands[0].Columns[columnNames.Count - 1].Hidden = true;
                grid.updateColumnHeaderWidths(this.objParameter.getYearFullOverviewWidth());
                // Highlights the row whose id is "totalId", which is the total row added above.
                grid.HighlightLastEntry("totalId");
            } catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in updateYearlyExReGrid: " + e.ToString());
            } finally
            {
                grid.FinishUpdate();
            }
        }
    }
}
