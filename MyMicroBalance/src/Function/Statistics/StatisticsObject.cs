/*
 * Keeps a named running amount and entry count, and derives from them averages per entry and per
 * month.
 */
using System;

namespace MyMicroBalance.Function.Statistics
{
    public class StatisticsObject
    {
        protected double SumAmount;

        protected int numberOfEntries;

        protected string Name;

        /// <summary>
        /// Name starts empty rather than null, so getName returns null only after setName is given
        /// null.
        /// </summary>
        public StatisticsObject()
        { 
            Name = "";
        }

        public void addAmount(double amount)
        {
            SumAmount += amount;
        }

        public void addNumberOfEntries(int i)
        {
            numberOfEntries += i;
        }

        public void setName(string name)
        {
            Name = name;
        }

        public string getName()
        {
            return Name;
        }

        public void setAmountValue(double value)
        {
            SumAmount = value;
        }

        public double getSum()
        {
            return SumAmount;
        }

        public void setNumberOfEntries(int i)
        {
            numberOfEntries = i;
        }

        public int getNumberOfEntries()
        {
            return numberOfEntries;
        }

        /// <summary>
        /// 0 over 0 entries is NaN and returns 0; 600 over 4 entries gives 150.
        /// </summary>
        public double getAverageAmountByEntries()
        {
            double d = SumAmount / (double)numberOfEntries;
            if (d.Equals(Double.NaN))
            {
                d = 0;
            }
            return d;
        }

        /// <summary>
        /// Always divides by 12, however many months hold data, so 1200 gives 100; the NaN check
        /// only triggers when SumAmount itself is NaN.
        /// </summary>
        public double getAverageAmountByMonth()
        {
            double d = SumAmount / (double)12;
            if (d.Equals(Double.NaN))
            {
                d = 0;
            }
            return d;
        }
    }
}
