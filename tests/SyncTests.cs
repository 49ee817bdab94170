/*
 * Tests synchronisation between two data files through a sync server started in-process, and the
 * AI assistant tab. The constructor asks the system for a free loopback port, starts the SyncStub
 * server on it and rewrites the first client endpoint in the loaded service-model configuration so
 * the program's client reaches it; Dispose stops the server and deletes the temporary directory.
 * Tests open files in a Form1 through open, book entries through book and run SyncController
 * through sync, which runs on a worker thread while whileClosingDialogs pumps messages and records
 * and closes every modal dialog, so each outcome is read from the dialog texts. Direct service
 * calls go through off.
 */
extern alias SyncStub;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.Synchronize;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// Synchronisation of data files through the stand-in server (started here on a free
    /// loopback port, the program's configured endpoint pointed at it), from SyncController on,
    /// behind the licence check; and the AI assistant tab.
    /// </summary>
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// The credentials every sync uses unless the caller passes another password.
        /// </summary>
        const string User = "anna@example.org", Password = "secret";
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-sync-" + Guid.NewGuid().ToString("N"));
        readonly IDisposable server;

        public SyncTests()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            Parameter.getInstance().AutoBackup = false;
            Directory.CreateDirectory(dir);
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = SyncStub::SyncService.SyncServer.Start(new Uri("http://127.0.0.1:" + port + "/Sync.svc"));
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            // The endpoint path adds /soap to the address the server was started on; this changes
            // the in-memory configuration, not the file.
            client.Endpoints[0].Address = new Uri("http://127.0.0.1:" + port + "/Sync.svc/soap");
        }

        public void Dispose()
        {
            // The property-fetch test already disposes the server, so there Dispose runs a second
            // time.
            server.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A service call made here goes off the window thread, as the program makes them: on Mono a
        /// call from the thread of the window's message loop may wait for that loop until it times out.
        /// </summary>
        static T off<T>(Func<T> call)
        {
            // Result blocks until the call ends and rethrows a failure wrapped in an
            // AggregateException, which ThrowsAny<Exception> accepts.
            return System.Threading.Tasks.Task.Run(call).Result;
        }

        /// <summary>A new data file, with the account "Giro" and the category "Food" when named.</summary>
        string newFile(string name, string account)
        {
            string file = Path.Combine(dir, name + ".weltatro");
            // The file has to be saved before open can load it.
            Assert.True(newDataFile(file, "pw", account, "Food").saveData());
            return file;
        }

        static Form1 open(string file)
        {
            Form1 main = new Form1();
            // Reading Handle creates the window handle, which Invoke and message pumping need
            // later.
            IntPtr handle = main.Handle;
            Assert.True(main.openFile(file, "pw", null));
            main.setThisOne("pw");
            return main;
        }

        /// <summary>
        /// Books an expenditure in the account's Food category; with transferTo it passes the
        /// target account's id, an empty Guid string and the configured transfer type.
        /// </summary>
        static SingleEntry book(Datamodel dm, Account account, string name, double amount, DateTime date, Account transferTo = null)
        {
            PropertyConfiguration pc = dm.PropertyConfiguration;
            SingleEntry entry = new SingleEntry(new List<Value> {
                new Value(name, pc.getDefaultProperty(DefaultPropertyKind.Name).Id),
                new Value(amount, pc.getDefaultProperty(DefaultPropertyKind.Amount).Id),
                new Value(account.getCategoryByName("Food").Id, pc.getDefaultProperty(DefaultPropertyKind.Category).Id) }, EntryKind.Expenditure, dm) { Date = date };
            Assert.NotNull(transferTo == null ? account.addOrUpdateEntry(entry, true, false, null, null, EntryTransferType.None)
                : account.addOrUpdateEntry(entry, true, false, transferTo.Id, Guid.Empty.ToString(), Parameter.getInstance().getEntryTransferType()));
            return entry;
        }

        static IEnumerable<string> names(Account account)
        {
            // Only March 2026 is read, and names are sorted so comparisons do not depend on
            // storage order.
            return account.loadSingleEntries(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)).Select(e => e.getName()).OrderBy(n => n);
        }

        /// <summary>
        /// Runs the action on a worker thread as the sync thread does, pumps the window's messages
        /// meanwhile and closes every message box and dialog it shows; returns their texts.
        /// </summary>
        static List<string> whileClosingDialogs(Action action)
        {
            List<string> shown = new List<string>();
            Timer close = new Timer { Interval = 200 };
            // A Windows Forms timer ticks on the window thread, and only while the loop below
            // pumps messages.
            close.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // A dialog with a msgbox_text field is recorded by that text, any other by its
                    // type name.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    shown.Add(text == null ? form.GetType().Name : (string)text.GetValue(form));
                    form.Close();
                }
            };
            close.Start();
            Thread worker = new Thread(() => action());
            worker.Start();
            DateTime quiet = DateTime.MaxValue;
            while (DateTime.Now < quiet)
            {
                Application.DoEvents();
                Thread.Sleep(20);
                // After the worker ends the loop pumps for half a second more, so a dialog shown
                // at the very end is still recorded and closed; a worker ending at time t stops
                // the loop near t plus 0.5 s.
                if (!worker.IsAlive && quiet == DateTime.MaxValue)
                {
                    quiet = DateTime.Now.AddSeconds(0.5);
                }
            }
            close.Stop();
            return shown;
        }

        static List<string> sync(Form1 main, string password = Password)
        {
            // The controller gets the window's model, the window itself, the progress bar instance
            // and the window's synchronizer.
            SyncController controller = new SyncController(model(main), main, SingletonProgressBar.getInstance(), main.mmbmSynchronizer);
            return whileClosingDialogs(() => controller.startSync(User, password, "", false, 1));
        }

        [Fact]
        public void TwoFiles_EntriesCategoriesAccountAndDeletionArrive_UnchangedSyncTakesTheShortPath()
        {
            // File b starts with no account, so everything in it must come from the server.
            string fileA = newFile("a", "Giro"), fileB = newFile("b", null);
            using (Form1 main = open(fileA))
            {
                Datamodel dm = model(main);
                Account giro = dm.CurrentAccount;
                book(dm, giro, "Bread", 3.5, new DateTime(2026, 3, 10));
                SingleEntry wine = book(dm, giro, "Wine", 9, new DateTime(2026, 3, 12));
                // The first sync uploads file a and must end with exactly one message, the success
                // text.
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));

                // The same window saves a and loads b, so dm refers to the model now showing b.
                Assert.True(main.saveBalance() && main.openFile(fileB, "pw", null));
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                // Both the account's name and its id must arrive unchanged.
                Account arrived = dm.AccountList.Single();
                Assert.Equal("Giro", arrived.Name);
                Assert.Equal(giro.Id, arrived.Id);
                Assert.NotNull(arrived.getCategoryByName("Food"));
                Assert.Equal(new[] { "Bread", "Wine" }, names(arrived));

                SyncWebserviceWrapper service = new SyncWebserviceWrapper(dm, main);
                object stamped = off(() => service.getLastUpdateDateTime(User, Password)).resultobject;
                // A sync with no changes must leave the server's last update time as it was.
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                Assert.Equal(stamped, off(() => service.getLastUpdateDateTime(User, Password)).resultobject);

                Assert.True(main.saveBalance() && main.openFile(fileA, "pw", null));
                // Deleting Wine on a and syncing must remove it from b as well.
                main.DeleteGridRowToClipBoard(wine.Id, wine.Date);
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                Assert.True(main.saveBalance() && main.openFile(fileB, "pw", null));
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                Assert.Equal(new[] { "Bread" }, names(dm.CurrentAccount));
            }
        }

        [Fact]
        public void ATransferPairArrivesLinked_AndTheDiagnosticsFindAnEntryOnlyOnThePc()
        {
            string fileA = newFile("a", "Giro"), fileB = newFile("b", null);
            using (Form1 main = open(fileA))
            {
                Datamodel dm = model(main);
                Account giro = dm.CurrentAccount, savings = new Account("Savings", dm);
                // Savings also needs a Food category before the transfer is booked.
                Assert.True(dm.addOrUpdateAccount(savings, true, false) && savings.addCategory("Food", ""));
                SingleEntry rent = book(dm, giro, "Rent", 500, new DateTime(2026, 3, 1), savings);
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                // The server must hold exactly one reference pair with Rent as its first or second
                // entry.
                Assert.NotNull(off(() => new SyncWebserviceWrapper(dm, main).listReferencePairsV2(User, Password, null)).Keys.Single(k => k.FirstEntryId == rent.Id || k.SecondEntryId == rent.Id));

                // Cash is booked after the sync, so only the local file has it.
                SingleEntry cash = book(dm, giro, "Cash", 20, new DateTime(2026, 3, 5));
                SyncDiagnosticsController diagnostics = new SyncDiagnosticsController(new SyncDiagnosticLocalSource(dm, CancellationToken.None), new SyncWebserviceWrapper(dm, main));
                // Reads the March 2026 month of the only account checked.
                SyncDiagnosticMonth march = off(() => diagnostics.runDiagnostics(new[] { giro.Id }, User, Password, null, CancellationToken.None)).Accounts.Single().Months.Single(m => m.Month == new DateTime(2026, 3, 1));
                Assert.Equal(cash.Id, march.Entries.Single(e => e.Difference == SyncDiagnosticDifference.LocalOnly).Local.EntryId);

                Assert.True(main.saveBalance() && main.openFile(fileB, "pw", null));
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                Entry first = dm.getAccountFromAccountList(giro.Id).getEntry(rent.Id);
                Entry second = dm.getAccountFromAccountList(savings.Id).getEntry(rent.TransferEntryId);
                // After b syncs, each half of the transfer must point at the other's account and
                // entry.
                Assert.Equal(new[] { savings.Id, rent.TransferEntryId, giro.Id, rent.Id }, new[] { first.TransferAccountId, first.TransferEntryId, second.TransferAccountId, second.TransferEntryId });
            }
        }

        [Fact]
        public void WrongServerCredentialsEndWithTheirMessage_AndSyncNowIsRefusedByTheLicenceCheck()
        {
            using (Form1 main = open(newFile("a", "Giro")))
            {
                // The first sync succeeds, so the later failure comes from the password alone.
                Assert.Equal(new[] { Dictionary.getWord("syncsuccessful") }, sync(main));
                Assert.Equal(new[] { Dictionary.getWord("invalidmmbmcredentials") }, sync(main, "wrong"));

                main.objParameter.MmbmUsername = User;
                using (MyMicroBalance.UserInterface.Synchronize.MmbmSyncForm form = new MyMicroBalance.UserInterface.Synchronize.MmbmSyncForm(main))
                {
                    get<TextBox>(form, "txtbxUsername").Text = "bob@example.org";
                    get<TextBox>(form, "txtbxPassword").Text = Password;
                    // The click runs on the window thread through Invoke, while
                    // whileClosingDialogs pumps messages and closes the error dialog.
                    Assert.Equal(new[] { Dictionary.getWord("invalidmmbmcredentials") }, whileClosingDialogs(() => main.Invoke(new Action(() => click(form, "btnSyncNow_Click")))));
                }
                // A failed sync must leave the stored user name as it was, even though the form
                // held another.
                Assert.Equal(User, main.objParameter.MmbmUsername);
                // Neither the synchronizer nor the status manager may still report a sync
                // afterwards.
                Assert.False(main.mmbmSynchronizer.isSyncRunning() || SyncStatusManager.getInstance().SyncInProgress);
            }
        }

        [Fact]
        public void AFailedPropertyFetchIsNoEmptyList()
        {
            using (Form1 main = open(newFile("a", "Giro")))
            {
                Datamodel dm = model(main);
                // With the server stopped, the fetch must throw instead of returning an empty
                // list.
                server.Dispose();
                Assert.ThrowsAny<Exception>(() => off(() => new SyncEntityMapper(dm, main, User, Password).getPropertyEntityList(SyncOriginType.Remote)));
            }
        }

        [Fact]
        public void AnAiMessageGetsTheServiceAnswer_AfterTheConsentDialog()
        {
            using (Form1 main = new Form1())
            {
                IntPtr handle = main.Handle;
                // Forces the consent dialog to appear on send.
                main.objParameter.AiAssistantDontShowGdprDialog = false;
                Control chat = get<Control>(main, "aiAssistantTabContentControl");
                // The timer runs before the send click because the consent dialog appears during
                // it; each tick accepts the consent and sends when the dialog is open.
                Timer consent = new Timer { Interval = 200 };
                consent.Tick += (s, e) =>
                {
                    Form preview = Application.OpenForms.OfType<MyMicroBalance.UserInterface.AIAssistant.AiPreview>().FirstOrDefault();
                    if (preview != null)
                    {
                        get<CheckBox>(preview, "cbxAcceptGdpr").Checked = true;
                        click(preview, "cbxAcceptGdpr_Click");
                        click(preview, "BtnSendMessage_Click");
                    }
                };
                consent.Start();
                get<TextBox>(chat, "txtbxMessage").Text = "How much did I spend on food?";
                click(chat, "btnSend_Click");
                consent.Stop();
                TextBox answer = get<TextBox>(chat, "txtbxChat");
                // Pumps messages for up to 20 seconds until the reply appears in the chat box.
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !answer.Text.Contains("Stand-in AI service"); Thread.Sleep(20))
                {
                    Application.DoEvents();
                }
                // The reply must count one message and the seven words of the question.
                Assert.Contains("received 1 message(s). Your last message has 7 word(s): \"How much did I spend on food?\"", answer.Text);
            }
        }
    }
}
