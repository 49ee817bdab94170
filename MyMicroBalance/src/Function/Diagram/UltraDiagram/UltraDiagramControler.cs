/*
 * Provides the shared base for chart painters that draw onto an Infragistics UltraChart. The
 * constructor stores the parameters and the datamodel, and builds a DataTableDataWrapper for the
 * chosen year mode; each concrete subclass implements paintDiagram. The protected helpers all work
 * on the ultraChartControl field, and performDiagramSettings also reads ultraDiagramSettings, so
 * both fields must reference live objects before any helper or visibility property is used. The
 * helpers set titles, a gradient background, axis styling, a translucent fill per series,
 * placeholder rows and a centered message box. Each helper method catches its own exceptions and
 * logs them to the ExceptionHandler instead of throwing, so a failing step leaves the chart partly
 * configured and returns whatever it had built by then.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Function.Error;
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using SOLVARA.Languages;
using MyMicroBalance.Function.Statistics;
using Infragistics.UltraChart.Data;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Cryptic;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// Abstract base whose subclasses supply paintDiagram, which receives the chart and settings to
    /// draw with. The protected fields below are the state that subclasses and helpers share during
    /// one paint.
    /// </summary>
    public abstract class UltraDiagramControler
    {
        /// <summary>
        /// Handler fetched in the constructor through ExceptionHandler.getInstance; every catch
        /// block below logs through it.
        /// </summary>
        protected ExceptionHandler exceptionHandler;
        protected Datamodel.Datamodel datamodel;
        /// <summary>
        /// Application parameters; addLicenseKeyPhrase reads the stored license key from this
        /// object.
        /// </summary>
        protected Parameter parameterObject;
        /// <summary>
        /// Wrapper created in the constructor from the year flag and the datamodel passed in.
        /// </summary>
        protected DataTableDataWrapper dataTableDataWrapper;
        /// <summary>
        /// Target chart; no code in this class assigns it, yet every helper and visibility property
        /// dereferences it, so it must be set before they run.
        /// </summary>
        protected UltraChart ultraChartControl;
        /// <summary>
        /// Settings read by performDiagramSettings for the background and legend choices; like
        /// ultraChartControl, it must be set before that call.
        /// </summary>
        protected UltraDiagramSettings ultraDiagramSettings;
        protected const int xAxesOrientationAngel = 64;
        /// <summary>
        /// Year flag given to the constructor and forwarded to DataTableDataWrapper.
        /// </summary>
        protected bool year;
        /// <summary>
        /// Cached visibility flags for the three properties below. They start true and change only
        /// through those setters, so they can differ from the chart if its titles are toggled some
        /// other way.
        /// </summary>
        private bool showTitle = true;
        private bool showLeftChartDescription = true;
        private bool showBottomChartDescription = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameter">App parameters</param>
        /// <param name="datamodel">Datamodel</param>
        public UltraDiagramControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
        {
            // An exception here is logged and swallowed, so construction itself does not fail; any
            // field assigned after the failing step stays null.
            try
            {
                this.year = year;
                /* Export needed parameters and datamodel */
                exceptionHandler = ExceptionHandler.getInstance();
                this.datamodel = datamodel;
                this.parameterObject = parameter;
                // Built last, so if the wrapper's constructor throws, the fields above are already
                // set and only this one stays null.
                dataTableDataWrapper = new DataTableDataWrapper(year, this.datamodel);
            }
            catch (Exception e)
            {
                // Logs through exceptionHandler, which is the first field assigned in the try
                // block.
                exceptionHandler.logException("An error occured when initiating UltraDiagramControler: " + e.ToString());
            }
        }

        /// <summary>
        /// Paints the diagram on given UltraChart object with given UltraChartSettings object
        /// </summary>
        /// <param name="ultraChartControl">UltraChart</param>
        /// <param name="ultraDiagramSettings">UltraDiagramSettings</param>
        public abstract void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings);

        /// <summary>
        /// Sets the title of the diagram.
        /// Adds Vip-Info if app is not registrated.
        /// </summary>
        /// <param name="text">Title phrase</param>
        protected void setChartTitle(String text)
        {
            // Writes the title onto the chart's top title with a fixed look: centered, Arial 11
            // bold.
            try
            {
                /* Set chart title */
                ultraChartControl.TitleTop.Text = text;
                ultraChartControl.TitleTop.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.TitleTop.Font = new Font("Arial", 11, FontStyle.Bold);

                /* Add Vip-Info if app is not registrated */
                text = addLicenseKeyPhrase(text);
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when setting chart title: " + e.ToString());
            }
        }

        /// <summary>
        /// Adds Vip-Info, if app is not registrated.
        /// </summary>
        /// <param name="text">Original title or label</param>
        /// <returns>Title with Vip-Info</returns>
        protected String addLicenseKeyPhrase(String text)
        {
            // Returns text with a separator and the localized word for the key "vipinfo" appended
            // when no license key is stored or the stored key fails LicenseKeyValidator. Example:
            // title "Balance" with an empty key gives "Balance - " followed by that word; with a
            // valid key it comes back unchanged.
            try
            {
                /* Is app registrated? */
                String keyString = parameterObject.getLicenseKey();
                // An empty key string counts as unregistered and goes to the else branch. A null
                // key throws here, and the catch logs it before text is returned unchanged.
                if (!keyString.Equals(String.Empty))
                {
                    /* Is licensekey valid? */
                    LicenseKeyValidator keyValidator = new LicenseKeyValidator();
                    // A fresh validator checks a non-empty key; only a key it rejects gets the
                    // suffix.
                    if (!keyValidator.isValidKey(keyString))
                    {
                        text = text + " - " + Dictionary.getWord("vipinfo");
                    }
                }
                else
                {
                    text = text + " - " + Dictionary.getWord("vipinfo");
                }
            }
            catch (Exception e)
            {
                // On any failure the text built so far is returned, so callers still get a usable
                // label.
                exceptionHandler.logException("An error occured when adding licensekey phrase: " + e.ToString());
            }

            return text;
        }

        /// <summary>
        /// Sets Y-Axis label/title.
        /// </summary>
        /// <param name="text">Label</param>
        protected void setLeftChartTitle(String text)
        {
            // Puts the label, centered, on the left title area; whether it shows is controlled by
            // ShowLeftChartDescription, not here.
            try
            {
                /* Set left title */
                ultraChartControl.TitleLeft.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.TitleLeft.Text = text;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when setting left chart title: " + e.ToString());
            }
        }


        /// <summary>
        /// Creates an infragistics-specific color/fill structure.
        /// </summary>
        /// <param name="color">Color</param>
        /// <returns>Color/fill object</returns>
        protected virtual PaintElement createPaintElement(Color color)
        {
            // Created before the try block, so a failure while filling it in still returns a
            // non-null element, possibly with default settings.
            PaintElement pe = new PaintElement();

            try
            {
                // A solid fill in the given color with a transparent stroke, so the filled shapes
                // are drawn without an outline.
                pe.ElementType = PaintElementType.SolidFill;
                pe.Fill = color;
                pe.Stroke = Color.Transparent;
                // An opacity of 155 out of 255 makes the fill partly see-through and matches the
                // chart-wide ColorModel.AlphaLevel set in performDiagramSettings. Because this
                // method is virtual, subclasses can replace the style.
                pe.FillOpacity = 155;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating an PaintElement object: " + e.ToString());
            }

            return pe;
        }

        /// <summary>
        /// Sets X-Axis label/title.
        /// </summary>
        /// <param name="text">Label</param>
        protected void setBottomChartTitle(String text)
        {
            try
            {
                // Centers the label on the bottom title area; ShowBottomChartDescription decides
                // whether it is visible.
                ultraChartControl.TitleBottom.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.TitleBottom.Text = text;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when setting left chart title: " + e.ToString());
            }
        }

        /// <summary>
        /// Getter and setter for showTitle.
        /// </summary>
        protected virtual bool ShowTitle
        {
            // Returns the cached flag, not the chart's current TitleTop.Visible.
            get { return showTitle; }

            set
            {
                // Sets the top title's visibility to match value, then caches it. There is no
                // catch here, so a null ultraChartControl throws to the caller.
                if (value == true)
                {
                    ultraChartControl.TitleTop.Visible = true;
                }
                else
                {
                    ultraChartControl.TitleTop.Visible = false;
                }

                this.showTitle = value;
            }
        }

        /// <summary>
        /// Getter and setter for showLeftChartDescription
        /// </summary>
        protected virtual bool ShowLeftChartDescription
        {
            // Returns the cached flag rather than reading the chart.
            get { return showLeftChartDescription; }

            set
            {
                // One flag toggles three things together: the left title, the Y axis labels and
                // the Y series labels.
                if (value == true)
                {
                    /* Shows left title, left axis and left labels */
                    ultraChartControl.TitleLeft.Visible = true;
                    ultraChartControl.Axis.Y.Labels.Visible = true;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = true;
                }
                else
                {
                    /* Hides left title, left axis and left labels */
                    ultraChartControl.TitleLeft.Visible = false;
                    ultraChartControl.Axis.Y.Labels.Visible = false;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;
                }

                // Cached only after the chart calls succeed, so an exception above leaves the old
                // flag in place.
                this.showLeftChartDescription = value;
            }
        }

        /// <summary>
        /// Getter and setter for showBottomChartDescription
        /// </summary>
        protected virtual bool ShowBottomChartDescription
        {
            // Returns the cached flag rather than reading the chart.
            get { return showBottomChartDescription; }

            set
            {
                // The bottom description covers the bottom title, the X axis labels, the X series
                // labels and the Z axis labels, so the X and Z labels are shown or hidden
                // together.
                if (value == true)
                {
                    /* Show bottom title, bottom axis and bottom labels */
                    ultraChartControl.TitleBottom.Visible = true;
                    ultraChartControl.Axis.X.Labels.Visible = true;
                    ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = true;
                    ultraChartControl.Axis.Z.Labels.Visible = true;
                }
                else
                {
                    /* Hides bottom title, bottom axis and bottom labels */
                    ultraChartControl.TitleBottom.Visible = false;
                    ultraChartControl.Axis.X.Labels.Visible = false;
                    ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                    ultraChartControl.Axis.Z.Labels.Visible = false;
                }

                // Stored last, as in the other two setters.
                this.showBottomChartDescription = value;
            }
        }

        /// <summary>
        /// Creates a complete object array with empty zero data, e.g. "empty", 0
        /// Needed to avoid chart glitches, e.g. a single column bigger than all other columns in relation to the diagrams height
        /// </summary>
        /// <returns>Object array</returns>
        protected Object[] createEmptyObjectData(int columns)
        {
            // Returns an array of length columns whose first slot is the label "empty" and whose
            // other slots are 0. For example, columns 3 gives {"empty", 0, 0}, columns 1 gives
            // {"empty"} and columns 0 gives an empty array.
            Object[] log = null;

            try
            {
                // A negative columns value makes this allocation throw; the catch logs it and null
                // is returned.
                log = new Object[columns];

                for (int i = 0; i < log.Length; i++)
                {
                    // Slot 0 holds the row label and every later slot holds a zero value for one
                    // data column.
                    if (i == 0)
                    {
                        log[i] = "empty";
                    }
                    else
                    {
                        log[i] = 0;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating empty object data: " + e.ToString());
            }

            return log;
        }

        /// <summary>
        /// Creates an padding-free centered annotation.
        /// </summary>
        /// <param name="text">Text</param>
        /// <returns>Created annotation</returns>
        protected IAnnotation createCenteredAnnotation(String text)
        {
            // Stays null if anything below throws, so callers get null back in that case.
            BoxAnnotation annotation = null;

            try
            {
                /* Create bitmap graphic manually... */
                Bitmap bitmap = new Bitmap(100, 100);
                // The 100 by 100 bitmap only supplies a Graphics object for MeasureString; its
                // size does not limit the text being measured.
                Graphics graph = Graphics.FromImage(bitmap);

                annotation = new BoxAnnotation();
                annotation.Height = -1;
                annotation.Visible = true;
                annotation.Location.Type = LocationType.Pixels;
                annotation.Location.Type = LocationType.Rectangle;
                // Centers the box horizontally: half the chart width, using integer division,
                // minus half the measured text width. Example: width 401 and text 80 wide gives
                // 200 - 40 = 160.
                annotation.Location.LocationX = ultraChartControl.Width / 2 - graph.MeasureString(text, annotation.TextStyle.Font).Width / 2;
                // Same centering vertically: height 300 and text 14 high gives 150 - 7 = 143.
                annotation.Location.LocationY = ultraChartControl.Height / 2 - graph.MeasureString(text, annotation.TextStyle.Font).Height / 2;

                // The box gets a LemonChiffon fill; no other paint settings are set on this
                // element.
                PaintElement pe = new PaintElement();
                pe.Fill = Color.LemonChiffon;

                annotation.PE = pe;
                annotation.Text = text;
                annotation.TextStyle.HorizontalAlign = StringAlignment.Center;
                annotation.Width = -1;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating an annotation: " + e.ToString());
            }

            // The annotation is not attached to ultraChartControl here; the caller decides where
            // it goes.
            return annotation;
        }

        /// <summary>
        /// Performs common diagram settings based on Infragistics-specific high level objects.
        /// </summary>
        protected virtual void performDiagramSettings()
        {
            // Applies the common look before a subclass draws: background, tooltip colors, an
            // emptied custom skin, the legend, and fonts, grid lines and visibility for every
            // axis. A failure part way through is logged, and the settings after it are not
            // applied.
            try
            {
                /* Create background, if desired */
                if (ultraDiagramSettings.ShowBackground)
                {
                    // Rebuilds the gradient bitmap from the chart's current size each time this
                    // method runs.
                    this.paintBackground(ultraDiagramSettings.BackgroundColor);
                }
                else
                {
                    // Clearing the image removes a gradient left over from an earlier paint that
                    // had the background turned on.
                    ultraChartControl.BackgroundImage = null;
                }

                /* Tooltip */
                ultraChartControl.Tooltips.BackColor = Color.LightYellow;
                ultraChartControl.Tooltips.FontColor = Color.Black;
                ultraChartControl.Tooltips.BorderColor = Color.Silver;
                ultraChartControl.Tooltips.BorderThickness = 1;

                // Switching to a custom skin and clearing its paint elements means the skin starts
                // empty on every call instead of keeping elements from earlier paints.
                ultraChartControl.ColorModel.ModelStyle = ColorModels.CustomSkin;
                ultraChartControl.ColorModel.Skin.PEs.Clear();

                /* Legend */
                if (ultraDiagramSettings.ShowLegend)
                {
                    // When shown, the legend sits at the right edge of the chart.
                    ultraChartControl.Legend.Visible = true;
                    ultraChartControl.Legend.Location = LegendLocation.Right;
                }
                else
                {
                    ultraChartControl.Legend.Visible = false;
                }

                /* Set several axis and labels */

                ultraChartControl.Axis.X.Extent = 55;
                // Extents reserve space beside each axis for its labels: X gets 55, X2 gets 20 and
                // Y gets 35.
                ultraChartControl.Axis.X2.Extent = 20;
                ultraChartControl.Axis.Y.Extent = 35;

                // X labels are aligned far and X series labels are centered; further down, Y
                // labels and Y series labels are both aligned far horizontally.
                ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;

                ultraChartControl.Axis.X.Labels.VerticalAlign = StringAlignment.Far;
                ultraChartControl.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Near;

                ultraChartControl.Axis.Y.Labels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Far;

                ultraChartControl.Axis.Y.Labels.VerticalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.VerticalAlign = StringAlignment.Near;

                // The plot area behind the axes gets a light cream color, given as RGB 255, 248,
                // 220.
                ultraChartControl.Axis.BackColor = Color.FromArgb(255, 248, 220);
                ultraChartControl.Axis.X.Labels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.X.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.X.Labels.SeriesLabels.FontColor = Color.DimGray;

                ultraChartControl.Axis.X.LineThickness = 1;
                // All six axes share one grid style: dotted, fully opaque Gainsboro major lines
                // that are shown, and dotted LightGray minor lines that are hidden.
                ultraChartControl.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.X.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X.MajorGridLines.Visible = true;
                ultraChartControl.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.X.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X.MinorGridLines.Visible = false;

                ultraChartControl.Axis.X.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.X.Visible = true;

                ultraChartControl.Axis.X2.Labels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.X2.Labels.FontColor = Color.Gray;
                ultraChartControl.Axis.X2.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.X2.Labels.SeriesLabels.FontColor = Color.Gray;

                // The secondary axes X2, Y2 and Z2 are styled but stay hidden with their labels
                // off, so only X, Y and Z appear.
                ultraChartControl.Axis.X2.Labels.Visible = false;
                ultraChartControl.Axis.X2.LineThickness = 0;
                ultraChartControl.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.X2.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.X2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X2.MajorGridLines.Visible = true;
                ultraChartControl.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.X2.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.X2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X2.MinorGridLines.Visible = false;
                ultraChartControl.Axis.X2.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.X2.Visible = false;

                ultraChartControl.Axis.Y.Labels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Y.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Y.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Y.LineThickness = 1;
                ultraChartControl.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Y.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Y.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Y.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Y.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y.MinorGridLines.Visible = false;
                // Y uses a tick interval of 50 together with the Smart tick style.
                ultraChartControl.Axis.Y.TickmarkInterval = 50;
                ultraChartControl.Axis.Y.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Y.Visible = true;

                ultraChartControl.Axis.Y2.Labels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Y2.Labels.FontColor = Color.Gray;
                ultraChartControl.Axis.Y2.Labels.HorizontalAlign = StringAlignment.Near;
                // Y2 and Z2 labels get auto layout and vertical text, even though both axes are
                // hidden further down.
                ultraChartControl.Axis.Y2.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Y2.Labels.Orientation = TextOrientation.VerticalLeftFacing;

                ultraChartControl.Axis.Y2.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.FontColor = Color.Gray;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.FormatString = "";
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;

                ultraChartControl.Axis.Y2.Labels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Y2.Labels.Visible = false;
                ultraChartControl.Axis.Y2.LineThickness = 1;
                ultraChartControl.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Y2.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Y2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y2.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Y2.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Y2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y2.MinorGridLines.Visible = false;
                ultraChartControl.Axis.Y2.TickmarkInterval = 50;
                ultraChartControl.Axis.Y2.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Y2.Visible = false;

                ultraChartControl.Axis.Z.Labels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Z.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Z.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Z.LineThickness = 1;
                ultraChartControl.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Z.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Z.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Z.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Z.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z.MinorGridLines.Visible = false;
                ultraChartControl.Axis.Z.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Z.Visible = true;

                ultraChartControl.Axis.Z2.Labels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Z2.Labels.FontColor = Color.Gray;
                ultraChartControl.Axis.Z2.Labels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Z2.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z2.Labels.Orientation = TextOrientation.VerticalLeftFacing;

                ultraChartControl.Axis.Z2.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.FontColor = Color.Gray;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;

                ultraChartControl.Axis.Z2.Labels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Z2.Labels.Visible = false;
                // Sets the Z axis labels, not Z2, to show each item's label through the ITEM_LABEL
                // placeholder, even though the line sits among the Z2 settings.
                ultraChartControl.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.Z2.LineThickness = 1;
                ultraChartControl.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Z2.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Z2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z2.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
                ultraChartControl.Axis.Z2.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Z2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z2.MinorGridLines.Visible = false;
                ultraChartControl.Axis.Z2.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Z2.Visible = false;

                // Centers the background bitmap that paintBackground assigns.
                ultraChartControl.BackgroundImageLayout = ImageLayout.Center;
                // Chart-wide alpha of 155 out of 255, the same value createPaintElement gives each
                // fill.
                ultraChartControl.ColorModel.AlphaLevel = ((byte)(155));
                ultraChartControl.Name = "ultraChartControl";
                ultraChartControl.TabIndex = 0;
                // ZeroAligned keeps zero inside the value range, so the value axis starts from
                // zero.
                ultraChartControl.Data.ZeroAligned = true;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when performing common chart settings: " + e.ToString());
            }
        }


        /// <summary>
        /// Paints a background color with declining alpha level.
        /// </summary>
        /// <param name="backgroundColor">Background Color</param>
        protected virtual void paintBackground(Color backgroundColor)
        {
            try
            {
                // The bitmap matches the chart's current size. A zero width or height makes the
                // Bitmap constructor throw, which is logged and leaves the old background in
                // place.
                Bitmap bitmap = new Bitmap(ultraChartControl.Width, ultraChartControl.Height);
                Graphics graph = Graphics.FromImage(bitmap);
                // The gradient runs diagonally from the top-left corner in backgroundColor to the
                // bottom-right corner in white; for example, on a 400 by 300 chart it blends from
                // (0,0) to (400,300).
                LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(Convert.ToInt32(ultraChartControl.Width), Convert.ToInt32(ultraChartControl.Height)), backgroundColor, Color.White);
                // Fills the whole bitmap, so no area is left uncovered.
                graph.FillRectangle(brush, 0, 0, ultraChartControl.Width, ultraChartControl.Height);
                // Assigned to the chart, which performDiagramSettings centers through
                // BackgroundImageLayout.
                ultraChartControl.BackgroundImage = bitmap;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when painting charts background: " + e.ToString());
            }
        }
    }
}
