/*
 * Shows one row per category for a given year, with the amount for each of the twelve months and a
 * cross total, coloured green, red or black by sign. The constructor builds fourteen columns, and
 * showCurrentYearStatistics fills the rows from CategoryStatistics.getYearHistory, then sorts,
 * colorizes and sets the widths. Column widths are applied only the first time, from the saved
 * year category widths when there are any. refreshLanguage rebuilds the headers in the current
 * language.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Statistics;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Statistics
{
    class YearlyCategoryHistoryListView : StatisticsListView
    {
        public YearlyCategoryHistoryListView(Control control, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(control, parameter, datamodel)
        {
            gi = ExceptionHandler.getInstance();
            gj = datamodel;
            listViewBehavior = StatisticListViewInitiator.Year;
            initColumnHeaders();
        }

        /// <summary>
        /// Initializes the ListView Column Headers
        /// </summary>
        private void initColumnHeaders()
        {
            try
            {
                // Columns are cleared first, so a language refresh replaces the headers instead of
                // appending to them.
                Columns.Clear();

                // The column layout is group name at index 0, January to December at 1 to 12 and
                // the cross total at 13, and the row-filling code writes subitems by these
                // indices. Widths start at 0 and are auto-sized below.
                Columns.Add(Dictionary.getWord("group"), 0, HorizontalAlignment.Left);
                Columns.Add(Dictionary.getWord("january"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("february"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("march"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("april"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("may"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("june"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("july"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("august"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("september"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("october"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("november"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("december"), 0, HorizontalAlignment.Right);
                Columns.Add(Dictionary.getWord("crosstotal"), 0, HorizontalAlignment.Right);

                autoResizeColumnsToBestWidth(150);
            }
            catch (Exception ex)
            {
                gi.logException("An error occured when initColumnHeader(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Saves the ListView column widths
        /// </summary>
        public override void safeColumnsWidthToParameters()
        {
            // Saving ListView Column Header Size in parameter file
            paramObject.setYearCategoryHistoryOverviewWidth(getColumnHeaderIndividualSize());
        }

        /// <summary>
        /// Displays the category history of the passed year on ListView
        /// </summary>
        /// <param name="year">year</param>
        public void showCurrentYearStatistics(int year, bool hideZeroValues, bool showCategoryBalances, Color alternatingBackgroundColor, ColorizeCategories colCatSetting, int sortColumnIndex, SortOrder sortOrder)
        {
            // This is stored before the try block because colorizeListViewItems uses it after the
            // rows are filled.
            colorizeCategory = colCatSetting;
            setAlternatingItemBackground(alternatingBackgroundColor);

            try
            {
                Property amountProperty = gj.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                CategoryStatistics categoryStatistics = new CategoryStatistics(gj);
                // Displaying Category Amounts
                CategoryByMonthObject[] categoryBalanceArray = categoryStatistics.getYearHistory(year, showCategoryBalances);
                Items.Clear();
                // Redrawing is suspended while the items are added one by one.
                BeginUpdate();
                foreach (CategoryByMonthObject singleCateObj in categoryBalanceArray)
                {
                    // A category is skipped only when hiding is requested and all of its values
                    // are zero.
                    if ( (singleCateObj.containsZeroValuesOnly() && hideZeroValues) == false )
                    {
                        string categoryName = singleCateObj.CategoryName;
                        int categoryColorAsInt32 = singleCateObj.CategoryColor.ToArgb();

                        List<object> subitemList = new List<object>();
                        List<Color> subitemColors = new List<Color>();

                        ListViewItem lv = new ListViewItem();
                        // Columns.Count - 1 empty strings plus the item's own first subitem give
                        // one subitem per column, 14 in all, so indices 1 to 13 exist below.
                        string[] colArr = new string[Columns.Count - 1];
                        for (int colCount = 0; colCount < colArr.Length; colCount++)
                        {
                            colArr[colCount] = string.Empty;
                        }
                        lv.SubItems.AddRange(colArr);
                        lv.UseItemStyleForSubItems = false;
                        // Subitem 0 is the item's own text, the category name.
                        lv.SubItems[0].Text = categoryName;

                        if (colorizeCategory.Equals(ColorizeCategories.ColorizeText))
                        {
                            lv.SubItems[0].ForeColor = singleCateObj.CategoryColor;
                        }
                        else if (colorizeCategory.Equals(ColorizeCategories.ColorizeBackground))
                        {
                            // For background colouring, the colour is stored in the Tag instead of
                            // being painted here; with no colouring, the name keeps its default
                            // colours.
                            lv.SubItems[0].Tag = singleCateObj.CategoryColor;
                        }

                        double totalAmount = 0;
                        int lastColumnIndex = 0;

                        for (int i = 1; i <= 12; i++)   // Count to 12 because it's a year view
                        {
                            // Check if there is something in the MonthSortedList
                            double amountPerMonth = 0;
                            // TryGetValue leaves the amount at 0 for a month with no entry, so
                            // that month shows zero and adds nothing to the total.
                            singleCateObj.MonthSortedList.TryGetValue(i, out amountPerMonth);
                            totalAmount = totalAmount + amountPerMonth;

                            // Each amount is shown in the user's number format followed by the
                            // first currency symbol.
                            string statisticLvString = Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(amountPerMonth) + " " + paramObject.getFirstSymbol();

                            lv.SubItems[i].Text = statisticLvString;

                            if (amountPerMonth > 0)
                            {
                                lv.SubItems[i].ForeColor = System.Drawing.Color.Green;
                            }
                            else if (amountPerMonth < 0)
                            {
                                lv.SubItems[i].ForeColor = System.Drawing.Color.Red;
                            }
                            else
                            {
                                lv.SubItems[i].ForeColor = System.Drawing.Color.Black;
                            }
                            
                            // Every month cell carries the amount property in its Tag.
                            lv.SubItems[i].Tag = amountProperty;

                            lastColumnIndex = i;
                        }
                        // The loop ends with the index at 12, so the increment targets column 13,
                        // the cross total. For example, January 100 and February -40 with no other
                        // months give 60, shown in green.
                        lastColumnIndex++;
                        lv.SubItems[lastColumnIndex].Text = Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(totalAmount) + " " + paramObject.getFirstSymbol();
                        if (totalAmount > 0)
                        {
                            lv.SubItems[lastColumnIndex].ForeColor = System.Drawing.Color.Green;
                        }
                        else if (totalAmount < 0)
                        {
                            lv.SubItems[lastColumnIndex].ForeColor = System.Drawing.Color.Red;
                        }
                        else
                        {
                            lv.SubItems[lastColumnIndex].ForeColor = System.Drawing.Color.Black;
                        }

                        Items.Add(lv);
                    }

                    
                }
                EndUpdate();
                // Sorting, colorizing and width setting run on the finished list after redrawing
                // resumes.
                Sort(sortColumnIndex, sortOrder);
                colorizeListViewItems(colorizeCategory);
                setColumnHeaderWidth();
                // The year is remembered only after a successful fill.
                this.year = year;
            }
            catch (Exception ex)
            {
                gi.logException("An error occured when statistic information was displayed on ListView: " + ex.ToString());
            }
        }

        private void setColumnHeaderWidth()
        {
            // Widths are applied only once per instance, so later refreshes keep any widths the
            // user has changed.
            if (!listViewColumnWidthSet)
            {
                // Saved widths are used when any exist; otherwise the columns are auto-sized.
                if (paramObject.getYearCategoryHistoryOverviewWidth().Count != 0 && !listViewColumnWidthSet)
                {
                    setColumnHeaderIndividualSize(paramObject.getYearCategoryHistoryOverviewWidth());
                }
                else
                {
                    autoResizeColumnsToBestWidth(150);
                }

                listViewColumnWidthSet = true;
            }
        }
        public override void refreshLanguage()
        {
            // Rebuilding the headers in the current language also auto-sizes the column widths
            // again.
            initColumnHeaders();
        }
    }
}
