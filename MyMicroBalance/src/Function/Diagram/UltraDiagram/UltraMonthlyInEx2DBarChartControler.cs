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
    /// to a income/spending based 2D chart, expecially a chart, which shows the difference of income and expenses in a bar chart.
    /// </summary>
    public class UltraMonthlyInEx2DBarChartControler : UltraInExDiagramControler
    {
        #region constructor

        /// <summary>
        /// Public constructor of this class
        /// </summary>
        /// <param name="year"></param>
        /// <param name="parameter"></param>
        /// <param name="datamodel"></param>
        public UltraMonthlyInEx2DBarChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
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
                // The base binds the data. The settings follow, because the title totals read the
                // bound table.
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
                // column chart.
                ultraChartControl.ChartType = ChartType.ColumnChart;
                ultraChartControl.Data.SwapRowsAndColumns = false;

                
                base.performDiagramSettings();

                // rotate labels in x axis
                ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Custom;
                // Here the series labels are tilted by 64 degrees and the item labels are hidden,
                // so only one label row appears under the columns.
                ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = xAxesOrientationAngel;
                ultraChartControl.Axis.X.Labels.Visible = false;
                
                // rotate labels in Y Axis
                ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;
                if (ultraDiagramSettings.CompareMode)
                {
                    // Compare mode doubles the number of series, so the X axis gets more room for
                    // their labels.
                    ultraChartControl.Axis.X.Extent = 100;
                }


                // show or hide all values
                ChartTextAppearance chartTextAppenance = new ChartTextAppearance();
                ColumnChartAppearance columnChartAppearance = new ColumnChartAppearance();
                
                chartTextAppenance.ChartTextFont = new System.Drawing.Font("Arial", 7 , FontStyle.Regular);
                // Row and Column set to -2 make the value text apply to every column.
                chartTextAppenance.Column = -2;
                chartTextAppenance.ItemFormatString = "<DATA_VALUE:##.##>";
                chartTextAppenance.Row = -2;                
                // Far alignment puts the value text at the far end of the column.
                chartTextAppenance.VerticalAlign = StringAlignment.Far;
                if(ultraDiagramSettings.ShowAllValuesLine)
                {
                    chartTextAppenance.Visible = true;
                }
                else
                {
                    chartTextAppenance.Visible = false;
                }
                
                columnChartAppearance.ChartText.Add(chartTextAppenance);
                ultraChartControl.ColumnChart = columnChartAppearance;


                List<PaintElement> paintElements = new List<PaintElement>();
                // The colours go by column in this order (carry over, income, expenditures), so
                // the column order in the bound table must match.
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
                // With ApplyRowWise false each column gets its own colour, which matches the bar
                // layout where each value source is a column.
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
