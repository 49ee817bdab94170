/*
 * Turns a chart control into a styled 3D line chart of category data, coloured per category.
 * paintDiagram runs the base painting first and then performDiagramSettings.
 * performDiagramSettings reads ultraChartControl, ultraDiagramSettings and categoryChartObjects,
 * which it inherits and never assigns, so the base call has to come first. It then sets the chart
 * type, the X and Z axis styling and a 3D view built from the user's rotation and zoom settings.
 * Last, it matches the data table's columns to category objects by name so that each line gets its
 * category colour.
 */
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using MyMicroBalance.Function.Diagram.UltraDiagramV2;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Datamodel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    /// <summary>
    /// Relies on the base category controller for the data, the exception handler and the shared
    /// chart fields, and replaces only the painting and the chart settings.
    /// </summary>
    public class UltraDailyCategory3DLineChartControler : UltraCategoryChartControler
    {
        /// <summary>
        /// Passes every argument to the base constructor unchanged and adds no state of its own.
        /// </summary>
        public UltraDailyCategory3DLineChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider)
            : base(year, parameter, datamodel, dataProvider) { }

        /// <summary>
        /// Paints the diagram with the use of the given controls
        /// </summary>
        public override void paintDiagram(Infragistics.Win.UltraWinChart.UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            // Any failure is logged instead of thrown, so a painting error leaves the chart partly
            // configured but does not reach the caller.
            try
            {
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);
                // Must run after the base call, since it works on the chart control and settings
                // that the base painting leaves behind.
                performDiagramSettings();
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        /// <summary>
        /// Performs the diagram settings
        /// </summary>
        protected override void performDiagramSettings()
        {
            // Steps applied before an exception stay in effect, because the handler below only
            // logs and undoes nothing.
            try
            {
                // Chart type and row/column swapping are set before the general base settings are
                // applied.
                ultraChartControl.ChartType = ChartType.LineChart3D;
                // With the swap, the table's columns are treated as rows, and the skin is later
                // applied row-wise in the same column order that the colour loop walks.
                ultraChartControl.Data.SwapRowsAndColumns = true;

                //Adds some general settings
                base.performDiagramSettings();

                //X-Axis
                ultraChartControl.Axis.X.Labels.Font = new Font("Segoe UI", 9);
                ultraChartControl.Axis.X.Labels.FontColor = Color.DimGray;
                ultraChartControl.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
                ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Stacked;
                ultraChartControl.Axis.X.Labels.OrientationAngle = 0;

                // Series labels on X are styled apart from the item labels above.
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
                // Minor grid lines get a colour and style but stay hidden, so only the dotted
                // major lines show.
                ultraChartControl.Axis.X.MinorGridLines.Visible = false;
                ultraChartControl.Axis.X.TickmarkStyle = AxisTickStyle.Smart;
                ultraChartControl.Axis.X.Visible = true;

                // The Z axis mirrors the X styling, except that its labels align to the far side.
                ultraChartControl.Axis.Z.Labels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.Z.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z.Labels.Orientation = TextOrientation.Stacked;

                ultraChartControl.Axis.Z.Labels.SeriesLabels.Font = new Font("Segoe UI", 9);
                ultraChartControl.Axis.Z.Labels.SeriesLabels.FontColor = Color.DimGray;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Far;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                ultraChartControl.Axis.Z.Labels.SeriesLabels.Orientation = TextOrientation.Stacked;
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

                // Only the label orientation is changed on the Y axis, so the rest of its look
                // comes from the base settings.
                ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.Stacked;

                View3DAppearance view3dAppearance = new View3DAppearance();
                // The user's X rotation is shifted by 20 degrees and wrapped once past 360, so a
                // setting of 350 gives 370 - 360 = 10, 100 gives 120, and 340 gives exactly 360,
                // which is not wrapped.
                int xRotationOffset = 20;
                int rotationValue = ultraDiagramSettings.XAxes3DValue;
                if ((rotationValue + xRotationOffset) > 360)
                {
                    rotationValue = (rotationValue + xRotationOffset) - 360;
                }
                else
                {
                    rotationValue = rotationValue + xRotationOffset;
                }
                view3dAppearance.XRotation = rotationValue;
                // Y and Z rotation and the zoom scale are taken from the settings without any
                // offset.
                view3dAppearance.YRotation = ultraDiagramSettings.YAxes3DValue;
                view3dAppearance.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                view3dAppearance.Scale = ultraDiagramSettings.Zooming3DValue;

                ultraChartControl.Transform3D = view3dAppearance;

                // Stays empty when there are no category objects or the data source is not a
                // DataTable, and then the AddRange below adds nothing.
                List<PaintElement> paintElements = new List<PaintElement>();
                if (categoryChartObjects != null)
                {
                    if (ultraChartControl.Data.DataSource is DataTable)
                    {
                        DataTable datatable = (DataTable)ultraChartControl.Data.DataSource;
                        // Walks the columns in table order so that the colours line up with the
                        // rows the swapped data produces.
                        foreach (DataColumn column in datatable.Columns)
                        {
                            foreach (CategoryDiagramObject o in categoryChartObjects)
                            {
                                // Names are compared with exact, case-sensitive string equality,
                                // and a column with no matching category adds no colour. With
                                // columns Food, Date and Rent and categories for Food and Rent,
                                // the list holds Food's colour and then Rent's.
                                if (column.ColumnName.Equals(o.CategoryName))
                                {
                                    paintElements.Add(createPaintElement(o.CategoryColor));

                                    // Stops at the first matching category, so a duplicate
                                    // category name cannot add a second colour for one column.
                                    break;
                                }
                            }
                        }
                    }
                }
                // The collected colours are appended to the skin's paint elements, and
                // ApplyRowWise assigns them to the series in row order.
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (System.Exception ex)
            {
                // Logs the full exception text with a message that tells settings failures apart
                // from painting failures.
                exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }
    }
}
