/*
 * Provides a reusable dialog for entering a new entry (name, amount, date, group, interval) into
 * the year object set through setJahr, or for editing one passed to editIncome. The main window
 * Form1 supplies the selected year and month, the button painting and the list refresh.
 * resetFields limits the date picker to that year and refills both combo boxes from aktJahr. Save
 * runs checkAllFields, then hands the values to aktJahr.addAusgang and reports the returned id to
 * the main window. Closing never disposes the form; it is hidden and reset so the same instance
 * can be shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Datamodel.Model;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.UserInput;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.Graphic;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Entry
{
    /// <summary>
    /// Zusammenfassung für OutcomeForm.
    /// </summary>
    public class OutcomeForm : FadingForm
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private AutoCompleteTextBox nameTxtBx;

        private System.Windows.Forms.TextBox amountTxtBx;
        private System.Windows.Forms.Button saveBtn;
        private System.Windows.Forms.Button resetBtn;
        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.Label label7;
        public string monat = null;
        /// <summary>
        /// Year model that supplies groups, intervals and autocomplete names and receives saved
        /// entries; until setJahr is called it is null and resetFields skips refilling the combo
        /// boxes.
        /// </summary>
        public Jahr aktJahr = null;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private Form1 main;
        /// <summary>
        /// Id of the entry being edited, passed to addAusgang; resetFields sets it back to null for
        /// a new entry.
        /// </summary>
        private string id = null;
        /// <summary>
        /// Set to -1 by resetFields and to 1 by editIncome; passed to addAusgang and also part of
        /// the condition for the confirmation dialog on save.
        /// </summary>
        private int posNumber = -1;
        private DateTime objDateTime;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox groupCbx;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox intervallCbx;
        private Parameter param;
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// When checked, a successful save also hides the form.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox1;
        private System.ComponentModel.Container components = null;

        //----------
        // METHODS
        //----------

        public OutcomeForm(Form1 m, Parameter parameter)
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            // main is assigned before InitializeComponent because colorizeButtons, called right
            // after it, paints through main.
            exceptionHandler = ExceptionHandler.getInstance();
            main = m;

            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();
            colorizeButtons();

            // param is only set here, after colorizeButtons, so resetFields, which reads param,
            // must not run before the constructor has finished.
            param = parameter;
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutcomeForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nameTxtBx = new MyMicroBalance.UserInterface.Forms.AutoCompleteTextBox();
            this.amountTxtBx = new System.Windows.Forms.TextBox();
            this.saveBtn = new System.Windows.Forms.Button();
            this.resetBtn = new System.Windows.Forms.Button();
            this.closeBtn = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupCbx = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.intervallCbx = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Betrag:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // nameTxtBx
            // 
            this.nameTxtBx.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.nameTxtBx.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.nameTxtBx.Location = new System.Drawing.Point(64, 8);
            this.nameTxtBx.MaxLength = 100;
            this.nameTxtBx.Name = "nameTxtBx";
            this.nameTxtBx.Size = new System.Drawing.Size(200, 20);
            this.nameTxtBx.TabIndex = 1;
            this.nameTxtBx.Enter += new System.EventHandler(this.nameTxtBx_Enter);
            this.nameTxtBx.Leave += new System.EventHandler(this.nameTxtBx_Leave);
            // 
            // amountTxtBx
            // 
            this.amountTxtBx.Location = new System.Drawing.Point(64, 40);
            this.amountTxtBx.MaxLength = 11;
            this.amountTxtBx.Name = "amountTxtBx";
            this.amountTxtBx.Size = new System.Drawing.Size(152, 20);
            this.amountTxtBx.TabIndex = 2;
            // 
            // saveBtn
            // 
            this.saveBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveBtn.Location = new System.Drawing.Point(280, 8);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(72, 24);
            this.saveBtn.TabIndex = 6;
            this.saveBtn.Text = "Speichern";
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // resetBtn
            // 
            this.resetBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.resetBtn.Location = new System.Drawing.Point(360, 8);
            this.resetBtn.Name = "resetBtn";
            this.resetBtn.Size = new System.Drawing.Size(72, 24);
            this.resetBtn.TabIndex = 7;
            this.resetBtn.Text = "Reset";
            this.resetBtn.Click += new System.EventHandler(this.resetBtn_Click);
            // 
            // closeBtn
            // 
            this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeBtn.Location = new System.Drawing.Point(440, 8);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(72, 24);
            this.closeBtn.TabIndex = 8;
            this.closeBtn.Text = "Schließen";
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(216, 40);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(64, 24);
            this.label7.TabIndex = 15;
            this.label7.Text = "€      am:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(280, 40);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(184, 20);
            this.dateTimePicker1.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(480, 48);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 16);
            this.label3.TabIndex = 17;
            this.label3.Text = "Gruppe:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // groupCbx
            // 
            this.groupCbx.Location = new System.Drawing.Point(64, 72);
            this.groupCbx.Name = "groupCbx";
            this.groupCbx.Size = new System.Drawing.Size(152, 21);
            this.groupCbx.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(224, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 24);
            this.label4.TabIndex = 19;
            this.label4.Text = "Intervall:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // intervallCbx
            // 
            this.intervallCbx.Location = new System.Drawing.Point(280, 72);
            this.intervallCbx.Name = "intervallCbx";
            this.intervallCbx.Size = new System.Drawing.Size(184, 21);
            this.intervallCbx.TabIndex = 5;
            this.intervallCbx.Text = "Intervall...";
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(8, 104);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(488, 24);
            this.checkBox1.TabIndex = 22;
            this.checkBox1.Text = "Fenster bei Klick auf \"Speichern\" automatisch schließen.";
            // 
            // OutcomeForm
            // 
            this.AcceptButton = this.saveBtn;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.closeBtn;
            this.ClientSize = new System.Drawing.Size(522, 130);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.intervallCbx);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupCbx);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.resetBtn);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this.amountTxtBx);
            this.Controls.Add(this.nameTxtBx);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "OutcomeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ausgabe";
            this.TopMost = true;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.Load += new System.EventHandler(this.OutcomeForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        //---------------------
        // EVENT METHODS & CO.
        //---------------------

        private void colorizeButtons()
        {
            // A painting failure is only logged and does not stop construction of the form.
            try
            {
                main.paintOnButton(this.saveBtn, true);
                main.paintOnButton(this.resetBtn, true);
                main.paintOnButton(this.closeBtn, true);
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when colorizing control: " + e.ToString());
            }
        }

        /// <summary>
        /// Clears the inputs and prepares the form for a new entry in the year currently chosen in
        /// the main window; called on reset, close, after save and before editing.
        /// </summary>
        public void resetFields()
        {
            try
            {
                this.nameTxtBx.Text = "";
                this.amountTxtBx.Text = "";
                this.label7.Text = param.getFirstSymbol();
                this.id = null;
                // The range follows the year currently selected in the main window.
                this.dateTimePicker1.MinDate = DateTimePicker.MinimumDateTime;
                // MinDate was reset first because DateTimePicker rejects a MaxDate below MinDate:
                // switching from 2024 to 2023 with MinDate still 2024-01-01 would make 2023-12-31
                // throw.
                this.dateTimePicker1.MaxDate = new DateTime(main.getJahr(), 12, 31);
                this.dateTimePicker1.MinDate = new DateTime(main.getJahr(), 1, 1);
                this.dateTimePicker1.Value = new DateTime(main.getJahr(), (DateTime.Now.Month), DateTime.Now.Day);
                // If the month picked in main.comboBox1 (index 0 is January) differs from today's
                // month, the date jumps to the first of that month, e.g. index 5 gives 1 June;
                // otherwise today's month and day in the selected year are used.
                if ((main.getJahr() != 0) && (!((DateTime.Now.Month) == (main.comboBox1.SelectedIndex + 1))))
                {
                    this.dateTimePicker1.Value = new DateTime(main.getJahr(), (main.comboBox1.SelectedIndex + 1), 1);
                }
                else
                {
                    this.dateTimePicker1.Value = new DateTime(main.getJahr(), (DateTime.Now.Month), DateTime.Now.Day);
                }
                this.posNumber = -1;
                // setLanguageToControls refills both combo boxes itself, after retranslating the
                // labels.
                if (aktJahr != null)
                {
                    fillComboBoxGruppe();
                    fillComboBoxIntervall();
                    setLanguageToControls();
                }
                label1.TabIndex = 1;
            }
            catch (Exception e)
            {
                // An exception aborts the remaining steps and is only logged, so later fields keep
                // their previous values.
                exceptionHandler.logException("An error occured when resetting control: " + e.ToString());
            }
        }

        private void closeBtn_Click(object sender, System.EventArgs e)
        {
            // Hiding instead of closing keeps the instance, its year and its autocomplete list for
            // the next use.
            Hide();
            resetFields();
        }

        private void resetBtn_Click(object sender, System.EventArgs e)
        {
            resetFields();
        }

        private void saveBtn_Click(object sender, System.EventArgs e)
        {
            string neueID = null;
            try
            {
                if (checkAllFields())
                {
                    // The dialog's answer only changes the last addAusgang argument: Yes passes
                    // true, No passes false.
                    if ((this.id == null) && (!intervallCbx.Text.Equals(aktJahr.intervall[0])) && (posNumber != -1))
                    {
                        if (System.Windows.Forms.MessageBox.Show(Dictionary.getWord("inoutformfixentrywarning"), Dictionary.getWord("attention"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Group and interval are looked up by index in aktJahr's lists, so the
                            // untranslated names are stored even though the combo boxes show
                            // translated text; this relies on the fill methods keeping the list
                            // order.
                            neueID = aktJahr.addAusgang(id, nameTxtBx.Text, aktJahr.gruppen[groupCbx.SelectedIndex].ToString(), AmountLocalisation.convertLocalisedStringToDouble(amountTxtBx.Text),
                                aktJahr.intervall[(intervallCbx.SelectedIndex)].ToString(), dateTimePicker1.Value, posNumber, false, true);
                        }
                        else
                        {
                            neueID = aktJahr.addAusgang(id, nameTxtBx.Text, aktJahr.gruppen[groupCbx.SelectedIndex].ToString(), AmountLocalisation.convertLocalisedStringToDouble(amountTxtBx.Text),
                                aktJahr.intervall[(intervallCbx.SelectedIndex)].ToString(), dateTimePicker1.Value, posNumber, false, false);
                        }
                    }
                    else
                    {
                        neueID = aktJahr.addAusgang(id, nameTxtBx.Text, aktJahr.gruppen[groupCbx.SelectedIndex].ToString(), AmountLocalisation.convertLocalisedStringToDouble(amountTxtBx.Text),
                                aktJahr.intervall[(intervallCbx.SelectedIndex)].ToString(), dateTimePicker1.Value, posNumber, false, false);
                    }
                    // The id returned by addAusgang is handed to the main window before its lists
                    // are refreshed.
                    main.setLastInsertedEntryID(neueID);
                    main.updateIncomeOutcomeListViews(true);
                    if (checkBox1.Checked == true)
                    {
                        Hide();
                    }
                    // The fields are reset whether or not the form was hidden, so a following
                    // entry starts blank.
                    resetFields();
                    posNumber = -1;
                }
            }
            catch (Exception ex)
            {
                // On failure the form stays as it is, with the user's input still in place.
                exceptionHandler.logException("An error occured when saving users input: " + ex.ToString());
            }
        }

        private void nameTxtBx_Enter(object sender, System.EventArgs e)
        {
            // While the name box has focus, pressing Enter does not press the save button;
            // nameTxtBx_Leave restores it.
            this.AcceptButton = null;
        }

        private void nameTxtBx_Leave(object sender, System.EventArgs e)
        {
            this.AcceptButton = this.saveBtn;
        }

        /// <summary>
        /// Only stores the reference; the combo boxes are refilled by the next resetFields, and the
        /// load handler needs it set before the form is first shown.
        /// </summary>
        public void setJahr(Jahr j)
        {
            this.aktJahr = j;
        }

        public void setMain(Form1 f)
        {
            main = f;
        }

        /// <summary>
        /// Checks run in a fixed order (name and amount filled, group, interval, amount format);
        /// the first failure shows its message and returns false.
        /// </summary>
        private bool checkAllFields()
        {
            bool ok = true;
            try
            {
                if ((CheckUserInput.isEmptyString(nameTxtBx.Text)) || (CheckUserInput.isEmptyString(amountTxtBx.Text)))
                {
                    ok = false;
                    MessageBoxes.emptyTextBox();
                    return ok;
                }
                if (((groupCbx.SelectedItem) == null))
                {
                    // A group typed in but not in the list may be created: on Yes it is added to
                    // aktJahr, the main window refreshes its categories, and the combo box selects
                    // it by text.
                    if ((!CheckUserInput.isEmptyString(groupCbx.Text))
                        && (MessageBox.Show(Dictionary.getWord("inoutformcreatenewgroup"), Dictionary.getWord("attention"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                == DialogResult.Yes))
                    {
                        String gruppe = groupCbx.Text;
                        aktJahr.addNewGroup(gruppe);
                        main.refreshAllCategories();
                        groupCbx.SelectedIndex = groupCbx.Items.IndexOf(gruppe);
                    }
                    else
                    {
                        ok = false;
                        MessageBoxes.noGroupSelected();
                        return ok;
                    }
                }
                if (((intervallCbx.SelectedItem) == null))
                {
                    ok = false;
                    MessageBoxes.noIntervallSelected();
                    return ok;
                }
                if (!CheckUserInput.isEmptyString(amountTxtBx.Text))
                {
                    // The amount is written back without blanks, so the saved value is parsed from
                    // the cleaned text.
                    amountTxtBx.Text = ModifyUserInput.deleteBlanks(amountTxtBx.Text);
                    if (!CheckUserInput.checkAmount(amountTxtBx.Text))
                    {
                        ok = false;
                        MessageBoxes.falseAmount();
                        return ok;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is logged and ok, still true because every failed check returns
                // early, is returned.
                exceptionHandler.logException("An error occured while trying to check users input: " + e.ToString());
            }

            return ok;
        }

        /// <summary>
        /// Load runs only before the first showing; since the form is hidden rather than closed,
        /// the autocomplete list set here is loaded once, while resetFields adjusts the date range
        /// later.
        /// </summary>
        private void OutcomeForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                this.dateTimePicker1.MinDate = new DateTime(main.getJahr(), 1, 1);
                this.dateTimePicker1.MaxDate = new DateTime(main.getJahr(), 12, 31);
                this.Focus();
                label1.Focus();
                label1.TabIndex = 1;
                // Needs aktJahr already set; otherwise the exception is caught and logged and no
                // names are suggested.
                this.nameTxtBx.setAutoCompleteCustomSource(aktJahr.getAutoCompleteNameList());
            }
            catch (Exception er)
            {
                exceptionHandler.logException("An error occured on loading control: " + er.ToString());
            }
        }

        /// <summary>
        /// Loads an existing entry for editing; resetFields runs first so the combo boxes are
        /// filled before the entry's group and interval are looked up.
        /// </summary>
        public void editIncome(Ausgang a)
        {
            try
            {
                this.resetFields();
                this.id = a.id;
                this.nameTxtBx.Text = a.name;
                this.amountTxtBx.Text = AmountLocalisation.convertDoubleToUserLocalisation(a.betrag);
                this.posNumber = 1;
                // The month name stored on the entry is turned into its number, so the date is
                // rebuilt from year, month and day.
                this.objDateTime = new DateTime(a.jahr, MonthOperations.getMonthNumber(a.monat), a.tag);
                this.dateTimePicker1.Value = objDateTime;

                // The translated "Sonstiges" is picked as a fallback. A match for a.gruppe ends
                // the search, so it always takes precedence over the fallback.
                for (int i = 0; i < this.groupCbx.Items.Count; i++)
                {
                    if (this.groupCbx.Items[i].Equals(a.gruppe))
                    {
                        this.groupCbx.SelectedIndex = i;
                        break;
                    }
                    else if (this.groupCbx.Items[i].Equals(Dictionary.getWord("Sonstiges")))
                    {
                        this.groupCbx.SelectedIndex = i;
                    }
                }
                // The stored interval is translated before comparing; if nothing matches, the
                // first interval set by fillComboBoxIntervall stays selected.
                for (int i = 0; i < this.intervallCbx.Items.Count; i++)
                {
                    if (this.intervallCbx.Items[i].Equals(Dictionary.getWord(a.haeufigkeit)))
                    {
                        this.intervallCbx.SelectedIndex = i;
                    }
                }
                this.Update();
                // Shown non-modally, so the user can keep working in the main window.
                this.Show();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when editing an entry: " + e.ToString());
            }
        }

        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the form alive; the window is only hidden and reset, as
            // with the close button.
            e.Cancel = true;
            Hide();
            resetFields();

        }

        /// <summary>
        /// Only the group "Sonstiges" is shown translated; the others appear as stored, in list
        /// order, so a combo index equals an index into aktJahr.gruppen.
        /// </summary>
        public void fillComboBoxGruppe()
        {
            try
            {
                this.groupCbx.Items.Clear();
                for (int i = 0; i < aktJahr.gruppen.Count; i++)
                {
                    if (aktJahr.gruppen[i].Equals("Sonstiges"))
                    {
                        this.groupCbx.Items.Add(Dictionary.getWord("Sonstiges"));
                    }
                    else
                    {
                        this.groupCbx.Items.Add(aktJahr.gruppen[i]);
                        // Runs only for groups other than "Sonstiges", so the first item ends up
                        // selected unless every group is "Sonstiges".
                        this.groupCbx.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when filling comboBox for categories: " + e.ToString());
            }
        }

        /// <summary>
        /// Every interval is shown translated, in list order, and the first is selected whenever
        /// the list is not empty.
        /// </summary>
        private void fillComboBoxIntervall()
        {
            try
            {
                this.intervallCbx.Items.Clear();
                for (int i = 0; i < aktJahr.intervall.Count; i++)
                {
                    this.intervallCbx.Items.Add(Dictionary.getWord(aktJahr.intervall[i].ToString()));
                    this.intervallCbx.SelectedIndex = 0;
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when filling comboBox for intervals: " + e.ToString());
            }
        }

        /// <summary>
        /// Retranslates the title, buttons and labels, then refills both combo boxes so their
        /// translated entries follow the current language; the combo selections are reset to the
        /// first item.
        /// </summary>
        public override void setLanguageToControls()
        {
            try
            {
                this.Text = Dictionary.getWord("expenditures");
                this.saveBtn.Text = Dictionary.getWord("save");
                this.resetBtn.Text = Dictionary.getWord("reset");
                this.closeBtn.Text = Dictionary.getWord("close");
                this.label1.Text = Dictionary.getWord("name");
                this.label2.Text = Dictionary.getWord("amount");
                this.label3.Text = Dictionary.getWord("group");
                this.label4.Text = Dictionary.getWord("interval");
                this.checkBox1.Text = Dictionary.getWord("closewindowbyclick");
                fillComboBoxGruppe();
                fillComboBoxIntervall();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured while setting the language to this control: " + e.ToString());
            }
        }

    }
}
