/*
 * Tests the settings store, the backup written when a data file is opened, the CSV export of a
 * month and the top-ten and category statistics. xUnit builds a new instance for each test, so
 * every test gets its own temp directory from the constructor, and Dispose removes it. The
 * constructor also loads the English word list, so the localized labels built in the assertions
 * match what the program writes. createData builds one saved data file with four entries, which
 * the export and statistics tests read back. Tests that change the Parameter singleton restore its
 * values in finally blocks, so later tests start from known settings.
 */
extern alias SOLVARAUpdate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.IO.File;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.Statistics;
using SOLVARA.Languages;
using Xunit;
using ConfigReader = SOLVARAUpdate::SOLVARA.Update.ConfigReader;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// Settings (Config.ini), backup on load, CSV export and the statistics of MyMicroBalance.
    /// </summary>
    public class InfraTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps tests from sharing files, even when they run in
        /// parallel.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "InfraTests" + Guid.NewGuid().ToString("N"));

        public InfraTests()
        {
            Directory.CreateDirectory(root);
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            // Errors reported by the program go to the console while the tests run.
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
        }

        /// <summary>
        /// A data file with the account Giro: Bonus 100 (20 Feb 2024), Pay 2500.50 (5 Mar) on Salary,
        /// Dinner 40.25 (10 Mar) on Food ->Restaurant and a monthly Rent 800 on Food from 15 Jan 2024.
        /// </summary>
        private Datamodel createData(string file)
        {
            // "Food ->Restaurant" gives Food with the subcategory Restaurant, which is why the
            // statistics below have separate Food and Food ->Restaurant rows. The password "pw" is
            // the one the backup test uses to reopen the file.
            Datamodel dm = newDataFile(file, "pw", "Giro", "Food ->Restaurant", "Salary");
            Account account = dm.CurrentAccount;
            // Builds the name, amount and category values that every entry needs, each keyed by
            // the id of its default property.
            Func<string, double, string, List<Value>> values = (name, amount, category) => new List<Value> {
                new Value(name, dm.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id),
                new Value(amount, dm.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id),
                new Value(account.getCategoryByFullName(category).Id, dm.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category).Id) };
            account.addOrUpdateEntry(new SingleEntry(values("Bonus", 100, "Salary"), EntryKind.Income, dm) { Date = new DateTime(2024, 2, 20) }, true, false, null, null, EntryTransferType.None);
            account.addOrUpdateEntry(new SingleEntry(values("Pay", 2500.5, "Salary"), EntryKind.Income, dm) { Date = new DateTime(2024, 3, 5) }, true, false, null, null, EntryTransferType.None);
            account.addOrUpdateEntry(new SingleEntry(values("Dinner", 40.25, "Food ->Restaurant"), EntryKind.Expenditure, dm) { Date = new DateTime(2024, 3, 10) }, true, false, null, null, EntryTransferType.None);
            // A monthly series from 15 January to 15 December gives 12 rents, which are counted as
            // 12 entries in the year statistics.
            account.addOrUpdateEntry(new RegularEntry(values("Rent", 800, "Food"), EntryKind.Expenditure,
                new DateRange(new DateTime(2024, 1, 15), new DateTime(2024, 12, 15), Interval.everyMonth), dm), true, false, null, null, EntryTransferType.None);
            // The file must be saved before the tests reopen it, export it or copy it as a backup.
            Assert.True(dm.saveData());
            return dm;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void SettingsAreSavedToConfigIniReadBackAndReadableByTheUpdater()
        {
            Parameter parameter = Parameter.getInstance();
            string oldPath = parameter.ConfigFilePath;
            // Pointing the config path into the temp directory keeps the real Config.ini
            // untouched. The old path is put back in finally.
            parameter.ConfigFilePath = Path.Combine(root, "Config.ini");
            string directory = Environment.CurrentDirectory;
            try
            {
                parameter.AutoBackup = false;
                parameter.setNumberOfStarts(2);
                parameter.setYearFullOverviewWidth(new ArrayList { 80, 90 });
                parameter.setParameter(ParameterNames.languageID, "de", DateTime.UtcNow);
                parameter.getListViewSortOrderList()[1] = SortOrder.Descending;
                Assert.True(parameter.saveParameters());
                // The language is saved, but the text "languageID" does not appear in the file.
                // The updater still reads "de" from this file further down.
                Assert.DoesNotContain("languageID", File.ReadAllText(parameter.ConfigFilePath));

                // Overwriting the in-memory values means readParameters must restore the saved
                // ones for the asserts to pass.
                parameter.AutoBackup = true;
                parameter.setNumberOfStarts(0);
                parameter.setYearFullOverviewWidth(new ArrayList());
                parameter.getListViewSortOrderList()[1] = SortOrder.Ascending;
                parameter.readParameters();
                Assert.False(parameter.AutoBackup);
                Assert.Equal(2, parameter.getNumberOfStarts());
                Assert.Equal(new ArrayList { 80, 90 }, parameter.getYearFullOverviewWidth());
                // The sort order belongs to the data file, not to Config.ini.
                Assert.Equal(SortOrder.Ascending, parameter.getListViewSortOrderList()[1]);

                // ConfigReader is given no path. With the working directory set to root, it reads
                // the Config.ini written above.
                Environment.CurrentDirectory = root;
                Assert.Equal("de", new ConfigReader().readLanuageId());
            }
            finally
            {
                // The working directory belongs to the whole process, so it is restored before
                // other tests run.
                Environment.CurrentDirectory = directory;
                parameter.AutoBackup = true;
                parameter.setNumberOfStarts(0);
                parameter.ConfigFilePath = oldPath;
            }
        }
    
        [Fact]
        public void OpeningAFileWritesABackupOnlyWhenAutoBackupIsOn()
        {
            Parameter parameter = Parameter.getInstance();
            bool autoBackup = parameter.AutoBackup;
            try
            {
                // The backup folder name comes from the data file name: "home" gives backup_home.
                string file = Path.Combine(root, "home.weltatro");
                parameter.AutoBackup = false;
                createData(file);
                string backups = Path.Combine(root, "backup_home");
                // With AutoBackup off, neither creating nor saving the file produced a backup
                // folder.
                Assert.False(Directory.Exists(backups));

                parameter.AutoBackup = true;
                // The counter is read before the load, because one backup advances it as number %
                // 7 + 1, cycling through 1 to 7: for example 3 becomes 4 and 7 becomes 1.
                int number = parameter.getLastBackupNumber();
                Assert.True(new Datamodel().loadDatasource(file, "pw", null, null));
                // Single fails if the load wrote more or fewer than one file.
                string backup = Directory.GetFiles(backups).Single();
                // The name carries today's date, taken from local time as the program uses it.
                Assert.Equal("Backup_home.weltatro.backup" + DateTime.Now.ToString("yyyyMMdd"), Path.GetFileName(backup));
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(backup));
                Assert.Equal(number % 7 + 1, parameter.getLastBackupNumber());
            }
            finally
            {
                parameter.AutoBackup = autoBackup;
            }
        }

        [Fact]
        public void CsvExportHoldsTheMonthsEntriesCarryOverAndTotals()
        {
            Datamodel dm = createData(Path.Combine(root, "export.weltatro"));
            string csv = Path.Combine(root, "march.csv");
            // Exports 1 to 31 March of the createData file.
            Assert.True(new Export().exportToCSV(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), csv, dm, true));
            string[] lines = File.ReadAllLines(csv);
            // Finds the one line starting with a given label; it fails if there are none or
            // several.
            Func<string, string> line = start => lines.Single(l => l.StartsWith(start));

            // Pay and Dinner share one line, with income and expense side by side.
            Assert.Contains(lines, l => l.Contains("Pay;") && l.Contains("Dinner;"));
            Assert.Contains(lines, l => l.Contains("Rent;"));
            // Bonus falls in February, so it shows up only through the carry-over.
            Assert.DoesNotContain(lines, l => l.Contains("Bonus"));
            // Carried into March: Bonus 100 less the January and February rent, on the expense side.
            Assert.EndsWith(";" + AmountLocalisation.convertDoubleToUserLocalisation(1500) + ";" + Dictionary.getWord("carryofmonth") + "March",
                lines.Single(l => l.Contains(Dictionary.getWord("carryofmonth"))));
            // March income is only Pay, 2500.5.
            Assert.StartsWith(Dictionary.getWord("totalearnings") + ";" + AmountLocalisation.convertDoubleToUserLocalisation(2500.5) + ";", line(Dictionary.getWord("totalearnings")));
            // Expenditures sit on the same line as earnings: 40.25 + 800 + 1500 carried = 2340.25.
            Assert.EndsWith(Dictionary.getWord("totalexpenditures") + ";" + AmountLocalisation.convertDoubleToUserLocalisation(40.25 + 800 + 1500), line(Dictionary.getWord("totalearnings")));
            // 100 + 2500.5 - 40.25 - 2400 = 160.25, which equals 2500.5 - 2340.25.
            Assert.Equal(Dictionary.getWord("totalbalance") + ";" + AmountLocalisation.convertDoubleToUserLocalisation(100 + 2500.5 - 40.25 - 3 * 800), line(Dictionary.getWord("totalbalance")));

            // A range from 25 February to 20 March holds all of March's entries, not only those from the 25th.
            string later = Path.Combine(root, "late-february.csv");
            Assert.True(new Export().exportToCSV(new DateTime(2024, 2, 25), new DateTime(2024, 3, 20, 23, 59, 59), later, dm, true));
            Assert.Contains(File.ReadAllLines(later), l => l.Contains("Pay;") && l.Contains("Dinner;"));
        }

        [Fact]
        public void TopTenAndCategoryStatisticsGiveTheFiguresOfTheData()
        {
            Datamodel dm = createData(Path.Combine(root, "stats.weltatro"));
            TopTenStatistics topTen = new TopTenStatistics(dm);
            // March expenses sorted by descending amount: Rent 800, then Dinner 40.25.
            Assert.Equal(new[] { "Rent", "Dinner" }, topTen.getTopTenExpensesOfMonth(2024, 3, SortOrder.Descending).Select(e => e.entry.getName()));
            // Ascending receipts of 2024: Bonus 100 before Pay 2500.5.
            Assert.Equal(new[] { "Bonus", "Pay" }, topTen.getTopTenReceiptsOfYear(2024, SortOrder.Ascending).Select(e => e.entry.getName()));
            // The 13 expenses of the year are cut to the top ten.
            Assert.Equal(10, topTen.getTopTenExpensesOfYear(2024, SortOrder.Descending).Length);   // 12 rents and a dinner

            // CategoryStatistics is internal to the program: called as its grids call it.
            object categories = Activator.CreateInstance(typeof(TopTenStatistics).Assembly.GetType("MyMicroBalance.Function.Statistics.CategoryStatistics"), dm);
            // Type.GetMethod with a name and types finds only public methods, so only public
            // methods of the internal class can be called this way.
            Func<string, Type[], object[], object> call = (name, types, args) => categories.GetType().GetMethod(name, types).Invoke(categories, args);
            // Keys are the localized kind word, " - " and the category's full name. ToDictionary
            // fails on a repeated name.
            Dictionary<string, double> march = ((List<CategoryStatisticsObject>)call("getCurrentMonthStatistics", new[] { typeof(int), typeof(int), typeof(bool) }, new object[] { 2024, 3, true }))
                .ToDictionary(o => o.getName(), o => o.getSum());
            // Food's sum includes its subcategory: rent 800 plus dinner 40.25.
            Assert.Equal(840.25, march[Dictionary.getWord("expenditures") + " - Food"], 2);
            Assert.Equal(40.25, march[Dictionary.getWord("expenditures") + " - Food ->Restaurant"], 2);
            Assert.Equal(2500.5, march[Dictionary.getWord("earnings") + " - Salary"], 2);
            // The balance row is the negative of the Food expenses, as Food has no income.
            Assert.Equal(-840.25, march[Dictionary.getWord("balance") + " - Food"], 2);
            // 12 × 800 + 40.25 = 9640.25 across 13 entries, the dinner counted through the
            // subcategory.
            CategoryStatisticsObject food = ((CategoryStatisticsObject[])call("getYearStatistics", new[] { typeof(int), typeof(bool) }, new object[] { 2024, false })).Single(o => o.getName() == Dictionary.getWord("expenditures") + " - Food");
            Assert.Equal(12 * 800 + 40.25, food.getSum(), 2);
            Assert.Equal(13, food.getNumberOfEntries());
        }
    }
}
