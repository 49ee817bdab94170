using System;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources.Appearance;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// Derived class of method UltraInExDiagramControler. It performs the settings to adjust the chart 
    /// to a income/spending based 3D chart, expecially a chart, which shows the difference of income and expenses in a bar chart.
    /// </summary>   
    public class UltraMonthlyInEx3DBarChartControler : UltraInExDiagramControler
    {
        #region constructor

        /// <summary>
        /// Public constructor of this class.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="parameter"></param>
        /// <param name="datamodel"></param>
        public UltraMonthlyInEx3DBarChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(year, parameter, datamodel)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// This method paints the diagram with the requested data and settings. It has to be overwritten
        /// from all based classes, because the code must be in the derived class itself, not in the base class. 
        /// (Otherwise it would paint the whole data set)
        /// </summary>
        /// <param name="ultraChartControl"></param>
        /// <param name="ultraDiagramSettings"></param>
        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // The base binds the data. performDiagramSettings must follow, because it reads
                // the bound table for the title totals.
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);
                performDiagramSettings();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        /// <summary>
        /// This method performes some common settings and the ones for lines and columns. 
        /// It has to be overwritten from all based classes, because the code must
        /// be in the derived class itself, not in the base class. 
        /// (Otherwise it will perform the common settings for lines and columns 
        /// without the derived class specific ones)
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                // The chart type is set before the base settings, so those settings apply to the
                // 3D column chart.
                ultraChartControl.ChartType = ChartType.ColumnChart3D;
                ultraChartControl.Data.SwapRowsAndColumns = false;

                
                base.performDiagramSettings();

                // perform the 3D chart specific settings
                View3DAppearance view3DAppearance = new View3DAppearance();
                view3DAppearance.XRotation = (float)ultraDiagramSettings.XAxes3DValue;
                // The Y rotation is shifted by 90 degrees and wrapped past 360, e.g. 300 gives 390
                // - 360 = 30. Exactly 270 gives 360, which is not wrapped because only values
                // above 360 are reduced.
                int valueToAdd = 90;
                int anotherValue = ultraDiagramSettings.YAxes3DValue;
                if (anotherValue + valueToAdd > 360)
                {
                    anotherValue = (anotherValue + valueToAdd) - 360;
                }
                else
                {
                    anotherValue = anotherValue + valueToAdd;
                }
                view3DAppearance.YRotation = (float)anotherValue;
                view3DAppearance.ZRotation = (float)ultraDiagramSettings.ZAxes3DValue;
                view3DAppearance.Scale = (float)ultraDiagramSettings.Zooming3DValue;
                ultraChartControl.Transform3D = view3DAppearance;

                List<PaintElement> paintElements = new List<PaintElement>();
                // In the bar charts carry over comes first, then income, then expenditures. This
                // is not the order used by the line chart.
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
                
                // add Compareparameters
                if (ultraDiagramSettings.CompareMode)
                {
                    if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    {
                        paintElements.Add(createPaintElement(carryOverCompareColor));
                    }
                }
                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.incomeValuesRequested())
                {
                    paintElements.Add(createPaintElement(incomeCompareColor));
                }
                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.expenditureValuesRequested())
                {
                    paintElements.Add(createPaintElement(expendituresCompareColor));
                }

                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // With ApplyRowWise false the colours go by column, so each value column gets one
                // colour in list order.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = false;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
        #endregion
    }
}
