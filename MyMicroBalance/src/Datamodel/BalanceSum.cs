/*
 * Holds the income and expenditure sums for one period from a start date to an end date, split
 * into variable and regular parts. The constructor sets all six values, and they are only read
 * after that. The totals and the balance are worked out on each read rather than stored, so they
 * always match the four parts.
 */
using System;

namespace MyMicroBalance.Datamodel
{
    public class BalanceSum
    {
        double variableSumIncome = 0;
        double regularSumIncome = 0;
        double variableSumExpenditures = 0;
        double regularSumExpenditures = 0;

        DateTime startDate;
        DateTime endDate;

        public BalanceSum(DateTime startDate, DateTime endDate, double variableSumIncome, double regularSumIncome, double variableSumExpenditures, double regularSumExpenditures)
        {
            this.startDate = startDate;
            this.endDate = endDate;

            this.variableSumIncome = variableSumIncome;
            this.regularSumIncome = regularSumIncome;
            this.variableSumExpenditures = variableSumExpenditures;
            this.regularSumExpenditures = regularSumExpenditures;
        }

        public double VariableSumIncome { get => variableSumIncome;}
        public double RegularSumIncome { get => regularSumIncome;}
        public double VariableSumExpenditures { get => variableSumExpenditures;}
        public double RegularSumExpenditures { get => regularSumExpenditures; }
        public double TotalIncome { get => variableSumIncome + regularSumIncome; }
        public double TotalExpenditures { get => variableSumExpenditures + regularSumExpenditures; }
        /// <summary>
        /// Example: variable and regular income of 100 and 50 with expenditures of 30 and 40 give
        /// 150 - 70 = 80. A negative balance means expenditures exceed income.
        /// </summary>
        public double TotalBalance { get => TotalIncome - TotalExpenditures; }
        public DateTime StartDateTime { get => startDate;}
        public DateTime EndDateTime { get => endDate;}
    }
}
