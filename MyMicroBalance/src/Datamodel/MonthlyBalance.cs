/*
 * Holds one account's figures for one month: income and expenditure totals with their entry
 * counts, and the opening and closing balances. The constructor stores each argument in a private
 * field, and each public property reads and writes that field directly. The [DataMember]
 * attributes sit on the properties, so a DataContract serializer reads and writes the values
 * through them.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Objektklasse für einen Monatlichen Kontostand.
    /// </summary>
    [DataContract]
    public class MonthlyBalance
    {
        /// <summary>
        /// Values are stored exactly as given. Nothing here checks that month lies in 1 to 12 or
        /// that the counts are non-negative.
        /// </summary>
        private String accountId;
        private int month;
        private int year;
        private double totalIncome;
        private int numberOfIncomeEntries;
        private double totalExpenditures;
        private int numberOfExpenditureEntries;
        /// <summary>
        /// The two balances are independent of the totals; the final balance is not derived from
        /// opening balance, income and expenditures.
        /// </summary>
        private double balanceAtTheBeginningOfTheMonth;
        private double finalBalanceAtTheEndOfTheMonth;

        /// <summary>
        /// Pure assignment with no validation or computation, so callers must pass mutually
        /// consistent figures.
        /// </summary>
        public MonthlyBalance(String accountId, int month, int year, double totalIncome, int numberOfIncomeEntries, double totalExpenditures, int numberOfExpenditureEntries, double balanceAtTheBeginningOfTheMonth, double finalBalanceAtTheEndOfTheMonth)
        {
            this.accountId = accountId;
            this.month = month;
            this.year = year;
            this.totalIncome = totalIncome;
            this.numberOfIncomeEntries = numberOfIncomeEntries;
            this.totalExpenditures = totalExpenditures;
            this.numberOfExpenditureEntries = numberOfExpenditureEntries;
            this.balanceAtTheBeginningOfTheMonth = balanceAtTheBeginningOfTheMonth;
            this.finalBalanceAtTheEndOfTheMonth = finalBalanceAtTheEndOfTheMonth;
        }

        /// <summary>
        /// The attribute marks the property, not the private field, so serialized member names
        /// follow the property names.
        /// </summary>
        [DataMember]
        public String AccountId { get => accountId; set => accountId = value; }
        [DataMember]
        public int Month { get => month; set => month = value; }
        [DataMember]
        public int Year { get => year; set => year = value; }
        [DataMember]
        public double TotalIncome { get => totalIncome; set => totalIncome = value; }
        [DataMember]
        public int NumberOfIncomeEntries { get => numberOfIncomeEntries; set => numberOfIncomeEntries = value; }
        [DataMember]
        public double TotalExpenditures { get => totalExpenditures; set => totalExpenditures = value; }
        [DataMember]
        public int NumberOfExpenditureEntries { get => numberOfExpenditureEntries; set => numberOfExpenditureEntries = value; }
        [DataMember]
        public double BalanceAtTheBeginningOfTheMonth { get => balanceAtTheBeginningOfTheMonth; set => balanceAtTheBeginningOfTheMonth = value; }
        [DataMember]
        public double FinalBalanceAtTheEndOfTheMonth { get => finalBalanceAtTheEndOfTheMonth; set => finalBalanceAtTheEndOfTheMonth = value; }
    }
}
