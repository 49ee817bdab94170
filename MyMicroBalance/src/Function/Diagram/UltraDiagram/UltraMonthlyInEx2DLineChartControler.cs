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
    /// to a income/spending based 2D chart, expecially a chart, which shows the difference of income and expanses in a line chart.
    /// </summary>
    class UltraMonthlyInEx2DLineChartControler : UltraInExDiagramControler
    {
        #region constructor

        /// <summary>
        /// Public constructor of this class.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="parameter"></param>
        /// <param name="datamodel"></param>
        public UltraMonthlyInEx2DLineChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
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
                // The binding steps are repeated here instead of calling the base, because the
                // line chart needs the swapped-column data, where each series is a row.
                this.ultraChartControl = ultraChartControl;
                this.ultraDiagramSettings = ultraDiagramSettings;

                // clear all annotations
                this.ultraChartControl.Annotations.Annotations.Clear();

                // are we in comparemode?
                if (!this.ultraDiagramSettings.CompareMode)
                {
                    // The swapped layout is also the one SumIncomeAndExpendituresForLineCharts
                    // expects when the title totals are built.
                    this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeSwappedColumns(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);
                }
                else
                {
                    DateTime comparableTimeRangeStartTime;
                    DateTime comparableTimeRangeEndTime;

                    // The comparison period is built as in the base class: a whole year in year
                    // mode, otherwise the full month, e.g. April gives days 1 to 30.
                    if (year == true)
                    {
                        comparableTimeRangeStartTime = new DateTime(ultraDiagramSettings.CompareToYear, 1, 1);
                        comparableTimeRangeEndTime = new DateTime(ultraDiagramSettings.CompareToYear, 12, 31);
                    }
                    else
                    {
                        comparableTimeRangeStartTime = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, 1);
                        comparableTimeRangeEndTime = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));
                    }
                    this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeInCompareModeSwappedColumns(ultraDiagramSettings.TimeRangeStartTime,
                        ultraDiagramSettings.TimeRangeEndTime,
                        comparableTimeRangeStartTime,
                        comparableTimeRangeEndTime,
                        ultraDiagramSettings.DiagramValueSource,
                        ultraDiagramSettings.ShowNegativeValues);
                }

                this.ultraChartControl.DataBind();

                // The settings must run after DataBind, because the title totals read the bound
                // table.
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
                ultraChartControl.ChartType = ChartType.LineChart;
                ultraChartControl.Data.SwapRowsAndColumns = false;

                base.performDiagramSettings();

                // rotate labels in x axis
                ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                // X labels are tilted by 64 degrees so that many time steps fit on the axis.
                ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;

                ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                if (ultraDiagramSettings.CompareMode)
                {
                    // In compare mode the axis gets more room and the labels go back to
                    // horizontal, replacing the tilt set above.
                    ultraChartControl.Axis.X.Extent = 110;
                    ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
                }


                // rotate labels in Y Axis
                ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;

                // show or hide all values
                ChartTextAppearance chartTextAppenance = new ChartTextAppearance();
                LineChartAppearance lineChartAppearance = new LineChartAppearance();
               
                chartTextAppenance.ChartTextFont = new System.Drawing.Font("Arial", 7 , FontStyle.Regular);
                // Row and Column set to -2 make the value text apply to every data point and not
                // just to one cell.
                chartTextAppenance.Column = -2;
                chartTextAppenance.ItemFormatString = "<DATA_VALUE:##.##>";
                chartTextAppenance.Row = -2;
                chartTextAppenance.VerticalAlign = StringAlignment.Near;
                if (ultraDiagramSettings.ShowAllValuesLine)
                {
                    chartTextAppenance.Visible = true;
                }
                else
                {
                    chartTextAppenance.Visible = false;
                }

                
                lineChartAppearance.ChartText.Add(chartTextAppenance);
                ultraChartControl.LineChart = lineChartAppearance;


                // adjust colors
                List<PaintElement> paintElements = new List<PaintElement>();
                // The colours are assigned row-wise in list order, so this order (income,
                // expenditures, carry over) has to match the order of the series rows.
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
                // Only the main series get the thicker stroke. The comparison colours are added
                // after this loop and keep the default width.
                foreach (PaintElement paintElement in paintElements)
                {
                    paintElement.StrokeWidth = 4;
                }

                // add Compareparameters
                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.incomeValuesRequested())
                {
                    // The comparison colours follow all main colours, so the comparison rows have
                    // to come after the main rows in the bound data.
                    paintElements.Add(createPaintElement(incomeCompareColor));
                }
                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.expenditureValuesRequested())
                {
                    paintElements.Add(createPaintElement(expendituresCompareColor));
                }
                if (ultraDiagramSettings.CompareMode)
                {
                    if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    {
                        paintElements.Add(createPaintElement(carryOverCompareColor));
                    }
                }
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // With ApplyRowWise each row (series) gets its own colour.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
        #endregion
    }
}
