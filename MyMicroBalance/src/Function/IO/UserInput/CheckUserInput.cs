using MyMicroBalance.Function.Localisation;
using System;

namespace MyMicroBalance.Function.IO.UserInput {
    public class CheckUserInput {
        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckUserInput() { }
        #endregion

        #region public methods
        /// <summary>
        /// This method returns true, when the string represents a valid double. False, when it is an invalid double
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool checkAllowedDoubleValue(string s) {
            // The string is parsed twice; the first parse only finds out whether it fails.
            bool returnValue = true;
            try {
                AmountLocalisation.convertLocalisedStringToDouble(s);
            }
            catch (Exception) {
                returnValue = false;
            }

            if (returnValue) {
                double value = AmountLocalisation.convertLocalisedStringToDouble(s);
                // Limits are open at both ends: -10,000,000 and 10,000,000 themselves are
                // rejected.
                if ((value > -10000000) && (value < 10000000)) {
                    returnValue = true;
                }
                else {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// This method returns true, when the string represents a valid double amount. Otherwise false.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool checkAmount(string s) {
            bool returnValue = true;
            try {
                AmountLocalisation.convertLocalisedStringToDouble(s);
            }
            catch (Exception) {
                returnValue = false;
            }

            if (returnValue) {
                double value = AmountLocalisation.convertLocalisedStringToDouble(s);
                // Amounts must not be negative: 0 is accepted, 10,000,000 is not.
                if ((value >= 0) && (value < 10000000)) {
                    returnValue = true;
                }
                else {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// This method returns true, when the string is empty. Otherwise false.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool isEmptyString(string s) {
            bool returnValue = false;

            // Only the plain space counts as blank; tabs and other whitespace make the string
            // count as not empty. A null string throws.
            if (s.Equals(string.Empty)) {
                returnValue = true;
            }
            else {
                char[] chars = s.ToCharArray();
                foreach (char c in chars) {
                    if (!c.Equals(' ')) {
                        returnValue = false;
                        break;
                    }
                    else {
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        #endregion
    }
}
