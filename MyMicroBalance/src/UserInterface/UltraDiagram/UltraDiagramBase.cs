/*
 * This part of a WinForms user control turns the state of its check boxes, radio buttons, combo
 * boxes and chart tabs into the shared ultraDiagramSettings object, and redraws the chart by
 * calling updateControl with the stored time range. Many options exist as several copies spread
 * over the tabs, and the event handlers keep those copies in step and write each choice into
 * parameter. When a tab is selected, the layout code moves that tab's category tree view beside
 * the chart panel and shifts the tab's own controls left; it puts them back before the next move.
 * Mouse drags and the zoom bar rotate and scale the 3D chart and record those values in the
 * settings. Most methods catch any exception and pass it to exceptionHandler.logException instead
 * of letting it reach the form.
 */
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.Win.UltraWinGrid;
using MyMicroBalance.Function.Diagram.UltraDiagram;
using MyMicroBalance.Function.Diagram;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SOLVARA.Languages;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinEditors;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources;
using System.Drawing;
using Infragistics.UltraChart.Data.Models;

namespace MyMicroBalance.UserInterface.UltraDiagram
{
    public partial class UltraDiagramBase : UserControl
    {
        /// <summary>
        /// Stores the style colours and then, only when an account is loaded, rebuilds the category
        /// settings and comparison combo boxes before redrawing over the stored time range. Without
        /// an account, only the colour fields change.
        /// </summary>
        public void setToDefault(StyleColors styleColors, int styleColorNumber)
        {
            try
            {
                // These two values are read later by prepareDiagramSettings, which uses
                // styleColorNumber as an index into styleColors.listViewBack to get the chart
                // background.
                this.styleColors = styleColors;
                this.styleColorNumber = styleColorNumber;

                if (datamodel != null && datamodel.CurrentAccount != null)
                {
                    initCategorySettings();

                    // The comparison combo boxes are filled before updateControl runs, so the
                    // redraw happens after the year and month lists exist.
                    initComparisonComboBox();

                    updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when setting UltraDiagramBase to default: " + ex.ToString());
            }
        }

        /// <summary>
        /// Copies the current control state into the shared ultraDiagramSettings instance and
        /// returns that same instance. If no account is loaded, or an exception stops the method
        /// partway, the caller still gets the object, with any fields not yet reached keeping their
        /// earlier values.
        /// </summary>
        UltraDiagramSettings prepareDiagramSettings(DateTime timeRangeStartTime, DateTime timeRangeEndTime)
        {
            try
            {
                if (datamodel != null && datamodel.CurrentAccount != null)
                {
                    ultraDiagramSettings.TimeRangeStartTime = timeRangeStartTime;
                    ultraDiagramSettings.TimeRangeEndTime = timeRangeEndTime;
                    // The currency sign is read again on every call, so a changed main currency
                    // appears in the next prepared settings.
                    ultraDiagramSettings.CurrencySymbol = datamodel.PropertyConfiguration.getMainCurrencySign();

                    ultraDiagramSettings.ShowBackground = chbxShowBackground.Checked;
                    ultraDiagramSettings.ShowIn3D = chbxShow3D.Checked;

                    // The first matching case wins. For example, income and expenditures checked
                    // with carry-over unchecked gives IncomeNExpenditures, and income plus
                    // carry-over gives Income. If only carry-over is checked, or nothing is
                    // checked, no branch matches and DiagramValueSource keeps its previous value.
                    if (chbxShowIncome.Checked && chbxShowExpenditures.Checked && chbxShowCarryOver.Checked)
                        ultraDiagramSettings.DiagramValueSource = DiagramValueSource.IncomeNExpendituresNCarryOver;
                    else if (chbxShowIncome.Checked && chbxShowExpenditures.Checked)
                        ultraDiagramSettings.DiagramValueSource = DiagramValueSource.IncomeNExpenditures;
                    else if (chbxShowIncome.Checked)
                        ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
                    else if (chbxShowExpenditures.Checked)
                        ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;

                    ultraDiagramSettings.ShowNegativeValues = chbxShowNegativeValues.Checked;
                    // The line-chart and pie-chart "all values" flags come from two separate check
                    // boxes; synchronizeAnyRepaintCheckState keeps each of them in step with its
                    // own partner box.
                    ultraDiagramSettings.ShowAllValuesLine = chbxShowAllValues.Checked;
                    ultraDiagramSettings.ShowAllValuesPie = chbxShowAllValues3.Checked;

                    ultraDiagramSettings.ShowLegend = chbxShowLegend.Checked;
                    ultraDiagramSettings.ShowMainTitle = chbxShowChartTitle.Checked;
                    ultraDiagramSettings.ShowXAxesDescription = chbxShowXAxesDesc.Checked;
                    ultraDiagramSettings.ShowYAxesDescription = chbxShowYAxesDesc.Checked;

                    // Compare mode is taken from the check box here, while
                    // chbxActivateComparison_CheckedChanged also writes it directly into the
                    // settings when the box is toggled.
                    ultraDiagramSettings.CompareMode = chbxActivateComparison.Checked;
                    // The month and year are overwritten only when the selected item holds an
                    // Int32; otherwise the previous comparison values stay. initComparisonComboBox
                    // fills both lists with int values, so its items pass this test.
                    if (cmbxMonth.SelectedItem != null && cmbxMonth.SelectedItem.DataValue is Int32)
                        ultraDiagramSettings.CompareToMonth = Convert.ToInt32(cmbxMonth.SelectedItem.DataValue);
                    if (cmbxYear.SelectedItem != null && cmbxYear.SelectedItem.DataValue is Int32)
                        ultraDiagramSettings.CompareToYear = Convert.ToInt32(cmbxYear.SelectedItem.DataValue);

                    ultraDiagramSettings.ShowChartValuesInPercent = chbxShowValuesInPercent.Checked;

                    // Only categoryTreeView1 is read. categoryTreeView_Click copies the clicked
                    // view's state into every other view, so this one also reflects clicks made in
                    // the other tabs.
                    ultraDiagramSettings.CategoryList = categoryTreeView1.CheckedCategories;

                    ultraDiagramSettings.separateSubCategories = chBxSubcatSeparate1.Checked;

                    // The tab-specific branches run after the general settings, so anything they
                    // assign overrides the values set above. On the pie tab, the value source
                    // comes from the income/expenditure radio buttons rather than the show check
                    // boxes. rdbInEx_CheckedChanged keeps all three radio copies equal, so reading
                    // rdbIncome alone is enough.
                    if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMPie"])) // Kategorie-Portmonee (Kuchendiagramm)
                    {
                        ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;
                        if (rdbIncome.Checked)
                            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
                        else
                            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
                        ultraDiagramSettings.ShowAllValuesPie = chbxShowAllValues3.Checked;
                    }
                    else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMBar"])) // Kategorie-Portmonee (Säulendiagramm)
                        ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;
                    else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDBar"]) || mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDLine"])) // Kategorieverlauf
                    {
                        // The year field picks the grouping for the history tabs: per day when it
                        // is false, per month when it is true.
                        if (!year)
                            ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByDay;
                        else
                            ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByMonth;

                        // Only the 3D bar history switches to a single income or expenditure
                        // source taken from the radio buttons; in 2D, and on the line tab, the
                        // source chosen from the check boxes stays.
                        if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDBar"]) && chbxShow3D.Checked)
                        {
                            if (rdbIncome.Checked)
                                ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
                            else
                                ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
                        }
                    }

                    else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catFunnel"])) // Kategorie-Trichter
                    {
                        // The funnel tab is handled like the pie tab: it groups by category and
                        // takes a single value source from the radio buttons.
                        ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;
                        if (rdbIncome.Checked)
                            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
                        else
                            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
                    }

                    // The background colour is looked up by the stored style index. An index
                    // outside listViewBack throws, the exception is logged, and the settings keep
                    // their previous background.
                    ultraDiagramSettings.BackgroundColor = styleColors.listViewBack[styleColorNumber];
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when preparing diagram settings: " + ex.ToString());
            }

            return ultraDiagramSettings;
        }

        /// <summary>
        /// Rotates the 3D chart while the left button is dragged. The deltas are measured from the
        /// last position seen in any move, including moves without a pressed button, so a drag
        /// starts from where the pointer already was. For example, a last position of (100, 50) and
        /// a new one of (110, 45) give Delta_x = -10 and Delta_y = 5, so XRotation rises by 5 and
        /// YRotation falls by 10.
        /// </summary>
        private void ultraChartPanel_MouseMove(Object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    int Delta_x = mouseMoveXAxes - e.X;
                    int Delta_y = mouseMoveYAxes - e.Y;

                    // Vertical movement turns the chart around its X axis and horizontal movement
                    // turns it around its Y axis, which is why the deltas are crossed.
                    ultraChartPanel.Transform3D.XRotation += Delta_y;
                    ultraChartPanel.Transform3D.YRotation += Delta_x;

                    //Registrieren der Werte in den Einstellungen
                    ultraDiagramSettings.XAxes3DValue += Delta_y;
                    // The same deltas are added to the settings, so the stored angles follow the
                    // chart's rotation.
                    ultraDiagramSettings.YAxes3DValue += Delta_x;
                }
                // The position is stored after the rotation, so the next move event measures only
                // its own step.
                mouseMoveXAxes = e.X;
                mouseMoveYAxes = e.Y;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when ultraChartPanel_MouseMove(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Switches between 3D and 2D. It swaps which of the two option group boxes is visible,
        /// saves the choice in parameter.DiagShowIn3D, and then redraws.
        /// </summary>
        private void chbxShow3D_CheckedValueChanged(Object sender, EventArgs e)
        {
            try
            {
                if (chbxShow3D.Checked)
                {
                    activate3DMode();
                    grbxDisplayValues7.Visible = true;
                    grbxDisplayValues8.Visible = false;
                    parameter.DiagShowIn3D = true;
                }
                else
                {
                    deactivate3DMode();
                    grbxDisplayValues7.Visible = false;
                    grbxDisplayValues8.Visible = true;
                    parameter.DiagShowIn3D = false;
                }

                updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when 3D settings value changed: " + ex.ToString());
            }
        }

        /// <summary>
        /// In 2D, the zoom bar is disabled and the rotation hint is hidden; the stored zoom value
        /// is left unchanged.
        /// </summary>
        private void deactivate3DMode()
        {
            try
            {
                trackBarZoom.Enabled = false;
                lbl3DRotateInfo.Visible = false;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deactivating 3D mode: " + ex.ToString());
            }
        }

        private void activate3DMode()
        {
            try
            {
                lbl3DRotateInfo.Visible = true;
                trackBarZoom.Enabled = true;

                // The bar is reset to the stored zoom value. trackBarZoom_ValueChanged is the
                // method that copies a bar value into the chart's scale and the settings.
                trackBarZoom.Value = ultraDiagramSettings.Zooming3DValue;

            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when activating 3D mode: " + ex.ToString());
            }
        }

        /// <summary>
        /// The layout is rearranged before updateControl runs, so the chart panel already has the
        /// width for the new tab when the chart is redrawn.
        /// </summary>
        private void ultraChartTabControl_SelectedTabChanged(Object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            try
            {
                updateLayoutForTab();
                updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when user selects a chart tab: " + ex.ToString());
            }
        }

        /// <summary>
        /// Moves the selected tab's category tree view out of its tab page onto this control, to
        /// the left of the chart panel, and shifts the tab page's own controls left to close the
        /// gap. resetLayout runs first and returns every tree view and shifted control, so at most
        /// one tree view is moved out at any time.
        /// </summary>
        private void updateLayoutForTab()
        {
            // Zuerst Layout zurücksetzen
            resetLayout();

            // Prüfen, welcher Tab aktiv ist
            var selectedTab = mainTabControl.SelectedTab;
            // With no selected tab, or with a key not listed below, the reset layout stays as it
            // is: the chart panel keeps the full width and no tree view is moved.
            if (selectedTab == null) return;

            var tabKey = selectedTab.Key;
            CategoryTreeView treeViewToMove = null;

            // Je nach Tab das relevante TreeView bestimmen
            if (tabKey == "catPMBar")
                treeViewToMove = categoryTreeView4;
            else if (tabKey == "catPDBar")
                treeViewToMove = categoryTreeView3;
            else if (tabKey == "catPDLine")
                treeViewToMove = categoryTreeView2;
            else if (tabKey == "catPMPie")
                treeViewToMove = categoryTreeView1;
            else if (tabKey == "catFunnel")
                treeViewToMove = categoryTreeView5;


            if (treeViewToMove != null)
            {
                // The tree view sits at x = 1 with width 182, so its right edge is 183, and the
                // chart panel starts at 189. For a control 800 pixels wide, the panel then gets
                // 800 - 189 - 3 = 608 pixels.
                treeViewToMove.Parent = this;
                treeViewToMove.Location = new Point(1, 45); // Position links neben ultraChartPanel
                treeViewToMove.Size = new Size(182, ultraChartPanel.Height);
                treeViewToMove.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                treeViewToMove.BringToFront();

                // Flexibles Einrücken der alle Controls im Tab
                int leftOffset = treeViewToMove.Right + 6;

                // ChartPanel rechts vom TreeView platzieren
                ultraChartPanel.Location = new Point(leftOffset, 45);
                // The 3-pixel right margin matches the width that resetLayout gives the panel.
                ultraChartPanel.Width = this.Width - leftOffset - 3;

                // Merken: die Positionen der originalen Controls im Tab
                if (selectedTab.TabPage != null)
                {
                    // Alle Controls des Tabs (außer dem verschobenen TreeView)
                    var controlsToShift = new System.Collections.Generic.List<Control>();
                    // Only controls whose Tag is null are collected, because a set Tag marks a
                    // control as already shifted. Any control whose Tag is used for something else
                    // is skipped as well.
                    int currentMinLeft = int.MaxValue;

                    foreach (Control ctrl in selectedTab.TabPage.Controls)
                    {
                        if (ctrl != treeViewToMove && ctrl.Tag == null)    // Nur wenn sie nicht schon verschoben wurden (Tag==null => nicht verschoben)
                        {
                            controlsToShift.Add(ctrl);

                            // Merken der ABSOLUTEN linken Position des am weitesten links liegenden Controls
                            if (ctrl.Left < currentMinLeft)
                                currentMinLeft = ctrl.Left;
                        }
                    }

                    // Berechnen der Verschiebung
                    if (controlsToShift.Count > 0)
                    {
                        // Every collected control moves left by the same amount, so the leftmost
                        // one lands 3 pixels from the page edge and their spacing is kept. For
                        // example, a leftmost Left of 190 gives deltaX 187, so a control at 250
                        // moves to 63.
                        int fixedGap = 3; // Wunsch-Abstand (3 px)

                        // Verschiebung
                        int deltaX = currentMinLeft - fixedGap;

                        foreach (var ctrl in controlsToShift)
                        {
                            // Abstand zum rechten Rand merken
                            int distToParentRight = ctrl.Parent.Width - (ctrl.Left + ctrl.Width);
                            // The distance to the right edge is stored before the control moves;
                            // RestoreControlsInTabPage reads it to put the control back.
                            ctrl.Tag = distToParentRight;

                            // Anchoring the control to the left keeps it at its shifted position
                            // when the page is resized.
                            ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                            // Delta anwenden
                            ctrl.Left -= deltaX;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts back the full-width chart panel, then returns each tree view to its own tab page
        /// and restores every shifted control. The pairs of tree views and page controls here must
        /// match the tab keys used in updateLayoutForTab.
        /// </summary>
        private void resetLayout()
        {
            // ChartPanel zurücksetzen
            ultraChartPanel.Location = new Point(1, 45);
            ultraChartPanel.Width = this.Width - 3;

            restoreTreeView(categoryTreeView1, ultraTabPageControl3);
            restoreTreeView(categoryTreeView2, ultraTabPageControl5);
            restoreTreeView(categoryTreeView3, ultraTabPageControl1);
            restoreTreeView(categoryTreeView4, ultraTabPageControl4);
            restoreTreeView(categoryTreeView5, ultraTabPageControl6);

            // Controls in den Tabs zurücksetzen
            RestoreControlsInTabPage(ultraTabPageControl1);
            RestoreControlsInTabPage(ultraTabPageControl3);
            RestoreControlsInTabPage(ultraTabPageControl4);
            RestoreControlsInTabPage(ultraTabPageControl5);
            RestoreControlsInTabPage(ultraTabPageControl6);
        }

        /// <summary>
        /// Restores only controls whose Tag holds a boxed int, which updateLayoutForTab stores.
        /// Left is computed from the parent's current width, so the control keeps its stored
        /// distance from the right edge even if the page was resized meanwhile. For example, a
        /// parent 600 wide, distance 20 and width 100 give Left 480. Clearing the Tag lets the next
        /// layout pass shift the control again.
        /// </summary>
        private void RestoreControlsInTabPage(Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPage)
        {
            if (tabPage == null) return;

            foreach (Control ctrl in tabPage.Controls)
            {
                if (ctrl.Tag is int distToParentRight)
                {
                    // Nach rechts Anchor zurücksetzen
                    ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    // Neue Position basierend auf der Distanz zum rechten Rand
                    ctrl.Left = ctrl.Parent.Width - distToParentRight - ctrl.Width;
                    ctrl.Tag = null;
                }
            }
        }
        /// <summary>
        /// Does nothing when the tree view is already in its tab page, so a view that was never
        /// moved keeps its current size and position.
        /// </summary>
        private void restoreTreeView(CategoryTreeView ctv, System.Windows.Forms.Control parent)
        {
            if (ctv.Parent != parent)
            {
                ctv.Parent = parent;
                ctv.Location = new Point(3, 3); // Ganz links
                ctv.Size = new Size(182, 101);

                // TreeView ist wichtig. Fängt bei falscher Positionierung an aus dem Diagrammpanel heraus zu wachsen.
                ctv.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            }
        }

        /// <summary>
        /// Applies the bar value to the chart's 3D scale and stores it, so activate3DMode can set
        /// the bar back to the same zoom.
        /// </summary>
        private void trackBarZoom_ValueChanged(Object sender, EventArgs e)
        {
            try
            {
                ultraChartPanel.Transform3D.Scale = trackBarZoom.Value;
                ultraDiagramSettings.Zooming3DValue = trackBarZoom.Value;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when track bar value changed: " + ex.ToString());
            }
        }

        /// <summary>
        /// Enables or disables every comparison combo box copy, brings the paired check boxes to
        /// the same state, and redraws. A sender that is not an UltraCheckEditor causes no change.
        /// </summary>
        private void chbxCompareMode_CheckedChanged(Object sender, EventArgs e)
        {
            try
            {
                if (sender is UltraCheckEditor)
                {
                    if (((UltraCheckEditor)sender).Checked)
                        activateCompareMode();
                    else
                        deactivateCompareMode();

                    synchronizeAnyRepaintCheckState(sender);
                    updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when check box value changed: " + ex.ToString());
            }
        }

        private void activateCompareMode()
        {
            try
            {
                // cmbxMonthList and cmbxYearList hold the copies of the month and year combo boxes
                // on the different tabs.
                foreach (UltraComboEditor item in cmbxMonthList)
                    item.Enabled = true;
                foreach (UltraComboEditor item in cmbxYearList)
                    item.Enabled = true;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when acitvating compare mode: " + ex.ToString());
            }
        }
        private void deactivateCompareMode()
        {
            try
            {
                foreach (UltraComboEditor item in cmbxMonthList)
                    item.Enabled = false;
                foreach (UltraComboEditor item in cmbxYearList)
                    item.Enabled = false;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deactivating compare mode: " + ex.ToString());
            }
        }

        /// <summary>
        /// Refills every year and month combo box copy for the current account. The year lists run
        /// from the year of the first entry through the year of the last entry, inclusive. For
        /// example, entries spanning the years N to N + 2 give three items. If the first entry lies
        /// after the last one, the year lists stay empty.
        /// </summary>
        private void initComparisonComboBox()
        {
            try
            {
                if (datamodel != null && datamodel.CurrentAccount != null)
                {
                    foreach (UltraComboEditor item in cmbxMonthList)
                        item.Items.Clear();
                    foreach (UltraComboEditor item in cmbxYearList)
                        item.Items.Clear();

                    DateTime firstEntry = datamodel.CurrentAccount.getDateTimeOfFirstExistingEntry();
                    DateTime lastEntry = datamodel.CurrentAccount.getDateTimeOfLastExistingEntry();

                    foreach (UltraComboEditor item in cmbxYearList)
                        for (DateTime i = firstEntry; i.Year <= lastEntry.Year; i = i.AddYears(1))
                            item.Items.Add(i.Year);
                    foreach (UltraComboEditor item in cmbxMonthList)
                        for (int i = 1; i <= 12; i++)
                            item.Items.Add(i);

                    // The saved comparison year is selected first; if no item ends up selected,
                    // the first item is used. A list with no items gets no selection.
                    foreach (UltraComboEditor item in cmbxYearList)
                    {
                        if (item.Items.Count > 0)
                            item.SelectedItem = new Infragistics.Win.ValueListItem(ultraDiagramSettings.CompareToYear);
                        if (item.SelectedItem == null && item.Items.Count > 0)
                            item.SelectedIndex = 0;
                    }
                    // The month lists always hold 1 to 12, so they always fall back to month 1
                    // when nothing gets selected.
                    foreach (UltraComboEditor item in cmbxMonthList)
                    {
                        if (item.Items.Count > 0)
                            item.SelectedItem = new Infragistics.Win.ValueListItem(ultraDiagramSettings.CompareToMonth);
                        if (item.SelectedItem == null && item.Items.Count > 0)
                            item.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when initiating comparison: " + ex.ToString());
            }
        }

        /// <summary>
        /// Unlike chbxCompareMode_CheckedChanged, this handler toggles only cmbxYear and cmbxMonth
        /// and sets CompareMode directly, without redrawing.
        /// </summary>
        private void chbxActivateComparison_CheckedChanged(Object sender, EventArgs e)
        {
            try
            {
                if (chbxActivateComparison.Checked)
                {
                    cmbxYear.Enabled = true;
                    cmbxMonth.Enabled = true;
                    ultraDiagramSettings.CompareMode = true;
                }
                else
                {
                    cmbxYear.Enabled = false;
                    cmbxMonth.Enabled = false;
                    ultraDiagramSettings.CompareMode = false;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when user activates the compare mode: " + ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the three income/expenditure radio button pairs in the same state. The handlers on
        /// every button in rdbInExButtonList are detached first, so setting six Checked values here
        /// does not call this method again. They are attached again after the redraw. The choice is
        /// saved in parameter.DiagPieChartShowIncome.
        /// </summary>
        private void rdbInEx_CheckedChanged(Object sender, EventArgs e)
        {
            try
            {
                deactivateInExRdbEvent(rdbInExButtonList);
                RadioButton rdbSender = (RadioButton)sender;
                // A sender from neither group changes no button, but the chart is still redrawn.
                if (rdbSender.Equals(rdbIncome) || rdbSender.Equals(rdbIncome2) || rdbSender.Equals(rdbIncome3))
                {
                    rdbExpenditures.Checked = false;
                    rdbExpenditures2.Checked = false;
                    rdbExpenditures3.Checked = false;
                    rdbIncome.Checked = true;
                    rdbIncome2.Checked = true;
                    rdbIncome3.Checked = true;

                    parameter.DiagPieChartShowIncome = true;
                }
                else if (rdbSender.Equals(rdbExpenditures) || rdbSender.Equals(rdbExpenditures2) || rdbSender.Equals(rdbExpenditures3))
                {
                    rdbExpenditures.Checked = true;
                    rdbExpenditures2.Checked = true;
                    rdbExpenditures3.Checked = true;
                    rdbIncome.Checked = false;
                    rdbIncome2.Checked = false;
                    rdbIncome3.Checked = false;

                    parameter.DiagPieChartShowIncome = false;
                }

                updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
                activateInExRdbEvent(rdbInExButtonList);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when user checkes income or expenditures for pie chart: " + ex.ToString());
            }
        }

        /// <summary>
        /// Binds the Checked property of paired check boxes, so a change in one copy is also
        /// carried to its partner through data binding. The income and expenditure copies form
        /// chains from the first box to the fifth. The second year and month combo boxes share the
        /// first ones' data source.
        /// </summary>
        private void initDataBinding()
        {
            try
            {
                chbxActivateComparison.DataBindings.Add("Checked", chbxActivateComparison2, "Checked");
                chbxShowAllValues.DataBindings.Add("Checked", chbxShowAllValues2, "Checked");
                chbxShowAllValues3.DataBindings.Add("Checked", chbxShowAllValues4, "Checked");
                chbxShowCarryOver.DataBindings.Add("Checked", chbxShowCarryOver2, "Checked");
                chbxShowExpenditures.DataBindings.Add("Checked", chbxShowExpenditures2, "Checked");
                chbxShowExpenditures2.DataBindings.Add("Checked", chbxShowExpenditures3, "Checked");
                chbxShowExpenditures3.DataBindings.Add("Checked", chbxShowExpenditures4, "Checked");
                chbxShowExpenditures4.DataBindings.Add("Checked", chbxShowExpenditures5, "Checked");
                chbxShowExpenditures5.DataBindings.Add("Checked", chbxShowExpenditures4, "Checked");
                chbxShowIncome.DataBindings.Add("Checked", chbxShowIncome2, "Checked");
                chbxShowIncome2.DataBindings.Add("Checked", chbxShowIncome3, "Checked");
                chbxShowIncome3.DataBindings.Add("Checked", chbxShowIncome4, "Checked");
                chbxShowIncome4.DataBindings.Add("Checked", chbxShowIncome5, "Checked");
                chbxShowNegativeValues.DataBindings.Add("Checked", chbxShowNegativeValues2, "Checked");
                cmbxYear2.DataSource = cmbxYear.DataSource;
                cmbxMonth2.DataSource = cmbxMonth.DataSource;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when initiating data binding: " + ex.ToString());
            }
        }

        /// <summary>
        /// Copies the sender's selected index to every month or year combo box copy. The group is
        /// chosen by whether the control's name contains "month" or "year", ignoring case; a name
        /// containing both is treated as month. The chart is redrawn only in compare mode, because
        /// outside it the comparison period does not take part in the settings.
        /// </summary>
        private void cmbxCompareMode_ValueChanged(Object sender, EventArgs e)
        {
            try
            {
                int selectedIndex = 0;
                if (sender is UltraComboEditor)
                {
                    UltraComboEditor cmbxSender = (UltraComboEditor)sender;
                    selectedIndex = cmbxSender.SelectedIndex;
                    if (cmbxSender.Name.ToLower().Contains("month"))
                    {
                        foreach (UltraComboEditor cmbx in cmbxMonthList)
                        {
                            cmbx.SelectedIndex = selectedIndex;
                        }
                    }
                    else if (cmbxSender.Name.ToLower().Contains("year"))
                    {
                        foreach (UltraComboEditor cmbx in cmbxYearList)
                        {
                            cmbx.SelectedIndex = selectedIndex;
                        }
                    }

                    if (ultraDiagramSettings.CompareMode)
                        updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when value in compare mode cmbxs changed: " + ex.ToString());
            }
        }

        /// <summary>
        /// Detaches the handlers of every box in chbxAnyRepaintForceList while the copies are being
        /// set, so synchronizing them does not trigger more redraws. It then redraws once and
        /// attaches the handlers again.
        /// </summary>
        private void cmbxAnyRepaint_CheckedChanged(Object sender, EventArgs e)
        {
            try
            {
                deactivateAnyRepaintForceEvent(chbxAnyRepaintForceList);
                synchronizeAnyRepaintCheckState(sender);
                updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
                activateAnyRepaintForceEvent(chbxAnyRepaintForceList);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when a repaint forced: " + ex.ToString());
            }
        }

        /// <summary>
        /// Finds the group that contains the sender, sets every copy in that group to the sender's
        /// value, and saves the value in the matching parameter field. The comparison pair is only
        /// synchronized, without being saved. The legend, title and axis boxes have no copies and
        /// are only saved. A sender in no group changes nothing.
        /// </summary>
        private void synchronizeAnyRepaintCheckState(Object sender)
        {
            try
            {
                if (sender is UltraCheckEditor)
                {
                    UltraCheckEditor chbxSender = (UltraCheckEditor)sender;
                    Boolean newValue = chbxSender.Checked;

                    if (chbxSender.Equals(chbxShowIncome) || chbxSender.Equals(chbxShowIncome2) || chbxSender.Equals(chbxShowIncome3) || chbxSender.Equals(chbxShowIncome4) || chbxSender.Equals(chbxShowIncome5))
                    {
                        chbxShowIncome.Checked = newValue;
                        chbxShowIncome2.Checked = newValue;
                        chbxShowIncome3.Checked = newValue;
                        chbxShowIncome4.Checked = newValue;
                        chbxShowIncome5.Checked = newValue;

                        parameter.DiagLineShartShowIncome = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowExpenditures) || chbxSender.Equals(chbxShowExpenditures2) || chbxSender.Equals(chbxShowExpenditures3) || chbxSender.Equals(chbxShowExpenditures4) || chbxSender.Equals(chbxShowExpenditures5))
                    {
                        chbxShowExpenditures.Checked = newValue;
                        chbxShowExpenditures2.Checked = newValue;
                        chbxShowExpenditures3.Checked = newValue;
                        chbxShowExpenditures4.Checked = newValue;
                        chbxShowExpenditures5.Checked = newValue;

                        parameter.DiagLineChartShowExpenditures = newValue;
                    }
                    else if (chbxSender.Equals(chBxSubcatSeparate1) || chbxSender.Equals(chBxSubcatSeparate2) || chbxSender.Equals(chBxSubcatSeparate3) || chbxSender.Equals(chBxSubcatSeparate4) || chbxSender.Equals(chBxSubcatSeparate5) || chbxSender.Equals(chBxSubcatSeparate6))
                    {
                        chBxSubcatSeparate1.Checked = newValue;
                        chBxSubcatSeparate2.Checked = newValue;
                        chBxSubcatSeparate3.Checked = newValue;
                        chBxSubcatSeparate4.Checked = newValue;
                        chBxSubcatSeparate5.Checked = newValue;
                        chBxSubcatSeparate6.Checked = newValue;

                        parameter.DiagSeparateSubCategories = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowAllValues) || chbxSender.Equals(chbxShowAllValues2))
                    {
                        chbxShowAllValues.Checked = newValue;
                        chbxShowAllValues2.Checked = newValue;
                        parameter.DiagLineChartShowAllValues = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowAllValues3) || chbxSender.Equals(chbxShowAllValues4))
                    {
                        chbxShowAllValues3.Checked = newValue;
                        chbxShowAllValues4.Checked = newValue;
                        parameter.DiagPieChartShowAllValues = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowCarryOver) || chbxSender.Equals(chbxShowCarryOver2))
                    {
                        chbxShowCarryOver.Checked = newValue;
                        chbxShowCarryOver2.Checked = newValue;
                        parameter.DiagLineChartShowCarryOver = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowNegativeValues) || chbxSender.Equals(chbxShowNegativeValues2))
                    {
                        chbxShowNegativeValues.Checked = newValue;
                        chbxShowNegativeValues2.Checked = newValue;
                        parameter.DiagLineChartShowNegativeValues = newValue;
                    }
                    else if (chbxSender.Equals(chbxActivateComparison) || chbxSender.Equals(chbxActivateComparison2))
                    {
                        chbxActivateComparison.Checked = newValue;
                        chbxActivateComparison2.Checked = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowValuesInPercent) || chbxSender.Equals(chbxShowValuesInPercent2))
                    {
                        chbxShowValuesInPercent.Checked = newValue;
                        chbxShowValuesInPercent2.Checked = newValue;
                        parameter.DiagPieChartShowValuesInPercent = newValue;
                    }
                    else if (chbxSender.Equals(chbxShowLegend))
                        parameter.DiagShowLegend = newValue;
                    else if (chbxSender.Equals(chbxShowXAxesDesc))
                        parameter.DiagShowXAxesDescription = newValue;
                    else if (chbxSender.Equals(chbxShowYAxesDesc))
                        parameter.DiagShowYAxesDescription = newValue;
                    else if (chbxSender.Equals(chbxShowChartTitle))
                        parameter.DiagShowMainTitle = newValue;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when creating an ultra check editor list: " + ex.ToString());
            }
        }

        /// <summary>
        /// Makes every other category tree view take over the clicked view's state. Whatever the
        /// sender is, the chart is then redrawn.
        /// </summary>
        private void categoryTreeView_Click(Object sender, EventArgs e)
        {
            try
            {
                if (sender is CategoryTreeView)
                {
                    CategoryTreeView ctv = (CategoryTreeView)sender;
                    foreach (CategoryTreeView cv in categoryTreeViewList)
                    {
                        if (cv != ctv)
                            cv.syncronizeCategoryTreeViewState(ctv);
                    }
                }
                updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when category tree view was clicked: " + ex.ToString());
            }
        }
    }
}
