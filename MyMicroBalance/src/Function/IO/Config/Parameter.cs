/*
 * Holds every setting in one lazily created instance as a name-to-value map. Plain values are kept
 * as invariant-culture text and list settings as ArrayList, each with the UTC time it last
 * changed. Typed getters parse the text on every read and return a default when the value is
 * missing or does not parse; setters write through set, which stamps the current time. The
 * constructor reads Config.ini once, and saveParameters rewrites it, with names and texts passed
 * through the Cryptor. Settings named in individualNames are never written to that file; they move
 * through setParameter and getIndividualParameters, and the store helpers lock on the map.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Cryptic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace MyMicroBalance.Function.IO.Config
{
    /// <summary>
    /// The settings of the program (singleton). The settings of the program itself are kept in
    /// Config.ini beside the exe: an XML root MyMicroBalanceConfigFile with one child per
    /// setting name (ParameterNames), names and values encrypted. The settings of a data file
    /// (individual parameters) are read and written by its datasource through setParameter and
    /// getIndividualParameters. Values are kept as text, list settings as ArrayList.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Volatile, so a thread that sees a non-null instance in the double-checked lock also sees
        /// it fully built.
        /// </summary>
        private static volatile Parameter _instance;
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Settings kept in the data file, not in Config.ini.
        /// </summary>
        private static readonly HashSet<string> individualNames = new HashSet<string> {
            ParameterNames.firstSymbol, ParameterNames.secondCurrency, ParameterNames.secondSymbolValue,
            ParameterNames.loadedAccount, ParameterNames.startUpValueId, ParameterNames.transferReferencedEntries,
            ParameterNames.deleteReferencedEntries, ParameterNames.listViewColumnToSortList, ParameterNames.listViewSortOrderList,
            ParameterNames.incomeColumnsWidth, ParameterNames.outcomeColumnsWidth, ParameterNames.searchColumnsWidth,
            ParameterNames.lastViewnMonth, ParameterNames.lastViewnYear, ParameterNames.showAlwaysActualMonth,
            ParameterNames.showAmountForwarding, ParameterNames.colorizeCategories, ParameterNames.showReferenceColumnDynamically,
            ParameterNames.addCategoryToAllAccounts };

        /// <summary>
        /// Settings that hold a list (ArrayList of int, or of SortOrder for listViewSortOrderList).
        /// </summary>
        private static readonly HashSet<string> listNames = new HashSet<string> {
            ParameterNames.listViewColumnToSortList, ParameterNames.listViewSortOrderList, ParameterNames.incomeColumnsWidth,
            ParameterNames.outcomeColumnsWidth, ParameterNames.searchColumnsWidth, ParameterNames.csvImportColumnWith,
            ParameterNames.csvImportSecondDelimiterColumns, ParameterNames.yearCategoryOverviewWidth,
            ParameterNames.yearCategoryHistoryOverviewWidth, ParameterNames.yearFullOverviewWidth, ParameterNames.yearTopTenWidth,
            ParameterNames.yearStatisticsV2KpiWidths, ParameterNames.yearStatisticsV2MonthVisibleColumns,
            ParameterNames.yearStatisticsV2CategoryVisibleColumns, ParameterNames.yearStatisticsV2HistoryVisibleColumns,
            ParameterNames.yearStatisticsV2TopTenVisibleColumns, ParameterNames.yearStatisticsV2KpiVisibleColumns,
            ParameterNames.yearStatisticsV2SortColumns, ParameterNames.yearStatisticsV2SortDirections };

        /// <summary>
        /// Maps a name to text for plain settings or to an ArrayList for list settings. The map is
        /// also the lock object, and nested locks such as getString inside
        /// getParameterSettingByName reenter the same monitor.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// UTC time each name last changed. getIndividualParameters and getParameterSettingByName
        /// report names without an entry as ConstantSettings.NonSyncStandardDateTime.
        /// </summary>
        private readonly Dictionary<string, DateTime> updated = new Dictionary<string, DateTime>();
        private readonly ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        /// <summary>
        /// Field initializers run before the constructor body, so the cryptor is ready when the
        /// constructor calls readParameters.
        /// </summary>
        private readonly Cryptor cryptor = new Cryptor(createKey());

        /// <summary>
        /// Config.ini beside the exe.
        /// </summary>
        public string ConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini");

        private Parameter()
        {
            // The first getInstance call reads the file here, and no separate load step is needed.
            // Without a file, every getter returns its default.
            readParameters();
        }

        /// <summary>
        /// Liefert die Singleton Instanz des Parameter-Objektes zurück; beim ersten Aufruf wird Config.ini gelesen.
        /// </summary>
        public static Parameter getInstance()
        {
            // The outer check skips the lock once the instance exists; the inner check stops two
            // threads that both passed the outer check from each creating one.
            if (_instance == null)
            {
                lock (_syncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new Parameter();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// The key of the Config.ini file, the same that the updater's ConfigReader uses.
        /// </summary>
        private static string createKey()
        {
            // readParameters decrypts and saveParameters encrypts with the one Cryptor built from
            // this value, so the file is written with the same key it is read with.
            return "4$%6" + Convert.ToString(738) + "G1§H6U";
        }

        #region store
        private object get(string name)
        {
            lock (values)
            {
                object value;
                // A missing name gives null, which every typed getter turns into its default.
                return values.TryGetValue(name, out value) ? value : null;
            }
        }

        private void set(string name, object value)
        {
            // Every setter comes through here, so changes made in the program get the current UTC
            // time; readParameters and outside callers of setParameter pass their own time.
            setParameter(name, value, DateTime.UtcNow);
        }

        private string getString(string name, string defaultValue)
        {
            object value = get(name);
            // A list comes back as its joined text, so [3, 1] reads as "3;1".
            return value == null ? defaultValue : valueToString(value);
        }

        private bool getBool(string name, bool defaultValue)
        {
            bool result;
            // bool.TryParse ignores case, so both the "True" that valueToString writes and a
            // "true" from a file parse; any other text, including "", gives the default.
            return bool.TryParse(getString(name, ""), out result) ? result : defaultValue;
        }

        private int getInt(string name, int defaultValue)
        {
            int result;
            // Uses the invariant culture, like valueToString: "12" gives 12, while "1.5" or ""
            // gives the default.
            return int.TryParse(getString(name, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        private double getDouble(string name, double defaultValue)
        {
            double result;
            // The invariant culture reads "9.5" as 9.5 whatever the user's locale; "9,5" does not
            // parse under NumberStyles.Float and gives the default.
            return double.TryParse(getString(name, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        private T getEnum<T>(string name, T defaultValue) where T : struct
        {
            T result;
            // This Enum.TryParse overload is case sensitive. It takes the member name that
            // valueToString writes, such as "Maximized", and also accepts a number in text form.
            return Enum.TryParse(getString(name, ""), out result) ? result : defaultValue;
        }

        private DateTime getDateTime(string name, DateTime defaultValue)
        {
            DateTime result;
            // Reads the "yyyy-MM-dd" and round-trip "o" texts that the date setters below write;
            // any other unparseable text gives the default.
            return DateTime.TryParse(getString(name, ""), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : defaultValue;
        }

        /// <summary>
        /// The stored list itself (callers change its items in place), at least minCount items long.
        /// </summary>
        private ArrayList getList(string name, int minCount = 0, object filler = null)
        {
            lock (values)
            {
                // A value held as text under this name is not parsed: the as-cast gives null, and
                // the text is replaced by a new empty list.
                ArrayList list = get(name) as ArrayList;
                if (list == null)
                {
                    list = new ArrayList();
                    // The new list is stored before it is returned, so items a caller changes in
                    // place are kept without a call to set.
                    values[name] = list;
                }
                // Pads with filler up to minCount: minCount 3 with filler 0 turns a missing
                // setting into [0, 0, 0]. Longer lists are left as they are.
                while (list.Count < minCount)
                {
                    list.Add(filler);
                }
                return list;
            }
        }

        private static string valueToString(object value)
        {
            ArrayList list = value as ArrayList;
            if (list == null)
            {
                // Plain values become invariant text: true gives "True", 9.5 gives "9.5", an enum
                // gives its member name, and null gives "".
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            string[] items = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                items[i] = Convert.ToString(list[i], CultureInfo.InvariantCulture);
            }
            // List items are joined with ";", so [120, 80] gives "120;80", the form
            // deSerializeArrayList splits again.
            return string.Join(";", items);
        }
        #endregion

        #region data file and sync
        /// <summary>
        /// True for settings that hold a list.
        /// </summary>
        public bool structuredAsArrayList(string name)
        {
            // readParameters uses this to decide whether a value from Config.ini is turned back
            // into a list.
            return listNames.Contains(name);
        }

        /// <summary>
        /// Sets a setting read from a data file or from the sync service, with its update time.
        /// </summary>
        public bool setParameter(string name, object value, DateTime updatedAt)
        {
            if (string.IsNullOrEmpty(name))
            {
                // An empty or null name is refused with false, and nothing is stored.
                return false;
            }
            lock (values)
            {
                // Only ArrayList values are kept as objects. Everything else, including a list
                // sent as text, is stored as text for the typed getters to parse.
                values[name] = value is ArrayList ? value : valueToString(value);
                // The caller's time is recorded as given, so a sync can keep the time the value
                // had elsewhere.
                updated[name] = updatedAt;
            }
            return true;
        }

        /// <summary>
        /// A list setting from its text ("1;2;3" or "Ascending;Descending").
        /// </summary>
        public ArrayList deSerializeArrayList(string text)
        {
            ArrayList list = new ArrayList();
            // Splits on ";" and drops empty parts, so null, "" and ";;" all give an empty list.
            foreach (string item in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int number;
                SortOrder order;
                // Numbers are tried before SortOrder names, and any other item is dropped, so
                // "10;x;Descending" gives [10, SortOrder.Descending].
                if (int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    list.Add(number);
                else if (Enum.TryParse(item, out order))
                    list.Add(order);
            }
            return list;
        }

        /// <summary>
        /// The settings as three parallel lists: names, values (text or ArrayList) and update times.
        /// </summary>
        /// <param name="onlyIndividual">True: only the settings kept in the data file.</param>
        public ArrayList[] getIndividualParameters(bool onlyIndividual)
        {
            // Index 0 holds names, 1 values and 2 update times; the same position in each list
            // belongs to one setting.
            ArrayList[] result = { new ArrayList(), new ArrayList(), new ArrayList() };
            lock (values)
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    // With onlyIndividual false, every setting is returned, program and data-file
                    // ones alike.
                    if (!onlyIndividual || individualNames.Contains(pair.Key))
                    {
                        result[0].Add(pair.Key);
                        // Values are added as stored, so an ArrayList here is the same instance
                        // the getters return.
                        result[1].Add(pair.Value);
                        // A setting with no recorded time gets NonSyncStandardDateTime.
                        result[2].Add(updated.ContainsKey(pair.Key) ? updated[pair.Key] : ConstantSettings.NonSyncStandardDateTime);
                    }
                }
            }
            return result;
        }

        public string getParameterNameFromIndividuelParamList(ArrayList[] individualParameters, int index)
        {
            // The index must be valid for the lists from getIndividualParameters, and the cast
            // expects the name string stored at position 0.
            return (string)individualParameters[0][index];
        }

        public string getParameterValueAsStringFromIndividuelParamList(ArrayList[] individualParameters, int index)
        {
            // Returns the text form, so a list value comes out as, for example, "3;1".
            return valueToString(individualParameters[1][index]);
        }

        public DateTime getParameterDataFromIndividuelParamList(ArrayList[] individualParameters, int index)
        {
            // The cast expects the DateTime that getIndividualParameters put at this index.
            return (DateTime)individualParameters[2][index];
        }

        /// <summary>
        /// A setting with its value as text and its update time.
        /// </summary>
        public Setting getParameterSettingByName(string name)
        {
            lock (values)
            {
                DateTime time;
                // A missing setting gives an empty value and NonSyncStandardDateTime as its time.
                return new Setting(name, getString(name, ""), updated.TryGetValue(name, out time) ? time : ConstantSettings.NonSyncStandardDateTime);
            }
        }
        #endregion

        #region Config.ini
        /// <summary>
        /// Reads Config.ini, if there is one.
        /// </summary>
        public void readParameters()
        {
            try
            {
                // A missing file is not an error: the map stays as it is, and the getters keep
                // their defaults.
                if (!System.IO.File.Exists(ConfigFilePath))
                {
                    return;
                }
                XmlDocument document = new XmlDocument();
                document.Load(ConfigFilePath);
                // Each child of the root is one setting. An exception part way through is logged,
                // stops the loop, and keeps the settings already set.
                foreach (XmlNode node in document.DocumentElement.ChildNodes)
                {
                    // Comments and whitespace nodes between the elements are skipped.
                    if (node is XmlElement)
                    {
                        string name = cryptor.decryptText(node.LocalName);
                        string value = cryptor.decryptText(node.InnerText);
                        // Values from the file count as never synchronised. Names already in the
                        // map are overwritten, and names the file lacks keep their current values.
                        setParameter(name, structuredAsArrayList(name) ? (object)deSerializeArrayList(value) : value, ConstantSettings.NonSyncStandardDateTime);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when reading the parameters: " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the settings of the program (not those of the data file) to Config.ini.
        /// </summary>
        public bool saveParameters()
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
                // XmlWriter.Create creates Config.ini or overwrites the existing one.
                using (XmlWriter writer = XmlWriter.Create(ConfigFilePath, settings))
                {
                    // The root name goes through encryption, like every element name and text, so
                    // readParameters decrypts each name before use.
                    writer.WriteStartElement(cryptor.encryptText("MyMicroBalanceConfigFile"));
                    lock (values)
                    {
                        foreach (KeyValuePair<string, object> pair in values)
                        {
                            // Settings in individualNames are not written to this file.
                            if (!individualNames.Contains(pair.Key))
                            {
                                // Lists are written in their ";" form, which readParameters splits
                                // again for names in listNames.
                                writer.WriteElementString(cryptor.encryptText(pair.Key), cryptor.encryptText(valueToString(pair.Value)));
                            }
                        }
                    }
                    writer.WriteEndElement();
                }
                return true;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when saving the parameters: " + ex.ToString());
                // The error is logged and reported by false; the settings in memory stay
                // unchanged.
                return false;
            }
        }
        #endregion

        #region getter and setter methods
        /// <summary>
        /// Each getter returns the default given in its call when the setting is missing or its
        /// text does not parse, so getFirstSymbol gives "€" and getSecondCurrencyValue gives 1.
        /// </summary>
        public string getLicenseKey() { return getString(ParameterNames.licenseKey, ""); }
        public int getNumberOfStarts() { return getInt(ParameterNames.numberOfStarts, 0); }
        /// <summary>
        /// Setters go through set, which stores the value as invariant text and stamps the current
        /// UTC time.
        /// </summary>
        public void setNumberOfStarts(int value) { set(ParameterNames.numberOfStarts, value); }
        public int getStyleNumber() { return getInt(ParameterNames.styleNumber, 0); }
        public string getLoadedAccount() { return getString(ParameterNames.loadedAccount, ""); }
        public string getStartUpValueId() { return getString(ParameterNames.startUpValueId, ""); }
        public int getLastViewnYear() { return getInt(ParameterNames.lastViewnYear, 0); }

        public string getFirstSymbol() { return getString(ParameterNames.firstSymbol, "€"); }
        public void setFirstSymbol(string value) { set(ParameterNames.firstSymbol, value); }
        public string getSecondSymbol() { return getString(ParameterNames.secondCurrency, "$"); }
        public void setSecondSymbol(string value) { set(ParameterNames.secondCurrency, value); }
        public double getSecondCurrencyValue() { return getDouble(ParameterNames.secondSymbolValue, 1); }
        public void setSecondCurrencyValue(double value) { set(ParameterNames.secondSymbolValue, value); }

        /// <summary>
        /// How an entry reaches a referenced account: moved when referenced entries are transferred, else copied.
        /// </summary>
        public EntryTransferType getEntryTransferType() { return TransferReferencedEntries ? EntryTransferType.Transfer : EntryTransferType.Copy; }

        public int getLastBackupNumber() { return getInt(ParameterNames.lastBackupNumber, 0); }
        public void setLastBackupNumber(int value) { set(ParameterNames.lastBackupNumber, value); }

        /// <summary>
        /// Returns at least three items, padded with 0. This is the stored instance, so sorting
        /// code can write into it directly.
        /// </summary>
        public ArrayList getListViewColumnToSortList() { return getList(ParameterNames.listViewColumnToSortList, 3, 0); }
        /// <summary>
        /// Padded with SortOrder.Ascending values, while the year statistics directions further
        /// down are padded with int values.
        /// </summary>
        public ArrayList getListViewSortOrderList() { return getList(ParameterNames.listViewSortOrderList, 3, SortOrder.Ascending); }
        /// <summary>
        /// No minimum length: for a missing setting this returns a new empty list, which is now
        /// stored.
        /// </summary>
        public ArrayList getIncomeColumnsWidth() { return getList(ParameterNames.incomeColumnsWidth); }
        public ArrayList getOutcomeColumnsWidth() { return getList(ParameterNames.outcomeColumnsWidth); }
        public ArrayList getSearchColumnsWidth() { return getList(ParameterNames.searchColumnsWidth); }
        public ArrayList getYearCategoryOverviewWidth() { return getList(ParameterNames.yearCategoryOverviewWidth); }
        /// <summary>
        /// These setters replace the whole list object and stamp the time; the getters alone never
        /// do.
        /// </summary>
        public void setYearCategoryOverviewWidth(ArrayList value) { set(ParameterNames.yearCategoryOverviewWidth, value); }
        public ArrayList getYearCategoryHistoryOverviewWidth() { return getList(ParameterNames.yearCategoryHistoryOverviewWidth); }
        public void setYearCategoryHistoryOverviewWidth(ArrayList value) { set(ParameterNames.yearCategoryHistoryOverviewWidth, value); }
        public ArrayList getYearFullOverviewWidth() { return getList(ParameterNames.yearFullOverviewWidth); }
        public void setYearFullOverviewWidth(ArrayList value) { set(ParameterNames.yearFullOverviewWidth, value); }
        public ArrayList getYearTopTenWidth() { return getList(ParameterNames.yearTopTenWidth); }
        public void setYearTopTenWidth(ArrayList value) { set(ParameterNames.yearTopTenWidth, value); }

        /// <summary>
        /// The column widths of a grid.
        /// </summary>
        public ArrayList getGridColumnsWidth(GridType gridType)
        {
            // Maps each grid to its own width list, and the caller gets the stored instance.
            switch (gridType)
            {
                case GridType.Income: return getIncomeColumnsWidth();
                case GridType.Expenditure: return getOutcomeColumnsWidth();
                case GridType.Search: return getSearchColumnsWidth();
                case GridType.YearlyReEx: return getYearFullOverviewWidth();
                case GridType.YearlyCat: return getYearCategoryOverviewWidth();
                case GridType.YearlyCatHistory: return getYearCategoryHistoryOverviewWidth();
                // Every grid type not listed above, not only the top ten grid, gets the top ten
                // widths.
                default: return getYearTopTenWidth();
            }
        }

        /// <summary>
        /// The saved sort column of a year statistics view, or defaultColumn when none fits the grid.
        /// </summary>
        public int getYearStatisticsV2SortColumn(int section, int columnCount, int defaultColumn = 0)
        {
            // Pads to section + 1 items with -1, which means no saved column. With section 2 on an
            // empty list the list becomes [-1, -1, -1], so defaultColumn is returned.
            ArrayList columns = getList(ParameterNames.yearStatisticsV2SortColumns, section + 1, -1);
            int column = Convert.ToInt32(columns[section]);
            // A saved column outside 0 to columnCount - 1 also gives the default: 5 with
            // columnCount 4 returns defaultColumn.
            return column >= 0 && column < columnCount ? column : defaultColumn;
        }

        public SortOrder getYearStatisticsV2SortDirection(int section)
        {
            // Directions are kept as int values and padded with the value of SortOrder.Ascending,
            // so an unsaved section reads as Ascending.
            ArrayList directions = getList(ParameterNames.yearStatisticsV2SortDirections, section + 1, (int)SortOrder.Ascending);
            return (SortOrder)Convert.ToInt32(directions[section]);
        }

        public void setYearStatisticsV2Sort(int section, int column, SortOrder order)
        {
            // Both lists are padded before the write, so the index is valid. The items change in
            // place in the stored lists, without going through set.
            getList(ParameterNames.yearStatisticsV2SortColumns, section + 1, -1)[section] = column;
            getList(ParameterNames.yearStatisticsV2SortDirections, section + 1, (int)SortOrder.Ascending)[section] = (int)order;
            // set is bypassed, so the change time is stamped here by hand, under the sort columns
            // name.
            updated[ParameterNames.yearStatisticsV2SortColumns] = DateTime.UtcNow;
        }

        public int getPrintListViewSortingID() { return getInt(ParameterNames.printListViewSortingID, 0); }
        public string getOwnText() { return getString(ParameterNames.ownText, ""); }
        public string getPrintSettingsPaperName() { return getString(ParameterNames.printSettingsPaperName, ""); }
        public void setPrintSettingsPaperName(string value) { set(ParameterNames.printSettingsPaperName, value); }

        public int getCbxCsvImportDelimiter() { return getInt(ParameterNames.cbxCsvImportDelimiter, 0); }
        public void setCbxCsvImportDelimiter(int value) { set(ParameterNames.cbxCsvImportDelimiter, value); }
        public int getCbxCsvImportSecondDelimiter() { return getInt(ParameterNames.cbxCsvImportSecondDelimiter, 0); }
        public void setCbxCsvImportSecondDelimiter(int value) { set(ParameterNames.cbxCsvImportSecondDelimiter, value); }
        public string getIndividualCsvImportDelimiter() { return getString(ParameterNames.individualCsvImportDelimiter, ""); }
        public void setIndividualCsvImportDelimiter(string value) { set(ParameterNames.individualCsvImportDelimiter, value); }
        public string getIndividualCsvImportSecondDelimiter() { return getString(ParameterNames.individualCsvImportSecondDelimiter, ""); }
        public void setIndividualCsvImportSecondDelimiter(string value) { set(ParameterNames.individualCsvImportSecondDelimiter, value); }
        public ArrayList getCsvImportColumnWith() { return getList(ParameterNames.csvImportColumnWith); }
        public void setCsvImportColumnWith(ArrayList value) { set(ParameterNames.csvImportColumnWith, value); }
        public ArrayList getCsvImportSecondDelimiterColumns() { return getList(ParameterNames.csvImportSecondDelimiterColumns); }
        public void setCsvImportSecondDelimiterColumns(ArrayList value) { set(ParameterNames.csvImportSecondDelimiterColumns, value); }
        #endregion

        #region properties
        /// <summary>
        /// Each property reads through a typed getter with the default shown and writes through
        /// set: AutoBackup stores "True" and bool.TryParse reads it back.
        /// </summary>
        public bool AutoBackup { get { return getBool(ParameterNames.autoBackup, true); } set { set(ParameterNames.autoBackup, value); } }
        public bool UseIndividualBackupPath { get { return getBool(ParameterNames.useIndividualBackupPath, false); } set { set(ParameterNames.useIndividualBackupPath, value); } }
        public string IndividualBackupPath { get { return getString(ParameterNames.individualBackupPath, ""); } set { set(ParameterNames.individualBackupPath, value); } }
        public bool TransferReferencedEntries { get { return getBool(ParameterNames.transferReferencedEntries, false); } set { set(ParameterNames.transferReferencedEntries, value); } }
        public bool ShowAlwaysActualMonth { get { return getBool(ParameterNames.showAlwaysActualMonth, true); } set { set(ParameterNames.showAlwaysActualMonth, value); } }
        public bool ShowAmountForwarding { get { return getBool(ParameterNames.showAmountForwarding, true); } set { set(ParameterNames.showAmountForwarding, value); } }
        public bool ShowReferenceColumnDynamically { get { return getBool(ParameterNames.showReferenceColumnDynamically, true); } set { set(ParameterNames.showReferenceColumnDynamically, value); } }
        /// <summary>
        /// The enum is stored by member name and parsed back by name, and ColorizeNone is the
        /// fallback.
        /// </summary>
        public ColorizeCategories ColorizeCategories { get { return getEnum(ParameterNames.colorizeCategories, ColorizeCategories.ColorizeNone); } set { set(ParameterNames.colorizeCategories, value); } }

        public int MainFormX { get { return getInt(ParameterNames.mainFormX, 0); } set { set(ParameterNames.mainFormX, value); } }
        public int MainFormY { get { return getInt(ParameterNames.mainFormY, 0); } set { set(ParameterNames.mainFormY, value); } }
        public int MainFormWidth { get { return getInt(ParameterNames.mainFormWidth, 0); } set { set(ParameterNames.mainFormWidth, value); } }
        public int MainFormHeight { get { return getInt(ParameterNames.mainFormHeight, 0); } set { set(ParameterNames.mainFormHeight, value); } }
        /// <summary>
        /// Stored by member name, such as "Maximized"; text that does not parse gives Normal.
        /// </summary>
        public FormWindowState MainWindowFormState { get { return getEnum(ParameterNames.mainWindowFormState, FormWindowState.Normal); } set { set(ParameterNames.mainWindowFormState, value); } }

        /// <summary>
        /// These three names are literal strings, not ParameterNames members; none is in
        /// individualNames, so all three are saved to Config.ini.
        /// </summary>
        public bool StatisticsYearCalculationEnabled { get { return getBool("statisticsYearCalculationEnabled", false); } set { set("statisticsYearCalculationEnabled", value); } }
        /// <summary>
        /// Stored as "yyyy-MM-dd" text. While nothing is stored, the default is January 1 of the
        /// current year, worked out again on every read.
        /// </summary>
        public DateTime StatisticsYearCalculationStarting { get { return getDateTime("statisticsYearCalculationStarting", new DateTime(DateTime.Now.Year, 1, 1)); } set { set("statisticsYearCalculationStarting", value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); } }
        public bool StatisticsCalculationOnlySelectedMonth { get { return getBool("statisticsCalculationOnlySelectedMonth", false); } set { set("statisticsCalculationOnlySelectedMonth", value); } }

        public string MmbmUsername { get { return getString(ParameterNames.mmbmUsername, ""); } set { set(ParameterNames.mmbmUsername, value); } }
        public string MmbmPassword { get { return getString(ParameterNames.mmbmPassword, ""); } set { set(ParameterNames.mmbmPassword, value); } }
        public bool mmbmAlwaysSync { get { return getBool(ParameterNames.mmbmAlwaysSync, false); } set { set(ParameterNames.mmbmAlwaysSync, value); } }
        public string AiAssistantGdprConsentVersion { get { return getString(ParameterNames.aiAssistantGdprConsentVersion, ""); } set { set(ParameterNames.aiAssistantGdprConsentVersion, value); } }
        /// <summary>
        /// Stored in the round-trip "o" format, and DateTime.MinValue is returned when nothing is
        /// stored.
        /// </summary>
        public DateTime AiAssistantGdprConsentDateTime { get { return getDateTime(ParameterNames.aiAssistantGdprConsentDateTime, DateTime.MinValue); } set { set(ParameterNames.aiAssistantGdprConsentDateTime, value.ToString("o", CultureInfo.InvariantCulture)); } }
        public bool AiAssistantDontShowGdprDialog { get { return getBool(ParameterNames.aiAssistantDontShowGdprDialog, false); } set { set(ParameterNames.aiAssistantDontShowGdprDialog, value); } }

        // print settings
        public bool Landscape { get { return getBool(ParameterNames.landscape, true); } set { set(ParameterNames.landscape, value); } }
        public string Font { get { return getString(ParameterNames.font, "Segoe UI"); } set { set(ParameterNames.font, value); } }
        /// <summary>
        /// Kept as double text and cast to float on read, so 9.5 is stored as "9.5"; the default is
        /// 9.
        /// </summary>
        public float FontSize { get { return (float)getDouble(ParameterNames.fontSize, 9); } set { set(ParameterNames.fontSize, value); } }
        public bool ShowHeader { get { return getBool(ParameterNames.showHeader, true); } set { set(ParameterNames.showHeader, value); } }
        public bool ShowHeaderLine { get { return getBool(ParameterNames.showHeaderLine, false); } set { set(ParameterNames.showHeaderLine, value); } }
        public bool ShowYear { get { return getBool(ParameterNames.showYear, false); } set { set(ParameterNames.showYear, value); } }
        public bool ShowPages { get { return getBool(ParameterNames.showPages, true); } set { set(ParameterNames.showPages, value); } }
        public bool ShowBottom { get { return getBool(ParameterNames.showBottom, false); } set { set(ParameterNames.showBottom, value); } }
        public bool ShowBottomLine { get { return getBool(ParameterNames.showBottomLine, false); } set { set(ParameterNames.showBottomLine, value); } }
        public bool ShowDate { get { return getBool(ParameterNames.showDate, false); } set { set(ParameterNames.showDate, value); } }
        public bool ShowTableGrid { get { return getBool(ParameterNames.showTableGrid, true); } set { set(ParameterNames.showTableGrid, value); } }
        public bool ShowRowGrid { get { return getBool(ParameterNames.showRowGrid, true); } set { set(ParameterNames.showRowGrid, value); } }
        public bool ColorizeEverySecondLine { get { return getBool(ParameterNames.colorizeEverySecondLine, true); } set { set(ParameterNames.colorizeEverySecondLine, value); } }
        public bool OptimizeForBWPrint { get { return getBool(ParameterNames.optimizeForBWPrint, false); } set { set(ParameterNames.optimizeForBWPrint, value); } }
        public bool RowsAndColumbsTogether { get { return getBool(ParameterNames.rowsAndColumbsTogether, false); } set { set(ParameterNames.rowsAndColumbsTogether, value); } }
        public bool ShowCarriedAmount { get { return getBool(ParameterNames.showCarriedAmount, true); } set { set(ParameterNames.showCarriedAmount, value); } }
        public bool ShowFullSaldo { get { return getBool(ParameterNames.showFullSaldo, true); } set { set(ParameterNames.showFullSaldo, value); } }
        public bool ShowIncome { get { return getBool(ParameterNames.showIncome, true); } set { set(ParameterNames.showIncome, value); } }
        public bool ShowOutcome { get { return getBool(ParameterNames.showOutcome, true); } set { set(ParameterNames.showOutcome, value); } }
        public bool ShowMonthDiag { get { return getBool(ParameterNames.showMonthDiag, true); } set { set(ParameterNames.showMonthDiag, value); } }
        public bool ShowSaldoInOut { get { return getBool(ParameterNames.showSaldoInOut, true); } set { set(ParameterNames.showSaldoInOut, value); } }
        public bool PrintBarChart { get { return getBool(ParameterNames.printBarChart, false); } set { set(ParameterNames.printBarChart, value); } }
        public bool PrintListViewAscend { get { return getBool(ParameterNames.printListViewAscend, true); } set { set(ParameterNames.printListViewAscend, value); } }
        public bool ColorizeSaldi { get { return getBool(ParameterNames.colorizeSaldi, true); } set { set(ParameterNames.colorizeSaldi, value); } }
        public bool PrintCountAndAverage { get { return getBool(ParameterNames.printCountAndAverage, true); } set { set(ParameterNames.printCountAndAverage, value); } }
        public bool PrintFixAndVariable { get { return getBool(ParameterNames.printFixAndVariable, true); } set { set(ParameterNames.printFixAndVariable, value); } }
        public bool PrintYearOverviewSaldi { get { return getBool(ParameterNames.printYearOverviewSaldi, true); } set { set(ParameterNames.printYearOverviewSaldi, value); } }
        /// <summary>
        /// Diagram.setDiagramBackgroundColor reads this to choose between the style colour and
        /// white.
        /// </summary>
        public bool PrintDiagramBackground { get { return getBool(ParameterNames.printDiagramBackground, true); } set { set(ParameterNames.printDiagramBackground, value); } }
        /// <summary>
        /// A read-only lower-case alias that returns the same value as PrintDiagramBackground.
        /// </summary>
        public bool printDiagramBackground { get { return PrintDiagramBackground; } }
        public bool PrintAlsoNegativeDiagramSide { get { return getBool(ParameterNames.printAlsoNegativeDiagramSide, false); } set { set(ParameterNames.printAlsoNegativeDiagramSide, value); } }
        public bool PrintDiagramGrid { get { return getBool(ParameterNames.printDiagramGrid, true); } set { set(ParameterNames.printDiagramGrid, value); } }

        // diagram settings
        public bool DiagLineShartShowIncome { get { return getBool(ParameterNames.diagLineShartShowIncome, true); } set { set(ParameterNames.diagLineShartShowIncome, value); } }
        /// <summary>
        /// The diagram settings below are plain booleans with the defaults shown, stored through
        /// set like all the others.
        /// </summary>
        public bool DiagLineChartShowExpenditures { get { return getBool(ParameterNames.diagLineChartShowExpenditures, true); } set { set(ParameterNames.diagLineChartShowExpenditures, value); } }
        public bool DiagLineChartShowCarryOver { get { return getBool(ParameterNames.diagLineChartShowCarryOver, true); } set { set(ParameterNames.diagLineChartShowCarryOver, value); } }
        public bool DiagLineChartShowAllValues { get { return getBool(ParameterNames.diagLineChartShowAllValues, false); } set { set(ParameterNames.diagLineChartShowAllValues, value); } }
        public bool DiagLineChartShowNegativeValues { get { return getBool(ParameterNames.diagLineChartShowNegativeValues, false); } set { set(ParameterNames.diagLineChartShowNegativeValues, value); } }
        public bool DiagPieChartShowIncome { get { return getBool(ParameterNames.diagPieChartShowIncome, false); } set { set(ParameterNames.diagPieChartShowIncome, value); } }
        public bool DiagPieChartShowValuesInPercent { get { return getBool(ParameterNames.diagPieChartShowValuesInPercent, false); } set { set(ParameterNames.diagPieChartShowValuesInPercent, value); } }
        public bool DiagPieChartShowAllValues { get { return getBool(ParameterNames.diagPieChartShowAllValues, false); } set { set(ParameterNames.diagPieChartShowAllValues, value); } }
        public bool DiagShowMainTitle { get { return getBool(ParameterNames.diagShowMainTitle, true); } set { set(ParameterNames.diagShowMainTitle, value); } }
        public bool DiagShowYAxesDescription { get { return getBool(ParameterNames.diagShowYAxesDescription, true); } set { set(ParameterNames.diagShowYAxesDescription, value); } }
        public bool DiagShowXAxesDescription { get { return getBool(ParameterNames.diagShowXAxesDescription, true); } set { set(ParameterNames.diagShowXAxesDescription, value); } }
        public bool DiagSeparateSubCategories { get { return getBool(ParameterNames.diagSeparateSubCategories, false); } set { set(ParameterNames.diagSeparateSubCategories, value); } }
        public bool DiagShowLegend { get { return getBool(ParameterNames.diagShowLegend, true); } set { set(ParameterNames.diagShowLegend, value); } }
        public bool DiagShowIn3D { get { return getBool(ParameterNames.diagShowIn3D, false); } set { set(ParameterNames.diagShowIn3D, value); } }
        public bool DiagShowBackground { get { return getBool(ParameterNames.diagShowBackground, true); } set { set(ParameterNames.diagShowBackground, value); } }

        // CSV import
        public int CsvImportFormWidth { get { return getInt(ParameterNames.csvImportFormWidth, 0); } set { set(ParameterNames.csvImportFormWidth, value); } }
        /// <summary>
        /// A stored width or height of 0 is also what a missing setting returns.
        /// </summary>
        public int CsvImportFormHeight { get { return getInt(ParameterNames.csvImportFormHeight, 0); } set { set(ParameterNames.csvImportFormHeight, value); } }
        public bool FileContainsColumnHeaders { get { return getBool(ParameterNames.fileContainsColumnHeaders, true); } set { set(ParameterNames.fileContainsColumnHeaders, value); } }
        public bool FieldEnclosedInQuotes { get { return getBool(ParameterNames.fieldEnclosedInQuotes, true); } set { set(ParameterNames.fieldEnclosedInQuotes, value); } }

        // category statistics
        public bool ShowCategoryIncome { get { return getBool(ParameterNames.showCategoryIncome, true); } set { set(ParameterNames.showCategoryIncome, value); } }
        /// <summary>
        /// The property name and the setting name differ here: ShowCategoryExpenses reads and
        /// writes ParameterNames.showCategoryExpense.
        /// </summary>
        public bool ShowCategoryExpenses { get { return getBool(ParameterNames.showCategoryExpense, true); } set { set(ParameterNames.showCategoryExpense, value); } }
        public bool ShowCategoryBalances { get { return getBool(ParameterNames.showCategoryBalances, true); } set { set(ParameterNames.showCategoryBalances, value); } }
        public bool ShowCategoryZeroValues { get { return getBool(ParameterNames.showCategoryZeroValues, false); } set { set(ParameterNames.showCategoryZeroValues, value); } }

        // year statistics and year diagram
        public string YearDiagramV2LastTab { get { return getString(ParameterNames.yearDiagramV2LastTab, ""); } set { set(ParameterNames.yearDiagramV2LastTab, value); } }
        /// <summary>
        /// The selected account ids are kept as one text value and not split here; "" means nothing
        /// was saved.
        /// </summary>
        public string YearDiagramV2SelectedAccountIds { get { return getString(ParameterNames.yearDiagramV2SelectedAccountIds, ""); } set { set(ParameterNames.yearDiagramV2SelectedAccountIds, value); } }
        public string YearStatisticsV2LastTab { get { return getString(ParameterNames.yearStatisticsV2LastTab, ""); } set { set(ParameterNames.yearStatisticsV2LastTab, value); } }
        public string YearStatisticsV2SelectedAccountIds { get { return getString(ParameterNames.yearStatisticsV2SelectedAccountIds, ""); } set { set(ParameterNames.yearStatisticsV2SelectedAccountIds, value); } }
        /// <summary>
        /// The int settings here return 0 when missing or when the text does not parse.
        /// </summary>
        public int YearStatisticsV2MonthFilter { get { return getInt(ParameterNames.yearStatisticsV2MonthFilter, 0); } set { set(ParameterNames.yearStatisticsV2MonthFilter, value); } }
        public int YearStatisticsV2GroupDepth { get { return getInt(ParameterNames.yearStatisticsV2GroupDepth, 0); } set { set(ParameterNames.yearStatisticsV2GroupDepth, value); } }
        public int YearStatisticsV2TopTenMode { get { return getInt(ParameterNames.yearStatisticsV2TopTenMode, 0); } set { set(ParameterNames.yearStatisticsV2TopTenMode, value); } }
        public int YearStatisticsV2CategoryShareWidth { get { return getInt(ParameterNames.yearStatisticsV2CategoryShareWidth, 0); } set { set(ParameterNames.yearStatisticsV2CategoryShareWidth, value); } }
        public int YearStatisticsV2TopTenAccountWidth { get { return getInt(ParameterNames.yearStatisticsV2TopTenAccountWidth, 0); } set { set(ParameterNames.yearStatisticsV2TopTenAccountWidth, value); } }
        /// <summary>
        /// These list getters return the stored list, creating and storing an empty one when the
        /// setting is missing, with no padding; the setters replace the list object.
        /// </summary>
        public ArrayList YearStatisticsV2KpiWidths { get { return getList(ParameterNames.yearStatisticsV2KpiWidths); } set { set(ParameterNames.yearStatisticsV2KpiWidths, value); } }
        public ArrayList YearStatisticsV2MonthVisibleColumns { get { return getList(ParameterNames.yearStatisticsV2MonthVisibleColumns); } set { set(ParameterNames.yearStatisticsV2MonthVisibleColumns, value); } }
        public ArrayList YearStatisticsV2KpiVisibleColumns { get { return getList(ParameterNames.yearStatisticsV2KpiVisibleColumns); } set { set(ParameterNames.yearStatisticsV2KpiVisibleColumns, value); } }
        public ArrayList YearStatisticsV2CategoryVisibleColumns { get { return getList(ParameterNames.yearStatisticsV2CategoryVisibleColumns); } set { set(ParameterNames.yearStatisticsV2CategoryVisibleColumns, value); } }
        public ArrayList YearStatisticsV2HistoryVisibleColumns { get { return getList(ParameterNames.yearStatisticsV2HistoryVisibleColumns); } set { set(ParameterNames.yearStatisticsV2HistoryVisibleColumns, value); } }
        public ArrayList YearStatisticsV2TopTenVisibleColumns { get { return getList(ParameterNames.yearStatisticsV2TopTenVisibleColumns); } set { set(ParameterNames.yearStatisticsV2TopTenVisibleColumns, value); } }
        #endregion
    }
}
