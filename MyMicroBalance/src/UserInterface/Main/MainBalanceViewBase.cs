/*
 * Builds the balance tab and keeps its sums in step with what the grids show. A top bar holds
 * month navigation, the "show until" date picker, the till-today check box and print buttons;
 * below it sit the income and expenditure grids, and a bottom bar pairs sum captions with amounts.
 * Navigation, date changes and printing are handed to the owning Form1 through its MBVB_ methods.
 * UpdateBalances sums the visible rows of both grids and asks the current account for the total
 * balance. Inline editing runs in two steps: CellBeginEdit decides whether a cell may be edited
 * and sets the shared editing flag, and CellValueChanged saves only while that flag is set,
 * deferring the save with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.MainGrid;
using MyMicroBalance.UserInterface.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// The balance tab: the income and expenditure grids of the selected month side by side, the month with its
    /// previous/next buttons, the "show until" date up to which entries and balances count, and the sums of
    /// income, expenditures, the month's balance and the account's total balance up to that date. Typing into an
    /// editable cell edits the entry in place, a double click opens it.
    /// </summary>
    public class MainBalanceViewBase : UserControl
    {
        /// <summary>
        /// Hidden grid column holding each row's entry id; rows with an empty id are left out of
        /// the sums and can't be edited or opened.
        /// </summary>
        private const string idColumn = "#Id#";
        /// <summary>
        /// Bounds that IncreaseScaleFactor and DecreaseScaleFactor clamp fontSize to; the start
        /// value 8.25 lies between them.
        /// </summary>
        private const float minFontSize = 6f, maxFontSize = 30f;

        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Datamodel.Datamodel datamodel;
        private MainGridHelperClass gridHelper;
        private bool touchmode;
        /// <summary>
        /// True only between an allowed CellBeginEdit and the first value change or end of that
        /// edit. CellValueChanged also fires when values are set in code, for example while the
        /// grids are filled, and this flag keeps those changes from being saved.
        /// </summary>
        private bool editing;
        private float fontSize = 8.25f;

        private WELTATROUltraGrid ultraGrid_Income = new WELTATROUltraGrid();
        private WELTATROUltraGrid ultraGrid_Expenditures = new WELTATROUltraGrid();
        private DateTimePicker dtp_ShowUntil = new DateTimePicker();
        private CheckBox chkBxBalanceTillToday = new CheckBox();
        private Button btnPrevMonth = new Button();
        private Button btnNextMonth = new Button();
        private Button btnPrint = new Button();
        private Button btnPrintPreview = new Button();
        private Label lblMonth = new Label();
        private Label lblShowUntil = new Label();
        private Label lblIncome = new Label();
        private Label lblExpenditures = new Label();
        private Label lblIncomeSum = new Label();
        private Label lblExpendituresSum = new Label();
        private Label lblBalance = new Label();
        private Label lblTotalBalance = new Label();
        /// <summary>
        /// Captions paired by index with AmountLabels: earnings, expenditures, balance and total
        /// balance, in that order.
        /// </summary>
        private Label[] sumCaptions = { new Label(), new Label(), new Label(), new Label() };
        private TableLayoutPanel gridTable = new TableLayoutPanel();
        private FlowLayoutPanel topPanel = new FlowLayoutPanel();
        private FlowLayoutPanel bottomPanel = new FlowLayoutPanel();

        public MainBalanceViewBase(Form1 main, Datamodel.Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.datamodel = datamodel;
            // The helper decides which properties and entries may be edited inline, so it has to
            // exist before any grid event can fire.
            this.gridHelper = new MainGridHelperClass(main.objParameter, datamodel);
            initializeComponent();
            // Runs after the controls are set up and can be called again to relabel them when the
            // language changes.
            setLanguageToControls();
        }

        private void initializeComponent()
        {
            SuspendLayout();
            topPanel.Dock = DockStyle.Top;
            topPanel.Height = 34;
            topPanel.WrapContents = false;
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 30;
            bottomPanel.WrapContents = false;
            btnPrevMonth.Size = btnNextMonth.Size = new Size(30, 26);
            btnPrevMonth.Text = "<";
            btnNextMonth.Text = ">";
            lblMonth.Size = new Size(150, 26);
            lblMonth.TextAlign = ContentAlignment.MiddleCenter;
            // Font here is the control's own font, so the month label is the default font in bold.
            lblMonth.Font = new Font(Font, FontStyle.Bold);
            lblShowUntil.AutoSize = true;
            lblShowUntil.Margin = new Padding(20, 8, 3, 0);
            dtp_ShowUntil.Format = DateTimePickerFormat.Short;
            dtp_ShowUntil.Width = 110;
            chkBxBalanceTillToday.AutoSize = true;
            chkBxBalanceTillToday.Margin = new Padding(10, 6, 3, 0);
            btnPrint.Size = btnPrintPreview.Size = new Size(110, 26);
            btnPrint.Margin = new Padding(20, 3, 3, 3);
            topPanel.Controls.AddRange(new Control[] { btnPrevMonth, lblMonth, btnNextMonth, lblShowUntil, dtp_ShowUntil, chkBxBalanceTillToday, btnPrint, btnPrintPreview });

            // AmountLabels builds a new array on each call, but always of the same four labels.
            // Index i therefore pairs each caption with its amount, and the bottom bar reads
            // caption, amount, caption, amount.
            for (int i = 0; i < AmountLabels.Length; i++)
            {
                sumCaptions[i].AutoSize = AmountLabels[i].AutoSize = true;
                sumCaptions[i].Margin = new Padding(10, 8, 0, 0);
                AmountLabels[i].Margin = new Padding(0, 8, 20, 0);
                bottomPanel.Controls.Add(sumCaptions[i]);
                bottomPanel.Controls.Add(AmountLabels[i]);
            }

            gridTable.Dock = DockStyle.Fill;
            gridTable.ColumnCount = 2;
            gridTable.RowCount = 2;
            gridTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            gridTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            gridTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
            gridTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            lblIncome.Dock = lblExpenditures.Dock = DockStyle.Fill;
            lblIncome.Font = lblExpenditures.Font = new Font(Font, FontStyle.Bold);
            gridTable.Controls.Add(lblIncome, 0, 0);
            gridTable.Controls.Add(lblExpenditures, 1, 0);
            gridTable.Controls.Add(ultraGrid_Income, 0, 1);
            gridTable.Controls.Add(ultraGrid_Expenditures, 1, 1);
            // Both grids share the same handlers; each handler gets the grid from the sender.
            foreach (WELTATROUltraGrid grid in new WELTATROUltraGrid[] { ultraGrid_Income, ultraGrid_Expenditures })
            {
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = false;
                // Editing starts on a keystroke or F2, and CellBeginEdit can still cancel it.
                grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                grid.CellBeginEdit += new DataGridViewCellCancelEventHandler(grid_CellBeginEdit);
                grid.CellValueChanged += new DataGridViewCellEventHandler(grid_CellValueChanged);
                // Ending an edit without a value change clears the flag, so a later change made in
                // code isn't taken for a user edit.
                grid.CellEndEdit += (s, e) => editing = false;
                grid.CellDoubleClick += new DataGridViewCellEventHandler(grid_CellDoubleClick);
            }
            // GridType is passed on when a double click opens an entry, so it opens as income or
            // as expenditure.
            ultraGrid_Income.GridType = GridType.Income;
            ultraGrid_Expenditures.GridType = GridType.Expenditure;

            btnPrevMonth.Click += (s, e) => moveMonth(-1);
            btnNextMonth.Click += (s, e) => moveMonth(1);
            dtp_ShowUntil.ValueChanged += new EventHandler(dtp_ShowUntil_ValueChanged);
            chkBxBalanceTillToday.CheckedChanged += new EventHandler(chkBxBalanceTillToday_CheckedChanged);
            // Both print actions pass whether the carried amount is shown, as showCarriedAmount
            // decides.
            btnPrint.Click += (s, e) => main.MBVB_print(showCarriedAmount());
            btnPrintPreview.Click += (s, e) => main.MBVB_printPrev(showCarriedAmount());

            // The Fill table is added before the docked bars so that the top and bottom bars claim
            // their edges first and the grids take the remaining space.
            Controls.Add(gridTable);
            Controls.Add(bottomPanel);
            Controls.Add(topPanel);
            ResumeLayout(false);
        }

        public void setLanguageToControls()
        {
            lblShowUntil.Text = Dictionary.getWord("showuntil");
            chkBxBalanceTillToday.Text = Dictionary.getWord("balancetilltoday");
            btnPrint.Text = Dictionary.getWord("print");
            btnPrintPreview.Text = Dictionary.getWord("printpreview");
            lblIncome.Text = Dictionary.getWord("earnings");
            lblExpenditures.Text = Dictionary.getWord("expenditures");
            // Keys in the same order as sumCaptions and AmountLabels; each caption gets a trailing
            // colon.
            string[] captions = { "earnings", "expenditures", "balance", "totalbalance" };
            for (int i = 0; i < captions.Length; i++)
            {
                sumCaptions[i].Text = Dictionary.getWord(captions[i]) + ":";
            }
        }

        /// <summary>
        /// The labels showing the sums, each only its amount (the second currency's tool tip reads it).
        /// </summary>
        public Label[] AmountLabels { get { return new Label[] { lblIncomeSum, lblExpendituresSum, lblBalance, lblTotalBalance }; } }

        public WELTATROUltraGrid UltraGrid_Income { get { return ultraGrid_Income; } }

        public WELTATROUltraGrid UltraGrid_Expenditures { get { return ultraGrid_Expenditures; } }

        /// <summary>
        /// Entries after this date are hidden and not counted in the balances.
        /// </summary>
        public DateTimePicker DTP_ShowUntil { get { return dtp_ShowUntil; } }

        /// <summary>
        /// In the current month the balances count up to today instead of the month's last day.
        /// </summary>
        public bool ShowBalanceTillToday { get { return chkBxBalanceTillToday.Checked; } }

        /// <summary>
        /// Touch mode: higher rows and buttons that are easier to hit.
        /// </summary>
        public bool Touchmode
        {
            // Applies the new sizes at once for the current font size.
            set
            {
                touchmode = value;
                applySizes();
            }
        }

        public Color ultraGrid_AlternateRowColor
        {
            set
            {
                // The same colour goes to both grids so alternating rows look alike side by side.
                ultraGrid_Income.AlternatingRowsDefaultCellStyle.BackColor = value;
                ultraGrid_Expenditures.AlternatingRowsDefaultCellStyle.BackColor = value;
            }
        }

        public void paintAllForms(int styleNumber, StyleColors styleColors)
        {
            try
            {
                // styleNumber indexes every colour table of styleColors. A bad index throws, and
                // the exception is logged instead of reaching the caller, which can leave the view
                // partly painted.
                BackColor = styleColors.backgroundColor[styleNumber];
                UiDesigner uiDesigner = new UiDesigner();
                foreach (Button button in new Button[] { btnPrevMonth, btnNextMonth, btnPrint, btnPrintPreview })
                {
                    uiDesigner.flatOpacityButton(button, true, styleColors.btnColor1[styleNumber], styleColors.btnForeColor[styleNumber]);
                }
                foreach (WELTATROUltraGrid grid in new WELTATROUltraGrid[] { ultraGrid_Income, ultraGrid_Expenditures })
                {
                    grid.EnableHeadersVisualStyles = false;
                    grid.ColumnHeadersDefaultCellStyle.BackColor = styleColors.grpxHeaderBgColor[styleNumber];
                    grid.ColumnHeadersDefaultCellStyle.ForeColor = styleColors.lblForeColorHighContrast[styleNumber];
                }
                lblIncome.ForeColor = lblExpenditures.ForeColor = lblMonth.ForeColor = styleColors.lblForeColorHighContrast[styleNumber];
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when painting the balance view: " + e.ToString());
            }
        }

        /// <summary>
        /// Shows the sums of the entries the grids show (the carried amount aside), the month's balance and the
        /// account's total balance up to the "show until" date.
        /// </summary>
        public void UpdateBalances()
        {
            try
            {
                int year = main.getJahr();
                int month = main.getSelectedMonth();
                // The selected month is 1-based, while the localized month name takes a 0-based
                // index, so March (3) looks up index 2.
                lblMonth.Text = year > 0 ? MonthOperations.getLocalizedMonthString(month - 1) + " " + year : string.Empty;
                if (year <= 0)
                {
                    // no file open: no sums
                    foreach (Label label in AmountLabels)
                    {
                        label.Text = string.Empty;
                    }
                    return;
                }
                string symbol = main.objParameter.getFirstSymbol();
                // The sums come from the grid rows, so they cover exactly the entries shown, which
                // excludes those after the "show until" date that the grids hide.
                double income = sumOfGrid(ultraGrid_Income);
                double expenditures = sumOfGrid(ultraGrid_Expenditures);
                // Passes midnight after the chosen day, so every time on that day lies before the
                // bound: 15 March at 14:30 gives 16 March at 00:00. Without an account the total
                // is 0.
                double total = datamodel.CurrentAccount == null ? 0 : datamodel.CurrentAccount.getTotalBalanceUntil(dtp_ShowUntil.Value.Date.AddDays(1));
                lblIncomeSum.Text = new CurrencyClass(income, symbol).ToString();
                lblExpendituresSum.Text = new CurrencyClass(expenditures, symbol).ToString();
                // Expenditures are summed as stored and subtracted here, so income 1200 and
                // expenditures 950 give a balance of 250, shown in green. The two plain sums keep
                // the label's default colour.
                showAmount(lblBalance, income - expenditures, symbol);
                showAmount(lblTotalBalance, total, symbol);
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when updating the balances: " + e.ToString());
            }
        }

        private static void showAmount(Label label, double amount, string symbol)
        {
            label.Text = new CurrencyClass(amount, symbol).ToString();
            // Zero counts as positive and shows in green.
            label.ForeColor = amount < 0 ? Color.Red : Color.Green;
        }

        /// <summary>
        /// The amounts of the shown entry rows of a grid.
        /// </summary>
        private double sumOfGrid(WELTATROUltraGrid grid)
        {
            double sum = 0;
            // The sum stays 0 when there is no property configuration, no amount property, or the
            // grid lacks the amount or id column.
            Property amountProperty = datamodel.PropertyConfiguration == null ? null : datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
            if (amountProperty == null || !grid.Columns.Contains(amountProperty.Name) || !grid.Columns.Contains(idColumn))
            {
                return sum;
            }
            foreach (DataGridViewRow row in ((DataGridView)grid).Rows)
            {
                CurrencyClass amount = row.Cells[amountProperty.Name].Value as CurrencyClass;
                // A row counts only if it is visible, its amount cell holds a CurrencyClass and it
                // has an entry id. A cell holding any other type, such as a plain number, is
                // skipped by the "as" cast.
                if (row.Visible && amount != null && !string.IsNullOrEmpty(Convert.ToString(row.Cells[idColumn].Value)))
                {
                    sum += amount.Value;
                }
            }
            return sum;
        }

        public void IncreaseScaleFactor(int step)
        {
            // Clamped at the top: 8.25 plus a step of 2 gives 10.25, while 29.25 plus 2 stops at
            // 30.
            fontSize = Math.Min(maxFontSize, fontSize + step);
            applySizes();
        }

        public void DecreaseScaleFactor(int step)
        {
            fontSize = Math.Max(minFontSize, fontSize - step);
            applySizes();
        }

        private void applySizes()
        {
            // Row height follows the font: 8.25 × 2.2 = 18.15, truncated to 18, plus 4 gives 22,
            // or plus 16 in touch mode gives 34.
            int rowHeight = (int)(fontSize * 2.2f) + (touchmode ? 16 : 4);
            foreach (WELTATROUltraGrid grid in new WELTATROUltraGrid[] { ultraGrid_Income, ultraGrid_Expenditures })
            {
                grid.Font = new Font(grid.Font.FontFamily, fontSize);
                // The template height covers rows added later; the loop below resizes the rows
                // already present.
                grid.RowTemplate.Height = rowHeight;
                foreach (DataGridViewRow row in ((DataGridView)grid).Rows)
                {
                    row.Height = rowHeight;
                    // A row with its own default font is treated as the highlighted one and gets a
                    // bold copy of the new grid font, so it doesn't keep its old size.
                    if (row.HasDefaultCellStyle && row.DefaultCellStyle.Font != null)
                    {
                        // the highlighted last entry keeps its bold in the new size
                        row.DefaultCellStyle.Font = new Font(grid.Font, FontStyle.Bold);
                    }
                }
            }
            int buttonHeight = touchmode ? 40 : 26;
            // The top bar keeps 8 pixels above the buttons: 34 normally, 48 in touch mode.
            topPanel.Height = buttonHeight + 8;
            foreach (Button button in new Button[] { btnPrevMonth, btnNextMonth, btnPrint, btnPrintPreview })
            {
                button.Height = buttonHeight;
            }
            btnPrevMonth.Width = btnNextMonth.Width = touchmode ? 48 : 30;
        }

        private bool showCarriedAmount()
        {
            // The current account's setting takes precedence; the global parameter is used only
            // when no account is selected.
            return datamodel.CurrentAccount != null ? datamodel.CurrentAccount.ShowBalance : main.objParameter.ShowAmountForwarding;
        }

        private void moveMonth(int months)
        {
            if (main.getJahr() > 0)
            {
                // Starts from the first day of the shown month, so AddMonths never needs to clip a
                // day, and it wraps years: January with -1 becomes December of the previous year.
                main.MBVB_setSelectedDate(new DateTime(main.getJahr(), main.getSelectedMonth(), 1).AddMonths(months));
            }
        }

        private void dtp_ShowUntil_ValueChanged(object sender, EventArgs e)
        {
            // Without an open file or a selected account there is nothing to refill, so the change
            // is ignored.
            if (main.getJahr() > 0 && datamodel.CurrentAccount != null)
            {
                main.MBVB_updateWELTATROUltraGrids(dtp_ShowUntil.Value);
            }
        }

        /// <summary>
        /// Sets the "show until" date to today in the current month, else to the last day of the shown month.
        /// </summary>
        private void chkBxBalanceTillToday_CheckedChanged(object sender, EventArgs e)
        {
            int year = main.getJahr();
            int month = main.getSelectedMonth();
            if (year > 0)
            {
                bool currentMonth = DateTime.Today.Year == year && DateTime.Today.Month == month;
                // Today is used only when the box is checked and the shown month is the current
                // one; any other case gives the month's last day, e.g. 29 for February of a leap
                // year. Assigning a different value raises ValueChanged, which refreshes the grids
                // through dtp_ShowUntil_ValueChanged.
                dtp_ShowUntil.Value = ShowBalanceTillToday && currentMonth ? DateTime.Today : new DateTime(year, month, DateTime.DaysInMonth(year, month));
            }
        }

        private string rowId(WELTATROUltraGrid grid, int rowIndex)
        {
            // Header cells have rowIndex -1 and get null, as do grids without an id column and
            // rows whose id is empty.
            string id = rowIndex >= 0 && grid.Columns.Contains(idColumn) ? Convert.ToString(((DataGridView)grid).Rows[rowIndex].Cells[idColumn].Value) : null;
            return string.IsNullOrEmpty(id) ? null : id;
        }

        /// <summary>
        /// Only cells of properties and entries that allow it are edited in place, and only plain texts, numbers
        /// and amounts.
        /// </summary>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            WELTATROUltraGrid grid = (WELTATROUltraGrid)sender;
            // The Property comes from the layout column's Tag, while the value type comes from the
            // matching grid column.
            Property property = grid.DisplayLayout.Bands[0].Columns[e.ColumnIndex].Tag as Property;
            Type type = grid.Columns[e.ColumnIndex].ValueType;
            string id = rowId(grid, e.RowIndex);
            // Editing is cancelled for columns without a Property, rows without an entry id, value
            // types other than text, double or CurrencyClass, and properties or entries the helper
            // refuses.
            e.Cancel = property == null || id == null
                || !(type == typeof(string) || type == typeof(double) || type == typeof(CurrencyClass))
                || !gridHelper.CheckIfPropertyAllowsInlineEdit(property) || !gridHelper.CheckIfEntryAllowsInlineEdit(id);
            // The flag is set only for edits that go ahead, so a cancelled attempt leaves
            // CellValueChanged ignoring changes.
            editing = !e.Cancel;
        }

        /// <summary>
        /// Stores a value edited in a cell (through the grid's context menu, as its other actions); the grids are
        /// refilled after the edit has ended.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!editing)
            {
                return;
            }
            // Cleared before saving so that one edit leads to at most one save, even if the refill
            // changes values again.
            editing = false;
            WELTATROUltraGrid grid = (WELTATROUltraGrid)sender;
            Property property = grid.DisplayLayout.Bands[0].Columns[e.ColumnIndex].Tag as Property;
            string id = rowId(grid, e.RowIndex);
            object value = ((DataGridView)grid).Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (value is CurrencyClass)
            {
                // Amounts are saved as their plain double, not as the CurrencyClass wrapper the
                // cell displays.
                value = ((CurrencyClass)value).Value;
            }
            GridContextMenuStrip menu = grid.ContextMenuStrip as GridContextMenuStrip;
            // The save runs after the current cell event has returned, so the grids are refilled
            // only once the edit has finished, not while the grid is still inside its value-change
            // handling.
            BeginInvoke((MethodInvoker)delegate
            {
                if (menu != null)
                {
                    menu.FinishItemEdit(id, value, property.Id);
                }
                else
                {
                    main.SaveEditedItem(id, value, property.Id);
                }
            });
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            WELTATROUltraGrid grid = (WELTATROUltraGrid)sender;
            string id = rowId(grid, e.RowIndex);
            GridContextMenuStrip menu = grid.ContextMenuStrip as GridContextMenuStrip;
            // Header double clicks (rowIndex -1) and rows without an id do nothing, as do grids
            // without a GridContextMenuStrip.
            if (id != null && menu != null)
            {
                menu.EditItem(id, grid.GridType);
            }
        }
    }
}
