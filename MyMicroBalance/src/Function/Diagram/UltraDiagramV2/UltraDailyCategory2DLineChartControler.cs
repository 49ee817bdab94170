/*
 * Draws daily category values as a line chart. paintDiagram runs the base paint to fetch, pad and
 * bind the table, then applies the settings. performDiagramSettings swaps rows and columns so that
 * category columns become series, applies the base settings, and rotates the X item labels. It
 * builds paint elements from the category colors of the matching columns, widens their strokes and
 * applies them row-wise. Exceptions are logged, not thrown.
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
    public class UltraDailyCategory2DLineChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory2DLineChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider) { }

        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // Must run first: performDiagramSettings reads the bound DataSource and
                // categoryChartObjects that the base paint sets.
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
                this.ultraChartControl.ChartType = ChartType.LineChart;
                // With rows and columns swapped, each table column becomes a row of the chart
                // data. That is why the colors below are applied row-wise.
                this.ultraChartControl.Data.SwapRowsAndColumns = true;

                base.performDiagramSettings();

                // Overrides the base settings: item labels are shown and rotated, replacing the
                // empty format the base set, and series labels are hidden.
                this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                this.ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";

                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;
                this.ultraChartControl.Axis.Y.Labels.Visible = true;
                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;

                this.ultraChartControl.LineChart = null;

                // One element per column whose name equals a category name, in column order.
                // Columns with no match, such as the label column, add nothing.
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
                foreach (PaintElement elem in paintElements)
                {
                    // A stroke width of 4 is set on each element after it is created, so every
                    // line is drawn with it.
                    elem.StrokeWidth = 4;
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // Row-wise application matches the swapped data, in which categories are rows.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }
    }
}
