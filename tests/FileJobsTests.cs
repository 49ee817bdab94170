/*
 * Runs the main window's file, print, search and entry jobs end to end through Form1, started as
 * the menus, buttons, grids and context menus start them, and checks the lists, files and settings
 * they leave. The modal dialogs a job opens are answered by answering(), which polls open forms
 * from a timer and applies a queue of answer functions in order. Each answer, built by dialog,
 * fileDialog, passwordDialog, entryForm or messageBox, claims only forms of its own kind. The
 * constructor redirects the shared Parameter settings and Dispose restores them, so every test
 * starts with its own config file and backups off.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.UserInterface.Entry;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.StartUp;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The file and entry jobs of the main window, run through Form1 as the menu, toolbar, grids and lists call
    /// them; the dialogs they open are answered from a timer as a user would answer them.
    /// </summary>
    public class FileJobsTests : IDisposable
    {
        /// <summary>
        /// A per-instance temporary folder holds the data file, config file, backups, exports and
        /// printed pages; Dispose deletes it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-files-" + Guid.NewGuid().ToString("N"));
        readonly string file;
        readonly Parameter param = Parameter.getInstance();
        readonly string configFile;
        /// <summary>
        /// These hold the Parameter values found before the test. Dispose puts them back because
        /// the tests change them on the shared Parameter instance.
        /// </summary>
        readonly bool autoBackup, actualMonth;
        /// <summary>
        /// Set by start(); Dispose disposes the window if a test left it open.
        /// </summary>
        Form1 main;

        public FileJobsTests()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            Directory.CreateDirectory(dir);
            // Mono's file dialog starts on the desktop folder and refuses every file name while that folder is missing
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            file = Path.Combine(dir, "home.weltatro");
            configFile = param.ConfigFilePath;
            autoBackup = param.AutoBackup;
            actualMonth = param.ShowAlwaysActualMonth;
            // The config file is moved into the test folder, so the settings the tests store are
            // written there.
            param.ConfigFilePath = Path.Combine(dir, "Config.ini");
            param.AutoBackup = false;
            // With always-current-month on, opening a file shows today's month, which
            // OpenFile_RefusesAWrongPassword checks through the year.
            param.ShowAlwaysActualMonth = true;
        }

        public void Dispose()
        {
            if (main != null && !main.IsDisposed)
            {
                main.Dispose();
            }
            param.ConfigFilePath = configFile;
            param.AutoBackup = autoBackup;
            param.ShowAlwaysActualMonth = actualMonth;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Read from Form1's private datamodel field on each use rather than kept, so it follows
        /// the file open at the time.
        /// </summary>
        Datamodel model { get { return get<Datamodel>(main, "datamodel"); } }

        /// <summary>
        /// The main window as Program.Main starts it, showing the start window.
        /// </summary>
        Form1 start(bool withAds = false)
        {
            main = new Form1();
            if (!withAds)
            {
                // the ads are no job here, and their thread lives until the window is closed, which the tests do not do:
                // Form1_Load finds a thread that has already ended and cannot start it again (the ad box stays)
                System.Threading.Thread ended = new System.Threading.Thread(() => { });
                ended.Start();
                ended.Join();
                object ads = get<object>(main, "advertisingControler");
                ads.GetType().GetField("advertisingThread", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, ended);
            }
            // Show and one DoEvents run the window's load and paint before a test acts on it.
            main.Show();
            Application.DoEvents();
            return main;
        }

        /// <summary>
        /// The data file home.weltatro (password "pw", account Giro, category Food), opened in the main window on March 2026.
        /// </summary>
        Form1 openMain()
        {
            // The file is saved to disk first so that openFile reads a real file. The selected
            // date is then set to March 2026, the month the entry forms and list checks expect.
            Assert.True(newDataFile(file, "pw", "Giro", "Food").saveData());
            start();
            Assert.True(main.openFile(file, "pw", null));
            main.MBVB_setSelectedDate(new DateTime(2026, 3, 1));
            return main;
        }

        /// <summary>
        /// Runs the job while a timer answers the modal dialogs it opens, one answer a dialog in the given order. An
        /// answer returns false for a dialog it is not meant for; it acts through BeginInvoke so that the timer is free
        /// for the next dialog.
        /// </summary>
        static void answering(Action job, params Func<Form, bool>[] answers)
        {
            // Answers are used strictly in order: on each form only the head of the queue is
            // tried.
            Queue<Func<Form, bool>> queue = new Queue<Func<Form, bool>>(answers);
            // answered keeps a form from being answered twice while its answer waits in
            // BeginInvoke. VisibleChanged removes the form again, so a dialog shown a second time,
            // such as the password dialog after a wrong password, can take the next answer.
            HashSet<Form> answered = new HashSet<Form>();
            List<string> unexpected = new List<string>();
            // waited counts unmatched forms across ticks. At 200 ms a tick, 26 misses, about five
            // seconds, close the unmatched dialog.
            int waited = 0;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the open forms first, because closing one inside the loop changes
                // Application.OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !answered.Contains(f)).ToList())
                {
                    if (queue.Count > 0 && queue.Peek()(form))
                    {
                        queue.Dequeue();
                        answered.Add(form);
                        form.VisibleChanged += (s2, e2) => answered.Remove(form);
                        waited = 0;
                    }
                    else if (++waited > 25)
                    {
                        // a dialog nobody expected ends the test instead of hanging it
                        unexpected.Add(form.GetType().Name + " " + form.Text);
                        form.Close();
                        waited = 0;
                    }
                }
            };
            // The timer still ticks inside the modal loops the job starts, since those loops keep
            // dispatching the UI thread's messages.
            timer.Start();
            try
            {
                job();
            }
            finally
            {
                // Stopped in finally so that a throwing job leaves no timer answering dialogs of a
                // later test.
                timer.Stop();
            }
            // Both must be empty: no dialog was closed as unexpected, and every expected dialog
            // appeared and was answered.
            Assert.Empty(unexpected);
            Assert.Empty(queue);
        }

        static Func<Form, bool> dialog<T>(Action<T> answer) where T : Form
        {
            return form =>
            {
                if (!(form is T))
                {
                    return false;
                }
                // BeginInvoke lets the tick return first. Otherwise an answer that opens a further
                // modal, such as an entry form's OK, would block the tick and leave the next
                // dialog unanswered.
                form.BeginInvoke(new Action(() => answer((T)form)));
                return true;
            };
        }

        /// <summary>
        /// Answers a file dialog with the given path.
        /// </summary>
        static Func<Form, bool> fileDialog(string path)
        {
            return form =>
            {
                // Mono's file dialog is a Form whose private owner field holds the FileDialog; a
                // form without that field, or holding something else, is not taken.
                FieldInfo owner = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
                FileDialog fileDialog = owner == null ? null : owner.GetValue(form) as FileDialog;
                if (fileDialog == null)
                {
                    return false;
                }
                form.BeginInvoke(new Action(() =>
                {
                    // The path is typed into the dialog's file name box and its open/save button
                    // clicked, as a user would.
                    get<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
                    get<Button>(fileDialog, "openSaveButton").PerformClick();
                }));
                return true;
            };
        }

        static Func<Form, bool> passwordDialog(string password, string repeat = null, string account = null)
        {
            return dialog<DatasourceDialog>(d =>
            {
                get<TextBox>(d, "txtPassword").Text = password;
                // repeat and account stay null when the dialog only asks for the password of an
                // existing file; a new file needs all three.
                get<TextBox>(d, "txtRepeat").Text = repeat;
                get<TextBox>(d, "txtAccount").Text = account;
                get<Button>(d, "btnOk").PerformClick();
            });
        }

        static Func<Form, bool> entryForm(string name, string amount, Interval interval = Interval.none)
        {
            return dialog<EntryForm>(f =>
            {
                get<TextBox>(f, "txtName").Text = name;
                get<TextBox>(f, "txtAmount").Text = amount;
                ComboBox intervals = get<ComboBox>(f, "cmbInterval");
                // For Interval.none this picks the first item that is not a UiInterval; for any
                // other interval, the UiInterval with that interval. First throws if nothing
                // matches.
                intervals.SelectedItem = intervals.Items.Cast<object>().First(i => i is UiInterval ? ((UiInterval)i).interval == interval : interval == Interval.none);
                // The OK handler is called directly rather than through its button.
                call(f, "btnOk_Click", null, EventArgs.Empty);
            });
        }

        static readonly Func<Form, bool> messageBox = form =>
        {
            // Matched by type name only, so any form class whose name contains MessageBox is
            // closed.
            if (!form.GetType().Name.Contains("MessageBox"))
            {
                return false;
            }
            form.BeginInvoke(new Action(form.Close));
            return true;
        };

        /// <summary>
        /// The names of the entries a list shows (not the carried amount).
        /// </summary>
        string[] names(ListView listView)
        {
            // Rows whose Tag is not an Entry, such as the carried amount, are dropped, and so are
            // entries no longer in the current account.
            return listView.Items.Cast<ListViewItem>().Select(i => i.Tag as Entry).Where(e => e != null && model.CurrentAccount.getEntry(e.Id) != null)
                .Select(e => e.getName()).ToArray();
        }

        [Fact]
        public void NewFile_IsCreatedWithPasswordAccountAndStartUpBalance_AndShown()
        {
            start();
            // createNewFile asks in turn for the file name, the password twice with the account
            // name, and a start-up entry (here Start, 250); the answers follow that order.
            answering(main.createNewFile, fileDialog(file), passwordDialog("secret", "secret", "Giro"), entryForm("Start", "250"));

            Assert.Equal(new[] { "Start" }, names(main.listView1));
            Assert.Contains("Giro", main.Text);
            // A wrong password must fail to load and the right one succeed, so the password is
            // bound to the written file.
            Assert.False(new Datamodel().loadDatasource(file, "wrong", null, null));
            Datamodel reopened = new Datamodel();
            Assert.True(reopened.loadDatasource(file, "secret", null, null));
            Assert.Equal("Giro", reopened.AccountList.Single().Name);
        }
    
        [Fact]
        public void Ads_ShowTheLocalTipWithItsLink_UntilTheWindowCloses()
        {
            // no licence: the tip server cannot be reached, so the tips come from tippEn.xml
            PictureBox box = get<PictureBox>(start(withAds: true), "pictureBox1");
            // Waits up to 100 rounds of 100 ms, pumping messages so the ad thread's image can
            // reach the picture box.
            for (int i = 0; i < 100 && box.Image == null; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.NotNull(box.Image);
            Assert.Equal("http://www.vendor.example/", get<string>(main, "advertiseLink"));

            // closing the window aborts the ad thread (its catch still takes its pause before it ends)
            main.Close();
            Assert.True(get<System.Threading.Thread>(main, "advertisingThread").ThreadState.HasFlag(System.Threading.ThreadState.AbortRequested));
        }

        [Fact]
        public void OpenFile_RefusesAWrongPassword_ThenOpensTheFile()
        {
            openMain();
            // The open file is closed so that openFile starts from an empty window.
            main.clearForNewFile();
            // The first password is wrong. Its message box is closed, then the password dialog
            // shows again and gets pw.
            answering(main.openFile, fileDialog(file), passwordDialog("bad"), messageBox, passwordDialog("pw"));

            Assert.Equal(DateTime.Now.Year, main.getJahr());
            Assert.Equal("Giro", model.CurrentAccount.Name);
            Assert.Contains("home.weltatro", main.Text);
        }

        [Fact]
        public void OpenBackup_OpensTheBackupWrittenWhenTheFileWasOpened()
        {
            // Turned on before openMain so that opening the file writes a backup. Its folder
            // backup_home is named after home.weltatro, and Single() proves it holds one file.
            param.AutoBackup = true;
            openMain();
            string backup = Directory.GetFiles(Path.Combine(dir, "backup_home")).Single();
            main.clearForNewFile();
            answering(main.openBackup, fileDialog(backup), passwordDialog("pw"));

            Assert.Equal("Giro", model.CurrentAccount.Name);
            // The window title names the backup file rather than home.weltatro.
            Assert.Contains(Path.GetFileName(backup), main.Text);
        }

        [Fact]
        public void SaveAndClose_WriteTheEntriesAndTheSettings()
        {
            openMain();
            // button2 opens an entry form for a new single entry in March 2026.
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            // button20 saves: a new Datamodel reads the file from disk and must find Bread.
            get<Button>(main, "button20").PerformClick();
            Datamodel saved = new Datamodel();
            Assert.True(saved.loadDatasource(file, "pw", null, null));
            Assert.True(saved.loadAccount(saved.AccountList.Single().Id));
            Assert.Equal("Bread", saved.CurrentAccount.loadSingleEntries(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)).Single().getName());

            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Milk", "1"));
            // button21 closes the window and saves on the way: Milk is in the file next to Bread.
            get<Button>(main, "button21").PerformClick();
            Assert.True(main.IsDisposed);
            Assert.True(saved.loadDatasource(file, "pw", null, null));
            Assert.True(saved.loadAccount(saved.AccountList.Single().Id));
            Assert.Equal(2, saved.CurrentAccount.loadSingleEntries(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)).Count);
        }

        [Fact]
        public void Months_AndYears_AreChangedByTheButtonsTheMonthListAndTheDatePicker()
        {
            openMain();
            // This adds a monthly Rent starting in March 2026.
            answering(() => main.NewGridRowToClipboard(GridType.Expenditure), entryForm("Rent", "700", Interval.everyMonth));
            main.MBVB_setSelectedDate(new DateTime(2026, 12, 1));
            // December plus one rolls over to January 2027, and the recurring Rent is listed there
            // too.
            get<Button>(get<MainBalanceViewBase>(main, "mainBalanceViewBase"), "btnNextMonth").PerformClick();
            Assert.Equal(new[] { 2027, 1 }, new[] { main.getJahr(), main.getSelectedMonth() });
            Assert.Equal(new[] { "Rent" }, names(main.listView2));
            get<Button>(get<MainBalanceViewBase>(main, "mainBalanceViewBase"), "btnPrevMonth").PerformClick();
            Assert.Equal(new[] { 2026, 12 }, new[] { main.getJahr(), main.getSelectedMonth() });

            get<DateTimePicker>(main, "dateTimePicker3").Value = new DateTime(2026, 2, 10);
            Assert.Equal(new[] { 2026, 2 }, new[] { main.getJahr(), main.getSelectedMonth() });
            Assert.Empty(names(main.listView2));    // before the rent starts
            // The month combo box is zero-based: index 3 selects April.
            main.comboBox1.SelectedIndex = 3;
            Assert.Equal(4, main.getSelectedMonth());
            Assert.Equal(new[] { "Rent" }, names(main.listView2));
        }

        static void clickMenu(Control control, string word)
        {
            control.Focus();    // as the right click does: the grid becomes the active grid
            ContextMenuStrip menu = control.ContextMenuStrip;
            // The menu is shown so its items act as on a real right click; an item is found by its
            // localized text.
            menu.Show(control, System.Drawing.Point.Empty);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == Dictionary.getWord(word)).PerformClick();
            menu.Close();
        }

        static void select(WELTATROUltraGrid grid, string name)
        {
            DataGridView view = grid;
            // The first row with any cell equal to the name becomes the current row; First throws
            // when the name is not in the grid.
            view.CurrentCell = view.Rows.Cast<DataGridViewRow>().First(r => r.Cells.Cast<DataGridViewCell>().Any(c => name.Equals(c.Value))).Cells[0];
        }

        [Fact]
        public void GridEntries_AreAddedEditedCopiedCutPastedAndDeleted_SingleAndRecurring()
        {
            openMain();
            MainBalanceViewBase view = get<MainBalanceViewBase>(main, "mainBalanceViewBase");
            // Entries in the expenditures grid appear in listView2 and those in the income grid in
            // listView1, as the checks below use.
            WELTATROUltraGrid income = view.UltraGrid_Income, expenditures = view.UltraGrid_Expenditures;
            answering(() => clickMenu(expenditures, "new"), entryForm("Bread", "3"));
            answering(() => clickMenu(expenditures, "new"), entryForm("Rent", "700", Interval.everyMonth));
            Assert.Equal(new[] { "Bread", "Rent" }, names(main.listView2).OrderBy(n => n));

            select(expenditures, "Bread");
            clickMenu(expenditures, "copy");
            // Copy leaves Bread in expenditures and adds it to income. The cut below moves it, so
            // income then holds two and expenditures only Rent.
            clickMenu(income, "paste");
            Assert.Equal(new[] { "Bread" }, names(main.listView1));
            select(expenditures, "Bread");
            clickMenu(expenditures, "cut");
            clickMenu(income, "paste");
            Assert.Equal(new[] { "Bread", "Bread" }, names(main.listView1));
            Assert.Equal(new[] { "Rent" }, names(main.listView2));

            select(income, "Bread");
            // Edit opens the entry form on the selected Bread, which is renamed Butter.
            answering(() => clickMenu(income, "edit"), entryForm("Butter", "2"));
            Assert.Contains("Butter", names(main.listView1));

            // inline edit of the name cell (single entries only)
            select(income, "Butter");
            DataGridView grid = income;
            DataGridViewCell nameCell = grid.CurrentRow.Cells.Cast<DataGridViewCell>().First(c => "Butter".Equals(c.Value));
            grid.CurrentCell = nameCell;
            // BeginEdit must succeed on the name cell. EndEdit and one DoEvents let the grid store
            // the new name before the list is read.
            Assert.True(grid.BeginEdit(false));
            nameCell.Value = "Jam";
            grid.EndEdit();
            Application.DoEvents();
            Assert.Equal(new[] { "Bread", "Jam" }, names(main.listView1).OrderBy(n => n));

            // a recurring entry deleted for this date only stays in the other months
            select(expenditures, "Rent");
            // btnToday limits the delete to the shown date: March loses Rent, while April still
            // lists it.
            answering(() => clickMenu(expenditures, "delete"), dialog<RegularEntryChanges>(d => get<Button>(d, "btnToday").PerformClick()));
            Assert.Empty(names(main.listView2));
            main.setSelectedMonth(4);
            Assert.Equal(new[] { "Rent" }, names(main.listView2));
        }

        /// <summary>
        /// The number of pages the print preview the job opens renders (through the document it shows).
        /// </summary>
        static int previewPages(Action job)
        {
            // Stays 0 if the preview never opens.
            int pages = 0;
            answering(job, dialog<PrintPreviewDialog>(d =>
            {
                try
                {
                    // PreviewPrintController renders the pages into memory, and counting them
                    // gives the pages the document produces.
                    PreviewPrintController controller = new PreviewPrintController();
                    d.Document.PrintController = controller;
                    d.Document.Print();    // with no printer installed Mono refuses to render
                    pages = controller.GetPreviewPageInfo().Length;
                }
                finally
                {
                    // Closed in finally so the job returns even when rendering throws.
                    d.Close();
                }
            }));
            return pages;
        }

        [Fact]
        public void MonthPrintPreview_ShowsThePagesOfTheMonth_PageSetupKeepsThePaper()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "no printer: .ci/run installs the CUPS PDF printer");
            openMain();
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            // The huge amount cannot fit its column, which the ellipsis check below relies on.
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Car", "1000000000000000000"));
            // the user narrows the amount column (which else fits its texts) to a width the settings keep
            while (param.getOutcomeColumnsWidth().Count < 3)
            {
                // The width list needs an entry for each of the first three columns before a
                // column width can be kept.
                param.getOutcomeColumnsWidth().Add(0);
            }
            main.listView2.Columns[2].Width = 60;
            // Bread and Car fit on one page.
            Assert.Equal(1, previewPages(get<Button>(get<MainBalanceViewBase>(main, "mainBalanceViewBase"), "btnPrintPreview").PerformClick));

            // the printer prints to a file: on the page (in points from its top left) the date, name and amount of each
            // entry lie in their cells of the expenditures' table, the third frame drawn, its columns as wide as the list's share;
            // the amount too wide for its cell is cut at its end with an ellipsis, not to a shorter number
            string page = Path.Combine(dir, "month.ps");
            // Print to file: the print dialog's chkbox_print box is checked and accepted, then the
            // file dialog gets month.ps.
            answering(get<Button>(get<MainBalanceViewBase>(main, "mainBalanceViewBase"), "btnPrint").PerformClick, dialog<Form>(d =>
            {
                get<CheckBox>(get<PrintDialog>(d, "owner"), "chkbox_print").Checked = true;
                d.AcceptButton.PerformClick();
            }), fileDialog(page));
            // The PostScript page is turned into a PDF, and its words are read back with their
            // boxes.
            System.Diagnostics.Process.Start("ps2pdf", page + " " + page + ".pdf").WaitForExit();
            System.Diagnostics.Process text = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "-bbox " + page + ".pdf -") { UseShellExecute = false, RedirectStandardOutput = true });
            Func<Match, int, float> number = (m, i) => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture);
            // Groups 1 to 5 of each match are xMin, yMin, xMax, yMax and the word.
            List<Match> words = Regex.Matches(text.StandardOutput.ReadToEnd(), "<word xMin=\"(.+)\" yMin=\"(.+)\" xMax=\"(.+)\" yMax=\"(.+)\">(.*)</word>").Cast<Match>().ToList();
            // Each re S strokes a rectangle given as x, y, width and height; the third one is the
            // expenditures' table frame.
            Match frame = Regex.Matches(File.ReadAllText(page), @"([\d.]+) ([\d.]+) ([\d.]+) ([\d.]+) re S")[2];
            // Negative column widths count as 0.
            float[] widths = get<ListView>(main, "listView2").Columns.Cast<ColumnHeader>().Select(c => (float)Math.Max(c.Width, 0)).ToArray();
            // Column edges split the frame width in proportion to the list's column widths. With
            // frame x 40, width 500 and list widths 100, 300, 100, left(1) is 40 + 500 × 100 / 500
            // = 140 and left(2) is 440.
            Func<int, float> left = column => number(frame, 1) + number(frame, 3) * widths.Take(column).Sum() / widths.Sum();
            foreach (string name in new[] { "Bread", "Car" })
            {
                float top = number(words.First(w => w.Groups[5].Value == name), 2);
                // The words of one entry share the top of its name, and sorting by left edge puts
                // date, name and amount in columns 0 to 2.
                List<Match> row = words.Where(w => number(w, 2) == top).OrderBy(w => number(w, 1)).ToList();
                for (int column = 0; column < 3; column++)
                {
                    Assert.True(number(row[column], 1) >= left(column) && number(row[column], 3) <= left(column + 1)
                        && top >= number(frame, 2) && number(row[column], 4) <= number(frame, 2) + number(frame, 4), row[column].Groups[5].Value + " outside its cell");
                }
                string amount = row[2].Groups[5].Value;
                Assert.True(name == "Bread" ? amount == 3.0.ToString("N2")
                    : amount.EndsWith("\u2026") && 1e18.ToString("N2").StartsWith(amount.TrimEnd('\u2026')), amount);
            }

            // the page setup shows the landscape the print uses
            answering(main.openSetupPrintPage, dialog<Form>(d => d.AcceptButton.PerformClick()));
            // Accepting the page setup stores a paper name and landscape in the settings.
            Assert.NotEqual("", param.getPrintSettingsPaperName());
            Assert.True(param.Landscape);
        }

        [Fact]
        public void Search_FindsTheEntries_AndPrintsAndExportsThem()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "no printer: .ci/run installs the CUPS PDF printer");
            openMain();
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Milk", "1"));
            // The search tab is shown first; button8 searches for the typed name, and only Bread
            // is found among Bread and Milk.
            get<TabControl>(main, "tabControl1").SelectedTab = get<TabPage>(main, "tabPageSearch");
            get<TextBox>(main, "searchNameTextBox").Text = "Bread";
            get<Button>(main, "button8").PerformClick();
            Assert.Equal(new[] { "Bread" }, names(main.listView3));

            Assert.Equal(1, previewPages(get<Button>(main, "btnSearchPrintPreview").PerformClick));
            string csv = Path.Combine(dir, "found.csv");
            answering(get<Button>(main, "btnSearchCsvExport").PerformClick, fileDialog(csv));
            // One header line and one line for Bread, whose name is written in quotes.
            Assert.Equal(2, File.ReadAllLines(csv).Length);
            Assert.Contains("\"Bread\"", File.ReadAllLines(csv)[1]);
        }

        static byte[] png(System.Drawing.Image image)
        {
            // Images are compared as PNG bytes, since Assert.NotEqual on arrays compares their
            // contents.
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void DiagramTab_PaintsTheMonthAndTheCategoryDiagrams_BarAndPie()
        {
            openMain();
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            Panel panel = get<Panel>(main, "panel1");
            // Null when the panel had no image yet, which also differs from any painted image.
            byte[] before = panel.BackgroundImage == null ? null : png(panel.BackgroundImage);
            get<TabControl>(main, "tabControl1").SelectedTab = get<TabPage>(main, "tabPageDefaultDiagram");
            Assert.NotEqual(before, png(panel.BackgroundImage));    // the month's bars, painted as the tab is shown
            // The second month-diagram tab is the category diagram, set to expenditures and then
            // to bar and pie; each change must repaint the panel differently.
            get<TabControl>(main, "tabControlMonthDiagram").SelectedIndex = 1;
            get<ComboBox>(main, "cmBxSelectCategoryDiagSide").SelectedIndex = 1;    // expenditures
            ComboBox type = get<ComboBox>(main, "cmBxSelectCategoryDiagType");
            type.SelectedIndex = 1;    // bar
            byte[] bar = png(panel.BackgroundImage);
            type.SelectedIndex = 2;    // pie
            Assert.NotEqual(bar, png(panel.BackgroundImage));
        }

        [Fact]
        public void StatisticsTab_ListsTheMonthsCategoriesAndTopTen_AndPreviewsThem()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "no printer: .ci/run installs the CUPS PDF printer");
            openMain();
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            get<TabControl>(main, "tabControl1").SelectedTab = get<TabPage>(main, "tabPageStatistics");
            // Food's row shows the sum 3.00 first and an entry count of 1.
            Assert.Contains(get<ListView>(main, "categoryStatsListView").Items.Cast<ListViewItem>(), i => i.Text.Contains("Food")
                && i.SubItems[1].Text.StartsWith(3.0.ToString("N2")) && i.SubItems[2].Text == "1");
            ListViewItem.ListViewSubItemCollection topTen = get<ListView>(main, "topTenExpensesListView").Items.Cast<ListViewItem>().Single().SubItems;
            // The top-ten row holds the rank at sub item 0, the name at 2 and the amount at 3.
            Assert.Equal(new[] { "1", "Bread" }, new[] { topTen[0].Text, topTen[2].Text });
            Assert.Equal(3, double.Parse(topTen[3].Text));

            // Both statistics previews fit on one page.
            Assert.Equal(1, previewPages(get<Button>(main, "buttonCategoryStatsPrintPrev").PerformClick));
            get<TabControl>(main, "tabControl1").SelectedTab = get<TabPage>(main, "tabPageTopTen");
            Assert.Equal(1, previewPages(get<Button>(main, "buttonTopTenPrintPrev").PerformClick));
        }

        [Fact]
        public void AComputedAmountColumnIsListedAsTheGridShowsIt_AndAClosedFileTakesNoNewEntry_AndItsRateReadsBackAsSet()
        {
            openMain();
            using (MyMicroBalance.UserInterface.Options.ColumnPropertyManagement.PropertyForm form =
                MyMicroBalance.UserInterface.Options.ColumnPropertyManagement.PropertyFormCreator.createPropertyForm(Dictionary.getWord("AmountProperty"), main, model))
            {
                get<TextBox>(form, "txtName").Text = "Dollars";
                // Dollars is the Amount times the rate 1.1, typed with a dot.
                get<TextBox>(form, "txtExchangeValue").Text = "1.1";
                get<ComboBox>(form, "cmbReference").SelectedItem = model.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                click(form, "btnOk_Click");
            }
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            DataGridView grid = get<MainBalanceViewBase>(main, "mainBalanceViewBase").UltraGrid_Expenditures;
            CurrencyClass gridAmount = (CurrencyClass)grid.Rows[0].Cells["Dollars"].Value;
            // Bread's 3 times 1.1 gives 3.3, compared to six decimals because the product is
            // floating point.
            Assert.Equal(3.3, gridAmount.Value, 6);
            int column = main.listView2.Columns.Cast<ColumnHeader>().Single(c => c.Text == "Dollars").Index;
            // The list shows the same value in the user's number format, followed by the currency
            // sign the grid cell holds.
            Assert.Equal(MyMicroBalance.Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(gridAmount.Value) + " " + gridAmount.CurrencySign,
                main.listView2.Items.Cast<ListViewItem>().Single(i => i.Tag is Entry).SubItems[column].Text);

            Assert.True(main.saveBalance());
            // Cancel in the open dialog empties the window: the toolbar opens no entry form for the closed file
            main.clearForNewFile();
            // An empty list of closed modals shows that button2 opened no dialog at all.
            Assert.Empty(closeModalsWhile(() => get<Button>(main, "button2").PerformClick()));

            // the rate is written and read in the data model's number form
            Assert.True(main.openFile(file, "pw", null));
            Assert.Equal(1.1, ((AmountProperty)model.PropertyConfiguration.getPropertyByName("Dollars")).CurrencyExchangeValue);
        }

        [Fact]
        public void CsvExport_FromTheMenu_WritesTheMonthsOfTheShownYear()
        {
            openMain();
            answering(() => get<Button>(main, "button2").PerformClick(), entryForm("Bread", "3"));
            // exportFile shows ExportForm without blocking, so the test finds it among the open
            // forms and calls its export handler itself.
            main.exportFile();
            Form export = Application.OpenForms.OfType<MyMicroBalance.UserInterface.Options.ExportForm>().Single();
            string csv = Path.Combine(dir, "year.csv");
            answering(() => call(export, "btnExport_Click", null, EventArgs.Empty), fileDialog(csv));
            // Fields are separated by semicolons, so Bread is either the first field or one
            // between two separators.
            Assert.Contains(File.ReadAllLines(csv), l => l.StartsWith("Bread;") || l.Contains(";Bread;"));
        }

        [Fact]
        public void ChangePassword_FromTheMenu_ReopensOnlyWithTheNewPassword()
        {
            openMain();
            // openChangePasswordForm returns with the form still open; its OK then shows a message
            // box that answering closes.
            main.openChangePasswordForm();
            Form form = Application.OpenForms.OfType<MyMicroBalance.UserInterface.Password.ChangePassword>().Single();
            get<TextBox>(form, "txtOld").Text = "pw";
            get<TextBox>(form, "txtNew").Text = "new";
            get<TextBox>(form, "txtRepeat").Text = "new";
            answering(get<Button>(form, "btnOk").PerformClick, messageBox);
            main.clearForNewFile();
            // The old password no longer opens the file.
            Assert.False(main.openFile(file, "pw", null));
            Assert.True(main.openFile(file, "", null));    // the remembered password is the new one
        }
    }
}
