/*
 * Builds System.Data.DataTable objects for chart display from the application data model, with
 * column headers and series labels localized through Dictionary.getWord. The single-range methods
 * get date-sorted income and expenditure sums from a DatamodelValueWrapper, can derive a
 * carry-over series from them, and lay the values out in one of two ways: one row per day or
 * month, or one row per series with the dates as columns (the "swapped" form). The compare-mode
 * methods call the matching single-range method twice and merge the second table into the first by
 * position, not by date. The year flag set in the constructor chooses day or month steps and
 * labels for the non-category methods. Every public method catches exceptions, logs them through
 * the shared exception handler and returns the table as far as it was built.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface;
using System;
using System.Collections.Generic;
using System.Data;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// Wrapper for preparing data of different types for diplaying of charts in various ways.
    /// </summary>
    public class DataTableDataWrapper
    {
        /// <summary>
        /// Reference to an exception handler instance.
        /// </summary>
        protected ExceptionHandler exceptionHandler;

        /// <summary>
        /// Reference to the application style color instance.
        /// </summary>
        protected StyleColors styleColors;

        /// <summary>
        /// Reference to the application data model.
        /// </summary>
        protected Datamodel.Datamodel datamodel;

        /// <summary>
        /// Reference to the application parameter configuration.
        /// </summary>
        protected Parameter parameterObject;

        /// <summary>
        /// Start and end of date columns is stored in determines wether a time range is presented in years or months
        /// </summary>
        protected bool year;

        /// <summary>
        /// Instantiates a new DataTableDataWrapper instance.
        /// </summary>
        /// <param name="datamodel"></param>
        public DataTableDataWrapper(bool year, Datamodel.Datamodel datamodel)
        {
            this.datamodel = datamodel;
            // The handler comes from ExceptionHandler.getInstance rather than from the caller, and
            // every catch block in this class logs through it.
            this.exceptionHandler = ExceptionHandler.getInstance();

            // When true, time ranges advance with AddMonths and are labelled with localized month
            // names; when false, they advance with AddDays and are labelled with short date
            // strings. getCategoryDataByTimeRange does not read this flag; its layout is chosen by
            // its CategoryDiagramType argument instead.
            this.year = year;
        }

        /// <summary>
        /// Demo function for visualizing chart data.
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable getSampleTable()
        {
            DataTable sample = new DataTable();
            try
            {
                // Gives a fixed demo layout: a string label column followed by one int column per
                // date header.
                sample.Columns.Add("Series Labels", typeof(string));
                sample.Columns.Add("01.01.2009", typeof(int));
                sample.Columns.Add("02.01.2009", typeof(int));
                sample.Columns.Add("03.01.2009", typeof(int));
                sample.Columns.Add("04.01.2009", typeof(int));

                // Each row array must follow column order: the series label first, then one int
                // for each of the four date columns.
                sample.Rows.Add(new object[] { "expenditures", 1, 4, 7, 9 });
                sample.Rows.Add(new object[] { "income", 3, 6, 4, 6 });
            }
            catch (Exception e)
            {
                // A failure is only logged, and the possibly partly filled table is still
                // returned.
                exceptionHandler.logException(e.ToString());
            }
            return sample;
        }

        /// <summary>
        /// Prepares data by category in a specified time range for visualization by the UltraChart.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="diagramValueSource"></param>
        /// <param name="categoryChartObjectList"></param>
        /// <param name="catDiagramType"></param>
        /// <returns>DataTable</returns>
        public DataTable getCategoryDataByTimeRange(DateTime startTime, DateTime endTime, DiagramValueSource diagramValueSource, CategoryDiagramObject[] categoryChartObjectList, CategoryDiagramType catDiagramType)
        {
            DataTable chartData = new DataTable();
            try
            {
                DatamodelValueWrapper datamodelValueWrapper = new DatamodelValueWrapper(datamodel);
                // This first string column holds the row label; findRowByRowKey later matches rows
                // by the value in this first cell.
                chartData.Columns.Add(Dictionary.getWord("group"), typeof(string));

                // In this layout each category becomes one row, with an income column and/or an
                // expenditure column next to its name.
                if (catDiagramType.Equals(CategoryDiagramType.CategoriesByCategory))
                {
                    // The same helper checks decide the row shape further down, so the number of
                    // values in each row matches the number of columns added here.
                    if (incomeValuesRequested(diagramValueSource))
                    {
                        chartData.Columns.Add(Dictionary.getWord("earnings"), typeof(double));
                    }

                    if (expenditureValuesRequested(diagramValueSource))
                    {
                        chartData.Columns.Add(Dictionary.getWord("expenditures"), typeof(double));
                    }

                    foreach (CategoryDiagramObject categoryChartObject in categoryChartObjectList)
                    {
                        // Every element is cast to CategoryByCategoryObject; any other subtype
                        // throws InvalidCastException, which is caught below, so the table returns
                        // with only the rows added before that element.
                        CategoryByCategoryObject byCatObj = (CategoryByCategoryObject)categoryChartObject;
                        double income = byCatObj.Income;
                        double expenditures = byCatObj.Expenditures;

                        // Expenditures turn negative only when both series are shown. For example,
                        // 250.0 becomes -250.0 under IncomeNExpenditures or
                        // IncomeNExpendituresNCarryOver, but stays 250.0 under Expenditures.
                        if (expenditures > 0.0)
                        {
                            if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures)
                                || diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                            {
                                expenditures = expenditures * -1.0;
                            }
                        }

                        // The combined case is tested first, then each series on its own. A source
                        // that neither helper matches adds no rows.
                        if (incomeValuesRequested(diagramValueSource) && expenditureValuesRequested(diagramValueSource))
                        {
                            chartData.Rows.Add(new object[] { categoryChartObject.CategoryName, income, expenditures });

                        }
                        else if (incomeValuesRequested(diagramValueSource))
                        {
                            chartData.Rows.Add(new object[] { categoryChartObject.CategoryName, income });

                        }
                        else if (expenditureValuesRequested(diagramValueSource))
                        {
                            chartData.Rows.Add(new object[] { categoryChartObject.CategoryName, expenditures });
                        }
                    }
                }
                else if (catDiagramType.Equals(CategoryDiagramType.CategoriesByDay))
                {
                    // In the per-day layout the categories become columns and each day in the
                    // range becomes a row.
                    chartData.Columns.Add(Dictionary.getWord("date"), typeof(string));

                    // The foreach casts each element to CategoryByDayObject. A mixed array throws
                    // inside the try and is logged.
                    foreach (CategoryByDayObject byCatObj in categoryChartObjectList)
                    {
                        chartData.Columns.Add(byCatObj.CategoryName, typeof(double));
                    }

                    int numCategories = categoryChartObjectList.Length;
                    // Both ends are inclusive. A start on the 1st and an end on the 3rd give three
                    // rows, and a start after the end gives none.
                    for (DateTime day = startTime; day <= endTime; day = day.AddDays(1))
                    {
                        // The array holds one label plus one slot per category. Rows.Add fills any
                        // columns beyond the array's length with their default value.
                        object[] rowValues = new object[numCategories + 1];

                        rowValues[0] = day.ToShortDateString();

                        // Pre-filling with 0.0 makes a day with no entries still show a value
                        // rather than an empty cell.
                        for (int i = 1; i < rowValues.Length; i++)
                        {
                            rowValues[i] = 0.0;
                        }

                        chartData.Rows.Add(rowValues);
                    }

                    foreach (CategoryByDayObject byCatObj in categoryChartObjectList)
                    {
                        foreach (KeyValuePair<DateTime, double> valPair in byCatObj.DaySortedList)
                        {
                            // Entries whose date lies outside the generated rows return -1 and are
                            // dropped.
                            int rowIndex = findRowByRowKey(valPair.Key.ToShortDateString(), chartData);
                            if (rowIndex >= 0)
                            {
                                // The pre-filled zero in the matching row and category column is
                                // replaced with the actual value.
                                chartData.Rows[rowIndex][byCatObj.CategoryName] = valPair.Value;
                            }
                        }
                    }
                }
                else if (catDiagramType.Equals(CategoryDiagramType.CategoriesByMonth))
                {
                    chartData.Columns.Add(Dictionary.getWord("date"), typeof(string));

                    foreach (CategoryByMonthObject byCatObj in categoryChartObjectList)
                    {
                        chartData.Columns.Add(byCatObj.CategoryName, typeof(double));
                    }

                    int numCategories = categoryChartObjectList.Length;
                    // The step is one month from startTime, and the row is added while the date is
                    // still at or before endTime.
                    for (DateTime month = startTime; month <= endTime; month = month.AddMonths(1))
                    {
                        object[] rowValues = new object[numCategories + 1];

                        // Passing Month - 1 gives the helper a zero-based month index, so January
                        // maps to 0. The label carries no year, so a range longer than twelve
                        // months repeats labels.
                        rowValues[0] = MonthOperations.getLocalizedMonthString(month.Month - 1);

                        for (int i = 1; i < rowValues.Length; i++)
                        {
                            rowValues[i] = 0.0;
                        }

                        chartData.Rows.Add(rowValues);
                    }

                    foreach (CategoryByMonthObject byCatObj in categoryChartObjectList)
                    {
                        foreach (KeyValuePair<int, double> valPair in byCatObj.MonthSortedList)
                        {
                            // The key is treated as a 1-based month number like DateTime.Month, so
                            // key 3 produces the same label as a March row. With repeated labels,
                            // findRowByRowKey always returns the earlier row.
                            int rowIndex = findRowByRowKey(MonthOperations.getLocalizedMonthString(valPair.Key - 1), chartData);
                            if (rowIndex >= 0)
                            {
                                chartData.Rows[rowIndex][byCatObj.CategoryName] = valPair.Value;
                            }
                        }
                    }
                }

                // Every successful call also writes the finished table to standard output.
                writeDataTableToConsole(chartData);
            }
            catch (Exception e)
            {
                // The table is returned as built so far, which may have columns but only some of
                // its rows.
                exceptionHandler.logException("An error occured when generating category data by time range: " + e.ToString());
            }
            return chartData;
        }

        /// <summary>
        /// Find a row by a specified row key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dataTable"></param>
        /// <returns>int</returns>
        private int findRowByRowKey(object key, DataTable dataTable)
        {
            // -1 is the "not found" result that callers test with rowIndex >= 0. It is also
            // returned when the scan itself throws.
            int result = -1;
            try
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    // Rows without any items are skipped, so reading ItemArray[0] cannot go out of
                    // range.
                    if (dataTable.Rows[i].ItemArray.Length > 0)
                    {
                        // Matching uses object.Equals on the first cell, so a string key only
                        // matches a cell that holds an equal string. A DBNull cell never matches.
                        if (dataTable.Rows[i].ItemArray[0].Equals(key))
                        {
                            result = i;
                            // The first matching row wins, and any later duplicates are never
                            // reached. Each lookup is a linear scan over all rows.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to find row by key: " + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Prepares data for visualization by a specified time range for diplaying by UltraChart.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="diagramValueSource"></param>
        /// <param name="negativeValues"></param>
        /// <returns>DataTable</returns>
        public DataTable getDataByTimeRange(DateTime startTime, DateTime endTime, DiagramValueSource diagramValueSource, bool negativeValues)
        {
            DataTable chartData = new DataTable();
            // The three maps start empty, so a series that is not requested leaves its loop below
            // with nothing to iterate.
            SortedDictionary<DateTime, double> earnings = new SortedDictionary<DateTime, double>();
            SortedDictionary<DateTime, double> expenditures = new SortedDictionary<DateTime, double>();
            SortedDictionary<DateTime, double> carryOver = new SortedDictionary<DateTime, double>();
            try
            {
                chartData.Columns.Add(Dictionary.getWord("date"), typeof(string));
                DatamodelValueWrapper datamodelValueWrapper = new DatamodelValueWrapper(datamodel);

                if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    chartData.Columns.Add(Dictionary.getWord("carryover"), typeof(double));
                }

                if (incomeValuesRequested(diagramValueSource))
                {
                    // Earnings are fetched only when the source includes income. The column is
                    // added after the fetch, so its position follows the carry-over column.
                    earnings = datamodelValueWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Income);

                    chartData.Columns.Add(Dictionary.getWord("earnings"), typeof(double));
                }  
                if (expenditureValuesRequested(diagramValueSource))
                {
                    expenditures = datamodelValueWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Expenditure);

                    chartData.Columns.Add(Dictionary.getWord("expenditures"), typeof(double));
                }

                if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    // The balance series is derived from the two fetched maps over the same range,
                    // so this block must stay after both fetches.
                    carryOver = datamodelValueWrapper.createDateSortedBalanceValues(earnings, expenditures, startTime, endTime);
                }

                // && binds tighter than ||, so this branch runs for IncomeNExpenditures and
                // IncomeNExpendituresNCarryOver.
                if (  incomeValuesRequested(diagramValueSource) && expenditureValuesRequested(diagramValueSource)
                    || diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    // One row array is created per earnings date. The expenditure and carry-over
                    // passes then fill those same arrays by position.
                    List<object> entries = new List<object>();

                    foreach (KeyValuePair<DateTime, double> pair in earnings)
                    {
                        string key = string.Empty;
                        // The row label is a short date string in day mode and a localized month
                        // name in month mode.
                        if (!year)
                        {
                            key = pair.Key.ToShortDateString();
                        }
                        else
                        {
                            key = MonthOperations.getLocalizedMonthString(pair.Key.Month - 1);
                        }

                        if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                        {
                            // The row layout is {label, carry-over, earnings, expenditures},
                            // matching the column order added above. The carry-over and
                            // expenditure slots start at 0.0 until the later passes fill them.
                            entries.Add(new object[] { key, 0.0, pair.Value, 0.0 });
                        }
                        else
                        {
                            entries.Add(new object[] { key, pair.Value, 0.0 });
                        }
                    }

                    // The i-th expenditure goes into the i-th earnings row, which assumes both
                    // maps list the same dates in the same order. If expenditures hold more
                    // entries than earnings, entries[i] throws and is caught, leaving a table with
                    // columns but no rows.
                    int i = 0;
                    foreach (KeyValuePair<DateTime, double> pair in expenditures)
                    {
                        double val = pair.Value;
                        // With negativeValues set, an expenditure of 120.5 is stored as -120.5.
                        if (negativeValues)
                        {
                            val = val * -1.0;
                        }

                        if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                        {
                            ((object[])entries[i])[3] = val;
                        }
                        else
                        {
                            ((object[])entries[i])[2] = val;
                        }
                        i++;
                    }

                    if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    {
                        i = 0;
                        // Carry-over values are also matched to rows purely by position and
                        // written to index 1.
                        foreach (KeyValuePair<DateTime, double> pair in carryOver)
                        {
                            ((object[])entries[i])[1] = pair.Value;
                            i++;
                        }
                    }

                    // Rows are added only after all merge passes finish, so a failure during
                    // merging adds none of them.
                    foreach (object[] row in entries)
                    {
                        chartData.Rows.Add(row);
                    }
                }
                else if (incomeValuesRequested(diagramValueSource))
                {
                    // This branch adds one row per earnings date with the label and the value.
                    foreach (KeyValuePair<DateTime, double> pair in earnings)
                    {
                        string key = string.Empty;
                        if (!year)
                        {
                            key = pair.Key.ToShortDateString();
                        }
                        else
                        {
                            key = MonthOperations.getLocalizedMonthString(pair.Key.Month - 1);
                        }

                        chartData.Rows.Add(new object[] { key, pair.Value });
                    }
                }
                else if (expenditureValuesRequested(diagramValueSource))
                {
                    // Expenditure values are added as returned, without the negativeValues sign
                    // flip used in the combined branch.
                    foreach (KeyValuePair<DateTime, double> pair in expenditures)
                    {
                        string key = string.Empty;
                        if (!year)
                        {
                            key = pair.Key.ToShortDateString();
                        }
                        else
                        {
                            key = MonthOperations.getLocalizedMonthString(pair.Key.Month - 1);
                        }

                        chartData.Rows.Add(new object[] { key, pair.Value });
                    }
                }
            }
            catch (Exception e)
            {
                // The caught exception is logged, and the table returned may lack some or all
                // rows.
                exceptionHandler.logException("An error occured when trying to get data by time range: " + e.ToString());
            }
            return chartData;
        }

        /// <summary>
        /// Prepares data by time range for bar charts with horizontal days/months axis.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="diagramValueSource"></param>
        /// <param name="negativeValues"></param>
        /// <returns>DataTable</returns>
        public DataTable getDataByTimeRangeSwappedColumns(DateTime startTime, DateTime endTime, DiagramValueSource diagramValueSource, bool negativeValues)
        {
            DataTable chartData = new DataTable();
            SortedDictionary<DateTime, double> earnings = new SortedDictionary<DateTime, double>();
            SortedDictionary<DateTime, double> expenditures = new SortedDictionary<DateTime, double>();
            SortedDictionary<DateTime, double> carryOver = new SortedDictionary<DateTime, double>();
            try
            {
                DatamodelValueWrapper datamodelValueWrapper = new DatamodelValueWrapper(datamodel);
                // This column name is a fixed, unlocalized literal.
                // getDataByTimeRangeInCompareModeSwappedColumns skips renaming the column by
                // exactly this name.
                chartData.Columns.Add("SeriesLabel", typeof(string));

                // One double column is added per day or month from startTime through endTime
                // inclusive.
                DateTime tempDate = startTime;

                while (tempDate <= endTime)
                {
                    if (!year)
                    {
                        chartData.Columns.Add(tempDate.ToShortDateString(), typeof(double));
                        tempDate = tempDate.AddDays(1);
                    }
                    else
                    {
                        // In month mode the column names are month names without a year. A range
                        // longer than twelve months repeats a name, Columns.Add throws
                        // DuplicateNameException, and the table is returned with no rows.
                        chartData.Columns.Add(MonthOperations.getLocalizedMonthString(tempDate.Month - 1), typeof(double));
                        tempDate = tempDate.AddMonths(1);
                    }
                }

                if (incomeValuesRequested(diagramValueSource))
                {
                    // The array is sized to the column count. Dates without a value leave null
                    // slots, and those cells become DBNull.
                    object[] earningsArray = new object[chartData.Columns.Count];
                    earningsArray[0] = Dictionary.getWord("earnings");

                    earnings = datamodelValueWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Income);

                    // Values are placed by position from column 1 on, so the i-th date in the map
                    // fills the i-th date column. More entries than date columns would run past
                    // the array and throw.
                    int i = 1;
                    foreach (KeyValuePair<DateTime, double> pair in earnings)
                    {
                        earningsArray[i] = pair.Value;
                        i++;
                    }

                    // Rows are always added in the order earnings, expenditures, carry-over. The
                    // compare method identifies them by their first-cell label, not by index.
                    chartData.Rows.Add(earningsArray);
                }
                if (expenditureValuesRequested(diagramValueSource))
                {
                    object[] expenditureArray = new object[chartData.Columns.Count];
                    expenditureArray[0] = Dictionary.getWord("expenditures");

                    expenditures = datamodelValueWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Expenditure);

                    int i = 1;
                    foreach (KeyValuePair<DateTime, double> pair in expenditures)
                    {
                        double val = pair.Value;
                        if (negativeValues)
                        {
                            // With negativeValues set, a value of 80.0 becomes -80.0, and the
                            // carry-over below is computed from the unflipped map.
                            val = val * -1.0;
                        }

                        expenditureArray[i] = val;
                        i++;
                    }

                    chartData.Rows.Add(expenditureArray);
                }

                if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    object[] carryOverArray = new object[chartData.Columns.Count];
                    carryOverArray[0] = Dictionary.getWord("carryover");

                    // IncomeNExpendituresNCarryOver requests both series, so both maps have been
                    // filled by the time this block runs.
                    carryOver = datamodelValueWrapper.createDateSortedBalanceValues(earnings, expenditures, startTime, endTime);

                    int i = 1;
                    foreach (KeyValuePair<DateTime, double> pair in carryOver)
                    {
                        carryOverArray[i] = pair.Value;
                        i++;
                    }

                    chartData.Rows.Add(carryOverArray);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get data by time range: " + e.ToString());
            }
            return chartData;
        }

        /// <summary>
        /// Prepares data for comparing two time ranges.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="compareStartTime"></param>
        /// <param name="compareEndTime"></param>
        /// <param name="diagramValueSource"></param>
        /// <param name="negativeValues"></param>
        /// <returns>DataTable</returns>
        public DataTable getDataByTimeRangeInCompareMode(DateTime startTime, DateTime endTime, DateTime compareStartTime, DateTime compareEndTime, DiagramValueSource diagramValueSource, bool negativeValues)
        {
            // This stays null only if an exception occurs before the first table is built.
            // Otherwise the primary table is returned even when merging fails midway.
            DataTable chartData = null;
            try
            {
                // Both ranges use the same source and sign flag, so both tables have the same set
                // of columns in the same order.
                chartData = getDataByTimeRange(startTime, endTime, diagramValueSource, negativeValues);
                DataTable compareChartData = getDataByTimeRange(compareStartTime, compareEndTime, diagramValueSource, negativeValues);

                // The comparison table's columns are processed in order, with the date column
                // first. This lets the padding rows below be added before any comparison columns
                // exist, so each padding row has exactly the primary table's column count.
                foreach (DataColumn compareColumn in compareChartData.Columns)
                {
                    // Renaming each value column to the localized word followed by the comparison
                    // range in parentheses keeps it from clashing with the primary column of the
                    // same name when it is added to chartData.
                    if (compareColumn.ColumnName.Equals(Dictionary.getWord("earnings")))
                    {
                        compareColumn.ColumnName = Dictionary.getWord("earnings") + " - " +
                            "(" + compareStartTime.ToShortDateString() + " - " + compareEndTime.ToShortDateString() + ")";
                    }
                    else if (compareColumn.ColumnName.Equals(Dictionary.getWord("expenditures")))
                    {
                        compareColumn.ColumnName = Dictionary.getWord("expenditures") + " - " +
                            "(" + compareStartTime.ToShortDateString() + " - " + compareEndTime.ToShortDateString() + ")";
                    }
                    else if (compareColumn.ColumnName.Equals(Dictionary.getWord("carryover")))
                    {
                        compareColumn.ColumnName = Dictionary.getWord("carryover") + " - " +
                            "(" + compareStartTime.ToShortDateString() + " - " + compareEndTime.ToShortDateString() + ")";
                    }

                    // The date column is merged into the existing labels rather than added as a
                    // column. For example, a primary label "March" with a comparison label "April"
                    // becomes "March (April)".
                    if (compareColumn.ColumnName.Equals(Dictionary.getWord("date")))
                    {
                        for (int i = 0; i < chartData.Rows.Count; i++)
                        {
                            if (i < compareChartData.Rows.Count)
                            {
                                chartData.Rows[i][Dictionary.getWord("date")] = chartData.Rows[i][Dictionary.getWord("date")]?.ToString() + " (" + compareChartData.Rows[i][Dictionary.getWord("date")]?.ToString() + ")";
                            }
                        }
                        // When the comparison range has more rows, extra rows get a parenthesised
                        // comparison label and one zero per value column. The value columns added
                        // later then fill in these rows too, because the loop at 572 reads the
                        // updated Rows.Count.
                        if (chartData.Rows.Count < compareChartData.Rows.Count)
                        {
                            for (int i = chartData.Rows.Count; i < compareChartData.Rows.Count; i++)
                            {
                                List<object> newRowEntries = new List<object>();
                                newRowEntries.Add("(" + compareChartData.Rows[i][Dictionary.getWord("date")]?.ToString() + ")");
                                // The zeros are added in the same order as the primary columns:
                                // income, then expenditures, then carry-over for the combined
                                // source. The int zeros are converted to the double column type.
                                if (incomeValuesRequested(diagramValueSource))
                                {
                                    newRowEntries.Add(0);
                                }
                                if (expenditureValuesRequested(diagramValueSource))
                                {
                                    newRowEntries.Add(0);
                                }
                                if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                                {
                                    newRowEntries.Add(0);
                                }

                                chartData.Rows.Add(newRowEntries.ToArray());
                            }
                        }
                    }
                    else
                    {
                        // Only the renamed name and the type are copied into a new column; the
                        // comparison table's column object itself is not moved.
                        DataColumn earningsColumnCompare = new DataColumn();
                        earningsColumnCompare.ColumnName = compareColumn.ColumnName;
                        earningsColumnCompare.DataType = compareColumn.DataType;
                        chartData.Columns.Add(earningsColumnCompare);

                        // Values are copied row by row by index. Primary rows beyond the
                        // comparison table's length keep DBNull in the new column.
                        for (int i = 0; i < chartData.Rows.Count; i++)
                        {
                            if (i < compareChartData.Rows.Count)
                            {
                                chartData.Rows[i][earningsColumnCompare] = compareChartData.Rows[i][compareColumn];
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when preparing data by time range in compare mode: " + e.ToString());
            }
            return chartData;
        }

        /// <summary>
        /// Prepares data for comparing two time ranges with swapped columns for bar charts with horizontal days/months axis.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="compareStartTime"></param>
        /// <param name="compareEndTime"></param>
        /// <param name="diagramValueSource"></param>
        /// <param name="negativeValues"></param>
        /// <returns>DataTable</returns>
        public DataTable getDataByTimeRangeInCompareModeSwappedColumns(DateTime startTime, DateTime endTime, DateTime compareStartTime, DateTime compareEndTime, DiagramValueSource diagramValueSource, bool negativeValues)
        {
            DataTable chartData = null;
            try
            {
                // Both tables use the swapped layout, so column 0 is "SeriesLabel" and the
                // following columns are days or months in order.
                chartData = getDataByTimeRangeSwappedColumns(startTime, endTime, diagramValueSource, negativeValues);
                DataTable compareChartData = getDataByTimeRangeSwappedColumns(compareStartTime, compareEndTime, diagramValueSource, negativeValues);

                // Date columns are paired by position, not by date. Primary column i is renamed
                // "name(compareName)", and comparison columns beyond the primary count are added
                // as "(name)". For example, with 3 primary days and 5 comparison days, two new
                // columns are added.
                for (int i = 0; i < compareChartData.Columns.Count; i++)
                {
                    if (i < chartData.Columns.Count)
                    {
                        if (!chartData.Columns[i].ColumnName.Equals("SeriesLabel"))
                        {
                            chartData.Columns[i].ColumnName = chartData.Columns[i].ColumnName + "(" + compareChartData.Columns[i].ColumnName + ")";
                        }
                    }
                    else
                    {
                        chartData.Columns.Add("(" + compareChartData.Columns[i].ColumnName + ")", typeof(double));
                    }
                }

                for (int i = 0; i < compareChartData.Rows.Count; i++)
                {
                    // The comparison series labels are suffixed with their range so they appear as
                    // separate series next to the primary rows, which keep their plain labels.
                    if (compareChartData.Rows[i][0].Equals(Dictionary.getWord("earnings")))
                    {
                        compareChartData.Rows[i][0] = Dictionary.getWord("earnings") + " - " +
                            "(" + compareStartTime.ToShortDateString() + " - " + compareEndTime.ToShortDateString() + ")";
                    }
                    else if (compareChartData.Rows[i][0].Equals(Dictionary.getWord("expenditures")))
                    {
                        compareChartData.Rows[i][0] = Dictionary.getWord("expenditures") + " - " +
                            "(" + compareStartTime.ToShortDateString() + " - " + compareEndTime.ToShortDateString() + ")";
                    }
                    else if (compareChartData.Rows[i][0].Equals(Dictionary.getWord("carryover")))
                    {
                        compareChartData.Rows[i][0] = Dictionary.getWord("carryover") + " - " +
                            "(" + compareStartTime.ToShortDateString() + " - " + compareEndTime.ToShortDateString() + ")";
                    }
                    // The comparison row's values are copied by position into the widened primary
                    // table. If the comparison table is shorter, the trailing primary columns stay
                    // DBNull.
                    chartData.Rows.Add(compareChartData.Rows[i].ItemArray);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when preparing data for swapped columns by time range in compare mode: " + e.ToString());
            }
            return chartData;
        }

        /// <summary>
        /// Debugging function for writing a DataTable to the console.
        /// </summary>
        /// <param name="dt"></param>
        private void writeDataTableToConsole(DataTable dt)
        {
            try
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    String line = "";
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Each cell is prefixed with a space. DBNull cells print as an empty
                        // string.
                        line += " " + dt.Rows[j][i].ToString();
                    }
                    Console.WriteLine(line);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when writing DataTable to console: " + e.ToString());
            }
        }

        /// <summary>
        /// Checks wether income values are requested for visualization.
        /// </summary>
        /// <param name="diagramValueSource"></param>
        /// <returns>bool</returns>
        private bool incomeValuesRequested(DiagramValueSource diagramValueSource)
        {
            // IncomeNExpendituresNCarryOver counts as an income source here, so every carry-over
            // table also gets an earnings column.
            if (diagramValueSource.Equals(DiagramValueSource.Income)
                || diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures)
                || diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks wether expenditure values are requested for visualization.
        /// </summary>
        /// <param name="diagramValueSource"></param>
        /// <returns>bool</returns>
        private bool expenditureValuesRequested(DiagramValueSource diagramValueSource)
        {
            // IncomeNExpendituresNCarryOver also counts as an expenditure source here. Together
            // with the income check, this is why carry-over tables always include both base
            // series.
            if (diagramValueSource.Equals(DiagramValueSource.Expenditures)
                || diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures)
                || diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
            {
                return true;
            }
            return false;
        }
    }
}
