/*
 * Defines the string keys that other code uses to store and look up configuration values, as one
 * flat set of public constants that carry no state and run no logic. Blank lines and a few
 * comments split the keys into groups by the part of the program their names refer to. Outside the
 * block of identifiers ending in "Name", each string spells its own identifier exactly. Inside
 * that block, several strings differ from their identifiers or repeat a key that appears earlier.
 * The class can be instantiated, but an instance holds nothing, so callers only reach the
 * constants through the type name.
 */
using System;

namespace MyMicroBalance.Function.IO.Config
{
    /// <summary>
    /// Class for storing various WELTATRO parameter names
    /// </summary>
    public class ParameterNames
    {
        /// <summary>
        /// Every member is a const string, so the compiler copies its value into each place it is
        /// used; after a value changes, any assembly that references it must be rebuilt to see the
        /// new string.
        /// </summary>
        public const string lastFileName = "lastFileName";

        /// <summary>
        /// The strings act as keys, so changing one changes which key is read and written; a value
        /// stored under the old string is then no longer found through the constant.
        /// </summary>
        public const string autoUpdate = "autoUpdate";
        public const string autoOpenFile = "autoOpenFile";
        public const string autoOpenPassword = "autoOpenPassword";


        public const string languageID = "languageID";

        public const string licenseKey = "licenseKey";

        /// <summary>
        /// These key strings are named after the main form's width, height, X and Y position and
        /// window state.
        /// </summary>
        public const string mainFormWidth = "mainFormWidth";
        public const string mainFormHeight = "mainFormHeight";
        public const string mainFormX = "mainFormX";
        public const string mainFormY = "mainFormY";
        public const string mainWindowFormState = "mainWindowFormState";

        /// <summary>
        /// The keys in this group have no shared naming theme, so each one stands alone.
        /// </summary>
        public const string numberOfStarts = "numberOfStarts";
        public const string ribbonIsMinimized = "ribbonIsMinimized";
        public const string isTouchmode = "isTouchmode";
        public const string country = "country";
        public const string licenseAgreementAccepted = "licenseAgreementAccepted";
        public const string userFileId = "userFileId";
        /// <summary>
        /// These three consent keys share the aiAssistantGdpr / aiAssistantDontShow prefix; the
        /// app-prefixed consent keys near the end of the class are separate strings, so the two
        /// sets name different entries.
        /// </summary>
        public const string aiAssistantGdprConsentVersion = "aiAssistantGdprConsentVersion";
        public const string aiAssistantGdprConsentDateTime = "aiAssistantGdprConsentDateTime";
        public const string aiAssistantDontShowGdprDialog = "aiAssistantDontShowGdprDialog";

        /// <summary>
        /// Most keys in this group start with show, force or print and name on/off display or print
        /// options; currentFileName and ownText share the group but not the pattern.
        /// </summary>
        public const string centerPrint = "centerPrint";
        public const string forceNoTable = "forceNoTable";
        public const string forceTable = "forceTable";
        public const string ownText = "ownText";
        public const string showAmountForwarding = "showAmountForwarding";
        public const string showBottom = "showBottom";
        public const string showBottomLine = "showBottomLine";
        public const string currentFileName = "currentFileName";
        public const string showDate = "showDate";
        public const string showFullSaldo = "showFullSaldo";
        public const string showHeader = "showHeader";
        public const string showHeaderLine = "showHeaderLine";
        public const string showPages = "showPages";
        public const string showSaldoInOut = "showSaldoInOut";
        public const string showYear = "showYear";
        public const string showAlwaysActualMonth = "showAlwaysActualMonth";
        public const string warnOnEntryInPrevMonth = "warnOnEntryInPrevMonth";

        /// <summary>
        /// The spelling lastViewn is part of the key string itself; the constants at the
        /// Name-suffixed block repeat the same two strings exactly.
        /// </summary>
        public const string lastViewnMonth = "lastViewnMonth";
        public const string lastViewnYear = "lastViewnYear";

        /// <summary>
        /// These width keys are named after the income, outcome and search lists. Each constant
        /// names a single entry, whatever shape of value is stored under it.
        /// </summary>
        public const string incomeColumnsWidth = "incomeColumnsWidth";
        public const string outcomeColumnsWidth = "outcomeColumnsWidth";
        public const string searchColumnsWidth = "searchColumnsWidth";

        /// <summary>
        /// The key names end in List, but nothing here defines how the stored list is written out.
        /// </summary>
        public const string listViewColumnToSortList = "listViewColumnToSortList";
        public const string listViewSortOrderList = "listViewSortOrderList";

        /// <summary>
        /// The spelling csvImportColumnWith is kept in the string, so code that reads or writes
        /// this key must use the constant rather than a corrected spelling.
        /// </summary>
        public const string csvImportColumnWith = "csvImportColumnWith";

        public const string styleNumber = "styleNumber";
        public const string weltatroAppStyle = "weltatroAppStyle";

        public const string showIncome = "showIncome";
        public const string showOutcome = "showOutcome";
        public const string showMonthDiag = "showMonthDiag";

        /// <summary>
        /// These two keys are named after the sorting and ascending/descending order used for list
        /// printing.
        /// </summary>
        public const string printListViewSortingID = "printListViewSortingID";
        public const string printListViewAscend = "printListViewAscend";

        public const string printBarChart = "printBarChart";


        public const string colorizeEverySecondLine = "colorizeEverySecondLine";
        public const string colorizeSaldi = "colorizeSaldi";
        public const string optimizeForBWPrint = "optimizeForBWPrint";
        public const string showTableGrid = "showTableGrid";
        public const string showCarriedAmount = "showCarriedAmount";
        public const string showCarriedAmountInAccountOverview = "showCarriedAmountInAccountOverview";
        public const string showBalanceTillToday = "showBalanceTillToday";
        public const string showRowGrid = "showRowGrid";

        public const string printYearOverviewSaldi = "printYearOverviewSaldi";
        public const string printFixAndVariable = "printFixAndVariable";
        public const string printCountAndAverage = "printCountAndAverage";

        public const string printDiagramBackground = "printDiagramBackground";
        public const string printAlsoNegativeDiagramSide = "printAlsoNegativeDiagramSide";
        public const string printDiagramGrid = "printDiagramGrid";

        /// <summary>
        /// Two keys for the font size and the font.
        /// </summary>
        public const string fontSize = "fontSize";
        public const string font = "font";

        public const string activatePaperAndInkOptimization = "activatePaperAndInkOptimization";
        public const string rowsAndColumbsTogether = "rowsAndColumbsTogether";

        /// <summary>
        /// These backup keys name a counter, an on/off switch, a flag for a custom path and the
        /// path itself; nothing here ties the path to the flag.
        /// </summary>
        public const string lastBackupNumber = "lastBackupNumber";
        public const string autoBackup = "autoBackup";
        public const string useIndividualBackupPath = "useIndividualBackupPath";
        public const string individualBackupPath = "individualBackupPath";

        /// <summary>
        /// The cbx and individual delimiter keys are separate strings, so the program can keep a
        /// chosen entry and a free-typed delimiter side by side.
        /// </summary>
        public const string cbxCsvImportDelimiter = "cbxCsvImportDelimiter";
        public const string cbxCsvImportSecondDelimiter = "cbxCsvImportSecondDelimiter";
        public const string csvImportSecondDelimiterColumns = "csvImportSecondDelimiterColumns";
        public const string fileContainsColumnHeaders = "fileContainsColumnHeaders";
        public const string fieldEnclosedInQuotes = "fieldEnclosedInQuotes";
        public const string cbxCsvImportCharacterset = "cbxCsvImportCharacterset";

        /// <summary>
        /// Both individual delimiter keys follow the same naming pattern as the cbx keys above
        /// them.
        /// </summary>
        public const string individualCsvImportDelimiter = "individualCsvImportDelimiter";
        public const string individualCsvImportSecondDelimiter = "individualCsvImportSecondDelimiter";

        public const string csvImportFormHeight = "csvImportFormHeight";
        public const string csvImportFormWidth = "csvImportFormWidth";

        /// <summary>
        /// These width keys are named after the month and year overview views, each with its own
        /// entry.
        /// </summary>
        public const string monthCategoryOverviewWidth = "monthCategoryOverviewWidth";
        public const string monthTopTenWidth = "monthTopTenWidth";
        public const string yearCategoryOverviewWidth = "yearCategoryOverviewWidth";
        public const string yearCategoryHistoryOverviewWidth = "yearCategoryHistoryOverviewWidth";
        public const string yearFullOverviewWidth = "yearFullOverviewWidth";
        public const string yearTopTenWidth = "yearTopTenWidth";
        public const string yearStatisticsV2CategoryShareWidth = "yearStatisticsV2CategoryShareWidth";
        public const string yearStatisticsV2TopTenAccountWidth = "yearStatisticsV2TopTenAccountWidth";
        /// <summary>
        /// These yearStatisticsV2 keys all carry the V2 marker, so they never match a
        /// yearStatistics key without it; the Widths and VisibleColumns names are plural, but each
        /// constant is still one key.
        /// </summary>
        public const string yearStatisticsV2KpiWidths = "yearStatisticsV2KpiWidths";
        public const string yearStatisticsV2MonthVisibleColumns = "yearStatisticsV2MonthVisibleColumns";
        public const string yearStatisticsV2CategoryVisibleColumns = "yearStatisticsV2CategoryVisibleColumns";
        public const string yearStatisticsV2HistoryVisibleColumns = "yearStatisticsV2HistoryVisibleColumns";
        public const string yearStatisticsV2TopTenVisibleColumns = "yearStatisticsV2TopTenVisibleColumns";
        public const string yearStatisticsV2KpiVisibleColumns = "yearStatisticsV2KpiVisibleColumns";
        public const string yearStatisticsV2MonthFilter = "yearStatisticsV2MonthFilter";
        public const string yearStatisticsV2GroupDepth = "yearStatisticsV2GroupDepth";
        public const string yearStatisticsV2TopTenMode = "yearStatisticsV2TopTenMode";
        public const string yearStatisticsV2LastTab = "yearStatisticsV2LastTab";
        /// <summary>
        /// Sort columns and sort directions are two separate keys; nothing in this class keeps
        /// their stored values in step.
        /// </summary>
        public const string yearStatisticsV2SortColumns = "yearStatisticsV2SortColumns";
        public const string yearStatisticsV2SortDirections = "yearStatisticsV2SortDirections";
        public const string yearStatisticsV2SelectedAccountIds = "yearStatisticsV2SelectedAccountIds";

        /// <summary>
        /// These two keys have no shared prefix and are grouped only by the blank lines around
        /// them.
        /// </summary>
        public const string startUpValueId = "startUpValueId";
        public const string calcPieChartValuesInPercent = "calcPieChartValuesInPercent";

        public const string firstSymbol = "firstSymbol";
        public const string secondCurrency = "secondCurrency";
        public const string secondSymbolValue = "secondSymbolValue";
        public const string loadedAccount = "loadedAccount";


        /// <summary>
        /// Paper kind and paper name are stored under two keys, next to landscape, the vertical
        /// display style and the left-menu expansion key.
        /// </summary>
        public const string printSettingsPaperKind = "printSettingsPaperKind";
        public const string printSettingsPaperName = "printSettingsPaperName";
        public const string landscape = "landscape";
        public const string displayInVerticalStyle = "displayInVerticalStyle";
        public const string expandLeftMenu = "expandLeftMenu";

        /// <summary>
        /// The location of the quick access toolbar and its list of tools are two keys.
        /// </summary>
        public const string quickAccessToolBarLocation = "quickAccessToolBarLocation";
        public const string quickAccessToolsList = "quickAccessToolsList";

        /// <summary>
        /// These keys share the mmbm prefix; they hold only key names, not the values saved under
        /// them.
        /// </summary>
        public const string mmbmUsername = "mmbmUsername";
        public const string mmbmPassword = "mmbmPassword";
        public const string mmbmAlwaysSync = "mmbmAlwaysSync";

        /// <summary>
        /// The category keys share a prefix that sets them apart from the earlier plain show keys.
        /// </summary>
        public const string addCategoryToAllAccounts = "addCategoryToAllAccounts";
        public const string showCategoryZeroValues = "showCategoryZeroValues";
        public const string showCategoryBalances = "showCategoryBalances";
        public const string showCategoryIncome = "showCategoryIncome";
        public const string showCategoryExpense = "showCategoryExpense";
        public const string colorizeCategories = "colorizeCategories";

        public const string deleteReferencedEntries = "deleteReferencedEntries";

        public const string transferReferencedEntries = "transferReferencedEntries";

        public const string showReferenceColumnDynamically = "showReferenceColumnDynamically";

        /// <summary>
        /// Each of these keys stands alone between blank lines and is named after a warning or
        /// check display.
        /// </summary>
        public const string showNotBackwardCompatibilityWarning = "showNotBackwardCompatibilityWarning";

        public const string showSmartChecks = "showSmartChecks";

        //Diag Settings
        public const string diagLineShartShowIncome = "diagLineShartShowIncome";
        /// <summary>
        /// The first key of this group is spelled diagLineShartShowIncome in both its identifier
        /// and its string, while the other line chart keys use Chart, so a search for the prefix
        /// diagLineChart will not match it.
        /// </summary>
        public const string diagLineChartShowExpenditures = "diagLineChartShowExpenditures";
        public const string diagLineChartShowCarryOver = "diagLineChartShowCarryOver";
        public const string diagLineChartShowAllValues = "diagLineChartShowAllValues";
        public const string diagLineChartShowNegativeValues = "diagLineChartShowNegativeValues";

        /// <summary>
        /// The pie chart keys follow the same diagPieChart prefix; diagPieChartShowValuesInPercent
        /// is a separate string from calcPieChartValuesInPercent above.
        /// </summary>
        public const string diagPieChartShowIncome = "diagPieChartShowIncome";
        public const string diagPieChartShowValuesInPercent = "diagPieChartShowValuesInPercent";
        public const string diagPieChartShowAllValues = "diagPieChartShowAllValues";

        public const string diagShowMainTitle = "diagShowMainTitle";
        public const string diagShowYAxesDescription = "diagShowYAxesDescription";
        public const string diagShowXAxesDescription = "diagShowXAxesDescription";
        public const string diagSeparateSubCategories = "diagSeparateSubCategories";
        public const string diagShowLegend = "diagShowLegend";
        public const string diagShowIn3D = "diagShowIn3D";
        public const string diagShowBackground = "diagShowBackground";

        /// <summary>
        /// In diesen Listen werden die Bezeichnungen definiert nach denen im String für die Konfiguration gesucht wird
        /// </summary>

        public const string decimalSeparatorName = "decimalseparator";
        /// <summary>
        /// These strings are all lowercase while their identifiers are mixed case, so a
        /// case-sensitive lookup must use exactly "decimalseparator", "thousandsseparator" and
        /// "currency".
        /// </summary>
        public const string thousandsSeparatorName = "thousandsseparator";
        public const string currencyName = "currency";
        /// <summary>
        /// The value equals showAlwaysActualMonth above, so both constants name the same key and
        /// either one reads or writes the same entry.
        /// </summary>
        public const string showAlwaysActualMonthName = "showAlwaysActualMonth";

        /// <summary>
        /// Both strings equal lastViewnMonth and lastViewnYear defined earlier, so each pair of
        /// constants resolves to one shared key.
        /// </summary>
        public const string lastViewnMonthName = "lastViewnMonth";
        public const string lastViewnYearName = "lastViewnYear";
        


        /// <summary>
        /// loadedAccountName repeats the string of loadedAccount; hasValidLicenseKeyName maps to
        /// "hasValidLicenseKey", which differs from the separate licenseKey entry.
        /// </summary>
        public const string loadedAccountName = "loadedAccount";
        public const string hasValidLicenseKeyName = "hasValidLicenseKey";

        /// <summary>
        /// Here the string does not match the identifier: styleName is "theme" and languageName is
        /// "language", so they cannot be found by deriving a key from the identifier.
        /// </summary>
        public const string styleName = "theme";
        public const string languageName = "language";

        //Android-Config-Parameter

        public const string appRememberCategoryEditFragment = "appRememberCategoryEditFragment";
        /// <summary>
        /// These keys all carry the app prefix, which keeps them apart from the desktop keys with
        /// similar meanings, for example appAiUsageConsent next to aiAssistantGdprConsentVersion.
        /// </summary>
        public const string appRememberAccountEntryFragment = "appRememberAccountEntryFragment";
        public const string appRememberAccountSettingsFragment = "appRememberAccountSettingsFragment";
        public const string appNoPerformanceAdviceNote = "appNoPerformanceAdviceNote";
        public const string appAutoScrollToCurrentDayAccountEntriesListActivity = "appAutoScrollToCurrentDayAccountEntriesListActivity";
        public const string appSortDescListAccountEntriesListActivity = "appSortDescListAccountEntriesListActivity";
        public const string appSortDescListCategoryListActivity = "appSortDescListCategoryListActivity";
        public const string appSortDescListHomeActivity = "appSortDescListHomeActivity";
        public const string appProfileEntryDictionaryFcnSwitch = "appProfileEntryDictionaryFcnSwitch";
        public const string appCurrencyList = "appCurrencyList";
        public const string appInputCurrencyRrate = "appInputCurrencyRrate";
        public const string appInputCurrency = "appInputCurrency";
        public const string appHomeCurrencyActivated = "appHomeCurrencyActivated";
        public const string appInputCurrencyActivated = "appInputCurrencyActivated";
        public const string appCurrencyListTimestamp = "appCurrencyListTimestamp";
        public const string appInputCurrencyRateIsUserdefined = "appInputCurrencyRateIsUserdefined";
        public const string appInstallDate = "appInstallDate";
        public const string appEntryCounter = "appEntryCounter";
        public const string appRatingInvitationSeen = "appRatingInvitationSeen";
        /// <summary>
        /// These two yearDiagramV2 keys sit in the app block but do not carry the app prefix; they
        /// are separate strings from the yearStatisticsV2 keys with matching suffixes.
        /// </summary>
        public const string yearDiagramV2SelectedAccountIds = "yearDiagramV2SelectedAccountIds";
        public const string yearDiagramV2LastTab = "yearDiagramV2LastTab";
        public const string appAiUsageConsent = "appAiUsageConsent";
        public const string appAiUsageConsentVersion = "appAiUsageConsentVersion";
        public const string appAiUsageConsentDateTime = "appAiUsageConsentDateTime";

        //Prompts
        public const string promptCounter = "promptCounter";
        /// <summary>
        /// maxPrompts and maxVipPrompts are two separate keys next to promptCounter; nothing in
        /// this class compares the counter with either limit.
        /// </summary>
        public const string maxPrompts = "maxPrompts";
        public const string maxVipPrompts = "maxVipPrompts";
    }
}
