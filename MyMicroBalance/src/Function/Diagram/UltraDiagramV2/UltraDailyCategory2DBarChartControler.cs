/*
 * Draws daily category values as a stacked column chart. paintDiagram first runs the base paint,
 * which fetches, pads and binds the table, and then applies the settings. performDiagramSettings
 * sets the chart type and data orientation, applies the base titles and formats, and then
 * overrides the X labels to show series labels. It colors each bound column that matches a
 * category name with that category's color. Exceptions in either method are logged instead of
 * thrown.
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
    public class UltraDailyCategory2DBarChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory2DBarChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider) { }

        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // Must run first: performDiagramSettings reads Data.DataSource and
                // categoryChartObjects, and both are set by the base paint.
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
                // Chart type and orientation are set before the base settings, which then layer
                // titles and formats on top of them.
                this.ultraChartControl.ChartType = ChartType.StackColumnChart;
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                base.performDiagramSettings();

                // Shows series labels and hides item labels on the X axis, whatever value the base
                // chose from ShowXAxesDescription.
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = true;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Custom;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = xAxesOrientationAngel;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";

                this.ultraChartControl.Axis.X.Labels.Visible = false;

                this.ultraChartControl.Axis.Y.Labels.Visible = true;
                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;

                // Builds one paint element per column whose name equals a category name, in column
                // order. Unmatched columns, such as the label column or "_empty", get no element.
                // Example: columns [date, Food, Rent] with categories Rent=red and Food=green give
                // [green, red].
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
                // Column-wise application matches the per-column order of the list built above.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = false;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }
    }
}
