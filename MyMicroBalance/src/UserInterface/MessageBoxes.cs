using System.Collections.Generic;
using System.Windows.Forms;
using SOLVARA.Languages;
using MyMicroBalance.Function.Localisation;

namespace MyMicroBalance.UserInterface
{
    /// <summary>
    /// Zeigt eine formatierte Message-Box auf dem Window an
    /// </summary>
    public class MessageBoxes
    {
        public MessageBoxes()
        {

        }

        /// <summary>
        /// Methode zur Anzeige der Falscheingabe eines Betrages
        /// </summary>
        public static void falseAmount()
        {
            // The sample 1234.56 is formatted with the user's localisation, so the notice shows
            // the expected decimal and group separators, e.g. "1.234,56" for a German setting.
            MessageBox.Show(Dictionary.getWord("enterlocalizedcurrencymsgpart1") + AmountLocalisation.convertDoubleToUserLocalisation(1234.56) + Dictionary.getWord("enterlocalizedcurrencymsgpart2"),
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Methode zur Anzeige der Falscheingabe des Szenarios
        /// </summary>
        public static void falseDoubleValue()
        {
            // Same sample amount and opening text as the amount notice; only the closing text
            // (part 3) differs.
            MessageBox.Show(Dictionary.getWord("enterlocalizedcurrencymsgpart1") + AmountLocalisation.convertDoubleToUserLocalisation(1234.56) + Dictionary.getWord("enterlocalizedcurrencymsgpart3"),
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Methode zur Anzeige der leeren Textboxen
        /// </summary>
        public static void emptyTextBox()
        {
            // All notices use the localised "attention" caption, an OK button and the information
            // icon, so they look the same to the user.
            MessageBox.Show(Dictionary.getWord("fillallfields"),
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Methode zur Anzeige der nicht gewählten Gruppe
        /// </summary>
        public static void noGroupSelected()
        {
            MessageBox.Show(Dictionary.getWord("selectanexistingcategorymsg"),
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Methode zur Anzeige des nicht gewählten Intervalls
        /// </summary>
        public static void noIntervallSelected()
        {
            MessageBox.Show(Dictionary.getWord("selectinterval"),
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        /// <summary>
        /// Methode zur Anzeige des nicht gewählten Währungskürzel
        /// </summary>
        public static void noCurrencySignSelected()
        {
            MessageBox.Show(Dictionary.getWord("selectvalidcurrencymsg"),
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Methode zur Anzeige einer wichtigen Information
        /// </summary>
        public static void importantImforation(string information)
        {
            // The text is shown as passed, without lookup in the dictionary, so callers must
            // localise it themselves.
            MessageBox.Show(information,
                  Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
