/*
 * Base dialog for creating or editing one individual column. It manages the name and the visible
 * and print flags, and derived forms place their own fields in panelSpecific through addRow. A new
 * column is assumed when no property has been set. In that case the OK handler calls
 * createProperty; otherwise it reuses the set column. In both cases it then calls applyTo, copies
 * the common fields and saves through addOrUpdateProperty. After a successful save, Property
 * returns the saved column and the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options.ColumnPropertyManagement
{
    /// <summary>
    /// Base of the forms for one individual column (property) of the data file: its name, whether it is
    /// shown and printed, and what the derived form adds. A new column when no property was set.
    /// </summary>
    public abstract class PropertyForm : MyMicroBalanceForm
    {
        protected ExceptionHandler exceptionHandler;
        protected Form1 main;
        protected Datamodel.Datamodel datamodel;
        /// <summary>
        /// Null for a new column until the save succeeds. Set by setProperty when editing.
        /// </summary>
        protected Property property;

        private Label lblName = new Label();
        private TextBox txtName = new TextBox();
        private CheckBox chkVisible = new CheckBox();
        private CheckBox chkPrint = new CheckBox();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();
        /// <summary>
        /// Holds the controls of the derived form (their place: from y = 0).
        /// </summary>
        protected Panel panelSpecific = new Panel();

        protected PropertyForm(Form1 main, Datamodel.Datamodel dm)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.datamodel = dm;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 270);
            lblName.SetBounds(12, 14, 140, 20);
            txtName.SetBounds(160, 12, 188, 21);
            chkVisible.SetBounds(12, 42, 160, 22);
            chkPrint.SetBounds(180, 42, 168, 22);
            panelSpecific.SetBounds(12, 72, 336, 150);
            btnOk.SetBounds(172, 232, 85, 26);
            btnCancel.SetBounds(263, 232, 85, 26);
            Controls.AddRange(new Control[] { lblName, txtName, chkVisible, chkPrint, panelSpecific, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Cancel closes the modal dialog through its DialogResult, without running the OK
            // handler.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOk.Click += btnOk_Click;
            // A new column starts visible and printed. setProperty overwrites both flags when
            // editing.
            chkVisible.Checked = chkPrint.Checked = true;
        }

        /// <summary>
        /// Adds a label and a control as one row of the derived form's part.
        /// </summary>
        protected void addRow(string key, Control control, int row)
        {
            Label label = new Label();
            // The key is kept in Tag so setLanguageToControls can relabel the row later.
            label.Tag = key;
            label.Text = Dictionary.getWord(key);
            // Example: row 3 puts the control at y = 90 and the label at y = 92, a 2-pixel shift
            // that lines up the label text with the field.
            label.SetBounds(0, row * 30 + 2, 140, 20);
            control.SetBounds(148, row * 30, 188, 21);
            panelSpecific.Controls.Add(label);
            panelSpecific.Controls.Add(control);
        }

        /// <summary>
        /// Shows an existing column for editing.
        /// </summary>
        public void setProperty(Property property)
        {
            // Must be called before ShowDialog. Otherwise the dialog treats the column as new.
            this.property = property;
            txtName.Text = property.Name;
            chkVisible.Checked = property.Visible;
            chkPrint.Checked = property.Print;
            showProperty(property);
        }

        public Property Property
        {
            get { return property; }
        }

        protected abstract void showProperty(Property property);

        /// <summary>
        /// A new column of the form's kind (id and order are set by the constructor), or null when the input is invalid.
        /// </summary>
        protected abstract Property createProperty(string name, int order);

        /// <summary>
        /// Writes the form's own fields into the column; false when the input is invalid.
        /// </summary>
        protected abstract bool applyTo(Property property);

        protected static double parseNumber(string text, double fallback)
        {
            double value;
            // Any number style in the current culture is accepted. Empty or unreadable text
            // returns the fallback instead of throwing.
            return double.TryParse(text.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out value) ? value : fallback;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                string name = txtName.Text.Trim();
                PropertyConfiguration config = datamodel.PropertyConfiguration;
                if (name.Length == 0)
                {
                    MessageBoxes.emptyTextBox();
                    return;
                }
                // An unchanged name on an edited column skips the duplicate check, so saving
                // without renaming does not report the column as a duplicate of itself.
                if ((property == null || !property.Name.Equals(name)) && config.existsPropertyName(name))
                {
                    MessageBoxes.importantImforation(Dictionary.getWord("propertyexists"));
                    return;
                }
                // A new column is ordered last: with 5 columns it gets order 6.
                Property p = property ?? createProperty(name, config.AllPropertiesList.Count + 1);
                // Stops without saving when the derived form rejects its input. It has already
                // shown its own message.
                if (p == null || !applyTo(p))
                {
                    return;
                }
                p.Name = name;
                p.Visible = chkVisible.Checked;
                p.Print = chkPrint.Checked;
                // The property field and the OK result are set only after a successful save, so a
                // failed save leaves the dialog open.
                if (config.addOrUpdateProperty(p, true))
                {
                    property = p;
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the dialog stays open.
                exceptionHandler.logException("An error occured when saving a column: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("property");
            lblName.Text = Dictionary.getWord("name");
            chkVisible.Text = Dictionary.getWord("visible");
            chkPrint.Text = Dictionary.getWord("print");
            btnOk.Text = Dictionary.getWord("ok");
            btnCancel.Text = Dictionary.getWord("cancel");
            // Relabels the rows added by addRow, which are found by their string Tag.
            foreach (Control control in panelSpecific.Controls)
            {
                if (control is Label && control.Tag is string)
                {
                    control.Text = Dictionary.getWord((string)control.Tag);
                }
            }
        }
    }
}
