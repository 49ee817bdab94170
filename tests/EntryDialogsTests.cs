/*
 * Drives the entry window and the option dialogs as a user would. Each test opens a new data file
 * in a Form1, fills text and combo boxes found by name, and invokes the private click handlers. It
 * then reads the Datamodel, or reopens the file, to check what was stored. Modal dialogs a handler
 * opens are closed by closeModalsWhile or by a Timer polling Application.OpenForms, because the
 * handler call blocks until its modal is gone. The last test reads a CSV file through CSVImport
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.IO.File;
using MyMicroBalance.UserInterface.Entry;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.Options;
using MyMicroBalance.UserInterface.Options.ColumnPropertyManagement;
using MyMicroBalance.UserInterface.Password;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The entry window and the dialogs the main window opens, driven as a user fills them, on a data
    /// file opened through Form1; and the CSV reader of the import wizard.
    /// </summary>
    public class EntryDialogsTests : IDisposable
    {
        /// <summary>
        /// A per-instance GUID folder holds test.weltatro; Dispose removes it with everything in
        /// it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-entry-" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public EntryDialogsTests()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            // With AutoBackup off, saving and opening the file write no backup folder into the
            // test folder.
            Parameter.getInstance().AutoBackup = false;
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "test.weltatro");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A data file with the account "Giro" and the category "Food", opened in the main window.
        /// </summary>
        Form1 openMain()
        {
            // The file is saved to disk before Form1 opens it, so openFile reads it with the same
            // password.
            Assert.True(newDataFile(file, "pw", "Giro", "Food").saveData());
            Form1 main = new Form1();
            Assert.True(main.openFile(file, "pw", null));
            main.setThisOne("pw");
            return main;
        }

        static EntryForm fill(Form1 main, Entry entry, string name, string amount, int intervalIndex)
        {
            // Every form made through fill starts on 10 March 2026, which becomes the date of a
            // single entry and the start of a recurring one. Interval index 0 gives a single
            // entry, as the Bread checks show.
            EntryForm form = new EntryForm(main, model(main), EntryKind.Expenditure, entry, new DateTime(2026, 3, 10));
            get<TextBox>(form, "txtName").Text = name;
            get<TextBox>(form, "txtAmount").Text = amount;
            get<ComboBox>(form, "cmbInterval").SelectedIndex = intervalIndex;
            return form;
        }

        [Fact]
        public void EntryForm_SavesNewSingleAndRecurringEntries_AndEditsThem()
        {
            using (Form1 main = openMain())
            {
                Account account = model(main).CurrentAccount;
                // The amount is written with the current culture's decimal separator, as a user
                // would type it.
                using (EntryForm form = fill(main, null, "Bread", (3.5).ToString(), 0))
                {
                    click(form, "btnOk_Click");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                // Single() fails on zero or on two entries, so this also proves that the OK click
                // stored exactly one single entry in March.
                SingleEntry bread = account.loadSingleEntries(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)).Single();
                Assert.Equal("Bread", bread.getName());
                Assert.Equal(EntryKind.Expenditure, bread.Kind);
                Assert.Equal("Food", bread.getRelatedCategory().Name);

                // A throwaway form is built only to find where the monthly interval sits in the
                // combo box, whose items include UiInterval and other objects.
                int monthly = get<ComboBox>(new EntryForm(main, model(main), EntryKind.Income, null, DateTime.Today), "cmbInterval").Items
                    .Cast<object>().ToList().FindIndex(i => i is UiInterval && ((UiInterval)i).interval == Interval.everyMonth);
                using (EntryForm form = fill(main, null, "Rent", "700", monthly))
                {
                    click(form, "btnOk_Click");
                }
                RegularEntry rent = account.RegularEntryList.Single();
                Assert.Equal(Interval.everyMonth, rent.DateRange.Interval);
                Assert.Equal(new DateTime(2026, 3, 10), rent.DateRange.StartDate);

                using (EntryForm form = fill(main, bread, "Bread", (4.25).ToString(), 0))
                {
                    Assert.Equal("Food", get<ComboBox>(form, "cmbCategory").SelectedItem.ToString());
                    click(form, "btnOk_Click");
                }
                Entry edited = account.getEntry(bread.Id);
                Assert.Equal(4.25, Convert.ToDouble(edited.getValueByPropertyId(model(main).PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject));

                // dates picked one by one (DateTimeSelect) make an unregular recurring entry
                int unregular = monthly - (int)Interval.everyMonth + (int)Interval.unregular;
                // The unregular index is derived from the monthly one by the enum distance, which
                // holds while the combo lists the intervals in enum order.
                using (EntryForm form = fill(main, null, "Doctor", "40", unregular))
                {
                    // btnAddDate_Click shows DateTimeSelect modally and does not return until it
                    // closes. A timer ticking every 300 ms inside that modal loop finds the window
                    // and presses its OK, and it stops first so a later tick cannot press again.
                    Timer answer = new Timer { Interval = 300 };
                    answer.Tick += (s, e) =>
                    {
                        DateTimeSelect select = Application.OpenForms.OfType<DateTimeSelect>().FirstOrDefault();
                        if (select != null)
                        {
                            answer.Stop();
                            get<Button>(select, "btnOk").PerformClick();
                        }
                    };
                    answer.Start();
                    click(form, "btnAddDate_Click");
                    click(form, "btnOk_Click");
                }
                RegularEntry doctor = account.RegularEntryList.Single(r => r.getName() == "Doctor");
                // Pressing OK without picking another date leaves the form's own date, 10 March
                // 2026, as the only date.
                Assert.Equal(new[] { new DateTime(2026, 3, 10) }, doctor.DateRange.DateList.ToArray());

                // a recurring entry changed from a date on: the old one ends the day before, a new one starts there
                using (EntryForm form = fill(main, rent, "Rent", "750", monthly))
                {
                    // The private date field is set to 10 June 2026, so the change counts from
                    // that date instead of from the form's 10 March.
                    form.GetType().GetField("date", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new DateTime(2026, 6, 10));
                    Timer answer = new Timer { Interval = 300 };
                    answer.Tick += (s, e) =>
                    {
                        RegularEntryChanges dialog = Application.OpenForms.OfType<RegularEntryChanges>().FirstOrDefault();
                        if (dialog != null)
                        {
                            answer.Stop();
                            // btnFromToday splits the series at the form's date: the old Rent must
                            // end on 9 June and the new one start on 10 June, as checked below.
                            get<Button>(dialog, "btnFromToday").PerformClick();
                        }
                    };
                    answer.Start();
                    click(form, "btnOk_Click");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                Assert.Equal(new DateTime(2026, 6, 9), ((RegularEntry)account.getEntry(rent.Id)).DateRange.EndDate);
                RegularEntry newRent = account.RegularEntryList.Single(r => r.Id != rent.Id && r.getName() == "Rent");
                Assert.Equal(new DateTime(2026, 6, 10), newRent.DateRange.StartDate);
                Assert.Equal(750, Convert.ToDouble(newRent.getValueByPropertyId(model(main).PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Id).ValueObject));

                // a single entry turned recurring is stored as a recurring entry instead
                using (EntryForm form = fill(main, edited, "Bread", "4", monthly))
                {
                    click(form, "btnOk_Click");
                }
                Assert.Null(account.getEntry(bread.Id));
                // Four recurring entries remain: the first Rent (now ended), Doctor, the new Rent
                // from June, and Bread.
                Assert.Equal(4, account.RegularEntryList.Count);
            }
        }

        [Fact]
        public void EntryForm_RefusesAnEntryWithoutCategory()
        {
            using (Form1 main = openMain())
            using (EntryForm form = fill(main, null, "x", "1", 0))
            {
                // -1 clears the category that fill leaves selected.
                get<ComboBox>(form, "cmbCategory").SelectedIndex = -1;
                // no category: the form keeps the input (its message box is closed by the test)
                closeModalsWhile(() => click(form, "btnOk_Click"));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Empty(model(main).CurrentAccount.loadSingleEntries(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            }
        }

        [Fact]
        public void AmountColumns_AWrongRateAndAWrongAmountInTheColumnAreRefusedWithAMessage()
        {
            using (Form1 main = openMain())
            {
                Datamodel dm = model(main);
                using (PropertyForm form = PropertyFormCreator.createPropertyForm(Dictionary.getWord("AmountProperty"), main, dm))
                {
                    get<TextBox>(form, "txtName").Text = "Dollars";
                    get<TextBox>(form, "txtExchangeValue").Text = "x";
                    // closeModalsWhile returns the titles of the modals it closed. One attention
                    // message shows the rate x was refused, and Dollars must not be in the
                    // property list.
                    Assert.Equal(new[] { Dictionary.getWord("attention") }, closeModalsWhile(() => click(form, "btnOk_Click")));
                    Assert.DoesNotContain("Dollars", dm.PropertyConfiguration.IndividualPropertyList.Select(p => p.Name));
                    // A valid rate on the same form is accepted, so the entry form below gets a
                    // Dollars column.
                    get<TextBox>(form, "txtExchangeValue").Text = "2";
                    click(form, "btnOk_Click");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                using (EntryForm form = fill(main, null, "Bread", "3", 0))
                {
                    // columnControls maps each extra property to its input control. Text typed
                    // into the Dollars amount must block the save, as the bad rate did.
                    get<Dictionary<Property, Control>>(form, "columnControls").Single(c => c.Key.Name == "Dollars").Value.Text = "x";
                    Assert.Equal(new[] { Dictionary.getWord("attention") }, closeModalsWhile(() => click(form, "btnOk_Click")));
                    Assert.NotEqual(DialogResult.OK, form.DialogResult);
                }
                // Both refusals leave March without any entry.
                Assert.Empty(dm.CurrentAccount.loadSingleEntries(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)));
            }
        }

        [Fact]
        public void Dialogs_ChangeAccountsCategoriesCurrencyColumnsAndPassword()
        {
            using (Form1 main = openMain())
            {
                Datamodel dm = model(main);
                Parameter param = Parameter.getInstance();
                // Each dialog below changes dm directly. The file is only checked at the end,
                // after ChangePassword has stored it under the new password.
                using (AccountManagementForm form = new AccountManagementForm(main, param, dm))
                {
                    get<TextBox>(form, "txtName").Text = "Savings";
                    click(form, "btnAdd_Click");
                    Assert.Equal(new[] { "Giro", "Savings" }, dm.AccountList.Select(a => a.Name).ToArray());
                    get<TextBox>(form, "txtName").Text = "Nest egg";
                    click(form, "btnRename_Click");
                    Assert.NotNull(dm.AccountList.SingleOrDefault(a => a.Name == "Nest egg"));
                }
                using (CategoryForm form = new CategoryForm(main, dm, param))
                {
                    TreeView tree = get<TreeView>(form, "treeCategories");
                    // Food is selected first, because btnAddSub adds the typed name beneath the
                    // selected node, giving the full name Food, PathDivider, Bakery.
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Food");
                    get<TextBox>(form, "txtName").Text = "Bakery";
                    get<Button>(form, "btnAddSub").PerformClick();
                    Assert.NotNull(dm.CurrentAccount.getCategoryByFullName("Food" + Category.PathDivider + "Bakery"));
                }
                using (Currency form = new Currency(main, param, dm))
                {
                    get<ComboBox>(form, "cmbFirst").Text = "$";
                    get<CheckBox>(form, "chkSecond").Checked = false;
                    click(form, "btnOk_Click");
                    Assert.Equal("$", param.getFirstSymbol());
                    Assert.Equal(Currency.NoSecondCurrency, param.getSecondSymbol());
                    Assert.Equal("$", dm.PropertyConfiguration.getMainCurrencySign());
                }
                using (PropertyForm form = PropertyFormCreator.createPropertyForm(Dictionary.getWord("SimpleProperty"), main, dm))
                {
                    get<TextBox>(form, "txtName").Text = "Shop";
                    click(form, "btnOk_Click");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Contains("Shop", dm.PropertyConfiguration.IndividualPropertyList.Select(p => p.Name));
                }
                using (ChangePassword form = new ChangePassword(main, dm))
                {
                    get<TextBox>(form, "txtOld").Text = "pw";
                    get<TextBox>(form, "txtNew").Text = "new";
                    get<TextBox>(form, "txtRepeat").Text = "new";
                    // Any message the dialog shows is closed so that the click returns.
                    closeModalsWhile(() => click(form, "btnOk_Click"));
                }
                // The old password no longer opens the file and the new one does. The reopened
                // model still has both accounts and the Shop column, so they were written as well.
                Assert.False(new Datamodel().loadDatasource(file, "pw", null, null));
                Datamodel reopened = new Datamodel();
                Assert.True(reopened.loadDatasource(file, "new", null, null));
                Assert.Equal(2, reopened.AccountList.Count);
                Assert.Contains("Shop", reopened.PropertyConfiguration.IndividualPropertyList.Select(p => p.Name));
            }
        }

        [Fact]
        public void SettingsAreStored_AndALicenceKeyIsKeptButRefused()
        {
            using (Form1 main = openMain())
            {
                Parameter param = Parameter.getInstance();
                using (ParameterForm form = new ParameterForm(main, param))
                {
                    // Auto-open is turned on and always-current-month off; with auto-open, OK also
                    // keeps the open file's password.
                    get<CheckBox>(form, "chkAutoOpen").Checked = true;
                    get<CheckBox>(form, "chkActualMonth").Checked = false;
                    click(form, "btnOk_Click");
                }
                Assert.Equal("true", param.getParameterSettingByName(ParameterNames.autoOpenFile).Value);
                Assert.Equal("pw", param.getParameterSettingByName(ParameterNames.autoOpenPassword).Value);
                Assert.False(param.ShowAlwaysActualMonth);

                using (LicenseInputForm form = new LicenseInputForm(main, get<MyMicroBalance.Function.Advertise.AdvertisingControler>(main, "advertisingControler"), param))
                {
                    get<TextBox>(form, "txtKey").Text = "AAAA-BBBB-CCCC";
                    // The key is refused: its message is closed and the form stays shown, yet the
                    // key text is stored and ValidKey stays false.
                    closeModalsWhile(() => click(form, "btnOk_Click"));
                    Assert.True(form.Visible);
                }
                Assert.Equal("AAAA-BBBB-CCCC", param.getLicenseKey());
                Assert.False(main.ValidKey);
                // These forms are only constructed, to show each builds without a valid key; only
                // the update form is inspected, and its update button must be disabled.
                using (Form reminder = new MyMicroBalance.UserInterface.StartUp.TestLicenseMessageForm(model(main), main))
                using (Form update = new MyMicroBalance.UserInterface.Update.UpdateInfoForm(main))
                using (Form export = new ExportForm(model(main), main))
                using (Form columns = new ColumnPropertyManagementForm(main, model(main)))
                {
                    Assert.False(get<Button>(update, "btnUpdate").Enabled);
                }
            }
        }

        [Fact]
        public void CsvImport_ReadsHeaderQuotesAndSplitsChosenColumnsBySecondDelimiter()
        {
            string csv = Path.Combine(dir, "in.csv");
            // Row one quotes a name that contains the separator and puts a second value after | in
            // the Date column; row two has no | at all.
            File.WriteAllText(csv, "Name;Amount;Date\n\"Rent; flat\";700,50;01.03.2026|x\nBread;3;02.03.2026\n", Encoding.UTF8);
            // The list {2} makes the zero-based Date column the only one split by |. The split
            // part becomes an added column Date 2, and rows without it get an empty string.
            DataTable table = new CSVImport().importFile(csv, ";", "|", new List<int> { 2 }, true, true, Encoding.UTF8).Tables[0];
            Assert.Equal(new[] { "Name", "Amount", "Date", "Date 2" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new object[] { "Rent; flat", "700,50", "01.03.2026", "x" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Bread", "3", "02.03.2026", "" }, table.Rows[1].ItemArray);

            // With the header flag false, the header line stays a data row, giving three rows.
            // Columns are then named by the localized word column and a one-based number.
            table = new CSVImport().importFile(csv, ";", null, new List<int>(), false, true, Encoding.UTF8).Tables[0];
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal(Dictionary.getWord("column") + " 1", table.Columns[0].ColumnName);
        }
    }
}
