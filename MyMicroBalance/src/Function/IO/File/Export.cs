/*
 * Writes account data to semicolon-separated CSV files in three shapes: a monthly balance sheet
 * with income and expense blocks side by side plus totals and an optional carry-over, an entry
 * list that is either flat or side by side, and a plain dump of a ListView. The two date-range
 * exports walk month by month. For each month they load the single entries into the account, turn
 * single and regular entries into ListViewItems through ListViewsHelperClass, strip currency signs
 * from amount columns, sort by the date in the first sub-item and write the rows. The
 * listViewHelper field is rebuilt from the passed datamodel at the start of each date-range
 * export, and the private item-building helper depends on it being set first. Helpers log their
 * own failures and return what they have built, while the public exports show a message and return
 * false.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SOLVARA.Languages;
namespace MyMicroBalance.Function.IO.File
{
    /// <summary>
    /// Each date-range export replaces listViewHelper with one built from its own datamodel, so a
    /// call on this instance works only with the datamodel passed to that call.
    /// </summary>
    public class Export
    {
        private ExceptionHandler exceptionHandler;
        private ListViewsHelperClass listViewHelper;
        private const string _trennzeichen = ";";
        /// <summary>
        /// Handed to both generateSortedColumnHeaders and createSingleListViewItem, so the date
        /// column that the headers define and the one the items fill use the same key.
        /// </summary>
        private string dateTimeColumnId = "-99999";
        /// <summary>
        /// Name given to the date column header; the constructor overwrites this default with the
        /// localized word for "date", so the exported header shows that word.
        /// </summary>
        private string temporaryDatePropertyName = "TempDateProperty";
        public Export()
        {
            // The shared handler from getInstance; the exports use it both to log helper failures
            // and to show the export error message.
            exceptionHandler = ExceptionHandler.getInstance();
            temporaryDatePropertyName = Dictionary.getWord("date");
        }
        /// <summary>
        /// Builds a save dialog limited to CSV files; RestoreDirectory makes the dialog put the
        /// process's current directory back after it closes. The caller owns the returned dialog
        /// and should dispose it after use.
        /// </summary>
        public SaveFileDialog createSaveFileDialog()
        {
            SaveFileDialog sdiSaveFile = new SaveFileDialog();
            sdiSaveFile.Title = Dictionary.getWord("exportto");
            sdiSaveFile.RestoreDirectory = true;
            sdiSaveFile.FilterIndex = 2;
            sdiSaveFile.Filter = "CSV (*.csv)|*.csv";
            return sdiSaveFile;
        }
        /// <summary>
        /// Appends fileEnd unless s already ends with it, e.g. "report" with ".csv" gives
        /// "report.csv" and "report.csv" stays unchanged. EndsWith here is case-sensitive, so
        /// "report.CSV" becomes "report.CSV.csv".
        /// </summary>
        public string checkFileEnd(string s, string fileEnd)
        {
            if (!s.EndsWith(fileEnd))
            {
                s = s + fileEnd;
            }
            return s;
        }
        /// <summary>
        /// Repeats divider numberOfDividers times, e.g. (";", 3) gives ";;;"; a count of zero or
        /// below gives "". The exports use it to pad lines so that the expense block starts in the
        /// same column on every line.
        /// </summary>
        private string createASpecificAmountOfDividers(string divider, int numberOfDividers)
        {
            string result = "";
            try
            {
                for (int i = 0; i < numberOfDividers; i++)
                {
                    result += divider;
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when creating a specific number of dividers: " + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Counts steps of one month from the first day of the start's month while still before
        /// the end, as the export steps through the months. For example, 15 Jan to 10 Mar gives 3
        /// (January, February and March). If start is on or after end, the result is 0 and nothing
        /// is exported.
        /// </summary>
        private int calcNumberOfMonthToExport(DateTime startTimeRange, DateTime endTimeRange)
        {
            int result = 0;
            try
            {
                for (DateTime t = new DateTime(startTimeRange.Year, startTimeRange.Month, 1); startTimeRange < endTimeRange && t < endTimeRange; t = t.AddMonths(1))
                {
                    result++;
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when calculating the number of months to export: " + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Turns the month's entries into ListViewItems and splits them into an income list and an
        /// expense list by EntryKind; any kind other than Income goes to expenses. A SingleEntry is
        /// taken once if its Date lies between startDateTime and endDateTime, both inclusive. A
        /// RegularEntry yields one item per occurrence that calculateCurrentDateInDateTimeRange
        /// finds, each item showing that occurrence date. Both out lists are created before the
        /// try, so after a logged failure the caller gets the items built so far rather than null.
        /// </summary>
        private void seperateEntriesBySide(List<Entry> entryList, SortedDictionary<int, ColumnHeader> sortedColumnHeaders, DateTime startDateTime, DateTime endDateTime, out List<ListViewItem> listViewItemIncomeList, out List<ListViewItem> listViewItemExpendituresList)
        {
            listViewItemExpendituresList = new List<ListViewItem>();
            listViewItemIncomeList = new List<ListViewItem>();
            try
            {
                ListViewItem lvi = null;
                // listViewType tells the helper which side's layout to build; it is set again for
                // each entry from that entry's Kind.
                ListViewType listViewType = ListViewType.Income;
                foreach (Entry entry in entryList)
                {
                    if (entry.Kind.Equals(EntryKind.Income))
                    {
                        listViewType = ListViewType.Income;
                    }
                    else
                    {
                        listViewType = ListViewType.Expenditures;
                    }
                    if (entry is SingleEntry && ((SingleEntry)entry).Date >= startDateTime && ((SingleEntry)entry).Date <= endDateTime)
                    {
                        SingleEntry singleEntry = (SingleEntry)entry;
                        lvi = new ListViewItem();
                        // Uses this.listViewHelper, which the calling export creates first; if it
                        // were null, the NullReferenceException would be caught below and the
                        // lists would keep only what was added so far.
                        lvi = this.listViewHelper.createSingleListViewItem(sortedColumnHeaders, listViewType, lvi, singleEntry, singleEntry.Date, this.dateTimeColumnId);
                        if (singleEntry.Kind.Equals(EntryKind.Income))
                        {
                            listViewItemIncomeList.Add(lvi);
                        }
                        else
                        {
                            listViewItemExpendituresList.Add(lvi);
                        }
                    }
                    else if (entry is RegularEntry)
                    {
                        RegularEntry regularEntry = (RegularEntry)entry;
                        // Occurrences are computed for this range only, so a regular entry appears
                        // once for each of its occurrences inside the month being exported.
                        List<DateTime> occurrenceDates = regularEntry.calculateCurrentDateInDateTimeRange(startDateTime, endDateTime);
                        foreach (DateTime occurrenceDate in occurrenceDates)
                        {
                            lvi = new ListViewItem();
                            lvi = listViewHelper.createSingleListViewItem(sortedColumnHeaders, listViewType, lvi, regularEntry, occurrenceDate, this.dateTimeColumnId);
                            if (regularEntry.Kind.Equals(EntryKind.Income))
                            {
                                listViewItemIncomeList.Add(lvi);
                            }
                            else
                            {
                                listViewItemExpendituresList.Add(lvi);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when separating the entries by balance side: " + ex.ToString());
            }
        }
        /// <summary>
        /// Joins the item's sub-item texts, each followed by divider, then adds one more divider,
        /// e.g. sub-items "A" and "B" give "A;B;;". With one sub-item per header, an income block
        /// of n columns therefore ends with n+1 separators. This is why lines with no income are
        /// padded with Count + 1 dividers before the expense block.
        /// </summary>
        private string createCsvStringFromListViewItem(ListViewItem currentItem, string divider)
        {
            string text = string.Empty;
            try
            {
                foreach (ListViewItem.ListViewSubItem listViewSubItem in currentItem.SubItems)
                {
                    text = text + listViewSubItem.Text.ToString() + divider;
                }
                text += divider;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when creating a CSV string from ListViewItem object: " + ex.ToString());
            }
            return text;
        }
        /// <summary>
        /// Writes the monthly balance sheet from startTimeRange to endTimeRange into fileName,
        /// replacing any existing file. Each month gets its name, a side header, a column header
        /// row, paired income and expense rows sorted by date, an optional carry-over line, and the
        /// month's totals and balance. If anything throws, it shows the localized export error and
        /// returns false. The writer is closed in finally, so the file keeps whatever was written
        /// before the failure.
        /// </summary>
        public bool exportToCSV(DateTime startTimeRange, DateTime endTimeRange, string fileName, Datamodel.Datamodel datamodel, bool withCarryOver)
        {
            double carryOver = 0.0;
            StreamWriter streamWriter = null;
            string carryOverLine = "";
            bool result = true;
            List<Entry> monthEntries = new List<Entry>();
            SortedDictionary<int, ColumnHeader> sortedColumnHeaders = new SortedDictionary<int, ColumnHeader>();
            this.listViewHelper = new ListViewsHelperClass(datamodel);
            try
            {
                // The header order fixes the column order for every item; cleanAmountValues
                // matches sub-items to headers by this position, and CompareListViewItemsByDate
                // reads the first sub-item as the date.
                sortedColumnHeaders = this.listViewHelper.generateSortedColumnHeaders(datamodel.PropertyConfiguration.AllPropertiesList, this.dateTimeColumnId, this.temporaryDatePropertyName);
                int numberOfMonthToExport = this.calcNumberOfMonthToExport(startTimeRange, endTimeRange);
                DateTime dateTime = startTimeRange;
                // Opens the file for overwrite (append is false); with Encoding.UTF8 the
                // StreamWriter writes a byte order mark at the start.
                streamWriter = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);
                streamWriter.Write("MyMicroBalance Export" + Environment.NewLine);
                streamWriter.Write(Environment.NewLine);
                // The first year heading comes from startTimeRange; later headings are written
                // inside the loop when the months reach January.
                streamWriter.Write(Dictionary.getWord("year") + ";" + dateTime.Year.ToString());
                streamWriter.Write(Environment.NewLine);
                streamWriter.Write(Environment.NewLine);
                // dateTime starts at startTimeRange and then moves to the first day of each
                // following month, so only the first month can begin mid-month. For example, 15
                // Jan to 10 Mar exports 15 Jan to 31 Jan, all of February and 1 Mar to 31 Mar.
                // Each month runs to its last calendar day even when endTimeRange falls earlier.
                for (int i = 0; i < numberOfMonthToExport; i++)
                {
                    // loadSingleEntries is called before the single-entry lists are read, so those
                    // lists refer to this month's range; regular entries are filtered later by
                    // occurrence date.
                    datamodel.CurrentAccount.loadSingleEntries(dateTime, new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month)));
                    monthEntries = new List<Entry>();
                    monthEntries.AddRange(datamodel.CurrentAccount.SingleIncomeList.ToArray());
                    monthEntries.AddRange(datamodel.CurrentAccount.SingleExpendituresList.ToArray());
                    monthEntries.AddRange(datamodel.CurrentAccount.RegularEntryList.ToArray());
                    // The dateTime > startTimeRange test prevents a second heading in the first
                    // iteration when the export starts in January, because that year's heading was
                    // already written.
                    if (dateTime > startTimeRange && dateTime.Month == 1)
                    {
                        streamWriter.Write(Environment.NewLine);
                        streamWriter.Write(Dictionary.getWord("year") + ";" + dateTime.Year.ToString());
                        streamWriter.Write(Environment.NewLine);
                        streamWriter.Write(Environment.NewLine);
                    }
                    // The month lookup takes a zero-based index, so January is passed as 0.
                    streamWriter.Write(MonthOperations.getLocalizedMonthString(dateTime.Month - 1) + Environment.NewLine);
                    // Puts the earnings label in column 0 and, after Count + 1 separators, the
                    // expenditures label in column Count+1, where the expense block of each row
                    // starts. With 3 headers this gives "earnings;;;;expenditures".
                    streamWriter.Write(Dictionary.getWord("earnings") + this.createASpecificAmountOfDividers(";", sortedColumnHeaders.Count) + ";" + Dictionary.getWord("expenditures"));
                    streamWriter.Write(Environment.NewLine);
                    // Builds the two header blocks with one empty column between them, e.g.
                    // headers A and B give "A;B;;A;B;", which matches the "A;B;;" income block in
                    // each row.
                    string headerString = "";
                    ColumnHeader colHeader = null;
                    foreach (KeyValuePair<int, ColumnHeader> keyValuePair in sortedColumnHeaders)
                    {
                        colHeader = keyValuePair.Value;
                        headerString = headerString + colHeader.Name.ToString() + ";";
                    }
                    headerString += ";";
                    foreach (KeyValuePair<int, ColumnHeader> keyValuePair in sortedColumnHeaders)
                    {
                        colHeader = keyValuePair.Value;
                        headerString = headerString + colHeader.Name.ToString() + ";";
                    }
                    streamWriter.Write(headerString);
                    List<ListViewItem> listViewItemIncomeList = new List<ListViewItem>();
                    List<ListViewItem> listViewItemExpendituresList = new List<ListViewItem>();
                    // The range passed on runs from dateTime, which can be mid-month in the first
                    // month, to the last day of that month.
                    seperateEntriesBySide(monthEntries, sortedColumnHeaders, dateTime, new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month)), out listViewItemIncomeList, out listViewItemExpendituresList);
                    // clean list;
                    listViewItemExpendituresList = this.cleanAmountValues(listViewItemExpendituresList, sortedColumnHeaders);
                    // cleanAmountValues edits the items in place and returns the same list, so the
                    // reassignment keeps working on the same list object.
                    listViewItemIncomeList = this.cleanAmountValues(listViewItemIncomeList, sortedColumnHeaders);
                    // The sort compares the first sub-item parsed as a user-format date; List.Sort
                    // is not stable, so entries on the same day may come out in any order.
                    listViewItemIncomeList.Sort(new Comparison<ListViewItem>(CompareListViewItemsByDate));
                    listViewItemExpendituresList.Sort(new Comparison<ListViewItem>(CompareListViewItemsByDate));
                    // Pairs the j-th income item with the j-th expense item on one line until both
                    // lists run out; e.g. 3 income items and 1 expense give 3 lines, the last two
                    // with income only.
                    for (int  j = 0; j < listViewItemIncomeList.Count || j < listViewItemExpendituresList.Count; j++)
                    {
                        streamWriter.Write(Environment.NewLine);
                        string rowString = string.Empty;
                        if (j < listViewItemIncomeList.Count)
                        {
                            rowString += this.createCsvStringFromListViewItem(listViewItemIncomeList[j], ";");
                        }
                        if (j < listViewItemExpendituresList.Count)
                        {
                            // With no income item at j, Count + 1 dividers fill the empty income
                            // block, so the expense item still starts in column Count+1.
                            if (j >= listViewItemIncomeList.Count)
                            {
                                rowString += this.createASpecificAmountOfDividers(";", sortedColumnHeaders.Count + 1);
                            }
                            rowString += this.createCsvStringFromListViewItem(listViewItemExpendituresList[j], ";");
                        }
                        streamWriter.Write(rowString);
                    }
                    // The carry-over is the total balance before this month. A positive
                    // or zero carry-over is written on the income side. A negative one is written
                    // on the expense side as a positive amount.
                    if (withCarryOver)
                    {
                        carryOverLine = "";
                        carryOver = 0.0;
                        // carryOver is set only here. When the carry-over is off it stays 0, so the
                        // totals below then use the month's sums alone.
                        carryOver = datamodel.CurrentAccount.getTotalBalanceUntil(new DateTime(dateTime.Year, dateTime.Month, 1));
                        // With 3 headers, a carry-over of -50 is written as ";;;;" followed by the
                        // date, 50 and the label, which puts it in the expense block; a carry-over
                        // of +50 starts in column 0.
                        if (carryOver >= 0.0)
                        {
                            // The label is the localized "carryofmonth" word followed directly by
                            // the month name, with no separator between them.
                            carryOverLine = dateTime.ToShortDateString() + ";" + AmountLocalisation.convertDoubleToUserLocalisation(carryOver) + ";" + Dictionary.getWord("carryofmonth") + MonthOperations.getLocalizedMonthString(dateTime.Month - 1);
                        }
                        else
                        {
                            carryOverLine = this.createASpecificAmountOfDividers(";", sortedColumnHeaders.Count + 1);
                            carryOverLine = carryOverLine + dateTime.ToShortDateString() + ";" + AmountLocalisation.convertDoubleToUserLocalisation(carryOver * -1.0) + ";" + Dictionary.getWord("carryofmonth") + MonthOperations.getLocalizedMonthString(dateTime.Month - 1);
                        }
                        streamWriter.Write(Environment.NewLine);
                        streamWriter.Write(carryOverLine);
                    }
                    // Totals come from the account's getBalanceSum for the same range as the rows,
                    // not from adding up the written rows.
                    BalanceSum balanceSum = datamodel.CurrentAccount.getBalanceSum(dateTime, new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month)));
                    string totalsLine = "";
                    double totalIncome = balanceSum.TotalIncome;
                    // Example: a carry-over of -50 with month income 200 and expenses 100 gives
                    // total income 200 and total expenditures 150; a carry-over of +50 would
                    // instead give 250 and 100.
                    if (carryOver >= 0.0)
                    {
                        totalIncome += carryOver;
                    }
                    double totalExpenditures = balanceSum.TotalExpenditures;
                    if (carryOver < 0.0)
                    {
                        totalExpenditures += carryOver * -1.0;
                    }
                    // carryOver is added with its sign, e.g. a TotalBalance of 100 with a
                    // carry-over of -50 gives 50.
                    double totalBalance = balanceSum.TotalBalance + carryOver;
                    totalsLine = totalsLine + Dictionary.getWord("totalearnings") + ";" + AmountLocalisation.convertDoubleToUserLocalisation(totalIncome);
                    // Count dividers after "label;amount" put the expenditures total label in
                    // column Count+1, in line with the expense block.
                    totalsLine += this.createASpecificAmountOfDividers(";", sortedColumnHeaders.Count);
                    totalsLine = totalsLine + Dictionary.getWord("totalexpenditures") + ";" + AmountLocalisation.convertDoubleToUserLocalisation(totalExpenditures);
                    streamWriter.Write(Environment.NewLine);
                    streamWriter.Write(totalsLine);
                    streamWriter.Write(Environment.NewLine);
                    streamWriter.Write(Dictionary.getWord("totalbalance") + ";" + AmountLocalisation.convertDoubleToUserLocalisation(totalBalance));
                    streamWriter.Write(Environment.NewLine + Environment.NewLine);
                    // Sets the day to 1 before adding a month, so after a mid-month start such as
                    // 15 Jan the next month begins on 1 Feb rather than 15 Feb.
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1);
                }
            }
            catch (Exception ex)
            {
                // Whatever failed, the user sees the localized "badexportmsg" text; the exception
                // itself is not logged here.
                this.exceptionHandler.showIndividualException(Dictionary.getWord("badexportmsg"));
                result = false;
            }
            finally
            {
                // streamWriter stays null if its constructor threw, e.g. for an invalid path, so
                // only a writer that was opened gets closed.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Dumps the ListView as it stands: a header row from each column's Text, then one line per
        /// item in the ListView's current item order. Rows come from
        /// createCsvStringFromListViewItem, so each one ends with an extra separator. If anything
        /// throws, it shows the localized export error and returns false.
        /// </summary>
        public bool exportListViewToCSV(ListView lvw, string fileName, Datamodel.Datamodel datamodel)
        {
            StreamWriter streamWriter = null;
            bool result = true;
            try
            {
                streamWriter = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);
                string headerString = "";
                foreach (ColumnHeader columnHeader in lvw.Columns)
                {
                    headerString = headerString + columnHeader.Text + ";";
                }
                streamWriter.Write(headerString); ;
                for (int i = 0; i < lvw.Items.Count; i++)
                {
                    ListViewItem currentItem = lvw.Items[i];
                    // The newline is written before each row, so the file does not end with a line
                    // break.
                    streamWriter.Write(Environment.NewLine);
                    string rowString = string.Empty;
                    rowString += this.createCsvStringFromListViewItem(currentItem, ";");
                    streamWriter.Write(rowString);
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.showIndividualException(Dictionary.getWord("badexportmsg"));
                result = false;
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Writes the entries from startTimeRange to endTimeRange month by month, either as one
        /// date-sorted list or with income and expenses side by side as in exportToCSV. Expense
        /// amounts are negated in both modes, so the sign tells the sides apart. No month names,
        /// carry-over or totals are written. If anything throws, it shows the export error and
        /// returns false.
        /// </summary>
        public bool exportEntriesListToCSV(DateTime startTimeRange, DateTime endTimeRange, string fileName, Datamodel.Datamodel datamodel, bool sideBySide)
        {
            StreamWriter streamWriter = null;
            bool result = true;
            List<Entry> monthEntries = new List<Entry>();
            SortedDictionary<int, ColumnHeader> sortedColumnHeaders = new SortedDictionary<int, ColumnHeader>();
            this.listViewHelper = new ListViewsHelperClass(datamodel);
            try
            {
                sortedColumnHeaders = this.listViewHelper.generateSortedColumnHeaders(datamodel.PropertyConfiguration.AllPropertiesList, this.dateTimeColumnId, this.temporaryDatePropertyName);
                streamWriter = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);
                streamWriter.Write("MyMicroBalance Export" + Environment.NewLine);
                string headerString = "";
                // In side-by-side mode, the earnings and expenditures labels sit above the column
                // header row, using the same Count + 1 layout as exportToCSV.
                if (sideBySide)
                {
                    streamWriter.Write(Dictionary.getWord("earnings") + this.createASpecificAmountOfDividers(";", sortedColumnHeaders.Count) + ";" + Dictionary.getWord("expenditures"));
                    streamWriter.Write(Environment.NewLine);
                }
                ColumnHeader colHeader = null;
                foreach (KeyValuePair<int, ColumnHeader> keyValuePair in sortedColumnHeaders)
                {
                    colHeader = keyValuePair.Value;
                    headerString = headerString + colHeader.Name.ToString() + ";";
                }
                if (sideBySide)
                {
                    headerString += ";";
                    foreach (KeyValuePair<int, ColumnHeader> keyValuePair in sortedColumnHeaders)
                    {
                        colHeader = keyValuePair.Value;
                        headerString = headerString + colHeader.Name.ToString() + ";";
                    }
                }
                streamWriter.Write(headerString);
                // The month count and stepping match exportToCSV: only the first month may start
                // mid-month, and each month ends on its last day.
                int numberOfMonthToExport = this.calcNumberOfMonthToExport(startTimeRange, endTimeRange);
                DateTime dateTime = startTimeRange;
                for (int i = 0; i < numberOfMonthToExport; i++)
                {
                    monthEntries = new List<Entry>();
                    // Regular entries are added before the single entries here; because every list
                    // is sorted by date afterwards, the order of adding only affects entries that
                    // share a date.
                    monthEntries.AddRange(datamodel.CurrentAccount.RegularEntryList.ToArray());
                    datamodel.CurrentAccount.loadSingleEntries(dateTime, new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month)));
                    monthEntries.AddRange(datamodel.CurrentAccount.SingleIncomeList.ToArray());
                    monthEntries.AddRange(datamodel.CurrentAccount.SingleExpendituresList.ToArray());
                    int rowIndex = 0;
                    List<ListViewItem> listViewItemIncomeList = new List<ListViewItem>();
                    List<ListViewItem> listViewItemExpendituresList = new List<ListViewItem>();
                    List<ListViewItem> mergedItemList = new List<ListViewItem>();
                    seperateEntriesBySide(monthEntries, sortedColumnHeaders, dateTime, new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month)), out listViewItemIncomeList, out listViewItemExpendituresList);
                    // clean list;
                    listViewItemExpendituresList = this.cleanAmountValues(listViewItemExpendituresList, sortedColumnHeaders);
                    listViewItemIncomeList = this.cleanAmountValues(listViewItemIncomeList, sortedColumnHeaders);
                    // Only expenses are negated, after cleanAmountValues has removed the currency
                    // signs, e.g. "12.50" becomes "-12.5" under a culture that uses "." as the
                    // decimal separator.
                    listViewItemExpendituresList = this.convertToNegativeValues(listViewItemExpendituresList, sortedColumnHeaders);
                    listViewItemIncomeList.Sort(new Comparison<ListViewItem>(CompareListViewItemsByDate));
                    listViewItemExpendituresList.Sort(new Comparison<ListViewItem>(CompareListViewItemsByDate));
                    // This newline ends the previous line; in flat mode each row then ends with
                    // its own newline, so every month after the first starts with a blank line.
                    streamWriter.Write(Environment.NewLine);
                    if (!sideBySide)
                    {
                        // as the entries are not separated by side:
                        // Add all entries and sort them afterwards by date
                        mergedItemList.AddRange(listViewItemIncomeList.ToArray());
                        mergedItemList.AddRange(listViewItemExpendituresList.ToArray());
                        // The merged list is sorted again so that income and expenses interleave
                        // by date.
                        mergedItemList.Sort(new Comparison<ListViewItem>(CompareListViewItemsByDate));
                        string rowString;
                        foreach (ListViewItem currentItem in mergedItemList)
                        {
                            rowString = string.Empty;
                            if (rowIndex < mergedItemList.Count)
                            {
                                rowString += this.createCsvStringFromListViewItem(currentItem, ";");
                            }
                            if (rowString != string.Empty)
                            {
                                streamWriter.Write(rowString);
                                streamWriter.Write(Environment.NewLine);
                                rowString = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        // Uses the same pairing as exportToCSV: line rowIndex holds the
                        // rowIndex-th income and expense item, and the income block is padded with
                        // Count + 1 dividers when only an expense remains.
                        while (rowIndex < Math.Max(listViewItemIncomeList.Count, listViewItemExpendituresList.Count))
                        {
                            streamWriter.Write(Environment.NewLine);
                            string rowString = string.Empty;
                            if (rowIndex < listViewItemIncomeList.Count)
                            {
                                rowString += this.createCsvStringFromListViewItem(listViewItemIncomeList[rowIndex], ";");
                            }
                            if (rowIndex < listViewItemExpendituresList.Count)
                            {
                                if (rowIndex >= listViewItemIncomeList.Count)
                                {
                                    rowString += this.createASpecificAmountOfDividers(";", sortedColumnHeaders.Count + 1);
                                }
                                rowString += this.createCsvStringFromListViewItem(listViewItemExpendituresList[rowIndex], ";");
                            }
                            streamWriter.Write(rowString);
                            rowIndex++; // increment counter
                        }
                    }
                    // next month
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1);
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.showIndividualException(Dictionary.getWord("badexportmsg"));
                result = false;
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
            return result;
        }
        private List<ListViewItem> convertToNegativeValues(List<ListViewItem> itemList, SortedDictionary<int, ColumnHeader> sortedColumnHeaders)
        {
            try
            {
                int columnIndex = 0;
                foreach (KeyValuePair<int, ColumnHeader> columnHeader in sortedColumnHeaders)
                {
                    // Only headers whose Tag holds a Property are checked; other headers just
                    // advance columnIndex.
                    if (columnHeader.Value.Tag != null && columnHeader.Value.Tag is Property)
                    {
                        Property property = (Property)columnHeader.Value.Tag;
                        if (property is AmountProperty)
                        {
                            AmountProperty amountProperty = (AmountProperty)property;
                            foreach (ListViewItem item in itemList)
                            {
                                item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Replace(amountProperty.CurrencySign, string.Empty);
                                item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Trim();
                                item.SubItems[columnIndex].Text = Convert.ToString(Convert.ToDouble(item.SubItems[columnIndex].Text) * -1.0);
                            }
                        }
                        else if (property is MathProperty)
                        {
                            MathProperty mathProperty = (MathProperty)property;
                            string currencySign = mathProperty.checkUnderlyingPropertiesForCurrencySigns();
                            if (!currencySign.Equals(string.Empty))
                            {
                                foreach (ListViewItem item in itemList)
                                {
                                    item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Replace(currencySign, string.Empty);
                                    item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Trim();
                                    item.SubItems[columnIndex].Text = Convert.ToString(Convert.ToDouble(item.SubItems[columnIndex].Text) * -1.0);
                                }
                            }
                        }

                    }
                    // columnIndex advances for every header, tagged or not, so it keeps matching
                    // the sub-item position.
                    columnIndex++;
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when converting items into negative values: " + ex.ToString());
            }
            return itemList;
        }
        /// <summary>
        /// Walks the columns the same way as convertToNegativeValues but only removes the currency
        /// sign and trims the text, leaving the number in user format. For example, "10.00 $" with
        /// CurrencySign "$" becomes "10.00". Items are edited in place and the same list is
        /// returned; a failure is logged.
        /// </summary>
        private List<ListViewItem> cleanAmountValues(List<ListViewItem> itemList, SortedDictionary<int, ColumnHeader> sortedColumnHeaders)
        {
            try
            {
                int columnIndex = 0;
                foreach (KeyValuePair<int, ColumnHeader> columnHeader in sortedColumnHeaders)
                {
                    if (columnHeader.Value.Tag != null && columnHeader.Value.Tag is Property)
                    {
                        Property property = (Property)columnHeader.Value.Tag;
                        if (property is AmountProperty)
                        {
                            AmountProperty amountProperty = (AmountProperty)property;
                            foreach (ListViewItem item in itemList)
                            {
                                item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Replace(amountProperty.CurrencySign, string.Empty);
                                item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Trim();
                            }
                        }
                        else
                        {
                            if (property is MathProperty)
                            {
                                MathProperty mathProperty = (MathProperty)property;
                                string currencySign = mathProperty.checkUnderlyingPropertiesForCurrencySigns();
                                if (!currencySign.Equals(string.Empty))
                                {
                                    foreach (ListViewItem item in itemList)
                                    {
                                        item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Replace(currencySign, string.Empty);
                                        item.SubItems[columnIndex].Text = item.SubItems[columnIndex].Text.Trim();
                                    }
                                }
                            }
                        }
                    }
                    columnIndex++;
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when cleaning all amount values: " + ex.ToString());
            }
            return itemList;
        }
        /// <summary>
        /// Comparison for List.Sort: null sorts before any item and two nulls are equal. Otherwise
        /// the first sub-item of each item is parsed with getDateTimeFromUserString and the two
        /// dates are compared, so the items must carry their date in the first sub-item.
        /// </summary>
        private int CompareListViewItemsByDate(ListViewItem x, ListViewItem y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                DateTime dateTimeX = DateTimeLocalisation.getDateTimeFromUserString(x.SubItems[0].Text.ToString());
                DateTime dateTimeY = DateTimeLocalisation.getDateTimeFromUserString(y.SubItems[0].Text.ToString());
                return dateTimeX.CompareTo(dateTimeY);
            }
        }
    }
}
