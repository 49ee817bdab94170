/*
 * Holds one account's balance for a month and year: income and expenditure sums, their entry
 * counts, and a total derived from both sums.
 */
namespace MyMicroBalance.Function.IO.Datasource
{
    public class SqlDatabasesourceMonthlyBalanceValue
    {
        public SqlDatabasesourceMonthlyBalanceValue()
        {
        }

        public string AccountId { get; set; }

        public int Month { get; set; }

        public int Year { get; set; }

        /// <summary>
        /// Recomputed on every read as Income plus Expenditures, e.g. 100 and 25 give 125.
        /// </summary>
        public double Total
        {
            get { return Income + Expenditures; }
            set { }
        }

        public double Expenditures { get; set; }

        public double Income { get; set; }

        public int NrOfIncomeEntries { get; set; }

        public int NrOfExpendituresEntries { get; set; }
    }
}
