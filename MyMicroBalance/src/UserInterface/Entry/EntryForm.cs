/*
 * Collects one income or expenditure entry for the current account and saves it. The constructor
 * builds a two-column table of label and input rows. It then loads the lists and the edited
 * entry's values, and finally translates the labels through the keys kept in their Tag. On OK,
 * createEntry checks the input and builds a SingleEntry or RegularEntry from collectValues and
 * createDateRange. btnOk_Click then stores it directly, removes the old entry first, or asks for a
 * time range when a recurring entry changes. Shared state includes the edited entry (null for a
 * new one), the reference date, and the switchingAccount flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Entry
{
    /// <summary>
    /// The entry window: name, amount, category, interval and date of a single or recurring income or
    /// expenditure, its transfer account and the account's visible individual columns. A new entry (entry
    /// null) or a changed one is stored through Account.addOrUpdateEntry; DialogResult.OK when saved.
    /// </summary>
    public class EntryForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Datamodel.Datamodel datamodel;
        /// <summary>
        /// Taken from the edited entry when there is one; the constructor argument is used only for
        /// new entries.
        /// </summary>
        private EntryKind kind;
        private Datamodel.Entry entry;
        /// <summary>
        /// Default date for a new entry, and the reference day at which storeRegularChange splits a
        /// recurring entry.
        /// </summary>
        private DateTime date;
        /// <summary>
        /// The localized word shown as the first interval item. It is a plain string, not a
        /// UiInterval, so selectedInterval maps it to Interval.none, which means a single entry.
        /// </summary>
        private string intervalUnique;
        /// <summary>
        /// Set while code itself changes cmbAccount.SelectedItem, so
        /// cmbAccount_SelectedIndexChanged returns at once instead of treating the change as a user
        /// switch.
        /// </summary>
        private bool switchingAccount;

        private TableLayoutPanel panel = new TableLayoutPanel();
        private ComboBox cmbAccount = new ComboBox();
        private TextBox txtName = new TextBox();
        private TextBox txtAmount = new TextBox();
        private ComboBox cmbCategory = new ComboBox();
        private ComboBox cmbInterval = new ComboBox();
        private DateTimePicker dtpDate = new DateTimePicker();
        private CheckBox chkEndDate = new CheckBox();
        private DateTimePicker dtpEndDate = new DateTimePicker();
        private ListBox lstDates = new ListBox();
        private Button btnAddDate = new Button();
        private Button btnRemoveDate = new Button();
        private ComboBox cmbTransfer = new ComboBox();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();
        /// <summary>
        /// One input per visible, non-math individual column. fillControls writes the entry's
        /// values into these inputs and collectValues reads them back.
        /// </summary>
        private Dictionary<Property, Control> columnControls = new Dictionary<Property, Control>();

        public EntryForm(Form1 main, Datamodel.Datamodel dm, EntryKind kind, Datamodel.Entry entryOrNull, DateTime date)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.datamodel = dm;
            this.kind = entryOrNull == null ? kind : entryOrNull.Kind;
            this.entry = entryOrNull;
            this.date = date;
            intervalUnique = Dictionary.getWord("einmalig");
            // Order matters: fillControls needs the column inputs that initializeComponent
            // creates, and setLanguageToControls needs the labels that already exist.
            initializeComponent();
            fillControls();
            setLanguageToControls();
        }

        /// <summary>
        /// The panel has two columns and places controls in the order they are added, so each call
        /// fills one row, label first. A string Tag is a dictionary key that setLanguageToControls
        /// translates; a null Tag leaves the text the caller sets.
        /// </summary>
        private Label addRow(string key, Control control)
        {
            Label label = new Label();
            label.Tag = key;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            control.Width = 260;
            panel.Controls.Add(label);
            panel.Controls.Add(control);
            return label;
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.ColumnCount = 2;
            panel.AutoSize = true;
            panel.Padding = new Padding(10);
            cmbAccount.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTransfer.DropDownStyle = ComboBoxStyle.DropDownList;
            dtpDate.Format = DateTimePickerFormat.Short;
            dtpEndDate.Format = DateTimePickerFormat.Short;
            lstDates.Height = 80;
            addRow("account", cmbAccount);
            addRow("name", txtName);
            addRow("amount", txtAmount);
            addRow("group", cmbCategory);
            addRow("interval", cmbInterval);
            addRow("date", dtpDate);
            // The end-date checkbox sits in the label column and its picker in the input column,
            // so both share one row.
            panel.Controls.Add(chkEndDate);
            panel.Controls.Add(dtpEndDate);
            addRow("selectdate", lstDates);
            FlowLayoutPanel dateButtons = new FlowLayoutPanel();
            dateButtons.AutoSize = true;
            btnAddDate.Text = "+";
            btnRemoveDate.Text = "-";
            btnAddDate.Width = btnRemoveDate.Width = 40;
            dateButtons.Controls.Add(btnAddDate);
            dateButtons.Controls.Add(btnRemoveDate);
            // An empty label fills the label column so the plus and minus buttons land under the
            // date list.
            panel.Controls.Add(new Label());
            panel.Controls.Add(dateButtons);
            addRow("reference", cmbTransfer);
            // Columns appear in their configured Order; hidden columns and MathProperty columns
            // get no input.
            foreach (Property property in datamodel.PropertyConfiguration.IndividualPropertyList.OrderBy(p => p.Order))
            {
                if (property.Visible && !(property is MathProperty))
                {
                    Control control = createColumnControl(property);
                    columnControls[property] = control;
                    // A null key keeps the column's own name as the label text, because
                    // setLanguageToControls skips labels without a string Tag.
                    addRow(null, control).Text = property.Name;
                }
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);
            panel.Controls.Add(new Label());
            panel.Controls.Add(buttons);
            Controls.Add(panel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Only Cancel closes the dialog by itself. btnOk has no DialogResult, so the form
            // stays open until btnOk_Click sets OK after a successful save.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOk.Click += btnOk_Click;
            cmbInterval.SelectedIndexChanged += (s, e) => updateDateControls();
            chkEndDate.CheckedChanged += (s, e) => dtpEndDate.Enabled = chkEndDate.Checked;
            btnAddDate.Click += btnAddDate_Click;
            btnRemoveDate.Click += (s, e) => { if (lstDates.SelectedIndex >= 0) lstDates.Items.RemoveAt(lstDates.SelectedIndex); };
            cmbAccount.SelectedIndexChanged += cmbAccount_SelectedIndexChanged;
        }

        /// <summary>
        /// DateTime columns get a picker whose checkbox starts unchecked, so an empty date can be
        /// told apart from a chosen one; every other kind gets a text box.
        /// </summary>
        private static Control createColumnControl(Property property)
        {
            SimpleProperty simple = property as SimpleProperty;
            if (simple != null && simple.SimplePropertyKind == SimplePropertyKind.DateTime)
            {
                DateTimePicker picker = new DateTimePicker();
                picker.Format = DateTimePickerFormat.Short;
                picker.ShowCheckBox = true;
                picker.Checked = false;
                return picker;
            }
            return new TextBox();
        }

        /// <summary>
        /// Fills the lists from the current account and shows the entry's values (or the defaults of a new entry).
        /// </summary>
        private void fillControls()
        {
            Account account = datamodel.CurrentAccount;
            if (account.CategoryList.Count == 0)
            {
                // an account without categories (a new file) gets the default category Account.getDefaultCategory looks for
                account.addCategory(Dictionary.getWord("miscellaneous"), "");
            }
            // Guard flag: filling and selecting the account list here must not trigger an account
            // switch.
            switchingAccount = true;
            cmbAccount.Items.Clear();
            cmbAccount.Items.AddRange(datamodel.AccountList.ToArray());
            cmbAccount.SelectedItem = account;
            // The account can be changed only for a new entry, and only when there is more than
            // one account to choose from.
            cmbAccount.Enabled = entry == null && datamodel.AccountList.Count > 1;
            switchingAccount = false;

            cmbCategory.Items.Clear();
            // Categories are sorted by their display text.
            cmbCategory.Items.AddRange(account.getAllCategories().OrderBy(c => c.ToString()).ToArray());
            cmbInterval.Items.Clear();
            cmbInterval.Items.Add(intervalUnique);
            // Interval.none is left out because the first item, the single-entry word, already
            // stands for it.
            foreach (UiInterval uiInterval in datamodel.createUiIntervalCollection())
            {
                if (uiInterval.interval != Interval.none)
                {
                    cmbInterval.Items.Add(uiInterval);
                }
            }
            cmbTransfer.Items.Clear();
            // The empty item comes first and is preselected, so index 0 means no transfer account.
            cmbTransfer.Items.Add(datamodel.getEmptyAccountComboBoxItem());
            cmbTransfer.Items.AddRange(datamodel.getAccountComboBoxList(true).ToArray());
            cmbTransfer.SelectedIndex = 0;

            PropertyConfiguration config = datamodel.PropertyConfiguration;
            Category category = entry == null ? null : entry.getRelatedCategory();
            // A new entry, or an entry without a related category, starts on the account's default
            // category.
            cmbCategory.SelectedItem = category ?? account.getDefaultCategory();
            // Defaults are set before the entry's values: single interval, the given date, and an
            // end date one year after it. An edited entry overwrites only what it has.
            cmbInterval.SelectedIndex = 0;
            dtpDate.Value = date;
            dtpEndDate.Value = date.AddYears(1);
            lstDates.Items.Clear();
            if (entry != null)
            {
                txtName.Text = entry.getName();
                Value amount = entry.getValueByPropertyId(config.getDefaultProperty(DefaultPropertyKind.Amount).Id);
                txtAmount.Text = amount == null ? "" : AmountLocalisation.convertDoubleToUserLocalisation(Convert.ToDouble(amount.ValueObject));
                // The transfer item whose value text equals the entry's TransferAccountId is
                // selected; if none matches, the empty item at index 0 stays selected.
                foreach (object item in cmbTransfer.Items)
                {
                    if (((Datamodel.Helper.ComboBoxTextValuePair)item).Value.ToString() == entry.TransferAccountId)
                    {
                        cmbTransfer.SelectedItem = item;
                    }
                }
                RegularEntry regularEntry = entry as RegularEntry;
                if (entry is SingleEntry)
                {
                    dtpDate.Value = ((SingleEntry)entry).Date;
                }
                else if (regularEntry != null)
                {
                    DateRange range = regularEntry.DateRange;
                    // FindIndex returns -1 when the entry's interval is not in the list. Math.Max
                    // turns that into 0, which selects the single-entry item.
                    cmbInterval.SelectedIndex = Math.Max(0, cmbInterval.Items.Cast<object>().ToList().FindIndex(i => i is UiInterval && ((UiInterval)i).interval == range.Interval));
                    if (range.Kind == DateRangeKind.UnregularList)
                    {
                        // Irregular dates are listed sorted as short date strings; createDateRange
                        // parses these strings back with DateTime.Parse.
                        foreach (DateTime d in range.DateList.OrderBy(d => d))
                        {
                            lstDates.Items.Add(d.ToShortDateString());
                        }
                    }
                    else
                    {
                        dtpDate.Value = range.StartDate;
                        // An end date is shown only for ranges that are not OpenEnd and whose end
                        // year is below 9999; otherwise the checkbox stays unchecked and the
                        // picker keeps its default.
                        chkEndDate.Checked = range.Kind != DateRangeKind.OpenEnd && range.EndDate.Year < 9999;
                        if (chkEndDate.Checked)
                        {
                            dtpEndDate.Value = range.EndDate;
                        }
                    }
                }
                foreach (KeyValuePair<Property, Control> pair in columnControls)
                {
                    Value value = entry.getValueByPropertyId(pair.Key.Id);
                    // A missing value leaves the input at its default: an unchecked picker or an
                    // empty text box.
                    if (value == null || value.ValueObject == null)
                    {
                        continue;
                    }
                    DateTimePicker picker = pair.Value as DateTimePicker;
                    if (picker != null)
                    {
                        DateTime columnDate;
                        // A stored DateTime is used as it is, and text is parsed; text that does
                        // not parse leaves the picker unchecked.
                        if (value.ValueObject is DateTime || DateTime.TryParse(value.ValueObject.ToString(), out columnDate))
                        {
                            picker.Value = value.ValueObject is DateTime ? (DateTime)value.ValueObject : DateTime.Parse(value.ValueObject.ToString());
                            picker.Checked = true;
                        }
                    }
                    else
                    {
                        // Amount columns are shown in the user's number format; all other values
                        // use their ToString text.
                        pair.Value.Text = pair.Key is AmountProperty
                            ? AmountLocalisation.convertDoubleToUserLocalisation(Convert.ToDouble(value.ValueObject))
                            : value.ValueObject.ToString();
                    }
                }
            }
            // Runs last so the enabled state matches the interval and end-date check just loaded.
            updateDateControls();
        }

        private Interval selectedInterval()
        {
            // The single-entry string item, or no selection at all, gives Interval.none.
            return cmbInterval.SelectedItem is UiInterval ? ((UiInterval)cmbInterval.SelectedItem).interval : Interval.none;
        }

        /// <summary>
        /// A single entry enables only the date. A regular interval enables the date, the end-date
        /// checkbox and, if it is checked, the end date. The irregular interval enables only the
        /// date list and its two buttons.
        /// </summary>
        private void updateDateControls()
        {
            bool regular = selectedInterval() != Interval.none;
            bool unregular = selectedInterval() == Interval.unregular;
            dtpDate.Enabled = !unregular;
            chkEndDate.Enabled = regular && !unregular;
            dtpEndDate.Enabled = chkEndDate.Enabled && chkEndDate.Checked;
            lstDates.Enabled = btnAddDate.Enabled = btnRemoveDate.Enabled = unregular;
        }

        private void btnAddDate_Click(object sender, EventArgs e)
        {
            using (DateTimeSelect select = new DateTimeSelect(main, dtpDate.Value))
            {
                // A date whose short-date text is already in the list is ignored, so no duplicates
                // are added.
                if (select.ShowDialog(this) == DialogResult.OK && !lstDates.Items.Contains(select.DateTimeValue.ToShortDateString()))
                {
                    lstDates.Items.Add(select.DateTimeValue.ToShortDateString());
                }
            }
        }

        /// <summary>
        /// Another account for a new entry switches the main window to it; typed values are lost, so the user is asked first.
        /// </summary>
        private void cmbAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            Account account = cmbAccount.SelectedItem as Account;
            // Returns for code-driven changes, an empty selection, or the account that is already
            // loaded.
            if (switchingAccount || account == null || account == datamodel.CurrentAccount)
            {
                return;
            }
            // Only typed name or amount text triggers the question; an empty form switches at
            // once.
            if (txtName.Text.Trim().Length > 0 || txtAmount.Text.Trim().Length > 0)
            {
                using (EntryAccountSwitchForm ask = new EntryAccountSwitchForm(datamodel.CurrentAccount.Name, main.styleColors, main.styleNumber, Icon))
                {
                    if (ask.ShowDialog(this) != DialogResult.OK)
                    {
                        // On refusal the previous account is selected again under the guard, so
                        // this handler does not run again.
                        switchingAccount = true;
                        cmbAccount.SelectedItem = datamodel.CurrentAccount;
                        switchingAccount = false;
                        return;
                    }
                }
            }
            // Loads the chosen account into the datamodel, saves it as the loaded-account
            // parameter and refreshes the main window. fillControls then reads the new
            // CurrentAccount.
            datamodel.loadAccount(account.Id);
            datamodel.Parameter.setParameter(ParameterNames.loadedAccount, account.Id, DateTime.UtcNow);
            main.updateAllControlsAfterSync();
            txtName.Text = "";
            txtAmount.Text = "";
            fillControls();
        }

        /// <summary>
        /// The values the form shows; values of columns it does not show are taken over from the edited entry.
        /// </summary>
        private List<Value> collectValues(double amount, Category category)
        {
            PropertyConfiguration config = datamodel.PropertyConfiguration;
            List<Value> values = new List<Value>();
            if (entry != null)
            {
                // Starts from copies of all the edited entry's values, so columns the form does
                // not show keep their data.
                foreach (Value v in entry.ValueList)
                {
                    values.Add(new Value(v.ValueObject, v.PropertyId));
                }
            }
            // Replaces any value with the same property id, so each property ends up with at most
            // one value.
            Action<string, object> set = (propertyId, value) =>
            {
                values.RemoveAll(v => v.PropertyId == propertyId);
                values.Add(new Value(value, propertyId));
            };
            set(config.getDefaultProperty(DefaultPropertyKind.Name).Id, txtName.Text.Trim());
            set(config.getDefaultProperty(DefaultPropertyKind.Amount).Id, amount);
            set(config.getDefaultProperty(DefaultPropertyKind.Category).Id, category.Id);
            // No Interval value is kept; the interval goes into the DateRange given to
            // RegularEntry instead.
            values.RemoveAll(v => v.PropertyId == config.getDefaultProperty(DefaultPropertyKind.Interval).Id);
            foreach (KeyValuePair<Property, Control> pair in columnControls)
            {
                DateTimePicker picker = pair.Value as DateTimePicker;
                if (picker != null)
                {
                    if (picker.Checked)
                    {
                        set(pair.Key.Id, picker.Value.Date);
                    }
                }
                else if (pair.Value.Text.Trim().Length > 0)
                {
                    object value = pair.Value.Text.Trim();
                    // Amount and Integer columns are parsed as localized numbers. Text that does
                    // not parse throws, and createEntry catches this and reports a false amount.
                    if (pair.Key is AmountProperty || (pair.Key is SimpleProperty && ((SimpleProperty)pair.Key).SimplePropertyKind == SimplePropertyKind.Integer))
                    {
                        value = AmountLocalisation.convertLocalisedStringToDouble(pair.Value.Text.Trim());
                    }
                    set(pair.Key.Id, value);
                }
                else
                {
                    // An emptied text box removes that column's value, including one copied from
                    // the edited entry.
                    values.RemoveAll(v => v.PropertyId == pair.Key.Id);
                }
            }
            return values;
        }

        private DateRange createDateRange()
        {
            Interval interval = selectedInterval();
            if (interval == Interval.unregular)
            {
                // The list strings are parsed back to dates without time and sorted before they
                // build an irregular range.
                return new DateRange(lstDates.Items.Cast<string>().Select(s => DateTime.Parse(s).Date).OrderBy(d => d).ToList());
            }
            // Without a checked end date the range is built with the start date and interval only.
            return chkEndDate.Checked
                ? new DateRange(dtpDate.Value.Date, dtpEndDate.Value.Date, interval)
                : new DateRange(dtpDate.Value.Date, interval);
        }

        /// <summary>
        /// Checks the input and builds the entry: the edited one keeps its id while it stays single or recurring.
        /// </summary>
        private Datamodel.Entry createEntry()
        {
            double amount;
            try
            {
                // The sign is dropped; the entry's kind alone decides income or expenditure. Text
                // that does not parse becomes NaN and is reported below.
                amount = Math.Abs(AmountLocalisation.convertLocalisedStringToDouble(txtAmount.Text.Trim()));
            }
            catch (Exception)
            {
                amount = double.NaN;
            }
            Category category = cmbCategory.SelectedItem as Category;
            // Emptiness is checked before NaN, so a blank amount reports an empty field instead of
            // a false amount.
            if (txtName.Text.Trim().Length == 0 || txtAmount.Text.Trim().Length == 0)
            {
                MessageBoxes.emptyTextBox();
                return null;
            }
            if (double.IsNaN(amount))
            {
                MessageBoxes.falseAmount();
                return null;
            }
            if (category == null)
            {
                MessageBoxes.noGroupSelected();
                return null;
            }
            // An irregular interval needs at least one date in the list.
            if (cmbInterval.SelectedIndex < 0 || (selectedInterval() == Interval.unregular && lstDates.Items.Count == 0))
            {
                MessageBoxes.noIntervallSelected();
                return null;
            }
            // A regular interval with an end date needs the end strictly after the start; an end
            // date equal to the start date is rejected too.
            if (selectedInterval() != Interval.none && selectedInterval() != Interval.unregular && chkEndDate.Checked && dtpEndDate.Value.Date <= dtpDate.Value.Date)
            {
                MessageBoxes.importantImforation(Dictionary.getWord("selecttimerange"));
                return null;
            }
            List<Value> values;
            try
            {
                values = collectValues(amount, category);
            }
            catch (Exception)
            {
                // a column of the amount kind holding no number
                MessageBoxes.falseAmount();
                return null;
            }
            Datamodel.Entry result;
            if (selectedInterval() == Interval.none)
            {
                SingleEntry single = new SingleEntry(values, kind, datamodel);
                single.Date = dtpDate.Value.Date;
                result = single;
            }
            else
            {
                result = new RegularEntry(values, kind, createDateRange(), datamodel);
            }
            // The new object keeps the edited entry's Id, CreationDate and TransferEntryId only
            // when it stays the same type. A switch between single and recurring produces a new
            // entry, and btnOk_Click removes the old one.
            if (entry != null && entry.GetType() == result.GetType())
            {
                result.Id = entry.Id;
                result.CreationDate = entry.CreationDate;
                result.TransferEntryId = entry.TransferEntryId;
            }
            return result;
        }

        private string transferAccountId()
        {
            Datamodel.Helper.ComboBoxTextValuePair item = cmbTransfer.SelectedItem as Datamodel.Helper.ComboBoxTextValuePair;
            // No selection gives the empty Guid as text.
            return item == null ? Guid.Empty.ToString() : item.Value.ToString();
        }

        private bool store(Datamodel.Entry toStore)
        {
            string transferAccount = transferAccountId();
            // The existing transfer entry is passed on only when the same entry keeps the same
            // transfer account; otherwise the empty Guid is passed. Parts that storeRegularChange
            // gives a new Id therefore always get the empty Guid.
            string transferEntry = entry != null && toStore.Id == entry.Id && entry.TransferAccountId == transferAccount
                ? entry.TransferEntryId : Guid.Empty.ToString();
            // addOrUpdateEntry returns the stored id, or null when storing fails; success is
            // judged by that id.
            string id = datamodel.CurrentAccount.addOrUpdateEntry(toStore, true, false, transferAccount, transferEntry, datamodel.Parameter.getEntryTransferType());
            if (id != null)
            {
                main.setLastInsertedEntryID(id);
            }
            return id != null;
        }

        private bool remove(Datamodel.Entry toRemove)
        {
            bool deleted = datamodel.CommonDatasource.deleteEntry(datamodel.CurrentAccount.Id, toRemove, datamodel, false, true);
            // After a recurring entry is deleted, the account's regular entries are loaded again.
            if (deleted && toRemove is RegularEntry)
            {
                datamodel.CurrentAccount.loadRegularEntries();
            }
            return deleted;
        }

        /// <summary>
        /// Stores the changed recurring entry for the time range the user chooses: all of it, up to the date,
        /// from the date on, or only the date (which becomes a single entry).
        /// </summary>
        private bool storeRegularChange(RegularEntry original, RegularEntry changed)
        {
            ChangeRegEntryResult scope;
            using (RegularEntryChanges dialog = new RegularEntryChanges(main, date, RegularEntryChangeKind.Edit))
            {
                // The dialog's chosen scope is read after it closes; any scope not handled below
                // stores nothing and returns false, so the form stays open.
                dialog.ShowDialog(this);
                scope = dialog.Result;
            }
            RegularEntry old = (RegularEntry)original.deepCopy(false);
            switch (scope)
            {
                case ChangeRegEntryResult.ChangeFullTime:
                    return store(changed);
                case ChangeRegEntryResult.ChangeFromToday:
                    // Example for reference day D: the copy of the original ends on D-1, and the
                    // changed entry, with a fresh Id, starts on D.
                    old.cutAllDateTimesToEndAt(date.AddDays(-1));
                    changed.Id = Guid.NewGuid().ToString();
                    changed.cutAllDateTimesToStartAt(date);
                    // && stops at the first failed store, so the second part is not stored after a
                    // failure.
                    return store(old) && store(changed);
                case ChangeRegEntryResult.ChangeUntilToday:
                    // Mirror of the case above: the original copy starts on D+1, and the changed
                    // entry, with a fresh Id, ends on D.
                    old.cutAllDateTimesToStartAt(date.AddDays(1));
                    changed.Id = Guid.NewGuid().ToString();
                    changed.cutAllDateTimesToEndAt(date);
                    return store(old) && store(changed);
                case ChangeRegEntryResult.ChangeOnlyToday:
                    // Splits the original into three parts: one copy ending on D-1, another
                    // starting on D+1, and a single entry on D that carries the changed values.
                    RegularEntry rest = (RegularEntry)original.deepCopy(true);
                    old.cutAllDateTimesToEndAt(date.AddDays(-1));
                    rest.cutAllDateTimesToStartAt(date.AddDays(1));
                    SingleEntry single = new SingleEntry(changed.ValueList, kind, datamodel);
                    single.Date = date.Date;
                    return store(old) && store(rest) && store(single);
                default:
                    return false;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                Datamodel.Entry result = createEntry();
                if (result == null)
                {
                    return;
                }
                bool saved;
                // Recurring to recurring asks for a time range. A change between single and
                // recurring deletes the old entry before storing the new one. New entries and
                // single-to-single changes are stored directly.
                if (entry is RegularEntry && result is RegularEntry)
                {
                    saved = storeRegularChange((RegularEntry)entry, (RegularEntry)result);
                }
                else if (entry != null && entry.GetType() != result.GetType())
                {
                    saved = remove(entry) && store(result);
                }
                else
                {
                    saved = store(result);
                }
                if (saved)
                {
                    // OK is set only after a successful save; on failure the form stays open with
                    // the user's input.
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the form stays open.
                exceptionHandler.logException("An error occured when saving an entry: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            try
            {
                // The title joins the translated kind and either "new" or "edit", depending on
                // whether an entry was passed in.
                Text = Dictionary.getWord(kind == EntryKind.Income ? "earnings" : "expenditures") + " - " + Dictionary.getWord(entry == null ? "new" : "edit");
                foreach (Control control in panel.Controls)
                {
                    // Only labels with a string Tag are translated. Column labels and the empty
                    // spacer labels have no Tag and keep their text.
                    if (control is Label && control.Tag is string)
                    {
                        control.Text = Dictionary.getWord((string)control.Tag);
                    }
                }
                chkEndDate.Text = Dictionary.getWord("enddate");
                btnOk.Text = Dictionary.getWord("ok");
                btnCancel.Text = Dictionary.getWord("cancel");
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when setting language to the entry form: " + ex.ToString());
            }
        }
    }
}
