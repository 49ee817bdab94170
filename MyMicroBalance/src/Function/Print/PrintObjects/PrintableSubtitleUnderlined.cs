/*
 * Text item whose font is 12-point underlined sans-serif and whose reported height is padded to
 * 1.5 times the measured string height, rounded to a whole number with Convert.ToInt32's rounding.
 * calculateTextYSpace derives an offset from that padded height.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace MyMicroBalance.Function.Print.PrintObjects {
  public class PrintableSubtitleUnderlined : PrintableText {

    public PrintableSubtitleUnderlined() { }

    public PrintableSubtitleUnderlined(string text) : base(text) { }

    public PrintableSubtitleUnderlined(string text, StringAlignment align)
      : base(text, align) { }

    protected override void prepareFont() {
      printFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Underline);
    }

    public override float calculateTextHeight(PrintPageEventArgs e) {
      Graphics g = e.Graphics;
      return System.Convert.ToInt32(g.MeasureString(text, printFont).Height * 1.5);
    }

    public override float calculateTextYSpace(PrintPageEventArgs e) {
      Graphics g = e.Graphics;
      float textHeight = calculateTextHeight(e);
      // A measured height of 20 gives a padded height of 30, so the offset is 30 / 1.5 - 30 / 2 =
      // 20 - 15 = 5.
      return System.Convert.ToInt32((textHeight / 1.5) - textHeight / 2);
    }
  }
}
