/*
 * Draws a pie chart whose slices are categories, each in its category's color. paintDiagram lets
 * the base class paint, then performDiagramSettings sets the pie type, applies the base settings,
 * and then sets the slice labels, the grouping of tiny slices and the colors. Exceptions in both
 * steps are logged and swallowed.
 */
using System;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    public class UltraMonthlyCategory2DPieChartControler : UltraCategoryChartControler
    {
        #region Constructor

        public UltraMonthlyCategory2DPieChartControler(bool year, IO.Config.Parameter parameter,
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
                ultraChartControl.ChartType = ChartType.PieChart;
                ultraChartControl.Data.SwapRowsAndColumns = false; //this changes the rows to columns and vice versa

                base.performDiagramSettings();

                // Labels and their leader lines are switched together, so no leader line points at
                // a hidden label.
                if (ultraDiagramSettings.ShowAllValuesPie)
                {
                    ultraChartControl.PieChart.Labels.Visible = true;
                    ultraChartControl.PieChart.Labels.LeaderLinesVisible = true;
                }
                else
                {
                    ultraChartControl.PieChart.Labels.Visible = false;
                    ultraChartControl.PieChart.Labels.LeaderLinesVisible = false;
                }

                // This format string is set on PieChart labels, like the visibility above.
                if (ultraDiagramSettings.ShowChartValuesInPercent)
                    ultraChartControl.PieChart.Labels.FormatString = "<ITEM_LABEL>: <PERCENT_VALUE:0.00>%";
                else
                    ultraChartControl.PieChart.Labels.FormatString =
                        "<ITEM_LABEL>: <DATA_VALUE:0.00> " + ultraDiagramSettings.CurrencySymbol;

                ultraChartControl.PieChart.OthersCategoryText = SOLVARA.Languages.Dictionary.getWord("aggregatedcategories");
                // Slices below 0.5 percent of the total are merged into one slice named with the
                // dictionary word for aggregated categories. For example, a value of 4 in a total
                // of 1000 is 0.4 percent and joins that slice.
                ultraChartControl.PieChart.OthersCategoryPercent = 0.5;

                // A pie has no axes, so the bottom and left descriptions are turned off.
                ShowBottomChartDescription = false;
                ShowLeftChartDescription = false;

                var paintElementsToAdd = new System.Collections.Generic.List<PaintElement>();

                // One color per category, in list order. A null category list adds none.
                if (categoryChartObjects != null)
                    foreach (CategoryDiagramObject categoryDiagramObject in categoryChartObjects)
                        paintElementsToAdd.Add(createPaintElement(categoryDiagramObject.CategoryColor));

                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElementsToAdd.ToArray());
                // Row-wise application gives the colors to the data rows in order, matching each
                // category with its color.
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
