using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Crypto;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.IO.File
{
    /// <summary>
    /// Import the oldest files from MyMicroBalance.
    /// </summary>
    public class Weltatro10xImport
    {
        
        /// <summary>
        /// Access all parameter, which are defined for the program.
        /// </summary>
        private Parameter param;

        /// <summary>
        /// Handles the exceptions.
        /// </summary>
        private ExceptionHandler exceptionHandler;
        
        /// <summary>
        /// Represents the datamodel object, which contains basically all data.
        /// </summary>
        private Datamodel.Datamodel datamodel;
                
        /// <summary>
        /// Handles the work with the progress bar.
        /// </summary>
        private SingletonProgressBar progressBar;

        /// <summary>
        /// The main form of the program. This member is required for accessing elements of the User interface.
        /// </summary>
        private Form1 main;

        /// <summary>
        /// A holder for the Property name.
        /// </summary>
        private Property nameProperty;

        /// <summary>
        /// A holder for the Property amount.
        /// </summary>
        private Property amountProperty;

        /// <summary>
        /// A holder for the Property interval.
        /// </summary>
        private Property intervalProperty;

        /// <summary>
        /// A holder for the Property category.
        /// </summary>
        private Property categoryProperty;

        /// <summary>
        /// Represents a counter of the imported entries, whose Ids are negative. Those can only be assigned to
        /// to regular entries. Because of multiple references in the old file format they are skipped,
        /// </summary>
        private static int _highRegularFailureID = -1000000;

        /// <summary>
        /// Represents a counter of the imported entries, whose Ids are positive. Those can only be assigned to
        /// to single entries. Because of multiple references in the old file format they are skipped,
        /// </summary>
        private static int _highSingleFailureID = 1000000;


        /// <summary>
        /// Defines a import handler, which handles the access to weltatro 1.0 files with the extension '.weltatro'.
        /// </summary>
        /// <param name="main">Frame to the main form.</param>
        /// <param name="datamodel">Represents a reference on the only Datamodel object, which contains all current data.</param>
        public Weltatro10xImport(Form1 main, Datamodel.Datamodel datamodel)
        {
            this.main = main;
            this.datamodel = datamodel;
            this.param = datamodel.Parameter;
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.progressBar = SingletonProgressBar.getInstance();
            this.initProperties();
        }

        /// <summary>
        /// Init the defaults properties.
        /// </summary>
        private void initProperties()
        {
            try
            {
                if ((this.datamodel != null) && ((this.datamodel.PropertyConfiguration != null)))
                {
                    this.nameProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name);
                    this.amountProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                    this.intervalProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Interval);
                    this.categoryProperty = this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);
                }
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when initiating the properties: " + e.ToString());
            }
        }

        /// <summary>
        /// Test if the given file is an valid MyMicroBalance-file. If so the input is supported and can be processed.
        /// </summary>
        /// <param name="file">File, which should be imported.</param>
        /// <param name="password">Password, to access the content of the file.</param>
        /// <returns>true, if the given file is really an weltatro-file, otherwise false.</returns>
        public bool existsFile(string file, string password)
        {
            bool returnValue = true;

            // The root element name is stored encrypted, so the path can only match when the key
            // comes from the password the file was written with.
            Crypto.Crypto textEncryptor = new Crypto.Crypto();
            textEncryptor.CreateKey(password);

            XPathDocument doc = null;
            XPathNavigator nav = null;

            // If loading fails, nav stays null and the Select below throws. That is caught, so a
            // missing or unreadable file also returns false.
            try
            {
                doc = new XPathDocument(file);
                nav = doc.CreateNavigator();
            }
            catch (System.IO.FileNotFoundException)
            {
                returnValue = false;

            }
            catch (System.Exception)
            {
                returnValue = false;
            }

            try
            {
                // No matching root node means the file is not this format or the password is
                // wrong. Both cases give false.
                XPathNodeIterator programName = nav.Select(textEncryptor.encryptText("MyMicroBalance"));

                if (programName.Count == 0)
                {
                    returnValue = false;
                }
            }
            catch (System.Exception)
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Import a file, which was created with WELTATRO version 1.0.x.  The data of this file saved into the Datamodel.
        /// </summary>
        /// <param name="file">File, which should be imported.</param>
        /// <param name="password">Password, to access the content of the file.</param>
        /// <param name="categories">indicates if the categories should be mapped when the interval data is imported.</param>
        /// <param name="settings">indicates if the settings should be mapped when the interval data is imported.</param>
        /// <param name="standingEarnings">indicates if the standing earnings should be mapped when the interval data is imported.</param>
        /// <param name="standingExpenses">indicates if the standing expenses should be mapped when the interval data is imported.</param>
        /// <param name="uniqueEarnings">indicates if the unique earnings should be imported when the interval data is imported.</param>
        /// <param name="uniqueExpenses">indicates if the unique expenses should be imported when the interval data is imported.</param>
        /// <returns>total success of the import.</returns>
        public bool importOldFile(string file, string password, bool categories, bool settings, bool standingEarnings, bool standingExpenses, bool uniqueEarnings, bool uniqueExpenses)
        {
            // Any failure below sets this to false, and a false value also keeps the collected
            // entries out of the account.
            bool returnValue = true;

            ArrayList al = new ArrayList();

            // Element and attribute names in the file are stored encrypted with the password's
            // key. Every XPath segment below is encrypted with the same key, so a wrong password
            // finds no nodes.
            Crypto.Crypto textEncryptor = new Crypto.Crypto();
            textEncryptor.CreateKey(password);

            XPathDocument doc = null;
            XPathNavigator nav = null;

            try
            {
                doc = new XPathDocument(file);
                nav = doc.CreateNavigator();
            }
            catch (System.IO.FileNotFoundException)
            {
                returnValue = false;

            }
            catch (System.Exception)
            {
                returnValue = false;
            }

            try
            {
                this.progressBar.setText(Dictionary.getWord("import"));

                // Each branch below builds its own full path from the encrypted root name, so this
                // iterator is never advanced.
                XPathNodeIterator weltatroIt = nav.Select(textEncryptor.encryptText("MyMicroBalance"));

                // Settings and categories are read before the entries. createValueList resolves
                // category names against the account, so categories imported here are found there.
                if (settings == true)
                {
                    XPathNodeIterator individParamIt = nav.Select(textEncryptor.encryptText("MyMicroBalance") + "/" + textEncryptor.encryptText("individualParameter") + "/node()");
                    this.readSettingsFromBalance(individParamIt, textEncryptor);
                }

                if (categories == true)
                {
                    XPathNodeIterator groupsIt = nav.Select(textEncryptor.encryptText("MyMicroBalance") + "/" + textEncryptor.encryptText("individGruppen") + "/" + textEncryptor.encryptText("gruppe"));
                    this.readCategoriesFromBalance(groupsIt, textEncryptor);
                }

                // Currency errors are only logged. They do not change the return value, so the
                // entry import still runs.
                try
                {
                    //WELTATRO individual currencies
                    XPathNodeIterator currencyIt = nav.Select(textEncryptor.encryptText("MyMicroBalance") + "/" + textEncryptor.encryptText("Währung") + "/node()");

                    // The children are read by position: first symbol, then second symbol, then
                    // the exchange rate of the second currency. Reordering these calls would put
                    // values into the wrong settings.
                    if (currencyIt.Count > 0)
                    {
                        currencyIt.MoveNext();
                        this.param.setFirstSymbol(textEncryptor.decryptText(currencyIt.Current.Value.ToString()));
                        currencyIt.MoveNext();
                        this.param.setSecondSymbol(textEncryptor.decryptText(currencyIt.Current.Value.ToString()));
                        currencyIt.MoveNext();
                        this.param.setSecondCurrencyValue(AmountLocalisation.convertWELTATROStandardStringToDouble(textEncryptor.decryptText(currencyIt.Current.Value.ToString())));
                        // The main currency sign is taken from the first symbol just stored, so it
                        // has to come after setFirstSymbol.
                        this.datamodel.PropertyConfiguration.updateMainCurrencySign(this.param.getFirstSymbol());
                    }
                }
                catch (System.Exception e)
                {
                    this.exceptionHandler.logException("An error occured when trying to import currency information: " + e.ToString());
                }

                //import income/expense entries, according to the weltatro definition
                if ((standingEarnings == true) | (standingExpenses == true) | (uniqueEarnings == true) | (uniqueExpenses == true))
                {
                    // Entries are collected by their file id before anything is added to the
                    // account. This lets the same recurring entry, which appears once in each
                    // month it occurs, be merged into one entry with several dates.
                    SortedDictionary<int, Entry> idSortedEntryList = new SortedDictionary<int, Entry>();

                    // Months 1 to 12 are each stored under their own element. The progress value k
                    // * 7 runs from 7 to 84, and 100 is set only once all entries are collected.
                    for (int k = 1; k < 13; k++)
                    {
                        double progValue = k * 7;
                        this.progressBar.setState(System.Convert.ToInt32(progValue));

                        XPathNodeIterator incomeIt = nav.Select(textEncryptor.encryptText("MyMicroBalance") + "/" + textEncryptor.encryptText("monat") + "[@" + textEncryptor.encryptText("id") + "='" + textEncryptor.encryptText(System.Convert.ToString(k)) + "']/" + textEncryptor.encryptText("eingaenge") + "/node()");

                        while (incomeIt.MoveNext())
                        {
                            // A bad entry is skipped and marks the whole import as failed. The
                            // loop still goes on with the next entries.
                            try
                            {
                                //get the id of the income
                                int id = System.Convert.ToInt32(textEncryptor.decryptText(incomeIt.Current.GetAttribute(textEncryptor.encryptText("id"), "")));

                                // The child fields are read by position in the order name, amount,
                                // day, month name, year, interval, category. Each MoveToNext steps
                                // to the next sibling, so this order must match the file.
                                incomeIt.Current.MoveToFirstChild();
                                string name = textEncryptor.decryptText(incomeIt.Current.Value).ToString();

                                incomeIt.Current.MoveToNext();
                                double amount = AmountLocalisation.convertWELTATROStandardStringToDouble(textEncryptor.decryptText(incomeIt.Current.Value));

                                incomeIt.Current.MoveToNext();
                                int day = System.Convert.ToInt32(textEncryptor.decryptText(incomeIt.Current.Value));

                                incomeIt.Current.MoveToNext();
                                string monthName = textEncryptor.decryptText(incomeIt.Current.Value).ToString();

                                incomeIt.Current.MoveToNext();
                                int year = System.Convert.ToInt32(textEncryptor.decryptText(incomeIt.Current.Value));

                                incomeIt.Current.MoveToNext();
                                string interval = textEncryptor.decryptText(incomeIt.Current.Value).ToString();

                                incomeIt.Current.MoveToNext();
                                string category = textEncryptor.decryptText(incomeIt.Current.Value).ToString();

                                //reset empty entries
                                if (interval.Equals(string.Empty)) interval = "einmalig";
                                // The month name may be the Austrian form of January. It is mapped
                                // to the form the month lookup accepts before getMonthNumber is
                                // called.
                                if (monthName.Equals("Jänner")) monthName = "Januar";
                                if (category.Equals(string.Empty)) category = "Sonstiges";

                                //parse validdate.
                                DateTime validDate = System.DateTime.Now;

                                //Select last day of month, if it is getting invalid.
                                if (System.DateTime.DaysInMonth(year, MonthOperations.getMonthNumber(monthName)) >= day)
                                {
                                    validDate = new DateTime(year, MonthOperations.getMonthNumber(monthName), day);
                                }
                                else
                                {
                                    validDate = new DateTime(year, MonthOperations.getMonthNumber(monthName), System.DateTime.DaysInMonth(year, MonthOperations.getMonthNumber(monthName)));
                                }

                                //create the entry respectively add this value to the existing value
                                idSortedEntryList = this.addOrUpdateImportedEntries(idSortedEntryList, EntryKind.Income, id, name, validDate, interval, amount, category);
                            }
                            catch (System.Exception)
                            {
                                returnValue = false;
                            }
                        }
                    }

                    // This pass matches the income loop above, but reads the expense elements and
                    // uses EntryKind.Expenditure. Both passes share one dictionary, so ids are
                    // shared between incomes and expenses.
                    for (int k = 1; k < 13; k++)
                    {
                        double progValue = k * 7;
                        this.progressBar.setState(System.Convert.ToInt32(progValue));

                        XPathNodeIterator expIt = nav.Select(textEncryptor.encryptText("MyMicroBalance") + "/" + textEncryptor.encryptText("monat") + "[@" + textEncryptor.encryptText("id") + "='" + textEncryptor.encryptText(System.Convert.ToString(k)) + "']/" + textEncryptor.encryptText("ausgaenge") + "/node()");

                        while (expIt.MoveNext())
                        {
                            try
                            {
                                //get the id of the expenditure
                                int id = System.Convert.ToInt32(textEncryptor.decryptText(expIt.Current.GetAttribute(textEncryptor.encryptText("id"), "")));

                                // The fields come in the same positional order as for incomes.
                                expIt.Current.MoveToFirstChild();
                                string name = textEncryptor.decryptText(expIt.Current.Value).ToString();

                                expIt.Current.MoveToNext();
                                double amount = AmountLocalisation.convertWELTATROStandardStringToDouble(textEncryptor.decryptText(expIt.Current.Value));

                                expIt.Current.MoveToNext();
                                int day = System.Convert.ToInt32(textEncryptor.decryptText(expIt.Current.Value));

                                expIt.Current.MoveToNext();
                                string monthName = textEncryptor.decryptText(expIt.Current.Value).ToString();

                                expIt.Current.MoveToNext();
                                int year = System.Convert.ToInt32(textEncryptor.decryptText(expIt.Current.Value));

                                expIt.Current.MoveToNext();
                                string interval = textEncryptor.decryptText(expIt.Current.Value).ToString();

                                expIt.Current.MoveToNext();
                                string category = textEncryptor.decryptText(expIt.Current.Value).ToString();

                                //reset empty entries
                                if (interval.Equals(string.Empty)) interval = "einmalig";
                                if (monthName.Equals("Jänner")) monthName = "Januar";
                                if (category.Equals(string.Empty)) category = "Sonstiges";

                                //parse validdate.
                                DateTime validDate = System.DateTime.Now;

                                //Select last day of month, if it is getting invalid.
                                if (System.DateTime.DaysInMonth(year, MonthOperations.getMonthNumber(monthName)) >= day)
                                {
                                    validDate = new DateTime(year, MonthOperations.getMonthNumber(monthName), day);
                                }
                                else
                                {
                                    validDate = new DateTime(year, MonthOperations.getMonthNumber(monthName), System.DateTime.DaysInMonth(year, MonthOperations.getMonthNumber(monthName)));
                                }

                                //create the entriy respectively add this value to the existing value
                                idSortedEntryList = this.addOrUpdateImportedEntries(idSortedEntryList, EntryKind.Expenditure, id, name, validDate, interval, amount, category);
                            }
                            catch (System.Exception)
                            {
                                returnValue = false;
                            }
                        }
                    }

                    //add the imported entries into the datamodel
                    if (returnValue == true)
                    {
                        this.progressBar.setState(100);

                        foreach (KeyValuePair<int, Entry> sortedEntry in idSortedEntryList)
                        {
                            // Only the kinds selected by the four flags are added. Regular entries
                            // count as standing entries and single entries count as unique
                            // entries, and the Kind splits them into earnings and expenses.
                            if (standingEarnings && sortedEntry.Value is RegularEntry && sortedEntry.Value.Kind.Equals(EntryKind.Income) ||
                                standingExpenses && sortedEntry.Value is RegularEntry && sortedEntry.Value.Kind.Equals(EntryKind.Expenditure) ||
                                uniqueEarnings && sortedEntry.Value is SingleEntry && sortedEntry.Value.Kind.Equals(EntryKind.Income) ||
                                (uniqueExpenses && sortedEntry.Value is SingleEntry && sortedEntry.Value.Kind.Equals(EntryKind.Expenditure)) == true)
                            {
                                this.datamodel.CurrentAccount.addOrUpdateEntry(sortedEntry.Value, true, true, sortedEntry.Value.TransferAccountId, sortedEntry.Value.TransferEntryId, param.getEntryTransferType());
                            }
                        }
                    }

                    // The form is refreshed only when entries were requested, even if only
                    // settings or categories were imported.
                    this.main.setOrUpdateFormParameter();
                    this.main.updateIncomeOutcomeListViews(false);
                    this.main.refreshAllCategories();
                    this.progressBar.reset();
                }
            }
            catch (System.Exception)
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Add new entries into the given SortedList. If the Entry (determined by all properties execpt the Date property) already exists, then the given Date 
        /// would be added to the existing Entry. Otherwise the new Entry would be added to the SortedList.
        /// </summary>
        /// <param name="sortedEntryList">SortedList with all already imported Entry items.</param>
        /// <param name="entryKind">Kind of the Entry object (Income or Expenditure.</param>
        /// <param name="id">A values, which represented the Id of the entry.</param>
        /// <param name="name">Name of the Entry object.</param>
        /// <param name="dateTime">DateTime of the execution of the Entry object.</param>
        /// <param name="interval">Interval between the execution of the Entry object.</param>
        /// <param name="amount">Amount of the Entry object.</param>
        /// <param name="category">Category of the Entry object.</param>
        /// <returns>SortedList with the new entries.</returns>
        private SortedDictionary<int, Entry> addOrUpdateImportedEntries(SortedDictionary<int, Entry> sortedEntryList, EntryKind entryKind, int id, string name, DateTime dateTime, string interval, double amount, string category)
        {
            // Errors are logged and the dictionary is returned unchanged, so one bad entry does
            // not stop the caller's loop.
            try
            {
                //find out if ID exists OR name exists OR do nor exist
                Entry entry = null;
                sortedEntryList.TryGetValue(id, out entry);

                if (entry != null)
                {
                    //check this is really the same entry
                    if (entry.getValueByPropertyId(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id).ValueObject.ToString().Equals(name)
                        && System.Convert.ToDouble(entry.getValueByPropertyId(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject) == amount)
                    {
                        //ID-Point              
                        //add the sortedKeys 
                        if (entry is RegularEntry)
                        {
                            RegularEntry regEntry = (RegularEntry)entry;
                            regEntry.DateRange.DateList.Add(dateTime);
                        }
                    }
                    else
                    {
                        //id-Failing-Case, where the same ID number is used for reference in old weltatro format
                        if ((!entry.getValueByPropertyId(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id).ValueObject.ToString().Equals(name))
                            || (System.Convert.ToDouble(entry.getValueByPropertyId(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject) != amount))
                        {
                            //search for entry with same name & amount and date
                            entry = tryGetValueByNameAndAmount(sortedEntryList, name, amount);

                            // A match by name and amount that is a regular entry takes this date
                            // as another occurrence.
                            if (entry != null && entry is RegularEntry)
                            {
                                //exist 
                                RegularEntry regEntry = (RegularEntry)entry;
                                regEntry.DateRange.DateList.Add(dateTime);
                            }
                            else
                            {
                                if (entry == null && id < 0)
                                {
                                    // Keys from these counters are kept clear of the file's ids.
                                    // The counters are static, so they are shared by all instances
                                    // and keep counting across imports in one process.
                                    _highRegularFailureID--;
                                    sortedEntryList = addNewRegularEntry(sortedEntryList, _highRegularFailureID, dateTime, name, amount, category, interval, entryKind);
                                }
                                else
                                {
                                    // The counter is incremented before use, so the first key
                                    // given out is 1000001.
                                    _highSingleFailureID++;
                                    sortedEntryList = addNewSingleEntry(sortedEntryList, _highSingleFailureID, dateTime, name, amount, category, interval, entryKind);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //new Values           
                    if (id > 0)
                    {
                        sortedEntryList = this.addNewSingleEntry(sortedEntryList, id, dateTime, name, amount, category, interval, entryKind);
                    }
                    else if (id < 0)
                    {
                        sortedEntryList = this.addNewRegularEntry(sortedEntryList, id, dateTime, name, amount, category, interval, entryKind);
                    }
                }
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when adding or updating imported entries: " + e.ToString());
            }

            return sortedEntryList;
        }

        /// <summary>
        /// Add new SingleEntry object to the given sorted dictionary.
        /// </summary>
        /// <param name="idSortedEntryList">SortedList with all already imported Entry items.</param>
        /// <param name="newId">A value, which represented the Id of the entry.</param>
        /// <param name="dateTime">DateTime of the execution of the Entry object.</param>
        /// <param name="name">Name of the Entry object.</param>
        /// <param name="amount">Amount of the Entry object.</param>
        /// <param name="category">Category of the Entry object.</param>
        /// <param name="interval">Interval between the execution of the Entry object.</param>
        /// <param name="entryKind">Kind of the Entry object (Income or Expenditure.</param>
        /// <returns>SortedList with the new entries.</returns>
        private SortedDictionary<int, Entry> addNewSingleEntry(SortedDictionary<int, Entry> idSortedEntryList, int newId, DateTime dateTime, string name, double amount, string category, string interval, EntryKind entryKind)
        {
            // A duplicate key makes Add throw. This is logged, and the entry is not added.
            try
            {
                //no entry with similar infos exist so far, create a new Entry object
                SingleEntry se = new SingleEntry(this.createValueList(name, amount, category, interval), entryKind, datamodel);
                se.Date = dateTime;

                //add this entry into the list
                idSortedEntryList.Add(newId, se);
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when adding new SingleEntry object: " + e.ToString());
            }

            return idSortedEntryList;
        }

        /// <summary>
        /// Add new RegularEntry object to the given sorted dictionary.
        /// </summary>
        /// <param name="idSortedEntryList">SortedList with all already imported Entry items.</param>
        /// <param name="newId">A value, which represented the Id of the entry.</param>
        /// <param name="dateTime">DateTime of the execution of the Entry object.</param>
        /// <param name="name">Name of the Entry object.</param>
        /// <param name="amount">Amount of the Entry object.</param>
        /// <param name="category">Category of the Entry object.</param>
        /// <param name="interval">Interval between the execution of the Entry object.</param>
        /// <param name="entryKind">Kind of the Entry object (Income or Expenditure.</param>
        /// <returns>SortedList with the new entries.</returns>
        private SortedDictionary<int, Entry> addNewRegularEntry(SortedDictionary<int, Entry> idSortedEntryList, int newId, DateTime dateTime, string name, double amount, string category, string interval, EntryKind entryKind)
        {
            try
            {
                // Intervals are matched against the localized word for each Interval value. A text
                // that matches none falls back to monthly.
                Interval regularInterval = Interval.everyMonth;

                //boxing
                foreach (Interval itemInterval in System.Enum.GetValues(typeof(Interval)))
                {
                    if (Dictionary.getWord(itemInterval.ToString()).Equals(interval))
                    {
                        regularInterval = itemInterval;
                        break;
                    }
                }

                //no entry with similar infos exist so far, create a new Entry object
                List<DateTime> dateTimeList = new List<DateTime>();
                dateTimeList.Add(dateTime);

                DateRange dateRange = new DateRange(dateTimeList);

                // The raw interval text is passed on here, as it is in the single-entry path.
                RegularEntry re = new RegularEntry(this.createValueList(name, amount, category, interval), entryKind, dateRange, datamodel);

                //add this entry into the list
                idSortedEntryList.Add(newId, re);
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when adding new RegularEntry object: " + e.ToString());
            }


            return idSortedEntryList;
        }

        /// <summary>
        /// Try to get an existing Entry object by it's name and amount.
        /// </summary>
        /// <param name="idSortedEntryList">SortedList with all already imported Entry items.</param>
        /// <param name="name">Name of the Entry object.</param>
        /// <param name="amount">Amount of the Entry object.</param>
        /// <returns>null or Entry object</returns>
        private Entry tryGetValueByNameAndAmount(SortedDictionary<int, Entry> idSortedEntryList, string name, double amount)
        {
            Entry entry = null;

            try
            {
                Entry tempEntry;

                // This returns the first entry in ascending key order that matches by name and
                // amount. Entries under other ids, or of the other entry kind, can therefore match
                // too.
                foreach (KeyValuePair<int, Entry> pair in idSortedEntryList)
                {
                    tempEntry = pair.Value;

                    if (tempEntry.getValueByPropertyId(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id).ValueObject.ToString().Equals(name)
                     && System.Convert.ToDouble(tempEntry.getValueByPropertyId(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject) == amount)
                    {
                        //f.e. if the date maybe is wrong, but the details
                        entry = tempEntry;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when trying to get an Entry object by name and amount: " + e.ToString());
            }

            return entry;
        }

        /// <summary>
        /// Create a new value list with the given information.
        /// </summary>
        /// <param name="name">Name of the Entry object.</param>
        /// <param name="amount">Amount of the Entry object.</param>
        /// <param name="category">Category of the Entry object.</param>
        /// <param name="interval">Interval between the execution of the Entry object.</param>
        /// <returns>List with all Values of the Entry object.</returns>
        private List<Value> createValueList(string name, double amount, string category, string interval)
        {
            // On error a partial list is returned. For example, name and amount may be set without
            // a category.
            List<Value> valueList = new List<Value>();

            try
            {
                // These property holders are set in initProperties. If the datamodel had no
                // property configuration, they stay null and this throws, and the exception is
                // logged.
                valueList.Add(new Value(name, this.nameProperty.Id));
                valueList.Add(new Value(amount, this.amountProperty.Id));

                // A category name that is not in the account maps to the account's default
                // category.
                Category categoryOfEntry = this.datamodel.CurrentAccount.getCategoryByName(category);

                if (categoryOfEntry == null)
                {
                    categoryOfEntry = this.datamodel.CurrentAccount.getDefaultCategory();
                }

                valueList.Add(new Value(categoryOfEntry.Id, this.categoryProperty.Id));
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when creating a value list: " + e.ToString());
            }

            return valueList;
        }

        /// <summary>
        /// Load Categories form balance.cfg (in WELTATRO version 1.0.x)
        /// </summary>
        /// <param name="groupsIt">XPathName iterator for the categories (group).</param>
        /// <param name="textEncryptor">Handles the encryption and decryption process of an text.</param>
        /// <returns>Success of the activity.</returns>
        private bool readCategoriesFromBalance(XPathNodeIterator groupsIt, Crypto.Crypto textEncryptor)
        {
            // On a read error, the dialog result of showIOReadingError replaces the return value
            // for that category.
            bool returnValue = true;

            // The loop runs Count times and advances once per pass, so each group node is read
            // exactly once.
            for (int i = 0; i < groupsIt.Count; i++)
            {
                try
                {
                    groupsIt.MoveNext();
                    string newCategoryName = textEncryptor.decryptText(groupsIt.Current.Value.ToString());

                    // Existing categories with the same name are left as they are, so importing
                    // twice does not create duplicates.
                    if (this.datamodel.CurrentAccount.getCategoryByName(newCategoryName) == null)
                    {
                        this.datamodel.CurrentAccount.addOrUpdateCategory(new Category(newCategoryName, "imported", null, this.datamodel.CurrentAccount.Id, datamodel), true);
                    }
                }
                catch (System.Exception e)
                {
                    returnValue = this.exceptionHandler.showIOReadingError(Dictionary.getWord("ioerrormsg4"), e.ToString());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets and set a setting from a old weltatro file (standard 1.0.x)
        /// </summary>
        /// <param name="individParamIt">XPathName iterator for the indivdiual parameter.</param>
        /// <param name="textEncryptor">Handles the encryption and decryption process of an text.</param>
        private void readSettingsFromBalance(XPathNodeIterator individParamIt, Crypto.Crypto textEncryptor)
        {
            try
            {
                while (individParamIt.MoveNext())
                {
                    bool setterReturnValue = false;

                    // The parameter name is the element name itself, stored encrypted, and it is
                    // decrypted before lookup.
                    string decryptedParamName = textEncryptor.decryptText(individParamIt.Current.LocalName);
                    string decryptedParamValue = textEncryptor.decryptText(individParamIt.Current.Value);

                    //parse with standard datetime -> sync not selected
                    DateTime valueDateTime = ConstantSettings.NonSyncStandardDateTime;

                    // List-valued parameters are read from the child elements of the node instead
                    // of its concatenated text value.
                    if (this.param.structuredAsArrayList(decryptedParamName) == true)
                    {
                        setterReturnValue = param.setParameter(decryptedParamName, this.deSerializeArrayList(individParamIt, decryptedParamName, textEncryptor), valueDateTime);
                    }
                    else
                    {
                        if (!decryptedParamName.Equals("startUpValueId"))
                        {
                            setterReturnValue = param.setParameter(decryptedParamName, decryptedParamValue, valueDateTime);
                        }
                        else
                        {
                            setterReturnValue = true;
                        }
                    }

                    // The first setter failure ends the whole loop through the catch below.
                    // Parameters after it are not read, and the failure is only logged.
                    if (!setterReturnValue)
                    {
                        throw new System.Exception("An error occured while reading parameter.");
                    }
                }
            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when importing settings from old WELTATRO file: " + e.ToString());
            }
        }

        /// <summary>
        /// Transforms SoapArray format into ArrayList object.
        /// </summary>
        /// <param name="individParamIt">XPathName iterator for the indivdiual parameter.</param>
        /// <param name="paramName">Name of the Parameter (defined in Parameter class).</param>
        /// <param name="textEncryptor">Handles the encryption and decryption process of an text.</param>
        /// <returns>Transformed ArrayList.</returns>
        private ArrayList deSerializeArrayList(XPathNodeIterator individParamIt, string paramName, Crypto.Crypto textEncryptor)
        {
            ArrayList returnValue = new ArrayList();

            try
            {
                // Only the element children of the current parameter node are read. The outer
                // iterator is not moved.
                XPathNodeIterator nodeIt = individParamIt.Current.SelectChildren(XPathNodeType.Element);

                if (paramName.Equals("listViewSortOrderList"))
                {
                    while (nodeIt.MoveNext())
                    {
                        // Any value other than the exact text "Ascending" becomes Descending.
                        if (textEncryptor.decryptText(nodeIt.Current.Value).Equals("Ascending"))
                        {
                            returnValue.Add(SortOrder.Ascending);
                        }
                        else
                        {
                            returnValue.Add(SortOrder.Descending);
                        }
                    }
                }
                else
                {
                    while (nodeIt.MoveNext())
                    {
                        // All other list parameters are stored as integers. A value that does not
                        // parse ends the list at that point, and the list read so far is returned.
                        returnValue.Add(System.Convert.ToInt32(textEncryptor.decryptText(nodeIt.Current.Value)));
                    }
                }


            }
            catch (System.Exception e)
            {
                this.exceptionHandler.logException("An error occured when deSerializeArrayList(): " + e.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Reads a value of a given node.
        /// </summary>
        /// <param name="nav">XPathNavigator object to the file.</param>
        /// <param name="node">Representation of the node given by the XPath syntax</param>
        /// <returns>Value of the node or an empty string</returns>
        private string readNodeValue(XPathNavigator nav, string node)
        {
            // This returns an empty string when the node is missing or any error occurs, so
            // callers cannot tell a missing node from an empty one.
            string value = string.Empty;

            try
            {
                XPathNodeIterator pathIterator = nav.Select(node);
                // Only the first matching node is read.
                pathIterator.MoveNext();
                value = pathIterator.Current.Value;
            }
            catch (System.Exception) { }

            return value;
        }
    }
}
