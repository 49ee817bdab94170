/*
 * Describes a money column of an entry and gives back its value. parseValue(Value) returns a plain
 * double, while parseValue(Entry) returns a CurrencyClass carrying currencySign. When
 * ReferencingAmountColumn names another property, parseValue(Entry) reads that property's amount
 * from the entry and multiplies it by CurrencyExchangeValue. isValid checks a stored value against
 * the MinValue and MaxValue range, and generateFingerprint hashes every setting.
 */
using System;
using System.Runtime.Serialization;
using MyMicroBalance.Function.Utility;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// A money amount between MinValue and MaxValue with its currency sign. With a
    /// ReferencingAmountColumn the amount is not entered but taken from that column times
    /// CurrencyExchangeValue (an amount in a second currency).
    /// </summary>
    [DataContract]
    public class AmountProperty : ReferencingProperty
    {
        private AmountPropertyKind amountPropertyKind;
        private double minValue;
        private double maxValue;
        private string referencingAmountColumn;
        /// <summary>
        /// Starts at 1 because the shorter constructor never sets it, so a referenced amount is
        /// then taken unchanged.
        /// </summary>
        private double currencyExchangeValue = 1;
        /// <summary>
        /// Starts empty rather than null, so a property from the shorter constructor still hands
        /// CurrencyClass a sign string.
        /// </summary>
        private string currencySign = string.Empty;

        /// <summary>
        /// Leaves the referencing column null, the exchange value at 1 and the sign empty.
        /// </summary>
        public AmountProperty(string name, object defaultValue, PropertyKind kind, int order, AmountPropertyKind amountPropertyKind, double minValue, double maxValue, Datamodel datamodel)
            : base(name, defaultValue, kind, order, datamodel)
        {
            this.amountPropertyKind = amountPropertyKind;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public AmountProperty(string name, double defaultValue, PropertyKind kind, int order, string id, DateTime updated, bool print, bool visible, AmountPropertyKind amountPropertyKind,
            double minValue, double maxValue, string referencingAmountColumn, double currencyExchangeValue, string currencySign, Datamodel datamodel)
            : base(name, defaultValue, kind, id, updated, print, visible, order, datamodel)
        {
            this.amountPropertyKind = amountPropertyKind;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.referencingAmountColumn = referencingAmountColumn;
            this.currencyExchangeValue = currencyExchangeValue;
            this.currencySign = currencySign;
        }

        [DataMember]
        public AmountPropertyKind AmountPropertyKind
        {
            get { return amountPropertyKind; }
            set { amountPropertyKind = value; }
        }

        [DataMember]
        public double MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        [DataMember]
        public double MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        /// <summary>
        /// Id of the amount column this one is computed from; null for none.
        /// </summary>
        [DataMember]
        public string ReferencingAmountColumn
        {
            get { return referencingAmountColumn; }
            set { referencingAmountColumn = value; }
        }

        [DataMember]
        public double CurrencyExchangeValue
        {
            get { return currencyExchangeValue; }
            set { currencyExchangeValue = value; }
        }

        [DataMember]
        public string CurrencySign
        {
            get { return currencySign; }
            set { currencySign = value; }
        }

        /// <summary>
        /// The plain number of the value (the default if there is none).
        /// </summary>
        public override object parseValue(Value valueObject)
        {
            object raw = (valueObject == null || valueObject.ValueObject == null) ? defaultValue : valueObject.ValueObject;
            return Convert.ToDouble(raw);
        }

        /// <summary>
        /// The entry's amount with this property's currency sign.
        /// </summary>
        public override object parseValue(Entry entryObject)
        {
            double amount;
            // A null column id skips the lookup. An id that resolves to this same property counts
            // as no reference, so the property never multiplies its own amount.
            Property referenced = referencingAmountColumn == null ? null : datamodel.PropertyConfiguration.getPropertyById(referencingAmountColumn);
            if (referenced != null && referenced != this)
            {
                // Example: the referenced column holds 10 and the exchange value is 1.1, so the
                // result is 11 with this property's sign.
                amount = rekursivGetDoubleValue(entryObject, referenced) * currencyExchangeValue;
            }
            else
            {
                amount = rekursivGetDoubleValue(entryObject, this);
            }
            return new CurrencyClass(amount, currencySign);
        }

        public override bool isValid(Value valueObject)
        {
            double amount;
            // Both bounds are included: with a range of 0 to 1000, both 0 and 1000 pass and -0.01
            // fails. A null value is invalid here, whereas parseValue falls back to the default.
            return valueObject != null && valueObject.ValueObject != null
                && double.TryParse(valueObject.ValueObject.ToString(), out amount) && amount >= minValue && amount <= maxValue;
        }

        public override Type getValueType()
        {
            // Matches what parseValue(Entry) returns, although parseValue(Value) returns a double.
            return typeof(CurrencyClass);
        }

        protected override string generateFingerprint()
        {
            // Includes the base settings and all amount settings but not the id, so two properties
            // that differ only in id produce the same fingerprint.
            return MD5.getMD5(name + Kind.ToString() + amountPropertyKind.ToString() + Convert.ToString(defaultValue) + Order + visible + print
                + minValue + maxValue + referencingAmountColumn + currencyExchangeValue + currencySign);
        }
    }
}
