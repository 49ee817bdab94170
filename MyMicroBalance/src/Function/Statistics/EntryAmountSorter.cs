/*
 * Orders SortedEntry items by the numeric value of the datamodel's default amount property, as a
 * non-generic IComparer for Windows Forms sorting. The amount property is looked up again on every
 * comparison.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using System;
using System.Collections;
using System.Windows.Forms;

namespace MyMicroBalance.Function.Statistics
{
    public class EntryAmountSorter : IComparer
    {
        private ExceptionHandler exceptionHandler;
        private Datamodel.Datamodel datamodel;
        private SortOrder OrderOfSort;

        public EntryAmountSorter(SortOrder sortOrder, Datamodel.Datamodel datamodel)
        {
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
            OrderOfSort = sortOrder;
        }

        /// <summary>
        /// Any failure, such as an item that isn't a SortedEntry or an amount that can't be
        /// converted, is logged and the pair is treated as equal. Descending negates the result,
        /// and any other order returns 0.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            int returnVal = 0;

            try
            {
                Property amountProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);

                Entry firstEntry = ((SortedEntry)x).entry;
                Entry secondEntry = ((SortedEntry)y).entry;

                double firstAmount = Convert.ToDouble(firstEntry.getValueByPropertyId(amountProperty.Id).ValueObject);
                double secondAmount = Convert.ToDouble(secondEntry.getValueByPropertyId(amountProperty.Id).ValueObject);

                returnVal = firstAmount.CompareTo(secondAmount);
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An exception occured while comparing items: " + exc.ToString());
            }

            if (OrderOfSort == SortOrder.Ascending)
            {
                return returnVal;
            }

            if (OrderOfSort == SortOrder.Descending)
            {
                return (-returnVal);
            }

            return 0;
        }

        public SortOrder Order
        {
            get { return OrderOfSort; }
            set { OrderOfSort = value; }
        }
    }
}
