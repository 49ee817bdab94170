/*
 * Builds a small fixed dialog with a message and three buttons and styles it from the main
 * window's background colour. Continue is both the accept and the cancel button, so Enter, Escape
 * and the button itself all close the dialog with OK. The licence button closes this dialog and
 * then asks the main window for the licence input form. The shop button leaves the dialog open.
 * Captions come from the language dictionary and are set once the buttons exist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.StartUp
{
    /// <summary>
    /// The trial reminder that Form1 shows modally on every fourth opening without a valid licence key:
    /// continue with the trial, enter a key, or go to the shop.
    /// </summary>
    public class TestLicenseMessageForm : MyMicroBalanceForm
    {
        private Form1 main;
        private Datamodel.Datamodel datamodel;

        private Label lblMessage = new Label();
        private Button btnLicense = new Button();
        private Button btnShop = new Button();
        private Button btnContinue = new Button();

        /// <summary>
        /// main is dereferenced in the base call before the body runs, so a null main throws before
        /// any field is set.
        /// </summary>
        public TestLicenseMessageForm(Datamodel.Datamodel dm, Form1 main)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            this.main = main;
            this.datamodel = dm;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 150);
            lblMessage.SetBounds(12, 12, 376, 90);
            btnLicense.SetBounds(12, 112, 120, 26);
            btnShop.SetBounds(140, 112, 120, 26);
            btnContinue.SetBounds(268, 112, 120, 26);
            Controls.AddRange(new Control[] { lblMessage, btnLicense, btnShop, btnContinue });
            // Enter and Escape both act as Continue.
            AcceptButton = btnContinue;
            CancelButton = btnContinue;
            btnContinue.DialogResult = DialogResult.OK;
            // Close comes first, so the reminder is closed before the licence form is opened.
            btnLicense.Click += (s, e) => { Close(); main.openLicenseInputForm(); };
            // The reminder stays open while the shop is shown.
            btnShop.Click += (s, e) => main.MMBUTB_openShop();
            setLanguageToControls();
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("testversion");
            lblMessage.Text = Dictionary.getWord("testversionmessage");
            btnLicense.Text = Dictionary.getWord("licensekey");
            btnShop.Text = Dictionary.getWord("shop");
            btnContinue.Text = Dictionary.getWord("continuetest");
        }
    }
}
