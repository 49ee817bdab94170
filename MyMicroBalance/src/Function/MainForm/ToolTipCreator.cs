/*
 * Builds tooltip text that restates amounts in a second currency, using the symbols and conversion
 * factor held by the data model's Parameter object. One overload reads a ListView row: a leading
 * line for the entry in the row's Tag, then one line per other currency cell whose text ends with
 * the first symbol. The other reads a label, stripping a "Var.: " or "Fix: " prefix. Both route
 * every amount through calculateSecondCurrency, and on any failure they log and return the text
 * built so far.
 */
using System;

namespace MyMicroBalance.Function.MainForm
{
    public class ToolTipCreator
    {
        #region Methods

        public static string createCurrencyToolTip(System.Windows.Forms.ListViewItem item, MyMicroBalance.Datamodel.Datamodel datamodel)
        {
            string text = string.Empty;
            MyMicroBalance.Function.Error.ExceptionHandler exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            MyMicroBalance.Function.IO.Config.Parameter objParameter = datamodel.Parameter;
            try
            {
                MyMicroBalance.Datamodel.Property amountProperty = datamodel.PropertyConfiguration.getDefaultProperty(MyMicroBalance.Datamodel.DefaultPropertyKind.Amount);
                MyMicroBalance.Datamodel.Property nameProperty = datamodel.PropertyConfiguration.getDefaultProperty(MyMicroBalance.Datamodel.DefaultPropertyKind.Name);
                string mainAmount = string.Empty;
                double mainAmountValue = 0;
                string mainName = string.Empty;
                // The main line appears only when the row's Tag is an Entry, e.g. the SingleEntry
                // set by ListViewsHelperClass.addAmountForwardingItemTo; it reads the default Name
                // and Amount values from that entry rather than from the cell texts.
                if (item.Tag != null && item.Tag is MyMicroBalance.Datamodel.Entry)
                {
                    mainAmountValue = Convert.ToDouble(amountProperty.parseValue(((MyMicroBalance.Datamodel.Entry)item.Tag).getValueByPropertyId(amountProperty.Id)));
                    // Written with the current culture's plain ToString, so it carries no currency
                    // symbol; calculateSecondCurrency parses it back with the user culture.
                    mainAmount = mainAmountValue.ToString();
                    mainName = "(" + nameProperty.parseValue(((MyMicroBalance.Datamodel.Entry)item.Tag).getValueByPropertyId(nameProperty.Id)).ToString() + ") ";

                    text = text + mainName + Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(mainAmountValue) + " " + ((MyMicroBalance.Datamodel.AmountProperty)amountProperty).CurrencySign + "  = " +
                        Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(calculateSecondCurrency(mainAmount, objParameter)) + " " + objParameter.getSecondSymbol();
                }

                int counter = 0;
                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    // Skips the default amount cell, already shown in the main line, and any cell
                    // whose text does not end with the first currency symbol; a blank line
                    // separates the first extra line from the main one.
                    if (item.SubItems[i].Tag != null && item.SubItems[i].Tag is MyMicroBalance.Datamodel.Property && !item.SubItems[i].Tag.Equals(amountProperty) && item.SubItems[i].Text.EndsWith(objParameter.getFirstSymbol()))
                    {
                        string name = ((MyMicroBalance.Datamodel.Property)item.SubItems[i].Tag).Name.ToString();
                        if (counter == 0)
                        {
                            text = text + Environment.NewLine;
                        }
                        text = text + Environment.NewLine + "(" + name + ") " + item.SubItems[i].Text + " = " + Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(calculateSecondCurrency(item.SubItems[i].Text, objParameter)) + " " + objParameter.getSecondSymbol();
                        counter++;
                    }
                }

            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating a currency tool tip: " + ex.ToString());
            }
            return text;
        }

        public static string createCurrencyToolTip(System.Windows.Forms.Label lbl, MyMicroBalance.Datamodel.Datamodel datamodel)
        {
            string text = string.Empty;
            MyMicroBalance.Function.Error.ExceptionHandler exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            MyMicroBalance.Function.IO.Config.Parameter objParameter = datamodel.Parameter;
            try
            {
                string labelText = lbl.Text;
                if (labelText.StartsWith("Var.: "))
                {
                    labelText = labelText.Remove(0,"Var.: ".Length);
                }
                else if (labelText.StartsWith("Fix: "))
                {
                    labelText = labelText.Remove(0, "Fix: ".Length);
                }
                text = labelText + " = " + Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(calculateSecondCurrency(labelText, objParameter)) + " " + objParameter.getSecondSymbol();

            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating a currency tool tip: " + ex.ToString());
            }
            return text;
        }

        /// <summary>
        /// Drops the trailing first symbol, parses the rest with the user culture and multiplies by
        /// the second currency's factor: "1,234.50" followed by the symbol, with a factor of 2,
        /// gives 2469 in a culture like the invariant one. Because TrimEnd takes a character set,
        /// any trailing run of the symbol's characters is removed, and the space left before it is
        /// trimmed by convertLocalisedStringToDouble. A parse failure is logged and 0 is returned.
        /// </summary>
        private static double calculateSecondCurrency(string text, MyMicroBalance.Function.IO.Config.Parameter objParameter)
        {
            double value = 0;
            MyMicroBalance.Function.Error.ExceptionHandler exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            try
            {
                char[] firstSymbol = objParameter.getFirstSymbol().ToCharArray();
                if (text.EndsWith(objParameter.getFirstSymbol()))
                {
                    text = text.TrimEnd(firstSymbol);
                }
                value = Function.Localisation.AmountLocalisation.convertLocalisedStringToDouble(text) * objParameter.getSecondCurrencyValue();
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured while calculating the second currency: " + ex.ToString());
            }
            return value;
        }

        #endregion
    }
}
