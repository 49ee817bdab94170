/*
 * Prints a queue of mixed objects in the order they were added, using type checks to dispatch each
 * one to measure and print. OnBeginPrint resets all cursors. OnPrintPage first reserves the header
 * and footer, then measures each object and either prints it or stops the page. A list view is the
 * exception: it prints rows until the page is full, and its position is kept in rowIndex, so the
 * next page resumes it under a repeated header. Every string drawn is also recorded per page for
 * getPrintedText. The two fonts are created in the constructor and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Print.PrintObjects;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Print
{
    /// <summary>
    /// Print document of the account's printouts: it prints its printable objects (texts, text
    /// blocks, list views, spaces and pictures) one after another and starts a new page when the
    /// next object does not fit; a list view goes on over several pages, its header repeated.
    /// Header (account, year, page number) and footer (own text, date) follow the print settings.
    /// </summary>
    public class WELTATRODocument : PrintDocument
    {
        /// <summary>
        /// Holds PrintableText, PrintableTextList, ListView, PrintableSpace and Image objects. Any
        /// type without its own branch is measured as one table row.
        /// </summary>
        private List<object> printObjects = new List<object>();
        private int year;
        private string accountName;
        private Parameter parameter;
        private Font bodyFont, boldFont;
        /// <summary>
        /// objectIndex is the next object to print and rowIndex the next list view row; both
        /// survive across pages. pageNumber becomes 1 on the first page.
        /// </summary>
        private int objectIndex, rowIndex, pageNumber;
        /// <summary>
        /// One builder per printed page, filled by drawString.
        /// </summary>
        private List<StringBuilder> pageTexts = new List<StringBuilder>();
        private const float cellPadding = 3f;

        public WELTATRODocument(StyleColors styleColors, int year, string accountName, Parameter parameter)
        {
            this.year = year;
            this.accountName = accountName;
            this.parameter = parameter;
            bodyFont = new Font(parameter.Font, parameter.FontSize);
            boldFont = new Font(bodyFont, FontStyle.Bold);
            DocumentName = accountName + " " + year.ToString();
            // Page orientation follows the print settings.
            DefaultPageSettings.Landscape = parameter.Landscape;
        }

        public void addPrintableText(PrintableText text)
        {
            printObjects.Add(text);
        }

        public void addPrintableTextList(PrintableTextList textList)
        {
            printObjects.Add(textList);
        }

        public void addListView(ListView listView)
        {
            printObjects.Add(listView);
        }

        public void addSpace(float space)
        {
            printObjects.Add(new PrintableSpace(space));
        }

        public void addGraphics(Image image)
        {
            // Null images are never queued, so measure and print never see one.
            if (image != null)
            {
                printObjects.Add(image);
            }
        }

        /// <summary>
        /// The text printed on a page (0-based) of the last print run, one drawn string a line.
        /// </summary>
        public string getPrintedText(int page)
        {
            return page < pageTexts.Count ? pageTexts[page].ToString() : string.Empty;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            objectIndex = 0;
            rowIndex = 0;
            // Resetting every cursor lets a print preview followed by a real print both start from
            // the first object.
            pageNumber = 0;
            pageTexts.Clear();
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // The page number is counted up before the header draws it, so the first page shows 1.
            pageNumber++;
            // drawString appends to the last builder, so this one must exist before the header or
            // any object is drawn.
            pageTexts.Add(new StringBuilder());
            Graphics g = e.Graphics;
            RectangleF bounds = e.MarginBounds;
            // The usable area shrinks by whatever height the header and footer return.
            float top = bounds.Top + printHeader(g, bounds);
            float bottom = bounds.Bottom - printFooter(g, bounds);
            float y = top;
            bool pageFull = false;

            while (objectIndex < printObjects.Count && !pageFull)
            {
                // An object that is still too high on an empty page is printed anyway, which
                // prevents an endless run of empty pages.
                object printObject = printObjects[objectIndex];
                float height = measure(e, printObject, bounds.Width);
                // An object that does not fit starts a new page, unless the page is still empty;
                // a list view is split by rows instead.
                if (!(printObject is ListView) && y + height > bottom && y > top)
                {
                    pageFull = true;
                    break;
                }
                // A text linked to the next object moves to a new page unless room also remains
                // for that object, counted at no more than a third of the usable height. With 900
                // units usable and a next object of 500, only 300 extra units are required.
                if (printObject is PrintableText && ((PrintableText)printObject).connectToNextObject
                    && objectIndex + 1 < printObjects.Count && y > top
                    && y + height + Math.Min(measure(e, printObjects[objectIndex + 1], bounds.Width), (bottom - top) / 3) > bottom)
                {
                    pageFull = true;
                    break;
                }
                if (printObject is ListView)
                {
                    // When printListView reports the page full, objectIndex stays where it is, and
                    // the next page continues the same list view at rowIndex.
                    y = printListView(g, (ListView)printObject, bounds, y, bottom, out pageFull);
                }
                else
                {
                    y = print(e, printObject, bounds, y);
                }
                if (!pageFull)
                {
                    objectIndex++;
                }
            }
            // Pages keep coming until every object has been consumed.
            e.HasMorePages = objectIndex < printObjects.Count;
        }

        private float measure(PrintPageEventArgs e, object printObject, float width)
        {
            if (printObject is PrintableText)
            {
                return ((PrintableText)printObject).calculateTextHeight(e);
            }
            if (printObject is PrintableTextList)
            {
                // A text block is as tall as its texts, plus padding above and below.
                float height = cellPadding * 2;
                foreach (PrintableText text in ((PrintableTextList)printObject).getTexts())
                {
                    height += text.calculateTextHeight(e);
                }
                return height;
            }
            if (printObject is PrintableSpace)
            {
                return ((PrintableSpace)printObject).getSpace();
            }
            if (printObject is Image)
            {
                return imageSize((Image)printObject, width).Height;
            }
            // List views and unknown types fall back to one row height. List views are never split
            // by this value, because the fit check excludes them.
            return bodyFont.GetHeight(e.Graphics) + cellPadding * 2;
        }

        private SizeF imageSize(Image image, float width)
        {
            // Pictures are only ever scaled down, never up. At a width of 600, a 1200×800 picture
            // gets scale 0.5 and becomes 600×400.
            float scale = Math.Min(1f, width / image.Width);
            return new SizeF(image.Width * scale, image.Height * scale);
        }

        private float print(PrintPageEventArgs e, object printObject, RectangleF bounds, float y)
        {
            Graphics g = e.Graphics;
            if (printObject is PrintableText)
            {
                return printText(e, (PrintableText)printObject, bounds, y);
            }
            if (printObject is PrintableTextList)
            {
                PrintableTextList textList = (PrintableTextList)printObject;
                // The block's measured height sizes the frame, whatever the texts actually drew.
                float height = measure(e, textList, bounds.Width);
                float textY = y + cellPadding;
                foreach (PrintableText text in textList.getTexts())
                {
                    textY = printText(e, text, bounds, textY);
                }
                if (textList.paintRectangle)
                {
                    g.DrawRectangle(Pens.Black, bounds.Left, y, bounds.Width, height);
                }
                return y + height;
            }
            if (printObject is Image)
            {
                Image image = (Image)printObject;
                SizeF size = imageSize(image, bounds.Width);
                float bottom = e.MarginBounds.Bottom;
                // A picture higher than the rest of the page is shrunk to fit it.
                if (y + size.Height > bottom)
                {
                    // A picture 400 high with only 200 left on the page gets scale 0.5, keeping
                    // its aspect ratio.
                    float scale = (bottom - y) / size.Height;
                    size = new SizeF(size.Width * scale, size.Height * scale);
                }
                // The picture is centred horizontally within the margins.
                g.DrawImage(image, bounds.Left + (bounds.Width - size.Width) / 2, y, size.Width, size.Height);
                return y + size.Height;
            }
            // A PrintableSpace draws nothing and only advances y by its height.
            return y + measure(e, printObject, bounds.Width);
        }

        private float printText(PrintPageEventArgs e, PrintableText text, RectangleF bounds, float y)
        {
            float height = text.calculateTextHeight(e);
            // The coloured background is left out when the settings optimise for black-and-white
            // printing.
            if (text.paintSpecialColoration && !parameter.OptimizeForBWPrint)
            {
                using (Brush brush = new SolidBrush(text.getSpecialColoration1()))
                {
                    // Mono's printer graphics (empty visible clip) measures in pixels (1/96 inch), not in 1/100 inch
                    float width = text.calculateTextWidth(e) * (e.Graphics.VisibleClipBounds.IsEmpty ? 100f / 96 : 1) + cellPadding * 4;
                    // The background box follows the text's alignment: centred, flush right for
                    // Far, otherwise at the left margin.
                    float x = text.getAlignment() == StringAlignment.Center ? bounds.Left + (bounds.Width - width) / 2
                        : text.getAlignment() == StringAlignment.Far ? bounds.Right - width : bounds.Left;
                    e.Graphics.FillRectangle(brush, x, y, width, height);
                }
            }
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = text.getAlignment();
                // The text spans the full margin width and is pushed down by its own vertical
                // offset within its height.
                drawString(e.Graphics, text.getText(), text.getFont(), Brushes.Black,
                    new RectangleF(bounds.Left, y + text.calculateTextYSpace(e), bounds.Width, height), format);
            }
            return y + height;
        }

        /// <summary>
        /// Prints the rows of a list view from rowIndex on, below a header row, until the page is
        /// full; the columns share the page width in the ratio of their widths on screen.
        /// </summary>
        private float printListView(Graphics g, ListView listView, RectangleF bounds, float y, float bottom, out bool pageFull)
        {
            pageFull = false;
            int columns = listView.Columns.Count;
            if (columns == 0)
            {
                // A list view without columns prints nothing and counts as done.
                return y;
            }
            float rowHeight = bodyFont.GetHeight(g) + cellPadding * 2;
            // The table needs room for the header row and one data row. Otherwise it starts on a
            // new page, unless y is still at the margin's top.
            if (y + rowHeight * 2 > bottom && y > bounds.Top)
            {
                pageFull = true;
                return y;
            }
            float[] widths = new float[columns];
            float total = 0;
            for (int i = 0; i < columns; i++)
            {
                widths[i] = Math.Max(listView.Columns[i].Width, 0);
                total += widths[i];
            }
            for (int i = 0; i < columns; i++)
            {
                // With screen widths of 100 and 300 on an 800-wide page, the columns become 200
                // and 600. If every width is zero, the columns share the page equally.
                widths[i] = total > 0 ? widths[i] / total * bounds.Width : bounds.Width / columns;
            }
            bool grid = parameter.ShowTableGrid;
            float tableTop = y;
            // The header row is drawn on every page the table reaches, because this method runs
            // again for each page.
            printRow(g, bounds.Left, y, rowHeight, widths, listView, null, boldFont, Color.LightGray);
            y += rowHeight;
            while (rowIndex < listView.Items.Count)
            {
                if (y + rowHeight > bottom)
                {
                    pageFull = true;
                    break;
                }
                ListViewItem item = listView.Items[rowIndex];
                // A row keeps its own background only when it differs from the list's background
                // and black-and-white printing is off.
                Color back = parameter.OptimizeForBWPrint || item.BackColor.ToArgb() == listView.BackColor.ToArgb()
                    ? Color.White : item.BackColor;
                printRow(g, bounds.Left, y, rowHeight, widths, listView, item, bodyFont, back);
                y += rowHeight;
                if (parameter.ShowRowGrid)
                {
                    g.DrawLine(Pens.Gray, bounds.Left, y, bounds.Right, y);
                }
                rowIndex++;
            }
            if (grid)
            {
                // With the table grid enabled, the frame encloses just the part of the table on
                // this page.
                g.DrawRectangle(Pens.Black, bounds.Left, tableTop, bounds.Width, y - tableTop);
            }
            if (!pageFull)
            {
                // rowIndex is reset only once all rows are printed, so the next list view starts
                // at its first row. A full page keeps the position for the following page.
                rowIndex = 0;
            }
            return y;
        }

        private void printRow(Graphics g, float x, float y, float height, float[] widths, ListView listView, ListViewItem item, Font font, Color back)
        {
            // White backgrounds are not filled, so nothing is painted on them.
            if (back != Color.White)
            {
                using (Brush brush = new SolidBrush(back))
                {
                    float width = 0;
                    foreach (float w in widths)
                    {
                        width += w;
                    }
                    g.FillRectangle(brush, x, y, width, height);
                }
            }
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                for (int i = 0; i < widths.Length; i++)
                {
                    // A null item marks the header row, which shows the column texts. Subitems a
                    // row lacks print as empty.
                    string text = item == null ? listView.Columns[i].Text : (i < item.SubItems.Count ? item.SubItems[i].Text : string.Empty);
                    format.Alignment = listView.Columns[i].TextAlign == HorizontalAlignment.Right ? StringAlignment.Far
                        : listView.Columns[i].TextAlign == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                    // Text is black for the header, in black-and-white mode and for missing
                    // subitems. Otherwise it uses the item's colour when the item style applies to
                    // subitems, else the subitem's own colour.
                    Color color = item == null || parameter.OptimizeForBWPrint || i >= item.SubItems.Count ? Color.Black
                        : (item.UseItemStyleForSubItems ? item.ForeColor : item.SubItems[i].ForeColor);
                    using (Brush brush = new SolidBrush(color))
                    {
                        // Each cell is inset by the padding on both sides, so text does not touch
                        // the column borders.
                        drawString(g, text, font, brush, new RectangleF(x + cellPadding, y + cellPadding, widths[i] - cellPadding * 2, height - cellPadding), format);
                    }
                    x += widths[i];
                }
            }
        }

        private float printHeader(Graphics g, RectangleF bounds)
        {
            if (!parameter.ShowHeader)
            {
                return 0;
            }
            float height = bodyFont.GetHeight(g) + cellPadding * 2;
            string left = parameter.ShowYear ? accountName + " - " + year.ToString() : accountName;
            drawString(g, left, bodyFont, Brushes.Black, new RectangleF(bounds.Left, bounds.Top, bounds.Width, height), StringFormat.GenericDefault);
            if (parameter.ShowPages)
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Far;
                    // The page number is right-aligned in the same rectangle as the account text.
                    drawString(g, Dictionary.getWord("page") + " " + pageNumber.ToString(), bodyFont, Brushes.Black,
                        new RectangleF(bounds.Left, bounds.Top, bounds.Width, height), format);
                }
            }
            if (parameter.ShowHeaderLine)
            {
                g.DrawLine(Pens.Black, bounds.Left, bounds.Top + height, bounds.Right, bounds.Top + height);
            }
            // The returned height includes extra padding, which is the space kept free below the
            // header.
            return height + cellPadding * 2;
        }

        private float printFooter(Graphics g, RectangleF bounds)
        {
            if (!parameter.ShowBottom)
            {
                return 0;
            }
            float height = bodyFont.GetHeight(g) + cellPadding * 2;
            // The footer sits directly on the bottom margin.
            RectangleF footer = new RectangleF(bounds.Left, bounds.Bottom - height, bounds.Width, height);
            drawString(g, parameter.getOwnText(), bodyFont, Brushes.Black, footer, StringFormat.GenericDefault);
            if (parameter.ShowDate)
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Far;
                    drawString(g, DateTime.Now.ToLongDateString(), bodyFont, Brushes.Black, footer, format);
                }
            }
            if (parameter.ShowBottomLine)
            {
                g.DrawLine(Pens.Black, bounds.Left, footer.Top, bounds.Right, footer.Top);
            }
            return height + cellPadding * 2;
        }

        private void drawString(Graphics g, string text, Font font, Brush brush, RectangleF rectangle, StringFormat format)
        {
            // Mono's printer graphics has an empty visible clip and drops every text laid out in a rectangle that is clipped;
            // there texts are placed in points and measured and sized in pixels (1/96 inch) while lines take 1/100 inch
            string shown = text;
            // Saving the graphics state lets Restore undo the scaling applied below for every
            // later drawing.
            GraphicsState state = g.Save();
            using (StringFormat drawFormat = new StringFormat(format))
            {
                if (g.VisibleClipBounds.IsEmpty)
                {
                    drawFormat.FormatFlags |= StringFormatFlags.NoClip;
                    g.ScaleTransform(0.75f, 0.75f);
                    rectangle = new RectangleF(rectangle.X * 0.96f, rectangle.Y * 0.96f, rectangle.Width * 0.96f, rectangle.Height * 0.96f);
                }
                // a one-line text too wide for its cell is cut at its end with the trimming's ellipsis, so that neither
                // the clip nor the next column cuts the leading digits of a right-aligned amount
                if ((format.FormatFlags & StringFormatFlags.NoWrap) != 0 && g.MeasureString(shown, font).Width > rectangle.Width)
                {
                    // An ellipsis is added only for the ellipsis trimming modes. The other modes
                    // just cut the text.
                    string ellipsis = format.Trimming >= StringTrimming.EllipsisCharacter ? "\u2026" : string.Empty;
                    // One character at a time is removed until the rest plus the ellipsis fits. If
                    // nothing fits, only the ellipsis is drawn.
                    while (shown.Length > 0 && g.MeasureString(shown + ellipsis, font).Width > rectangle.Width)
                    {
                        shown = shown.Substring(0, shown.Length - 1);
                    }
                    shown += ellipsis;
                }
                g.DrawString(shown, font, brush, rectangle, drawFormat);
            }
            g.Restore(state);
            // The full text is recorded, not its shortened form, under the page being printed.
            pageTexts[pageTexts.Count - 1].AppendLine(text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The fonts belong to this document and are released only when it is disposed.
                bodyFont.Dispose();
                boldFont.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
