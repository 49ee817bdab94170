/*
 * Lets the user type a licence key, stores it in the parameters and asks the advertising
 * controller whether it is valid. The key is saved before the check, whatever the result. A valid
 * key sets the main window's flag, stops the ads, turns on the licensed functions and closes the
 * form. An invalid key shows a hint and leaves the form open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Advertise;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// Takes a licence key and stores it; only a key the licence check accepts switches the ads off and
    /// the licensed functions on.
    /// </summary>
    public class LicenseInputForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private AdvertisingControler advertisingControler;
        private Parameter objParameter;

        private Label lblKey = new Label();
        private TextBox txtKey = new TextBox();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();

        public LicenseInputForm(Form1 main, AdvertisingControler advertisingControler, Parameter param)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.advertisingControler = advertisingControler;
            this.objParameter = param;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(380, 110);
            lblKey.SetBounds(12, 12, 356, 20);
            txtKey.SetBounds(12, 36, 356, 21);
            // Prefilled with the key already stored, so the user can see or correct it.
            txtKey.Text = param.getLicenseKey();
            btnOk.SetBounds(192, 72, 85, 26);
            btnCancel.SetBounds(283, 72, 85, 26);
            Controls.AddRange(new Control[] { lblKey, txtKey, btnOk, btnCancel });
            // Enter confirms and Escape cancels.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            btnCancel.Click += (s, e) => Close();
            btnOk.Click += btnOk_Click;
            setLanguageToControls();
            Show();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Surrounding blanks are removed before the key is stored and checked.
                string key = txtKey.Text.Trim();
                // Stored with a UTC time stamp and written to disk at once, before the validation
                // below.
                objParameter.setParameter(ParameterNames.licenseKey, key, DateTime.UtcNow);
                objParameter.saveParameters();
                if (advertisingControler.validatedLicenseKey(key))
                {
                    // Only this branch closes the form.
                    main.validKey = true;
                    advertisingControler.stopAdvertising();
                    main.activateLicenseKeyFunctions();
                    Close();
                }
                else
                {
                    // On an invalid key the form stays open for correction, and the stored key is
                    // kept.
                    MessageBoxes.importantImforation(Dictionary.getWord("invalidlicensekey"));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the form stays open.
                exceptionHandler.logException("An error occured when checking the licence key: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("licensekey");
            lblKey.Text = Dictionary.getWord("enterlicensekey");
            btnOk.Text = Dictionary.getWord("ok");
            btnCancel.Text = Dictionary.getWord("cancel");
        }
    }
}
