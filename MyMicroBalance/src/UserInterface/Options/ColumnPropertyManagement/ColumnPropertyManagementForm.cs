/*
 * Lists every column of the loaded data file with its kind and its visible and print flags. It
 * starts the dialogs that create or edit individual columns, and it writes the flags and the
 * column order straight into the property configuration. Every change goes through changed. That
 * method refills the list, selects the same column again by Id and lets the main window update its
 * property controls. The filling flag separates changes made by the code to the check boxes from
 * clicks by the user. The form is shown non-modally, while the column dialogs run modally on top
 * of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options.ColumnPropertyManagement
{
    /// <summary>
    /// The columns (properties) of the data file in their order: new individual columns of the three kinds,
    /// editing them (through the forms PropertyFormCreator makes), showing, printing and moving any column.
    /// </summary>
    public class ColumnPropertyManagementForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Datamodel.Datamodel datamodel;

        private ListView lvwColumns = new ListView();
        private ComboBox cmbNewKind = new ComboBox();
        private Button btnNew = new Button();
        private Button btnEdit = new Button();
        private Button btnUp = new Button();
        private Button btnDown = new Button();
        private CheckBox chkVisible = new CheckBox();
        private CheckBox chkPrint = new CheckBox();
        private Button btnClose = new Button();
        /// <summary>
        /// True while the list or the check boxes are being set by the code. storeFlags then
        /// ignores the CheckedChanged events, which would otherwise write the same flags back and
        /// refill the list from inside the refill.
        /// </summary>
        private bool filling;

        public ColumnPropertyManagementForm(Form1 main, Datamodel.Datamodel dm)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.datamodel = dm;
            initializeComponent();
            setLanguageToControls();
            fillColumns(null);
            // Non-modal: the constructor returns while the form stays open.
            Show();
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(520, 320);
            lvwColumns.View = View.Details;
            lvwColumns.FullRowSelect = true;
            lvwColumns.HideSelection = false;
            lvwColumns.MultiSelect = false;
            lvwColumns.Columns.Add("", 140);
            lvwColumns.Columns.Add("", 100);
            lvwColumns.Columns.Add("", 55);
            lvwColumns.Columns.Add("", 55);
            // The four columns (name, kind, visible, print) add up to 350 pixels, which fits the
            // list's width of 360.
            lvwColumns.SetBounds(12, 12, 360, 296);
            cmbNewKind.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNewKind.SetBounds(382, 12, 126, 21);
            btnNew.SetBounds(382, 40, 126, 26);
            btnEdit.SetBounds(382, 80, 126, 26);
            btnUp.SetBounds(382, 112, 60, 26);
            btnDown.SetBounds(448, 112, 60, 26);
            btnUp.Text = "▲";
            btnDown.Text = "▼";
            chkVisible.SetBounds(382, 146, 126, 22);
            chkPrint.SetBounds(382, 172, 126, 22);
            btnClose.SetBounds(382, 282, 126, 26);
            Controls.AddRange(new Control[] { lvwColumns, cmbNewKind, btnNew, btnEdit, btnUp, btnDown, chkVisible, chkPrint, btnClose });
            CancelButton = btnClose;
            btnClose.Click += (s, e) => Close();
            btnNew.Click += btnNew_Click;
            // Double-click and the Edit button share editSelected. Double-click ignores the
            // button's Enabled state, so editSelected repeats the kind check itself.
            btnEdit.Click += (s, e) => editSelected();
            lvwColumns.DoubleClick += (s, e) => editSelected();
            btnUp.Click += (s, e) => move(-1);
            btnDown.Click += (s, e) => move(1);
            lvwColumns.SelectedIndexChanged += (s, e) => showSelected();
            chkVisible.CheckedChanged += (s, e) => storeFlags();
            chkPrint.CheckedChanged += (s, e) => storeFlags();
        }

        private Property selectedProperty()
        {
            // Each list item carries its Property in Tag, set by fillColumns.
            return lvwColumns.SelectedItems.Count == 0 ? null : lvwColumns.SelectedItems[0].Tag as Property;
        }

        private static string kindWord(Property property)
        {
            // Uses the same three word keys that setLanguageToControls puts into cmbNewKind.
            return Dictionary.getWord(property is MathProperty ? "MathProperty" : property is AmountProperty ? "AmountProperty" : "SimpleProperty");
        }

        private void fillColumns(Property select)
        {
            filling = true;
            lvwColumns.Items.Clear();
            // With no data file loaded, the list stays empty and showSelected disables every
            // action.
            if (datamodel.PropertyConfiguration != null)
            {
                foreach (Property property in datamodel.PropertyConfiguration.AllPropertiesList)
                {
                    ListViewItem item = lvwColumns.Items.Add(property.Name);
                    item.SubItems.Add(kindWord(property));
                    item.SubItems.Add(property.Visible ? "✓" : "");
                    item.SubItems.Add(property.Print ? "✓" : "");
                    item.Tag = property;
                    // Default columns are greyed. They can be shown, printed and moved, but not
                    // edited.
                    if (property.Kind == PropertyKind.DefaultProperty)
                    {
                        item.ForeColor = SystemColors.GrayText;
                    }
                    // Matches by Id, so the selection survives even when the refreshed
                    // configuration holds a different object for the same column.
                    if (select != null && property.Id == select.Id)
                    {
                        item.Selected = true;
                    }
                }
            }
            filling = false;
            // Called even when nothing is selected, so the buttons and check boxes match the new
            // list.
            showSelected();
        }

        private void showSelected()
        {
            Property property = selectedProperty();
            filling = true;
            // Up, down and both flags work on any selected column. Edit is limited below to
            // individual columns.
            chkVisible.Enabled = chkPrint.Enabled = btnUp.Enabled = btnDown.Enabled = property != null;
            btnEdit.Enabled = property != null && property.Kind == PropertyKind.IndividualProperty;
            // Null-safe: with no selection, both boxes show unchecked under the filling guard.
            chkVisible.Checked = property != null && property.Visible;
            chkPrint.Checked = property != null && property.Print;
            filling = false;
        }

        private void changed(Property select)
        {
            // Refills first, so the main window updates after the list already shows the stored
            // state.
            fillColumns(select);
            main.updatePropertyControlsAfterSync();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            try
            {
                if (datamodel.PropertyConfiguration == null || cmbNewKind.SelectedItem == null)
                {
                    return;
                }
                // The factory receives the localised display text of the chosen kind. A null form
                // means no dialog is shown.
                using (PropertyForm form = PropertyFormCreator.createPropertyForm(cmbNewKind.SelectedItem.ToString(), main, datamodel))
                {
                    if (form != null && form.ShowDialog(this) == DialogResult.OK)
                    {
                        // form.Property is the column the dialog saved, so the new column ends up
                        // selected.
                        changed(form.Property);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the management form stays open.
                exceptionHandler.logException("An error occured when adding a column: " + ex.ToString());
            }
        }

        private void editSelected()
        {
            try
            {
                Property property = selectedProperty();
                if (property == null || property.Kind != PropertyKind.IndividualProperty)
                {
                    return;
                }
                using (PropertyForm form = PropertyFormCreator.createPropertyForm(property, main, datamodel))
                {
                    if (form != null)
                    {
                        // setProperty must come before ShowDialog, so the dialog opens with the
                        // column's current values rather than the defaults for a new one.
                        form.setProperty(property);
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            // The dialog has edited this same object, so selecting it by Id keeps
                            // the selection on it.
                            changed(property);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when editing a column: " + ex.ToString());
            }
        }

        private void storeFlags()
        {
            Property property = selectedProperty();
            // Skips changes made by the code under the filling flag, and clicks made with nothing
            // selected.
            if (filling || property == null)
            {
                return;
            }
            // Both check boxes call this method, so both flags are written on every change, not
            // only the one that was clicked.
            property.Visible = chkVisible.Checked;
            property.Print = chkPrint.Checked;
            // The column is saved before changed refills the list, so the list shows the stored
            // flags.
            datamodel.PropertyConfiguration.addOrUpdateProperty(property, true);
            changed(property);
        }

        /// <summary>
        /// Swaps the place of the selected column with its neighbour.
        /// </summary>
        private void move(int step)
        {
            Property property = selectedProperty();
            if (property == null)
            {
                return;
            }
            // The neighbour is found by position in AllPropertiesList, so the list order is taken
            // as the column order.
            List<Property> all = datamodel.PropertyConfiguration.AllPropertiesList;
            int index = all.FindIndex(p => p.Id == property.Id);
            // Stops at the ends. Up on the first column or down on the last does nothing.
            if (index + step < 0 || index + step >= all.Count)
            {
                return;
            }
            // Example: the selected column is at index 2 with Order 3 and step is -1. Then other
            // is at index 1 with Order 2, and after the swap the selected column has Order 2 and
            // other has Order 3.
            Property other = all[index + step];
            int order = property.Order;
            property.Order = other.Order;
            other.Order = order;
            // Both swapped columns must be saved, or two columns would be left with the same
            // Order.
            datamodel.PropertyConfiguration.addOrUpdateProperty(property, true);
            datamodel.PropertyConfiguration.addOrUpdateProperty(other, true);
            changed(property);
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("columns");
            lvwColumns.Columns[0].Text = Dictionary.getWord("name");
            lvwColumns.Columns[1].Text = Dictionary.getWord("typeofcolumn");
            lvwColumns.Columns[2].Text = Dictionary.getWord("visible");
            lvwColumns.Columns[3].Text = Dictionary.getWord("print");
            // Keeps the chosen kind across relabelling. The first call sees -1 and selects index
            // 0.
            int selected = Math.Max(0, cmbNewKind.SelectedIndex);
            cmbNewKind.Items.Clear();
            // The item order, simple, amount and then math, must match the kinds listed in
            // kindWord.
            cmbNewKind.Items.AddRange(new object[] { Dictionary.getWord("SimpleProperty"), Dictionary.getWord("AmountProperty"), Dictionary.getWord("MathProperty") });
            cmbNewKind.SelectedIndex = selected;
            btnNew.Text = Dictionary.getWord("new");
            btnEdit.Text = Dictionary.getWord("edit");
            chkVisible.Text = Dictionary.getWord("visible");
            chkPrint.Text = Dictionary.getWord("print");
            btnClose.Text = Dictionary.getWord("close");
        }
    }
}
