/*
 * Describes the dates an item applies to in one of three forms: a start and end date with an
 * interval, an open-ended range with only a start, or an explicit list of dates. The kind field
 * records which form is in use. checkKind keeps it in step with the list and runs from the EndDate
 * and DateList setters, and from the StartDate setter unless the range is OpenEnd. Start dates set
 * through constructors or the setter are cut to the day. copyDateRange builds a separate copy
 * through the five-argument constructor, so the same kind rules are applied again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyMicroBalance.Datamodel
{
    [System.Runtime.Serialization.DataContractAttribute()]

    public class DateRange
    {
        MyMicroBalance.Function.Error.ExceptionHandler exceptionHandler;

        DateTime startDate = DateTime.Now;
        /// <summary>
        /// Last day of the current month five years ahead. DaysInMonth is taken for that future
        /// year, so a February month gives the 29th when that year is a leap year.
        /// </summary>
        DateTime endDate = new DateTime(DateTime.Now.Year + 5, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year + 5, DateTime.Now.Month));
        List<DateTime> dateList;
        Interval interval;
        DateRangeKind kind;

        public DateRange(DateTime startDate, DateTime endDate, Interval interval)
        {
            exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            this.startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            this.endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day);
            this.interval = interval;
            this.kind = DateRangeKind.SimpleInterval;
            this.dateList = new List<DateTime>();
        }


        public DateRange(DateTime startDate, DateTime endDate, Interval interval, List<DateTime> dateList, DateRangeKind drkind)
        {
            exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            this.startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            this.endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day);
            this.interval = interval;
            kind = drkind;
            // Assigned through the DateList setter, so checkKind() runs: a non-empty list gives
            // UnregularList, otherwise drkind is kept.
            DateList = dateList;
            // checkKind has just written SimpleInterval for an empty or null list, and this is
            // where drkind is put back. For a non-empty list, checkKind has also replaced the
            // interval passed in with unregular.
            if (kind == DateRangeKind.SimpleInterval)
            {
                kind = drkind;
            }
        }

        /// <summary>
        /// The list is stored as passed, without checkKind, so the kind is UnregularList even for
        /// an empty list. Start and end keep their field defaults, and the start includes the
        /// current time of day.
        /// </summary>
        public DateRange(List<DateTime> dateList)
        {
            exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            this.dateList = dateList;

            kind = DateRangeKind.UnregularList;
            this.interval = Interval.unregular;
        }

        public DateRange(DateTime startDate, Interval interval)
        {
            exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            this.startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            // Goes through the setter. DateTime.MaxValue has year 9999, so the stored end is 31
            // December of the current year plus 25. The setter's checkKind sees a null dateList
            // and sets SimpleInterval, which is why the kind is assigned only afterwards.
            EndDate = DateTime.MaxValue;
            this.interval = interval;
            this.kind = DateRangeKind.OpenEnd;
            this.dateList = new List<DateTime>();
        }

        /// <summary>
        /// Get and set the start date of a date range
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime StartDate
        {
            get
            { return startDate; }
            set
            {
                startDate = new DateTime(value.Year, value.Month, value.Day);
                if (kind != DateRangeKind.OpenEnd)
                {
                    checkKind();
                }
            }
        }

        /// <summary>
        /// Get and set the end date of a date range
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime EndDate
        {
            get
            { return endDate; }
            set
            {
                // Years from 8999 up count as no end and are replaced by a concrete date. Unlike
                // the start date, any other value is stored with its time of day.
                if (value.Year >= 8999)
                {
                    value = new DateTime(DateTime.Now.Year + 25, 12, 31);
                }

                endDate = value;
                checkKind();
            }
        }

        /// <summary>
        /// Get and set the date list
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<DateTime> DateList
        {
            get
            { return dateList; }
            set
            {
                // The list is kept by reference. Dates added to it later do not rerun checkKind,
                // so the kind reflects the list as it was when assigned.
                dateList = value;
                checkKind();
            }
        }

        /// <summary>
        /// Get and set the interval to distinguish between entries
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Interval Interval
        {
            get
            { return interval; }
            set
            { interval = value; }
        }

        /// <summary>
        /// Get and set the kind
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateRangeKind Kind
        {
            get
            { return kind; }
            set
            { kind = value; }
        }

        /// <summary>
        /// A non-empty date list always wins, forcing UnregularList and the unregular interval;
        /// otherwise the kind falls back to SimpleInterval, which overwrites OpenEnd whenever the
        /// end date or list setter runs.
        /// </summary>
        private void checkKind()
        {
            try
            {
                if (this.dateList != null && dateList.Count > 0)
                {
                    kind = DateRangeKind.UnregularList;
                    this.interval = Interval.unregular;
                }
                else
                {
                    kind = DateRangeKind.SimpleInterval;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking the kind of a DateRange: " + ex.ToString());
            }
        }

        /// <summary>
        /// Copies from an array snapshot and rebuilds each date at day precision. If DateList is
        /// null, reading Count throws, the error is logged and an empty list is returned, which the
        /// copy constructor treats as no list.
        /// </summary>
        private List<DateTime> copyDateTimeList()
        {
            List<DateTime> toCopy = new List<DateTime>();

            try
            {
                DateTime[] oldArray = new DateTime[DateList.Count];
                DateList.CopyTo(oldArray);
                foreach (DateTime dt in oldArray)
                {
                    toCopy.Add(new DateTime(dt.Year, dt.Month, dt.Day));
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when copying the DateTime list: " + ex.ToString());
            }
            return toCopy;
        }

        private DateTime copyDateTime(DateTime toCopy)
        {
            return new DateTime(toCopy.Year, toCopy.Month, toCopy.Day);
        }

        private Interval copyInterval()
        {
            return (Interval)(Enum.Parse(typeof(Interval), this.interval.ToString()));
        }

        private DateRangeKind copyDateRangeKind()
        {
            return (DateRangeKind)(Enum.Parse(typeof(DateRangeKind), this.kind.ToString()));
        }

        /// <summary>
        /// The kind is recomputed in the constructor: a non-empty list gives UnregularList with the
        /// unregular interval, and an empty one keeps the copied kind, so OpenEnd stays OpenEnd.
        /// The end date is cut to the day. Returns null if construction throws.
        /// </summary>
        public DateRange copyDateRange()
        {
            DateRange toCopy = null;

            try
            {
                toCopy = new DateRange(copyDateTime(this.startDate), copyDateTime(this.endDate), copyInterval(), copyDateTimeList(), copyDateRangeKind());
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when copying the DateTime list: " + ex.ToString());
            }
            return toCopy;
        }
    }
}
