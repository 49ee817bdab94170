/*
 * Answers a search over the current account's entries by building one candidate list and narrowing
 * it step by step. selectEntriesByTimeRange loads single entries for the date range and gathers
 * those of the wanted kind plus regular entries of that kind; newSearch then passes the list
 * through the category, text and amount filters. Each filter removes non-matching entries from the
 * list it is given and returns that same list. Every step catches its own errors and logs them
 * through the shared exception handler, so after a failure that step returns the list as it
 * stands.
 */
using System;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using System.Collections.Generic;

namespace MyMicroBalance.Function.SearchEngine
{
    public class Search
    {
        /// <summary>
        /// Source of the current account and the property configuration that every filter reads.
        /// </summary>
        private Datamodel.Datamodel datamodel;

        /// <summary>
        /// Shared handler instance, taken from getInstance, that receives every error caught in
        /// this class.
        /// </summary>
        private ExceptionHandler exceptionHandler;

        public Search(Datamodel.Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
        }

        /// <summary>
        /// Builds the unfiltered candidates: single entries of entryKind from the lists read after
        /// the load, then every regular entry whose Kind equals entryKind. Regular entries are
        /// picked by kind alone, with no date test here.
        /// </summary>
        private List<Entry> selectEntriesByTimeRange(DateTime startDateTime, DateTime endDateTime, EntryKind entryKind)
        {
            List<Entry> entryList = new List<Entry>();
            try
            {
                // Runs before the single-entry lists are read, so they are read after the load for
                // this range.
                datamodel.CurrentAccount.loadSingleEntries(startDateTime, endDateTime);
                // A kind other than Income or Expenditure adds no single entries, and only
                // matching regular entries are collected then.
                if (entryKind.Equals(EntryKind.Income))
                {
                    entryList.AddRange(datamodel.CurrentAccount.SingleIncomeList.ToArray());
                }
                else if (entryKind.Equals(EntryKind.Expenditure))
                {
                    entryList.AddRange(datamodel.CurrentAccount.SingleExpendituresList.ToArray());
                }
                // The foreach casts each element to RegularEntry.
                foreach(RegularEntry entry in datamodel.CurrentAccount.RegularEntryList)
                {
                    if (entry.Kind.Equals(entryKind))
                    {
                        entryList.Add(entry);
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the entries added so far are still returned.
                exceptionHandler.logException("An error occured when creating a list of entries to search: " + e.ToString());
            }
            return entryList;
        }

        /// <summary>
        /// Removes from the given list, in place, every entry with no string property value
        /// matching nameText. Exact mode needs the whole value to equal nameText and is case-sensitive; otherwise
        /// any substring matches, ignoring case.
        /// </summary>
        private List<Entry> searchName(List<Entry> list, string nameText, bool exact)
        {
            try
            {
                // Removing at i and then decrementing i keeps the next entry, which shifts into
                // slot i, from being skipped.
                for (int i = 0; i < list.Count; i++)
                {
                    Entry entry = list[i];
                    bool found = false;

                    foreach (Value v in entry.ValueList)
                    {
                        // Only values of String simple properties are compared, so an entry
                        // without such a value is removed.
                        Property p = datamodel.PropertyConfiguration.getPropertyById(v.PropertyId);
                        if (p is SimpleProperty && ((SimpleProperty)p).SimplePropertyKind.Equals(SimplePropertyKind.String))
                        {
                            string s = p.parseValue(v).ToString();
                            // The loop only runs when the value is at least as long as nameText, so in
                            // exact mode a shorter value never matches, and an exact match is
                            // tested the same way on every pass.
                            for (int j = 0; j <= s.Length - nameText.Length; j++)
                            {
                                if (exact)
                                {
                                    if (s.Equals(nameText))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    // Each window of nameText's length is lowercased and compared:
                                    // for "Groceries" and "CER" the window at j = 3 ("cer")
                                    // matches.
                                    if (s.Substring(j, nameText.Length).ToLower().Equals(nameText.ToLower()))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // One matching value is enough to keep the entry, so its remaining values
                        // are not checked.
                        if (found)
                        {
                            break;
                        }
                    }

                    if (!found)
                    {
                        list.RemoveAt(i);
                        i--;
                    }
                }
            }
            catch (Exception e)
            {
                // If a pass throws, entries before i are already filtered and later ones stay
                // unchecked.
                exceptionHandler.logException("An error occured when searching for a string value: " + e.ToString());
            }
            return list;
        }

        /// <summary>
        /// Keeps entries with an amount property inside the bounds. A bound of 0 means unbounded,
        /// so with amountFrom 10 and amountTo 0 every amount of at least 10 matches.
        /// </summary>
        private List<Entry> searchAmount(List<Entry> list, double amountFrom, double amountTo)
        {
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Entry entry = list[i];
                    bool found = false;

                    foreach (Value v in entry.ValueList)
                    {
                        Property p = datamodel.PropertyConfiguration.getPropertyById(v.PropertyId);
                        if (p is AmountProperty)
                        {
                            // The raw ValueObject is converted here, not the result of parseValue
                            // as in the text filter.
                            double amount = Convert.ToDouble(v.ValueObject);
                            // Both bounds are inclusive: with 10 and 50, amounts 10 and 50 match
                            // and 50.01 does not. Since 0 means no bound, a bound of exactly zero
                            // cannot be requested.
                            if (amountFrom != 0 && amountTo != 0)
                            {
                                if (amount >= amountFrom && amount <= amountTo)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            else if (amountFrom != 0)
                            {
                                if (amount >= amountFrom)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            else if (amountTo != 0)
                            {
                                if (amount <= amountTo)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }

                    // Entries without an AmountProperty value are removed as well.
                    if (!found)
                    {
                        list.RemoveAt(i);
                        i--;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when searching for an amount: " + e.ToString());
            }
            return list;
        }

        /// <summary>
        /// Keeps the entries whose default category value has the Id of a category in categoryList.
        /// </summary>
        private List<Entry> searchGroup(List<Entry> list, List<Category> categoryList)
        {
            try
            {
                // The category property is looked up once, before the loop, and then used to find
                // each entry's value.
                Property defaultCategoryProperty = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);
                for (int i = 0; i < list.Count; i++)
                {
                    Entry entry = list[i];
                    Category category = (Category)defaultCategoryProperty.parseValue(entry.getValueByPropertyId(defaultCategoryProperty.Id));
                    bool found = false;

                    foreach (Category c in categoryList)
                    {
                        // Categories are matched by Id, so a different Category object with the
                        // same Id still counts.
                        if (category.Id.Equals(c.Id))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        list.RemoveAt(i);
                        i--;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when searching for categories: " + e.ToString());
            }
            return list;
        }

        /// <summary>
        /// The filters run in order: time range and kind, categories, then text when nameText is not
        /// empty, then amount when a bound is non-zero. Every step narrows the same list. A null nameText
        /// throws, and the error is logged.
        /// </summary>
        public List<Entry> newSearch(DateTime startDateTime, DateTime endDateTime, List<Category> categoryList, string nameText, double amountFrom, double amountTo, EntryKind entryKind, bool exact)
        {
            List<Entry> entryList = new List<Entry>();
            try
            {
                entryList.AddRange(selectEntriesByTimeRange(startDateTime, endDateTime, entryKind));
                // The category filter always runs, so an empty categoryList gives an empty result.
                entryList = searchGroup(entryList, categoryList);
                if (!nameText.Equals(string.Empty))
                {
                    entryList = searchName(entryList, nameText, exact);
                }
                // The text and amount filters are skipped when their inputs are empty or zero,
                // which leaves the list from the earlier steps.
                if ((amountFrom != 0) || (amountTo != 0))
                {
                    entryList = searchAmount(entryList, amountFrom, amountTo);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when searching for entries: " + e.ToString());
            }
            // After a failure, the list as built so far is returned.
            return entryList;
        }
    }
}
