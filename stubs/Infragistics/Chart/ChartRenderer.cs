// Stand-in for the Infragistics Windows Forms controls: draws an UltraChart plainly (no look-alike of the product).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.Win.UltraWinChart
{
    /// <summary>
    /// The bound table as the chart reads it: each row is a series (its label is the first, text
    /// column), each further column an item (its label is the column name). Swapping turns it round.
    /// </summary>
    internal class ChartTable
    {
        public string[] SeriesLabels, ItemLabels;
        public double[,] Values;

        public static ChartTable Read(object source, bool swap)
        {
            // Only a DataTable or a DataView is read here. Any other source, such as an array or a
            // list, gives no table, so no data is drawn; the real chart also binds to those
            // sources.
            DataTable table = source as DataTable ?? (source as DataView)?.Table;
            if (table == null || table.Columns.Count == 0) return null;
            bool labelled = !IsNumeric(table.Columns[0].DataType);
            List<DataColumn> columns = table.Columns.Cast<DataColumn>().Skip(labelled ? 1 : 0).Where(c => IsNumeric(c.DataType) || c.DataType == typeof(object)).ToList();
            ChartTable t = new ChartTable
            {
                SeriesLabels = table.Rows.Cast<DataRow>().Select((r, i) => labelled ? Convert.ToString(r[0]) : (i + 1).ToString()).ToArray(),
                ItemLabels = columns.Select(c => c.ColumnName).ToArray(),
                Values = new double[table.Rows.Count, columns.Count]
            };
            for (int r = 0; r < table.Rows.Count; r++)
                for (int c = 0; c < columns.Count; c++)
                {
                    object v = table.Rows[r][columns[c]];
                    double d;
                    t.Values[r, c] = v is IConvertible && double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
                }
            return swap ? t.Swapped() : t;
        }

        private static bool IsNumeric(Type t)
        {
            return t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }

        private ChartTable Swapped()
        {
            ChartTable t = new ChartTable { SeriesLabels = ItemLabels, ItemLabels = SeriesLabels, Values = new double[ItemLabels.Length, SeriesLabels.Length] };
            for (int r = 0; r < SeriesLabels.Length; r++)
                for (int c = 0; c < ItemLabels.Length; c++) t.Values[c, r] = Values[r, c];
            return t;
        }

        public int Rows { get { return SeriesLabels.Length; } }
        public int Items { get { return ItemLabels.Length; } }
    }

    /// <summary>
    /// Draws the chart into a rectangle: background, titles, legend, then the data as columns,
    /// bars, stacks, lines, a pie or a funnel, then the annotations. The 3D types are drawn flat
    /// as their 2D kin, the other types (tree map) as columns; a composite chart draws its first
    /// layer. Remembers the drawn elements with their tooltip texts.
    /// </summary>
    internal class ChartRenderer
    {
        private static readonly Color[] palette = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.Chocolate, Color.CadetBlue, Color.OliveDrab, Color.HotPink, Color.SlateGray };

        private readonly UltraChart chart;
        private readonly Graphics g;
        private readonly Rectangle bounds;
        private ChartTable table;
        private ChartType type;
        public readonly List<KeyValuePair<GraphicsPath, string>> HotSpots = new List<KeyValuePair<GraphicsPath, string>>();

        public ChartRenderer(UltraChart chart, Graphics g, Rectangle bounds)
        {
            this.chart = chart;
            this.g = g;
            this.bounds = bounds;
        }

        public static string Format(string format, string item, string series, double value, double percent)
        {
            if (string.IsNullOrEmpty(format)) return "";
            // Only these four tokens are replaced. Any other token stays in the text as written,
            // whereas the real chart understands further tokens.
            return Regex.Replace(format, @"<(ITEM_LABEL|SERIES_LABEL|DATA_VALUE|PERCENT_VALUE)(?::([^>]*))?>", m =>
            {
                string f = m.Groups[2].Success ? m.Groups[2].Value : "0.##";
                switch (m.Groups[1].Value)
                {
                    case "ITEM_LABEL": return item ?? "";
                    case "SERIES_LABEL": return series ?? "";
                    case "DATA_VALUE": return value.ToString(f);
                    default: return percent.ToString(f);
                }
            });
        }

        public void Render()
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            g.Clear(chart.BackColor);
            DrawBackgroundImage();

            type = chart.ChartType;
            object source = chart.DataSource;
            // Only the first layer that has a series is drawn, from its first series alone, with
            // the chart's own axes, colours and legend. The real composite chart draws every layer
            // in its own chart area, with its own legends.
            if (type == ChartType.CompositeChart)
            {
                ChartLayerAppearance layer = chart.CompositeChart.ChartLayers.FirstOrDefault(l => l.Series.Count > 0);
                type = layer != null ? layer.ChartType : ChartType.ColumnChart;
                source = layer?.Series[0].Data.DataSource;
            }
            table = ChartTable.Read(source, chart.Data.SwapRowsAndColumns);

            Rectangle area = Rectangle.Inflate(bounds, -6, -6);
            area = DrawTitles(area);
            if (table != null && table.Rows > 0 && table.Items > 0)
            {
                area = DrawLegend(area);
                // Every type not counted as a pie or a funnel goes to the axes drawing. So
                // doughnut, radar, spline and Gantt settings all come out as columns here, whereas
                // the real control draws each of them in its own form.
                if (IsSliced) DrawSlices(area);
                else DrawAxesChart(area);
            }
            DrawAnnotations();
        }

        private bool IsSliced
        {
            get { return type == ChartType.PieChart || type == ChartType.PieChart3D || IsFunnel; }
        }
        private bool IsFunnel
        {
            get { return type == ChartType.FunnelChart || type == ChartType.FunnelChart3D || type == ChartType.HierarchicalFunnelChart3D; }
        }
        private bool IsLine { get { return type == ChartType.LineChart || type == ChartType.LineChart3D; } }

        private void DrawBackgroundImage()
        {
            Image image = chart.BackgroundImage;
            if (image == null) return;
            switch (chart.BackgroundImageLayout)
            {
                case System.Windows.Forms.ImageLayout.Stretch:
                // Zoom is drawn like Stretch, filling the bounds without keeping the image's
                // proportions, which Windows Forms keeps for Zoom. Tile falls to the default case
                // and draws the image once at the top left instead of repeating it.
                case System.Windows.Forms.ImageLayout.Zoom: g.DrawImage(image, bounds); break;
                case System.Windows.Forms.ImageLayout.Center:
                    g.DrawImage(image, bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height); break;
                default: g.DrawImage(image, bounds.X, bounds.Y, image.Width, image.Height); break;
            }
        }

        // ---- colours ----

        /// <summary>Colour number index of count: the skin's paint elements in turn, else ColorBegin to ColorEnd, else a fixed palette.</summary>
        private Color ColorAt(int index, int count)
        {
            ColorAppearance model = chart.ColorModel;
            PaintElement pe = Skin(index);
            if (pe != null) return Color.FromArgb(pe.FillOpacity, pe.Fill);
            Color c;
            if (!model.ColorBegin.IsEmpty && !model.ColorEnd.IsEmpty && model.ModelStyle != ColorModels.CustomSkin)
            {
                double t = count <= 1 ? 0 : (double)index / (count - 1);
                Color a = model.ColorBegin, b = model.ColorEnd;
                c = Color.FromArgb((int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));
            }
            else c = palette[index % palette.Length];
            return Color.FromArgb(model.AlphaLevel, c);
        }

        private PaintElement Skin(int index)
        {
            List<PaintElement> pes = chart.ColorModel.Skin.PEs;
            return chart.ColorModel.ModelStyle == ColorModels.CustomSkin && pes.Count > 0 ? pes[index % pes.Count] : null;
        }

        /// <summary>Which colour a value takes: by its row with ApplyRowWise, else by its column.</summary>
        private int ColorIndex(int row, int item) { return chart.ColorModel.Skin.ApplyRowWise ? row : item; }

        // ---- titles, legend, annotations ----

        private Rectangle DrawTitles(Rectangle area)
        {
            // Only the top, bottom and left titles are drawn; the real chart also has a right
            // title.
            TitleAppearance top = chart.TitleTop, bottom = chart.TitleBottom, left = chart.TitleLeft;
            if (Shown(top))
            {
                int h = (int)g.MeasureString(top.Text, top.Font, area.Width).Height + 4;
                DrawText(top.Text, top.Font, Color.Black, new RectangleF(area.X, area.Y, area.Width, h), top.HorizontalAlign, StringAlignment.Near);
                area = new Rectangle(area.X, area.Y + h, area.Width, area.Height - h);
            }
            if (Shown(bottom))
            {
                int h = (int)g.MeasureString(bottom.Text, bottom.Font, area.Width).Height + 4;
                DrawText(bottom.Text, bottom.Font, Color.Black, new RectangleF(area.X, area.Bottom - h, area.Width, h), bottom.HorizontalAlign, StringAlignment.Far);
                area.Height -= h;
            }
            if (Shown(left))
            {
                SizeF size = g.MeasureString(left.Text, left.Font);
                int w = (int)size.Height + 4;
                float along = left.HorizontalAlign == StringAlignment.Near ? 0 : (area.Height - size.Width) / (left.HorizontalAlign == StringAlignment.Center ? 2 : 1);
                GraphicsState state = g.Save();
                g.TranslateTransform(area.X, area.Bottom - along);
                g.RotateTransform(-90);
                g.DrawString(left.Text, left.Font, Brushes.Black, 0, 0);
                g.Restore(state);
                area = new Rectangle(area.X + w, area.Y, area.Width - w, area.Height);
            }
            return area;
        }

        private static bool Shown(TitleAppearance title) { return title.Visible && !string.IsNullOrEmpty(title.Text); }

        private void DrawText(string text, Font font, Color color, RectangleF r, StringAlignment h, StringAlignment v)
        {
            using (StringFormat f = new StringFormat { Alignment = h, LineAlignment = v, Trimming = StringTrimming.EllipsisCharacter })
            using (Brush b = new SolidBrush(color))
                g.DrawString(text, font, b, r, f);
        }

        /// <summary>The legend names what the colours stand for: the slices, the rows, or the columns.</summary>
        private Rectangle DrawLegend(Rectangle area)
        {
            if (!chart.Legend.Visible) return area;
            List<KeyValuePair<string, Color>> entries = new List<KeyValuePair<string, Color>>();
            if (IsSliced)
                foreach (var s in Slices()) entries.Add(new KeyValuePair<string, Color>(s.Label, s.Color));
            else if (IsLine || chart.ColorModel.Skin.ApplyRowWise)
                for (int r = 0; r < table.Rows; r++) entries.Add(new KeyValuePair<string, Color>(table.SeriesLabels[r], ColorAt(r, table.Rows)));
            else
                for (int c = 0; c < table.Items; c++) entries.Add(new KeyValuePair<string, Color>(table.ItemLabels[c], ColorAt(c, table.Items)));

            Font font = chart.Font;
            int line = font.Height + 4;
            // Every location other than Right puts the legend along the bottom, whereas the real
            // control places it on the side that is set.
            bool right = chart.Legend.Location == LegendLocation.Right;
            int width = entries.Count == 0 ? 0 : entries.Max(e => (int)g.MeasureString(e.Key, font).Width) + line + 8;
            int perRow = right ? 1 : Math.Max(1, area.Width / Math.Max(1, width));
            int rows = (entries.Count + perRow - 1) / perRow;
            Rectangle box = right ? new Rectangle(area.Right - width, area.Y, width, Math.Min(area.Height, rows * line + 4))
                                  : new Rectangle(area.X, area.Bottom - rows * line - 4, area.Width, rows * line + 4);
            g.DrawRectangle(Pens.Silver, box);
            for (int i = 0; i < entries.Count; i++)
            {
                int x = box.X + 4 + (i % perRow) * width, y = box.Y + 2 + (i / perRow) * line;
                using (Brush b = new SolidBrush(entries[i].Value)) g.FillRectangle(b, x, y + 2, line - 6, line - 6);
                DrawText(entries[i].Key, font, chart.ForeColor, new RectangleF(x + line, y, width - line - 4, line), StringAlignment.Near, StringAlignment.Center);
            }
            return right ? new Rectangle(area.X, area.Y, area.Width - width - 6, area.Height)
                         : new Rectangle(area.X, area.Y, area.Width, area.Height - box.Height - 6);
        }

        /// <summary>Box annotations: placed in pixels, or in percent of the chart; -1 sizes fit the text.</summary>
        private void DrawAnnotations()
        {
            foreach (BoxAnnotation box in chart.Annotations.Annotations.OfType<BoxAnnotation>())
            {
                if (!box.Visible || string.IsNullOrEmpty(box.Text)) continue;
                SizeF size = g.MeasureString(box.Text, box.TextStyle.Font);
                float w = box.Width > 0 ? box.Width : size.Width + 8, h = box.Height > 0 ? box.Height : size.Height + 6;
                bool percent = box.Location.Type == LocationType.Percentage;
                float x = (float)(percent ? bounds.Width * box.Location.LocationX / 100 : box.Location.LocationX);
                float y = (float)(percent ? bounds.Height * box.Location.LocationY / 100 : box.Location.LocationY);
                RectangleF r = new RectangleF(bounds.X + x, bounds.Y + y, w, h);
                if (box.PE != null && !box.PE.Fill.IsEmpty) using (Brush b = new SolidBrush(box.PE.Fill)) g.FillRectangle(b, r);
                g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
                DrawText(box.Text, box.TextStyle.Font, Color.Black, r, box.TextStyle.HorizontalAlign, StringAlignment.Center);
            }
        }

        private void AddHotSpot(GraphicsPath path, string item, string series, double value, double percent)
        {
            HotSpots.Add(new KeyValuePair<GraphicsPath, string>(path, Format(chart.Tooltips.FormatString, item, series, value, percent)));
        }

        private void AddHotSpot(RectangleF r, string item, string series, double value)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(r);
            AddHotSpot(path, item, series, value, 0);
        }

        // ---- pie and funnel ----

        private class Slice { public string Label; public double Value; public Color Color; }

        /// <summary>One slice per row from its first value; values not above zero are left out, small ones join the others slice.</summary>
        private List<Slice> Slices()
        {
            PieChartAppearance look = SliceLook;
            double total = 0;
            for (int r = 0; r < table.Rows; r++) total += Math.Max(0, table.Values[r, 0]);
            List<Slice> slices = new List<Slice>();
            double others = 0;
            for (int r = 0; r < table.Rows; r++)
            {
                double v = table.Values[r, 0];
                if (v <= 0) continue;
                if (v / total * 100 < look.OthersCategoryPercent) others += v;
                else slices.Add(new Slice { Label = table.SeriesLabels[r], Value = v, Color = ColorAt(r, table.Rows) });
            }
            if (others > 0) slices.Add(new Slice { Label = look.OthersCategoryText, Value = others, Color = Color.FromArgb(chart.ColorModel.AlphaLevel, Color.Gray) });
            return slices;
        }

        private PieChartAppearance SliceLook
        {
            get
            {
                switch (type)
                {
                    case ChartType.PieChart: return chart.PieChart;
                    case ChartType.PieChart3D: return chart.PieChart3D;
                    case ChartType.FunnelChart: return chart.FunnelChart;
                    default: return (PieChartAppearance)chart.FunnelChart3D;
                }
            }
        }

        private void DrawSlices(Rectangle area)
        {
            List<Slice> slices = Slices();
            double total = slices.Sum(s => s.Value);
            if (total <= 0) return;
            SliceLabelAppearance labels = SliceLook.Labels;
            Font font = chart.Font;
            string[] texts = slices.Select(s => labels.Visible ? Format(labels.FormatString, s.Label, s.Label, s.Value, s.Value / total * 100) : "").ToArray();
            int textWidth = texts.Length == 0 ? 0 : texts.Max(t => (int)g.MeasureString(t, font).Width);
            if (IsFunnel) DrawFunnel(area, slices, texts, total, textWidth);
            else DrawPie(area, slices, texts, total, textWidth, labels.LeaderLinesVisible);
        }

        private void DrawPie(Rectangle area, List<Slice> slices, string[] texts, double total, int textWidth, bool leaderLines)
        {
            int d = Math.Max(10, Math.Min(area.Width - 2 * textWidth - 30, area.Height - 2 * chart.Font.Height - 20));
            RectangleF pie = new RectangleF(area.X + (area.Width - d) / 2f, area.Y + (area.Height - d) / 2f, d, d);
            PointF centre = new PointF(pie.X + d / 2f, pie.Y + d / 2f);
            float start = -90;
            for (int i = 0; i < slices.Count; i++)
            {
                float sweep = (float)(slices[i].Value / total * 360);
                using (Brush b = new SolidBrush(slices[i].Color)) g.FillPie(b, pie.X, pie.Y, d, d, start, sweep);
                g.DrawPie(Pens.White, pie.X, pie.Y, d, d, start, sweep);
                GraphicsPath path = new GraphicsPath();
                path.AddPie(pie.X, pie.Y, d, d, start, Math.Max(sweep, 0.01f));
                AddHotSpot(path, slices[i].Label, slices[i].Label, slices[i].Value, slices[i].Value / total * 100);
                if (texts[i].Length > 0)
                {
                    double a = (start + sweep / 2) * Math.PI / 180;
                    PointF edge = new PointF(centre.X + (float)Math.Cos(a) * d / 2, centre.Y + (float)Math.Sin(a) * d / 2);
                    PointF label = new PointF(centre.X + (float)Math.Cos(a) * (d / 2 + 14), centre.Y + (float)Math.Sin(a) * (d / 2 + 14));
                    if (leaderLines) g.DrawLine(Pens.Gray, edge, label);
                    bool rightSide = Math.Cos(a) >= 0;
                    SizeF size = g.MeasureString(texts[i], chart.Font);
                    DrawText(texts[i], chart.Font, chart.ForeColor, new RectangleF(rightSide ? label.X + 2 : label.X - size.Width - 2, label.Y - size.Height / 2, size.Width + 2, size.Height), StringAlignment.Near, StringAlignment.Center);
                }
                start += sweep;
            }
        }

        /// <summary>A funnel from wide to narrow, one band per slice in data order, each as high as its share.</summary>
        private void DrawFunnel(Rectangle area, List<Slice> slices, string[] texts, double total, int textWidth)
        {
            float w = Math.Max(20, area.Width - textWidth - 20), top = area.Y, h = area.Height;
            float cx = area.X + w / 2, y = top;
            Func<float, float> half = yy => w / 2 * (1 - 0.8f * (yy - top) / h);
            for (int i = 0; i < slices.Count; i++)
            {
                float bandH = (float)(slices[i].Value / total * h);
                PointF[] band = { new PointF(cx - half(y), y), new PointF(cx + half(y), y), new PointF(cx + half(y + bandH), y + bandH), new PointF(cx - half(y + bandH), y + bandH) };
                using (Brush b = new SolidBrush(slices[i].Color)) g.FillPolygon(b, band);
                g.DrawPolygon(Pens.White, band);
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(band);
                AddHotSpot(path, slices[i].Label, slices[i].Label, slices[i].Value, slices[i].Value / total * 100);
                if (texts[i].Length > 0)
                    DrawText(texts[i], chart.Font, chart.ForeColor, new RectangleF(cx + w / 2 + 10, y, textWidth + 4, Math.Max(bandH, chart.Font.Height)), StringAlignment.Near, StringAlignment.Center);
                y += bandH;
            }
        }

        // ---- columns, bars, stacks and lines ----

        private static double NiceStep(double range)
        {
            double raw = range / 5, power = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / power;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * power;
        }

        /// <summary>
        /// Columns and bars stand in one group per row, one per column inside it (stacked: one
        /// stack per row); lines run over the columns, one line per row.
        /// </summary>
        private void DrawAxesChart(Rectangle area)
        {
            // The 3D types read none of the View3DAppearance rotations or scale, which the real
            // control uses to turn and size its 3D scene.
            bool flat = type == ChartType.BarChart3D || type == ChartType.ColumnChart3D || type == ChartType.Stack3DBarChart || type == ChartType.LineChart3D;
            bool horizontal = type == ChartType.BarChart || type == ChartType.StackBarChart;
            bool stacked = type == ChartType.StackBarChart || type == ChartType.StackColumnChart || type == ChartType.Stack3DBarChart;
            bool line = IsLine;
            AxisAppearance valueAxis = horizontal ? chart.Axis.X : chart.Axis.Y, categoryAxis = horizontal ? chart.Axis.Y : chart.Axis.X;
            AxisLabelAppearance valueLabels = valueAxis.Labels, catLabels = categoryAxis.Labels;
            if (flat)
            {
                // a 3D type drawn flat as columns or lines: the value format is the one set on any axis
                AxisAppearance[] all = { chart.Axis.X, chart.Axis.Y, chart.Axis.Z };
                valueLabels = all.Select(a => a.Labels).FirstOrDefault(l => l.Visible && (l.ItemFormatString ?? "").Contains("DATA_VALUE")) ?? FlatLabels(chart.Axis.Y.Labels.Visible);
                catLabels = FlatLabels(all.Any(a => a.Labels.Visible || a.Labels.SeriesLabels.Visible));
            }
            int rows = table.Rows, items = table.Items;

            double min = 0, max = 0;
            bool first = line && !chart.Data.ZeroAligned;
            for (int r = 0; r < rows; r++)
            {
                double pos = 0, neg = 0;
                for (int c = 0; c < items; c++)
                {
                    double v = table.Values[r, c];
                    if (stacked) { if (v > 0) pos += v; else neg += v; }
                    else if (first) { min = max = v; first = false; }
                    else { min = Math.Min(min, v); max = Math.Max(max, v); }
                }
                if (stacked) { max = Math.Max(max, pos); min = Math.Min(min, neg); }
            }
            if (max - min < 1e-9) { max += 1; min -= min < 0 ? 1 : 0; }
            double step = NiceStep(max - min);
            min = Math.Floor(min / step) * step;
            max = Math.Ceiling(max / step) * step;

            string valueFormat = valueLabels.ItemFormatString ?? "<DATA_VALUE:0.##>";
            List<double> ticks = new List<double>();
            for (double v = min; v <= max + step / 2; v += step) ticks.Add(Math.Abs(v) < step / 1e6 ? 0 : v);
            string[] tickTexts = ticks.Select(v => valueLabels.Visible ? Format(valueFormat, v.ToString("0.##"), "", v, 0) : "").ToArray();
            SizeF tickSize = new SizeF(tickTexts.Max(t => g.MeasureString(t, valueLabels.Font).Width), valueLabels.Font.Height);

            // what stands along the category axis: the item (column) names for lines, the row names for groups
            AxisLabelAppearanceBase catLook;
            string[] catTexts;
            if (line || !catLabels.SeriesLabels.Visible)
            {
                catLook = catLabels;
                catTexts = line ? table.ItemLabels.Select(l => catLabels.Visible ? Format(catLabels.ItemFormatString ?? "<ITEM_LABEL>", l, "", 0, 0) : "").ToArray()
                                : new string[rows];
            }
            else
            {
                catLook = catLabels.SeriesLabels;
                catTexts = table.SeriesLabels.Select(l => Format(catLabels.SeriesLabels.FormatString ?? "<SERIES_LABEL>", "", l, 0, 0)).ToArray();
            }
            catTexts = catTexts.Select(t => t ?? "").ToArray();
            float catTextWidth = catTexts.Length == 0 ? 0 : catTexts.Max(t => g.MeasureString(t, catLook.Font).Width);
            bool rotated = !horizontal && catLook.Orientation != TextOrientation.Horizontal;
            float angle = catLook.Orientation == TextOrientation.Custom ? catLook.OrientationAngle : 90;
            float catExtent = categoryAxis.Extent > 0 ? categoryAxis.Extent
                : horizontal ? catTextWidth + 6 : rotated ? catTextWidth * (float)Math.Sin(angle * Math.PI / 180) + 8 : catLook.Font.Height + 6;
            if (catTexts.All(t => t.Length == 0) && categoryAxis.Extent <= 0) catExtent = 4;

            RectangleF plot = horizontal
                ? RectangleF.FromLTRB(area.X + catExtent, area.Y + 4, area.Right - tickSize.Width / 2, area.Bottom - tickSize.Height - 6)
                : RectangleF.FromLTRB(area.X + tickSize.Width + 6, area.Y + tickSize.Height / 2, area.Right - 6, area.Bottom - catExtent);
            if (plot.Width < 10 || plot.Height < 10) return;
            if (!chart.Axis.BackColor.IsEmpty) using (Brush b = new SolidBrush(chart.Axis.BackColor)) g.FillRectangle(b, plot);

            Func<double, float> map = v => horizontal ? plot.X + (float)((v - min) / (max - min)) * plot.Width
                                                       : plot.Bottom - (float)((v - min) / (max - min)) * plot.Height;

            // grid lines and value labels
            GridlinesAppearance grid = valueAxis.MajorGridLines;
            using (Pen gridPen = new Pen(Color.FromArgb(grid.AlphaLevel, grid.Color)) { DashStyle = grid.DrawStyle == LineDrawStyle.Dot ? DashStyle.Dot : DashStyle.Solid })
                for (int i = 0; i < ticks.Count; i++)
                {
                    float p = map(ticks[i]);
                    if (grid.Visible)
                    {
                        if (horizontal) g.DrawLine(gridPen, p, plot.Y, p, plot.Bottom);
                        else g.DrawLine(gridPen, plot.X, p, plot.Right, p);
                    }
                    if (tickTexts[i].Length == 0) continue;
                    if (horizontal) DrawText(tickTexts[i], valueLabels.Font, valueLabels.FontColor, new RectangleF(p - 60, plot.Bottom + 3, 120, tickSize.Height), StringAlignment.Center, StringAlignment.Near);
                    else DrawText(tickTexts[i], valueLabels.Font, valueLabels.FontColor, new RectangleF(area.X, p - tickSize.Height / 2, tickSize.Width + 2, tickSize.Height), StringAlignment.Far, StringAlignment.Center);
                }

            // the data
            int slots = line ? items : rows;
            float slot = (horizontal ? plot.Height : plot.Width) / slots;
            float zero = map(Math.Max(min, Math.Min(max, 0)));
            List<ChartTextAppearance> valueTexts = ((ChartTextHolderAppearance)(line ? (object)chart.LineChart : chart.ColumnChart))?.ChartText ?? new List<ChartTextAppearance>();
            if (line) DrawLines(plot, slot, map, valueTexts);
            else
                for (int r = 0; r < rows; r++)
                {
                    float start = (horizontal ? plot.Y : plot.X) + r * slot + slot * 0.1f, thick = slot * 0.8f / (stacked ? 1 : items);
                    double pos = 0, neg = 0;
                    for (int c = 0; c < items; c++)
                    {
                        double v = table.Values[r, c], from = 0;
                        if (stacked) { from = v >= 0 ? pos : neg; if (v >= 0) pos += v; else neg += v; }
                        float a = map(from), b = map(from + v), along = start + (stacked ? 0 : c * thick);
                        RectangleF bar = horizontal ? new RectangleF(Math.Min(a, b), along, Math.Abs(b - a), thick)
                                                    : new RectangleF(along, Math.Min(a, b), thick, Math.Abs(b - a));
                        // Every bar is filled with one solid colour. The gradient of a paint
                        // element (FillStopColor, FillGradientStyle) and the chart's effects list
                        // are not used here, although the real chart paints them.
                        using (Brush brush = new SolidBrush(ColorAt(ColorIndex(r, c), chart.ColorModel.Skin.ApplyRowWise ? rows : items))) g.FillRectangle(brush, bar);
                        AddHotSpot(bar, table.ItemLabels[c], table.SeriesLabels[r], v);
                        DrawValueText(valueTexts, r, c, v, horizontal ? new PointF(bar.Right + 2, bar.Y + bar.Height / 2) : new PointF(bar.X + bar.Width / 2, v < 0 ? bar.Bottom : bar.Y), horizontal);
                    }
                }

            // axis lines and category labels
            if (valueAxis.Visible && valueAxis.LineThickness > 0)
                using (Pen pen = new Pen(Color.DimGray, valueAxis.LineThickness))
                    if (horizontal) g.DrawLine(pen, plot.X, plot.Bottom, plot.Right, plot.Bottom); else g.DrawLine(pen, plot.X, plot.Y, plot.X, plot.Bottom);
            if (categoryAxis.Visible && categoryAxis.LineThickness > 0)
                using (Pen pen = new Pen(Color.DimGray, categoryAxis.LineThickness))
                    if (horizontal) g.DrawLine(pen, zero, plot.Y, zero, plot.Bottom); else g.DrawLine(pen, plot.X, zero, plot.Right, zero);
            for (int i = 0; i < catTexts.Length; i++)
            {
                if (catTexts[i].Length == 0) continue;
                float centre = (horizontal ? plot.Y : plot.X) + (i + 0.5f) * slot;
                if (horizontal) DrawText(catTexts[i], catLook.Font, catLook.FontColor, new RectangleF(area.X, centre - slot / 2, catExtent - 4, slot), StringAlignment.Far, StringAlignment.Center);
                else if (!rotated) DrawText(catTexts[i], catLook.Font, catLook.FontColor, new RectangleF(centre - slot / 2, plot.Bottom + 3, slot, catExtent - 3), StringAlignment.Center, StringAlignment.Near);
                else
                {
                    GraphicsState state = g.Save();
                    g.TranslateTransform(centre, plot.Bottom + 4);
                    g.RotateTransform(-angle);
                    SizeF size = g.MeasureString(catTexts[i], catLook.Font);
                    using (Brush b = new SolidBrush(catLook.FontColor)) g.DrawString(catTexts[i], catLook.Font, b, -size.Width, -size.Height / 2);
                    g.Restore(state);
                }
            }
        }

        private static AxisLabelAppearance FlatLabels(bool visible)
        {
            AxisLabelAppearance labels = new AxisLabelAppearance { Visible = visible, Orientation = TextOrientation.Custom, OrientationAngle = 64 };
            labels.SeriesLabels.Visible = visible;
            labels.SeriesLabels.Orientation = TextOrientation.Custom;
            labels.SeriesLabels.OrientationAngle = 64;
            return labels;
        }

        private void DrawLines(RectangleF plot, float slot, Func<double, float> map, List<ChartTextAppearance> valueTexts)
        {
            for (int r = 0; r < table.Rows; r++)
            {
                PointF[] points = new PointF[table.Items];
                for (int c = 0; c < table.Items; c++)
                {
                    points[c] = new PointF(plot.X + (c + 0.5f) * slot, map(table.Values[r, c]));
                    AddHotSpot(new RectangleF(points[c].X - 4, points[c].Y - 4, 8, 8), table.ItemLabels[c], table.SeriesLabels[r], table.Values[r, c]);
                }
                PaintElement pe = Skin(r);
                using (Pen pen = new Pen(ColorAt(r, table.Rows), pe != null ? pe.StrokeWidth : 2))
                    if (points.Length > 1) g.DrawLines(pen, points);
                using (Brush b = new SolidBrush(ColorAt(r, table.Rows)))
                    foreach (PointF p in points) g.FillEllipse(b, p.X - 3, p.Y - 3, 6, 6);
                for (int c = 0; c < table.Items; c++) DrawValueText(valueTexts, r, c, table.Values[r, c], points[c], false);
            }
        }

        /// <summary>The value labels of ChartText that apply to this row and column (-2 = all).</summary>
        private void DrawValueText(List<ChartTextAppearance> texts, int row, int item, double value, PointF at, bool horizontal)
        {
            foreach (ChartTextAppearance t in texts)
            {
                if (!t.Visible || (t.Row != -2 && t.Row != row) || (t.Column != -2 && t.Column != item)) continue;
                string text = Format(t.ItemFormatString ?? "<DATA_VALUE:0.##>", table.ItemLabels[item], table.SeriesLabels[row], value, 0);
                Font font = t.ChartTextFont ?? chart.Font;
                SizeF size = g.MeasureString(text, font);
                PointF p = horizontal ? new PointF(at.X, at.Y - size.Height / 2) : new PointF(at.X - size.Width / 2, value < 0 ? at.Y + 1 : at.Y - size.Height - 1);
                g.DrawString(text, font, Brushes.Black, p);
            }
        }
    }
}
