/*
 * Configures an Infragistics UltraChart to show category totals as a hierarchical 3D funnel chart.
 * paintDiagram runs the base paintDiagram first and then applies performDiagramSettings. That
 * method fixes the chart type, runs the base settings, hides the bottom and left titles and the
 * axis labels, groups small categories into one slice, and colours the series from each category
 * object's colour. Errors in either step are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Function.IO.Config;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources.Appearance;
using MyMicroBalance.Datamodel;
using SOLVARA.Languages;


namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// Diese Klasse ermöglicht es aus einem Datamodell in einem UltraChart Objekt (MacroKategorieDiagram) umzuwandeln.
    /// </summary>
    public class UltraMonthlyCategory3DFunnelChartControler :UltraCategoryChartControler
    {
        /// <summary>
        /// Ein UltchraChart mit zusätzlichen Funktionen wird initialiesiert.
        /// </summary>
        public UltraMonthlyCategory3DFunnelChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(year,parameter,datamodel)
        {
        }

        /// <summary>
        /// Diese Methode stellt alle Einnahmen und Ausgaben eines Monats nach Macro-Kategorie in
        /// einem 3DFunnelChart dar.
        /// </summary>
        public override void paintDiagram(Infragistics.Win.UltraWinChart.UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // The funnel-specific settings come after the base paint, so they override
                // anything the base left on the control.
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);
                performDiagramSettings();
             }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }
       
        /// <summary>
        /// Diese Methode versorgt den UltraChart mit allgemeine Einstellungen.
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                // The chart type and row/column orientation are fixed before
                // base.performDiagramSettings runs.
                this.ultraChartControl.ChartType = ChartType.HierarchicalFunnelChart3D;
                ultraChartControl.Data.SwapRowsAndColumns = false;
                base.performDiagramSettings();
                this.ultraChartControl.TitleBottom.Visible = false;
                ((AxisLabelAppearanceBase)(this.ultraChartControl.Axis.X.Labels)).Visible = false;
                ((AxisLabelAppearanceBase)(this.ultraChartControl.Axis.X.Labels.SeriesLabels)).Visible = false;
                this.ultraChartControl.TitleLeft.Visible = false;
                ((AxisLabelAppearanceBase)(this.ultraChartControl.Axis.Y.Labels)).Visible = false;
                ((AxisLabelAppearanceBase)(this.ultraChartControl.Axis.Y.Labels.SeriesLabels)).Visible = false;
                ((Hierarchical3DAppearance)this.ultraChartControl.FunnelChart3D).OthersCategoryText = Dictionary.getWord("aggregatedcategories");
                ((Hierarchical3DAppearance)this.ultraChartControl.FunnelChart3D).OthersCategoryPercent = 1.5;

                //Farben setzen
                List<PaintElement> paintElementList = new List<PaintElement>();
                // With no category objects the list stays empty, and an empty range is added to
                // the skin.
                if (this.categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject diagramObject in this.categoryChartObjects)
                    {
                        // One paint element per category, in the order of categoryChartObjects.
                        paintElementList.Add(this.createPaintElement(diagramObject.CategoryColor));
                    }
                }
                // AddRange appends to any paint elements already in the skin and does not replace
                // them.
                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElementList.ToArray());
                // The skin's paint elements are applied row by row, not column by column.
                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;

            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }

    }
}
