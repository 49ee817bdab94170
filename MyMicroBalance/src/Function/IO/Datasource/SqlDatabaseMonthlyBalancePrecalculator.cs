/*
 * Precomputes per-month income and expenditure totals for an account and keeps the MonthlyBalances
 * table in step with them. calculateMonthlyBalances picks a month range from the account's entries
 * and the last edited entry. calculateMonthlyBalancesByDateRange then fills one dictionary keyed
 * by year and month: first from regular entries over the whole range, then from single entries
 * loaded in chunks of up to 13 months. The resulting month values are upserted by
 * storeMonthListToDb, after which months in the range with no values, and all months after the
 * range, are deleted. Each database step opens its own SqlConnection from the stored connection
 * string, except deleteSingleBalanceTuple, which works on the caller's open connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;

using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// Holds no per-call state: the month dictionary is built locally on each recalculation, so the
    /// fields are only configuration.
    /// </summary>
    public class SqlDatabaseMonthlyBalancePrecalculator
    {
        /// <summary>
        /// The table name is spliced into every SQL statement via String.Format, while all row
        /// values go in as parameters.
        /// </summary>
        private const string TABLE_MonthlyBalances = "MonthlyBalances";

        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// Every database method builds a fresh SqlConnection from this string instead of keeping
        /// one open across calls.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Used only to parse decVal in storeMonthListToDb.
        /// </summary>
        private CultureInfo dbCultureInfo = CultureInfo.InvariantCulture;

        public SqlDatabaseMonthlyBalancePrecalculator(string connectionString)
        {
            // SqlExceptions in this class are logged through this shared handler and reported to
            // callers as false or null instead of being rethrown.
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.connectionString = connectionString;            
        }

        /// <summary>
        /// Recalculates from the month of the last edited entry (or the account's first entry when
        /// it is null or of another kind) through the month of the account's last entry. Example:
        /// entries from March to October with an edited single entry in June give the range 1 June
        /// to 31 October, so the stored March to May rows are left untouched.
        /// </summary>
        public bool calculateMonthlyBalances(Entry lasteditedEntry, Account acnt)
        {
            bool success = true;

            try
            {
                DateTime firstExistingEntry = acnt.getDateTimeOfFirstExistingEntry();
                DateTime lastExistingEntry = acnt.getDateTimeOfLastExistingEntry();
                // Both bounds are snapped to whole months: the first day of the first entry's
                // month and the last day of the last entry's month, with DaysInMonth handling
                // February and leap years.
                DateTime monthRangeStart = new DateTime(firstExistingEntry.Year, firstExistingEntry.Month, 1);
                DateTime monthRangeEnd = new DateTime(lastExistingEntry.Year, lastExistingEntry.Month, DateTime.DaysInMonth(lastExistingEntry.Year, lastExistingEntry.Month));

                // An edited entry only moves the start; the end stays at the last existing entry.
                // The new start may lie earlier or later than the first existing entry's month.
                if (lasteditedEntry != null && lasteditedEntry is SingleEntry)
                {
                    SingleEntry singleEntry = (SingleEntry)lasteditedEntry;
                    monthRangeStart = new DateTime(singleEntry.Date.Year, singleEntry.Date.Month, 1);
                }
                else if (lasteditedEntry != null && lasteditedEntry is RegularEntry)
                {
                    RegularEntry regularEntry = (RegularEntry)lasteditedEntry;
                    DateTime regularEntryStartDate = regularEntry.DateRange.StartDate;
                    // A regular entry's range starts at the month of its first existing
                    // occurrence, as returned by getFirstExistingDateTime.
                    monthRangeStart = new DateTime(regularEntry.getFirstExistingDateTime().Year, regularEntry.getFirstExistingDateTime().Month, 1);
                }

                // Failures inside the range calculation are logged there and come back here only
                // as false.
                success = this.calculateMonthlyBalancesByDateRange(monthRangeStart, monthRangeEnd, acnt);                
            }
            catch (SqlException e)
            {
                success = false;
                // Only SqlException is caught here; any other exception type propagates to the
                // caller.
                exceptionHandler.logException("An error occured in SqlDatabaseMonthlyBalancePrecalculator.calculateMonthlyBalances(): " + e.ToString() + " Account:" + acnt.Id);
            }

            return success;
        }

        /// <summary>
        /// Both bounds are widened to whole months. Months that end up with no entries get no row
        /// written and lose any stored row, and rows after timeRangeEnd are deleted.
        /// </summary>
        public bool calculateMonthlyBalancesByDateRange(DateTime timeRangeStart, DateTime timeRangeEnd, Account acnt)
        {
            bool success = true;

            try
            {
                // One value per month that has at least one entry. The regular and single entry
                // passes share this dictionary, so both add into the same month's value.
                Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> monthlyBalanceValueDict = new Dictionary<String, SqlDatabasesourceMonthlyBalanceValue>();                
                // Starting on day 1 means the paging steps below, which only add whole months,
                // always land on the first of a month.
                timeRangeStart = new DateTime(timeRangeStart.Year, timeRangeStart.Month, 1); // Set to first of the month
                // Saved before the paging loop advances timeRangeStart; step 3 walks the full
                // range starting from here.
                DateTime rangeStart = timeRangeStart;
                timeRangeEnd = new DateTime(timeRangeEnd.Year, timeRangeEnd.Month, DateTime.DaysInMonth(timeRangeEnd.Year, timeRangeEnd.Month)); // Set to the last day of the month

                // Get the amount property from the datamodel
                AmountProperty amountProperty = (AmountProperty)acnt.Datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);

                // Load the RegularEntries
                monthlyBalanceValueDict = calculateRegularEntryBalances(monthlyBalanceValueDict, timeRangeStart, timeRangeEnd, acnt, amountProperty);
                // null means the regular pass logged an exception; nothing is written to the
                // database in that case.
                if (monthlyBalanceValueDict == null)
                {
                    return false;
                }

                // Load the SingleEntries
                // The pagination is divided into chunks of 12 months (+1)
                int pagingInterval = 12; // Months (+1)
                // Paging also stops once a chunk would start after the last single entry, so no
                // chunk past it is loaded.
                DateTime dateTimeOfLastExistingSingleEntry = acnt.getDateTimeOfLastExistingSingleEntry();
                while (timeRangeStart <= timeRangeEnd && timeRangeStart <= dateTimeOfLastExistingSingleEntry)
                {
                    DateTime fromDate = timeRangeStart;
                    // Example: fromDate 1 March gives 1 March of the next year, which the next
                    // line snaps to 31 March, so one chunk spans 13 whole months.
                    DateTime toDate = fromDate.AddMonths(pagingInterval);
                    toDate = new DateTime(toDate.Year, toDate.Month, DateTime.DaysInMonth(toDate.Year, toDate.Month));

                    // The final chunk is clipped to the range end.
                    if ( toDate > timeRangeEnd)
                    {
                        toDate = timeRangeEnd;
                    }
                    // Each chunk calls loadSingleEntries on the account for just this window and
                    // then reads its income and expenditure lists.
                    monthlyBalanceValueDict = calculateSingleEntryBalances(monthlyBalanceValueDict, fromDate, toDate, acnt, amountProperty);
                    if (monthlyBalanceValueDict == null)
                    {
                        return false;
                    }
                    // Advancing by 13 months starts the next chunk in the month after toDate, so
                    // chunks neither overlap nor leave gaps: March to the next March, then April
                    // onward.
                    timeRangeStart = timeRangeStart.AddMonths(pagingInterval+1);
                }

                // **********************************************************
                // Step 2 - Store monthly sums in database
                // **********************************************************
                List<SqlDatabasesourceMonthlyBalanceValue> monthBalanceSumList = new List<SqlDatabasesourceMonthlyBalanceValue>();
                // Only months present in the dictionary are written.
                monthBalanceSumList.AddRange(monthlyBalanceValueDict.Values);

                success = storeMonthListToDb(monthBalanceSumList, acnt);

                // **********************************************************
                // Step 3 - Delete monthly sums that are existing in database and in this date range but support no values anymore
                // (e.g. all entries are deleted)
                // **********************************************************
                if (success)
                {
                    // This one connection serves all per-month deletes in the loop;
                    // deleteSingleBalanceTuple neither opens nor closes it.
                    using (SqlConnection connection = new SqlConnection(this.connectionString))
                    {
                        connection.Open();
                        DateTime emptyMonth = rangeStart;
                        while (emptyMonth <= timeRangeEnd)
                        {
                            // The key must be built exactly as during filling, otherwise every
                            // month would look empty here and its row would be deleted.
                            if (!monthlyBalanceValueDict.ContainsKey(generateSortedDateTimeString(emptyMonth.Year, emptyMonth.Month)))
                            {
                                // A month with no stored row deletes nothing, and this call's
                                // result does not feed into success.
                                deleteSingleBalanceTuple(acnt.Id, emptyMonth.Month, emptyMonth.Year, connection);
                            }
                            emptyMonth = emptyMonth.AddMonths(1);
                        }
                    }

                    // timeRangeEnd is the last day of its month and AddMonths clamps the day, so
                    // only the following month and year matter. Example: 31 October gives
                    // November, and 31 December gives January of the next year.
                    timeRangeEnd = timeRangeEnd.AddMonths(1);
                    success = this.deleteMonthlyBalanceTupleBeginningFrom(acnt.Id, timeRangeEnd.Month, timeRangeEnd.Year);
                }                

            }
            catch (SqlException e)
            {
                success = false;
                exceptionHandler.logException("An error occured in SqlDatabaseMonthlyBalancePrecalculator.calculateMonthlyBalances() - Loading SingleEntries within the specified amount of time might be the issue: " + e.ToString() + " Account:" + acnt.Id);
            }

            return success;
        }

        /// <summary>
        /// Adds single entries between from and to onto the given dictionary and returns the same
        /// instance. Any exception is logged, and null is returned.
        /// </summary>
        private Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> calculateSingleEntryBalances(Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> monthlyBalanceValueDict, DateTime from, DateTime to, Account acnt, AmountProperty amountProperty)
        {
            Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> monthlyBalanceValueDictResult = monthlyBalanceValueDict;

            try
            {
                List<SingleEntry> entryList = new List<SingleEntry>();

                // SingleIncomeList and SingleExpendituresList are read right after this call, so
                // they must hold the entries for from to to.
                acnt.loadSingleEntries(from, to);
                entryList.AddRange(acnt.SingleIncomeList.ToArray());
                entryList.AddRange(acnt.SingleExpendituresList.ToArray());

                foreach (SingleEntry entry in entryList)
                {
                    // Stays 0 when no value matches the amount property; the entry still counts
                    // toward the month's number of entries.
                    double entryValue = 0;

                    foreach (Value entryValueAux in entry.ValueList)
                    {
                        if (entryValueAux.PropertyId == amountProperty.Id)
                        {
                            // Parsed with invariant culture, so text "12.50" becomes 12.5 whatever
                            // the machine's culture. A FormatException lands in the catch and
                            // makes the whole pass return null.
                            entryValue = Double.Parse(entryValueAux.ValueObject.ToString(), CultureInfo.InvariantCulture);
                            break;
                        }
                    }

                    String key = generateSortedDateTimeString(entry.Date.Year, entry.Date.Month);

                    SqlDatabasesourceMonthlyBalanceValue daysValue = null;
                    // The first entry of a month creates its value with zero sums; later entries
                    // of that month add to it.
                    if (monthlyBalanceValueDictResult.TryGetValue(key, out daysValue) == false)
                    {
                        daysValue = new SqlDatabasesourceMonthlyBalanceValue();
                        daysValue.AccountId = acnt.Id;
                        daysValue.Month = entry.Date.Month;
                        daysValue.Year = entry.Date.Year;
                        monthlyBalanceValueDictResult.Add(key, daysValue);
                    }

                    // Entries of any other kind still create the month's value but add nothing to
                    // it, so such a month gets a row with zero sums.
                    if (entry.Kind.Equals(EntryKind.Income))
                    {
                        daysValue.Income += entryValue;
                        daysValue.NrOfIncomeEntries += 1;
                    }
                    else if (entry.Kind.Equals(EntryKind.Expenditure))
                    {
                        // Expenditures accumulate as negative numbers: expenditures of 10 and 5 in
                        // one month leave -15.
                        daysValue.Expenditures -= entryValue;
                        daysValue.NrOfExpendituresEntries += 1;
                    }
                }
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in calculateSingleEntryBalances(): " + e.ToString());
                monthlyBalanceValueDictResult = null;
            }

            return monthlyBalanceValueDictResult;
        }

        /// <summary>
        /// Adds every occurrence of every regular entry of the account that falls between from and
        /// to onto the given dictionary and returns the same instance; any exception is logged and
        /// yields null. Unlike single entries, regular entries are not paged: the whole
        /// RegularEntryList is read at once.
        /// </summary>
        private Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> calculateRegularEntryBalances(Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> monthlyBalanceValueDict, DateTime from, DateTime to, Account acnt, AmountProperty amountProperty)
        {
            Dictionary<String, SqlDatabasesourceMonthlyBalanceValue> monthlyBalanceValueDictResult = monthlyBalanceValueDict;

            try
            {
                // Step 1 - Collect RegularEntries
                List<RegularEntry> entryList = new List<RegularEntry>();
                entryList.AddRange(acnt.RegularEntryList.ToArray());

                foreach (RegularEntry entry in entryList)
                {
                    double entryValue = 0;

                    foreach (Value entryValueAux in entry.ValueList)
                    {
                        if (entryValueAux.PropertyId == amountProperty.Id)
                        {
                            entryValue = Double.Parse(entryValueAux.ValueObject.ToString(), CultureInfo.InvariantCulture);
                            break;
                        }
                    }

                    // Collect all entries that belong to the current month; Process sum and add it to the day value (for later storage in DB)
                    List<DateTime> dayListInDateTimeRange = entry.calculateCurrentDateInDateTimeRange(from, to);
                    // Each returned day adds the full amount to its own month. If three of the
                    // days fall in one month, that month gets the amount three times and its entry
                    // count rises by 3.
                    foreach (DateTime day in dayListInDateTimeRange)
                    {
                        String key = generateSortedDateTimeString(day.Year, day.Month);                        

                        SqlDatabasesourceMonthlyBalanceValue daysValue = null;
                        if (monthlyBalanceValueDictResult.TryGetValue(key, out daysValue) == false)
                        {
                            daysValue = new SqlDatabasesourceMonthlyBalanceValue();
                            daysValue.AccountId = acnt.Id;
                            daysValue.Month = day.Month;
                            daysValue.Year = day.Year;
                            monthlyBalanceValueDictResult.Add(key, daysValue);
                        }

                        if (entry.Kind.Equals(EntryKind.Income))
                        {                            
                            daysValue.Income += entryValue;
                            daysValue.NrOfIncomeEntries += 1;
                        }
                        else if (entry.Kind.Equals(EntryKind.Expenditure))
                        {                            
                            // Negated as in the single entry pass, so both passes give
                            // Expenditures the same sign.
                            daysValue.Expenditures -= entryValue;
                            daysValue.NrOfExpendituresEntries += 1;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured in precalculateRegularEntryBalances(): " + e.ToString());
                monthlyBalanceValueDictResult = null;
            }

            return monthlyBalanceValueDictResult;
        }

        /// <summary>
        /// Builds keys of the form year-month without zero padding, e.g. year Y and month 3 give
        /// "Y-3"; the dash keeps different months from producing the same key.
        /// </summary>
        private String generateSortedDateTimeString(int year, int month)
        {
            String key = "";

            try
            {
                key = year.ToString() + "-" + month.ToString();
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured in generateSortedDateTimeString(): " + ex.ToString());
            }

            return key;
        }

        /// <summary>
        /// Binds the same eight parameters for both the UPDATE and the INSERT in
        /// storeMonthListToDb. A null account id is sent as DBNull, and the id is taken from acnt
        /// rather than from the month value's AccountId.
        /// </summary>
        private void addMonthlyBalanceParameters(SqlCommand command, SqlDatabasesourceMonthlyBalanceValue monthlyBalance, Account acnt)
        {
            command.Parameters.AddWithValue("@accountId", (object)acnt.Id ?? DBNull.Value);
            command.Parameters.AddWithValue("@month", monthlyBalance.Month);
            command.Parameters.AddWithValue("@year", monthlyBalance.Year);
            command.Parameters.AddWithValue("@total", monthlyBalance.Total);
            command.Parameters.AddWithValue("@income", monthlyBalance.Income);
            command.Parameters.AddWithValue("@expenditures", monthlyBalance.Expenditures);
            command.Parameters.AddWithValue("@nrOfIncomeEntries", monthlyBalance.NrOfIncomeEntries);
            command.Parameters.AddWithValue("@nrOfExpenditureEntries", monthlyBalance.NrOfExpendituresEntries);
        }

        /// <summary>
        /// Upserts each month value: an UPDATE keyed on account, month and year runs first, and an
        /// INSERT is issued only when it touches no row. All statements share one connection, which
        /// is closed in finally even on error. An empty list just opens and closes the connection
        /// and returns true.
        /// </summary>
        public bool storeMonthListToDb(List<SqlDatabasesourceMonthlyBalanceValue> monthlyBalancesList, Account acnt)
        {
            bool success = true;

            // Holds the Total of the month last processed and is used only to prefix the error log
            // message.
            double decVal = 0;

            using (SqlConnection connection = new SqlConnection(this.connectionString))
            {                         
                try
                {                    
                    connection.Open();

                    String sqlInsertCommand = "";

                    foreach (SqlDatabasesourceMonthlyBalanceValue monthlyBalance in  monthlyBalancesList)
                    {                        
                        // Replace values if tuple existing, else insert
                        decVal = double.Parse(monthlyBalance.Total.ToString(), dbCultureInfo);

                        sqlInsertCommand = String.Format("Update {0} set total=@total, income=@income, expenditures=@expenditures, nr_of_income_entries=@nrOfIncomeEntries, nr_of_expenditure_entries=@nrOfExpenditureEntries where account_id=@accountId AND month=@month AND year=@year", TABLE_MonthlyBalances);

                        // A new command is built for each month, with its parameters bound fresh.
                        SqlCommand insertCommand = new SqlCommand(sqlInsertCommand, connection);
                        addMonthlyBalanceParameters(insertCommand, monthlyBalance, acnt);

                        if (insertCommand.ExecuteNonQuery() > 0)
                        {
                            success = true;
                        }
                        else
                        {
                            // Reached when no row exists yet for this account, month and year.
                            sqlInsertCommand = String.Format("Insert into {0} (account_id, month, year, total, income, expenditures, nr_of_income_entries, nr_of_expenditure_entries) values(@accountId, @month, @year, @total, @income, @expenditures, @nrOfIncomeEntries, @nrOfExpenditureEntries)", TABLE_MonthlyBalances);

                            // A second command is built for the INSERT, with the same parameters
                            // bound again.
                            insertCommand = new SqlCommand(sqlInsertCommand, connection);                            
                            addMonthlyBalanceParameters(insertCommand, monthlyBalance, acnt);
                            if (insertCommand.ExecuteNonQuery() > 0)
                            {
                                success = true;
                            }
                        }
                    }

                    if (!success)
                    {
                        throw new Exception();
                    }                
                }
                catch (SqlException e)
                {
                    success = false;
                    exceptionHandler.logException(decVal.ToString() + " An error occured in SqlDatabaseMonthlyBalancePrecalculator.storeMonthListToDb(): " + e.ToString());
                }
                finally
                {
                    connection.Close();
                }
            }

            return success;
        }

        /// <summary>
        /// Returns true if at least one row exists for the account, month and year; returns false
        /// when none does or when a SqlException was logged.
        /// </summary>
        private bool existsMonthlyBalanceTuple(string accountId, int month, int year)
        {
            using (SqlConnection connection = new SqlConnection(this.connectionString))
            { 
                try
                {                  
                    connection.Open();

                    String sqlcommand = String.Format("Select * from {0} where account_id=@accountId AND month=@month AND year=@year", TABLE_MonthlyBalances);

                    SqlCommand selectCommand = new SqlCommand(sqlcommand, connection);                    
                    selectCommand.Parameters.AddWithValue("@accountId", (object)accountId ?? DBNull.Value);
                    selectCommand.Parameters.AddWithValue("@month", month);
                    selectCommand.Parameters.AddWithValue("@year", year);
                    SqlDataReader reader = selectCommand.ExecuteReader();

                    if ( reader.Read() )
                    {
                        return true;
                    }
           
                    reader.Close();
                }
                catch (SqlException e)
                {
                    exceptionHandler.logException("An error occured in SqlDatabasesourceMonthlyBalancePrecalculator.existsMonthlyBalanceTuple(): " + e.ToString());
                }
                finally
                {
                    connection.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes every stored month of the account from month and year onward, comparing the year
        /// first and then the month within the same year. Returns true when nothing matched;
        /// otherwise the result of the last delete.
        /// </summary>
        public bool deleteMonthlyBalanceTupleBeginningFrom(string accountId, int month, int year)
        {
            bool success = true;

            using (SqlConnection connection = new SqlConnection(this.connectionString))
            {
                try
                {
                    connection.Open();

                    // Example: month 11 of year Y matches Y-11, Y-12 and any month of later years,
                    // but not Y-10.
                    String sqlcommand = String.Format("Select * from {0} where account_id=@accountId AND (year>@year OR (year=@year AND month>=@month))", TABLE_MonthlyBalances);

                    SqlCommand selectCommand = new SqlCommand(sqlcommand, connection);
                    selectCommand.Parameters.AddWithValue("@accountId", (object)accountId ?? DBNull.Value);
                    selectCommand.Parameters.AddWithValue("@month", month);
                    selectCommand.Parameters.AddWithValue("@year", year);
                    SqlDataReader reader = selectCommand.ExecuteReader();

                    List<int[]> monthsToDelete = new List<int[]>();
                    while (reader.Read())
                    {
                        // Re-checks the same condition as the SQL filter before the month and year
                        // are collected.
                        if (Convert.ToInt32(reader["year"].ToString()) > year || (Convert.ToInt32(reader["year"].ToString()) == year && Convert.ToInt32(reader["month"].ToString()) >= month))
                        {
                            // The deletes run on the same connection after the reader is
                            // closed. success reflects only the last deleted row.
                            monthsToDelete.Add(new int[] { Convert.ToInt32(reader["month"].ToString()), Convert.ToInt32(reader["year"].ToString()) });
                        }
                    }

                    // Closing is required before the deletes, because SqlClient allows only one
                    // open reader per connection unless multiple active result sets are enabled.
                    reader.Close();

                    foreach (int[] monthToDelete in monthsToDelete)
                    {
                        success = deleteSingleBalanceTuple(accountId, monthToDelete[0], monthToDelete[1], connection);
                    }
                }
                catch (SqlException e)
                {
                    success = false;
                    exceptionHandler.logException("An error occured in SqlDatabasesourceMonthlyBalancePrecalculator.existsMonthlyBalanceTuple(): " + e.ToString());
                }
                finally
                {
                    connection.Close();
                }
            }

            return success;
        }

        /// <summary>
        /// Deletes one month's row on the caller's connection, which must already be open and is
        /// not closed here. Returns true only when at least one row was removed, so a month with no
        /// row yields false.
        /// </summary>
        private bool deleteSingleBalanceTuple(string accountId, int month, int year, SqlConnection connection)
        {
            bool success = false;

            try
            {
                String sqlcommand = String.Format("Delete from {0} where account_id=@accountId AND month=@month AND year=@year", TABLE_MonthlyBalances);

                SqlCommand selectCommand = new SqlCommand(sqlcommand, connection);
                selectCommand.Parameters.AddWithValue("@accountId", (object)accountId ?? DBNull.Value);
                selectCommand.Parameters.AddWithValue("@month", month);
                selectCommand.Parameters.AddWithValue("@year", year);

                if (selectCommand.ExecuteNonQuery() < 1)
                {
                    success = false;
                }
                else
                {
                    success = true;
                }
            }
            catch (SqlException e)
            {
                success = false;
                exceptionHandler.logException("An error occured in deleteSingleBalanceTubple(): " + e.ToString());
            }

            return success;
        }
    }   
}
