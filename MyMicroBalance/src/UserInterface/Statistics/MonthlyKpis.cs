/*
 * Builds a yearly table of monthly figures: for each month it shows receipts, expenditures,
 * balance, saving rate and average spending per day, then appends a bold summary row.
 * showCurrentStatistics asks MonthStatistics for the year's entries, turns each entry into a row
 * with colour-coded cells, and adds up receipts, expenditures and balance as it goes. Those
 * running totals feed the summary row, whose last two cells are averages over the whole year
 * rather than sums. After the rows are added, the list is sorted, colourised and sized, and the
 * year is recorded. Column headers are built from dictionary words, so they are rebuilt whenever
 * the language changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SOLVARA.Languages;

using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.UserInterface.Statistics
{
    internal class MonthlyKpis : StatisticsListView
    {
        private MonthStatistics monthStats;

        /// <summary>
        /// The columns must exist before any rows are shown, because each row fills exactly six
        /// cells in the order set by initColumnHeaders.
        /// </summary>
        public MonthlyKpis(Control control, Parameter parameter, Datamodel.Datamodel datamodel) : base(control, parameter, datamodel)
        {
            initColumnHeaders();
            // No comparer is set here; row order comes from the Sort call made at the end of each
            // refresh.
            ListViewItemSorter = null;
        }

        public override void refreshLanguage()
        {
            // Clears and re-adds all six headers so they pick up the words of the newly selected
            // language.
            initColumnHeaders();
        }

        public override void safeColumnsWidthToParameters()
        {

        }

        /// <summary>
        /// Each call replaces all rows. If anything throws, the exception is only logged and the
        /// stored year is left unchanged.
        /// </summary>
        public void showCurrentStatistics(int year, Color alternatingBackgroundColor, int sortColumnIndex, SortOrder sortOrder)
        {
            setAlternatingItemBackground(alternatingBackgroundColor);

            // A new MonthStatistics is built on every call, so the figures always reflect the data
            // as it is at that moment.
            monthStats = new MonthStatistics(gj);
            MonthStatisticsObject[] msos = monthStats.getCurrentYearStatistics(year);

            double receiptsTotalSum = 0;
            double expendituresTotalSum = 0;
            double totalSum = 0;

            try
            {
                Items.Clear();
                BeginUpdate();

                for (int i = 0; i < msos.Length; i++)
                {
                    MonthStatisticsObject mso = msos[i];
                    // The array position is taken as the month, so entry 0 is January. The array
                    // may hold at most twelve entries, or DaysInMonth throws and the error ends up
                    // in the log.
                    int monthNumber = i + 1;
                    int daysInMonth = DateTime.DaysInMonth(year, monthNumber);

                    double receiptsSum = mso.getReceiptsSum();
                    double expendituresSum = mso.getExpendituresSum();
                    double sum = mso.getSum();
                    // For example, expenditures of 3100 in a 31-day month give 100 per day.
                    double expendituresPerDay = daysInMonth > 0 ? expendituresSum / daysInMonth : 0;

                    // A dash is shown when there are no positive receipts, because a percentage of
                    // zero or negative income has no meaning.
                    string savingRateText = "-";
                    if (receiptsSum > 0)
                    {
                        // Saving rate is balance over receipts. For example, a balance of 500 on
                        // receipts of 2000 gives "25.0 %", formatted with one decimal in the
                        // current culture.
                        savingRateText = (sum / receiptsSum * 100).ToString("F1") + " %";
                    }

                    string month = mso.getName();
                    string receiptsSumText = AmountLocalisation.convertDoubleToUserLocalisation(receiptsSum) + " " + paramObject.getFirstSymbol();
                    string expendituresSumText = AmountLocalisation.convertDoubleToUserLocalisation(expendituresSum) + " " + paramObject.getFirstSymbol();
                    string sumText = AmountLocalisation.convertDoubleToUserLocalisation(sum) + " " + paramObject.getFirstSymbol();
                    string expendituresPerDayText = AmountLocalisation.convertDoubleToUserLocalisation(expendituresPerDay) + " " + paramObject.getFirstSymbol();

                    ListViewItem item = new ListViewItem();
                    // Without this, the item's own style would override the subitems, and the
                    // green and red colours set below would not show.
                    item.UseItemStyleForSubItems = false;
                    item.Text = month;

                    ListViewItem.ListViewSubItem receiptsSubItem = new ListViewItem.ListViewSubItem(item, receiptsSumText);
                    receiptsSubItem.ForeColor = Color.Green;

                    ListViewItem.ListViewSubItem expendituresSubItem = new ListViewItem.ListViewSubItem(item, expendituresSumText);
                    expendituresSubItem.ForeColor = Color.Red;

                    ListViewItem.ListViewSubItem sumSubItem = new ListViewItem.ListViewSubItem(item, sumText);
                    // A balance of exactly zero counts as positive and is shown in green.
                    if (sum >= 0)
                    {
                        sumSubItem.ForeColor = Color.Green;
                    }
                    else
                    {
                        sumSubItem.ForeColor = Color.Red;
                    }

                    ListViewItem.ListViewSubItem savingRateSubItem = new ListViewItem.ListViewSubItem(item, savingRateText);
                    // The saving-rate cell is coloured only when a rate was computed; a dash keeps
                    // the default colour.
                    if (receiptsSum > 0)
                    {
                        savingRateSubItem.ForeColor = (sum >= 0) ? Color.Green : Color.Red;
                    }

                    ListViewItem.ListViewSubItem expendituresPerDaySubItem = new ListViewItem.ListViewSubItem(item, expendituresPerDayText);

                    // The order here must match the column order in initColumnHeaders.
                    ListViewItem.ListViewSubItem[] subItems = { receiptsSubItem, expendituresSubItem, sumSubItem, savingRateSubItem, expendituresPerDaySubItem };
                    item.SubItems.AddRange(subItems);

                    Items.Add(item);

                    receiptsTotalSum += receiptsSum;
                    expendituresTotalSum += expendituresSum;
                    totalSum += sum;
                }

                // Summenzeile
                string totalMonth = Dictionary.getWord("total2") + " / Ø";
                string receiptsTotalSumText = AmountLocalisation.convertDoubleToUserLocalisation(receiptsTotalSum) + " " + paramObject.getFirstSymbol();
                string expendituresTotalSumText = AmountLocalisation.convertDoubleToUserLocalisation(expendituresTotalSum) + " " + paramObject.getFirstSymbol();
                string totalSumText = AmountLocalisation.convertDoubleToUserLocalisation(totalSum) + " " + paramObject.getFirstSymbol();

                // Durchschnittliche Sparrate über das ganze Jahr
                string yearSavingRateText = "-";
                if (receiptsTotalSum > 0)
                {
                    // Computed from the year totals, not as the mean of the monthly rates, so
                    // months with larger receipts weigh more.
                    yearSavingRateText = (totalSum / receiptsTotalSum * 100).ToString("F1") + " %";
                }

                // Average expenditures per day over the whole year
                int daysInYear = DateTime.IsLeapYear(year) ? 366 : 365;
                double yearExpendituresPerDay = daysInYear > 0 ? expendituresTotalSum / daysInYear : 0;
                string yearExpendituresPerDayText = AmountLocalisation.convertDoubleToUserLocalisation(yearExpendituresPerDay) + " " + paramObject.getFirstSymbol();

                ListViewItem totalItem = new ListViewItem();
                totalItem.Font = new Font(totalItem.Font, FontStyle.Bold);
                totalItem.UseItemStyleForSubItems = false;
                totalItem.BackColor = Color.WhiteSmoke;
                totalItem.Text = totalMonth;

                ListViewItem.ListViewSubItem receiptsTotalSubItem = new ListViewItem.ListViewSubItem(totalItem, receiptsTotalSumText);
                receiptsTotalSubItem.ForeColor = Color.Green;
                // Each cell needs its own bold font, because the item style is not applied to
                // subitems on this row.
                receiptsTotalSubItem.Font = new Font(totalItem.Font, FontStyle.Bold);

                ListViewItem.ListViewSubItem expendituresTotalSubItem = new ListViewItem.ListViewSubItem(totalItem, expendituresTotalSumText);
                expendituresTotalSubItem.ForeColor = Color.Red;
                expendituresTotalSubItem.Font = new Font(totalItem.Font, FontStyle.Bold);

                ListViewItem.ListViewSubItem sumTotalSubItem = new ListViewItem.ListViewSubItem(totalItem, totalSumText);
                if (totalSum >= 0)
                {
                    sumTotalSubItem.ForeColor = Color.Green;
                }
                else
                {
                    sumTotalSubItem.ForeColor = Color.Red;
                }
                sumTotalSubItem.Font = new Font(totalItem.Font, FontStyle.Bold);

                ListViewItem.ListViewSubItem savingRateTotalSubItem = new ListViewItem.ListViewSubItem(totalItem, yearSavingRateText);
                if (receiptsTotalSum > 0)
                {
                    savingRateTotalSubItem.ForeColor = (totalSum >= 0) ? Color.Green : Color.Red;
                }
                savingRateTotalSubItem.Font = new Font(totalItem.Font, FontStyle.Bold);

                ListViewItem.ListViewSubItem expendituresPerDayTotalSubItem = new ListViewItem.ListViewSubItem(totalItem, yearExpendituresPerDayText);
                expendituresPerDayTotalSubItem.Font = new Font(totalItem.Font, FontStyle.Bold);

                ListViewItem.ListViewSubItem[] subItemsTotal = {
                    receiptsTotalSubItem,
                    expendituresTotalSubItem,
                    sumTotalSubItem,
                    savingRateTotalSubItem,
                    expendituresPerDayTotalSubItem
                };
                totalItem.SubItems.AddRange(subItemsTotal);

                Items.Add(totalItem);

                // Sorting, colouring and resizing run only after EndUpdate, once all rows,
                // including the summary row, are in the list.
                EndUpdate();

                Sort(sortColumnIndex, sortOrder);
                colorizeListViewItems(paramObject.ColorizeCategories);
                setColumnHeaderWidth();
                // The year is stored only after the table was filled without error.
                this.year = year;
            }
            catch (Exception e)
            {
                gi.logException("An error occured when statistic information was displayed on MonthlyKpis ListView: " + e.ToString());
            }
        }

        private void setColumnHeaderWidth()
        {
            // Widths are fitted automatically only on the first display; later refreshes keep the
            // current column widths.
            if (!listViewColumnWidthSet)
            {
                autoResizeColumnsToBestWidth(150);
                listViewColumnWidthSet = true;
            }
        }

        public void initColumnHeaders()
        {
            try
            {
                // Clearing first keeps repeated calls from adding a second set of headers.
                Columns.Clear();

                // Columns are created with zero width and given their size by the automatic resize
                // below.
                Columns.Add(Dictionary.getWord("month"), 0, HorizontalAlignment.Left);
                Columns.Add(Dictionary.getWord("earnings"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("expenditures"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("balance"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("savingsrate"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("expendituresperday"), 0, HorizontalAlignment.Right);

                autoResizeColumnsToBestWidth(150);
            }
            catch (Exception e)
            {
                gi.logException("An error occured when initiating column headers in MonthlyKpis: " + e.ToString());
            }
        }
    }
}
