/*
 * Exercises the data model end to end: an encrypted data file is created by XmlFilemanager, opened
 * through Datamodel.loadDatasource, filled with accounts, categories, single and recurring
 * entries, then saved and reopened to check its contents, balances and occurrence dates. The
 * helpers share the per-test file path. open returns null when loading fails, so a rejected
 * password can be asserted directly. Further tests cover changing the password, recording a
 * deleted entry, and the Jahr model's spreading of an interval over months. The constructor
 * switches AutoBackup off so that opening a file writes no backup folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Model;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The data model: a password-encrypted data file made, filled, saved and opened again
    /// through the Datamodel as the program uses it.
    /// </summary>
    public class ModelTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance gives each test its own directory, which Dispose removes.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-model-" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public ModelTests()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            Parameter.getInstance().AutoBackup = false;
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "test.weltatro");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        Datamodel open(string password)
        {
            Datamodel dm = new Datamodel();
            // A failed load, such as a wrong password, becomes null rather than a half-loaded
            // model.
            return dm.loadDatasource(file, password, null, null) ? dm : null;
        }

        Datamodel createFile(string password)
        {
            // createDatasource writes the empty encrypted file. The model the test fills is the
            // one loaded from it.
            Assert.True(new XmlFilemanager().createDatasource(file, password, null));
            return open(password);
        }

        static List<Value> values(Datamodel dm, string name, double amount, Category category)
        {
            PropertyConfiguration pc = dm.PropertyConfiguration;
            return new List<Value> {
                new Value(name, pc.getDefaultProperty(DefaultPropertyKind.Name).Id),
                new Value(amount, pc.getDefaultProperty(DefaultPropertyKind.Amount).Id),
                new Value(category.Id, pc.getDefaultProperty(DefaultPropertyKind.Category).Id) };
        }

        static SingleEntry single(Datamodel dm, Account account, string name, double amount, Category category, EntryKind kind, DateTime date)
        {
            SingleEntry entry = new SingleEntry(values(dm, name, amount, category), kind, dm) { Date = date };
            // addOrUpdateEntry returns null when the entry was not stored, so the assert catches a
            // failed add.
            Assert.NotNull(account.addOrUpdateEntry(entry, true, false, null, null, EntryTransferType.None));
            return entry;
        }

        [Fact]
        public void NewFileSavedAndReopened_GivesSameDataBalancesAndOccurrences()
        {
            Datamodel dm = createFile("secret");
            Account account = new Account("Giro", dm);
            Assert.True(dm.addOrUpdateAccount(account, true, true));
            // Adding the joined path creates Food together with its subcategory Restaurant, which
            // has the description "eating out".
            Assert.True(account.addCategory("Food" + Category.PathDivider + "Restaurant", "eating out"));
            Assert.True(account.addCategory("Salary", ""));
            Category restaurant = account.getCategoryByFullName("Food ->Restaurant");
            Category salary = account.getCategoryByName("Salary");
            single(dm, account, "Bonus", 100, salary, EntryKind.Income, new DateTime(2024, 2, 20));
            single(dm, account, "Pay", 2500.5, salary, EntryKind.Income, new DateTime(2024, 3, 5));
            single(dm, account, "Dinner", 40.25, restaurant, EntryKind.Expenditure, new DateTime(2024, 3, 10));
            RegularEntry rent = new RegularEntry(values(dm, "Rent", 800, account.getCategoryByName("Food")), EntryKind.Expenditure,
                new DateRange(new DateTime(2024, 1, 15), new DateTime(2024, 12, 15), Interval.everyMonth), dm);
            Assert.NotNull(account.addOrUpdateEntry(rent, true, false, null, null, EntryTransferType.None));
            Assert.True(dm.saveData());

            // The wrong password must fail to load before the right one is tried.
            Assert.Null(open("wrong"));
            Datamodel reopened = open("secret");
            Account giro = reopened.AccountList.Single();
            // Categories and entries of the reopened account are checked only after loadAccount.
            Assert.True(reopened.loadAccount(giro.Id));
            Assert.Equal("Giro", giro.Name);
            Category food = giro.CategoryList.Single(c => c.Name == "Food");
            Assert.Equal("Food ->Restaurant", food.SubCategoryList.Single().ToString());
            Assert.Equal("eating out", food.SubCategoryList.Single().Description);

            // The end at 23:59:59 keeps entries dated on 31 March in range whatever their time of
            // day.
            List<SingleEntry> march = giro.loadSingleEntries(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31, 23, 59, 59));
            // Sorted by name, so the order of loading does not matter.
            Assert.Equal(new[] { "Dinner", "Pay" }, march.Select(e => e.getName()).OrderBy(n => n));
            Assert.Equal(40.25, (double)giro.SingleExpendituresList.Single().getValueByPropertyId(reopened.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject);
            Assert.Equal("Food ->Restaurant", giro.SingleExpendituresList.Single().getRelatedCategory().ToString());

            RegularEntry loadedRent = giro.RegularEntryList.Single();
            // Monthly from 15 January to 15 December gives 12 dates in 2024.
            Assert.Equal(12, loadedRent.calculateCurrentDateInDateTimeRange(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)).Count);
            Assert.Equal(new[] { new DateTime(2024, 3, 15) }, loadedRent.calculateCurrentDateInDateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)));
            // Before 7 March: the February bonus (stored month balance), the March pay and two rents.
            Assert.Equal(100 + 2500.5 - 2 * 800, giro.getTotalBalanceUntil(new DateTime(2024, 3, 7)), 2);
            // Up to 1 April: 100 + 2500.5 - 40.25 - 2400 = 160.25.
            Assert.Equal(100 + 2500.5 - 40.25 - 3 * 800, giro.getTotalBalanceUntil(new DateTime(2024, 4, 1)), 2);
            // Stored month balances computed anew from the first single entry (20 February) to the last (10 March).
            Assert.True(reopened.recalculateBalancesInAccount(giro));
            // Recalculating the stored balances must leave the same total.
            Assert.Equal(100 + 2500.5 - 40.25 - 3 * 800, giro.getTotalBalanceUntil(new DateTime(2024, 4, 1)), 2);
            // March alone: -800 + 2500.5 - 40.25 = 1660.25, without the February bonus or earlier
            // rents.
            Assert.Equal(-800 + 2500.5 - 40.25, giro.getBalanceSum(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)).TotalBalance, 2);
        }

        [Fact]
        public void OpenEndedRecurringEntryKeepsItsKindWhenReopened_AndCountsOnlyInItsOwnMonths()
        {
            Datamodel dm = createFile("secret");
            Account account = new Account("Giro", dm);
            Assert.True(dm.addOrUpdateAccount(account, true, true));
            Assert.True(account.addCategory("Insurance", ""));
            RegularEntry insurance = new RegularEntry(values(dm, "Insurance", 90, account.getCategoryByName("Insurance")), EntryKind.Expenditure,
                new DateRange(new DateTime(2024, 1, 10), Interval.every2ndMonth), dm);
            Assert.NotNull(account.addOrUpdateEntry(insurance, true, false, null, null, EntryTransferType.None));
            Assert.True(dm.saveData());

            Datamodel reopened = open("secret");
            Account giro = reopened.AccountList.Single();
            Assert.True(reopened.loadAccount(giro.Id));
            RegularEntry loaded = giro.RegularEntryList.Single();
            Assert.Equal(DateRangeKind.OpenEnd, loaded.DateRange.Kind);
            // Every second month from 10 January hits January, March, May and so on, so February
            // has no date.
            Assert.Empty(loaded.calculateCurrentDateInDateTimeRange(new DateTime(2024, 2, 1), new DateTime(2024, 2, 29)));
            Assert.Equal(new[] { new DateTime(2024, 3, 10) }, loaded.calculateCurrentDateInDateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)));
        }

        [Fact]
        public void PasswordChangeReEncryptsAndDeletingAnEntryRecordsIt()
        {
            Datamodel dm = createFile("old");
            Account account = new Account("Cash", dm);
            Assert.True(dm.addOrUpdateAccount(account, true, true));
            Assert.True(account.addCategory("Misc", ""));
            SingleEntry entry = single(dm, account, "Coffee", 3.5, account.getCategoryByName("Misc"), EntryKind.Expenditure, new DateTime(2024, 5, 2));
            // The new key takes effect in the file only once saveData writes it.
            Assert.True(dm.CommonDatasource.changeCryptionKey("new"));
            Assert.True(dm.saveData());
            Assert.Null(open("old"));
            // The reopened file, read with the new password, still holds the entry.
            Assert.NotNull(open("new").CommonDatasource.loadSingleEntryById(account.Id, entry.Id));

            Assert.True(dm.CommonDatasource.deleteEntry(account.Id, entry, dm, false, true));
            Assert.Null(dm.CommonDatasource.loadSingleEntryById(account.Id, entry.Id));
            // Deleting records the entry's id and object type in the deleted-object list.
            DeletedObject deleted = dm.getDeletedObjectList().Single();
            Assert.Equal(entry.Id, deleted.Id);
            Assert.Equal(DatamodelObjectType.SingleEntry, deleted.DatamodelObjectType);
            // With the 3.5 coffee gone, the account has no balance left.
            Assert.Equal(0, account.getTotalBalanceUntil(new DateTime(2024, 6, 1)));
        }

        [Fact]
        public void OldModelsAddAusgang_SpreadsTheIntervalOverTheFollowingMonthsAndReplacesAnEditedOne()
        {
            Jahr jahr = new Jahr(2024);
            // Lists every Ausgang of the year as day.month, in month order.
            Func<string> days = () => string.Join(" ", jahr.monate.SelectMany(m => m.listeAusgang.Cast<Ausgang>()).Select(a => a.tag + "." + a.monat));
            // Every third month from 31 August gives August and November; the day becomes 30 in
            // November, and the next date falls outside 2024.
            string id = jahr.addAusgang(null, "Rent", "Sonstiges", 700, "every3rdMonth", new DateTime(2024, 8, 31), -1, false, false);
            Assert.Equal("31.August 30.November", days());
            // Passing the returned id back replaces the whole series: with interval "einmalig"
            // only 1 September remains, and the same id comes back.
            Assert.Equal(id, jahr.addAusgang(id, "Rent", "Sonstiges", 750, "einmalig", new DateTime(2024, 9, 1), 1, false, false));
            Assert.Equal("1.September", days());
        }
    }
}
