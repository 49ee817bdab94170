/*
 * Draws daily category values as a stacked 3D bar chart. paintDiagram runs the base paint to
 * fetch, pad and bind the table, then applies the settings. performDiagramSettings sets the chart
 * type, applies the base titles and formats, and uses ShowXAxesDescription to control the Z-axis
 * labels and titles. It then builds a 3D view from the stored rotation and zoom values and colors
 * each matched category column. Exceptions are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    public class UltraDailyCategory3DBarChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory3DBarChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider) { }

        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // Must run first, because the color mapping below reads the DataSource bound by
                // the base paint.
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                performDiagramSettings();
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        protected override void performDiagramSettings()
        {
            try
            {
                this.ultraChartControl.ChartType = ChartType.Stack3DBarChart;
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                base.performDiagramSettings();

                // When the X description is on, this branch sets the left title to the group word,
                // which replaces the amount title the base may have set. It also shows the bottom
                // title and formats the Z labels as currency values.
                if (this.ultraDiagramSettings.ShowXAxesDescription)
                {
                    this.setLeftChartTitle(Dictionary.getWord("group"));
                    this.ultraChartControl.TitleBottom.Visible = true;
                    this.ultraChartControl.Axis.Z.Labels.Visible = true;
                    this.ultraChartControl.Axis.Z.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + this.ultraDiagramSettings.CurrencySymbol;
                    this.ultraChartControl.Axis.Z.Labels.Orientation = TextOrientation.Custom;
                    this.ultraChartControl.Axis.Z.Labels.OrientationAngle = 64;
                    this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Visible = false;
                }
                else
                {
                    this.ultraChartControl.TitleBottom.Visible = false;
                    this.ultraChartControl.Axis.Z.Labels.Visible = false;
                    this.ultraChartControl.Axis.Z.Labels.SeriesLabels.Visible = false;
                }

                // A new view object is assigned on each call, so all four rotation and scale
                // values are taken fresh from the settings.
                var view3DAppearance = new View3DAppearance();
                // The stored X rotation is shifted by -15 degrees. It wraps only when the result
                // is above 360, and no wrap is applied below 0. Examples: 380 gives 365, which
                // becomes 5; 370 gives 355; 10 gives -5.
                int xRotationOffset = -15;
                int xRotationNew = this.ultraDiagramSettings.XAxes3DValue;

                if (xRotationNew + xRotationOffset > 360)
                {
                    xRotationNew = xRotationNew + xRotationOffset - 360;
                }
                else
                {
                    xRotationNew = xRotationNew + xRotationOffset;
                }

                view3DAppearance.XRotation = xRotationNew;
                view3DAppearance.YRotation = this.ultraDiagramSettings.YAxes3DValue;
                view3DAppearance.ZRotation = this.ultraDiagramSettings.ZAxes3DValue;
                view3DAppearance.Scale = this.ultraDiagramSettings.Zooming3DValue;
                this.ultraChartControl.Transform3D = view3DAppearance;

                // One element per column whose name equals a category name, in column order.
                // Unmatched columns add nothing.
                List<PaintElement> paintElements = new List<PaintElement>();
                if (this.categoryChartObjects != null && ultraChartControl.Data.DataSource is DataTable dataTable)
                {
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        foreach (CategoryDiagramObject categoryObject in this.categoryChartObjects)
                        {
                            if (column.ColumnName.Equals(categoryObject.CategoryName))
                            {
                                paintElements.Add(createPaintElement(categoryObject.CategoryColor));
                                break;
                            }
                        }
                    }
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // Colors are applied per column, matching the order of the list.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = false;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }
    }
}
