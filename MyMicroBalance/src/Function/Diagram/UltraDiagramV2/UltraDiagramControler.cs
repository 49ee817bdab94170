/*
 * Builds the shared setup for Infragistics UltraChart diagrams: titles, axis label visibility,
 * translucent paint elements, a gradient background, a centered text box, and one long pass of
 * axis and grid styling. The constructor keeps the year flag, parameter, datamodel and data
 * provider, and wraps the provider in a DataTableDataWrapper. Derived classes implement
 * paintDiagram. The helpers here all work on the ultraChartControl and ultraDiagramSettings
 * fields, which the constructor never assigns. Each helper method catches its own exceptions and
 * logs them through the shared ExceptionHandler, then returns whatever value it had built so far.
 * The Show* properties have no such guard.
 */
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram.UltraDiagramV2;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    /// <summary>
    /// Abstract base for diagram controllers. Derived classes get the chart helpers and supply the
    /// drawing itself through paintDiagram.
    /// </summary>
    public abstract class UltraDiagramControler
    {
        protected ExceptionHandler exceptionHandler;
        protected Datamodel.Datamodel datamodel;
        protected Parameter parameterObject;
        protected DataTableDataWrapper dataTableDataWrapper;
        protected UltraChart ultraChartControl;
        protected UltraDiagramSettings ultraDiagramSettings;

        /// <summary>
        /// Angle constant made available to derived classes. Nothing in this class reads it.
        /// </summary>
        protected const int xAxesOrientationAngel = 64;

        /// <summary>
        /// Flag passed unchanged from the constructor. This class stores it but never reads it, so
        /// any effect it has is decided by derived classes.
        /// </summary>
        protected bool year;

        /// <summary>
        /// These three backing fields start true, but their initial values are not pushed to the
        /// chart. Only the property setters change chart visibility, so a getter can report true
        /// while the chart still has its own default state.
        /// </summary>
        private bool showTitle = true;
        private bool showLeftChartDescription = true;
        private bool showBottomChartDescription = true;

        /// <summary>
        /// Set once in the constructor. addLicenseKeyPhrase reads its HasVip flag on every call.
        /// </summary>
        protected readonly YearDiagramDataProviderV2 dataProvider;

        /// <summary>
        /// If any step throws, the error is logged and the object is still created. The fields
        /// after the failing step keep their default values, usually null.
        /// </summary>
        public UltraDiagramControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider)
        {
            try
            {
                this.year = year;

                exceptionHandler = ExceptionHandler.getInstance();
                this.datamodel = datamodel;
                parameterObject = parameter;
                this.dataProvider = dataProvider;

                // The wrapper is built over the same provider instance that is kept in
                // dataProvider, so both read the same source.
                dataTableDataWrapper = new DataTableDataWrapper(dataProvider);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when initiating UltraDiagramControler: " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the top title text and styles it: centered, Segoe UI 11 pt bold. A new Font is
        /// created on every call. If ultraChartControl is still null, the exception is logged and
        /// the title is left unchanged.
        /// </summary>
        protected void setChartTitle(string text)
        {
            try
            {
                ultraChartControl.TitleTop.Text = text;
                ultraChartControl.TitleTop.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.TitleTop.Font = new Font("Segoe UI", (float)11, FontStyle.Bold);
                text = addLicenseKeyPhrase(text);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when setting chart title: " + ex.ToString());
            }
        }

        /// <summary>
        /// Adds the localized "vipinfo" phrase when the provider reports no VIP status. For
        /// example, "Consumption" becomes "Consumption - " followed by that dictionary word. If the
        /// provider is null or the lookup throws, the error is logged and the original text is
        /// returned unchanged.
        /// </summary>
        protected string addLicenseKeyPhrase(string text)
        {
            try
            {
                if (!dataProvider.HasVip)
                {
                    text = text + " - " + Dictionary.getWord("vipinfo");
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when adding licensekey phrase: " + ex.ToString());
            }

            return text;
        }

        /// <summary>
        /// Sets and centers the left (vertical axis) title. Whether it is shown is controlled
        /// separately by ShowLeftChartDescription.
        /// </summary>
        protected void setLeftChartTitle(string text)
        {
            try
            {
                ultraChartControl.TitleLeft.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.TitleLeft.Text = text;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when setting left chart title: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns a solid fill in the given color with a transparent outline. FillOpacity 155 out
        /// of 255 makes the fill about 61 percent opaque, which matches the ColorModel.AlphaLevel
        /// set in performDiagramSettings. The element is created before the try block, so callers
        /// always get a non-null object even if a property assignment fails.
        /// </summary>
        protected virtual PaintElement createPaintElement(Color color)
        {
            PaintElement output = new PaintElement();

            try
            {
                output.ElementType = PaintElementType.SolidFill;
                output.Fill = color;
                output.Stroke = Color.Transparent;
                output.FillOpacity = 155;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when creating an PaintElement object: " + ex.ToString());
            }

            return output;
        }

        /// <summary>
        /// Sets and centers the bottom title. Its visibility is toggled by
        /// ShowBottomChartDescription together with the X and Z axis labels.
        /// </summary>
        protected void setBottomChartTitle(string text)
        {
            try
            {
                ultraChartControl.TitleBottom.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.TitleBottom.Text = text;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when setting left chart title: " + ex.ToString());
            }
        }

        /// <summary>
        /// The setter writes straight to the chart before storing the flag. Setting it before
        /// ultraChartControl is assigned throws a NullReferenceException, which is not caught here.
        /// The getter only returns the stored flag and never reads the chart back.
        /// </summary>
        protected virtual bool ShowTitle
        {
            set
            {
                if (value)
                {
                    ultraChartControl.TitleTop.Visible = true;
                }
                else
                {
                    ultraChartControl.TitleTop.Visible = false;
                }

                this.showTitle = value;
            }
            get
            {
                return this.showTitle;
            }
        }

        /// <summary>
        /// Shows or hides the left title, the Y axis labels and the Y series labels together as one
        /// unit. Like ShowTitle, it is not guarded against a null chart.
        /// </summary>
        protected virtual bool ShowLeftChartDescription
        {
            set
            {
                if (value)
                {
                    ultraChartControl.TitleLeft.Visible = true;
                    ultraChartControl.Axis.Y.Labels.Visible = true;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = true;
                }
                else
                {
                    ultraChartControl.TitleLeft.Visible = false;
                    ultraChartControl.Axis.Y.Labels.Visible = false;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;
                }

                this.showLeftChartDescription = value;
            }
            get
            {
                return this.showLeftChartDescription;
            }
        }

        /// <summary>
        /// Toggles the bottom title, the X axis labels, the X series labels and the Z axis labels.
        /// X and Z labels are grouped together because both are drawn along the bottom of the
        /// chart.
        /// </summary>
        protected virtual bool ShowBottomChartDescription
        {
            set
            {
                if (value)
                {
                    ultraChartControl.TitleBottom.Visible = true;
                    ultraChartControl.Axis.X.Labels.Visible = true;
                    ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = true;
                    ultraChartControl.Axis.Z.Labels.Visible = true;

                }
                else
                {
                    ultraChartControl.TitleBottom.Visible = false;
                    ultraChartControl.Axis.X.Labels.Visible = false;
                    ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                    ultraChartControl.Axis.Z.Labels.Visible = false;

                }

                this.showBottomChartDescription = value;
            }
            get
            {
                return this.showBottomChartDescription;
            }
        }

        /// <summary>
        /// Builds a placeholder data row: the first cell is the string "empty" and every other cell
        /// is a boxed int 0. For example, columns = 3 gives {"empty", 0, 0}. With 0 columns the
        /// result is an empty array. A negative count makes the array allocation throw an
        /// OverflowException, which is logged, and null is returned.
        /// </summary>
        protected object[] createEmptyObjectData(int columns)
        {
            object[] row = null;

            try
            {
                row = new Object[columns];
                for (int i = 0; i < row.Length; i++)
                {
                    if (i == 0)
                    {
                        row[i] = "empty";
                    }
                    else
                    {
                        row[i] = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when creating empty object data: " + ex.ToString());
            }

            return row;
        }

        /// <summary>
        /// Returns a box annotation placed so that its text sits in the middle of the chart's
        /// current size. It returns null if an exception occurs before the annotation is created.
        /// </summary>
        protected IAnnotation createCenteredAnnotation(string text)
        {
            BoxAnnotation annotation = null;

            try
            {
                // The 100x100 bitmap is used only to get a Graphics object for MeasureString. Its
                // size has no effect on the measured result.
                Bitmap newBitmap = new Bitmap(100, 100);
                Graphics graphics = Graphics.FromImage(newBitmap);
                annotation = new BoxAnnotation();
                annotation.Height = -1;
                annotation.Visible = true;
                annotation.Location.Type = LocationType.Percentage;
                // This second assignment replaces the Percentage set on the line above, so the
                // annotation uses absolute pixel coordinates.
                annotation.Location.Type = LocationType.Absolute;
                // The position is half the chart size minus half the measured text size. For
                // example, a chart 600 wide with text measuring 120 wide gives 300 - 60 = 240.
                // Width / 2 uses integer division before the subtraction, and the subtraction is
                // done in floating point. The text is measured with the annotation's default font,
                // so changing the font later would leave the text off center.
                annotation.Location.LocationX = ((ultraChartControl.Width / 2) - graphics.MeasureString(text, annotation.TextStyle.Font).Width / 2);
                annotation.Location.LocationY = ((ultraChartControl.Height / 2) - graphics.MeasureString(text, annotation.TextStyle.Font).Height / 2);
                PaintElement backgroundPE = new PaintElement();
                backgroundPE.Fill = Color.LemonChiffon;
                annotation.PE = backgroundPE;
                annotation.Text = text;
                annotation.TextStyle.HorizontalAlign = StringAlignment.Center;
                annotation.Width = -1;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when creating an annotation: " + ex.ToString());
            }

            return annotation;
        }

        /// <summary>
        /// Applies the settings shared by all diagrams. This method reads ultraDiagramSettings and
        /// ultraChartControl, so both must be assigned before it is called. It leaves the X, Y and
        /// Z label visibility alone, so earlier Show* choices survive this call.
        /// </summary>
        protected virtual void performDiagramSettings()
        {
            try
            {
                if (ultraDiagramSettings.ShowBackground)
                {
                    // The gradient is sized to the chart at the moment of this call, so the chart
                    // should already have its final dimensions.
                    paintBackground(ultraDiagramSettings.BackgroundColor);
                }
                else
                {
                    // Removes any gradient painted earlier, so that turning the background off
                    // also takes effect on a chart that was set up before.
                    ultraChartControl.BackgroundImage = null;
                }

                ultraChartControl.Tooltips.BackColor = Color.LightYellow;
                ultraChartControl.Tooltips.FontColor = Color.Black;
                ultraChartControl.Tooltips.BorderColor = Color.Silver;
                ultraChartControl.Tooltips.BorderThickness = 1;
                ultraChartControl.ColorModel.ModelStyle = ColorModels.CustomSkin;
                // Switching to a custom skin and clearing its paint elements discards any colors
                // added before this call. Series colors therefore have to be added to the skin
                // after performDiagramSettings runs.
                ultraChartControl.ColorModel.Skin.PEs.Clear();

                if (ultraDiagramSettings.ShowLegend)
                {
                    ultraChartControl.Legend.Visible = true;
                    ultraChartControl.Legend.Location = LegendLocation.Bottom;
                }
                else
                {
                    ultraChartControl.Legend.Visible = false;
                }

                // The extents reserve pixel space for the axis labels: 55 below the chart for the
                // X labels, 35 at the left for the Y labels, and 20 for the hidden X2 axis.
                ultraChartControl.Axis.X.Extent = 55;
                ultraChartControl.Axis.X2.Extent = 20;
                ultraChartControl.Axis.Y.Extent = 35;
                ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.Axis.X.Labels.VerticalAlign = StringAlignment.Far;
                ultraChartControl.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Near;

                ultraChartControl.Axis.Y.Labels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Y.Labels.VerticalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.VerticalAlign = StringAlignment.Near;

                ultraChartControl.Axis.BackColor = Color.FromArgb(255, 248, 220);

                ultraChartControl.Axis.X.Labels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.X.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.X.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.LineThickness = 1;
                ultraChartControl.Axis.X.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.X.MajorGridLines.Color = Color.Gainsboro;
                // All axes share one grid scheme: dotted Gainsboro major lines are shown and the
                // light gray minor lines are hidden. Only the secondary axes X2, Y2 and Z2 are
                // hidden completely.
                ultraChartControl.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X.MajorGridLines.Visible = true;
                ultraChartControl.Axis.X.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.X.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X.MinorGridLines.Visible = false;
                ultraChartControl.Axis.X.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.X.Visible = true;

                ultraChartControl.Axis.X2.Labels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.X2.Labels.FontColor = Color.Gray;
                ultraChartControl.Axis.X2.Labels.SeriesLabels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.X2.Labels.SeriesLabels.FontColor = Color.Gray;
                ultraChartControl.Axis.X2.Labels.Visible = false;
                ultraChartControl.Axis.X2.LineThickness = 0;
                ultraChartControl.Axis.X2.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.X2.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.X2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X2.MajorGridLines.Visible = true;
                ultraChartControl.Axis.X2.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.X2.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.X2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X2.MinorGridLines.Visible = false;
                ultraChartControl.Axis.X2.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.X2.Visible = false;

                ultraChartControl.Axis.Y.Labels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Y.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Y.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Y.LineThickness = 1;
                ultraChartControl.Axis.Y.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Y.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Y.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Y.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Y.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Y.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y.MinorGridLines.Visible = false;
                // A fixed interval of 50 between Y tick marks. Y2 uses the same value below so the
                // hidden secondary axis matches the primary one.
                ultraChartControl.Axis.Y.TickmarkInterval = 50;
                ultraChartControl.Axis.Y.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Y.Visible = true;

                ultraChartControl.Axis.Y2.Labels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Y2.Labels.FontColor = Color.Gray;
                ultraChartControl.Axis.Y2.Labels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Y2.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Y2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.FontColor = Color.Gray;
                // An empty format string for the hidden Y2 series labels, so no value text is
                // produced for them even if they are made visible later.
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.FormatString = "";
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Y2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Y2.Labels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Y2.Labels.Visible = false;
                ultraChartControl.Axis.Y2.LineThickness = 1;
                ultraChartControl.Axis.Y2.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Y2.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Y2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y2.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Y2.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Y2.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Y2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Y2.MinorGridLines.Visible = false;
                ultraChartControl.Axis.Y2.TickmarkInterval = 50;
                ultraChartControl.Axis.Y2.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Y2.Visible = false;

                ultraChartControl.Axis.Z.Labels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Z.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Z.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Z.LineThickness = 1;
                ultraChartControl.Axis.Z.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Z.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Z.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Z.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Z.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Z.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z.MinorGridLines.Visible = false;
                ultraChartControl.Axis.Z.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Z.Visible = true;

                ultraChartControl.Axis.Z2.Labels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Z2.Labels.FontColor = Color.Gray;
                ultraChartControl.Axis.Z2.Labels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Z2.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.Font = new Font("Segoe UI", 9.0f);
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.FontColor = Color.Gray;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Z2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Z2.Labels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Z2.Labels.Visible = false;
                // This line applies to the primary Z axis, not Z2. The <ITEM_LABEL> token makes
                // each Z label show the item's label.
                ultraChartControl.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.Z2.LineThickness = 1;
                ultraChartControl.Axis.Z2.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Z2.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.Z2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z2.MajorGridLines.Visible = true;
                ultraChartControl.Axis.Z2.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.Z2.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.Z2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.Z2.MinorGridLines.Visible = false;
                ultraChartControl.Axis.Z2.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.Z2.Visible = false;

                // Centers the gradient bitmap. If the chart is later resized, the bitmap keeps its
                // old size and stays centered.
                ultraChartControl.BackgroundImageLayout = ImageLayout.Center;
                // Alpha 155 of 255 for the color model, matching the FillOpacity used in
                // createPaintElement.
                ultraChartControl.ColorModel.AlphaLevel = ((byte)(155));
                ultraChartControl.Name = "ultraChartControl";
                ultraChartControl.TabIndex = 0;
                // Keeps the value axis aligned to zero, so all bars and areas start from a zero
                // baseline.
                ultraChartControl.Data.ZeroAligned = true;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when performing common chart settings: " + ex.ToString());
            }
        }

        /// <summary>
        /// Paints a diagonal gradient, from backgroundColor at the top left to white at the bottom
        /// right, into a bitmap the size of the chart and sets it as the chart's background image.
        /// A chart with zero width or height makes the Bitmap constructor throw; the error is
        /// logged and the existing background is kept.
        /// </summary>
        protected virtual void paintBackground(Color backgroundColor)
        {

            try
            {
                Bitmap backgroundBitmap = new Bitmap(ultraChartControl.Width, ultraChartControl.Height);
                Graphics g = Graphics.FromImage(backgroundBitmap);
                LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(Convert.ToInt32(ultraChartControl.Width), Convert.ToInt32(ultraChartControl.Height)), backgroundColor, Color.White);

                g.FillRectangle(brush, 0, 0, ultraChartControl.Width, ultraChartControl.Height);
                ultraChartControl.BackgroundImage = backgroundBitmap;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when painting charts background: " + ex.ToString());
            }
        }

        /// <summary>
        /// Implementations receive the chart and its settings as parameters. Because the base
        /// helpers read the ultraChartControl and ultraDiagramSettings fields instead, an
        /// implementation has to copy both into those fields before calling performDiagramSettings,
        /// the title setters or the Show* properties.
        /// </summary>
        public abstract void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings);
    }
}
