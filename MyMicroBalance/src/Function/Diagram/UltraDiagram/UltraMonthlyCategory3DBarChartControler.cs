/*
 * Sets up an Infragistics chart as a 3D column chart of monthly category values. Optional axis
 * descriptions can be switched on, and a 3D view is built from the user's rotation and zoom
 * settings with a +75 offset on the X rotation. paintDiagram runs the inherited paint routine
 * first and then performDiagramSettings, which depends on the inherited chart, settings and
 * category fields. Colours follow the category list order and are applied row-wise. Both methods
 * log any exception and do not rethrow it, so a failure leaves the chart partly configured.
 */
using System;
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
    public class UltraMonthlyCategory3DBarChartControler : UltraCategoryChartControler
    {
        public UltraMonthlyCategory3DBarChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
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
                // The chart type and unswapped data are set before the base layout, so the lines
                // below can override the base settings.
                this.ultraChartControl.ChartType = ChartType.ColumnChart3D;
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // call base method first
                base.performDiagramSettings();

                // axises
                if (this.ultraDiagramSettings.ShowXAxesDescription)
                {
                    // With the X-axis description on, the bottom title gets the dictionary word
                    // for "amount". The X axis then shows value labels rotated by the inherited
                    // xAxesOrientationAngel, and its series labels stay hidden.
                    this.setBottomChartTitle(Dictionary.getWord("amount"));
                    this.ultraChartControl.TitleBottom.Visible = true;

                    this.ultraChartControl.Axis.X.Labels.Visible = true;
                    // The format "00.##" pads to two integer digits and keeps up to two decimals:
                    // 3 gives "03" and 12.345 gives "12.35", each followed by a space and the
                    // currency symbol.
                    this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + ultraDiagramSettings.CurrencySymbol;
                    this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                    this.ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                    this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }
                else
                {
                    this.ultraChartControl.TitleBottom.Visible = false;
                    this.ultraChartControl.Axis.X.Labels.Visible = false;
                    this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }

                if (this.ultraDiagramSettings.ShowYAxesDescription)
                {
                    // With the Y-axis description on, the left title gets the dictionary word for
                    // "group". The Y item labels are hidden, and the series labels are shown
                    // vertically instead.
                    this.setLeftChartTitle(Dictionary.getWord("group"));
                    this.ultraChartControl.TitleLeft.Visible = true;

                    this.ultraChartControl.Axis.Y.Labels.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Orientation = TextOrientation.VerticalRightFacing;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = true;
                }
                else
                {
                    // With the Y-axis description off, the left title and all Y labels are hidden.
                    this.ultraChartControl.TitleLeft.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;
                }

                // 3D rotation
                View3DAppearance view3d = new View3DAppearance();
                // The user's X rotation is shifted by +75 and wrapped only when the sum goes above
                // 360. For example, 200 gives 275, 285 gives exactly 360, which is kept, and 300
                // gives 375 and then 15.
                int xAxesValue = 75;
                int downLeftRight = ultraDiagramSettings.XAxes3DValue;
                if (downLeftRight + xAxesValue > 360) { downLeftRight = downLeftRight + xAxesValue - 360; } else { downLeftRight += xAxesValue; }
                view3d.XRotation = downLeftRight;
                view3d.YRotation = ultraDiagramSettings.YAxes3DValue;
                view3d.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                // The zoom setting is cast to float for Scale, and the finished view replaces the
                // chart's Transform3D.
                view3d.Scale = (float)ultraDiagramSettings.Zooming3DValue;
                this.ultraChartControl.Transform3D = view3d;

                // get colors for category bars
                List<PaintElement> pes = new List<PaintElement>();
                // One colour per category in list order, without matching data columns. A null
                // list adds no colours.
                if (this.categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject co in this.categoryChartObjects)
                    {
                        pes.Add(this.createPaintElement(co.CategoryColor));
                    }
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(pes.ToArray());
                // Colours are applied row-wise, in category list order.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
