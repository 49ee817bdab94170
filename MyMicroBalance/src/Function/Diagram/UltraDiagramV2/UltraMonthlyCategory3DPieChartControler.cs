using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;
using System;
using System.Collections.Generic;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    /// <summary>
    /// UltraCategoryChartControler3D class for 3D monthly pie charts
    /// </summary>
    public class UltraMonthlyCategory3DPieChartControler : UltraCategoryChartControler
    {
        /// <summary>
        /// Constructor of UltraMonthly3DPieChartControler
        /// </summary>
        /// <param name="year">Year bool flag</param>
        /// <param name="parameter">The current parameter instance</param>
        /// <param name="datamodel">The current datamodel instance</param>
        public UltraMonthlyCategory3DPieChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) :
            base(year, parameter, datamodel, dataProvider)
        {
        }

        /// <summary>
        /// Add's paint elements and diagram settings to the chart
        /// </summary>
        /// <param name="ultraChartControl">UltraChart winform object reference</param>
        /// <param name="ultraDiagramSettings">UltraDiagramSettings instance</param>
        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                //Call base method
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                //Perform diagram settings
                performDiagramSettings();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        /// <summary>
        /// Sets specific diagram settings of the UltraCategoryChartControler3D class.
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                //Special settings for the chart per class
                ultraChartControl.ChartType = ChartType.PieChart3D;
                // Type and orientation are set before the base settings run, so the base works on
                // a 3D pie.
                ultraChartControl.Data.SwapRowsAndColumns = false;

                //Call base method
                base.performDiagramSettings();

                //Show all values?
                if (ultraDiagramSettings.ShowAllValuesPie)
                {
                    //Label settings
                    ultraChartControl.PieChart3D.Labels.Visible = true;
                    // Leader lines are switched together with the labels so no line points to a
                    // hidden label.
                    ultraChartControl.PieChart3D.Labels.LeaderLinesVisible = true;
                }
                else
                {
                    //Disable pie labels
                    ultraChartControl.PieChart3D.Labels.Visible = false;
                    ultraChartControl.PieChart3D.Labels.LeaderLinesVisible = false;
                }

                //Label formatting
                if (ultraDiagramSettings.ShowChartValuesInPercent == true)
                {
                    ultraChartControl.PieChart3D.Labels.FormatString = "<ITEM_LABEL>: <PERCENT_VALUE:0.00>%";
                }
                else
                {
                    // Values show two decimals followed by the configured currency symbol, for
                    // example "Food: 123.40 €".
                    ultraChartControl.PieChart3D.Labels.FormatString = "<ITEM_LABEL>: <DATA_VALUE:0.00> " + ultraDiagramSettings.CurrencySymbol;
                }

                //Aggregation parts
                ultraChartControl.PieChart3D.OthersCategoryText = Dictionary.getWord("aggregatedcategories");
                // Slices below 0.5 percent are merged into the aggregated-categories slice; this
                // is a lower threshold than the funnel's 1.5 percent.
                ultraChartControl.PieChart3D.OthersCategoryPercent = 0.5;

                //Legender
                ShowBottomChartDescription = false;
                // The pie has no axes, so the bottom and left descriptions are turned off.
                ShowLeftChartDescription = false;

                //Set 3D settings
                View3DAppearance view = new View3DAppearance();
                view.XRotation = ultraDiagramSettings.XAxes3DValue;
                view.YRotation = ultraDiagramSettings.YAxes3DValue;
                view.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                view.Scale = ultraDiagramSettings.Zooming3DValue;
                // The view is replaced as a whole from the user's rotation and zoom values on
                // every paint.
                ultraChartControl.Transform3D = view;

                //Add paint elements
                List<PaintElement> paintElements = new List<PaintElement>();
                if (categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject categoryDiagramObject in categoryChartObjects)
                    {
                        paintElements.Add(createPaintElement(categoryDiagramObject.CategoryColor));
                    }
                }
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // Colours run per row, one per category row, in the same order as the category
                // list.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }
}
