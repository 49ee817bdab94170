/*
 * Edits a calculated column that combines a first number column with a sign and one of three
 * operands: a constant, a percentage or a second number column. Both column lists come from the
 * columns whose containsDoubleValue is true. The edited column is removed from both lists so it
 * cannot use itself. The index of cmbKind is cast straight to MathPropertyKind in both directions.
 * The constant or percentage is stored in DefaultValue.
 */
using System;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.UserInterface.Options.ColumnPropertyManagement
{
    /// <summary>
    /// A calculated column: a number column combined by + - * / with a constant, a percentage of it, or a
    /// second number column.
    /// </summary>
    public class MathPropertyForm : PropertyForm
    {
        /// <summary>
        /// The index in cmbSign is the index in this array. The column stores the sign string
        /// itself.
        /// </summary>
        private static readonly string[] signs = { "+", "-", "*", "/" };
        private ComboBox cmbFirst = new ComboBox();
        private ComboBox cmbSign = new ComboBox();
        private ComboBox cmbKind = new ComboBox();
        private TextBox txtValue = new TextBox();
        private ComboBox cmbSecond = new ComboBox();

        public MathPropertyForm(Form1 main, Datamodel.Datamodel dm)
            : base(main, dm)
        {
            // DropDownList allows only listed entries, so SelectedItem in cmbFirst and cmbSecond
            // is always a Property or null.
            cmbFirst.DropDownStyle = cmbSign.DropDownStyle = cmbKind.DropDownStyle = cmbSecond.DropDownStyle = ComboBoxStyle.DropDownList;
            addRow("column", cmbFirst, 0);
            addRow("calculation", cmbSign, 1);
            addRow("calculationkind", cmbKind, 2);
            addRow("value", txtValue, 3);
            addRow("secondcolumn", cmbSecond, 4);
            cmbSign.Items.AddRange(signs);
            cmbSign.SelectedIndex = 0;
            txtValue.Text = "0";
            foreach (Property p in dm.PropertyConfiguration.AllPropertiesList)
            {
                // Both lists get the same columns, so either operand can be any number column.
                if (p.containsDoubleValue())
                {
                    cmbFirst.Items.Add(p);
                    cmbSecond.Items.Add(p);
                }
            }
            // With no number column, both lists stay empty and applyTo refuses to save.
            if (cmbFirst.Items.Count > 0)
            {
                cmbFirst.SelectedIndex = cmbSecond.SelectedIndex = 0;
            }
            // Only a second-column calculation uses cmbSecond. The other kinds use txtValue. The
            // handler is attached before setLanguageToControls selects a kind, so the enabled
            // state is already right at construction.
            cmbKind.SelectedIndexChanged += (s, e) =>
            {
                cmbSecond.Enabled = cmbKind.SelectedIndex == (int)MathPropertyKind.DoublePropertyCalculation;
                txtValue.Enabled = !cmbSecond.Enabled;
            };
            setLanguageToControls();
        }

        /// <summary>
        /// Leaves the current selection unchanged when no item has the given Id, for example when
        /// the Id is null.
        /// </summary>
        private static void select(ComboBox comboBox, string propertyId)
        {
            foreach (object item in comboBox.Items)
            {
                // The cast holds because the constructor adds only Property objects to these
                // lists.
                if (((Property)item).Id == propertyId)
                {
                    comboBox.SelectedItem = item;
                }
            }
        }

        protected override void showProperty(Property property)
        {
            MathProperty math = (MathProperty)property;
            cmbFirst.Items.Remove(property);
            cmbSecond.Items.Remove(property);
            select(cmbFirst, math.ConjunctionPropertyId);
            select(cmbSecond, math.SecondPropertyId);
            // A sign that is not in the array gives -1, which falls back to index 0, "+".
            cmbSign.SelectedIndex = Math.Max(0, Array.IndexOf(signs, math.MathSign));
            // The item order set in setLanguageToControls must match the numeric values of
            // MathPropertyKind.
            cmbKind.SelectedIndex = (int)math.MathPropertyKind;
            // DefaultValue holds the constant or percentage that txtValue edits.
            txtValue.Text = Convert.ToDouble(math.DefaultValue).ToString();
        }

        protected override Property createProperty(string name, int order)
        {
            // The operands, sign and kind passed here are placeholders. The base form calls
            // applyTo right after this, which fills them from the form.
            return new MathProperty(name, 0.0, PropertyKind.IndividualProperty, order, Guid.NewGuid().ToString(), DateTime.UtcNow, true, true,
                null, "+", null, MathPropertyKind.SimpleCalculation, datamodel);
        }

        protected override bool applyTo(Property property)
        {
            Property first = cmbFirst.SelectedItem as Property;
            Property second = cmbSecond.SelectedItem as Property;
            // Math.Max turns a missing selection (-1) into the first kind.
            MathPropertyKind kind = (MathPropertyKind)Math.Max(0, cmbKind.SelectedIndex);
            // A second column is required only for the second-column kind.
            if (first == null || (kind == MathPropertyKind.DoublePropertyCalculation && second == null))
            {
                MessageBoxes.emptyTextBox();
                return false;
            }
            MathProperty math = (MathProperty)property;
            math.ConjunctionPropertyId = first.Id;
            // Other kinds store no second column, even if cmbSecond still shows one.
            math.SecondPropertyId = kind == MathPropertyKind.DoublePropertyCalculation ? second.Id : null;
            math.MathSign = signs[Math.Max(0, cmbSign.SelectedIndex)];
            math.MathPropertyKind = kind;
            // Stored for every kind. A bad entry becomes 0.
            math.DefaultValue = parseNumber(txtValue.Text, 0);
            return true;
        }

        public override void setLanguageToControls()
        {
            base.setLanguageToControls();
            // Keeps the chosen kind across relabelling. The Items.Clear and re-select also fire
            // the enable handler again.
            int selected = Math.Max(0, cmbKind.SelectedIndex);
            cmbKind.Items.Clear();
            cmbKind.Items.AddRange(new object[] { SOLVARA.Languages.Dictionary.getWord("simplecalculation"),
                SOLVARA.Languages.Dictionary.getWord("percentcalculation"), SOLVARA.Languages.Dictionary.getWord("doublepropertycalculation") });
            cmbKind.SelectedIndex = selected;
        }
    }
}
