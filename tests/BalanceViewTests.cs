/*
 * Tests the balance tab's expenditure and income grids, first by filling them directly through
 * MainGridProcessing and then through a full Form1 that opens a saved data file. Each test creates
 * its data file in this instance's temp directory with newDataFile and adds entries with book.
 * Grids from grid share one host form. The constructor loads the English dictionary and sets the
 * shared singletons before any test runs, and Dispose closes the form and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.MainGrid;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The balance tab's grids, filled by MainGridProcessing as Form1.MBVB_updateWELTATROUltraGrids does.
    /// </summary>
    public class BalanceViewTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance gives each test its own directory, which Dispose deletes
        /// with everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-balance-" + Guid.NewGuid().ToString("N"));
        readonly Form host = new Form();

        public BalanceViewTests()
        {
            // The dictionary must be loaded because the edit test compares a dialog against
            // Dictionary.getWord("attention").
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            // Parameter is a process-wide singleton, so this setting and the column widths written
            // later carry over between tests.
            Parameter.getInstance().AutoBackup = false;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            host.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Books an entry with name, amount and the category "Food", which must exist because
        /// newDataFile was given it. The assert fails the test if addOrUpdateEntry returns null.
        /// </summary>
        static SingleEntry book(Datamodel dm, Account account, string name, double amount, EntryKind kind, DateTime date)
        {
            PropertyConfiguration pc = dm.PropertyConfiguration;
            SingleEntry entry = new SingleEntry(new List<Value> {
                new Value(name, pc.getDefaultProperty(DefaultPropertyKind.Name).Id),
                new Value(amount, pc.getDefaultProperty(DefaultPropertyKind.Amount).Id),
                new Value(account.getCategoryByName("Food").Id, pc.getDefaultProperty(DefaultPropertyKind.Category).Id) }, kind, dm) { Date = date };
            Assert.NotNull(account.addOrUpdateEntry(entry, true, false, null, null, EntryTransferType.None));
            return entry;
        }

        /// <summary>
        /// Each grid is added to host so it has a parent form when shown and filled.
        /// </summary>
        WELTATROUltraGrid grid()
        {
            WELTATROUltraGrid grid = new WELTATROUltraGrid();
            host.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// The cast reaches the DataGridView Rows collection, which also exposes Visible and
        /// DefaultCellStyle.
        /// </summary>
        static DataGridViewRow row(WELTATROUltraGrid grid, int index)
        {
            return ((DataGridView)grid).Rows[index];
        }

        [Fact]
        public void MonthGrids_HideLaterEntries_SelectEntriesNotTheCarriedAmount_SortAmountsByValue_KeepWidths()
        {
            string file = Path.Combine(dir, "balance.xml");
            Datamodel dm = newDataFile(file, "pw", "Giro", "Food");
            Account account = dm.CurrentAccount;
            book(dm, account, "Pay", 1000, EntryKind.Income, new DateTime(2024, 2, 5));
            SingleEntry dinner = book(dm, account, "Dinner", 40, EntryKind.Expenditure, new DateTime(2024, 3, 10));
            SingleEntry car = book(dm, account, "Car", 300, EntryKind.Expenditure, new DateTime(2024, 3, 20));
            MainGridProcessing processing = new MainGridProcessing(Parameter.getInstance(), dm);
            // Dinner on March 10 falls before until (March 15) and Car on March 20 after it, so
            // Car's row is expected to be hidden. February's Pay is outside start..end for the
            // expenditure grid.
            DateTime start = new DateTime(2024, 3, 1), end = new DateTime(2024, 3, 31), until = new DateTime(2024, 3, 15);

            WELTATROUltraGrid expenditures = grid(), income = grid();
            host.Show();
            // car.Id is passed here, and the asserts expect Car's row (index 1) to be bold.
            processing.updateWeltatroUltraGrid(expenditures, GridType.Expenditure, start, end, until, car.Id, true);
            processing.updateWeltatroUltraGrid(income, GridType.Income, start, end, until, null, true);

            Assert.Equal(2, expenditures.Rows.Count);
            Assert.True(row(expenditures, 0).Visible);
            Assert.False(row(expenditures, 1).Visible);
            Assert.True(row(expenditures, 1).DefaultCellStyle.Font.Bold);
            // Moving the current cell is what makes SelectedRowId and SelectedDate report Dinner.
            expenditures.CurrentCell = row(expenditures, 0).Cells[0];
            Assert.Equal(dinner.Id, expenditures.SelectedRowId);
            Assert.Equal(new DateTime(2024, 3, 10), expenditures.SelectedDate.Date);

            // February's income is carried into March as a row that is no entry.
            Assert.Equal(1, income.Rows.Count);
            // The carried February income is the only income row and has no entry id, so the
            // selection is null.
            income.CurrentCell = row(income, 0).Cells[0];
            Assert.Null(income.SelectedRowId);

            string amount = dm.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Name;
            // Descending by amount puts Car (300) above Dinner (40).
            expenditures.Sort(expenditures.Columns[amount], System.ComponentModel.ListSortDirection.Descending);
            Assert.Equal(car.Id, row(expenditures, 0).Cells["#Id#"].Value);

            // Resizing column 1 to 150 is expected to be written to Parameter's outcome column
            // widths at index 1.
            expenditures.Columns[1].Width = 150;
            Assert.Equal(150, Convert.ToInt32(Parameter.getInstance().getOutcomeColumnsWidth()[1]));
        }

        [Fact]
        public void AmountCellEdit_AWordKeepsTheEntry_WithTheWrongAmountMessage()
        {
            string file = Path.Combine(dir, "edit.weltatro");
            Datamodel dm = newDataFile(file, "pw", "Giro", "Food");
            book(dm, dm.CurrentAccount, "Dinner", 40, EntryKind.Expenditure, DateTime.Today);
            // The file is saved so Form1 can open it from disk with the same password.
            Assert.True(dm.saveData());
            using (Form1 main = new Form1())
            {
                Assert.True(main.openFile(file, "pw", null));
                // Selecting today brings the booked Dinner entry into the expenditure grid as row
                // 0.
                main.MBVB_setSelectedDate(DateTime.Today);
                DataGridView grid = get<MainBalanceViewBase>(main, "mainBalanceViewBase").UltraGrid_Expenditures;
                grid.CurrentCell = grid.Rows[0].Cells[model(main).PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Name];
                Assert.True(grid.BeginEdit(false));
                // "abc" is not a number, so ending the edit should be rejected.
                grid.EditingControl.Text = "abc";
                // Exactly one modal must appear while the edit ends, matching the localized
                // "attention" word.
                Assert.Equal(new[] { Dictionary.getWord("attention") }, closeModalsWhile(() => { grid.EndEdit(); Application.DoEvents(); }));
                Assert.True(model(main).saveData());
            }
            // A fresh Datamodel reads the saved file to confirm that the entry kept its name and
            // its amount of 40 after the rejected edit.
            Datamodel reopened = new Datamodel();
            Assert.True(reopened.loadDatasource(file, "pw", null, null));
            Entry entry = reopened.AccountList.Single().loadSingleEntries(DateTime.Today, DateTime.Today).Single();
            Assert.Equal("Dinner", entry.getName());
            Assert.Equal(40, Convert.ToDouble(entry.getValueByPropertyId(reopened.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject));
        }
    }
}
