/*
 * Holds the handlers of the diagram control that deal with its settings boxes, language texts,
 * chart export, printing and cleanup. Check boxes that repeat one option on several tabs are kept
 * in step, and each change is written to the shared settings object in parameter. A click on one
 * category tree copies its state to the other trees in categoryTreeViewList and then redraws the
 * chart for the time range stored in ultraDiagramSettings. Export builds a save dialog that only
 * accepts PNG or JPEG names, then writes the chart panel in the format taken from the extension.
 * Each handler catches its own exceptions and passes them to exceptionHandler instead of letting
 * them reach the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinEditors;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Languages;
using MyMicroBalance.Function.Diagram;
using Infragistics.Win;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Function.Diagram.UltraDiagramV2;
using System.Drawing.Imaging;
using System.IO;
using MyMicroBalance.Function.Print;

namespace MyMicroBalance.UserInterface.UltraDiagramV2
{
    public partial class UltraDiagramBase : UserControl
    {
        /// <summary>
        /// Several tabs each carry their own copy of the same option, so a change to any copy is
        /// pushed to all of its siblings and then stored once in parameter. The checks run in order
        /// and only the first matching group is applied. For example, ticking chbxShowIncome3 sets
        /// all five income boxes to true and sets DiagLineShartShowIncome to true. A sender that is
        /// not an UltraCheckEditor, or is not one of the listed boxes, changes nothing.
        /// </summary>
        private void synchronizeAnyRepaintCheckState(Object sender)
        {
            try
            {
                if (sender is UltraCheckEditor)
                {
                    // The new state is read once from the box that fired, so every sibling gets
                    // that same value, even though setting a sibling's Checked below is itself a
                    // change to that sibling.
                    UltraCheckEditor ucbObject = (sender as UltraCheckEditor);
                    Boolean value = ucbObject.Checked;

                    if (ucbObject.Equals(chbxShowIncome) || ucbObject.Equals(chbxShowIncome2) || ucbObject.Equals(chbxShowIncome3) || ucbObject.Equals(chbxShowIncome4) || ucbObject.Equals(chbxShowIncome5))
                    {
                        chbxShowIncome.Checked = value;
                        chbxShowIncome2.Checked = value;
                        chbxShowIncome3.Checked = value;
                        chbxShowIncome4.Checked = value;
                        chbxShowIncome5.Checked = value;

                        this.parameter.DiagLineShartShowIncome = value;
                    }
                    else if (ucbObject.Equals(chbxShowExpenditures) || ucbObject.Equals(chbxShowExpenditures2) || ucbObject.Equals(chbxShowExpenditures3) || ucbObject.Equals(chbxShowExpenditures4) || ucbObject.Equals(chbxShowExpenditures5))
                    {
                        chbxShowExpenditures.Checked = value;
                        chbxShowExpenditures2.Checked = value;
                        chbxShowExpenditures3.Checked = value;
                        chbxShowExpenditures4.Checked = value;
                        chbxShowExpenditures5.Checked = value;

                        this.parameter.DiagLineChartShowExpenditures = value;
                    }
                    else if (ucbObject.Equals(chBxSubcatSeparate1) || ucbObject.Equals(chBxSubcatSeparate2) || ucbObject.Equals(chBxSubcatSeparate3) || ucbObject.Equals(chBxSubcatSeparate4) || ucbObject.Equals(chBxSubcatSeparate5) || ucbObject.Equals(chBxSubcatSeparate6))
                    {
                        chBxSubcatSeparate1.Checked = value;
                        chBxSubcatSeparate2.Checked = value;
                        chBxSubcatSeparate3.Checked = value;
                        chBxSubcatSeparate4.Checked = value;
                        chBxSubcatSeparate5.Checked = value;
                        chBxSubcatSeparate6.Checked = value;

                        this.parameter.DiagSeparateSubCategories = value;
                    }
                    else if (ucbObject.Equals(chbxShowAllValues) || ucbObject.Equals(chbxShowAllValues2))
                    {
                        chbxShowAllValues.Checked = value;
                        chbxShowAllValues2.Checked = value;

                        this.parameter.DiagLineChartShowAllValues = value;
                    }
                    else if (ucbObject.Equals(chbxShowAllValues3) || ucbObject.Equals(chbxShowAllValues4))
                    {
                        chbxShowAllValues3.Checked = value;
                        chbxShowAllValues4.Checked = value;

                        this.parameter.DiagPieChartShowAllValues = value;
                    }
                    else if (ucbObject.Equals(chbxShowCarryOver) || ucbObject.Equals(chbxShowCarryOver2))
                    {
                        chbxShowCarryOver.Checked = value;
                        chbxShowCarryOver2.Checked = value;

                        this.parameter.DiagLineChartShowCarryOver = value;
                    }
                    else if (ucbObject.Equals(chbxShowNegativeValues) || ucbObject.Equals(chbxShowNegativeValues2))
                    {
                        chbxShowNegativeValues.Checked = value;
                        chbxShowNegativeValues2.Checked = value;

                        this.parameter.DiagLineChartShowNegativeValues = value;
                    }
                    else if (ucbObject.Equals(chbxActivateComparison) || ucbObject.Equals(chbxActivateComparison2))
                    {
                        chbxActivateComparison.Checked = value;
                        chbxActivateComparison2.Checked = value;
                    }
                    else if (ucbObject.Equals(chbxShowValuesInPercent) || ucbObject.Equals(chbxShowValuesInPercent2))
                    {
                        chbxShowValuesInPercent.Checked = value;
                        chbxShowValuesInPercent2.Checked = value;

                        this.parameter.DiagPieChartShowValuesInPercent = value;
                    }
                    else if (ucbObject.Equals(chbxShowLegend))
                    {
                        this.parameter.DiagShowLegend = value;
                    }
                    else if (ucbObject.Equals(chbxShowBackground))
                    {
                        this.parameter.DiagShowBackground = value;
                    }
                    else if (ucbObject.Equals(chbxShowXAxesDesc))
                    {
                        this.parameter.DiagShowXAxesDescription = value;
                    }
                    else if (ucbObject.Equals(chbxShowYAxesDesc))
                    {
                        this.parameter.DiagShowYAxesDescription = value;
                    }
                    else if (ucbObject.Equals(chbxShowChartTitle))
                    {
                        this.parameter.DiagShowMainTitle = value;
                    }

                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating an ultra check editor list: " + e.ToString());
            }
        }

        /// <summary>
        /// The clicked tree is the source of truth: every other tree in categoryTreeViewList takes
        /// over its state, and the loop skips the tree itself by reference. The chart is redrawn in
        /// every case, even when the sender is not a CategoryTreeView, using the time range already
        /// held in ultraDiagramSettings.
        /// </summary>
        private void categoryTreeView_Click(Object sender, EventArgs e)
        {
            try
            {
                if (sender is CategoryTreeView)
                {
                    CategoryTreeView categoryTreeView = (CategoryTreeView)sender;

                    foreach (CategoryTreeView categoryTreeViewTemp in this.categoryTreeViewList)
                    {
                        if (categoryTreeViewTemp != categoryTreeView)
                        {
                            categoryTreeViewTemp.syncronizeCategoryTreeViewState(categoryTreeView);
                        }
                    }
                }
                // The redraw comes after the loop, so by the time updateControl runs, every tree
                // already agrees with the clicked one.
                this.updateControl(this.ultraDiagramSettings.TimeRangeStartTime, this.ultraDiagramSettings.TimeRangeEndTime);
            }
            catch (Exception error)
            {
                exceptionHandler.logException("An error occured when category tree view was clicked: " + error.ToString());
            }
        }

        /// <summary>
        /// Fills every visible caption from the language dictionary by key, so calling it again
        /// after the language changes relabels the whole control. If any step throws, the captions
        /// after that step keep their old text, because the single catch only logs.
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
                // These four boxes already got a caption above; this second assignment runs later,
                // so the "displayallvalues" text is the one they end up showing.
                this.chbxShowAllValues.Text = Dictionary.getWord("displayallvalues");
                this.chbxShowAllValues2.Text = Dictionary.getWord("displayallvalues");
                this.chbxShowAllValues3.Text = Dictionary.getWord("displayallvalues");
                this.chbxShowAllValues4.Text = Dictionary.getWord("displayallvalues");
                this.lbl3DRotateInfo.Text = Dictionary.getWord("rotate3dchartinfo");

                // The tabs are looked up by their key strings, so these keys have to match the
                // keys the tabs were given when mainTabControl was built.
                this.mainTabControl.Tabs["eabartab"].Text = Dictionary.getWord("iebarchart");
                this.mainTabControl.Tabs["ealinetab"].Text = Dictionary.getWord("ielinechart");
                this.mainTabControl.Tabs["catPMBar"].Text = Dictionary.getWord("allcategorieschart");
                this.mainTabControl.Tabs["catPDBar"].Text = Dictionary.getWord("categoriesperdaybarchart");
                this.mainTabControl.Tabs["catPMPie"].Text = Dictionary.getWord("categoriespiechart");
                this.mainTabControl.Tabs["catPDLine"].Text = Dictionary.getWord("singlecategorieslinechart");
                this.mainTabControl.Tabs["catFunnel"].Text = Dictionary.getWord("funnelchart");
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured while setting language to category management: " + e.ToString());
            }
        }

        private void mainTabControl_ActiveTabChanged(object sender, ActiveTabChangedEventArgs e)
        {
        }

        /// <summary>
        /// The dialog is shown as a child of the form that holds this control. The image is written
        /// only when the user confirms with OK. The using block disposes the dialog together with
        /// its FileOk handler. A failed write, including the ArgumentException thrown by
        /// saveChartImage, is logged and not shown to the user.
        /// </summary>
        private void btnExportChart_Click(Object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog exportFileName = this.createChartExportDialog())
                {
                    if (exportFileName.ShowDialog(this.FindForm()) == DialogResult.OK)
                    {
                        this.saveChartImage(exportFileName.FileName);
                    }
                }
            }
            catch (Exception error)
            {
                this.exceptionHandler.logException("An error occured when saving chart as image: " + error.ToString());
            }
        }

        /// <summary>
        /// The caller owns the returned dialog and has to dispose it. RestoreDirectory puts the
        /// working directory back after the dialog closes, and OverwritePrompt asks before an
        /// existing file is replaced. The first filter entry, PNG, is selected at the start.
        /// </summary>
        private SaveFileDialog createChartExportDialog()
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Title = Dictionary.getWord("saveas"),
                RestoreDirectory = true,
                Filter = "PNG (*.png)|*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg",
                FilterIndex = 1,
                DefaultExt = "png",
                AddExtension = true,
                OverwritePrompt = true
            };

            // FileOk runs before the dialog closes. Setting Cancel keeps the dialog open with a
            // warning that lists the accepted types, so ShowDialog does not return OK for a name
            // such as "chart.bmp".
            dialog.FileOk += new System.ComponentModel.CancelEventHandler((sender, e) =>
            {
                if (getChartImageFormat(dialog.FileName) == null)
                {
                    e.Cancel = true;
                    MessageBox.Show(this.FindForm(), "PNG (*.png)\r\nJPEG (*.jpg, *.jpeg)", dialog.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            });

            return (dialog);
        }

        /// <summary>
        /// The format is chosen only from the file name's extension, ignoring letter case. For
        /// example, "Report.JPEG" gives ".jpeg", which maps to Jpeg. A name with no extension gives
        /// an empty string, which falls through to null, and null is how the callers recognise an
        /// unsupported name.
        /// </summary>
        private static System.Drawing.Imaging.ImageFormat getChartImageFormat(string fileName)
        {
            switch (System.IO.Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".png":
                    return System.Drawing.Imaging.ImageFormat.Png;

                case ".jpg":
                case ".jpeg":
                    return System.Drawing.Imaging.ImageFormat.Jpeg;
            }

            return null;
        }

        /// <summary>
        /// The extension is checked here again, so this method also refuses unsupported names when
        /// it is called without going through the dialog. The format passed to SaveTo therefore
        /// always matches the extension in fileName.
        /// </summary>
        private void saveChartImage(string fileName)
        {
            System.Drawing.Imaging.ImageFormat imageFormat = getChartImageFormat(fileName);

            if (imageFormat == null)
            {
                throw new ArgumentException("Unsupported chart image extension.", nameof(fileName));
            }

            this.ultraChartPanel.SaveTo(fileName, imageFormat);
        }

        /// <summary>
        /// Printing goes ahead only when the main form supplies a Drucker object and styleColors is
        /// set. If either is null, the click does nothing and gives no message.
        /// </summary>
        private void btnPrintChart_Click(Object sender, EventArgs e)
        {
            try
            {
                Drucker druckerObject = this.main.getDruckerObject();

                if (druckerObject != null && this.styleColors != null)
                {
                    // The print document is disposed as soon as newPrintDialog returns, so
                    // anything that call needs from the document has to be finished before it
                    // returns.
                    using (WELTATRODocument document = this.CreatePrintDocument())
                    {
                        druckerObject.newPrintDialog(document, this.FindForm());
                    }
                }
            }
            catch (Exception error)
            {
                this.exceptionHandler.logException("An error occured when printing a chart: " + error.ToString());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created parts and is disposed only on an explicit
            // dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The command images are released only on an explicit dispose and only after
            // base.Dispose has run. commandImages must not be null at this point, or the loop
            // throws. Clearing the list means a second Dispose call finds nothing to release, so
            // no image is disposed twice.
            if (disposing == true)
            {
                foreach (System.Drawing.Image image in commandImages)
                {
                    image.Dispose();
                }
                commandImages.Clear();
            }
        }
    }
}
