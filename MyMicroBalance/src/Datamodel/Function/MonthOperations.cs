using SOLVARA.Languages;

namespace MyMicroBalance.Datamodel.Function
{
    /// <summary>
    /// Month names: the fixed internal (German) names the old file format and the printing use,
    /// and the names in the user's language.
    /// </summary>
    public static class MonthOperations
    {
        private static readonly string[] monthNames = { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" };
        private static readonly string[] monthWords = { "january", "february", "march", "april", "may", "june", "july", "august", "september", "october", "november", "december" };

        /// <summary>
        /// Name of the month in the user's language; the index is 0-based.
        /// </summary>
        public static string getLocalizedMonthString(int monthIndex)
        {
            return Dictionary.getWord(monthWords[monthIndex]);
        }

        /// <summary>
        /// Number (1 to 12) of an internal month name, 0 if the name is unknown.
        /// </summary>
        public static int getMonthNumber(string monthName)
        {
            return System.Array.IndexOf(monthNames, monthName) + 1;
        }

        /// <summary>
        /// Internal name of the month; the index is 0-based.
        /// </summary>
        public static string getMonthString(int monthIndex)
        {
            return monthNames[monthIndex];
        }

        public static string[] createLocalizedMonthStringArray()
        {
            string[] months = new string[12];
            for (int i = 0; i < 12; i++)
            {
                months[i] = getLocalizedMonthString(i);
            }
            return months;
        }
    }
}
