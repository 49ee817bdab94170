/*
 * Shows a small fixed dialog that tells whether the updater knows of a newer version, with a
 * button that starts the updater. The constructor lays out a label and two buttons, then calls
 * setLanguageToControls, which sets the texts and runs checkForNewVersion. That check reads the
 * updater executable's own configuration, finds the update information file next to it, and hands
 * that path and the installed version to the reader in the aliased update assembly. Any failure in
 * the check is logged and shown as a failed check, with the update button disabled.
 */
extern alias SOLVARAUpdate;
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MyMicroBalance.Function.Application;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Update
{
    /// <summary>
    /// The update check: reads the updater's settings (installed version, update information file) and
    /// tells whether a newer version exists; the button starts the updater.
    /// </summary>
    public class UpdateInfoForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;

        private Label lblInfo = new Label();
        private Button btnUpdate = new Button();
        private Button btnClose = new Button();

        public UpdateInfoForm(Form1 main)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 120);
            lblInfo.SetBounds(12, 12, 336, 60);
            btnUpdate.SetBounds(172, 82, 85, 26);
            btnClose.SetBounds(263, 82, 85, 26);
            Controls.AddRange(new Control[] { lblInfo, btnUpdate, btnClose });
            // Escape triggers btnClose, which closes the dialog.
            CancelButton = btnClose;
            btnClose.Click += (s, e) => Close();
            btnUpdate.Click += (s, e) => { main.startUpdater(); Close(); };
            // This runs last, after the controls are added, because it also performs the version
            // check that sets the label and enables the button.
            setLanguageToControls();
        }

        /// <summary>
        /// True when the update information names a version above the installed one.
        /// </summary>
        public static bool checkForNewVersion()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(Installation.checkFilePath("SOLVARA.Update.exe"));
            // A relative updateInfoPath is resolved against the folder of the updater's config
            // file, so "info.xml" becomes that folder plus info.xml; a missing key makes Value
            // throw, and that exception is caught in setLanguageToControls.
            string infoPath = Path.Combine(Path.GetDirectoryName(config.FilePath), config.AppSettings.Settings["updateInfoPath"].Value);
            return new SOLVARAUpdate::SOLVARA.Update.UpdateFileReader(infoPath, Convert.ToInt32(config.AppSettings.Settings["installedVersion"].Value)).checkNewVersion();
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("updatecheck");
            btnUpdate.Text = Dictionary.getWord("update");
            btnClose.Text = Dictionary.getWord("close");
            try
            {
                bool newer = checkForNewVersion();
                lblInfo.Text = Dictionary.getWord(newer ? "newversionavailable" : "nonewversion");
                btnUpdate.Enabled = newer;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checking for a new version: " + ex.ToString());
                lblInfo.Text = Dictionary.getWord("updatecheckfailed");
                btnUpdate.Enabled = false;
            }
        }
    }
}
