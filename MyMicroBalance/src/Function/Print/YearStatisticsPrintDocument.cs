/*
 * Prints a set of year statistics tables as a paginated PrintDocument. The constructor turns an
 * optional Parameter into fonts, padding and display flags. On the first OnPrintPage of a job,
 * preparePages lays every table out into the pages list as positioned TextBlocks. Each table is
 * first split into column bands that fit the width, and each band runs over as many pages as its
 * rows need. Headers and footers are added only after all pages exist, because the page numbers
 * need the final count. Every print-page call then passes the next index to drawPage. preparePages
 * and drawPage are public, so the same layout can also be drawn onto another Graphics.
 */
using MyMicroBalance.Function.IO.Config;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;

namespace MyMicroBalance.Function.Print {
  public sealed class YearStatisticsPrintDocument : PrintDocument {
    private readonly string title, subtitle, pageLabel;
    private readonly ReadOnlyCollection<YearStatisticsPrintTable> tables;
    private readonly Font bodyFont, emphasisFont, titleFont, columnFont;
    private readonly string headerText, footerText, printDate;
    private readonly bool showHeader, showYear, showPages, showHeaderLine;
    private readonly bool showBottom, showDate, showBottomLine;
    private readonly bool showTableGrid, showRowGrid;
    private readonly bool colorizeEverySecondLine;
    private readonly bool optimizeForBWPrint;
    private readonly Color alternateRowColor;
    /// <summary>
    /// Laid-out pages, each a list of blocks in drawing order. An empty list means layout has not
    /// run, and OnPrintPage relies on that to trigger preparePages.
    /// </summary>
    private readonly List<List<TextBlock>> pages = new List<List<TextBlock>>();
    /// <summary>
    /// Index of the page the next OnPrintPage call draws. It is reset to 0 in OnBeginPrint.
    /// </summary>
    private int nextPage;
    private readonly float padding;
    public ReadOnlyCollection<YearStatisticsPrintTable> Tables => tables;

    /// <summary>
    /// Without a Parameter, the defaults are: a header with page numbers, table and row grids,
    /// alternate-row shading and landscape pages. There is no footer, no year text and no header
    /// line.
    /// </summary>
    public YearStatisticsPrintDocument(string title, string subtitle, string pageLabel,
      IEnumerable<YearStatisticsPrintTable> tables)
      : this(title, subtitle, pageLabel, tables, null, string.Empty, Color.LightGray) {
    }

    public YearStatisticsPrintDocument(string title, string subtitle, string pageLabel,
      IEnumerable<YearStatisticsPrintTable> tables, Parameter parameter, string headerText,
      Color alternateRowColor) {
      this.title = title; this.subtitle = subtitle; this.pageLabel = pageLabel;
      // Copies the sequence into a new list, so later changes to the caller's collection do not
      // alter the layout.
      this.tables = tables.ToList().AsReadOnly();
      string fontName = parameter != null ? parameter.Font : "Segoe UI";
      float fontSize = parameter != null ? parameter.FontSize : 9f;
      bodyFont = new Font(fontName, fontSize);
      emphasisFont = new Font(fontName, fontSize + 1f);
      titleFont = new Font(fontName, fontSize + 4f, FontStyle.Underline);
      columnFont = new Font(fontName, fontSize);
      // This inner cell margin is also subtracted twice from every wrap width. Rows and headers
      // add it once to their heights.
      padding = parameter != null && parameter.RowsAndColumbsTogether ? 1f : 5f;
      if (headerText == null) { headerText = string.Empty; }
      this.headerText = headerText;
      footerText = parameter == null ? string.Empty : parameter.getOwnText();
      // The date is captured once here, so every page and every reprint from this instance shows
      // the same date.
      printDate = DateTime.Now.ToLongDateString();

      // Flags written as "parameter == null ||" default to on without a Parameter. Those written
      // as "parameter != null &&" default to off.
      showHeader = parameter == null || parameter.ShowHeader;
      showYear = parameter != null && parameter.ShowYear;
      showPages = parameter == null || parameter.ShowPages;
      showHeaderLine = parameter != null && parameter.ShowHeaderLine;
      showBottom = parameter != null && parameter.ShowBottom;
      showDate = parameter != null && parameter.ShowDate;
      showBottomLine = parameter != null && parameter.ShowBottomLine;
      showTableGrid = parameter == null || parameter.ShowTableGrid;
      showRowGrid = parameter == null || parameter.ShowRowGrid;
      colorizeEverySecondLine = parameter == null || parameter.ColorizeEverySecondLine;
      optimizeForBWPrint = parameter != null && parameter.OptimizeForBWPrint;
      // Black-and-white mode ignores the supplied colour and shades alternate rows light grey.
      this.alternateRowColor = parameter != null && parameter.OptimizeForBWPrint
        ? Color.LightGray : alternateRowColor;

      DocumentName = title;
      // Drawing coordinates start at the margin corner. That is why OnPrintPage passes bounds
      // starting at (0, 0) with only the margin size.
      OriginAtMargins = true;
      DefaultPageSettings.Landscape = parameter == null || parameter.Landscape;
    }

    /// <summary>
    /// Returns the page count. Any failure, including the checks below, clears pages and is
    /// rethrown wrapped, so a half-built layout never remains and the next OnPrintPage retries.
    /// </summary>
    public int preparePages(Graphics graphics, RectangleF bounds) {
      try {
        pages.Clear();
        if (bounds.Width < 240f || bounds.Height < 240f) {
          throw new InvalidOperationException(
            "The printable area is too small for V2 statistics.");
        }
        string left = showHeader && showYear ? headerText : string.Empty;
        // The header height must be fixed before the page count is known, so a wide placeholder
        // page text is measured instead of the real one.
        string right = showHeader && showPages ? pageLabel + " 9999 / 9999" : string.Empty;
        string footerLeft = showBottom ? footerText : string.Empty;
        string footerRight = showBottom && showDate ? printDate : string.Empty;
        float headerHeight = decorationHeight(graphics, left, right, bounds.Width,
          showHeader && showHeaderLine);
        float footerHeight = decorationHeight(graphics, footerLeft, footerRight, bounds.Width,
          showBottom && showBottomLine);
        RectangleF content = new RectangleF(bounds.Left, bounds.Top + headerHeight,
          bounds.Width,
          bounds.Height - headerHeight - footerHeight);
        foreach (YearStatisticsPrintTable table in tables) {
          // Every band repeats the first column. Each band is laid out as its own run of pages
          // over all rows.
          List<int[]> bands = createColumnBands(table, bounds.Width);
          for (int band = 0; band < bands.Count; band++) {
            layoutTable(graphics, content, table, bands[band], band, bands.Count);
          }
        }
        // This is reached only when there are no tables. Every band starts at least one page
        // through startTablePage.
        if (pages.Count == 0) {
          throw new InvalidOperationException(
            "No V2 statistics tables are available for printing.");
        }
        // The header sits in the strip above the content area and the footer in the strip below
        // it. Their sizes match the heights reserved above.
        for (int i = 0; i < pages.Count; i++) {
          string pageText = !showHeader || !showPages ? string.Empty
            : pageLabel + " " + (i + 1) + " / " + pages.Count;
          addDecoration(graphics, pages[i], left, pageText,
            new RectangleF(bounds.Left, bounds.Top, bounds.Width, headerHeight),
            showHeader && showHeaderLine, false);
          addDecoration(graphics, pages[i], footerLeft, footerRight,
            new RectangleF(bounds.Left, bounds.Bottom - footerHeight, bounds.Width,
              footerHeight),
            showBottom && showBottomLine, true);
        }
        return pages.Count;
      } catch (Exception ex) {
        pages.Clear();
        throw new InvalidOperationException(
          "An error occured when preparing V2 print pages.", ex);
      }
    }

    /// <summary>
    /// The left text is wrapped to the wider 65% share (held in rightWidth) and the right text to
    /// the 35% share. Either one gets the full width when the other is empty. For example, with
    /// width 1000, padding 5, a body line of ceil(15.3) + 2 = 18 and two lines at most, the height
    /// is 2 * 18 + 10 = 46, plus 4 for a line = 50. With no text, only the 4 for the line remains.
    /// </summary>
    private float decorationHeight(Graphics graphics, string left, string right,
      float width, bool line) {
      float rightWidth = string.IsNullOrEmpty(right) ? width : width * 0.65f;
      float leftWidth = string.IsNullOrEmpty(left) ? width : width * 0.35f;
      int leftLines = string.IsNullOrEmpty(left) ? 0
        : wrap(graphics, left, bodyFont, rightWidth - padding * 2f).Count;
      int rightLines = string.IsNullOrEmpty(right) ? 0
        : wrap(graphics, right, bodyFont, leftWidth - padding * 2f).Count;
      int max = Math.Max(leftLines, rightLines);
      return (max == 0 ? 0f : max * (float)(Math.Ceiling(bodyFont.GetHeight(graphics)) + 2) + padding * 2f)
        + (line ? 4 : 0);
    }
    /// <summary>
    /// Mirrors decorationHeight's split, so the wrapped text matches the reserved height. A header
    /// rule goes on the strip's bottom edge and a footer rule on its top edge. Both take the same 4
    /// units that decorationHeight added.
    /// </summary>
    private void addDecoration(Graphics graphics, List<TextBlock> page, string left,
      string right, RectangleF bounds, bool line, bool footer) {
      // A zero height means no text and no line was requested, so nothing is added.
      if (bounds.Height <= 0) { return; }
      if (line) {
        page.Add(new TextBlock(string.Empty,
          new RectangleF(bounds.Left, footer ? bounds.Top : bounds.Bottom - 1,
            bounds.Width, 1f), bodyFont, false, false, isRule: true));
        if (footer) { bounds.Y += 4f; }
        bounds.Height -= 4f;
      }
      float rightWidth = string.IsNullOrEmpty(right) ? bounds.Width : bounds.Width * 0.65f;
      float leftWidth = string.IsNullOrEmpty(left) ? bounds.Width : bounds.Width * 0.35f;
      if (!string.IsNullOrEmpty(left)) {
        page.Add(new TextBlock(
          string.Join("\n", wrap(graphics, left, bodyFont, rightWidth - padding * 2f)),
          new RectangleF(bounds.Left, bounds.Top, rightWidth, bounds.Height), bodyFont,
          false, false));
      }
      // The right block is flush with the strip's right edge and drawn right-aligned.
      if (!string.IsNullOrEmpty(right)) {
        page.Add(new TextBlock(
          string.Join("\n", wrap(graphics, right, bodyFont, leftWidth - padding * 2f)),
          new RectangleF(bounds.Right - leftWidth, bounds.Top, leftWidth, bounds.Height),
          bodyFont, true, false));
      }
    }
    /// <summary>
    /// Greedy split that uses the table's given Widths. The first column, capped at 40% of the
    /// width, starts every band, and other columns are capped at 60%. A band closes only when the
    /// next column would overflow and the band already holds a column besides the first, so one
    /// column is always placed even if it overflows. For example, width 1000 with Widths [300, 400,
    /// 400, 200] gives bands [0, 1] (700) and [0, 2, 3] (900).
    /// </summary>
    private List<int[]> createColumnBands(YearStatisticsPrintTable table, float width) {
      try {
        List<int[]> bands = new List<int[]>();
        List<int> current = new List<int> { 0 };
        float usedWidth = Math.Min(table.Widths[0], width * 0.40f);
        for (int column = 1; column < table.Headers.Count; column++) {
          float columnWidth = Math.Min(table.Widths[column], width * 0.60f);
          if (usedWidth + columnWidth > width && current.Count > 1) {
            bands.Add(current.ToArray());
            current = new List<int> { 0 };
            usedWidth = Math.Min(table.Widths[0], width * 0.40f);
          }
          current.Add(column);
          usedWidth += columnWidth;
        }
        bands.Add(current.ToArray());
        return bands;
      } catch (Exception ex) {
        throw new InvalidOperationException(
          "An error occured when splitting V2 print columns.", ex);
      }
    }

    private void layoutTable(Graphics graphics, RectangleF bounds,
      YearStatisticsPrintTable table, int[] columns, int bandIndex, int bandCount) {
      try {
        // Measured widths are capped like the bands, then scaled so the band fills the width
        // exactly. For example, 200 and 300 in a width of 1000 give a ratio of 2, so the columns
        // become 400 and 600. The same scaling shrinks columns when their sum exceeds the width.
        float[] widths = columns.Select((column, i) =>
          Math.Min(measureColumn(graphics, table, column), bounds.Width
          * (i == 0 ? 0.40f : 0.60f))).ToArray();
        float widthRatio = bounds.Width / widths.Sum();
        for (int i = 0; i < widths.Length; i++) { widths[i] *= widthRatio; }
        // The body line height is passed to startTablePage, which checks that at least one such
        // line fits below the header row.
        float rowHeight = (float)(Math.Ceiling(bodyFont.GetHeight(graphics)) + 2);
        List<string>[] headers = columns.Select((column, i) =>
          wrap(graphics, table.Headers[column], columnFont,
            widths[i] - padding * 2f)).ToArray();
        // The tallest wrapped header sets the header row height, with padding added once.
        float headerHeight = headers.Max(lines => 
          lines.Count) * (float)(Math.Ceiling(columnFont.GetHeight(graphics)) + 2f) + padding;
        float y;
        List<TextBlock> page = startTablePage(graphics, bounds, table.Title, bandIndex,
          bandCount, headers, widths, headerHeight, rowHeight, out y);
        float contentTop = y;
        float bottom = bounds.Bottom;
        int visibleRowIndex = 0;

        // One logical row may be cut into several pieces across pages. Each piece gets its own
        // cell blocks and frame.
        foreach (YearStatisticsPrintRow row in table.Rows) {
          Font font = row.Emphasized ? emphasisFont : bodyFont;
          // Emphasized rows use the larger font, so their line height differs from rowHeight.
          float lineHeight = (float)(Math.Ceiling(font.GetHeight(graphics)) + 2);
          List<string>[] cells = columns.Select((column, i) =>
            wrap(graphics, row.Cells[column], font, widths[i] - padding * 2f
            - categorySpace(row.CategoryColors[column]))).ToArray();
          int lineCount = cells.Max(cell 
            => cell.Count);
          for (int first = 0; first < lineCount; ) {
            int lines = (int)((bottom - y - padding) / lineHeight);
            // A new page starts when no line fits, or when a row that has not started would not
            // fit whole on a page that already holds rows. For example, a 5-line row with room for
            // 3 moves to a new page. If the same row is at the top of a fresh page, it is split 3
            // and 2.
            if (lines <= 0 || (first == 0 && lineCount > lines && y > contentTop)) {
              page = startTablePage(graphics, bounds, table.Title, bandIndex, bandCount,
                headers, widths, headerHeight, rowHeight, out y);
              contentTop = y;
              lines = (int)((bottom - y - padding) / lineHeight);
            }
            // Even a fresh page has no room for a single line of this row's font.
            if (lines <= 0) {
              throw new InvalidOperationException(
                "V2 print header leaves no space for table rows.");
            }
            int visibleLines = Math.Min(lineCount - first, lines);
            float rowFrameHeight = visibleLines * lineHeight + padding;
            RectangleF rowBounds = new RectangleF(bounds.Left, y, bounds.Width,
              rowFrameHeight);
            float x = bounds.Left;
            for (int i = 0; i < columns.Length; i++) {
              string part = string.Join("\n", cells[i].Skip(first).Take(visibleLines));
              // Shading follows visibleRowIndex, which counts whole rows from 0 in each band. The
              // first row is shaded, and all pieces of a split row share the same shading.
              page.Add(new TextBlock(part, new RectangleF(x, y, widths[i], rowFrameHeight),
                font, table.RightAligned[columns[i]], true, false,
                colorizeEverySecondLine && visibleRowIndex % 2 == 0,
                false, row.ForeColors[columns[i]], row.CategoryColors[columns[i]],
                rowBounds));
              x += widths[i];
            }
            // Outline block covering the full row piece. drawPage strokes it only when the table
            // grid is on.
            page.Add(new TextBlock(string.Empty, rowBounds, font, false, false, false,
              false, false, Color.Empty, Color.Empty, new RectangleF(), true));
            first += visibleLines;
            y += rowFrameHeight;
          }
          visibleRowIndex++;
        }
      } catch (Exception ex) {
        throw new InvalidOperationException(
          "An error occured when laying out a V2 print table.", ex);
      }
    }

    /// <summary>
    /// Cells are measured in the emphasis font whatever the row, plus room for a category marker.
    /// Padding is added, and the result is never below 24.
    /// </summary>
    private float measureColumn(Graphics graphics, YearStatisticsPrintTable table, int column) {
      float width = graphics.MeasureString(table.Headers[column], columnFont).Width;
      foreach (YearStatisticsPrintRow row in table.Rows) {
        width = Math.Max(width, graphics.MeasureString(row.Cells[column],
          emphasisFont).Width + categorySpace(row.CategoryColors[column]));
      }
      return Math.Max(24f, width + padding * 2f);
    }

    /// <summary>
    /// Builds a page holding the title, suffixed like "Title (2 / 3)" when there are several bands,
    /// and the header row. The page is appended to pages, and y is returned just below the header.
    /// A page that cannot fit even one body line throws.
    /// </summary>
    private List<TextBlock> startTablePage(Graphics graphics, RectangleF bounds,
      string tableTitle, int bandIndex, int bandCount, List<string>[] headers,
      float[] widths, float headerHeight, float lineHeight, out float y) {
      try {
        List<TextBlock> page = new List<TextBlock>();
        y = bounds.Top;
        addHeading(graphics, page, bandCount > 1
          ? tableTitle + " (" + (bandIndex + 1) + " / " + bandCount + ")" : tableTitle,
          titleFont, bounds, ref y);
        float x = bounds.Left;
        for (int i = 0; i < headers.Length; i++) {
          page.Add(new TextBlock(string.Join("\n", headers[i]),
            new RectangleF(x, y, widths[i], headerHeight), columnFont, false, true,
            true));
          x += widths[i];
        }
        y += headerHeight;
        if (y + lineHeight + padding > bounds.Bottom) {
          throw new InvalidOperationException(
            "V2 print headings exceed the printable page height.");
        }
        pages.Add(page);
        return page;
      } catch (Exception ex) {
        throw new InvalidOperationException(
          "An error occured when creating a V2 print page.", ex);
      }
    }

    private void addHeading(Graphics graphics, List<TextBlock> page, string text,
      Font font, RectangleF bounds, ref float y) {
      // A null title is treated as empty, which still yields one empty heading line.
      List<string> lines = wrap(graphics, text ?? string.Empty, font, bounds.Width - padding * 2f);
      float height = lines.Count * (float)(Math.Ceiling(font.GetHeight(graphics)) + 2) + padding;
      page.Add(new TextBlock(string.Join("\n", lines), new RectangleF(bounds.Left, y, bounds.Width, height),
        font, false, false));
      y += height;
    }

    /// <summary>
    /// Line breaking used for every piece of text. Carriage returns are dropped and each newline
    /// starts a paragraph. The layout height of about 1.1 lines makes MeasureString report only the
    /// characters fitting on one line. At least one character is taken per line, so the loop always
    /// advances. An empty paragraph still produces one empty line.
    /// </summary>
    private List<string> wrap(Graphics graphics, string text, Font font, float width) {
      try {
        List<string> lines = new List<string>();
        using (StringFormat format = new StringFormat(StringFormat.GenericTypographic)) {
          format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
          foreach (string paragraph in text.Replace("\r", string.Empty).Split('\n')) {
            string remaining = paragraph;
            do {
              graphics.MeasureString(remaining, font, new SizeF(width,
                font.GetHeight(graphics)*1.1f), format, out int fitted, out int _);
              fitted = Math.Min(remaining.Length, Math.Max(1, fitted));
              if (fitted < remaining.Length) {
                // Searches backwards over all fitted characters for the last space. For example,
                // "hello world foo" with 13 fitted finds the space at 11, giving the line "hello
                // world " and the remainder "foo". A space at index 0 is ignored, so the hard cut
                // stays.
                int space = remaining.LastIndexOf(' ', Math.Max(0, fitted - 1), fitted);
                if (space > 0) { fitted = space + 1; }
              }
              lines.Add(remaining.Substring(0, fitted));
              remaining = remaining.Substring(fitted);
            } while (remaining.Length > 0);
          }
        }
        return lines;
      } catch (Exception ex) {
        throw new InvalidOperationException(
          "An error occured when wrapping V2 print text.", ex);
      }
    }

    /// <summary>
    /// Blocks are drawn in the order they were added. Row frames and rules draw no text. Other
    /// blocks are drawn as text, and cells also get backgrounds and borders first.
    /// </summary>
    public void drawPage(Graphics graphics, int index) {
      try {
        foreach (TextBlock block in pages[index]) {
          if (block.IsRowFrame) {
            if (showTableGrid) {
              graphics.DrawRectangle(Pens.Black, block.Bounds.X, block.Bounds.Y,
                block.Bounds.Width, block.Bounds.Height);
            }
            continue;
          }
          if (block.IsRule) {
            graphics.DrawLine(Pens.Black, block.Bounds.Left, block.Bounds.Top,
              block.Bounds.Right, block.Bounds.Top);
            continue;
          }
          if (block.IsCell) {
            // The header gradient fills each cell on its own. Row shading spans RowBounds, so the
            // gradient runs continuously across all cells of the row.
            if (block.IsHeader || block.Shaded) {
              using (LinearGradientBrush brush = block.IsHeader
                ? new LinearGradientBrush(block.Bounds, Color.White, Color.LightGray,
                    LinearGradientMode.Vertical)
                : new LinearGradientBrush(block.RowBounds, alternateRowColor,
                    Color.White, 85.0f)) {
                graphics.FillRectangle(brush, block.Bounds);
              }
            }
            // Header borders follow the table-grid flag and body cell borders the row-grid flag.
            if (block.IsHeader ? showTableGrid : showRowGrid) {
              graphics.DrawRectangle(block.IsHeader ? Pens.Black : Pens.DarkGray,
                block.Bounds.X, block.Bounds.Y, block.Bounds.Width, block.Bounds.Height);
            }
          }
          using (StringFormat format = new StringFormat(StringFormat.GenericTypographic)) {
            format.Alignment = block.IsHeader ? StringAlignment.Center
              : block.RightAligned ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = block.IsCell ? StringAlignment.Center
              : StringAlignment.Near;
            // Text is inset by the full padding horizontally and half of it vertically.
            RectangleF textBounds = RectangleF.Inflate(block.Bounds, -padding, -padding / 2f);
            // A coloured marker bar 5 units wide is drawn at the left, and the text is shifted by
            // the full 7 reserved units.
            float marker = categorySpace(block.CategoryColor);
            if (marker > 0f) {
              using (Brush brush = new SolidBrush(block.CategoryColor)) {
                graphics.FillRectangle(brush, textBounds.Left, textBounds.Top,
                  marker - 2f, textBounds.Height);
              }
              textBounds.X += marker;
              textBounds.Width -= marker;
            }
            // Black is used in black-and-white mode, for blocks without a colour, and for dark
            // grey.
            Color textColor = optimizeForBWPrint || block.ForeColor.IsEmpty
              || block.ForeColor == Color.DarkGray
              ? Color.Black : block.ForeColor;
            using (Brush brush = new SolidBrush(textColor)) {
              graphics.DrawString(block.Text, block.Font, brush, textBounds, format);
            }
          }
        }
      } catch (Exception ex) {
        throw new InvalidOperationException(
          "An error occured when drawing a V2 print page.", ex);
      }
    }

    /// <summary>
    /// Reserves 7 units for a category marker. The same value is used when measuring, wrapping and
    /// drawing, so text never runs into the bar.
    /// </summary>
    private float categorySpace(Color color) {
      return optimizeForBWPrint || color.IsEmpty ? 0 : 7;
    }

    /// <summary>
    /// Clearing the pages forces a fresh layout with each print job's own Graphics.
    /// </summary>
    protected override void OnBeginPrint(PrintEventArgs e) {
      base.OnBeginPrint(e);
      nextPage = 0;
      pages.Clear();
    }

    protected override void OnPrintPage(PrintPageEventArgs e) {
      base.OnPrintPage(e);
      if (pages.Count == 0) {
        preparePages(e.Graphics, new RectangleF(0, 0, e.MarginBounds.Width,
          e.MarginBounds.Height));
      }
      // The index is advanced after drawing. HasMorePages stays true until the last laid-out page
      // has been drawn.
      drawPage(e.Graphics, nextPage++);
      e.HasMorePages = nextPage < pages.Count;
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        bodyFont.Dispose(); emphasisFont.Dispose(); titleFont.Dispose(); columnFont.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// One positioned drawing instruction. drawPage checks IsRowFrame, then IsRule, then IsCell
    /// (header or body); anything else is plain text. RowBounds is used only for the shading
    /// gradient.
    /// </summary>
    private sealed class TextBlock {
      public readonly string Text;
      public readonly RectangleF Bounds;
      public readonly Font Font;
      public readonly bool RightAligned, IsCell, IsHeader, Shaded, IsRule;
      public readonly Color ForeColor, CategoryColor;
      public readonly RectangleF RowBounds;
      public readonly bool IsRowFrame;
      public TextBlock(string text, RectangleF bounds, Font font, bool rightAligned,
        bool isCell, bool isHeader = false, bool shaded = false, bool isRule = false,
        Color foreColor = default(Color), Color categoryColor = default(Color),
        RectangleF rowBounds = default(RectangleF), bool isRowFrame = false) {
        Text = text; Bounds = bounds; Font = font; RightAligned = rightAligned;
        IsCell = isCell; IsHeader = isHeader; Shaded = shaded; IsRule = isRule;
        ForeColor = foreColor; CategoryColor = categoryColor; RowBounds = rowBounds;
        IsRowFrame = isRowFrame;
      }
    }
  }
}
