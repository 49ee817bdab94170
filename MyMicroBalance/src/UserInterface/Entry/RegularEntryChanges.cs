/*
 * Asks the user which time range a change or deletion of a recurring entry should apply to, and
 * reports the choice through Result. The constructor lays out the controls, paints the buttons
 * through the main form, loads localized texts chosen by kindOfChanging, and then adds the edit
 * date to the "only today" button. All five buttons share one click handler, which maps the
 * clicked button to a ChangeRegEntryResult and then calls this class's Close. Callers can disable
 * or enable single options before showing the dialog. Each method catches its own exceptions and
 * logs them instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Entry {
    public partial class RegularEntryChanges : MyMicroBalanceForm {
        private Form1 main;
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// Starts as Cancel, so if the dialog closes without any button being clicked (for example
        /// from the title bar), Result still reports Cancel.
        /// </summary>
        private ChangeRegEntryResult formResult = ChangeRegEntryResult.Cancel;
        private RegularEntryChangeKind kindOfChanging;

        public RegularEntryChanges(Form1 main, DateTime dateOfEdit, RegularEntryChangeKind kindOfChanging)
            : base(main.styleColors.backgroundColor[main.styleNumber]) {
            InitializeComponent();
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.kindOfChanging = kindOfChanging;
            colorizeButtons();
            // Must run before the next line, because it sets btnToday to the bare "onlytoday"
            // word, which the next line then extends.
            setLanguageToControls();

            // Appends the edit date in the current culture's short date format, giving text of the
            // form "<onlytoday word> (<date>)".
            btnToday.Text = Dictionary.getWord("onlytoday") + " (" + dateOfEdit.ToShortDateString() + ")";
        }

        /// <summary>
        /// All five calls share one try block, so if one button fails to paint, the buttons after
        /// it stay unpainted and only one log entry is written.
        /// </summary>
        private void colorizeButtons() {
            try {
                main.paintOnButton(btnCancel, true);
                main.paintOnButton(btnFullChanges, true);
                main.paintOnButton(btnToday, true);
                main.paintOnButton(btnUntilToday, true);
                main.paintOnButton(btnFromToday, true);
            }
            catch (Exception e) {
                exceptionHandler.logException("An error occured when colorizing control: " + e.ToString());
            }
        }

        public ChangeRegEntryResult Result {
            get { return formResult; }
        }

        /// <summary>
        /// Disables the selected button.
        /// </summary>
        public void disableButton(ChangeRegEntryResult disableResult) {
            // Only the button that matches the given result is disabled, and a value not named
            // here changes nothing. Cancel can be disabled here, unlike in disableAllButtons.
            try {
                if (disableResult.Equals(ChangeRegEntryResult.Cancel)) {
                    btnCancel.Enabled = false;
                }
                else if (disableResult.Equals(ChangeRegEntryResult.ChangeFromToday)) {
                    btnFromToday.Enabled = false;
                }
                else if (disableResult.Equals(ChangeRegEntryResult.ChangeFullTime)) {
                    btnFullChanges.Enabled = false;
                }
                else if (disableResult.Equals(ChangeRegEntryResult.ChangeOnlyToday)) {
                    btnToday.Enabled = false;
                }
                else if (disableResult.Equals(ChangeRegEntryResult.ChangeUntilToday)) {
                    btnUntilToday.Enabled = false;
                }
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when disabling a button: " + ex.ToString());
            }
        }

        /// <summary>
        /// Enables the selected button.
        /// </summary>
        public void enableButton(ChangeRegEntryResult enableResult) {
            // Mirrors disableButton: only the matching button is enabled, and any other value is
            // ignored.
            try {
                if (enableResult.Equals(ChangeRegEntryResult.Cancel)) {
                    btnCancel.Enabled = true;
                }
                else if (enableResult.Equals(ChangeRegEntryResult.ChangeFromToday)) {
                    btnFromToday.Enabled = true;
                }
                else if (enableResult.Equals(ChangeRegEntryResult.ChangeFullTime)) {
                    btnFullChanges.Enabled = true;
                }
                else if (enableResult.Equals(ChangeRegEntryResult.ChangeOnlyToday)) {
                    btnToday.Enabled = true;
                }
                else if (enableResult.Equals(ChangeRegEntryResult.ChangeUntilToday)) {
                    btnUntilToday.Enabled = true;
                }
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when disabling a button: " + ex.ToString());
            }
        }

        /// <summary>
        /// Disables (all changing) buttons
        /// </summary>
        public void disableAllButtons() {
            // Cancel is left out, so the user can still dismiss the dialog while every time-range
            // option is off.
            try {
                disableButton(ChangeRegEntryResult.ChangeFromToday);
                disableButton(ChangeRegEntryResult.ChangeFullTime);
                disableButton(ChangeRegEntryResult.ChangeOnlyToday);
                disableButton(ChangeRegEntryResult.ChangeUntilToday);
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when disabling all buttons: " + ex.ToString());
            }
        }

        /// <summary>
        /// Enables (all changing) buttons
        /// </summary>
        public void enableAllButtons() {
            try {
                enableButton(ChangeRegEntryResult.ChangeFromToday);
                enableButton(ChangeRegEntryResult.ChangeFullTime);
                enableButton(ChangeRegEntryResult.ChangeOnlyToday);
                enableButton(ChangeRegEntryResult.ChangeUntilToday);
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when disabling all buttons: " + ex.ToString());
            }
        }

        /// <summary>
        /// Declared without override, so it hides Form.Close: calls through this class land here,
        /// while calls through a Form reference reach the base method. It does not close the form
        /// directly. When the form is shown with ShowDialog, setting DialogResult ends the dialog.
        /// Every button, Cancel included, yields DialogResult.OK, so callers must read Result.
        /// </summary>
        public virtual void Close() {
            DialogResult = DialogResult.OK;
        }

        private void anyButton_Click(object sender, EventArgs e) {
            try {
                // The sender is matched against each button by Equals. A sender that matches none
                // leaves formResult unchanged, but the dialog still closes.
                if (sender.Equals(btnCancel)) {
                    formResult = ChangeRegEntryResult.Cancel;
                }
                else if (sender.Equals(btnFromToday)) {
                    formResult = ChangeRegEntryResult.ChangeFromToday;
                }
                else if (sender.Equals(btnFullChanges)) {
                    formResult = ChangeRegEntryResult.ChangeFullTime;
                }
                else if (sender.Equals(btnToday)) {
                    formResult = ChangeRegEntryResult.ChangeOnlyToday;
                }
                else if (sender.Equals(btnUntilToday)) {
                    formResult = ChangeRegEntryResult.ChangeUntilToday;
                }

                this.Close();
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when clicking a button: " + ex.ToString());
            }
        }

        public override void setLanguageToControls() {
            try {
                this.Text = Dictionary.getWord("selecttimerange");
                // The message is replaced only for Edit or Delete; any other kind keeps the text
                // set in the designer.
                if (kindOfChanging.Equals(RegularEntryChangeKind.Edit)) {
                    lblTextMsg.Text = Dictionary.getWord("msglblchangeregentry");
                }
                else if (kindOfChanging.Equals(RegularEntryChangeKind.Delete)) {
                    lblTextMsg.Text = Dictionary.getWord("msglbldeleteregentry");
                }
                btnFullChanges.Text = Dictionary.getWord("forwholetimerange");
                btnUntilToday.Text = Dictionary.getWord("pastuntiltoday");
                btnToday.Text = Dictionary.getWord("onlytoday");
                btnFromToday.Text = Dictionary.getWord("fromtoday");
                btnCancel.Text = Dictionary.getWord("cancel");
            }
            catch (Exception e) {
                exceptionHandler.logException("An error occured when setting language to this control: " + e.ToString());
            }
        }
    }
}
