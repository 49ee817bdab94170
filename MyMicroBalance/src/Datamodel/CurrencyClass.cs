/*
 * Holds an amount as a double with a free-text currency sign, and supports adding, subtracting,
 * parsing from user input and localised display. Arithmetic results take the left operand's sign,
 * and their before-amount flag falls back to false. Parse and ToString both depend on
 * AmountLocalisation for the number part.
 */
using System;
using System.Text.RegularExpressions;

using MyMicroBalance.Function.Localisation;

namespace MyMicroBalance.Datamodel
{
	public class CurrencyClass
	{
        private double value;
        private string currencySign;
        private bool showCurrencyStringBeforeAmount;

        public CurrencyClass(double val, string currencyString)
        {
            this.value = val;
            this.currencySign = currencyString;
            this.showCurrencyStringBeforeAmount = false;
        }

        public CurrencyClass(int val, string currencyString)
        {
            this.value = Convert.ToDouble(val);
            this.currencySign = currencyString;
            this.showCurrencyStringBeforeAmount = false;
        }

        public static CurrencyClass operator +(CurrencyClass a, CurrencyClass b)
        {
            // The sign of b is ignored, so mixing currencies silently yields a's sign.
            return new CurrencyClass(a.Value + b.Value, a.CurrencySign);
        }

        public static CurrencyClass operator -(CurrencyClass a, CurrencyClass b)
        {
            return new CurrencyClass(a.Value - b.Value, a.CurrencySign);
        }

        public static CurrencyClass Parse(string s)
        {
            // The value group is digits with single-digit runs after '.' or ',', e.g. "1.234,56"
            // matches in full. The currency group takes any following non-digit text. The match is
            // unanchored, so "$5" skips "$" and gives an empty sign.
            Regex regex = new Regex(@"(?<value>(-?[0-9](([.]|[,])[0-9])*)+)(?<currency>[^0-9]*)");

            // remove whitespace
            s = Regex.Replace(s, @"[ \f\n\r\t\v]", "");

            // With whitespace already removed, "12,50 EUR" becomes "12,50EUR", giving value
            // "12,50" and sign "EUR" with no stray space.
            Match m = regex.Match(s);
            if (m.Success)
            {
                try
                {
                    double amount = AmountLocalisation.convertLocalisedStringToDouble(m.Groups["value"].Value);
                    String amountSign = m.Groups["currency"].Value;
                    return new CurrencyClass(amount, amountSign);
                }
                catch (OverflowException) { }
                catch (FormatException) { }
            }
            // Null is returned both when nothing matches and when conversion fails, so callers
            // must check for it.
            return null;
        }

        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public string CurrencySign
        {
            get
            {
                return currencySign;
            }
            set
            {
                currencySign = value;
            }
        }

        public bool ShowCurrencyBeforeAmount
        {
            get
            {
                return showCurrencyStringBeforeAmount;
            }
            set
            {
                showCurrencyStringBeforeAmount = value;
            }
        }

        override public string ToString()
        {
            // Sign and amount are joined by one space, as "EUR 12" or "12 EUR" depending on the
            // flag.
            string s = AmountLocalisation.convertDoubleToUserLocalisation(this.value);
            if (showCurrencyStringBeforeAmount)
            {
                s = currencySign + " " + s;
            }
            else
            {
                s = s + " " + currencySign;
            }
            return s;
        }
    }
}
