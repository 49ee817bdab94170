/*
 * Builds a fixed-size dialog in code, fills a list box with the datamodel's accounts and sends
 * each button to a handler that changes an Account through the Datamodel and then asks the main
 * Form1 to refresh. Selecting an account copies its name and balance flag into the text box and
 * check box, and the rename and show-balance handlers read them back from there. Add and rename
 * share nameIsFree, which rejects empty names and names already in use, ignoring case. Delete and
 * open reload data and refresh every main control, while add and rename refresh only the account
 * controls. Failures in add, rename and delete are logged by the ExceptionHandler instead of being
 * shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// The accounts of the data file: add, rename, delete, and open one in the main window.
    /// </summary>
    public class AccountManagementForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Parameter objParameter;
        private Datamodel.Datamodel datamodel;

        private ListBox lstAccounts = new ListBox();
        private TextBox txtName = new TextBox();
        private CheckBox chkShowBalance = new CheckBox();
        private Button btnAdd = new Button();
        private Button btnRename = new Button();
        private Button btnDelete = new Button();
        private Button btnOpen = new Button();
        private Button btnClose = new Button();

        /// <summary>
        /// The base form gets the main window's background colour for its current style; the
        /// constructor shows the form itself, non-modally, so callers need not call Show.
        /// </summary>
        public AccountManagementForm(Form1 main, Parameter param, Datamodel.Datamodel dm)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.objParameter = param;
            this.datamodel = dm;
            // Controls must exist before their texts are set and before fillAccounts selects an
            // item, which fires the selection handler that writes into txtName.
            initializeComponent();
            setLanguageToControls();
            fillAccounts();
            Show();
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 260);
            lstAccounts.SetBounds(12, 12, 230, 200);
            txtName.SetBounds(12, 222, 230, 21);
            btnAdd.SetBounds(252, 12, 136, 26);
            btnRename.SetBounds(252, 44, 136, 26);
            btnDelete.SetBounds(252, 76, 136, 26);
            btnOpen.SetBounds(252, 108, 136, 26);
            chkShowBalance.SetBounds(252, 140, 136, 34);
            btnClose.SetBounds(252, 220, 136, 26);
            Controls.AddRange(new Control[] { lstAccounts, txtName, btnAdd, btnRename, btnDelete, btnOpen, chkShowBalance, btnClose });
            // Escape now closes the dialog the same way as the close button.
            CancelButton = btnClose;
            btnClose.Click += (s, e) => Close();
            btnAdd.Click += btnAdd_Click;
            btnRename.Click += btnRename_Click;
            btnDelete.Click += btnDelete_Click;
            btnOpen.Click += btnOpen_Click;
            // Setting Checked here raises CheckedChanged, but chkShowBalance_CheckedChanged saves
            // only when the value differs from the account, so merely selecting an account writes
            // nothing.
            lstAccounts.SelectedIndexChanged += (s, e) =>
            {
                Account account = lstAccounts.SelectedItem as Account;
                if (account != null)
                {
                    txtName.Text = account.Name;
                    chkShowBalance.Checked = account.ShowBalance;
                }
            };
            chkShowBalance.CheckedChanged += chkShowBalance_CheckedChanged;
        }

        private void fillAccounts()
        {
            // The list is rebuilt from scratch so renamed, added or removed accounts appear, then
            // the main window's current account is selected again.
            lstAccounts.Items.Clear();
            lstAccounts.Items.AddRange(datamodel.AccountList.ToArray());
            lstAccounts.SelectedItem = datamodel.CurrentAccount;
        }

        private bool nameIsFree(string name)
        {
            // Both callers pass a trimmed name, so a name of only spaces also ends here with the
            // empty-text message.
            if (name.Length == 0)
            {
                MessageBoxes.emptyTextBox();
                return false;
            }
            foreach (Account account in datamodel.AccountList)
            {
                // Because case is ignored and the account being renamed is in the list too,
                // renaming "cash" to "Cash" is refused with the exists message.
                if (account.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBoxes.importantImforation(Dictionary.getWord("accountexists"));
                    return false;
                }
            }
            return true;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                string name = txtName.Text.Trim();
                // With no data file loaded the click does nothing and shows no message.
                if (datamodel.datasourceLoaded() && nameIsFree(name))
                {
                    Account account = new Account(name, datamodel);
                    // The default category is added only when the account was stored; the list is
                    // refilled either way.
                    if (datamodel.addOrUpdateAccount(account, true, false))
                    {
                        account.addCategory(Dictionary.getWord("miscellaneous"), "");
                    }
                    fillAccounts();
                    // fillAccounts selected the current account, so the new one is selected
                    // afterwards to show it.
                    lstAccounts.SelectedItem = account;
                    main.updateAccountControlsAfterSync();
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when adding an account: " + ex.ToString());
            }
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            try
            {
                Account account = lstAccounts.SelectedItem as Account;
                string name = txtName.Text.Trim();
                // An unchanged name, compared with case, returns quietly without the name check's
                // messages.
                if (account != null && !name.Equals(account.Name) && nameIsFree(name))
                {
                    account.Name = name;
                    datamodel.addOrUpdateAccount(account, true, false);
                    fillAccounts();
                    main.updateAccountControlsAfterSync();
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when renaming an account: " + ex.ToString());
            }
        }

        private void chkShowBalance_CheckedChanged(object sender, EventArgs e)
        {
            Account account = lstAccounts.SelectedItem as Account;
            // The comparison keeps the save from running when the box changed only because another
            // account was selected.
            if (account != null && account.ShowBalance != chkShowBalance.Checked)
            {
                account.ShowBalance = chkShowBalance.Checked;
                datamodel.addOrUpdateAccount(account, true, false);
            }
        }

        /// <summary>
        /// Deletes the selected account with its entries (the last account stays); transfer bookings that
        /// refer to it are deleted too when the special settings say so.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Account account = lstAccounts.SelectedItem as Account;
                // At least one account always remains; with only one, or nothing selected, the
                // click returns silently.
                if (account == null || datamodel.AccountList.Count < 2)
                {
                    return;
                }
                if (MessageBox.Show(string.Format(Dictionary.getWord("deleteaccountquestion"), account.Name), Dictionary.getWord("delete"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                // Captured before the delete and reload, since afterwards the comparison can no
                // longer be made against the removed account.
                bool wasCurrent = account == datamodel.CurrentAccount;
                // Only the setting text "true", in any case, makes transfer bookings that refer to
                // the account be deleted as well.
                string deleteReferences = objParameter.getParameterSettingByName(ParameterNames.deleteReferencedEntries).Value;
                if (datamodel.CommonDatasource.deleteAccount(account.Id, datamodel, deleteReferences.Equals("true", StringComparison.OrdinalIgnoreCase)))
                {
                    datamodel.reloadBasicDataFromDatasource();
                    // Falls back to the first account, e.g. deleting the open account B from A and
                    // B loads A.
                    if (wasCurrent || datamodel.CurrentAccount == null)
                    {
                        datamodel.loadAccount(datamodel.AccountList[0].Id);
                    }
                    fillAccounts();
                    main.updateAllControlsAfterSync();
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deleting an account: " + ex.ToString());
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            Account account = lstAccounts.SelectedItem as Account;
            if (account != null && datamodel.loadAccount(account.Id))
            {
                // The opened account's id is stored as the loaded account with a UTC time, and
                // only when loadAccount succeeded.
                objParameter.setParameter(ParameterNames.loadedAccount, account.Id, DateTime.UtcNow);
                main.updateAllControlsAfterSync();
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("accountmanagement");
            btnAdd.Text = Dictionary.getWord("new");
            btnRename.Text = Dictionary.getWord("rename");
            btnDelete.Text = Dictionary.getWord("delete");
            btnOpen.Text = Dictionary.getWord("openaccount");
            chkShowBalance.Text = Dictionary.getWord("showbalance");
            btnClose.Text = Dictionary.getWord("close");
        }
    }
}
