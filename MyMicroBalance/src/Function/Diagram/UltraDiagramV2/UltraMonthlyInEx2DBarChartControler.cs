/*
 * Sets up an Infragistics UltraChart as a 2D column chart of monthly income and expenditure, plus
 * carry-over for one value source. paintDiagram lets the base class prepare the chart, then calls
 * performDiagramSettings. That method picks the column chart type, runs the base settings, and
 * then overrides axis labels, value labels and colours. Colours are an ordered list of paint
 * elements: first the main series, then the compare series when compare mode is on. Every
 * exception is logged rather than thrown, so a failure can leave the chart only partly configured.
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
    /// UltraDiagramControler class for 2D monthly bar charts
    /// </summary>
    public class UltraMonthlyInEx2DBarChartControler : UltraInExDiagramControler
    {
        /// <summary>
        /// Constructor of UltraMonthly2DBarChartControler
        /// </summary>
        /// <param name="year">Year bool flag</param>
        /// <param name="parameter">The current parameter instance</param>
        /// <param name="datamodel">The current datamodel instance</param>
        public UltraMonthlyInEx2DBarChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) :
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
            // performDiagramSettings takes no arguments and works on the ultraChartControl and
            // ultraDiagramSettings fields, which this class never assigns, so the base call has to
            // come first.
            try
            {
                //Call base method
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                //Perform diagram settings
                performDiagramSettings();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        /// <summary>
        /// Sets specific diagram settings of the UltraDiagramControler class.
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                //Special settings for the chart per class
                ultraChartControl.ChartType = ChartType.ColumnChart;
                // Chart type and swap flag are set before the base call, so the base settings run
                // against a column chart and every line after it can override what the base set.
                ultraChartControl.Data.SwapRowsAndColumns = false;

                //Call base method
                base.performDiagramSettings();

                //Display month names as x axis texts
                ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Custom;
                // The series labels take the custom angle from xAxesOrientationAngel, while the
                // item labels under each column are hidden.
                ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = xAxesOrientationAngel;
                ultraChartControl.Axis.X.Labels.Visible = false;
                ultraChartControl.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;

                //Extent for the x axis CompareMode descriptions
                if (ultraDiagramSettings.CompareMode)
                {
                    // Compare mode reserves 100 units of x axis extent; otherwise the extent left
                    // by the base settings is kept.
                    ultraChartControl.Axis.X.Extent = 100;
                }

                //Setting labels
                ChartTextAppearance ctaLabels = new ChartTextAppearance();
                ColumnChartAppearance seriesAppearance = new ColumnChartAppearance();
                ctaLabels.ChartTextFont = new Font("Segoe UI", 9);
                // Row and column -2 make this single text appearance apply to every row and column
                // rather than to one cell.
                ctaLabels.Column = -2;
                // Values show with up to two decimal places.
                ctaLabels.ItemFormatString = "<DATA_VALUE:##.##>";
                ctaLabels.Row = -2;
                ctaLabels.VerticalAlign = StringAlignment.Far;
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
                // The new appearance replaces any ColumnChart appearance set earlier, including by
                // the base call.
                ultraChartControl.ColumnChart = seriesAppearance;

                //Add paint elements
                List<PaintElement> paintElements = new List<PaintElement>();
                // Colours go carry-over, income, expenditure, then the compare colours in that
                // same order, and each is added only when its series is requested. Example:
                // compare mode with only income requested gives Green, then incomeCompareColor.
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    paintElements.Add(createPaintElement(Color.DarkOrchid));
                }
                if (ultraDiagramSettings.incomeValuesRequested())
                {
                    paintElements.Add(createPaintElement(Color.Green));
                }
                if (ultraDiagramSettings.expenditureValuesRequested())
                {
                    paintElements.Add(createPaintElement(Color.Red));
                }
                //For compare mode
                if (ultraDiagramSettings.CompareMode)
                {
                    if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    {
                        paintElements.Add(createPaintElement(carryOverCompareColor));
                    }
                }
                if ((ultraDiagramSettings.CompareMode) && (ultraDiagramSettings.incomeValuesRequested()))
                {
                    paintElements.Add(createPaintElement(incomeCompareColor));
                }
                if ((ultraDiagramSettings.CompareMode) && (ultraDiagramSettings.expenditureValuesRequested()))
                {
                    paintElements.Add(createPaintElement(expendituresCompareColor));
                }
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // With ApplyRowWise false the paint elements are assigned along the columns of the
                // bound data rather than its rows.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = false;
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
