/*
 * Localizes the chart control's captions through a word dictionary and handles its export and
 * print buttons. setLanguageToControls looks up each caption by key with Dictionary.getWord and
 * gives the same word to every numbered copy of a control that repeats across the chart tabs,
 * while tab captions are found by their key in mainTabControl. Export writes the chart panel's
 * current image to a JPEG file the user picks. Print passes that image, the style colors and the
 * year of currentStartTime to the document creator, then to the printer object taken from main.
 * Exceptions in these methods are logged through exceptionHandler, not rethrown.
 */
using SOLVARA.Languages;
using System;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinEditors;
using MyMicroBalance.Function.Print;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.UserInterface.UltraDiagram
{
    public partial class UltraDiagramBase : System.Windows.Forms.UserControl
    {
        #region METHODS
        /// <summary>
        /// Copies dictionary words onto the captions each time it is called, so controls keep
        /// whatever text the latest call gave them; all assignments share one try block, so an
        /// exception from any lookup or assignment stops the remaining ones and leaves those
        /// controls with their previous text.
        /// </summary>
        public void setLanguageToControls()
        {
            try
            {
                this.btnExportChart.Text = Dictionary.getWord("saveas");
                this.btnPrintChart.Text = Dictionary.getWord("print");
                this.chbxShowBackground.Text = Dictionary.getWord("background");
                this.chbxShow3D.Text = Dictionary.getWord("show3d");
                this.lblZoom.Text = Dictionary.getWord("zoom");
                // The same key is applied to every numbered variant, so each tab shows identical
                // wording for the matching option.
                this.chbxShowIncome.Text = Dictionary.getWord("earnings");
                this.chbxShowIncome2.Text = Dictionary.getWord("earnings");
                this.chbxShowIncome3.Text = Dictionary.getWord("earnings");
                this.chbxShowIncome4.Text = Dictionary.getWord("earnings");
                this.chbxShowIncome5.Text = Dictionary.getWord("earnings");
                this.rdbIncome.Text = Dictionary.getWord("earnings");
                this.rdbIncome2.Text = Dictionary.getWord("earnings");
                this.rdbIncome3.Text = Dictionary.getWord("earnings");
                this.chbxShowExpenditures.Text = Dictionary.getWord("expenditures");
                this.chbxShowExpenditures2.Text = Dictionary.getWord("expenditures");
                this.chbxShowExpenditures3.Text = Dictionary.getWord("expenditures");
                this.chbxShowExpenditures4.Text = Dictionary.getWord("expenditures");
                this.chbxShowExpenditures5.Text = Dictionary.getWord("expenditures");
                this.rdbExpenditures.Text = Dictionary.getWord("expenditures");
                this.rdbExpenditures2.Text = Dictionary.getWord("expenditures");
                this.rdbExpenditures3.Text = Dictionary.getWord("expenditures");
                this.chbxShowCarryOver.Text = Dictionary.getWord("carryover");
                this.chbxShowCarryOver2.Text = Dictionary.getWord("carryover");
                this.grbxDisplayValues.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues2.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues3.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues4.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues5.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues6.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues7.Text = Dictionary.getWord("displayvalues");
                this.grbxDisplayValues8.Text = Dictionary.getWord("displayvalues");
                this.grbxRepresent.Text = Dictionary.getWord("representation");
                this.grbxRepresent2.Text = Dictionary.getWord("representation");
                this.chbxShowNegativeValues.Text = Dictionary.getWord("negativevalues");
                this.chbxShowNegativeValues2.Text = Dictionary.getWord("negativevalues");
                this.chbxShowAllValues.Text = Dictionary.getWord("showallvalues");
                this.chbxShowAllValues2.Text = Dictionary.getWord("showallvalues");
                this.chbxShowAllValues3.Text = Dictionary.getWord("showallvalues");
                this.chbxShowAllValues4.Text = Dictionary.getWord("showallvalues");
                this.chBxSubcatSeparate1.Text = Dictionary.getWord("splitsubcats");
                this.chBxSubcatSeparate2.Text = Dictionary.getWord("splitsubcats");
                this.chBxSubcatSeparate3.Text = Dictionary.getWord("splitsubcats");
                this.chBxSubcatSeparate4.Text = Dictionary.getWord("splitsubcats");
                this.chBxSubcatSeparate5.Text = Dictionary.getWord("splitsubcats");
                this.chBxSubcatSeparate6.Text = Dictionary.getWord("splitsubcats");
                this.grbxCompareTo.Text = Dictionary.getWord("comparemode");
                this.grbxCompareTo2.Text = Dictionary.getWord("comparemode");
                this.chbxActivateComparison.Text = Dictionary.getWord("activatecomparison");
                this.chbxActivateComparison2.Text = Dictionary.getWord("activatecomparison");
                this.grbxDescription.Text = Dictionary.getWord("description");
                this.chbxShowChartTitle.Text = Dictionary.getWord("title");
                this.chbxShowXAxesDesc.Text = Dictionary.getWord("xaxis");
                this.chbxShowYAxesDesc.Text = Dictionary.getWord("yaxis");
                this.grbxFurther.Text = Dictionary.getWord("misc");
                this.chbxShowLegend.Text = Dictionary.getWord("legend");
                this.grbxValueRepresentation.Text = Dictionary.getWord("valuerepresentation");
                this.grbxValueRepresentation2.Text = Dictionary.getWord("valuerepresentation");
                this.chbxShowValuesInPercent.Text = Dictionary.getWord("valuesinpercent");
                this.chbxShowValuesInPercent2.Text = Dictionary.getWord("valuesinpercent");
                // These assign the four show-all-values checkboxes a second time, replacing the
                // "showallvalues" word given above, so "displayallvalues" is the text they end up
                // showing.
                this.chbxShowAllValues.Text = Dictionary.getWord("displayallvalues");
                this.chbxShowAllValues2.Text = Dictionary.getWord("displayallvalues");
                this.chbxShowAllValues3.Text = Dictionary.getWord("displayallvalues");
                this.chbxShowAllValues4.Text = Dictionary.getWord("displayallvalues");
                this.lbl3DRotateInfo.Text = Dictionary.getWord("rotate3dchartinfo");
                // Tabs are addressed by string key, so each key here has to match the key the tab
                // was created with for its caption to be set.
                this.mainTabControl.Tabs["eabartab"].Text = Dictionary.getWord("iebarchart");
                this.mainTabControl.Tabs["ealinetab"].Text = Dictionary.getWord("ielinechart");
                this.mainTabControl.Tabs["catPMBar"].Text = Dictionary.getWord("allcategorieschart");
                this.mainTabControl.Tabs["catPDBar"].Text = Dictionary.getWord("categoriesperdaybarchart");
                this.mainTabControl.Tabs["catPMPie"].Text = Dictionary.getWord("categoriespiechart");
                this.mainTabControl.Tabs["catPDLine"].Text = Dictionary.getWord("singlecategorieslinechart");
                this.mainTabControl.Tabs["catFunnel"].Text = Dictionary.getWord("funnelchart");
            }
            catch (Exception ee)
            {
                // The full exception text, stack trace included, goes to the log, and the control
                // stays usable with partly translated captions.
                this.exceptionHandler.logException("An error occured while setting language to category management: " + ee.ToString());
            }
        }
        #endregion //METHODS
        #region EVENTS
        private void mainTabControl_ActiveTabChanged(object sender, ActiveTabChangedEventArgs e) { }
        private void btnExportChart_Click(object sender, EventArgs e)
        {
            try
            {
                // A new dialog is created for every click and released once the user has chosen or
                // cancelled.
                SaveFileDialog saveDlg = new System.Windows.Forms.SaveFileDialog();
                saveDlg.Title = Dictionary.getWord("saveas");
                saveDlg.RestoreDirectory = true;
                // Only the JPEG filter is offered, and the image is always encoded as JPEG
                // whatever extension the user types.
                saveDlg.Filter = "(*.jpeg)|*.jpeg";
                saveDlg.FilterIndex = 2;
                // Nothing is written if the user cancels or closes the dialog.
                if (saveDlg.ShowDialog() == DialogResult.OK)
                {
                    // Saves the image the chart panel is currently rendering, so the file matches
                    // what is on screen, including zoom, 3D and other display settings.
                    this.ultraChartPanel.SaveTo(saveDlg.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                saveDlg.Dispose();
            }
            catch (Exception ee)
            {
                // Errors such as an unwritable path are only logged, so the user gets no message
                // from this handler.
                this.exceptionHandler.logException("An error occured when saving chart as image: " + ee.ToString());
            }
        }
        private void btnPrintChart_Click(object sender, EventArgs e)
        {
            try
            {
                // The printer object is fetched from main on each click rather than stored in this
                // control.
                Drucker drucker = this.main.getDruckerObject();
                // If no printer object is available or style colors have not been set yet, the
                // click does nothing and gives no feedback.
                if (drucker != null && this.styleColors != null)
                {
                    // The document is built from the chart's current image plus the year of
                    // currentStartTime, so a chart spanning two years is labelled with its
                    // starting year only.
                    WELTATRODocument doc = this.weltatroDocCreator.createDiagramDocument(this.styleColors, this.currentStartTime.Year, this.ultraChartPanel.Image, true);
                    // The document has to be handed over before the print dialog opens so that the
                    // dialog works on this chart and not on an earlier document.
                    drucker.setDocumentToPrint(doc);
                    drucker.newPrintDialog();
                }
            }
            catch (Exception ee)
            {
                this.exceptionHandler.logException("An error occured when printing a chart: " + ee.ToString());
            }
        }
        #endregion //EVENTS
        #region DISPOSE
        /// <summary>
        /// Uses the standard dispose pattern: managed designer components are released only when
        /// disposing is true, as in an explicit Dispose call rather than finalization, and the base
        /// control is always disposed afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion //DISPOSE
    }
}
