using System;
using System.Collections;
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

        /// <summary>
        /// The intervals an entry can have, as language keys. Index 0 is the one-off entry.
        /// </summary>
        public ArrayList intervall = new ArrayList(new string[] { "einmalig", "everyMonth", "every2ndMonth", "every3rdMonth", "every6thMonth", "everyYear" });
        /// <summary>
        /// The number of months between two entries of the interval at the same index; 0 (one-off)
        /// and 12 (yearly) give one entry in the year.
        /// </summary>
        private int[] intervallMonate = { 0, 1, 2, 3, 6, 12 };

        /// <summary>
        /// The groups (categories) of the year. "Sonstiges" is stored untranslated.
        /// </summary>
        public ArrayList gruppen = new ArrayList(new string[] { "Sonstiges" });

        public Jahr(int year)
        {
            jahr = year;
            for (int i = 0; i < monate.Length; i++)
            {
                monate[i] = new Monat(MonthOperations.getMonthString(i));
            }
        }

        /// <summary>
        /// Adds the expense on date d and, for a recurring interval h, on the same day of every
        /// following month of the interval up to December (the month's last day where the month is
        /// shorter). An id of an existing expense replaces all of its entries; without one the
        /// entries get a new id. Returns the id. The old model keeps no fixed entries, so posNumber,
        /// fixiert and fixiertAendern change nothing here.
        /// </summary>
        public string addAusgang(string id, string n, string g, double b, string h, DateTime d, int posNumber, bool fixiert, bool fixiertAendern)
        {
            if (id == null)
            {
                id = Guid.NewGuid().ToString();
            }
            else
            {
                foreach (Monat m in monate)
                {
                    for (int i = m.listeAusgang.Count - 1; i >= 0; i--)
                    {
                        if (((Ausgang)m.listeAusgang[i]).id.Equals(id))
                        {
                            m.listeAusgang.RemoveAt(i);
                        }
                    }
                }
            }
            int schritt = intervallMonate[intervall.IndexOf(h)];
            if (schritt == 0)
            {
                schritt = 12;
            }
            for (int monat = d.Month; monat <= 12; monat += schritt)
            {
                int tag = Math.Min(d.Day, DateTime.DaysInMonth(d.Year, monat));
                monate[monat - 1].neuerAusgang(id, n, g, b, h, new DateTime(d.Year, monat, tag));
            }
            return id;
        }

        public void addNewGroup(string g)
        {
            if (!gruppen.Contains(g))
            {
                gruppen.Add(g);
            }
        }

        /// <summary>
        /// The names of the year's expenses, for the name box's completion.
        /// </summary>
        public ArrayList getAutoCompleteNameList()
        {
            ArrayList namen = new ArrayList();
            foreach (Monat m in monate)
            {
                foreach (Ausgang a in m.listeAusgang)
                {
                    namen.Add(a.name);
                }
            }
            return namen;
        }
    }
}
