/*
 * Sets up an Infragistics UltraChart as a 3D bar chart of monthly income and expenditure, plus
 * carry-over for one value source. paintDiagram lets the base class prepare the chart, then calls
 * performDiagramSettings. That method sets the chart type, runs the base settings and builds the
 * 3D view from the rotation and zoom settings. It then adds series colours in carry-over, income,
 * expenditure order, followed by their compare colours. Errors are logged, not thrown.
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
    /// UltraDiagramControler class for 3D monthly bar charts
    /// </summary>
    public class UltraMonthlyInEx3DBarChartControler : UltraInExDiagramControler
    {
        /// <summary>
        /// Constructor of UltraMonthly3DBarChartControler
        /// </summary>
        /// <param name="year">Year bool flag</param>
        /// <param name="parameter">The current parameter instance</param>
        /// <param name="datamodel">The current datamodel instance</param>
        public UltraMonthlyInEx3DBarChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) :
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
            // performDiagramSettings reads the ultraChartControl and ultraDiagramSettings fields,
            // which this class never assigns, so the base call must run first.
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
                ultraChartControl.ChartType = ChartType.BarChart3D;
                // Set before the base call, so the base settings run for a 3D bar chart and the
                // view and colours below can override them.
                ultraChartControl.Data.SwapRowsAndColumns = false;

                //Call base method
                base.performDiagramSettings();

                //Setting 3D selections
                View3DAppearance view = new View3DAppearance();
                view.XRotation = ultraDiagramSettings.XAxes3DValue;
                //Strange implementation in infragistics control: there is a -90 here..
                int subValue = 90;
                // The Y rotation from the settings is shifted by 90 and wrapped once past 360.
                // Example: 300 becomes 390, which is over 360, so the result is 30; 270 becomes
                // exactly 360 and stays 360 because the test is strictly greater.
                int yAxe3DValue = ultraDiagramSettings.YAxes3DValue;
                if (yAxe3DValue + subValue > 360)
                {
                    yAxe3DValue = yAxe3DValue + subValue - 360;
                }
                else
                {
                    yAxe3DValue = yAxe3DValue + subValue;
                }
                view.YRotation = yAxe3DValue;
                view.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                view.Scale = ultraDiagramSettings.Zooming3DValue;
                // The new view replaces any Transform3D left by the base settings.
                ultraChartControl.Transform3D = view;

                //Add paint elements
                List<PaintElement> paintElements = new List<PaintElement>();
                // Same colour order as the 2D column chart: carry-over, income, expenditure, then
                // the compare colours in that order, each only when its series is requested.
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
