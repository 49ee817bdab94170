/*
 * Builds per-category income and expenditure statistics for the current account in three forms: a
 * month with its change against the month before, a year of totals, or a year as a month-by-month
 * history. Every path starts in createMonthStatisticValues. It lays out one empty row per category
 * for income and another for expenditure, then adds each single entry and each regular-entry
 * occurrence of the month to every row its category text matches. It can also append signed
 * balance rows. The year methods call it twelve times and merge rows by name, while the month
 * getters call it twice, for the month and the month before, and pair rows by position. Each level
 * rethrows a failure as a new Exception whose message embeds the inner exception text.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram;
using System;
using System.Collections.Generic;
using System.Drawing;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Statistics
{
    /// <summary>
    /// Holds no state beyond the datamodel passed to the base constructor, so each getter
    /// recomputes from the account's entries as they are at call time.
    /// </summary>
    class CategoryStatistics : Statistics
    {
        /// <summary>
        /// Matched after a row's category text, so an entry whose category text starts with "Food
        /// -&gt;" also counts in the "Food" row; a plain StartsWith on "Food" would also catch
        /// "Foodstuff".
        /// </summary>
        private const string categoryDivider = " ->";

        public CategoryStatistics(Datamodel.Datamodel datamodel) : base(datamodel) { }

        #region PRIVATE AREA

        /// <summary>
        /// Returns all income rows first, then all expenditure rows, each in the same tree order.
        /// calculatePreviousMonthDelta pairs rows by index, so it depends on this order being the
        /// same for both months.
        /// </summary>
        private CategoryStatisticsObject[] createEmptyCategoryStatObjectList(List<Category> categoryList)
        {
            List<CategoryStatisticsObject> statisitcList = new List<CategoryStatisticsObject>();

            try
            {
                statisitcList.AddRange(rekCreateEmptyCategoryStatObjectList(categoryList, EntryKind.Income));
                statisitcList.AddRange(rekCreateEmptyCategoryStatObjectList(categoryList, EntryKind.Expenditure));
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating an empty category stats object: " + exc.ToString());
            }

            return statisitcList.ToArray();
        }

        /// <summary>
        /// Walks the category tree depth first, so a category's row is followed directly by the
        /// rows of its subcategories. A row name is the localized earnings or expenditures word, "
        /// - " and the category text, while PureCategoryName keeps just the category text so
        /// balance rows can merge the income and expenditure rows of one category. An empty list
        /// yields an empty array, which ends the recursion.
        /// </summary>
        private CategoryStatisticsObject[] rekCreateEmptyCategoryStatObjectList(List<Category> categoryList, EntryKind entryKind)
        {
            List<CategoryStatisticsObject> statisitcList = new List<CategoryStatisticsObject>();

            try
            {
                String newPath = "";
                CategoryStatisticsObject statObj;

                foreach (Category category in categoryList)
                {

                    newPath = category.ToString();

                    statObj = new CategoryStatisticsObject();

                    if (entryKind.Equals(EntryKind.Expenditure))
                    {
                        statObj.setName(Dictionary.getWord("expenditures") + " - " + newPath);
                    }
                    else
                    {
                        statObj.setName(Dictionary.getWord("earnings") + " - " + newPath);
                    }

                    statObj.PureCategoryName = newPath;
                    statObj.CategoryColor = category.Color;

                    statisitcList.Add(statObj);
                    statisitcList.AddRange(rekCreateEmptyCategoryStatObjectList(category.SubCategoryList, entryKind));

                }
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating an empty category stats list by rekursion: " + exc.ToString());
            }

            return statisitcList.ToArray();
        }

        /// <summary>
        /// Totals one calendar month. An entry adds its amount, and one to the count, to every row
        /// whose name equals the kind word plus " - " plus its category text. It also adds to every
        /// row whose name plus " -&gt;" begins that text, so parent rows include their subcategory
        /// entries and a sum over all rows counts nested entries more than once. Entries whose
        /// category matches no row are ignored.
        /// </summary>
        private List<CategoryStatisticsObject> createMonthStatisticValues(int year, int month, List<Category> categoryList, Boolean showCategoryBalances)
        {
            String categoryValue = "";
            Double amount = 0;

            List<CategoryStatisticsObject> categoryStatistic = new List<CategoryStatisticsObject>();

            try
            {
                // The range runs from the first to the last day of the month; DateTime throws for
                // a month outside 1 to 12, and that surfaces as the wrapped exception below.
                DateTime start = new DateTime(year, month, 1);
                DateTime end = new DateTime(year, month, DateTime.DaysInMonth(year, month));

                categoryStatistic.AddRange(createEmptyCategoryStatObjectList(categoryList));

                List<SingleEntry> singleEntryList = this.datamodel.CurrentAccount.loadSingleEntries(start, end);

                Property categoryProp = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);
                Property amountProp = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);

                foreach (SingleEntry singleEntry in singleEntryList)
                {
                    categoryValue = categoryProp.parseValue(singleEntry.getValueByPropertyId(categoryProp.Id)).ToString();
                    amount = Convert.ToDouble(singleEntry.getValueByPropertyId(amountProp.Id).ValueObject);

                    for (int i = 0; i < categoryStatistic.Count; i++)
                    {
                        // The entry's kind decides which word is prefixed, so an income entry can
                        // only land in earnings rows and an expenditure entry only in expenditure
                        // rows.
                        if ((((Dictionary.getWord(("earnings")) + " - " + categoryValue).ToString().Equals(categoryStatistic[i].getName())
                            || ((Dictionary.getWord(("earnings")) + " - " + categoryValue).ToString().StartsWith(categoryStatistic[i].getName() + categoryDivider)))
                            && singleEntry.Kind.Equals(EntryKind.Income))
                            || (((Dictionary.getWord("expenditures") + " - " + categoryValue).Equals(categoryStatistic[i].getName())
                            || ((Dictionary.getWord("expenditures") + " - " + categoryValue).StartsWith(categoryStatistic[i].getName() + categoryDivider)))
                            && singleEntry.Kind.Equals(EntryKind.Expenditure)))
                        {
                            categoryStatistic[i].addAmount(amount);
                            categoryStatistic[i].addNumberOfEntries(1);
                        }
                    }
                }

                foreach (RegularEntry rEntry in this.datamodel.CurrentAccount.RegularEntryList)
                {
                    categoryValue = categoryProp.parseValue(rEntry.getValueByPropertyId(categoryProp.Id)).ToString();
                    amount = Convert.ToDouble(rEntry.getValueByPropertyId(amountProp.Id).ValueObject);

                    // A regular entry counts once per occurrence date inside the month; two dates
                    // in the month add its amount twice and two to the count.
                    List<DateTime> foundDateTimes = rEntry.calculateCurrentDateInDateTimeRange(start, end);

                    for (int i = 0; i < categoryStatistic.Count; i++)
                    {
                        foreach (DateTime foundedDate in foundDateTimes)
                        {
                            if ((((Dictionary.getWord(("earnings")) + " - " + categoryValue).ToString().Equals(categoryStatistic[i].getName())
                            || ((Dictionary.getWord(("earnings")) + " - " + categoryValue).ToString().StartsWith(categoryStatistic[i].getName() + categoryDivider)))
                            && rEntry.Kind.Equals(EntryKind.Income))
                            || (((Dictionary.getWord("expenditures") + " - " + categoryValue).Equals(categoryStatistic[i].getName())
                            || ((Dictionary.getWord("expenditures") + " - " + categoryValue).StartsWith(categoryStatistic[i].getName() + categoryDivider)))
                            && rEntry.Kind.Equals(EntryKind.Expenditure)))
                            {
                                categoryStatistic[i].addAmount(amount);
                                categoryStatistic[i].addNumberOfEntries(1);
                            }
                        }

                    }
                }

                // Merges the earnings and expenditure rows of one category under the localized
                // balance word: earnings sums add, expenditure sums subtract, and counts add. For
                // example, earnings 500 and expenditures 120 for Food give a balance of 380.
                // Balance rows are appended after all kind rows, so the leading rows keep their
                // positions.
                if (showCategoryBalances)
                {
                    Dictionary<String, CategoryStatisticsObject> tempList = new Dictionary<string, CategoryStatisticsObject>();

                    foreach (CategoryStatisticsObject catStat in categoryStatistic)
                    {
                        String catName = catStat.getName();

                        String balanceKey = Dictionary.getWord("balance") + " - " + catStat.PureCategoryName;
                        CategoryStatisticsObject tempObj = new CategoryStatisticsObject();

                        if (tempList.ContainsKey(balanceKey))
                        {
                            if (tempList.TryGetValue(balanceKey, out tempObj))
                            {

                                // The row's kind is read back from the localized prefix of its
                                // name.
                                if (catName.StartsWith(Dictionary.getWord("expenditures")))
                                {
                                    tempObj.addAmount(catStat.getSum() * -1);
                                }
                                else
                                {
                                    tempObj.addAmount(catStat.getSum());
                                }

                                tempObj.addNumberOfEntries(catStat.getNumberOfEntries());
                            }
                        }
                        else
                        {
                            tempObj.PureCategoryName = catStat.PureCategoryName;
                            tempObj.CategoryColor = catStat.CategoryColor;
                            tempObj.setName(balanceKey);

                            if (catName.StartsWith(Dictionary.getWord("expenditures")))
                            {
                                tempObj.addAmount(catStat.getSum() * -1);
                            }
                            else
                            {
                                tempObj.addAmount(catStat.getSum());
                            }

                            tempObj.addNumberOfEntries(catStat.getNumberOfEntries());
                            tempList.Add(balanceKey, tempObj);
                        }
                    }

                    foreach (KeyValuePair<String, CategoryStatisticsObject> entry in tempList)
                    {
                        categoryStatistic.Add(entry.Value);
                    }
                }


            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating month stats values: " + exc.ToString());
            }

            return categoryStatistic;
        }

        /// <summary>
        /// Sets on each current row the percentage change of its sum against the previous month's
        /// row at the same index, recomputing the previous month from scratch; January looks back
        /// to December of the year before. A row is updated only when both names agree, otherwise
        /// its delta keeps its earlier value. The current list is changed in place and returned.
        /// </summary>
        private List<CategoryStatisticsObject> calculatePreviousMonthDelta(List<CategoryStatisticsObject> currentMonthStas, int currentYear, int currentMonth, List<Category> categoryList, bool showCategoryBalances)
        {
            try
            {
                int prevMonth = currentMonth - 1;
                int prevYear = currentYear;

                if (currentMonth == 1)
                {
                    prevMonth = 12;
                    prevYear = currentYear - 1;
                }

                List<CategoryStatisticsObject> prevMonthStats = this.createMonthStatisticValues(prevYear, prevMonth, categoryList, showCategoryBalances);

                // Both lists come from the same category list and flag, so they have the same rows
                // in the same order.
                for (int i = 0; i < currentMonthStas.Count; i++)
                {
                    if (currentMonthStas[i].getName().Equals(prevMonthStats[i].getName()))
                    {
                        double prevMonthValue = prevMonthStats[i].getSum();
                        double currentMonthValue = currentMonthStas[i].getSum();

                        double deltaValue = 0;

                        // When both values are non-zero this is the percent change: prev 200 and
                        // current 250 give 100/200*250-100 = 25, and prev 200 and current 150 give
                        // -25. For negative balances, prev -100 and current -50 give -50.
                        if (prevMonthValue != 0 && currentMonthValue != 0)
                        {
                            deltaValue = (100.0 / (prevMonthValue)) * (currentMonthValue) - 100.0;
                        }
                        else if (prevMonthValue == 0 && currentMonthValue > 0)
                        {
                            // A move away from zero counts as a full +100 or -100 percent. A drop
                            // to zero from a negative value counts as +100 and from a positive
                            // value as -100, and both zero leaves 0.
                            deltaValue = 100;
                        }
                        else if (prevMonthValue == 0 && currentMonthValue < 0)
                        {
                            deltaValue = -100;
                        }
                        else if (prevMonthValue < 0 && currentMonthValue == 0)
                        {
                            deltaValue = 100;
                        }
                        else if (prevMonthValue > 0 && currentMonthValue == 0)
                        {
                            deltaValue = -100;
                        }


                        currentMonthStas[i].setPrevMonthDeltaValue(deltaValue);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when calculating previous month delta: " + exc.ToString());
            }

            return currentMonthStas;
        }

        /// <summary>
        /// Adds up twelve monthly results by row name. The first month's row object for a name
        /// becomes the year accumulator, and later months add their sums and counts to it. Delta
        /// values are never set here, so they stay at 0.
        /// </summary>
        private CategoryStatisticsObject[] createYearStatisticValues(int year, List<Category> categoryList, bool showCategoryBalances)
        {
            List<CategoryStatisticsObject> statisitcList = new List<CategoryStatisticsObject>();
            Dictionary<String, CategoryStatisticsObject> tempSumList = new Dictionary<String, CategoryStatisticsObject>();
            List<CategoryStatisticsObject> monthStats = null;
            String categoryValue = "";

            try
            {
                for (int month = 1; month <= 12; month++)
                {
                    monthStats = this.createMonthStatisticValues(year, month, categoryList, showCategoryBalances);

                    foreach (CategoryStatisticsObject catObj in monthStats)
                    {
                        String categoryName = catObj.getName();

                        CategoryStatisticsObject categoryYearSum = new CategoryStatisticsObject();

                        if (tempSumList.TryGetValue(categoryName, out categoryYearSum))
                        {
                            categoryYearSum.addAmount(catObj.getSum());
                            categoryYearSum.addNumberOfEntries(catObj.getNumberOfEntries());
                        }
                        else
                        {
                            tempSumList.Add(catObj.getName(), catObj);
                        }
                    }
                }

                foreach (KeyValuePair<String, CategoryStatisticsObject> entry in tempSumList)
                {
                    statisitcList.Add(entry.Value);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating year stats values: " + exc.ToString());
            }

            return statisitcList.ToArray();
        }

        /// <summary>
        /// Builds one CategoryByMonthObject per row name, holding one value dated the first of each
        /// month together with a kind. Earnings and expenditure rows take their kind from the name
        /// prefix. Balance rows have neither prefix: they are stored as income when positive and
        /// otherwise as expenditure with the sign flipped, so -80 becomes an expenditure of 80 and
        /// 0 is stored as an expenditure.
        /// </summary>
        private CategoryByMonthObject[] createYearStatisticHistory(int year, List<Category> categoryList, bool showCategoryBalances)
        {
            List<CategoryByMonthObject> stats = new List<CategoryByMonthObject>();
            Dictionary<String, CategoryByMonthObject> tempSumList = new Dictionary<String, CategoryByMonthObject>();

            List<CategoryStatisticsObject> monthStats = null;

            try
            {
                for (int month = 1; month <= 12; month++)
                {
                    monthStats = this.createMonthStatisticValues(year, month, categoryList, showCategoryBalances);

                    foreach (CategoryStatisticsObject catObj in monthStats)
                    {
                        String categoryName = catObj.getName();
                        Color catColor = catObj.CategoryColor;
                        double catSum = catObj.getSum();
                        EntryKind kind = EntryKind.Income;

                        if (categoryName.StartsWith(Dictionary.getWord("earnings")))
                        {
                            kind = EntryKind.Income;
                        }
                        else if (categoryName.StartsWith(Dictionary.getWord("expenditures")))
                        {
                            kind = EntryKind.Expenditure;
                        }
                        else
                        {
                            kind = catSum > 0 ? EntryKind.Income : EntryKind.Expenditure;

                            if (kind.Equals(EntryKind.Expenditure))
                            {
                                catSum = catSum * -1;
                            }
                        }

                        CategoryByMonthObject categoryByMonth = null;

                        if (tempSumList.TryGetValue(categoryName, out categoryByMonth))
                        {
                            categoryByMonth.addValue(new DateTime(year, month, 1), catSum, kind);
                        }
                        else
                        {
                            // The colour comes from the first month in which the name appears.
                            categoryByMonth = new CategoryByMonthObject(categoryName, catColor);
                            categoryByMonth.addValue(new DateTime(year, month, 1), catSum, kind);
                            tempSumList.Add(categoryName, categoryByMonth);
                        }
                    }
                }

                foreach (KeyValuePair<String, CategoryByMonthObject> entry in tempSumList)
                {
                    stats.Add(entry.Value);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when createYearStatisticHistory(): " + exc.ToString());
            }

            return stats.ToArray();
        }

        #endregion

        #region GETTERS

        /// <summary>
        /// Uses the account's whole category tree; the previous month is computed with the same
        /// list and flag so rows line up by index.
        /// </summary>
        public List<CategoryStatisticsObject> getCurrentMonthStatistics(int year, int month, bool showCategoryBalances)
        {
            try
            {
                return this.calculatePreviousMonthDelta(this.createMonthStatisticValues(year, month, datamodel.CurrentAccount.CategoryList, showCategoryBalances), year, month, datamodel.CurrentAccount.CategoryList, showCategoryBalances);
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating current month statistics: " + exc.ToString());
            }
        }

        /// <summary>
        /// Same as above but limited to the given categories and their subcategories.
        /// </summary>
        public List<CategoryStatisticsObject> getCurrentMonthStatistics(int year, int month, List<Category> categoryList, bool showCategoryBalances)
        {
            try
            {
                return calculatePreviousMonthDelta(createMonthStatisticValues(year, month, categoryList, showCategoryBalances), year, month, categoryList, showCategoryBalances);
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating current month statistics: " + exc.ToString());
            }
        }

        /// <summary>
        /// Year totals over the account's whole category tree.
        /// </summary>
        public CategoryStatisticsObject[] getYearStatistics(int year, bool showCategoryBalances)
        {
            try
            {
                return this.createYearStatisticValues(year, datamodel.CurrentAccount.CategoryList, showCategoryBalances);
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when getYearStatistics(): " + exc.ToString());
            }

        }

        /// <summary>
        /// Month-by-month values over the account's whole category tree, one object per row name.
        /// </summary>
        public CategoryByMonthObject[] getYearHistory(int year, bool showCategoryBalances)
        {
            try
            {
                return this.createYearStatisticHistory(year, datamodel.CurrentAccount.CategoryList, showCategoryBalances);
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when getYearHistory(): " + exc.ToString());
            }

        }

        /// <summary>
        /// Year totals limited to the given categories and their subcategories.
        /// </summary>
        public CategoryStatisticsObject[] getYearStatistics(int year, List<Category> categoryList, bool showCategoryBalances)
        {
            try
            {
                return createYearStatisticValues(year, categoryList, showCategoryBalances);
            }
            catch (Exception exc)
            {
                throw new Exception("An error occured when creating year statistics: " + exc.ToString());
            }
        }

        #endregion
    }


    /// <summary>
    /// Extends the shared statistics row with a percentage change against the previous month, a
    /// display colour that is white until set, and the bare category text without the kind prefix
    /// that the row name carries.
    /// </summary>
    public class CategoryStatisticsObject : StatisticsObject
    {
        /// <summary>
        /// Stays 0 unless calculatePreviousMonthDelta finds a same-named row at the same index.
        /// </summary>
        private Double categoryDeltaToPrevMonth = 0;
        private Color color = Color.White;
        private String pureCategoryName = "";

        public CategoryStatisticsObject() { }

        public void setPrevMonthDeltaValue(Double value)
        {
            this.categoryDeltaToPrevMonth = value;
        }

        public Double getPrevMonthDelta()
        {
            return this.categoryDeltaToPrevMonth;
        }

        public Color CategoryColor
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public String PureCategoryName
        {
            get { return this.pureCategoryName; }
            set { this.pureCategoryName = value; }
        }
    }
}
