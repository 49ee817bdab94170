/*
 * Draws income and expenditure figures as a 3D line chart on an Infragistics UltraChart.
 * paintDiagram stores the chart and settings in inherited fields and binds a table from the
 * inherited data wrapper, either for the selected time range alone or, in compare mode, together
 * with a second range; it then calls performDiagramSettings. That method sets the chart type, runs
 * the base settings and overrides the axis styling. It then applies the 3D rotation and zoom from
 * the settings and appends one colour per requested series. Both methods log any exception instead
 * of rethrowing it, so a failed paint can leave the chart partly configured.
 */
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2 {
    class UltraMonthlyInEx3DLineChartControler : UltraInExDiagramControler {
        public UltraMonthlyInEx3DLineChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel,
            YearDiagramDataProviderV2 dataProvider)
            : base(year, parameter, datamodel, dataProvider) {
        }

        #region methods

        /// <summary>
        /// Paint the diagram.
        /// </summary>
        public override void paintDiagram(Infragistics.Win.UltraWinChart.UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings) {
            try {
                // These fields must be set first because performDiagramSettings reads
                // ultraChartControl and ultraDiagramSettings rather than taking them as
                // parameters.
                this.ultraChartControl = ultraChartControl;
                this.ultraDiagramSettings = ultraDiagramSettings;
                // Annotations are cleared on every paint, so those left by an earlier paint do not
                // stay on top of the new data.
                ultraChartControl.Annotations.Annotations.Clear();
                if (!this.ultraDiagramSettings.CompareMode) {
                    ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeSwappedColumns(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);
                } else {

                    DateTime compareToStartTime;
                    DateTime compareToEndTime;

                    // In year mode the comparison range is the whole of CompareToYear, from
                    // January 1 to December 31. Otherwise it is the full CompareToMonth, whose
                    // last day comes from DaysInMonth, so a February in a leap year ends on day
                    // 29. A CompareToMonth outside 1 to 12 makes the DateTime constructor throw,
                    // and the catch below logs it.
                    if (year) {
                        compareToStartTime = new DateTime(ultraDiagramSettings.CompareToYear, 1, 1);
                        compareToEndTime = new DateTime(ultraDiagramSettings.CompareToYear, 12, 31);
                    } else {
                        compareToStartTime = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, 1);
                        compareToEndTime = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));
                    }

                    // The compare table covers both the selected range and the comparison range;
                    // performDiagramSettings later adds the comparison colours after the main
                    // ones.
                    ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeInCompareModeSwappedColumns(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, compareToStartTime, compareToEndTime, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);
                }
                // Binding happens before performDiagramSettings runs, so the chart type and
                // styling are applied to a chart that already holds the new table.
                ultraChartControl.DataBind();
                performDiagramSettings();
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        /// <summary>
        /// Perform diagram specific settings.
        /// </summary>
        protected override void performDiagramSettings() {
            try {
                // The table comes from the SwappedColumns getters and is used as delivered, so the
                // chart is told not to swap rows and columns again.
                ultraChartControl.ChartType = ChartType.LineChart3D;
                ultraChartControl.Data.SwapRowsAndColumns = false;

                // The base settings run before the axis lines below, so where both set the same
                // property, the values in this method win.
                base.performDiagramSettings();

                ultraChartControl.Axis.X.Labels.Font = new Font("Segoe UI", 9);
                ultraChartControl.Axis.X.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                // This vertical X label orientation is replaced by a horizontal one further down
                // when compare mode is on.
                ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.X.Labels.OrientationAngle = 0;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Font = new Font("Segoe UI", 9);
                ultraChartControl.Axis.X.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "";
                ultraChartControl.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
                ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = 62;
                ultraChartControl.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.X.Labels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.X.LineThickness = 1;
                ultraChartControl.Axis.X.MajorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.X.MajorGridLines.Color = Color.Gainsboro;
                ultraChartControl.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X.MajorGridLines.Visible = true;
                ultraChartControl.Axis.X.MinorGridLines.AlphaLevel = 255;
                ultraChartControl.Axis.X.MinorGridLines.Color = Color.LightGray;
                ultraChartControl.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                ultraChartControl.Axis.X.MinorGridLines.Visible = false;
                ultraChartControl.Axis.X.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.X.Visible = true;

                ultraChartControl.Axis.Z.Labels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.Z.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z.Labels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Font = new Font("Segoe UI", 9);
                ultraChartControl.Axis.Z.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                ultraChartControl.Axis.Z.Labels.VerticalAlign = StringAlignment.Center;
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

                // Compare mode sets the X axis extent to 110 and lays its labels flat. This block
                // must stay after the general X label settings, which it overrides.
                if (ultraDiagramSettings.CompareMode) {
                    ultraChartControl.Axis.X.Extent = 110;
                    ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
                }

                // A new View3DAppearance is built on every call from the rotation and zoom values
                // in the settings, cast to float, and it replaces the previous Transform3D.
                View3DAppearance view3DAppearance = new View3DAppearance();
                view3DAppearance.XRotation = (float)ultraDiagramSettings.XAxes3DValue;
                view3DAppearance.YRotation = (float)ultraDiagramSettings.YAxes3DValue;
                view3DAppearance.ZRotation = (float)ultraDiagramSettings.ZAxes3DValue;
                view3DAppearance.Scale = (float)ultraDiagramSettings.Zooming3DValue;

                ultraChartControl.Transform3D = view3DAppearance;

                // Colours are collected in series order: green for income, red for expenditure and
                // dark orchid for carry-over, then in compare mode the inherited comparison
                // colours in the same order. If income and expenditure are both requested with the
                // carry-over source in compare mode, six elements are added.
                List<PaintElement> paintList = new List<PaintElement>();

                if (ultraDiagramSettings.incomeValuesRequested()) {
                    paintList.Add(createPaintElement(Color.Green));
                }

                if (ultraDiagramSettings.expenditureValuesRequested()) {
                    paintList.Add(createPaintElement(Color.Red));
                }

                // The carry-over colour depends only on the value source being
                // IncomeNExpendituresNCarryOver, not on incomeValuesRequested or
                // expenditureValuesRequested.
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver)) {
                    paintList.Add(createPaintElement(Color.DarkOrchid));
                }

                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.incomeValuesRequested()) {
                    paintList.Add(createPaintElement(incomeCompareColor));
                }

                if (ultraDiagramSettings.CompareMode && ultraDiagramSettings.expenditureValuesRequested()) {
                    paintList.Add(createPaintElement(expendituresCompareColor));
                }

                if (ultraDiagramSettings.CompareMode) {
                    if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver)) {
                        paintList.Add(createPaintElement(carryOverCompareColor));
                    }
                }

                // With ApplyRowWise each data row takes the next paint element, so the order of
                // the list above decides which colour goes with which row. The elements are
                // appended to whatever PEs the skin already holds.
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintList.ToArray<PaintElement>());
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }

        #endregion
    }
}
