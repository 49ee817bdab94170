using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// The main and the second currency symbol and the exchange rate (one main unit in the second currency).
    /// Its own namespace keeps the name apart from System.Currency.
    /// </summary>
    public class Currency : MyMicroBalanceForm
    {
        /// <summary>
        /// The stored second symbol that means "no second currency" (Form1 compares with this text).
        /// </summary>
        public const string NoSecondCurrency = "Keine Zweitwährung";

        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Parameter objParameter;
        private Datamodel.Datamodel datamodel;

        private Label lblFirst = new Label();
        private ComboBox cmbFirst = new ComboBox();
        private CheckBox chkSecond = new CheckBox();
        private Label lblSecond = new Label();
        private ComboBox cmbSecond = new ComboBox();
        private Label lblValue = new Label();
        private TextBox txtValue = new TextBox();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();

        public Currency(Form1 main, Parameter param, Datamodel.Datamodel dm)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.objParameter = param;
            this.datamodel = dm;
            initializeComponent();
            setLanguageToControls();
            // Non-modal: the constructor returns while the form stays open.
            Show();
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(330, 170);
            // The combo boxes keep their default editable style, so symbols other than these can
            // be typed in.
            string[] symbols = { "€", "$", "£", "CHF", "¥" };
            cmbFirst.Items.AddRange(symbols);
            cmbSecond.Items.AddRange(symbols);
            lblFirst.SetBounds(12, 14, 150, 20);
            cmbFirst.SetBounds(170, 12, 148, 21);
            chkSecond.SetBounds(12, 42, 306, 20);
            lblSecond.SetBounds(12, 72, 150, 20);
            cmbSecond.SetBounds(170, 70, 148, 21);
            lblValue.SetBounds(12, 102, 150, 20);
            txtValue.SetBounds(170, 100, 148, 21);
            btnOk.SetBounds(142, 134, 85, 26);
            btnCancel.SetBounds(233, 134, 85, 26);
            Controls.AddRange(new Control[] { lblFirst, cmbFirst, chkSecond, lblSecond, cmbSecond, lblValue, txtValue, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            btnCancel.Click += (s, e) => Close();
            btnOk.Click += btnOk_Click;
            // The second symbol and the rate can be edited only while a second currency is used.
            chkSecond.CheckedChanged += (s, e) => cmbSecond.Enabled = txtValue.Enabled = chkSecond.Checked;

            cmbFirst.Text = objParameter.getFirstSymbol();
            bool hasSecond = !objParameter.getSecondSymbol().Equals(NoSecondCurrency);
            chkSecond.Checked = hasSecond;
            cmbSecond.Text = hasSecond ? objParameter.getSecondSymbol() : "";
            // The stored rate is shown in the user's number format even when the second currency
            // is off.
            txtValue.Text = AmountLocalisation.convertDoubleToUserLocalisation(objParameter.getSecondCurrencyValue());
            cmbSecond.Enabled = txtValue.Enabled = hasSecond;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a second currency, 1 is stored as the rate.
                double value = 1;
                if (chkSecond.Checked)
                {
                    try
                    {
                        value = AmountLocalisation.convertLocalisedStringToDouble(txtValue.Text);
                    }
                    catch (Exception)
                    {
                        // Text that cannot be converted becomes 0, so it shows the same message as
                        // a rate that is not positive.
                        value = 0;
                    }
                    // The checks run in order: rate, second symbol, main symbol. Only the first
                    // failing check shows its message, and nothing is saved.
                    if (value <= 0)
                    {
                        MessageBoxes.falseDoubleValue();
                        return;
                    }
                    if (cmbSecond.Text.Trim().Length == 0)
                    {
                        MessageBoxes.noCurrencySignSelected();
                        return;
                    }
                }
                if (cmbFirst.Text.Trim().Length == 0)
                {
                    MessageBoxes.noCurrencySignSelected();
                    return;
                }
                objParameter.setFirstSymbol(cmbFirst.Text.Trim());
                objParameter.setSecondSymbol(chkSecond.Checked ? cmbSecond.Text.Trim() : NoSecondCurrency);
                objParameter.setSecondCurrencyValue(value);
                // Without a loaded data file there are no amount columns to update, so only the
                // parameters are saved.
                if (datamodel.PropertyConfiguration != null)
                {
                    datamodel.PropertyConfiguration.updateMainCurrencySign(cmbFirst.Text.Trim());
                }
                // The main window is refreshed after the values are stored, so it reads the new
                // symbols and rate.
                main.setNewCurrency();
                main.updateIncomeOutcomeListViews(true);
                Close();
            }
            catch (Exception ex)
            {
                // Errors are logged and the form stays open.
                exceptionHandler.logException("An error occured when saving the currency: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("currency");
            lblFirst.Text = Dictionary.getWord("maincurrency");
            chkSecond.Text = Dictionary.getWord("usesecondcurrency");
            lblSecond.Text = Dictionary.getWord("secondcurrency");
            lblValue.Text = Dictionary.getWord("exchangerate");
            btnOk.Text = Dictionary.getWord("ok");
            btnCancel.Text = Dictionary.getWord("cancel");
        }
    }
}
