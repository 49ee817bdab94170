/*
 * Base printable text item that carries a string, an alignment, a font, a connect flag and two
 * colours used when special colouring is switched on. Every constructor ends by calling the
 * virtual prepareFont, which subclasses override to pick their own font. Heights and widths are
 * measured against the Graphics of the page being printed. Subclasses pad the height by overriding
 * calculateTextHeight and report an offset through calculateTextYSpace.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace MyMicroBalance.Function.Print.PrintObjects {
  public class PrintableText {
    protected string text = "";
    protected StringAlignment align;
    protected Font printFont;
    public bool connectToNextObject = false;

    public bool paintSpecialColoration = false;

    private Color specialColoration1 = Color.White;

    private Color specialColoration2 = Color.White;


    public PrintableText() {
      prepareFont();
    }

    public PrintableText(string text) {
      this.text = text;
      prepareFont();
    }

    public PrintableText(string text, StringAlignment align) {
      this.text = text;
      this.align = align;
      prepareFont();
    }

    /// <summary>
    /// Runs from the base constructors, so an override executes before any subclass constructor
    /// body. It should therefore only assign printFont.
    /// </summary>
    protected virtual void prepareFont() {
      printFont = new Font(FontFamily.GenericSansSerif, 10.0f);
    }

    public void setText(string s) {
      text = s;
    }

    public string getText() {
      return text;
    }

    public void setAlignment(StringAlignment a) {
      align = a;
    }

    public StringAlignment getAlignment() {
      return align;
    }

    public void setFont(Font f) {
      printFont = f;
    }

    public Font getFont() {
      return printFont;
    }

    public virtual float calculateTextHeight(PrintPageEventArgs e) {
      return e.Graphics.MeasureString(text, printFont).Height;
    }

    /// <summary>
    /// This method is not virtual. Callers get the bare measured height even for subclasses that
    /// pad calculateTextHeight.
    /// </summary>
    public float calculateTextHeightWithoutSpace(PrintPageEventArgs e) {
      return e.Graphics.MeasureString(text, printFont).Height;
    }

    public virtual float calculateTextWidth(PrintPageEventArgs e) {
      return e.Graphics.MeasureString(text, printFont).Width;
    }

    /// <summary>
    /// Plain text adds no padding, so there is no offset. Subclasses that enlarge their height
    /// return a share of it here.
    /// </summary>
    public virtual float calculateTextYSpace(PrintPageEventArgs e) {
      return 0;
    }

    public void setSpecialColoration1(Color c) {
      specialColoration1 = c;
    }

    public Color getSpecialColoration1() {
      return specialColoration1;
    }

    public void setSpecialColoration2(Color c) {
      specialColoration2 = c;
    }

    public Color getSpecialColoration2() {
      return specialColoration2;
    }
  }
}
