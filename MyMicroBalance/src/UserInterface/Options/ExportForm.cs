/*
 * Collects a date range and an export mode, then writes a CSV of the current account through
 * Export. The constructor lays out the controls, fills in the localized texts and shows the form
 * itself, so creating it is enough to open it. The range defaults to the whole year the main
 * window reports, or to the current year when that value is not positive. Clicking export checks
 * the range, asks for a file, moves the end date to the last tick of its day and calls one of the
 * two Export methods. The form closes only when that call returns true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.File;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// CSV export of a time range of the current account through Export: month blocks (with the carried
    /// amount if chosen), or the list of entries (income and expenditure side by side if chosen).
    /// </summary>
    public class ExportForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Datamodel.Datamodel datamodel;
        private Form1 main;

        private Label lblFrom = new Label();
        private DateTimePicker dtpFrom = new DateTimePicker();
        private Label lblTo = new Label();
        private DateTimePicker dtpTo = new DateTimePicker();
        private RadioButton rbMonths = new RadioButton();
        private CheckBox chkCarryOver = new CheckBox();
        private RadioButton rbEntries = new RadioButton();
        private CheckBox chkSideBySide = new CheckBox();
        private Button btnExport = new Button();
        private Button btnCancel = new Button();

        public ExportForm(Datamodel.Datamodel dm, Form1 main)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = dm;
            this.main = main;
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
            ClientSize = new Size(340, 230);
            dtpFrom.Format = dtpTo.Format = DateTimePickerFormat.Short;
            lblFrom.SetBounds(12, 14, 150, 20);
            dtpFrom.SetBounds(170, 12, 158, 21);
            lblTo.SetBounds(12, 44, 150, 20);
            dtpTo.SetBounds(170, 42, 158, 21);
            rbMonths.SetBounds(12, 76, 316, 22);
            chkCarryOver.SetBounds(30, 100, 298, 22);
            rbEntries.SetBounds(12, 128, 316, 22);
            chkSideBySide.SetBounds(30, 152, 298, 22);
            btnExport.SetBounds(152, 192, 85, 26);
            btnCancel.SetBounds(243, 192, 85, 26);
            Controls.AddRange(new Control[] { lblFrom, dtpFrom, lblTo, dtpTo, rbMonths, chkCarryOver, rbEntries, chkSideBySide, btnExport, btnCancel });
            CancelButton = btnCancel;
            btnCancel.Click += (s, e) => Close();
            btnExport.Click += btnExport_Click;
            // Months mode with the carried amount is the starting choice.
            rbMonths.Checked = true;
            chkCarryOver.Checked = true;
            // Radio buttons in one container uncheck each other, so this handler also runs when
            // the entries button is chosen. Each check box is enabled only under its own mode.
            rbMonths.CheckedChanged += (s, e) => { chkCarryOver.Enabled = rbMonths.Checked; chkSideBySide.Enabled = !rbMonths.Checked; };
            // The handler is attached after Checked was set, so it has not run yet; this sets the
            // starting state by hand.
            chkSideBySide.Enabled = false;
            int year = main.getJahr() > 0 ? main.getJahr() : DateTime.Now.Year;
            dtpFrom.Value = new DateTime(year, 1, 1);
            dtpTo.Value = new DateTime(year, 12, 31);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // The same day for both ends is allowed. A start after the end, or no current
                // account, stops here with a hint.
                if (datamodel.CurrentAccount == null || dtpFrom.Value.Date > dtpTo.Value.Date)
                {
                    MessageBoxes.importantImforation(Dictionary.getWord("selecttimerange"));
                    return;
                }
                Export export = new Export();
                // The using disposes the dialog whichever way it is closed.
                using (SaveFileDialog dialog = export.createSaveFileDialog())
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    string file = export.checkFileEnd(dialog.FileName, ".csv");
                    DateTime from = dtpFrom.Value.Date;
                    // Makes the end inclusive: 31 Dec becomes 31 Dec 23:59:59.9999999, so entries
                    // on the last day are exported.
                    DateTime to = dtpTo.Value.Date.AddDays(1).AddTicks(-1);
                    bool done = rbMonths.Checked
                        ? export.exportToCSV(from, to, file, datamodel, chkCarryOver.Checked)
                        : export.exportEntriesListToCSV(from, to, file, datamodel, chkSideBySide.Checked);
                    // On false the form stays open so the user can try again.
                    if (done)
                    {
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the form stays open.
                exceptionHandler.logException("An error occured when exporting: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("exportto");
            lblFrom.Text = Dictionary.getWord("from");
            lblTo.Text = Dictionary.getWord("to");
            rbMonths.Text = Dictionary.getWord("exportmonths");
            chkCarryOver.Text = Dictionary.getWord("carryover");
            rbEntries.Text = Dictionary.getWord("exportentries");
            chkSideBySide.Text = Dictionary.getWord("sidebyside");
            // The button shares its word with the window title.
            btnExport.Text = Dictionary.getWord("exportto");
            btnCancel.Text = Dictionary.getWord("cancel");
        }
    }
}
