/*
 * Draws a composite column chart that compares two periods. Series A holds the values of the
 * configured time range, and series B holds those of one whole comparison month; both are read
 * through dataTableDataWrapper with the same value source and negative-value flag. paintDiagram
 * builds one chart area. Series A sits on the primary X axis and series B on the X2 axis, and both
 * share one Y axis, so column heights compare on one scale. performDiagramSettings is a separate
 * override that sets plain column-chart labels and income/expenditure colors; paintDiagram here
 * does not call it. Errors in all three methods are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    public class UltraMonthlyInExComposed2DBarChartControler : UltraInExDiagramControler
    {
        #region Constructor

        public UltraMonthlyInExComposed2DBarChartControler(bool year, IO.Config.Parameter parameter,
            Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
        {
        }

        #endregion

        #region Public (Methods)

        //Paints the ultra chart diagram with received settings.
        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // The fields are stored so that performDiagramSettings, which reads the fields,
                // works on this same control and settings.
                this.ultraChartControl = ultraChartControl;
                this.ultraDiagramSettings = ultraDiagramSettings;

                DataTable dtSeriesAData = dataTableDataWrapper.getDataByTimeRange(
                    ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime,
                    ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);

                // Series B spans the whole compare-to month, from day 1 to the last day given by
                // DaysInMonth; for example, month 2 of a leap year ends on day 29. A month outside
                // 1 to 12 makes the DateTime constructor throw, and the catch below logs that.
                DateTime startDate = new DateTime(ultraDiagramSettings.CompareToYear,
                    ultraDiagramSettings.CompareToMonth, 1);
                DateTime endDate = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth,
                    DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));


                DataTable dtSeriesBData = dataTableDataWrapper.getDataByTimeRange(startDate, endDate,
                    ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);

                // The CompositeChart type is what lets the chart areas, layers and legends added
                // below drive the drawing.
                this.ultraChartControl.ChartType = ChartType.CompositeChart;

                ChartArea chartArea = new ChartArea();
                this.ultraChartControl.CompositeChart.ChartAreas.Add(chartArea);

                //X-axis:
                AxisItem xAxis = new AxisItem();
                xAxis.OrientationType = AxisNumber.X_Axis;
                xAxis.DataType = AxisDataType.String;
                xAxis.SetLabelAxisType = SetLabelAxisType.GroupBySeries;
                xAxis.Labels.ItemFormatString = "<ITEM_LABEL>";
                xAxis.Labels.Orientation = TextOrientation.Horizontal;

                //Y-axis:
                AxisItem yAxis = new AxisItem();
                yAxis.OrientationType = AxisNumber.Y_Axis;
                yAxis.DataType = AxisDataType.Numeric;
                yAxis.Labels.ItemFormatString = "<DATA_VALUE:0.#>";

                chartArea.Axes.Add(xAxis);
                chartArea.Axes.Add(yAxis);

                //Series A:
                NumericSeries seriesA = GetNumericSeriesBound(dtSeriesAData, "SeriesA");
                this.ultraChartControl.Series.Add(seriesA);

                // Series A is drawn as columns in the shared area, against the primary X axis and
                // the shared Y axis.
                ChartLayerAppearance layerSeriesA = new ChartLayerAppearance();
                layerSeriesA.ChartType = ChartType.ColumnChart;
                layerSeriesA.ChartArea = chartArea;
                layerSeriesA.AxisX = xAxis;
                layerSeriesA.AxisY = yAxis;
                layerSeriesA.Series.Add(seriesA);

                this.ultraChartControl.CompositeChart.ChartLayers.Add(layerSeriesA);

                //Create composite legend:
                CompositeLegend legend = new CompositeLegend();
                // Only layer A goes into the legend, so the legend shows series A's entries only.
                legend.ChartLayers.Add(layerSeriesA);
                // With the Percentage measure, the rectangle means left 0, top 75, width 20 and
                // height 25, all in percent of the chart. That places the legend in the lower-left
                // corner.
                legend.Bounds = new Rectangle(0, 75, 20, 25);
                legend.BoundsMeasureType = MeasureType.Percentage;
                legend.PE.ElementType = PaintElementType.Gradient;
                legend.PE.FillGradientStyle = GradientStyle.GlassTop;
                legend.PE.Fill = Color.CornflowerBlue;
                legend.PE.FillStopColor = Color.Transparent;
                legend.Border.CornerRadius = 10;
                legend.Border.Thickness = 0;

                this.ultraChartControl.CompositeChart.Legends.Add(legend);

                //Second X-axis:
                AxisItem x2Axis = new AxisItem();
                x2Axis.OrientationType = AxisNumber.X2_Axis;
                x2Axis.DataType = AxisDataType.String;
                x2Axis.SetLabelAxisType = SetLabelAxisType.GroupBySeries;
                x2Axis.Labels.ItemFormatString = "";
                x2Axis.Labels.Orientation = TextOrientation.Horizontal;
                x2Axis.Extent = 40;
                chartArea.Axes.Add(x2Axis);


                //Series B: 
                NumericSeries seriesB = GetNumericSeriesBound(dtSeriesBData, "SeriesB");
                // Series B is added to both the control's and the composite chart's series
                // collections, while series A goes only into the control's.
                this.ultraChartControl.Series.Add(seriesB);
                this.ultraChartControl.CompositeChart.Series.Add(seriesB);

                ChartLayerAppearance layerSeriesB = new ChartLayerAppearance();
                layerSeriesB.ChartType = ChartType.ColumnChart;
                layerSeriesB.ChartArea = chartArea;
                layerSeriesB.AxisX = x2Axis;
                // Layer B shares yAxis with layer A, so both periods are measured on one value
                // scale.
                layerSeriesB.AxisY = yAxis;
                layerSeriesB.Series.Add(seriesB);

                this.ultraChartControl.CompositeChart.ChartLayers.Add(layerSeriesB);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex);
            }
        }

        #endregion

        #region Private (Methods)

        //Bounds the values to the numeric chart series.
        private NumericSeries GetNumericSeriesBound(DataTable dt, string seriesName)
        {
            // The series is created before the try, so even if setting the label or source fails,
            // the caller still gets an instance rather than null.
            var series = new NumericSeries();

            try
            {
                series.Label = seriesName;
                series.Data.DataSource = dt;
                return series;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when bound numeric series: " + ex);
            }

            return series;
        }

        #endregion

        #region Protected (Override)

        //Fits the diagram dimensions onto the screen.
        protected override void performDiagramSettings()
        {
            try
            {
                // The chart type and layout are set before the base settings; the label settings
                // after the base call override the same properties if the base sets them.
                ultraChartControl.ChartType = ChartType.ColumnChart;
                ultraChartControl.Data.SwapRowsAndColumns = false; //this changes the rows to columns and vice versa

                base.performDiagramSettings();

                // X item labels get alignment and layout settings but are hidden at the end of
                // this block. The series labels are styled in Verdana 7, dim gray, centered, and
                // tilted by xAxesOrientationAngel.
                ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.None;
                ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                ultraChartControl.Axis.X.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.None;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Custom;
                ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = xAxesOrientationAngel;
                ultraChartControl.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.X.Labels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.X.Labels.Visible = false;

                // Colors are appended in a fixed order, each only when its check holds: orchid for
                // the combined income/expenditure/carry-over source, then green for income, then
                // red for expenditure. For example, if only the two request checks hold, the list
                // is green, red.
                var paintElementsToAdd = new System.Collections.Generic.List<PaintElement>();

                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    paintElementsToAdd.Add(createPaintElement(Color.DarkOrchid));

                if (ultraDiagramSettings.incomeValuesRequested())
                    paintElementsToAdd.Add(createPaintElement(Color.Green));

                if (ultraDiagramSettings.expenditureValuesRequested())
                    paintElementsToAdd.Add(createPaintElement(Color.Red));

                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElementsToAdd.ToArray());
                // With ApplyRowWise false, the skin's colors are applied by column rather than by
                // row.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = false;

                ultraChartControl.Axis.X2.Visible = true;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + ex);
            }
        }

        #endregion
    }
}
