/*
 * Turns the stored value of a non-computed property into what is shown. parseValue picks the raw
 * value, either the entry's value or the default, and parseRaw converts it by SimplePropertyKind;
 * getValueType names the type that results. isValid checks raw input against the same kind, and
 * generateFingerprint hashes the settings. The two parseValue overloads look up a category in
 * different places: the model's current account, or the entry's own account.
 */
using System;
using System.Runtime.Serialization;
using MyMicroBalance.Function.Utility;
using SOLVARA.Languages;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// A property holding text, a whole number, a category id, a date, an interval name or a
    /// reference (transfer) id.
    /// </summary>
    [DataContract]
    public class SimpleProperty : Property
    {
        private SimplePropertyKind simplePropertyKind;

        public SimpleProperty(string name, object defaultValue, PropertyKind kind, int order, SimplePropertyKind simplePropertyKind, Datamodel datamodel)
            : base(name, defaultValue, kind, order, datamodel)
        {
            this.simplePropertyKind = simplePropertyKind;
        }

        /// <summary>
        /// Unlike the shorter constructor, this one takes the id, update time and print and visible
        /// flags explicitly and hands them to the base.
        /// </summary>
        public SimpleProperty(string name, object defaultValue, PropertyKind kind, int order, string id, DateTime updated, bool print, bool visible, SimplePropertyKind simplePropertyKind, Datamodel datamodel)
            : base(name, defaultValue, kind, id, updated, print, visible, order, datamodel)
        {
            this.simplePropertyKind = simplePropertyKind;
        }

        [DataMember]
        public SimplePropertyKind SimplePropertyKind
        {
            get { return simplePropertyKind; }
            set { simplePropertyKind = value; }
        }

        /// <summary>
        /// A category value gives the Category of the current account (null if unknown), a date
        /// the date as shown, an interval its word in the user's language; a missing value gives
        /// the default.
        /// </summary>
        public override object parseValue(Value valueObject)
        {
            object raw = (valueObject == null || valueObject.ValueObject == null) ? defaultValue : valueObject.ValueObject;
            return parseRaw(raw, datamodel == null ? null : datamodel.CurrentAccount);
        }

        /// <summary>
        /// Like parseValue(Value), but a category is looked up in the entry's own account and a
        /// regular entry shows its own interval.
        /// </summary>
        public override object parseValue(Entry entryObject)
        {
            // A regular entry's interval comes from its DateRange rather than from a stored value,
            // and is returned as the word for that Interval name.
            if (simplePropertyKind == SimplePropertyKind.Interval && entryObject is RegularEntry)
            {
                return Dictionary.getWord(((RegularEntry)entryObject).DateRange.Interval.ToString());
            }
            Value v = entryObject.getValueByPropertyId(id);
            object raw = (v == null || v.ValueObject == null) ? defaultValue : v.ValueObject;
            // Looks up the category in the account named by the entry's AccountId, so entries of
            // different accounts each resolve their own categories.
            Account account = datamodel == null ? null : datamodel.getAccountFromAccountList(entryObject.AccountId);
            return parseRaw(raw, account);
        }

        private object parseRaw(object raw, Account account)
        {
            // The result starts as the raw value, or "" for null, so if a conversion below throws,
            // the unconverted value is returned after logging.
            object result = raw == null ? string.Empty : raw;
            try
            {
                switch (simplePropertyKind)
                {
                    case SimplePropertyKind.Integer:
                        result = Convert.ToDouble(raw);
                        break;
                    case SimplePropertyKind.Category:
                        // With no account the result is null; with an account, a null raw value
                        // throws at ToString and the result stays "".
                        result = account == null ? null : account.getCategory(raw.ToString());
                        break;
                    case SimplePropertyKind.DateTime:
                        // A DateTime is used as it is and anything else is parsed from its text;
                        // the result is the short date string of the current culture.
                        result = (raw is DateTime ? (DateTime)raw : DateTime.Parse(raw.ToString())).ToShortDateString();
                        break;
                    case SimplePropertyKind.Interval:
                        result = Dictionary.getWord(raw.ToString());
                        break;
                    default:
                        result = raw.ToString();
                        break;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when parsing a simple property value: " + ex.ToString());
            }
            return result;
        }

        public override bool isValid(Value valueObject)
        {
            if (valueObject == null || valueObject.ValueObject == null)
            {
                return false;
            }
            string text = valueObject.ValueObject.ToString();
            double number;
            DateTime date;
            Interval interval;
            Guid guid;
            switch (simplePropertyKind)
            {
                case SimplePropertyKind.Integer:
                    return double.TryParse(text, out number);
                case SimplePropertyKind.Category:
                    // A category is checked against the model's current account; with no datamodel
                    // or no current account, the value is invalid.
                    return datamodel != null && datamodel.CurrentAccount != null && datamodel.CurrentAccount.getCategory(text) != null;
                case SimplePropertyKind.DateTime:
                    return valueObject.ValueObject is DateTime || DateTime.TryParse(text, out date);
                case SimplePropertyKind.Interval:
                    // The text must be accepted by Enum.TryParse for Interval, for example
                    // everyMonth.
                    return Enum.TryParse(text, out interval);
                case SimplePropertyKind.Reference:
                    return Guid.TryParse(text, out guid);
                default:
                    // String, the only kind not handled above, is valid whenever the value is not
                    // null.
                    return true;
            }
        }

        /// <summary>
        /// Type of what parseValue(Entry) gives.
        /// </summary>
        public override Type getValueType()
        {
            // DateTime, Interval, Reference and String all parse to text, so only Integer and
            // Category differ from string.
            switch (simplePropertyKind)
            {
                case SimplePropertyKind.Integer:
                    return typeof(double);
                case SimplePropertyKind.Category:
                    return typeof(Category);
                default:
                    return typeof(string);
            }
        }

        protected override string generateFingerprint()
        {
            // Id and update time are not part of the hash, so two properties with the same
            // settings get the same fingerprint.
            return MD5.getMD5(name + Kind.ToString() + simplePropertyKind.ToString() + Convert.ToString(defaultValue) + Order + visible + print);
        }
    }
}
