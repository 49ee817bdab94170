using System.Collections;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Forms
{
    /// <summary>
    /// Text box that suggests the names given to it (for example the names of earlier entries) while typing.
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        /// <summary>
        /// Replaces the suggestions with the texts of the given items; empty texts are left out.
        /// </summary>
        public void setAutoCompleteCustomSource(IEnumerable names)
        {
            AutoCompleteStringCollection source = new AutoCompleteStringCollection();
            if (names != null)
            {
                foreach (object name in names)
                {
                    string text = name == null ? string.Empty : name.ToString();
                    if (text.Trim().Length > 0 && !source.Contains(text))
                    {
                        source.Add(text);
                    }
                }
            }
            AutoCompleteCustomSource = source;
        }
    }
}
