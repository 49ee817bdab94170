/*
 * Lets the user choose a data file and its password, either to create a new encrypted file with
 * its first account or to open an existing file or backup. The public entry points
 * createNewDatasource and openExistingDatasource first show a common file dialog. They then show
 * this same form through askPassword, which shows the repeat, strength and account controls only
 * for a new file. btnOk_Click checks only the fields that are visible, so the same validation
 * serves both modes. The callers read the password and account name from the text boxes after
 * ShowDialog returns, so one instance is reused across prompts and askPassword clears the boxes
 * each time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.Password;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.StartUp
{
    /// <summary>
    /// Asks for the data file and its password: a new encrypted data file with its first account, or an existing
    /// file or one of its backups, which is opened through the main window.
    /// </summary>
    public class DatasourceDialog : MyMicroBalanceForm
    {
        /// <summary>
        /// Description|pattern pairs for the file dialogs: the first entry lists only .weltatro
        /// files, the second lists every file. Used by the save dialog and by the open dialog when
        /// no backup is wanted.
        /// </summary>
        private const string fileFilter = "(*.weltatro)|*.weltatro|(*.*)|*.*";
        /// <summary>
        /// Matches names containing ".backup" followed by anything, for example
        /// "home.weltatro.backup" or "x.backup2", with an all-files entry as the fallback.
        /// </summary>
        private const string backupFilter = "(*.backup*)|*.backup*|(*.*)|*.*";

        private ExceptionHandler exceptionHandler;
        private Form1 main;
        /// <summary>
        /// Supplies the last file name and the backup path settings, and receives the id of the
        /// first account after a new file is created.
        /// </summary>
        private Parameter objParameter;
        /// <summary>
        /// The model that createNewDatasource loads the new file into and adds the first account
        /// to.
        /// </summary>
        private Datamodel.Datamodel datamodel;

        private Label lblFile = new Label();
        private Label lblPassword = new Label();
        private TextBox txtPassword = new TextBox();
        private Label lblRepeat = new Label();
        private TextBox txtRepeat = new TextBox();
        private Label lblStrength = new Label();
        private Label lblStrengthColor = new Label();
        private Label lblAccount = new Label();
        private TextBox txtAccount = new TextBox();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();

        /// <summary>
        /// Title and lblFile are left empty here; askPassword fills them for each prompt.
        /// </summary>
        public DatasourceDialog(Form1 main, Parameter param, Datamodel.Datamodel dm)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.objParameter = param;
            this.datamodel = dm;
            initializeComponent();
            setLanguageToControls();
        }

        private void initializeComponent()
        {
            // A fixed-size modal dialog that has no own taskbar entry.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 200);
            lblFile.SetBounds(12, 10, 356, 30);
            lblPassword.SetBounds(12, 48, 130, 20);
            txtPassword.SetBounds(150, 46, 218, 20);
            lblRepeat.SetBounds(12, 76, 130, 20);
            txtRepeat.SetBounds(150, 74, 218, 20);
            // A small colour swatch beside the strength text; both labels are updated while the
            // password is typed.
            lblStrengthColor.SetBounds(150, 100, 12, 14);
            lblStrength.SetBounds(166, 100, 202, 16);
            lblAccount.SetBounds(12, 126, 130, 20);
            txtAccount.SetBounds(150, 124, 218, 20);
            btnOk.SetBounds(196, 162, 82, 26);
            btnCancel.SetBounds(286, 162, 82, 26);
            txtPassword.UseSystemPasswordChar = true;
            txtRepeat.UseSystemPasswordChar = true;
            // A new PasswordChecker is built on every keystroke and then discarded, so any change
            // to the two strength labels must come from its constructor.
            txtPassword.TextChanged += (s, e) => new PasswordChecker(txtPassword.Text, lblStrength, lblStrengthColor);
            btnOk.Click += new EventHandler(btnOk_Click);
            // Cancel closes the modal dialog directly. OK has no DialogResult of its own, so the
            // dialog stays open until btnOk_Click accepts the input.
            btnCancel.DialogResult = DialogResult.Cancel;
            // Enter runs the OK validation and Escape cancels.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblFile, lblPassword, txtPassword, lblRepeat, txtRepeat, lblStrengthColor, lblStrength,
                lblAccount, txtAccount, btnOk, btnCancel });
            // Styling indexes main's colour arrays by main.styleNumber, so it is skipped when no
            // main window is given.
            if (main != null)
            {
                new UiDesigner().flatOpacityButton(btnOk, true, main.styleColors.btnColor1[main.styleNumber], main.styleColors.btnForeColor[main.styleNumber]);
                new UiDesigner().flatOpacityButton(btnCancel, true, main.styleColors.btnColor1[main.styleNumber], main.styleColors.btnForeColor[main.styleNumber]);
            }
        }

        /// <summary>
        /// Only fixed captions are set here; the title and file label depend on the mode and are
        /// set in askPassword.
        /// </summary>
        public override void setLanguageToControls()
        {
            lblPassword.Text = Dictionary.getWord("password");
            lblRepeat.Text = Dictionary.getWord("repeatpassword");
            lblAccount.Text = Dictionary.getWord("account");
            btnOk.Text = Dictionary.getWord("ok");
            btnCancel.Text = Dictionary.getWord("cancel");
        }

        /// <summary>
        /// A new file needs a password given twice alike and an account name.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Visible tells the modes apart: when an existing file is opened, txtRepeat is hidden,
            // so a differing repeat entry is ignored.
            if (txtRepeat.Visible && !txtPassword.Text.Equals(txtRepeat.Text))
            {
                MessageBoxes.importantImforation(Dictionary.getWord("passwordsnotequal"));
            }
            else if (txtAccount.Visible && txtAccount.Text.Trim().Length == 0)
            {
                MessageBoxes.emptyTextBox();
            }
            else
            {
                // Setting DialogResult closes the modal dialog, and askPassword's ShowDialog then
                // returns OK.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Shows this dialog for the given file: with the repeated password and the account name for a new file,
        /// else with the password only. False when the user cancels.
        /// </summary>
        private bool askPassword(string fileName, bool newFile)
        {
            Text = newFile ? Dictionary.getWord("newfile") : Dictionary.getWord("openfile");
            lblFile.Text = fileName;
            // Clears both password boxes because the same form is shown again, for example after a
            // wrong password in openExistingDatasource.
            txtPassword.Text = string.Empty;
            txtRepeat.Text = string.Empty;
            // The repeat box, the strength labels and the account field appear only for a new
            // file.
            foreach (Control control in new Control[] { lblRepeat, txtRepeat, lblStrength, lblStrengthColor, lblAccount, txtAccount })
            {
                control.Visible = newFile;
            }
            ActiveControl = txtPassword;
            // Modal and owned by main; closing by Cancel, Escape or the window button gives false.
            return ShowDialog(main) == DialogResult.OK;
        }

        /// <summary>
        /// Asks for the file name, the password and the first account, writes the new encrypted data file, loads
        /// it and adds the account. True when the new file is loaded.
        /// </summary>
        public bool createNewDatasource()
        {
            // Stays false on a cancelled dialog, any failing step or an exception.
            bool created = false;
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = fileFilter;
                    dialog.DefaultExt = "weltatro";
                    dialog.OverwritePrompt = true;
                    // Short-circuit: the password is asked for only after a file name was chosen,
                    // and cancelling either dialog returns false.
                    if (dialog.ShowDialog(main) != DialogResult.OK || !askPassword(dialog.FileName, true))
                    {
                        return false;
                    }
                    string fileName = dialog.FileName;
                    // Read after askPassword returned OK; the text box keeps its text after the
                    // dialog closes.
                    string password = txtPassword.Text;
                    // Each step runs only if the one before returned true. The file is written,
                    // then loaded, then the trimmed account is added. The new current account's id
                    // is stored as the loaded account with a UTC time, and the data is saved.
                    // Steps already done are not undone when a later one fails.
                    if (new XmlFilemanager().createDatasource(fileName, password, datamodel)
                        && datamodel.loadDatasource(fileName, password, main, null)
                        && datamodel.addOrUpdateAccount(new Datamodel.Account(txtAccount.Text.Trim(), datamodel), true, true)
                        && objParameter.setParameter(ParameterNames.loadedAccount, datamodel.CurrentAccount.Id, DateTime.UtcNow)
                        && datamodel.saveData())
                    {
                        // Hands the password to the main window and refreshes the file name it
                        // shows.
                        main.setThisOne(password);
                        main.updateActiveFileName();
                        created = true;
                    }
                    else
                    {
                        // One message covers a false result from any of the five steps.
                        MessageBoxes.importantImforation(Dictionary.getWord("savingdatanotpossible"));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged; the method then returns false.
                exceptionHandler.logException("An error occured when creating a new datasource: " + e.ToString());
            }
            return created;
        }

        /// <summary>
        /// Asks for a data file (or a backup of the last one) and its password and opens it through the main
        /// window; a wrong password is refused and asked again until the user cancels.
        /// </summary>
        public void openExistingDatasource(bool backup)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = backup ? backupFilter : fileFilter;
                    // The dialog refuses names of files that do not exist.
                    dialog.CheckFileExists = true;
                    // The last opened file from the parameters; it may be empty.
                    string lastFile = objParameter.getParameterSettingByName(ParameterNames.lastFileName).Value;
                    if (backup)
                    {
                        dialog.Title = Dictionary.getWord("openbackup");
                        // backupDirectory returns "" when no backup folder exists, which leaves
                        // the dialog at its default folder.
                        dialog.InitialDirectory = backupDirectory(lastFile);
                    }
                    else if (!string.IsNullOrEmpty(lastFile) && File.Exists(lastFile))
                    {
                        // GetFullPath resolves a relative stored path against the current
                        // directory before its folder is taken.
                        dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(lastFile));
                        dialog.FileName = Path.GetFileName(lastFile);
                    }
                    if (dialog.ShowDialog(main) != DialogResult.OK)
                    {
                        return;
                    }
                    // Each pass asks for the password. Cancelling ends the loop, a successful
                    // openFile returns, and any false result shows the message and asks again.
                    while (askPassword(dialog.FileName, false))
                    {
                        if (main.openFile(dialog.FileName, txtPassword.Text, null))
                        {
                            return;
                        }
                        MessageBoxes.importantImforation(Dictionary.getWord("wrongpassword"));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from either dialog or from opening the file are only logged.
                exceptionHandler.logException("An error occured when opening an existing datasource: " + e.ToString());
            }
        }

        /// <summary>
        /// The folder the backups of the given data file are written to (see Backup.createBackup), or "" if none.
        /// </summary>
        private string backupDirectory(string dataFile)
        {
            // An individual backup path wins when it is enabled. Otherwise, with no data file the
            // result is null; else it is a folder beside the file, for example
            // C:\Data\home.weltatro gives C:\Data\backup_home.
            string directory = objParameter.UseIndividualBackupPath ? objParameter.IndividualBackupPath
                : string.IsNullOrEmpty(dataFile) ? null
                : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "backup_" + Path.GetFileNameWithoutExtension(dataFile));
            // Only a folder that exists is returned; a null path or a missing folder gives "".
            return directory != null && Directory.Exists(directory) ? directory : string.Empty;
        }
    }
}
