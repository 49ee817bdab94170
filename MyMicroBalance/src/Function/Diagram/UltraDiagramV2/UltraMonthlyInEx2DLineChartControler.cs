/*
 * Sets up an Infragistics UltraChart as a 2D line chart of monthly income and expenditure, plus
 * carry-over for one value source. paintDiagram does not call the base paintDiagram. It stores the
 * chart and settings in fields, clears annotations, and binds a table from dataTableDataWrapper,
 * either for one time range or for that range plus a compare range. It then calls
 * performDiagramSettings, which reads those fields, sets the line chart type, runs the base
 * settings and overrides axes, value labels and line colours. Failures in either method are
 * logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    /// <summary>
    /// UltraMonthlyInExLineChartControler class for 2D monthly diagrams
    /// </summary>
    class UltraMonthlyInEx2DLineChartControler : UltraInExDiagramControler
    {
        /// <summary>
        /// Constructor of UltraMonthly2DLineChartControler
        /// </summary>
        /// <param name="year">Year bool flag</param>
        /// <param name="parameter">The current parameter instance</param>
        /// <param name="datamodel">The current datamodel instance</param>
        public UltraMonthlyInEx2DLineChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) :
            base(year, parameter, datamodel, dataProvider)
        {
        }

        /// <summary>
        /// Add's paint elements to the chart
        /// </summary>
        /// <param name="ultraChartControl">UltraChart winform object reference</param>
        /// <param name="ultraDiagramSettings">UltraDiagramSettings instance</param>
        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // Both fields must be set here because performDiagramSettings takes no arguments
                // and reads them.
                this.ultraChartControl = ultraChartControl;
                this.ultraDiagramSettings = ultraDiagramSettings;

                //Clear annotations
                this.ultraChartControl.Annotations.Annotations.Clear();

                //Diagram self created data structure (Month, verschiedene Spalten)
                if (!this.ultraDiagramSettings.CompareMode)
                {
                    // The wrapper returns this range with swapped columns, and
                    // performDiagramSettings leaves SwapRowsAndColumns false so the chart does not
                    // swap the table again.
                    this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeSwappedColumns(
                                                        ultraDiagramSettings.TimeRangeStartTime,
                                                        ultraDiagramSettings.TimeRangeEndTime,
                                                        ultraDiagramSettings.DiagramValueSource,
                                                        ultraDiagramSettings.ShowNegativeValues);
                }
                //Cross year compare modus
                else
                {

                    //Compare from/to datetimes
                    DateTime compareFromValue;
                    DateTime compareDateTimeTo;
                    // When year is true the compare range covers the whole CompareToYear;
                    // otherwise it covers the single month CompareToMonth of that year.
                    if (year)
                    {
                        compareFromValue = new DateTime(ultraDiagramSettings.CompareToYear, 1, 1);
                        compareDateTimeTo = new DateTime(ultraDiagramSettings.CompareToYear, 12, 31);
                    }
                    else
                    {
                        compareFromValue = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, 1);
                        // DaysInMonth gives the last day, e.g. 29 for month 2 of a leap year and
                        // 30 for month 4. An out-of-range month or year makes the DateTime
                        // constructor throw, and the catch below logs it.
                        compareDateTimeTo = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));
                    }

                    //Data based on but swapped columns
                    this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeInCompareModeSwappedColumns(
                                                        ultraDiagramSettings.TimeRangeStartTime,
                                                        ultraDiagramSettings.TimeRangeEndTime,
                                                        compareFromValue,
                                                        compareDateTimeTo,
                                                        ultraDiagramSettings.DiagramValueSource,
                                                        ultraDiagramSettings.ShowNegativeValues);

                }

                // DataBind follows the DataSource assignment so the chart takes up the new table
                // before the settings are applied.
                this.ultraChartControl.DataBind();

                //Perform ultra diagram settings
                performDiagramSettings();
            }
            catch (Exception e)
            {
                // If loading or binding fails, performDiagramSettings is skipped for this call,
                // though the annotations may already have been cleared.
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        /// <summary>
        /// Sets specific diagram settings of the UltraMonthlyInExLineChartControler class.
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                //Special settings for the chart per class
                ultraChartControl.ChartType = ChartType.LineChart;
                // Set before the base call, so the base settings run for a line chart and the
                // lines after it can override them.
                ultraChartControl.Data.SwapRowsAndColumns = false;

                //Call base method
                base.performDiagramSettings();

                //Display month names as x axis texts
                ultraChartControl.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Custom;
                // Here the item labels take the custom angle and the series labels are hidden, the
                // reverse of the column chart.
                ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                //Extent for the x axis CompareMode descriptions
                if (ultraDiagramSettings.CompareMode)
                {
                    // In compare mode the x axis gets 110 units of extent, and the item labels
                    // switch back to horizontal, overriding the custom angle set just above.
                    ultraChartControl.Axis.X.Extent = 110;
                    ultraChartControl.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
                }
                ultraChartControl.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
                //Setting labels
                ChartTextAppearance ctaLabels = new ChartTextAppearance();
                LineChartAppearance seriesAppearance = new LineChartAppearance();
                ctaLabels.ChartTextFont = new Font("Segoe UI", 9);
                // Row and column -2 make this text appearance apply to every point of every
                // series.
                ctaLabels.Column = -2;
                ctaLabels.ItemFormatString = "<DATA_VALUE:##.##>";
                ctaLabels.Row = -2;
                // Near alignment, where the column chart uses Far.
                ctaLabels.VerticalAlign = StringAlignment.Near;
                //Show all values?
                if (ultraDiagramSettings.ShowAllValuesLine)
                {
                    ctaLabels.Visible = true;
                }
                else
                {
                    ctaLabels.Visible = false;
                }
                seriesAppearance.ChartText.Add(ctaLabels);
                // Replaces any LineChart appearance, including one from the base settings.
                ultraChartControl.LineChart = seriesAppearance;

                //Add paint elements
                List<PaintElement> paintElements = new List<PaintElement>();
                // Line colours go income, expenditure, carry-over, unlike the carry-over-first
                // order of the bar charts, and each is added only when its series is requested.
                if (ultraDiagramSettings.incomeValuesRequested())
                {
                    paintElements.Add(createPaintElement(Color.Green));
                }
                if (ultraDiagramSettings.expenditureValuesRequested())
                {
                    paintElements.Add(createPaintElement(Color.Red));
                }
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    paintElements.Add(createPaintElement(Color.DarkOrchid));
                }
                // This loop runs before any compare colour is added, so only the main lines get
                // width 4; compare lines keep the width createPaintElement gives them. Example:
                // compare mode with only expenditure requested gives Red at width 4, then
                // expendituresCompareColor.
                foreach (PaintElement paintElement in paintElements)
                {
                    //Thicker lines
                    paintElement.StrokeWidth = 4;
                }
                //For compare mode
                if ((ultraDiagramSettings.CompareMode) && (ultraDiagramSettings.incomeValuesRequested()))
                {
                    paintElements.Add(createPaintElement(incomeCompareColor));
                }
                if ((ultraDiagramSettings.CompareMode) && (ultraDiagramSettings.expenditureValuesRequested()))
                {
                    paintElements.Add(createPaintElement(expendituresCompareColor));
                }
                // The carry-over compare colour comes last here, after the income and expenditure
                // compare colours.
                if (ultraDiagramSettings.CompareMode)
                {
                    if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    {
                        paintElements.Add(createPaintElement(carryOverCompareColor));
                    }
                }
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // ApplyRowWise true, unlike the column charts, applies the list one paint element
                // per row of the bound data.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                // Exceptions here are logged and swallowed, so the handler in paintDiagram never
                // sees them.
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
