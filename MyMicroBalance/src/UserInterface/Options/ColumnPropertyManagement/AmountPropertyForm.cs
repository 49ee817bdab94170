/*
 * Edits an amount column's default, currency sign, exchange value and the optional amount column
 * it is converted from. The constructor fills neutral values: default 0, rate 1, the main currency
 * sign and no reference. For an existing column, showProperty overwrites these values. When the
 * base form's OK handler saves, a new column is first built by createProperty, and then applyTo
 * writes the fields into the column.
 */
using System;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.UserInterface.Options.ColumnPropertyManagement
{
    /// <summary>
    /// A column holding an amount: its default, its currency sign, and optionally another amount column
    /// it is converted from with an exchange value.
    /// </summary>
    public class AmountPropertyForm : PropertyForm
    {
        private TextBox txtDefault = new TextBox();
        private TextBox txtCurrencySign = new TextBox();
        /// <summary>
        /// Holds an empty first entry meaning "no reference", followed by every amount column as a
        /// Property object.
        /// </summary>
        private ComboBox cmbReference = new ComboBox();
        private TextBox txtExchangeValue = new TextBox();

        public AmountPropertyForm(Form1 main, Datamodel.Datamodel dm)
            : base(main, dm)
        {
            // DropDownList allows only listed entries, so SelectedItem is either the empty entry
            // or a Property.
            cmbReference.DropDownStyle = ComboBoxStyle.DropDownList;
            addRow("defaultvalue", txtDefault, 0);
            addRow("currency", txtCurrencySign, 1);
            addRow("referencingcolumn", cmbReference, 2);
            addRow("exchangerate", txtExchangeValue, 3);
            txtDefault.Text = "0";
            txtExchangeValue.Text = "1";
            txtCurrencySign.Text = dm.PropertyConfiguration.getMainCurrencySign();
            // Index 0 is selected below. Because it is not a Property, applyTo turns it into a
            // null reference.
            cmbReference.Items.Add("");
            foreach (Property p in dm.PropertyConfiguration.AllPropertiesList)
            {
                if (p is AmountProperty)
                {
                    cmbReference.Items.Add(p);
                }
            }
            cmbReference.SelectedIndex = 0;
            setLanguageToControls();
        }

        protected override void showProperty(Property property)
        {
            AmountProperty amount = (AmountProperty)property;
            txtDefault.Text = Convert.ToDouble(amount.DefaultValue).ToString();
            txtCurrencySign.Text = amount.CurrencySign;
            txtExchangeValue.Text = amount.CurrencyExchangeValue.ToString();
            // Takes the edited column out of the choices so it cannot be converted from itself.
            cmbReference.Items.Remove(property);
            // If no Id matches, for example when the column has no reference, the empty entry
            // stays selected.
            foreach (object item in cmbReference.Items)
            {
                if (item is Property && ((Property)item).Id == amount.ReferencingAmountColumn)
                {
                    cmbReference.SelectedItem = item;
                }
            }
        }

        protected override Property createProperty(string name, int order)
        {
            // Only the currency sign is taken from the form here. The base form calls applyTo
            // right after this, which sets the default, the sign, the rate and the reference.
            return new AmountProperty(name, 0.0, PropertyKind.IndividualProperty, order, Guid.NewGuid().ToString(), DateTime.UtcNow, true, true,
                AmountPropertyKind.Amount, 0, 10000000, null, 1, txtCurrencySign.Text.Trim(), datamodel);
        }

        protected override bool applyTo(Property property)
        {
            AmountProperty amount = (AmountProperty)property;
            // Text that cannot be parsed falls back to 0 and fails the check below. So "abc" and
            // "-2" both show the message, and returning false keeps the dialog open without
            // saving.
            double exchangeValue = parseNumber(txtExchangeValue.Text, 0);
            if (exchangeValue <= 0)
            {
                MessageBoxes.falseDoubleValue();
                return false;
            }
            // An unreadable default silently becomes 0 rather than blocking the save.
            amount.DefaultValue = parseNumber(txtDefault.Text, 0);
            amount.CurrencySign = txtCurrencySign.Text.Trim();
            amount.CurrencyExchangeValue = exchangeValue;
            Property reference = cmbReference.SelectedItem as Property;
            amount.ReferencingAmountColumn = reference == null ? null : reference.Id;
            return true;
        }
    }
}
