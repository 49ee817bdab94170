/*
 * Sets up an Infragistics chart as a stacked bar chart of per-category values and colours each
 * segment with the colour of the category whose name matches a data column. paintDiagram passes
 * the chart and settings to the inherited paint routine first and then calls
 * performDiagramSettings. That method reads the inherited ultraChartControl and
 * categoryChartObjects fields, so it runs only after that base call. Both methods log any
 * exception and do not rethrow it, so a failure leaves the chart with whatever settings were
 * applied before it.
 */
using System;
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
    public class UltraDailyCategory2DBarChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory2DBarChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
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
                // Chart type and data orientation are set before the base layout runs, so the base
                // settings apply to this chart type and the lines below can override them.
                this.ultraChartControl.ChartType = ChartType.StackBarChart;
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // call base method first
                base.performDiagramSettings();

                // labels
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = true;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Custom;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.OrientationAngle = xAxesOrientationAngel;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";
                // Only the series labels, with the category names, stay on the X axis; the item
                // labels are switched off.
                this.ultraChartControl.Axis.X.Labels.Visible = false;

                // axis Y
                this.ultraChartControl.Axis.Y.Labels.Visible = true;
                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;

                // get colors for category bars
                List<PaintElement> pes = new List<PaintElement>();
                // Each DataTable column gets at most one paint element, taken from the first
                // category whose name equals the column name exactly (case-sensitive). A column
                // with no matching category adds nothing. If there are no categories, or the data
                // source is not a DataTable, the list stays empty and the skin gets no new
                // elements.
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
                // ApplyRowWise is off, so the colours, built column by column above, are not
                // applied by row.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = false;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
