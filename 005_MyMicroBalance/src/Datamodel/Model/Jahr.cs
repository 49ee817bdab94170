using MyMicroBalance.Datamodel.Function;

namespace MyMicroBalance.Datamodel.Model
{
    /// <summary>
    /// A year of the old file format: its twelve months, each with its incomes and expenses.
    /// </summary>
    public class Jahr
    {
        public int jahr;

        public Monat[] monate = new Monat[12];

        public Jahr(int year)
        {
            jahr = year;
            for (int i = 0; i < monate.Length; i++)
            {
                monate[i] = new Monat(MonthOperations.getMonthString(i));
            }
        }
    }
}
