/*
 * Holds one entry of the old file format as plain public fields, with constructors that fill them
 * either from separate parts or from a DateTime.
 */
using System;
using MyMicroBalance.Datamodel.Function;

namespace MyMicroBalance.Datamodel.Model
{
    /// <summary>
    /// An entry of the old file format: name, group, amount, day, frequency, month name and year.
    /// </summary>
    public class Eintrag
    {
        /// <summary>
        /// The strings start empty rather than null.
        /// </summary>
        public string id = "";
        public string name = "";
        public string gruppe = "";
        public double betrag;
        public int tag;
        public string haeufigkeit = "";
        public string monat = "";
        public int jahr;

        public Eintrag()
        {
        }

        public Eintrag(string n, double b, int t, string h, string m, int j)
            : this(n, "", b, t, h, m, j)
        {
        }

        public Eintrag(string n, string g, double b, int t, string h, string m, int j)
        {
            name = n;
            gruppe = g;
            betrag = b;
            tag = t;
            haeufigkeit = h;
            monat = m;
            jahr = j;
        }

        /// <summary>
        /// Passes empty text for both id and group.
        /// </summary>
        public Eintrag(string n, double b, string h, DateTime d)
            : this("", n, "", b, h, d)
        {
        }

        /// <summary>
        /// Splits the date into day, month name and year. getMonthString is 0-based, so Month 3
        /// becomes index 2, the internal name März.
        /// </summary>
        public Eintrag(string i, string n, string g, double b, string h, DateTime d)
            : this(n, g, b, d.Day, h, MonthOperations.getMonthString(d.Month - 1), d.Year)
        {
            id = i;
        }
    }
}
