using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources.Appearance;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// Derived class of method UltraCategoryChartControler. It performs the settings to adjust the chart 
    /// to a category based 3D chart, expecially a chart, which shows expenses in categories.
    /// </summary>
    
    public class UltraMonthlyCategory3DPieChartControler : UltraCategoryChartControler
    {
        #region constructor

        /// <summary>
        /// Public constructor of this class.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="parameter"></param>
        /// <param name="datamodel"></param>
        public UltraMonthlyCategory3DPieChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(year, parameter, datamodel)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// This method paints the diagram with the requested data and settings. It has to be overwritten
        /// from all based classes, because the code must be in the derived class itself, not in the base class. 
        /// (Otherwise it would paint the whole data set)
        /// </summary>
        /// <param name="ultraChartControl"></param>
        /// <param name="ultraDiagramSettings"></param>
        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {         
            try
            {
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);
                performDiagramSettings();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when painting the ultra diagram: " + e.ToString());
            }
        }

        /// <summary>
        /// This method performes some common settings and the ones for lines and columns. 
        /// It has to be overwritten from all based classes, because the code must
        /// be in the derived class itself, not in the base class. 
        /// (Otherwise it will perform the common settings for lines and columns 
        /// without the derived class specific ones)
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {     
               // The chart type is set before the base settings run, so those settings apply to
               // the 3D pie.
               ultraChartControl.ChartType = ChartType.PieChart3D;
               ultraChartControl.Data.SwapRowsAndColumns = false;

               base.performDiagramSettings();

               // set labels on and off
               if (ultraDiagramSettings.ShowAllValuesPie)
               {
                   ultraChartControl.PieChart3D.Labels.Visible = true;
                   ultraChartControl.PieChart3D.Labels.LeaderLinesVisible = true;
               }
               else
               {
                   ultraChartControl.PieChart3D.Labels.Visible = false;
                   ultraChartControl.PieChart3D.Labels.LeaderLinesVisible = false;
               }

               // set value expression
               if (ultraDiagramSettings.ShowChartValuesInPercent)
               {
                   // With the percent option, slices show their share of the whole, e.g. 25.00%.
                   // Otherwise they show the amount and the currency symbol.
                   ultraChartControl.PieChart3D.Labels.FormatString = "<ITEM_LABEL>: <PERCENT_VALUE:0.00>%"; 
               }
               else
               {
                   ultraChartControl.PieChart3D.Labels.FormatString = "<ITEM_LABEL>: <DATA_VALUE:0.00> " + ultraDiagramSettings.CurrencySymbol;
               }
               ultraChartControl.PieChart3D.OthersCategoryText = Dictionary.getWord("aggregatedcategories");
               // Categories whose share is below this percentage are merged into one slice
               // labelled with the aggregated categories word.
               ultraChartControl.PieChart3D.OthersCategoryPercent = 0.5;

               ShowBottomChartDescription = false;
               ShowLeftChartDescription = false;

               // perform Pie specific display setting
               View3DAppearance view3DAppearance = new View3DAppearance();
               view3DAppearance.XRotation = (float)ultraDiagramSettings.XAxes3DValue;
               view3DAppearance.YRotation = (float)ultraDiagramSettings.YAxes3DValue;
               view3DAppearance.ZRotation = (float)ultraDiagramSettings.ZAxes3DValue;
               view3DAppearance.Scale = (float)ultraDiagramSettings.Zooming3DValue;
               // The 3D view takes the user's rotation and zoom settings directly, with no range
               // check.
               ultraChartControl.Transform3D = view3DAppearance;

               // set the colors
               List<PaintElement> paintElements = new List<PaintElement>();
               // There is one colour per category, in category order. The colours are applied
               // row-wise, so they match the pie slices in that order.
               if (categoryChartObjects != null)
               {
                   foreach (CategoryDiagramObject categoryDiagramObject in categoryChartObjects)
                   {
                       paintElements.Add(createPaintElement(categoryDiagramObject.CategoryColor));
                   }
               }
               // AddRange appends to the skin's colour list, so the colours follow any already
               // present.
               ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());
               ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when performing diagram settings: " + e.ToString());
            }
        }
        #endregion
    }
}
