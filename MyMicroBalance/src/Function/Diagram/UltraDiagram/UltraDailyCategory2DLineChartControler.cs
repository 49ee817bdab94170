/*
 * Sets up an Infragistics chart as a 2D line chart with one coloured line per category and thick
 * strokes. paintDiagram hands the chart and settings to the inherited paint routine and then calls
 * performDiagramSettings, which relies on the inherited chart and category fields. The data is
 * swapped and the colours are applied row-wise, unlike the bar chart variants. Both methods log
 * exceptions instead of rethrowing them, so a failure midway leaves a partly configured chart.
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
    public class UltraDailyCategory2DLineChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory2DLineChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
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
                this.ultraChartControl.ChartType = ChartType.LineChart;
                // Rows and columns are swapped for the line chart and set before the base layout
                // runs, so the base settings see the final orientation.
                this.ultraChartControl.Data.SwapRowsAndColumns = true;

                // call base method first
                base.performDiagramSettings();

                // axis X
                this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                this.ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;

                // X labels come from the item labels, rotated by the inherited
                // xAxesOrientationAngel, while the series labels stay hidden.
                this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";

                // axis Y
                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;
                this.ultraChartControl.Axis.Y.Labels.Visible = true;
                this.ultraChartControl.Axis.Y.Labels.Orientation = TextOrientation.VerticalRightFacing;

                // line chart colors
                this.ultraChartControl.LineChart = null;

                // add paint elements to chart, this is necessary so that the line chart is shown colored
                List<PaintElement> pes = new List<PaintElement>();
                // Colours are matched as in the bar charts: a column gets the colour of the first
                // category with exactly the same name, and a column without a match gets none. If
                // there are no categories or no DataTable, no colours are added.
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

                // Each element gets a stroke width of 4, so every category line is drawn at that
                // width.
                foreach (PaintElement pe in pes)
                {
                    pe.StrokeWidth = 4;
                }
                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(pes.ToArray());
                // The colours are applied row-wise here, in step with the swapped rows and columns
                // set at the top of the method.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
