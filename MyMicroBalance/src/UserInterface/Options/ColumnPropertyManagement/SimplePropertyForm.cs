/*
 * Edits a simple column whose kind is text, number or date, together with its default value. The
 * kinds array links the index in cmbKind to SimplePropertyKind. The kind can be chosen only for a
 * new column, because showProperty locks it when editing. The default is parsed as a number for
 * Integer and kept as trimmed text for the other kinds.
 */
using System;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.UserInterface.Options.ColumnPropertyManagement
{
    /// <summary>
    /// A column holding a text, a number or a date, with its default value.
    /// </summary>
    public class SimplePropertyForm : PropertyForm
    {
        /// <summary>
        /// The order here fixes the order of items in cmbKind and the stored kind for each index.
        /// </summary>
        private static readonly SimplePropertyKind[] kinds = { SimplePropertyKind.String, SimplePropertyKind.Integer, SimplePropertyKind.DateTime };
        private ComboBox cmbKind = new ComboBox();
        private TextBox txtDefault = new TextBox();

        public SimplePropertyForm(Form1 main, Datamodel.Datamodel dm)
            : base(main, dm)
        {
            cmbKind.DropDownStyle = ComboBoxStyle.DropDownList;
            addRow("typeofcolumn", cmbKind, 0);
            addRow("defaultvalue", txtDefault, 1);
            setLanguageToControls();
        }

        protected override void showProperty(Property property)
        {
            SimpleProperty simple = (SimpleProperty)property;
            // An unknown kind gives -1 and falls back to the first entry.
            cmbKind.SelectedIndex = Math.Max(0, Array.IndexOf(kinds, simple.SimplePropertyKind));
            // An existing column's kind cannot be changed, so applyTo writes only the default.
            cmbKind.Enabled = false;
            txtDefault.Text = simple.DefaultValue == null ? "" : simple.DefaultValue.ToString();
        }

        private object defaultValue()
        {
            SimplePropertyKind kind = kinds[Math.Max(0, cmbKind.SelectedIndex)];
            if (kind == SimplePropertyKind.Integer)
            {
                // An Integer default is stored as the double from parseNumber, and unreadable text
                // becomes 0.
                return parseNumber(txtDefault.Text, 0);
            }
            return txtDefault.Text.Trim();
        }

        protected override Property createProperty(string name, int order)
        {
            // The kind and default are taken from the form here, since applyTo runs next and sets
            // only the default again.
            return new SimpleProperty(name, defaultValue(), PropertyKind.IndividualProperty, order, kinds[Math.Max(0, cmbKind.SelectedIndex)], datamodel);
        }

        protected override bool applyTo(Property property)
        {
            property.DefaultValue = defaultValue();
            return true;
        }

        public override void setLanguageToControls()
        {
            base.setLanguageToControls();
            int selected = Math.Max(0, cmbKind.SelectedIndex);
            cmbKind.Items.Clear();
            foreach (SimplePropertyKind kind in kinds)
            {
                // Word keys are built from the kind name, for example "columnkindinteger".
                cmbKind.Items.Add(SOLVARA.Languages.Dictionary.getWord("columnkind" + kind.ToString().ToLower()));
            }
            cmbKind.SelectedIndex = selected;
        }
    }
}
