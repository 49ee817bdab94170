/*
 * Sets up an Infragistics chart as a funnel chart of monthly category values. All axis labels and
 * side titles are hidden, small slices are merged into one aggregated entry, and slice labels can
 * be turned on and shown as a percentage or as an amount with the currency symbol. paintDiagram
 * runs the inherited paint routine first and then performDiagramSettings, which depends on the
 * inherited chart, settings and category fields. Colours are taken from the category list in its
 * own order, not matched to data columns. Both methods log any exception and swallow it.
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
    public class UltraMonthlyCategory2DFunnelChartControler : UltraCategoryChartControler
    {
        public UltraMonthlyCategory2DFunnelChartControler(Boolean year, Parameter parameter, Datamodel.Datamodel datamodel) : base(year, parameter, datamodel)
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
                this.ultraChartControl.ChartType = ChartType.FunnelChart;
                // The chart type and unswapped data are set before the base layout, so the lines
                // below can override it.
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // call base method first
                base.performDiagramSettings();

                // layout
                this.ultraChartControl.TitleBottom.Visible = false;
                // Every axis label, series label and the bottom and left titles are hidden for the
                // funnel.
                this.ultraChartControl.Axis.X.Labels.Visible = false;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                this.ultraChartControl.TitleLeft.Visible = false;
                this.ultraChartControl.Axis.Y.Labels.Visible = false;
                this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;

                this.ultraChartControl.FunnelChart.OthersCategoryText = Dictionary.getWord("aggregatedcategories");
                // Slices under 1.5 percent are merged into one entry labelled with the dictionary
                // word for aggregated categories.
                this.ultraChartControl.FunnelChart.OthersCategoryPercent = 1.5;

                // The ShowAllValuesPie setting also decides whether the funnel slice labels are
                // shown.
                if (this.ultraDiagramSettings.ShowAllValuesPie)
                {
                    this.ultraChartControl.FunnelChart.Labels.Visible = true;
                }
                else
                {
                    this.ultraChartControl.FunnelChart.Labels.Visible = false;
                }

                if (this.ultraDiagramSettings.ShowChartValuesInPercent)
                {
                    // For example, an item "Rent" holding a quarter of the total shows "Rent:
                    // 25.00%". With the amount format, a value of 1234.5 shows "Rent: 1234.50"
                    // followed by the currency symbol.
                    this.ultraChartControl.FunnelChart.Labels.FormatString = "<ITEM_LABEL>: <PERCENT_VALUE:0.00>%";
                }
                else
                {
                    this.ultraChartControl.FunnelChart.Labels.FormatString = "<ITEM_LABEL>: <DATA_VALUE:0.00> " + ultraDiagramSettings.CurrencySymbol;
                }

                // colors
                List<PaintElement> pes = new List<PaintElement>();
                // One paint element per category, in list order, with no matching against data
                // columns. A null category list gives no colours.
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
