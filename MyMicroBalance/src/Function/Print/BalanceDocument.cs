/*
 * Turns one year's months into plain text lines in addYear, then prints them as a PrintDocument.
 * OnBeginPrint resets the line cursor. OnPrintPage draws lines from that cursor downward until the
 * next line would pass the bottom margin, and asks for another page while lines remain. addYear
 * must run before printing, because the lines it builds are all that is printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Datamodel.Model;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;

namespace MyMicroBalance.Function.Print
{
    /// <summary>
    /// Prints the chosen months of a year of the old file format: per month its incomes, its
    /// expenses and the balance, line by line over as many pages as needed.
    /// </summary>
    public class BalanceDocument : PrintDocument
    {
        private Parameter parameter;
        private List<string> lines = new List<string>();
        /// <summary>
        /// Index of the next line to print. It carries over from one page to the next.
        /// </summary>
        private int lineIndex;

        public BalanceDocument(Parameter parameter)
        {
            this.parameter = parameter;
        }

        public void addYear(Jahr jahr, int firstMonth, int lastMonth, int year)
        {
            // Each call replaces the earlier lines, so only the last year added is printed.
            lines.Clear();
            lines.Add(year.ToString());
            // Months are 1-based and map to monate[month - 1]; for example, months 3 to 5 print
            // monate[2] to monate[4]. A null jahr yields only the year line, and months past the
            // array's end are left out.
            for (int month = firstMonth; jahr != null && month <= lastMonth && month <= jahr.monate.Length; month++)
            {
                Monat monat = jahr.monate[month - 1];
                double balance = 0;
                lines.Add(string.Empty);
                lines.Add(MonthOperations.getLocalizedMonthString(month - 1) + " " + year.ToString());
                foreach (Eintrag eintrag in monat.listeEingang)
                {
                    lines.Add(eintrag.tag + ". " + eintrag.name + "  " + AmountLocalisation.convertDoubleToUserLocalisation(eintrag.betrag) + " " + parameter.getFirstSymbol());
                    balance += eintrag.betrag;
                }
                foreach (Eintrag eintrag in monat.listeAusgang)
                {
                    // Expenses are printed with a leading minus and subtracted from the balance.
                    // An income of 100 and an expense of 30 give the line "= 70".
                    lines.Add(eintrag.tag + ". " + eintrag.name + "  -" + AmountLocalisation.convertDoubleToUserLocalisation(eintrag.betrag) + " " + parameter.getFirstSymbol());
                    balance -= eintrag.betrag;
                }
                lines.Add("= " + AmountLocalisation.convertDoubleToUserLocalisation(balance) + " " + parameter.getFirstSymbol());
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Resetting the cursor lets the same document be printed again from its first line.
            lineIndex = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            using (Font font = new Font(parameter.Font, parameter.FontSize))
            {
                // Two extra units of spacing are added between lines.
                float lineHeight = font.GetHeight(e.Graphics) + 2;
                float y = e.MarginBounds.Top;
                // A line is drawn only when its full height still fits above the bottom margin.
                while (lineIndex < lines.Count && y + lineHeight <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(lines[lineIndex], font, Brushes.Black, e.MarginBounds.Left, y);
                    y += lineHeight;
                    lineIndex++;
                }
            }
            e.HasMorePages = lineIndex < lines.Count;
        }
    }
}
