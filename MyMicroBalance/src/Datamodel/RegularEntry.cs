/*
 * Models an entry that recurs on dates described by a DateRange, and expands that range into the
 * actual occurrence dates that fall inside a caller's window. calculateCurrentDateInDateTimeRange
 * does the expansion. It takes its step size from getAmountOfIntervalAsInteger and uses the two
 * private helpers to skip ahead to the window and to test the first hit. isInDateTimeRange and the
 * interval override in getValueByPropertyId read the same DateRange. The cut and delete methods
 * edit that DateRange in place, while the comparison methods check another entry's kind, values,
 * dates and interval. Most methods catch their exceptions, log them through exceptionHandler and
 * return their default or partial result instead of throwing.
 */
using MyMicroBalance.Function.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Only members marked DataMember belong to the data contract; in this class that is the
    /// DateRange property, and KnownType registers the DateRange type with the serializer.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DateRange))]
    public class RegularEntry : Entry
    {
        /// <summary>
        /// Every date calculation here reads this recurrence rule, and the cut and delete methods
        /// change it in place.
        /// </summary>
        private DateRange dateRange;

        /// <summary>
        /// Passes values, kind and data model to the base constructor and keeps only the date range
        /// here.
        /// </summary>
        public RegularEntry(List<Value> valueList, EntryKind kind, DateRange dateRange, Datamodel datamodel)
            : base(valueList, kind, datamodel)
        {
            this.dateRange = dateRange;
        }

        /// <summary>
        /// Takes every stored field explicitly; the copy methods below call it with either this
        /// entry's id or a new one.
        /// </summary>
        public RegularEntry(string accountId, List<Value> valueList, EntryKind kind, string id,
            DateTime creationDate, DateTime updated, DateRange dateRange, string transferAccountId, string transferEntryId,
            string longitude, string latitude, Datamodel datamodel)
            : base(accountId, valueList, kind, id, creationDate, updated, transferAccountId, transferEntryId, longitude, latitude, datamodel)
        {
            this.dateRange = dateRange;
        }

        /// <summary>
        /// This property is the serialized form of the range; the setter replaces the whole range
        /// without checking its dates.
        /// </summary>
        [DataMember]
        public DateRange DateRange
        {
            get { return dateRange; }
            set { dateRange = value; }
        }

        /// <summary>
        /// Asks the common datasource for the last entry id of this entry's account; if that call
        /// throws, the exception is logged and null is returned.
        /// </summary>
        protected override string getLastId()
        {
            string lastId = null;
            try
            {
                lastId = commonDatasource.getLastEntryId(AccountId);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when retrieving the last id: " + ex.ToString());  
            }
            return lastId;
        }

        /// <summary>
        /// True when the expansion yields at least one occurrence in the inclusive window. An
        /// exception thrown here leaves it false, but dates collected before an exception caught
        /// inside the expansion still count.
        /// </summary>
        public bool isInDateTimeRange(DateTime startDateTime, DateTime endDateTime)
        {
            bool isInDateTimeRange = false;
            try
            {
                List<DateTime> currentDatesInDateTimeRange = calculateCurrentDateInDateTimeRange(startDateTime, endDateTime);
                if(currentDatesInDateTimeRange.Count > 0)
                {
                    isInDateTimeRange = true;
                }
            }
            catch(Exception ex)
            {
                exceptionHandler.logException("An error occured when check if entry is in DateTime range: " + ex.ToString());
            }
            return isInDateTimeRange;
        }

        /// <summary>
        /// Returns the occurrences that lie between startDateTime and endDateTime, both bounds
        /// inclusive; the list is empty when none falls inside, and after a logged exception it
        /// holds whatever was added before the failure. Interval kinds step from StartDate,
        /// UnregularList filters its explicit dates, and a range whose start equals its end gives
        /// at most that one date.
        /// </summary>
        public List<DateTime> calculateCurrentDateInDateTimeRange(DateTime startDateTime, DateTime endDateTime)
        {
            List<DateTime> dateList = new List<DateTime>();
            try
            {
                // Stepping applies to an OpenEnd range, or to a SimpleInterval whose start lies
                // strictly before its end; a SimpleInterval with equal start and end skips this
                // branch and is handled by the single-date branch at the end.
                if ((dateRange.Kind.Equals(DateRangeKind.OpenEnd) && dateRange.StartDate != null)
                    || dateRange.Kind.Equals(DateRangeKind.SimpleInterval)
                    && (dateRange.StartDate != null && dateRange.EndDate != null && dateRange.StartDate < dateRange.EndDate))
                {
                    // At most one of these becomes positive, chosen by the interval's unit; if the
                    // interval matches none of the groups below, all stay 0 and no date is
                    // produced.
                    int intervalAmountInDays = 0;
                    int intervalAmountInMonth = 0;
                    int intervalAmountInYears = 0;
                    if (dateRange.Interval.Equals(Interval.everyDay) || dateRange.Interval.Equals(Interval.everyWeek)
                        || dateRange.Interval.Equals(Interval.every2ndWeek) || dateRange.Interval.Equals(Interval.every3rdWeek)
                        || dateRange.Interval.Equals(Interval.every4thWeek))
                    {
                        // Example: every2ndWeek gives 14, so occurrences are 14 days apart.
                        intervalAmountInDays = getAmountOfIntervalAsInteger();
                    }
                    else if (dateRange.Interval.Equals(Interval.everyMonth) || dateRange.Interval.Equals(Interval.every2ndMonth)
                        || dateRange.Interval.Equals(Interval.every3rdMonth) || dateRange.Interval.Equals(Interval.every4thMonth)
                        || dateRange.Interval.Equals(Interval.every5thMonth) || dateRange.Interval.Equals(Interval.every6thMonth))
                    {
                        // The same helper returns a month count here, e.g. every3rdMonth gives 3.
                        intervalAmountInMonth = getAmountOfIntervalAsInteger();
                    }
                    else if (dateRange.Interval.Equals(Interval.everyYear))
                    {
                        intervalAmountInYears = getAmountOfIntervalAsInteger();
                    }
                    // Stepping always starts from StartDate, so the occurrences follow the start's
                    // day and time, not the window's.
                    DateTime currentDate = dateRange.StartDate;
                    if (intervalAmountInDays > 0)
                    {
                        // Skips whole intervals until the series reaches the window start.
                        // Example: weekly from Jan 1 with a window of Jan 10 to Jan 31 moves Jan
                        // 1, Jan 8, then stops at Jan 15. For a SimpleInterval the loop also stops
                        // once the series is no longer before its own EndDate.
                        while (!hasTimeRangeBeenReached(currentDate, startDateTime, endDateTime, dateRange.Kind))
                        { 
                            currentDate = currentDate.AddDays(intervalAmountInDays);
                        }
                        // The first date reached may still lie outside the window or past EndDate,
                        // and then nothing is added. Continuing the example, Jan 15 passes, and
                        // the loop below adds Jan 15, Jan 22 and Jan 29, then stops at Feb 5.
                        if (isDateTimeInTimeRange(currentDate, startDateTime, endDateTime, dateRange.Kind))
                        {
                            while (true)
                            {
                                dateList.Add(currentDate);
                                currentDate = currentDate.AddDays(intervalAmountInDays);
                                // Keeps going while the next date is inside both the window and
                                // the range's EndDate.
                                if (currentDate <= endDateTime && currentDate <= dateRange.EndDate)
                                {
                                    continue;
                                }
                                // An OpenEnd range is bounded only by the window, so it continues
                                // here even when the test above failed because of EndDate.
                                if (currentDate <= endDateTime && dateRange.Kind.Equals(DateRangeKind.OpenEnd))
                                {
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                    else if (intervalAmountInMonth > 0)
                    {
                        // The day of month is pinned when StartDate is the last or second-to-last
                        // day of its month, because AddMonths clamps to shorter months and the
                        // clamped day would otherwise carry forward. Example: from Jan 31, plain
                        // AddMonths(1) gives Feb 28 and then Mar 28; with the flag each result is
                        // reset to the month's end, giving Feb 28 and then Mar 31.
                        bool isLastDayInMonth = false;
                        bool isSecondLastDayInMonth = false;
                        // Feb 28 in a non-leap year counts as the last day, so a monthly series
                        // starting there runs Mar 31, Apr 30 and so on.
                        if (currentDate.Day == DateTime.DaysInMonth(currentDate.Year, currentDate.Month))
                        {
                            isLastDayInMonth = true;
                        }
                        else if (currentDate.Day == DateTime.DaysInMonth(currentDate.Year, currentDate.Month) - 1)
                        {
                            isSecondLastDayInMonth = true;
                        }
                        while (!hasTimeRangeBeenReached(currentDate, startDateTime, endDateTime, dateRange.Kind))
                        {
                            currentDate = currentDate.AddMonths(intervalAmountInMonth);
                            if (isLastDayInMonth)
                            {
                                // new DateTime(year, month, day) carries no time of day, so pinned
                                // dates are at midnight even when StartDate had a time.
                                currentDate = new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month));
                            }
                            else if (isSecondLastDayInMonth)
                            {
                                currentDate = new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month) - 1);
                            }
                        }
                        if (isDateTimeInTimeRange(currentDate, startDateTime, endDateTime, dateRange.Kind))
                        {
                            while (true)
                            {
                                // The added date is re-pinned the same way, which also moves the
                                // first occurrence to midnight when the skip loop did not run.
                                if (isLastDayInMonth)
                                {
                                    dateList.Add(new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month)));
                                }
                                else if (isSecondLastDayInMonth)
                                {
                                    dateList.Add(new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month) - 1));
                                }
                                else
                                {
                                    dateList.Add(currentDate);
                                }
                                // Advances and re-pins before the bound checks, so those checks
                                // compare the pinned date.
                                currentDate = currentDate.AddMonths(intervalAmountInMonth);
                                if (isLastDayInMonth)
                                {
                                    currentDate = new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month));
                                }
                                else if (isSecondLastDayInMonth)
                                {
                                    currentDate = new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month) - 1);
                                }
                                // Same continuation rules as the day-based loop: the range's
                                // EndDate first, then the window alone for OpenEnd.
                                if (currentDate <= endDateTime && currentDate <= dateRange.EndDate)
                                {
                                    continue;
                                }
                                if(currentDate <= endDateTime && dateRange.Kind.Equals(DateRangeKind.OpenEnd))
                                {
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                    else if (intervalAmountInYears > 0)
                    {
                        // AddYears maps Feb 29 to Feb 28 in non-leap years, and because the result
                        // is carried forward, the series stays on Feb 28 after that.
                        while (!hasTimeRangeBeenReached(currentDate, startDateTime, endDateTime, dateRange.Kind))
                        {
                            currentDate = currentDate.AddYears(intervalAmountInYears);
                        }
                        if (isDateTimeInTimeRange(currentDate, startDateTime, endDateTime, dateRange.Kind))
                        {
                            while (true)
                            {
                                dateList.Add(currentDate);
                                currentDate = currentDate.AddYears(intervalAmountInYears);
                                if (currentDate <= endDateTime && currentDate <= dateRange.EndDate)
                                {
                                    continue;
                                }
                                if (currentDate <= endDateTime && dateRange.Kind.Equals(DateRangeKind.OpenEnd))
                                {
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                }
                else if (dateRange.Kind.Equals(DateRangeKind.UnregularList) && dateRange.DateList != null)
                {
                    // Explicit dates are filtered with inclusive bounds in list order, without
                    // sorting or removing duplicates.
                    foreach (DateTime dateTime in dateRange.DateList)
                    {
                        if (startDateTime <= dateTime && dateTime <= endDateTime)
                        {
                            dateList.Add(dateTime);
                        }
                    }
                }
                else if (dateRange.StartDate == dateRange.EndDate && isDateTimeInTimeRange(
                    dateRange.StartDate, startDateTime, endDateTime, dateRange.Kind))
                {
                    dateList.Add(dateRange.StartDate);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when calculating the current date in DateTime range: " + ex.ToString());
            }
            return dateList;
        }

        public DateTime getFirstExistingDateTime()
        {
            // Falls back to the current time when the list is empty or an exception occurs.
            DateTime firstDateTime = DateTime.Now;
            try
            {
                // Scans for the minimum instead of taking the first item, so DateList need not be
                // sorted.
                if (dateRange.Kind.Equals(DateRangeKind.UnregularList))
                {
                    if (dateRange.DateList.Count > 0)
                    {
                        firstDateTime = dateRange.DateList[0];
                    }
                    foreach (DateTime dateTime in dateRange.DateList)
                    {
                        if (dateTime < firstDateTime)
                        {
                            firstDateTime = dateTime;
                        }
                    }
                }
                else
                {
                    // For every other kind the first date is simply StartDate.
                    firstDateTime = dateRange.StartDate;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getFirstDateTime(): " + ex.ToString());
            }
            return firstDateTime;
        }

        public DateTime getLastExistingDateTime()
        {
            // Falls back to the current time when the list is empty or an exception occurs.
            DateTime lastDateTime = DateTime.Now;
            try
            {
                if (dateRange.Kind.Equals(DateRangeKind.UnregularList))
                {
                    if (dateRange.DateList.Count > 0)
                    {
                        lastDateTime = dateRange.DateList[0];
                    }
                    foreach (DateTime dateTime in dateRange.DateList)
                    {
                        if (dateTime > lastDateTime)
                        {
                            lastDateTime = dateTime;
                        }
                    }
                }
                else
                {
                    // Every other kind returns EndDate, OpenEnd included.
                    lastDateTime = dateRange.EndDate;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getLastDateTime(): " + ex.ToString());
            }
            return lastDateTime;
        }

        /// <summary>
        /// Returns the first value whose PropertyId matches, or null. When a data model with a
        /// current account is present and the property is a SimpleProperty of Interval kind, the
        /// result is instead a new Value built from the DateRange's interval, so that property
        /// reads from the recurrence rather than the stored list.
        /// </summary>
        public override Value getValueByPropertyId(string propertyId)
        {
            Value propertyValue = null;
            foreach (Value value in valueList)
            {
                if (value.PropertyId.Equals(propertyId))
                {
                    propertyValue = value;
                    break;
                }
            }
            // Without a data model or current account, the stored value is returned unchanged.
            if (datamodel != null && datamodel.CurrentAccount != null)
            {
                Property property = datamodel.PropertyConfiguration.getPropertyById(propertyId);
                // A null lookup result fails the is-test and leaves the stored value.
                if (property is SimpleProperty)
                {
                    if (((SimpleProperty)property).SimplePropertyKind.Equals(SimplePropertyKind.Interval)) 
                    {   
                        propertyValue = new Value(dateRange.Interval, propertyId);
                    } 
                }
            }
            return propertyValue;
        }

        /// <summary>
        /// The unit depends on the interval: days for the daily and weekly kinds, months for the
        /// monthly kinds, years for everyYear. The caller chooses AddDays, AddMonths or AddYears by
        /// the interval group, so the number alone does not say which unit it is. Any other
        /// interval value returns 0.
        /// </summary>
        public int getAmountOfIntervalAsInteger()
        {
            int amountOfIntervalAsInteger = 0;
            try
            {
                switch (dateRange.Interval)
                {
                    case Interval.everyDay:
                        amountOfIntervalAsInteger = 1;
                        break;
                    case Interval.everyWeek:
                        // One week in days; the multiples below are 14, 21 and 28.
                        amountOfIntervalAsInteger = 7;
                        break;
                    case Interval.every2ndWeek:
                        amountOfIntervalAsInteger = 14;
                        break;
                    case Interval.every3rdWeek:
                        amountOfIntervalAsInteger = 21;
                        break;
                    case Interval.every4thWeek:
                        amountOfIntervalAsInteger = 28;
                        break;
                    case Interval.everyMonth:
                        // From here on the value counts months, not days.
                        amountOfIntervalAsInteger = 1;
                        break;
                    case Interval.every2ndMonth:
                        amountOfIntervalAsInteger = 2;
                        break;
                    case Interval.every3rdMonth:
                        amountOfIntervalAsInteger = 3;
                        break;
                    case Interval.every4thMonth:
                        amountOfIntervalAsInteger = 4;
                        break;
                    case Interval.every5thMonth:
                        amountOfIntervalAsInteger = 5;
                        break;
                    case Interval.every6thMonth:
                        amountOfIntervalAsInteger = 6;
                        break;
                    case Interval.everyYear:
                        // Counted in years.
                        amountOfIntervalAsInteger = 1;
                        break;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when trying to get interval in days: " + ex.ToString());
            }
            return amountOfIntervalAsInteger;
        }

        /// <summary>
        /// True when tmpTime is inside the inclusive window and, for SimpleInterval, not after the
        /// range's EndDate. Any other kind gives false.
        /// </summary>
        private bool isDateTimeInTimeRange(DateTime tmpTime, DateTime startDateTime, DateTime endDateTime, DateRangeKind dateRangeKind)
        {
            bool isDateTimeInTimeRange = false;
            try
            {
                // An OpenEnd range is checked only against the window here, as it has no EndDate
                // of its own.
                if ((dateRangeKind.Equals(DateRangeKind.OpenEnd) && startDateTime <= tmpTime && tmpTime <= endDateTime)
                    || (dateRangeKind.Equals(DateRangeKind.SimpleInterval) && startDateTime <= tmpTime
                    && tmpTime <= endDateTime && tmpTime <= dateRange.EndDate))
                {
                    isDateTimeInTimeRange = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking if DateTime in time range: " + ex.ToString());
            }
            return isDateTimeInTimeRange;
        }

        /// <summary>
        /// Returns false only while the skip loop must keep stepping: tmpTime is before the window
        /// start and, for SimpleInterval, also before EndDate. Every other case, any other kind
        /// included, returns true and ends the skip loop at once; an exception also leaves true, so
        /// the loop cannot spin on a failing check. Example: daily from Jan 1 to Jan 5 with a
        /// February window stops at Jan 5, which is not before EndDate; isDateTimeInTimeRange then
        /// rejects it, so the result is empty.
        /// </summary>
        private bool hasTimeRangeBeenReached(DateTime tmpTime, DateTime startDateTime, DateTime endDateTime, DateRangeKind dateRangeKind)
        {
            bool hasTimeRangeBeenReached = true;
            try
            {
                if ((dateRangeKind.Equals(DateRangeKind.OpenEnd) && tmpTime < startDateTime)
                    || (dateRangeKind.Equals(DateRangeKind.SimpleInterval) && tmpTime < startDateTime
                    && tmpTime < dateRange.EndDate))
                {
                    hasTimeRangeBeenReached = false;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking if DateTime in time range: " + ex.ToString());
            }
            return hasTimeRangeBeenReached;
        }

        /// <summary>
        /// Drops every occurrence before dateTime. The returned flag is never set, so the result is
        /// false on every path.
        /// </summary>
        public bool cutAllDateTimesToStartAt(DateTime dateTime)
        {
            bool cutAllDateTimesToStartAt = false;
            try
            {
                if (dateRange.Kind.Equals(DateRangeKind.UnregularList))
                {
                    // RemoveAt shifts later items down, so i is decremented to check the item that
                    // moved into slot i. Example: cutting [1, 2, 5] at 3 removes 1 at i = 0, then
                    // 2 at i = 0 again, leaving [5].
                    for (int i = 0; i < dateRange.DateList.Count; i++)
                    {
                        DateTime currentDateTime = dateRange.DateList[i];
                        if (currentDateTime < dateTime)
                        {
                            dateRange.DateList.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    // For interval kinds the start moves, and the expansion then steps from
                    // dateTime, so the occurrences line up with the new start.
                    dateRange.StartDate = dateTime;
                    // If the new start passes EndDate, EndDate becomes one day after it, keeping
                    // start before end so the stepping branch still applies.
                    if (dateRange.StartDate > dateRange.EndDate)
                    {
                        dateRange.EndDate = dateTime.AddDays(1);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deleting all datetimes until value: " + ex.ToString());
            }
            return cutAllDateTimesToStartAt;
        }

        /// <summary>
        /// Mirror of the start cut: drops occurrences after dateTime, and the result is false on
        /// every path.
        /// </summary>
        public bool cutAllDateTimesToEndAt(DateTime dateTime)
        {
            bool cutAllDateTimesToEndAt = false;
            try
            {
                if (dateRange.Kind.Equals(DateRangeKind.UnregularList))
                {
                    for (int i = 0; i < dateRange.DateList.Count; i++)
                    {
                        DateTime currentDateTime = dateRange.DateList[i];
                        if (currentDateTime > dateTime)
                        {
                            dateRange.DateList.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    // If the new end falls before the start, the start is set to one day before
                    // dateTime so that start stays before end.
                    dateRange.EndDate = dateTime;
                    if (dateRange.StartDate > dateRange.EndDate)
                    {
                        dateRange.StartDate = dateTime.AddDays(-1);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deleting all datetimes until value: " + ex.ToString());
            }
            return cutAllDateTimesToEndAt;
        }

        /// <summary>
        /// Reduces the recurrence to the single date dateTime: the list holds only that date, or
        /// start and end both become it. For a SimpleInterval, equal start and end send the
        /// expansion to its single-date branch. The result is false on every path.
        /// </summary>
        public bool deleteAllDateTimesWithout(DateTime dateTime)
        {
            bool deleteAllDateTimesWithout = false;
            try
            {
                if (dateRange.Kind.Equals(DateRangeKind.UnregularList))
                {
                    dateRange.DateList.Clear();
                    dateRange.DateList.Add(dateTime);
                }
                else
                {
                    dateRange.StartDate = dateTime;
                    dateRange.EndDate = dateTime;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deleting all datetimes until value: " + ex.ToString());
            }
            return deleteAllDateTimesWithout;
        }

        /// <summary>
        /// The checks run in order and stop at the first difference: kind, values, dates, interval.
        /// The helpers log their own failures and report no difference, and an exception in the
        /// kind check here leaves false.
        /// </summary>
        public bool isDifferentFrom(RegularEntry regEntry)
        {
            bool isDifferent = false;
            try
            {
                if (!regEntry.dateRange.Kind.Equals(dateRange.Kind))
                {
                    isDifferent = true;
                }
                else if (hasDifferentValues(regEntry))
                {
                    isDifferent = true;
                }
                else if (hasDifferentDateTimeValues(regEntry))
                {
                    isDifferent = true;
                }
                else if (hasDifferentInterval(regEntry))
                {
                    isDifferent = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for differences: " + ex.ToString());
            }
            return isDifferent;
        }

        public bool hasDifferentInterval(RegularEntry regEntry)
        { 
            bool hasDifferentInterval = false;
            try
            {
                if(!regEntry.dateRange.Interval.Equals(dateRange.Interval))
                {
                    hasDifferentInterval = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for a different interval: " + ex.ToString());
            }
            return hasDifferentInterval;
        }

        public bool hasDifferentDateTimeValues(RegularEntry regEntry)
        {
            bool hasDifferentDateTimeValues = false;
            try
            {
                if(hasDifferentIndividualDateTimeValues(regEntry))
                {
                    hasDifferentDateTimeValues = true;
                }
                else if (startAndEndDatesHaveChanged(regEntry)) 
                {
                    hasDifferentDateTimeValues = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for different datetimes: " + ex.ToString());
            }
            return hasDifferentDateTimeValues;
        }

        /// <summary>
        /// Only one direction is checked: dates of regEntry that are missing here count, but dates
        /// present only here do not. Example: this list [1, 2, 3] against [1, 2] gives false. A
        /// null DateList makes the scan throw, which is logged and gives false.
        /// </summary>
        public bool hasDifferentIndividualDateTimeValues(RegularEntry regEntry)
        {
            bool hasDifferentIndividualDateTimeValues = false;
            try
            {
                foreach (DateTime dateTime in regEntry.dateRange.DateList)
                {
                    if (!dateRange.DateList.Contains(dateTime))
                    {
                        hasDifferentIndividualDateTimeValues = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for different individual DateTime values: " + ex.ToString());
            }
            return hasDifferentIndividualDateTimeValues;
        }

        public bool startAndEndDatesHaveChanged(RegularEntry regEntry)
        {
            bool startAndEndDatesHaveChanged = false;
            try
            {
                // Uses DateTime equality, which includes the time of day.
                if (regEntry.dateRange.StartDate != dateRange.StartDate
                     || regEntry.dateRange.EndDate != dateRange.EndDate)
                {
                    startAndEndDatesHaveChanged = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for different datetimes: " + ex.ToString());
            }
            return startAndEndDatesHaveChanged;
        }

        /// <summary>
        /// True only when regEntry is an UnregularList holding exactly one date that this entry's
        /// list lacks. Example: with this list [1, 5], an entry of [3] gives true and an entry of
        /// [5] gives false.
        /// </summary>
        public bool onlyOneIndividualDateSelected(RegularEntry regEntry)
        {
            bool onlyOneIndividualDateSelected = false;
            try
            {
                if (regEntry.dateRange.Kind.Equals(DateRangeKind.UnregularList) 
                    && regEntry.DateRange.DateList.Count == 1 
                    && !this.DateRange.DateList.Contains(regEntry.DateRange.DateList[0]))
                {
                    onlyOneIndividualDateSelected = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for different datetimes: " + ex.ToString());
            }
            return onlyOneIndividualDateSelected;
        }

        public bool hasDifferentValues(RegularEntry regEntry)
        {
            bool valuesAreDifferent = false;
            try
            {
                // For each of regEntry's values, the first value here with the same PropertyId is
                // compared with ValueObject.Equals. Property ids found only in regEntry are
                // skipped, and the count check below catches lists of different length. Example:
                // {A:1, B:2} against {A:1, C:5} finds A equal, skips C, and the counts match, so
                // the result is false. A null ValueObject on regEntry's side throws and is logged.
                foreach(Value testValue in regEntry.ValueList)
                {
                    Value searchedValue = null;
                    foreach (Value value in ValueList)
                    {
                        if(testValue.PropertyId == value.PropertyId)
                        {
                            searchedValue = value;
                            break;
                        }
                    }
                    if(searchedValue != null && !testValue.ValueObject.Equals(searchedValue.ValueObject))
                    {
                        valuesAreDifferent = true;
                        break;
                    }
                }
                // Runs only when no mismatch was found above.
                if(!valuesAreDifferent && valueList.Count != regEntry.valueList.Count)
                {
                    valuesAreDifferent = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for different values: " + ex.ToString());
            }
            return valuesAreDifferent;
        }

        /// <summary>
        /// Builds a new entry from this one's fields through the copy helpers and the full
        /// constructor. With generateNewId the copy gets a new Guid id and its TransferEntryId
        /// becomes the string form of Guid.Empty, while TransferAccountId is kept. Returns null if
        /// construction throws.
        /// </summary>
        public override Entry deepCopy(bool generateNewId)
        {
            RegularEntry entryCopy = null;
            try
            {
                string id = generateNewId ? Guid.NewGuid().ToString() : Id;
                string transferAccountId = TransferAccountId;
                string transferEntryId = generateNewId ? Guid.Empty.ToString() : TransferEntryId;
                entryCopy = new RegularEntry(this.AccountId, copyValueList(), copyEntryKind(), id,
                    this.CreationDate, this.Updated, this.DateRange.copyDateRange(), transferAccountId, transferEntryId, 
                    this.Longitude, this.Latitude, datamodel);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when copying an entry: " + ex.ToString());
            }
            return entryCopy;
        }

        /// <summary>
        /// Transfers under a newly generated Guid id; the overload below takes the target id from
        /// the caller. Both delegate to processDeepCopyEntryTransfer and return null after a logged
        /// failure.
        /// </summary>
        public override Entry deepCopyEntryTransfer(string targetAccountId, string transferAccountId, string transferEntryId,
            EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration)
        {
            Entry entryCopy = null;
            try
            {
                entryCopy = processDeepCopyEntryTransfer(Guid.NewGuid().ToString(), targetAccountId, transferAccountId,
                    transferEntryId, entryTransferType, targetPropertyConfiguration);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deepCopyEntryReference(): " + ex.ToString());
            }
            return entryCopy;
        }

        /// <summary>
        /// The caller supplies the id the transferred copy will carry.
        /// </summary>
        public override Entry deepCopyEntryTransfer(string targetEntryId, string targetAccountId, string transferAccountId,
            string transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration)
        {
            Entry entryCopy = null;
            try
            {
                entryCopy = processDeepCopyEntryTransfer(targetEntryId, targetAccountId, transferAccountId,
                    transferEntryId, entryTransferType, targetPropertyConfiguration);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deepCopyEntryReference(): " + ex.ToString());
            }
            return entryCopy;
        }

        /// <summary>
        /// Builds the entry for the target account and copies the values against the target
        /// property configuration. EntryTransferType.Copy keeps the entry kind, and any other
        /// transfer type uses getOppositeEntryKind. Creation and update times, location and a copy
        /// of the date range come from this entry.
        /// </summary>
        private RegularEntry processDeepCopyEntryTransfer(string targetEntryId, string targetAccountId, string transferAccountId, 
            string transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration)
        {
            RegularEntry entryCopy = null;
            try
            {
                EntryKind entryKind = entryTransferType.Equals(EntryTransferType.Copy) ? copyEntryKind() : getOppositeEntryKind();
                entryCopy = new RegularEntry(targetAccountId, copyValueList(targetPropertyConfiguration), entryKind, targetEntryId,
                    this.CreationDate, this.Updated, this.DateRange.copyDateRange(), transferAccountId, transferEntryId, 
                    this.Longitude, this.Latitude, datamodel);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when processDeepCopyEntryTransfer(): " + ex.ToString());
            }
            return entryCopy;
        }

        /// <summary>
        /// The fingerprint depends only on AccountId, Id and Kind, so changes to values or dates
        /// leave it unchanged. The parts are joined without separators, so "ab" + "c" and "a" +
        /// "bc" give the same input. An exception leaves the initial empty string.
        /// </summary>
        protected override string generateFingerprint()
        {
            string fingerprint = "";
            try
            {
                string preFingerprint = AccountId + Id + Kind.ToString();
                fingerprint = MD5.getMD5(preFingerprint);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when generateFingerprint(): " + ex.ToString());
            }
            return fingerprint;
        }

        /// <summary>
        /// Joins each date's ToString() with no separator between dates, so the text follows the
        /// current culture's date format. An empty list gives an empty string, and a null list is
        /// logged and also gives an empty string.
        /// </summary>
        public string serializeDateRageDateList()
        {
            string serializedString = "";
            try
            {
                foreach (DateTime dateTime in dateRange.DateList)
                {
                    serializedString += dateTime.ToString();
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when serializeDateRageDateList(): " + ex.ToString());
            }
            return serializedString;
        }
    }
}
