/*
 * Drives the main window Form1 the way a user does, with each test on its own fresh temporary
 * directory. The constructor loads the English words and points the shared Parameter singleton's
 * config file into that directory. It also switches auto-open, auto-update and touch mode off.
 * Dispose closes the window and every open form, then restores the working directory and config
 * path before deleting the directory. Tests start the window with start or startWithFile and
 * trigger its actions inside answering, whose timer fills in and confirms the dialogs that appear,
 * modal ones included. Controls and handlers are passed by name to get, click and call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.UserInterface.Entry;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.Options;
using MyMicroBalance.UserInterface.StartUp;
using MyMicroBalance.UserInterface.Update;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The options of the main window, run as a user runs them through Form1 and the dialogs it opens: the
    /// new file with its start-up balance, the trial reminder and the licence input, the update check, font size and
    /// touch mode, the second currency, accounts, columns and categories.
    /// </summary>
    public class OptionsJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own directory from a
        /// 32-hex-digit Guid and no files are shared between runs.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-options-" + Guid.NewGuid().ToString("N"));
        readonly string file;
        readonly string configFile;
        /// <summary>
        /// Kept so Dispose can put it back, because the update test moves the working directory
        /// into its program folder.
        /// </summary>
        readonly string currentDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// Set by start and replaced on every restart; it stays null when a test never opens the
        /// window, and Dispose then skips closing forms.
        /// </summary>
        Form1 main;

        public OptionsJobsTests()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            // Switches the shared exception handler to its Console output.
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "home.weltatro");
            Parameter param = Parameter.getInstance();
            // Parameter is a process-wide singleton, so its real config path is saved here for
            // Dispose and all writes during the test go to Config.ini inside dir.
            configFile = param.ConfigFilePath;
            param.ConfigFilePath = Path.Combine(dir, "Config.ini");
            param.AutoBackup = false;
            // These three flags start false so that start shows the start window, skips the update
            // check and lays out in normal mode; single tests turn them on again.
            foreach (string name in new[] { ParameterNames.autoOpenFile, ParameterNames.autoUpdate, ParameterNames.isTouchmode })
            {
                param.setParameter(name, "false", DateTime.UtcNow);
            }
        }

        public void Dispose()
        {
            if (main != null)
            {
                // The window is closed without saving first, and only then are the remaining forms
                // disposed.
                main.closeWithoutSaving();
                // The forms are copied with ToList because disposing a form removes it from
                // Application.OpenForms, and changing a collection while enumerating it would
                // throw.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Dispose();
                }
            }
            Environment.CurrentDirectory = currentDirectory;
            Parameter.getInstance().ConfigFilePath = configFile;
            // The recursive delete takes the data file, Config.ini and any updater folders with
            // it.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The main window as Program.Main starts it: shown, so that its Load lays it out, starts the ads, opens
        /// the last file or the start window and runs the automatic update check.
        /// </summary>
        Form1 start()
        {
            main = new Form1();
            main.Show();
            // An image in pictureBox1 marks that Load has run; waitFor polls for up to about 30
            // seconds before the assertion fails.
            Assert.True(waitFor(() => get<PictureBox>(main, "pictureBox1").Image != null));
            return main;
        }

        Form1 startWithFile()
        {
            // The data file is saved before the window starts, and then opened directly with its
            // password, so no file or password dialog appears.
            Assert.True(newDataFile(file, "pw", "Giro", "Food").saveData());
            start();
            Assert.True(main.openFile(file, "pw", null));
            return main;
        }

        /// <summary>
        /// Runs the action while a timer answers the windows that come up (modal ones included) as a user would;
        /// a message box left unanswered is acknowledged.
        /// </summary>
        static void answering(Func<Form, bool> answer, Action action)
        {
            // A Windows Forms timer ticks on the UI thread through the message loop, and a modal
            // dialog's own loop keeps it ticking while action is blocked in ShowDialog.
            Timer timer = new Timer { Interval = 250 };
            timer.Tick += (s, e) =>
            {
                // OpenForms lists forms in the order they opened, so Reverse handles the newest,
                // topmost window first; each tick deals with at most one form, and forms that are
                // neither answered nor message boxes are passed over.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).Reverse().ToList())
                {
                    if (answer(form))
                    {
                        break;
                    }
                    // The message box is matched by type name only, so no reference to its type is
                    // needed.
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        form.Close();
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopping in finally keeps the timer from answering windows after the action,
                // even when the action throws.
                timer.Stop();
            }
        }

        /// <summary>
        /// Types the path into Mono's open/save file dialog and confirms it.
        /// </summary>
        static bool pickFile(Form form, string path)
        {
            // The file dialog's window keeps its FileDialog in the private field owner; any other
            // window lacks it or holds something else and yields false, so pickFile can be chained
            // with || in an answer.
            FieldInfo owner = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
            FileDialog dialog = owner == null ? null : owner.GetValue(form) as FileDialog;
            if (dialog == null)
            {
                return false;
            }
            get<ComboBox>(dialog, "fileNameComboBox").Text = path;
            get<Button>(dialog, "openSaveButton").PerformClick();
            return true;
        }

        static bool enterPassword(Form form, string password, string account)
        {
            // Only the modal data source dialog is answered; every other window returns false so
            // the next answer in the chain is tried.
            if (!(form is DatasourceDialog) || !form.Modal)
            {
                return false;
            }
            get<TextBox>(form, "txtPassword").Text = password;
            // The repeat box gets the same password, and an empty account suits opening an
            // existing file.
            get<TextBox>(form, "txtRepeat").Text = password;
            get<TextBox>(form, "txtAccount").Text = account;
            get<Button>(form, "btnOk").PerformClick();
            return true;
        }

        [Fact]
        public void NewFile_AsksFileAccountCategoriesAndTheStartUpBalance()
        {
            start();
            // With auto-open off, the start window is shown instead of a file.
            Assert.True(Application.OpenForms.OfType<BeginForm>().Any());
            bool categoriesShown = false;
            // The answers are tried in turn on each window: the entry form for the start-up
            // balance, then the file dialog, then the password dialog.
            answering(form =>
            {
                if (form is EntryForm)
                {
                    // the category window is open beside the start-up balance
                    categoriesShown = Application.OpenForms.OfType<CategoryForm>().Any();
                    // The start-up balance is entered as 1000 under the name Start.
                    get<TextBox>(form, "txtName").Text = "Start";
                    get<TextBox>(form, "txtAmount").Text = "1000";
                    click(form, "btnOk_Click");
                    return true;
                }
                return pickFile(form, file) || enterPassword(form, "pw", "Giro");
            }, () => main.createNewFile());

            Assert.True(categoriesShown);
            Datamodel dm = get<Datamodel>(main, "datamodel");
            Assert.Equal("Giro", dm.CurrentAccount.Name);
            // The start-up entry is found by the id Parameter hands out for it, not by its name.
            Entry balance = dm.CurrentAccount.getEntry(Parameter.getInstance().getStartUpValueId());
            Assert.Equal("Start", balance.getName());
            Assert.Equal(EntryKind.Income, balance.Kind);
            // The balance is dated on the first of the current month; a run on 17 March expects 1
            // March of that year.
            Assert.Equal(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), ((SingleEntry)balance).Date);
            Assert.Equal(DateTime.Now.Year, main.getJahr());
            Assert.True(main.listView1.Items.Count >= 1);
        }

        [Fact]
        public void TrialReminderComesOnEveryFourthOpeningThroughTheDialog_AndTheKeyEnteredFromItIsKeptButRefused()
        {
            startWithFile();
            Parameter param = Parameter.getInstance();
            // The counter is reset so the count is known: openings 1 to 3 leave it at 1, 2 and 3
            // with no reminder, and opening 4 wraps it to 0 and shows the reminder once.
            param.setNumberOfStarts(0);
            int reminders = 0;
            Action<int> open = opening =>
            {
                answering(form =>
                {
                    if (form is TestLicenseMessageForm)
                    {
                        reminders++;
                        // The licence button opens the licence input form, which stays open after
                        // the timer stops and is filled in below.
                        get<Button>(form, "btnLicense").PerformClick();
                        return true;
                    }
                    return pickFile(form, file) || enterPassword(form, "pw", "");
                }, () => main.openFile());
                Assert.Equal(opening >= 4 ? 1 : 0, reminders);
                // The counter wraps at four, so opening 5 leaves it at 1.
                Assert.Equal(opening % 4, param.getNumberOfStarts());
                Assert.Equal(DateTime.Now.Year, main.getJahr());
            };
            for (int opening = 1; opening <= 4; opening++)
            {
                open(opening);
            }

            // the reminder's licence button opened the licence input: the key is stored, the check refuses it
            LicenseInputForm input = Application.OpenForms.OfType<LicenseInputForm>().Single();
            // Once the timer is stopped, the licence input is filled directly.
            get<TextBox>(input, "txtKey").Text = "TEST-1234";
            // An answer that always returns false only acknowledges message boxes, such as the
            // refusal of the key.
            answering(form => false, () => click(input, "btnOk_Click"));
            Assert.Equal("TEST-1234", param.getLicenseKey());
            // Blanking the key and reading the parameters back shows it is still in the config
            // file, as TEST-1234.
            param.setParameter(ParameterNames.licenseKey, "", DateTime.UtcNow);
            param.readParameters();
            Assert.Equal("TEST-1234", param.getLicenseKey());
            Assert.False(main.ValidKey);
            // The fourth page of the chart tabs stays disabled while the key is not valid.
            Control charts = get<Control>(get<Control>(main, "ultraDiagramBase1"), "mainTabControl");
            Assert.False(charts.Controls[3].Enabled);
            // A fifth opening shows no further reminder, so the count stays at one.
            open(5);
        }

        [Fact]
        public void UpdateCheck_RunsTheUpdaterInvisiblyAtTheStart_AndFromTheMainWindowWhenANewerVersionIsPublished()
        {
            string program = Path.Combine(dir, "program");
            string server = Path.Combine(dir, "server");
            installUpdater(program, server);
            // The working directory moves into program, where the test then expects the updater's
            // files to change; Dispose restores it.
            Environment.CurrentDirectory = program;

            // automatic check at the start: the updater runs without a window and brings version 2
            Parameter.getInstance().setParameter(ParameterNames.autoUpdate, "true", DateTime.UtcNow);
            // With auto-update on, start runs the check as the window loads.
            start();
            Assert.True(waitFor(Path.Combine(program, "docs", "Changes.txt")));
            // After updating, the updater's config holds the value 2.
            Assert.True(waitFor(() => File.ReadAllText(Path.Combine(program, "SOLVARA.Update.exe.config")).Contains("value=\"2\"")));
            // The update button stays disabled while no newer version is published.
            Assert.False(checkForUpdate().Enabled);

            // the server publishes version 3: the check from the main window tells so, its button starts the updater
            string info = Path.Combine(server, "UpdateInfo.xml");
            // The server's update info is raised to version 3 with one update since version 2 that
            // brings Readme.txt, so the updater must then write that file into program.
            File.WriteAllText(info, File.ReadAllText(info).Replace("<version>2</version>", "<version>3</version>")
                .Replace("</UpdateInfo>", "<update since=\"2\"><file><folder></folder><name>Readme.txt</name></file></update></UpdateInfo>"));
            Button update = checkForUpdate();
            Assert.True(update.Enabled);
            Assert.Equal(Dictionary.getWord("newversionavailable"), get<Label>(update.Parent, "lblInfo").Text);
            // The start time lets closeUpdaterWindow end only updater processes started since the
            // click, with one second to spare.
            DateTime started = DateTime.Now;
            update.PerformClick();
            Assert.True(waitFor(Path.Combine(program, "Readme.txt")));
            closeUpdaterWindow(started);
        }

        [Fact]
        public void FontSizeAndTouchModeChangeTheWindow_AndTouchModeIsTakenAtTheNextStart()
        {
            startWithFile();
            float font = main.Font.Size;
            MainBalanceViewBase balance = get<MainBalanceViewBase>(main, "mainBalanceViewBase");
            float grid = get<float>(balance, "fontSize");
            // Both the window font and the balance grid's own font size grow by one point, and
            // decreasing by one brings the window back to its first size.
            main.MMBUTB_increaseFontSize(1f);
            Assert.Equal(font + 1, main.Font.Size);
            Assert.Equal(grid + 1, get<float>(balance, "fontSize"));
            main.MMBUTB_decreaseFontSize(1f);
            Assert.Equal(font, main.Font.Size);

            call(main, "toggleTouchmode");
            Assert.True(get<bool>(balance, "touchmode"));
            // Touch mode is stored in Parameter as the string true, and the restarted window takes
            // it from there.
            Assert.Equal("true", Parameter.getInstance().getParameterSettingByName(ParameterNames.isTouchmode).Value);
            main.closeWithoutSaving();
            start();
            Assert.True(get<bool>(get<MainBalanceViewBase>(main, "mainBalanceViewBase"), "touchmode"));
        }

        [Fact]
        public void SecondCurrency_ShowsTheConvertedAmountOverAListEntry()
        {
            startWithFile();
            Datamodel dm = get<Datamodel>(main, "datamodel");
            using (Currency form = new Currency(main, Parameter.getInstance(), dm))
            {
                // The first currency is €, the second $, at a rate of 2.
                get<ComboBox>(form, "cmbFirst").Text = "€";
                get<CheckBox>(form, "chkSecond").Checked = true;
                get<ComboBox>(form, "cmbSecond").Text = "$";
                get<TextBox>(form, "txtValue").Text = (2.0).ToString();
                click(form, "btnOk_Click");
            }
            // Month 1 of 2026 is selected before adding, so the new receipt appears in listView1.
            main.setSelectedMonth(1);
            main.setJahr("2026");
            answering(form =>
            {
                if (!(form is EntryForm))
                {
                    return false;
                }
                get<TextBox>(form, "txtName").Text = "Pay";
                get<TextBox>(form, "txtAmount").Text = "10";
                click(form, "btnOk_Click");
                return true;
            }, () => main.addNewReceipt());
            // Receipt 10 at rate 2 gives 10 × 2 = 20, which the tooltip must show as the localised
            // 20 followed by $.
            ListViewItem item = main.listView1.Items.Cast<ListViewItem>().Single(i => i.Tag is Entry && ((Entry)i.Tag).getName() == "Pay");
            // The mouse position lies just inside the item's bounds, 5 and 2 pixels from its
            // corner, so the move handler finds that item.
            call(main, "listView_MouseMove", main.listView1, new MouseEventArgs(MouseButtons.None, 0, item.Bounds.X + 5, item.Bounds.Y + 2, 0));
            Assert.True(main.listView1.ShowItemToolTips);
            Assert.Contains("= " + MyMicroBalance.Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(20) + " $", item.ToolTipText);
        }

        [Fact]
        public void Accounts_OpenAnotherAccountInTheMainWindow_AndDeleteOneThatIsGoneAfterReopening()
        {
            startWithFile();
            Datamodel dm = get<Datamodel>(main, "datamodel");
            main.openAccountManagementForm();
            AccountManagementForm form = Application.OpenForms.OfType<AccountManagementForm>().Single();
            get<TextBox>(form, "txtName").Text = "Savings";
            click(form, "btnAdd_Click");
            ListBox accounts = get<ListBox>(form, "lstAccounts");
            // The list box is selected by the Account object taken from the datamodel, not by its
            // text.
            accounts.SelectedItem = dm.AccountList.Single(a => a.Name == "Savings");
            click(form, "btnOpen_Click");
            Assert.Equal("Savings", dm.CurrentAccount.Name);
            Assert.Contains("Savings", main.Text);

            // deleting asks first; the account shown before comes back
            answering(box =>
            {
                // The Yes button is found by its text with the mnemonic & removed; any other
                // window returns false.
                Button yes = box.GetType().Name == "MessageBoxForm" ? box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") : null;
                if (yes != null)
                {
                    yes.PerformClick();
                }
                return yes != null;
            }, () => click(form, "btnDelete_Click"));
            // Deleting the account shown switches back to Giro, the one left.
            Assert.Equal(new[] { "Giro" }, dm.AccountList.Select(a => a.Name).ToArray());
            Assert.Equal("Giro", dm.CurrentAccount.Name);
            Assert.True(main.saveBalance());
            // A separate Datamodel loads the saved file from disk, so the deletion is checked in
            // the file and not only in memory.
            Datamodel reopened = new Datamodel();
            Assert.True(reopened.loadDatasource(file, "pw", null, null));
            Assert.Equal(new[] { "Giro" }, reopened.AccountList.Select(a => a.Name).ToArray());
        }

        [Fact]
        public void Columns_ANewColumnAppearsInTheMainWindowsListsAndGrids()
        {
            startWithFile();
            main.openColumnPropertyManagementForm();
            Form columns = Application.OpenForms.OfType<MyMicroBalance.UserInterface.Options.ColumnPropertyManagement.ColumnPropertyManagementForm>().Single();
            // The first kind in the list is chosen for the new column.
            get<ComboBox>(columns, "cmbNewKind").SelectedIndex = 0;
            answering(form =>
            {
                if (!(form is MyMicroBalance.UserInterface.Options.ColumnPropertyManagement.PropertyForm))
                {
                    return false;
                }
                get<TextBox>(form, "txtName").Text = "Shop";
                click(form, "btnOk_Click");
                return true;
            }, () => click(columns, "btnNew_Click"));
            // The new column must appear in both list views and in the expenditure grid of the
            // balance view.
            Assert.Contains("Shop", main.listView1.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            Assert.Contains("Shop", main.listView2.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            DataGridView grid = get<MainBalanceViewBase>(main, "mainBalanceViewBase").UltraGrid_Expenditures;
            Assert.Contains("Shop", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
        }

        [Fact]
        public void Categories_ARenamedCategoryIsShownWithItsEntriesInTheMainWindow()
        {
            startWithFile();
            // The expenditure Bread is added in month 3 of 2026 so that listView2 has an entry
            // whose category can change.
            main.setJahr("2026");
            main.setSelectedMonth(3);
            answering(form =>
            {
                if (!(form is EntryForm))
                {
                    return false;
                }
                get<TextBox>(form, "txtName").Text = "Bread";
                get<TextBox>(form, "txtAmount").Text = "3";
                click(form, "btnOk_Click");
                return true;
            }, () => main.addNewExpenditure());
            main.showGroupManagementForm();
            CategoryForm categories = Application.OpenForms.OfType<CategoryForm>().Single();
            TreeView tree = get<TreeView>(categories, "treeCategories");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Food");
            get<TextBox>(categories, "txtName").Text = "Groceries";
            get<Button>(categories, "btnRename").PerformClick();
            // After Food is renamed to Groceries, one of the sub-items in listView2 must show the
            // new name.
            Assert.Contains(main.listView2.Items.Cast<ListViewItem>().SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>()), sub => sub.Text == "Groceries");
        }

        [Fact]
        public void SpecialSettings_AutoOpenOpensTheLastFileWhenTheWindowLoads_WithTheAdsRunning()
        {
            startWithFile();
            using (ParameterForm form = new ParameterForm(main, Parameter.getInstance()))
            {
                // Auto-open is stored through the options dialog's OK, so the next start opens the
                // last file.
                get<CheckBox>(form, "chkAutoOpen").Checked = true;
                click(form, "btnOk_Click");
            }
            main.closeWithoutSaving();
            start();
            Assert.Equal(DateTime.Now.Year, main.getJahr());
            Assert.Contains("home.weltatro", main.Text);
            // With a file opened at load, no start window is created and the field stays null.
            Assert.Null(get<BeginForm>(main, "objBeginForm"));
        }

        Button checkForUpdate()
        {
            // Earlier update windows are closed so that Single finds the one this check opens.
            foreach (UpdateInfoForm open in Application.OpenForms.OfType<UpdateInfoForm>().ToList())
            {
                open.Close();
            }
            main.MMBUTB_updateCheck();
            return get<Button>(Application.OpenForms.OfType<UpdateInfoForm>().Single(), "btnUpdate");
        }

        static bool waitFor(string path)
        {
            return waitFor(() => File.Exists(path));
        }

        static bool waitFor(Func<bool> condition)
        {
            // Up to 300 rounds of 100 ms, about 30 seconds, each pumping the message loop so the
            // window and timers keep working while the test waits.
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            // The condition is checked once more, so the result reflects the state after the last
            // wait.
            return condition();
        }

        /// <summary>
        /// The visible updater waits for its window to be closed: the test ends the process it started.
        /// </summary>
        static void closeUpdaterWindow(DateTime started)
        {
            foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
            {
                // The command line is read from /proc because processes run under mono carry the
                // program's name only among their arguments; the NUL-separated text still matches
                // with Contains.
                string commandLine = File.Exists("/proc/" + process.Id + "/cmdline") ? File.ReadAllText("/proc/" + process.Id + "/cmdline") : "";
                if (commandLine.Contains("SOLVARA.Update.exe") && process.StartTime >= started.AddSeconds(-1))
                {
                    process.Kill();
                }
            }
        }
    }
}
