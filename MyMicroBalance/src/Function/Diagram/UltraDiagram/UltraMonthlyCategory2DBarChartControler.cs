/*
 * Draws a horizontal bar chart in which each category is painted in its own color. paintDiagram
 * first lets the base class paint with the given control and settings, then runs
 * performDiagramSettings. That method sets the bar type, applies the base settings, and then sets
 * the axis titles and labels from the settings' description flags. Any exception in either step is
 * logged and not rethrown, so after a failure the chart stays as configured up to the failing
 * line.
 */
using System;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    public class UltraMonthlyCategory2DBarChartControler : UltraCategoryChartControler
    {
        #region Constructor

        public UltraMonthlyCategory2DBarChartControler(bool year, IO.Config.Parameter parameter,
            Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
        {
        }

        #endregion

        #region Public (Methods)

        //Paints the ultra chart diagram with received settings.
        public override void paintDiagram(Infragistics.Win.UltraWinChart.UltraChart ultraChartControl,
            UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // The base call comes first because performDiagramSettings works on the
                // ultraChartControl and ultraDiagramSettings fields, and this method never assigns
                // those fields itself.
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);
                performDiagramSettings();
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex);
            }
        }

        #endregion

        #region Protected (Override)

        //Fits the diagram dimensions onto the screen.
        protected override void performDiagramSettings()
        {
            try
            {
                // The chart type and row/column layout are set before the base settings run;
                // everything assigned after the base call wins for any property the base also
                // sets.
                ultraChartControl.ChartType = ChartType.BarChart;
                ultraChartControl.Data.SwapRowsAndColumns = false; //this changes the rows to columns and vice versa

                base.performDiagramSettings();

                // The bottom title, X item labels and X series labels are shown or hidden together
                // by the one flag.
                if (ultraDiagramSettings.ShowXAxesDescription)
                {
                    // In a bar chart the bars run horizontally, so the bottom title and the X labels
                    // name the amounts when the X description is requested.
                    setBottomChartTitle(SOLVARA.Languages.Dictionary.getWord("amount"));
                    ultraChartControl.TitleBottom.Visible = true;

                    ultraChartControl.Axis.X.Labels.Visible = true;
                    // Amounts show at least two integer digits and up to two decimals, then the
                    // currency symbol, so 7.5 becomes "07.5" and 1234 stays "1234".
                    ultraChartControl.Axis.X.Labels.ItemFormatString = "<DATA_VALUE:00.##> " +
                                                                       ultraDiagramSettings.CurrencySymbol;
                    ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                    ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                    ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }
                else
                {
                    ultraChartControl.TitleBottom.Visible = false;
                    ultraChartControl.Axis.X.Labels.Visible = false;
                    ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }

                if (ultraDiagramSettings.ShowYAxesDescription)
                {
                    // The left title names the groups when the Y description is requested; Y
                    // item labels stay hidden, and only series labels, one per category, are shown
                    // vertically.
                    setLeftChartTitle(SOLVARA.Languages.Dictionary.getWord("group"));

                    ultraChartControl.TitleLeft.Visible = true;
                    // Y item labels stay hidden here as in the else branch; only the per-category
                    // series labels differ between the two branches.
                    ultraChartControl.Axis.Y.Labels.Visible = false;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Orientation = TextOrientation.VerticalRightFacing;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = true;
                }
                else
                {
                    ultraChartControl.TitleLeft.Visible = false;
                    ultraChartControl.Axis.Y.Labels.Visible = false;
                    ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;
                }

                // Builds one paint element per category, in the order of categoryChartObjects. A
                // null list adds no elements, and AddRange then appends an empty array.
                var paintElementsToAdd = new System.Collections.Generic.List<PaintElement>();

                if (categoryChartObjects != null)
                    foreach (CategoryDiagramObject categoryDiagramObject in categoryChartObjects)
                        paintElementsToAdd.Add(createPaintElement(categoryDiagramObject.CategoryColor));

                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElementsToAdd.ToArray());
                // Row-wise application hands the skin's colors to the data rows in list order, so
                // each category row takes the color built for it above.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + ex);
            }
        }

        #endregion
    }
}
