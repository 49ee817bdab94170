/*
 * Sets up an Infragistics chart as a stacked column chart of per-category values, with optional
 * axis labels and a 3D view taken from the user's rotation and zoom settings. paintDiagram passes
 * the chart and settings to the inherited paint routine and then calls performDiagramSettings.
 * That method reads the inherited chart, settings and category fields, so the order of the two
 * calls matters. Colours are matched to the data columns by category name and applied by column.
 * Both methods log any exception and swallow it.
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
    public class UltraDailyCategory3DBarChartControler : UltraCategoryChartControler
    {
        public UltraDailyCategory3DBarChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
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
                // The chart type and unswapped data are fixed before the base layout runs, so the
                // lines after it can override the base settings.
                this.ultraChartControl.ChartType = ChartType.StackColumnChart;
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // call base method first
                base.performDiagramSettings();

                // axises
                if (this.ultraDiagramSettings.ShowXAxesDescription)
                {
                    // When the X-axis description flag is set, the left title gets the dictionary
                    // word for "group", the bottom title is shown and the Z axis shows value
                    // labels. When it is off, the bottom title and the Z labels are hidden.
                    this.setLeftChartTitle(Dictionary.getWord("group"));
                    this.ultraChartControl.TitleBottom.Visible = true;

                    this.ultraChartControl.Axis.Z.Labels.Visible = true;
                    // The format "00.##" pads to at least two integer digits and keeps up to two
                    // decimals: 5 gives "05", 7.456 gives "07.46" and 1234.5 gives "1234.5", each
                    // followed by a space and the currency symbol.
                    this.ultraChartControl.Axis.Z.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + ultraDiagramSettings.CurrencySymbol;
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

                // 3D rotation
                View3DAppearance view3d = new View3DAppearance();
                // The user's X rotation is shifted by -15 and wrapped only when the sum goes above
                // 360. For example, 100 gives 85, 380 gives 365 and then 5, and 5 gives -10, which
                // is passed on unchanged.
                int xAxesValue = -15;
                int downLeftRight = ultraDiagramSettings.XAxes3DValue;
                if (downLeftRight + xAxesValue > 360) { downLeftRight = downLeftRight + xAxesValue - 360; } else { downLeftRight += xAxesValue; }
                view3d.XRotation = downLeftRight;
                view3d.YRotation = ultraDiagramSettings.YAxes3DValue;
                view3d.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                // The zoom setting is cast to float for Scale, and the finished view then replaces
                // the chart's Transform3D.
                view3d.Scale = (float)ultraDiagramSettings.Zooming3DValue;
                this.ultraChartControl.Transform3D = view3d;

                // get colors for category bars
                List<PaintElement> pes = new List<PaintElement>();
                // A column gets the colour of the first category with exactly its name, and a
                // column without a match gets none. If there are no categories or no DataTable,
                // the skin gets nothing.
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
                // The colours are applied by column, not by row, in the order of the matched
                // DataTable columns.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = false;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
