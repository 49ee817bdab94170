/*
 * Sets up an Infragistics chart as a 3D line chart with swapped data and one coloured line per
 * category. All label, grid-line and tick settings for the X and Z axes are written out explicitly
 * after the base layout, so they override anything the base sets. The view is rotated from the
 * user's settings with a +20 offset on the X rotation. paintDiagram runs the inherited paint
 * routine first and then performDiagramSettings, which depends on the inherited chart, settings
 * and category fields. Both methods log any exception instead of rethrowing it, so a failure
 * leaves a partly styled chart.
 */
using System;
using System.Drawing;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    public class UltraDailyCategory3DLineChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory3DLineChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
        { }

        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                // sets the diagram layout
                this.performDiagramSettings();
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        protected override void performDiagramSettings()
        {
            try
            {
                this.ultraChartControl.ChartType = ChartType.LineChart3D;
                // Rows and columns are swapped, as in the 2D line chart, before the base layout
                // runs, so the base settings see the final orientation.
                this.ultraChartControl.Data.SwapRowsAndColumns = true;

                // call base method first
                base.performDiagramSettings();

                // axis X
                this.ultraChartControl.Axis.X.Labels.Font = new Font("Verdana", 7);
                this.ultraChartControl.Axis.X.Labels.FontColor = Color.DimGray;
                this.ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
                this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";

                // Label layout is left to the chart's automatic behaviour, and the labels are set
                // to a fixed vertical right-facing orientation.
                this.ultraChartControl.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.VerticalRightFacing;
                this.ultraChartControl.Axis.X.Labels.OrientationAngle = 0;

                // X series labels share the item labels' font, colour and near alignment, so both
                // kinds of label look alike.
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FontColor = Color.DimGray;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "";
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;

                // Series labels also use automatic layout but horizontal orientation, with an
                // orientation angle of 62.
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = 62;

                // Both item and series labels on the X axis are centred vertically.
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                this.ultraChartControl.Axis.X.Labels.VerticalAlign = StringAlignment.Center;

                // The X axis line is drawn one unit thick.
                this.ultraChartControl.Axis.X.LineThickness = 1;

                // Major grid lines are fully opaque (alpha 255), dotted in Gainsboro and shown.
                this.ultraChartControl.Axis.X.MajorGridLines.AlphaLevel = 255;
                this.ultraChartControl.Axis.X.MajorGridLines.Color = Color.Gainsboro;
                this.ultraChartControl.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                this.ultraChartControl.Axis.X.MajorGridLines.Visible = true;

                // Minor grid lines get a colour and style but stay hidden, so those values matter
                // only if their visibility is switched on.
                this.ultraChartControl.Axis.X.MinorGridLines.AlphaLevel = 255;
                this.ultraChartControl.Axis.X.MinorGridLines.Color = Color.LightGray;
                this.ultraChartControl.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                this.ultraChartControl.Axis.X.MinorGridLines.Visible = false;

                // Tick marks use the library's smart style, and the X axis is kept visible.
                this.ultraChartControl.Axis.X.TickmarkStyle = AxisTickStyle.Smart;
                this.ultraChartControl.Axis.X.Visible = true;

                // axis Z
                this.ultraChartControl.Axis.Z.Labels.HorizontalAlign = StringAlignment.Far;
                // The Z axis repeats the X styling, except that its item labels align to the far
                // side, use the item label text and face vertically right.
                this.ultraChartControl.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";

                this.ultraChartControl.Axis.Z.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.Z.Labels.Orientation = TextOrientation.VerticalRightFacing;

                // Z series labels use the same 7-point dim-gray Verdana font as the X axis,
                // aligned far and oriented vertically right-facing.
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Font = new Font("Verdana", 7);
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.FontColor = Color.DimGray;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Far;

                // Automatic layout and vertical orientation for the Z series labels.
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Orientation = TextOrientation.VerticalRightFacing;

                // Z item and series labels are both centred vertically.
                this.ultraChartControl.Axis.Z.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
                this.ultraChartControl.Axis.Z.Labels.VerticalAlign = StringAlignment.Center;

                // The Z axis line is drawn one unit thick, like the X axis line.
                this.ultraChartControl.Axis.Z.LineThickness = 1;

                // Z major grid lines are opaque, dotted and visible in Gainsboro, matching the X
                // axis.
                this.ultraChartControl.Axis.Z.MajorGridLines.AlphaLevel = 255;
                this.ultraChartControl.Axis.Z.MajorGridLines.Color = Color.Gainsboro;
                this.ultraChartControl.Axis.Z.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
                this.ultraChartControl.Axis.Z.MajorGridLines.Visible = true;

                // Z minor grid lines are configured in light gray but hidden, like the X axis
                // ones.
                this.ultraChartControl.Axis.Z.MinorGridLines.AlphaLevel = 255;
                this.ultraChartControl.Axis.Z.MinorGridLines.Color = Color.LightGray;
                this.ultraChartControl.Axis.Z.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
                this.ultraChartControl.Axis.Z.MinorGridLines.Visible = false;

                // Smart tick marks, and the Z axis is kept visible.
                this.ultraChartControl.Axis.Z.TickmarkStyle = AxisTickStyle.Smart;
                this.ultraChartControl.Axis.Z.Visible = true;

                // axis Y
                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;

                // 3D rotation
                View3DAppearance view3d = new View3DAppearance();
                // The user's X rotation is shifted by +20 and wrapped only when the sum goes above
                // 360. For example, 100 gives 120, 350 gives 370 and then 10, and 340 gives
                // exactly 360, which is kept.
                int xAxesValue = 20;
                int downLeftRight = ultraDiagramSettings.XAxes3DValue;
                if (downLeftRight + xAxesValue > 360) { downLeftRight = downLeftRight + xAxesValue - 360; } else { downLeftRight += xAxesValue; }
                view3d.XRotation = downLeftRight;
                view3d.YRotation = ultraDiagramSettings.YAxes3DValue;
                view3d.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                // The zoom setting is cast to float for Scale, and the assembled view replaces the
                // chart's Transform3D.
                view3d.Scale = (float)ultraDiagramSettings.Zooming3DValue;
                this.ultraChartControl.Transform3D = view3d;

                // add paint elements to chart, this is necessary so that the line chart is shown colored
                List<PaintElement> pes = new List<PaintElement>();
                // A column gets the colour of the first category with exactly its name, and a
                // column without a match adds none. If there are no categories or no DataTable,
                // the list stays empty.
                if (this.categoryChartObjects != null && this.ultraChartControl.Data.DataSource is DataTable)
                {
                    DataTable dt = (DataTable)this.ultraChartControl.Data.DataSource;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        foreach (CategoryDiagramObject co in this.categoryChartObjects)
                        {
                            if (dc.ColumnName.Equals(co.CategoryName))
                            {
                                pes.Add(this.createPaintElement(co.CategoryColor));
                                break;
                            }
                        }
                    }
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(pes.ToArray());
                // Applied row-wise, in step with the swapped data orientation set at the top of
                // the method.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
