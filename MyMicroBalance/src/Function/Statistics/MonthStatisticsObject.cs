/*
 * Collects a month's receipts and expenditures as separate sums and counts, with averages that
 * report 0 when a count and its sum are both zero. The inherited fields of StatisticsObject are
 * left untouched. getSum and getNumberOfEntries here hide the base methods rather than override
 * them, so a call through a StatisticsObject reference reads the base fields instead.
 */
using System;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Statistics
{
    public class MonthStatisticsObject : StatisticsObject
    {
        private double receiptsSum;

        private double expensesSum;

        private int numberOfReceipts;

        private int numberOfExpenses;

        public MonthStatisticsObject()
        {
        }

        public void addReceiptsAmount(double amount)
        {
            receiptsSum += amount;
        }

        public void addExpendituresAmount(double amount)
        {
            expensesSum += amount;
        }

        public void addNumberOfReceipts(int i)
        {
            numberOfReceipts += i;
        }

        public void addNumberOfExpenditures(int i)
        {
            numberOfExpenses += i;
        }

        public void setReceiptsAmountValue(double value)
        {
            receiptsSum = value;
        }

        public void setExpendituresAmountValue(double value)
        {
            expensesSum = value;
        }

        public double getReceiptsSum()
        {
            return receiptsSum;
        }

        public double getExpendituresSum()
        {
            return expensesSum;
        }

        public int getNumberOfReceipts()
        {
            return numberOfReceipts;
        }

        public int getNumberOfExpenditures()
        {
            return numberOfExpenses;
        }

        public double getReceiptsAverageAmount()
        {
            // Dividing 0 by 0 gives NaN, which double.Equals recognises, so an empty month returns
            // 0.0; 300 over 4 receipts gives 75.
            double d = this.receiptsSum / (double)this.numberOfReceipts;
            if (d.Equals(double.NaN))
            {
                d = 0.0;
            }
            return d;
        }

        public double getExpendituresAverageAmount()
        {
            double d = this.expensesSum / (double)this.numberOfExpenses;
            if (d.Equals(double.NaN))
            {
                d = 0.0;
            }
            return d;
        }

        public int getNumberOfEntries()
        {
            return this.numberOfReceipts + this.numberOfExpenses;
        }

        /// <summary>
        /// Adds the two sums as stored: receipts 500 and expenditures 200 return 700.
        /// </summary>
        public double getSum()
        {
            return receiptsSum + expensesSum;
        }

        public double getAverageAmount()
        {
            // The average spans entries of both kinds: sums 500 and 200 over 3 and 2 entries give
            // 140.
            double d = this.getSum() / (double)this.getNumberOfEntries();
            if (d.Equals(double.NaN))
            {
                d = 0.0;
            }
            return d;
        }
    }
}
