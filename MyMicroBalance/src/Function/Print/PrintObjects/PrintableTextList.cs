using System.Collections.Generic;

namespace MyMicroBalance.Function.Print.PrintObjects
{
    /// <summary>
    /// Printable texts that are printed together as one block, on one page, framed by a
    /// rectangle when paintRectangle is set.
    /// </summary>
    public class PrintableTextList
    {
        private List<PrintableText> texts = new List<PrintableText>();

        public bool paintRectangle = false;

        public PrintableTextList()
        {
        }

        public void add(PrintableText text)
        {
            texts.Add(text);
        }

        public List<PrintableText> getTexts()
        {
            return texts;
        }
    }
}
