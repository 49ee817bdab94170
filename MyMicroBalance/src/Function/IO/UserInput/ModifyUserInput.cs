/*
 * Two helpers for raw input text: one removes space characters, the other keeps only the digits 0
 * to 9 and parses them as an int.
 */
using Infragistics.Win;
using MyMicroBalance.Function.Localisation;
using System;

namespace MyMicroBalance.Function.IO.UserInput {
    public class ModifyUserInput {
        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ModifyUserInput() { }
        #endregion

        #region public methods

        /// <summary>
        /// This method delets blanks from input strings.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static String deleteBlanks(String s) {
            String returnValue = string.Empty;
            char[] chars = s.ToCharArray();

            // Only the plain space character is removed; tabs and other whitespace stay.
            for (int i = 0; i < chars.Length; i++) {
                if (!chars[i].Equals(' ')) {
                    returnValue = returnValue + chars[i].ToString();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Convert a string to a valid int. Automatic comparison.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int dateStringToInteger(String s) {
            int returnValue = 0;
            char[] chars = s.ToCharArray();
            string tempString = string.Empty;
            for (int i = 0; i < chars.Length; i++) {
                if ((chars[i] <= '9') && (chars[i] >= '0')) {
                    tempString = tempString + chars[i].ToString();
                }
            }
            // For example, "01.02." becomes "0102" and then 102. With no digits the string is
            // empty and Convert.ToInt32 throws a FormatException; too many digits overflow and
            // throw.
            returnValue = Convert.ToInt32(tempString);
            return returnValue;
        }
        #endregion
    }
}
