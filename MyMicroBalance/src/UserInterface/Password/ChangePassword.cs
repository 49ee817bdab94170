/*
 * Replaces the password of the loaded data file. Three masked boxes take the old password and the
 * new one twice, and each change to the new one builds a PasswordChecker for the two strength
 * labels. OK checks, in order, that a file is loaded, that the old password equals the one the
 * main window holds, that the new one is not empty and that both copies match. It stops with a
 * message at the first failure. Only when changeCryptionKey succeeds does it store the new
 * password in the main window, save, report success and close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Password;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Password
{
    /// <summary>
    /// Changes the password of the loaded data file: the old one must match, the new one is typed twice;
    /// the file is encrypted again with it (changeCryptionKey) and saved.
    /// </summary>
    public class ChangePassword : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Datamodel.Datamodel datamodel;

        private Label lblOld = new Label();
        private TextBox txtOld = new TextBox();
        private Label lblNew = new Label();
        private TextBox txtNew = new TextBox();
        private Label lblRepeat = new Label();
        private TextBox txtRepeat = new TextBox();
        private Label lblStrength = new Label();
        private Label lblStrengthColor = new Label();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();

        public ChangePassword(Form1 main, Datamodel.Datamodel dm)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.datamodel = dm;
            initializeComponent();
            setLanguageToControls();
            Show();
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 180);
            lblOld.SetBounds(12, 14, 140, 20);
            txtOld.SetBounds(160, 12, 188, 21);
            lblNew.SetBounds(12, 44, 140, 20);
            txtNew.SetBounds(160, 42, 188, 21);
            lblRepeat.SetBounds(12, 74, 140, 20);
            txtRepeat.SetBounds(160, 72, 188, 21);
            // Colour swatch on the left, strength text on the right, both below the repeat box.
            lblStrengthColor.SetBounds(160, 102, 20, 20);
            lblStrength.SetBounds(186, 102, 162, 20);
            btnOk.SetBounds(172, 142, 85, 26);
            btnCancel.SetBounds(263, 142, 85, 26);
            // All three boxes mask their input.
            txtOld.UseSystemPasswordChar = txtNew.UseSystemPasswordChar = txtRepeat.UseSystemPasswordChar = true;
            Controls.AddRange(new Control[] { lblOld, txtOld, lblNew, txtNew, lblRepeat, txtRepeat, lblStrengthColor, lblStrength, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // A new checker is built on each keystroke, and nothing keeps a reference to it.
            txtNew.TextChanged += (s, e) => new PasswordChecker(txtNew.Text, lblStrength, lblStrengthColor);
            btnCancel.Click += (s, e) => Close();
            btnOk.Click += btnOk_Click;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a loaded file there is nothing to encrypt again, so the form just
                // closes.
                if (!datamodel.datasourceLoaded())
                {
                    Close();
                    return;
                }
                // Exact, case-sensitive comparison with the password the main window holds.
                if (!txtOld.Text.Equals(main.giveMeThisOne()))
                {
                    MessageBoxes.importantImforation(Dictionary.getWord("wrongpassword"));
                    return;
                }
                if (txtNew.Text.Length == 0)
                {
                    MessageBoxes.emptyTextBox();
                    return;
                }
                // Guards against a typing error in the new password.
                if (!txtNew.Text.Equals(txtRepeat.Text))
                {
                    MessageBoxes.importantImforation(Dictionary.getWord("passwordsnotequal"));
                    return;
                }
                if (datamodel.CommonDatasource.changeCryptionKey(txtNew.Text))
                {
                    // The main window gets the new password before the balance is saved.
                    main.setThisOne(txtNew.Text);
                    main.saveBalance();
                    MessageBoxes.importantImforation(Dictionary.getWord("passwordchanged"));
                    Close();
                }
                else
                {
                    // On failure the form stays open, and the main window keeps the old password.
                    MessageBoxes.importantImforation(Dictionary.getWord("savingdatanotpossible"));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the form stays open.
                exceptionHandler.logException("An error occured when changing the password: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("changepassword");
            lblOld.Text = Dictionary.getWord("oldpassword");
            lblNew.Text = Dictionary.getWord("newpassword");
            lblRepeat.Text = Dictionary.getWord("repeatpassword");
            btnOk.Text = Dictionary.getWord("ok");
            btnCancel.Text = Dictionary.getWord("cancel");
        }
    }
}
