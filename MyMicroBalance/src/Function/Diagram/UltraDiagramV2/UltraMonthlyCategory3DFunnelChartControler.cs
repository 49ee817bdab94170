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
    /// UltraCategoryChartControler class for 3D monthly funnel charts
    /// </summary>
    public class UltraMonthlyCategory3DFunnelChartControler : UltraCategoryChartControler
    {
        /// <summary>
        /// Constructor of UltraMonthly3DFunnelChartControler
        /// </summary>
        /// <param name="year">Year bool flag</param>
        /// <param name="parameter">The current parameter instance</param>
        /// <param name="datamodel">The current datamodel instance</param>
        public UltraMonthlyCategory3DFunnelChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) :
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
                // Any failure is only logged, so a broken chart leaves the control as it was
                // rather than throwing into the form.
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
                ultraChartControl.ChartType = ChartType.FunnelChart3D;
                // The chart type and row/column orientation are set before the base settings run,
                // so the base sees the funnel type when it applies its own settings.
                ultraChartControl.Data.SwapRowsAndColumns = false;

                //Call base method
                base.performDiagramSettings();

                //Remove axis description
                ultraChartControl.TitleBottom.Visible = false;
                //No category labels
                ultraChartControl.Axis.X.Labels.Visible = false;
                ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;

                //Remove axis description
                ultraChartControl.TitleLeft.Visible = false;
                //No value labels
                ultraChartControl.Axis.Y.Labels.Visible = false;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;

                //Aggregation parts
                ultraChartControl.FunnelChart3D.OthersCategoryText = Dictionary.getWord("aggregatedcategories");
                // Categories below 1.5 percent of the total are merged into one slice labelled
                // with the localized aggregated-categories text.
                ultraChartControl.FunnelChart3D.OthersCategoryPercent = 1.5;

                //Add paint elements
                List<PaintElement> paintElements = new List<PaintElement>();
                // With no category objects the skin gets no paint elements and the chart falls
                // back to its default colours instead of failing.
                if (categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject categoryDiagramObject in categoryChartObjects)
                    {
                        // One paint element per category, in list order, so each category keeps
                        // its own colour only while this order matches the order of the bound
                        // rows.
                        paintElements.Add(createPaintElement(categoryDiagramObject.CategoryColor));
                    }
                }
                ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
                // Colours are applied per row, because each category is a row of the bound data.
                ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
    }

}
