/*
 * Title text item using a 14-point sans-serif font. Its reported height is doubled from the
 * measured string height, and calculateTextYSpace returns a quarter of that doubled height.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace MyMicroBalance.Function.Print.PrintObjects {

  public class PrintableTitle : PrintableText {

    public PrintableTitle() { }

    public PrintableTitle(string text) : base(text) { }

    public PrintableTitle(string text, StringAlignment align) : base(text , align) { }

    protected override void prepareFont() {
      printFont = new Font(FontFamily.GenericSansSerif, 14);
    }

    public override float calculateTextHeight(PrintPageEventArgs e) {
      Graphics g = e.Graphics;
      return g.MeasureString(text, printFont).Height * 2;
    }

    public override float calculateTextYSpace(PrintPageEventArgs e) {
      Graphics g = e.Graphics;
      float textHeight = calculateTextHeight(e);
      // A measured height of 20 gives a padded height of 40, so the offset is 20 - 10 = 10.
      return (textHeight / 2) - (textHeight / 4);
    }
  }
}
