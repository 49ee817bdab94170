using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Synchronize
{
    /// <summary>
    /// Sync dialog: the user enters the sync user (an e-mail address) and password, starts a sync
    /// now, or turns the background sync ("always sync") on and off. Both go through the main
    /// form's MmbmSynchronizer, which checks the credentials and the licence key first.
    /// </summary>
    public class MmbmSyncForm : MyMicroBalanceForm
    {
        private readonly Form1 mainForm;
        private readonly ExceptionHandler exceptionHandler;
        private readonly Label lblUsername = new Label { AutoSize = true };
        private readonly Label lblPassword = new Label { AutoSize = true };
        private readonly TextBox txtbxUsername = new TextBox { Width = 260 };
        private readonly TextBox txtbxPassword = new TextBox { Width = 260, UseSystemPasswordChar = true };
        private readonly CheckBox cbxAlwaysSync = new CheckBox { AutoSize = true };
        private readonly Button btnSyncNow = new Button { AutoSize = true };
        private readonly Button btnClose = new Button { AutoSize = true, DialogResult = DialogResult.Cancel };

        public MmbmSyncForm(Form1 mainForm)
        {
            this.mainForm = mainForm;
            exceptionHandler = ExceptionHandler.getInstance();

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12), AutoSize = true };
            table.Controls.Add(lblUsername, 0, 0);
            table.Controls.Add(txtbxUsername, 1, 0);
            table.Controls.Add(lblPassword, 0, 1);
            table.Controls.Add(txtbxPassword, 1, 1);
            table.Controls.Add(cbxAlwaysSync, 1, 2);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.Add(btnClose);
            buttons.Controls.Add(btnSyncNow);
            table.Controls.Add(buttons, 1, 3);
            Controls.Add(table);

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnSyncNow;
            CancelButton = btnClose;

            txtbxUsername.Text = mainForm.objParameter.MmbmUsername;
            txtbxPassword.Text = mainForm.objParameter.MmbmPassword;
            cbxAlwaysSync.Checked = mainForm.objParameter.mmbmAlwaysSync;
            btnSyncNow.Click += btnSyncNow_Click;
            // Click, not CheckedChanged: only a user toggle starts or stops the background sync.
            cbxAlwaysSync.Click += cbxAlwaysSync_Click;
            setLanguageToControls();
        }

        public override void setLanguageToControls()
        {
            try
            {
                Text = Dictionary.getWord("dosync");
                lblUsername.Text = Dictionary.getWord("mmbmusername");
                lblPassword.Text = Dictionary.getWord("mmbmpassword");
                cbxAlwaysSync.Text = Dictionary.getWord("alwayssync");
                btnSyncNow.Text = Dictionary.getWord("dosync");
                btnClose.Text = Dictionary.getWord("close");
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured in setLanguageToControls(): " + e.ToString());
            }
        }

        /// <summary>
        /// The program version sent to the server with the credentials.
        /// </summary>
        private static int currentVersion()
        {
            return typeof(MmbmSyncForm).Assembly.GetName().Version.Major;
        }

        private void btnSyncNow_Click(object sender, EventArgs e)
        {
            mainForm.mmbmSynchronizer.syncNow(txtbxUsername.Text, txtbxPassword.Text, mainForm.objParameter.getLicenseKey(), currentVersion());
            Close();
        }

        /// <summary>
        /// The always-sync box follows the setting when the sync was refused (also from the sync thread).
        /// </summary>
        public void uncheckAlwaysSync()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(uncheckAlwaysSync));
                return;
            }
            cbxAlwaysSync.Checked = false;
        }

        private void cbxAlwaysSync_Click(object sender, EventArgs e)
        {
            mainForm.mmbmSynchronizer.alwaysSync(txtbxUsername.Text, txtbxPassword.Text, mainForm.objParameter.getLicenseKey(), cbxAlwaysSync.Checked, currentVersion());
        }
    }
}
