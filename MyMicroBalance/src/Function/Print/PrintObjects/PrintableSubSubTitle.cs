/*
 * Keeps the underlined subtitle's enlarged height and vertical offset but swaps in a plain
 * 11-point generic sans-serif font without underline.
 */
using System.Drawing;

namespace MyMicroBalance.Function.Print.PrintObjects
{
    public class PrintableSubSubTitle : PrintableSubtitleUnderlined
    {

        public PrintableSubSubTitle() { }

        public PrintableSubSubTitle(string text) : base(text) { }

        public PrintableSubSubTitle(string text, StringAlignment align) : base(text, align) { }

        protected override void prepareFont()
        {
            printFont = new Font(FontFamily.GenericSansSerif, 11);
        }
    }

}
