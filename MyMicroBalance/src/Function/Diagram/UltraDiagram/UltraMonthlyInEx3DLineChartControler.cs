/*
 * Sets up an Infragistics UltraChart as a 3D line chart of monthly income, expenditures and
 * optionally carry-over. paintDiagram stores the chart and settings in inherited fields and binds
 * a table whose rows are series and whose columns are months. That table covers either the
 * selected range alone or that range plus a comparison period. It then calls
 * performDiagramSettings, which sets the chart type, runs the base settings, styles the X and Z
 * axes, applies the 3D view and gives one colour to each data row. Both methods log any exception
 * and return normally, so a failure can leave the chart partly configured.
 */
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Function.IO.Config;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// Adds only the 3D line layout to the base class; the inherited year flag decides whether the
    /// comparison period is a whole year or a single month.
    /// </summary>
    class UltraMonthlyInEx3DLineChartControler : UltraInExDiagramControler
    {
        public UltraMonthlyInEx3DLineChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(year, parameter, datamodel)
        {

        }

        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // The chart and settings are kept in fields because performDiagramSettings, called
                // at the end, reads them rather than taking parameters.
                this.ultraChartControl = ultraChartControl;
                this.ultraDiagramSettings = ultraDiagramSettings;

                // Clearing first keeps annotations from an earlier paint of the same chart from
                // staying on screen.
                this.ultraChartControl.Annotations.Annotations.Clear();

                if (!this.ultraDiagramSettings.CompareMode)
                {
                    this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeSwappedColumns(ultraDiagramSettings.TimeRangeStartTime,
                    ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource,
                    ultraDiagramSettings.ShowNegativeValues);
                }
                else
                {
                    DateTime compareModeStartDate;
                    DateTime compareModeEndDate;

                    // The comparison period comes from the settings. In year mode it runs from 1
                    // January to 31 December of CompareToYear. Otherwise it is CompareToMonth of
                    // that year, ending on the day DaysInMonth returns, e.g. 29 for February in a
                    // leap year. A month outside 1 to 12 makes the DateTime constructor throw, and
                    // the catch below logs it.
                    if(year)
                    {
                        compareModeStartDate = new DateTime(ultraDiagramSettings.CompareToYear, 1, 1);
                        compareModeEndDate = new DateTime(ultraDiagramSettings.CompareToYear, 12, 31);
                    }
                    else
                    {
                        compareModeStartDate = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, 1);
                        compareModeEndDate = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth,
                        DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));
                    }

                    // The selected range and the comparison period go to the wrapper in one call,
                    // so a single table holding both is bound.
                    this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeInCompareModeSwappedColumns(ultraDiagramSettings.TimeRangeStartTime,
                    ultraDiagramSettings.TimeRangeEndTime, compareModeStartDate, compareModeEndDate, ultraDiagramSettings.DiagramValueSource,
                    ultraDiagramSettings.ShowNegativeValues);
                }

                this.ultraChartControl.DataBind();

                this.performDiagramSettings();
            }
            catch (Exception e)
            {
                // The exception is only logged, and the chart keeps whatever data source it had
                // when the failure happened.
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        /// <summary>
        /// Reads the fields set in paintDiagram, so it only works after they have been assigned.
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                //ChartType
                this.ultraChartControl.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.LineChart3D;
                // Swapping stays off because the bound table already has one row per series and
                // one column per month.
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // The base settings run after the chart type is chosen and before the axis styling
                // below. For any property both set, the value assigned here is the one that stays.
                base.performDiagramSettings();

                //SandardChartSettings
                
                //Axis x
                this.ultraChartControl.Axis.X.Labels.Font = new Font("Verdana", 7.0F);
                this.ultraChartControl.Axis.X.Labels.FontColor = Color.DimGray;
                this.ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
                this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
                this.ultraChartControl.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                // In compare mode this vertical orientation is replaced further down, so changing
                // it here has no effect there.
                this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.VerticalLeftFacing;
                this.ultraChartControl.Axis.X.Labels.OrientationAngle = 0;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Font = new Font("Verdana", 7.0F);
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FontColor = Color.DimGray;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "";
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = 62;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                this.ultraChartControl.Axis.X.Labels.VerticalAlign = StringAlignment.Center;
                this.ultraChartControl.Axis.X.LineThickness = 1;
                this.ultraChartControl.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
                this.ultraChartControl.Axis.X.MajorGridLines.Color = Color.Gainsboro;
                this.ultraChartControl.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
                this.ultraChartControl.Axis.X.MajorGridLines.Visible = true;

                this.ultraChartControl.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
                this.ultraChartControl.Axis.X.MinorGridLines.Color = Color.LightGray;
                this.ultraChartControl.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
                this.ultraChartControl.Axis.X.MinorGridLines.Visible = false;
                this.ultraChartControl.Axis.X.TickmarkStyle = AxisTickStyle.Smart;
                this.ultraChartControl.Axis.X.Visible = true;
                
                //Axis z
                this.ultraChartControl.Axis.Z.Labels.HorizontalAlign = StringAlignment.Far;
                // The Z axis gets the same dotted, major-only gridlines as the X axis, with labels
                // aligned to the far side.
                this.ultraChartControl.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";
                this.ultraChartControl.Axis.Z.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.Z.Labels.Orientation = TextOrientation.VerticalLeftFacing;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Font = new Font("Verdana", 7.0F);
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.FontColor = Color.DimGray;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Far;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                this.ultraChartControl.Axis.Z.Labels.VerticalAlign = StringAlignment.Center;
                this.ultraChartControl.Axis.Z.LineThickness = 1;
                this.ultraChartControl.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
                this.ultraChartControl.Axis.Z.MajorGridLines.Color = Color.Gainsboro;
                this.ultraChartControl.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
                this.ultraChartControl.Axis.Z.MajorGridLines.Visible = true;
                this.ultraChartControl.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
                this.ultraChartControl.Axis.Z.MinorGridLines.Color = Color.LightGray;
                this.ultraChartControl.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
                this.ultraChartControl.Axis.Z.MinorGridLines.Visible = false;
                this.ultraChartControl.Axis.Z.TickmarkStyle = AxisTickStyle.Smart;
                this.ultraChartControl.Axis.Z.Visible = true;

                // These compare-mode overrides must stay after the general X-axis block, or that
                // block would overwrite them.
                if(ultraDiagramSettings.CompareMode)
                {
                    this.ultraChartControl.Axis.X.Extent = 110;
                    this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
                }

                //3D
                var view3dAppearance = new View3DAppearance();
                // Rotation and zoom are read from the settings on every call and cast to float for
                // View3DAppearance.
                view3dAppearance.XRotation = (float) ultraDiagramSettings.XAxes3DValue;
                view3dAppearance.YRotation = (float) ultraDiagramSettings.YAxes3DValue;
                view3dAppearance.ZRotation = (float) ultraDiagramSettings.ZAxes3DValue;
                view3dAppearance.Scale = (float)ultraDiagramSettings.Zooming3DValue;
                this.ultraChartControl.Transform3D = view3dAppearance;

                //ColorModel
                var paintElementsList = new List<PaintElement>();
                // Colours are added in a fixed order: green for income, red for expenditures and
                // dark orchid for carry-over, then the compare colours in the same order. With
                // ApplyRowWise each data row takes the paint element at its own position. The
                // swapped-column tables list earnings, then expenditures, then carry-over, with
                // the comparison rows appended last, so this order keeps each colour on its
                // series.
                if (ultraDiagramSettings.incomeValuesRequested()) paintElementsList.Add(createPaintElement(Color.Green));
                if (ultraDiagramSettings.expenditureValuesRequested()) paintElementsList.Add(createPaintElement(Color.Red));
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                    paintElementsList.Add(createPaintElement(Color.DarkOrchid));

                // Compare colours come after all main-period colours because the comparison rows
                // follow the main rows.
                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.incomeValuesRequested())
                    paintElementsList.Add(createPaintElement(incomeCompareColor));
                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.expenditureValuesRequested())
                    paintElementsList.Add(createPaintElement(expendituresCompareColor));
                if (ultraDiagramSettings.CompareMode)
                    if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                        paintElementsList.Add(createPaintElement(carryOverCompareColor));

                // ApplyRowWise makes each paint element colour one whole row, so each series gets
                // one colour.
                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElementsList.ToArray());
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                // As in paintDiagram, the error is logged and swallowed, and settings applied
                // before it stay in effect.
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
