/*
 * Computes a column's number for an entry from other properties. parseValue(Entry) reads the
 * conjunction operand and takes the second operand from the default value, from a percentage of
 * the first operand or from a second property, as MathPropertyKind says. It then applies MathSign
 * and wraps the result in a CurrencyClass with the sign found through the operands. Operands are
 * looked up by id in the datamodel's PropertyConfiguration on every call, so stored ids, not
 * object links, tie the properties together.
 */
using System;
using System.Runtime.Serialization;
using MyMicroBalance.Function.Utility;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// A computed column: the value of the conjunction property combined by MathSign (+ - * /)
    /// with the default value (SimpleCalculation), with that percentage of itself
    /// (PercentCalculation), or with the value of the second property (DoublePropertyCalculation).
    /// </summary>
    [DataContract]
    public class MathProperty : ReferencingProperty
    {
        private string conjunctionPropertyId;
        private string secondPropertyId;
        private string mathSign;
        private MathPropertyKind mathPropertyKind;

        public MathProperty(string name, double defaultValue, PropertyKind kind, int order, string id, DateTime updated, bool print, bool visible,
            string conjunctionPropertyId, string mathSign, string secondPropertyId, MathPropertyKind mathPropertyKind, Datamodel datamodel)
            : base(name, defaultValue, kind, id, updated, print, visible, order, datamodel)
        {
            this.conjunctionPropertyId = conjunctionPropertyId;
            this.mathSign = mathSign;
            this.secondPropertyId = secondPropertyId;
            this.mathPropertyKind = mathPropertyKind;
        }

        [DataMember]
        public string ConjunctionPropertyId
        {
            get { return conjunctionPropertyId; }
            set { conjunctionPropertyId = value; }
        }

        /// <summary>
        /// Id of the second operand; null for none.
        /// </summary>
        [DataMember]
        public string SecondPropertyId
        {
            get { return secondPropertyId; }
            set { secondPropertyId = value; }
        }

        [DataMember]
        public string MathSign
        {
            get { return mathSign; }
            set { mathSign = value; }
        }

        [DataMember]
        public MathPropertyKind MathPropertyKind
        {
            get { return mathPropertyKind; }
            set { mathPropertyKind = value; }
        }

        public override object parseValue(Value valueObject)
        {
            // A missing Value, or one holding null, falls back to the default value, so an unset
            // cell still yields a number.
            object raw = (valueObject == null || valueObject.ValueObject == null) ? defaultValue : valueObject.ValueObject;
            return Convert.ToDouble(raw);
        }

        public override object parseValue(Entry entryObject)
        {
            // Worked example: with defaultValue 19, PercentCalculation, sign "+" and a first
            // operand of 200, the second operand is 200 * 19 / 100 = 38 and the result is 238;
            // SimpleCalculation with the same inputs gives 219.
            double first = operand(entryObject, conjunctionPropertyId);
            double second = Convert.ToDouble(defaultValue);
            if (mathPropertyKind == MathPropertyKind.PercentCalculation)
            {
                second = first * second / 100;
            }
            else if (mathPropertyKind == MathPropertyKind.DoublePropertyCalculation)
            {
                // For DoublePropertyCalculation the default value is dropped and the second
                // property's value for the same entry is used instead.
                second = operand(entryObject, secondPropertyId);
            }
            double result;
            switch (mathSign)
            {
                case "-": result = first - second; break;
                case "*": result = first * second; break;
                // A zero divisor yields 0 instead of an infinity or NaN.
                case "/": result = second == 0 ? 0 : first / second; break;
                // Any sign other than -, * and /, null included, adds.
                default: result = first + second; break;
            }
            return new CurrencyClass(result, checkUnderlyingPropertiesForCurrencySigns());
        }

        private double operand(Entry entry, string propertyId)
        {
            // A null id, an id that is not in the configuration, or this property itself counts as
            // 0, so a column never uses its own value as an operand.
            Property p = propertyId == null ? null : datamodel.PropertyConfiguration.getPropertyById(propertyId);
            return p == null || p == this ? 0 : rekursivGetDoubleValue(entry, p);
        }

        /// <summary>
        /// The currency sign of the first amount property the operands lead to; "" for none.
        /// </summary>
        public string checkUnderlyingPropertiesForCurrencySigns()
        {
            // Checks the conjunction operand before the second one and returns at the first amount
            // property it meets. A nested math property counts only if it yields a non-empty sign;
            // otherwise the search goes on.
            foreach (string operandId in new[] { conjunctionPropertyId, secondPropertyId })
            {
                Property p = operandId == null ? null : datamodel.PropertyConfiguration.getPropertyById(operandId);
                if (p is AmountProperty)
                {
                    return ((AmountProperty)p).CurrencySign;
                }
                if (p is MathProperty && p != this)
                {
                    string sign = ((MathProperty)p).checkUnderlyingPropertiesForCurrencySigns();
                    if (sign.Length > 0)
                    {
                        return sign;
                    }
                }
            }
            return string.Empty;
        }

        public override bool isValid(Value valueObject)
        {
            double number;
            // Only the stored value is checked: it must be present and its text must parse as a
            // double, so a missing value is invalid even though parseValue would use the default.
            return valueObject != null && valueObject.ValueObject != null && double.TryParse(valueObject.ValueObject.ToString(), out number);
        }

        public override Type getValueType()
        {
            return typeof(CurrencyClass);
        }

        protected override string generateFingerprint()
        {
            // The hash covers the operand ids and the sign along with the shared settings, so
            // changing what the column computes changes the fingerprint; id and update time are
            // not part of it.
            return MD5.getMD5(name + Kind.ToString() + mathPropertyKind.ToString() + Convert.ToString(defaultValue) + Order + visible + print
                + conjunctionPropertyId + mathSign + secondPropertyId);
        }
    }
}
