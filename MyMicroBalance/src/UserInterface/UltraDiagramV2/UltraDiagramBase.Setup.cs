/*
 * Builds and maintains a chart user control that shows yearly diagrams from a data provider, with
 * one tab per diagram type, option group boxes and category trees. The constructor assigns the
 * provider, controller, settings and document creator, then runs initSettings and updateParameter
 * to copy stored settings into the check boxes. Changing tab or language runs layoutModernDiagram,
 * which shows the matching category tree and sizes the options column through layoutModernOptions
 * and optionBoxWidth. The renderingSuspended flag is held true during construction and in
 * ReloadSelection. Control lists built here let one call attach or detach a shared CheckedChanged
 * handler on a whole group.
 */
using Infragistics.UltraChart.Data.Series;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram.UltraDiagramV2;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Print;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.UltraDiagramV2 {
    public partial class UltraDiagramBase : UserControl {
        private readonly List<Image> commandImages = new List<Image>();
        /// <summary>
        /// Navigation buttons whose Tag holds the key of a tab in mainTabControl; the language
        /// refresh and the layout pass both read the key back from the Tag.
        /// </summary>
        private readonly List<Button> diagramTabs = new List<Button>();
        /// <summary>
        /// Filled by initSettings with the year combo of each comparison group, so both can be
        /// handled together.
        /// </summary>
        private List<UltraComboEditor> cmbxYearList = new List<UltraComboEditor>();
        private List<UltraComboEditor> cmbxMonthList = new List<UltraComboEditor>();
        /// <summary>
        /// Check editors that share the cmbxAnyRepaint_CheckedChanged handler, attached and
        /// detached as a group by activateAnyRepaintForceEvent and deactivateAnyRepaintForceEvent.
        /// </summary>
        private List<UltraCheckEditor> chbxAnyRepaintForceList = new List<UltraCheckEditor>();
        private List<CategoryTreeView> categoryTreeViewList = new List<CategoryTreeView>();
        private List<RadioButton> rdbInExButtonList = new List<RadioButton>();
        private DateTime currentStartTime = DateTime.Now;
        private DateTime currentEndTime = DateTime.Now;
        /// <summary>
        /// Starts true so that work done during construction runs while rendering is marked as
        /// suspended; it is cleared only after the constructor finishes without an exception.
        /// </summary>
        private bool renderingSuspended = true;

        /// <summary>
        /// The three control lists are built after InitializeComponent because they hold the
        /// designer-created controls. ultraDiagramSettings and categoryTreeViewList must exist
        /// before initSettings runs, since it reads CompareMode and fills the trees. Any exception
        /// in the try block is logged, and renderingSuspended then stays true.
        /// </summary>
        public UltraDiagramBase(bool year, Parameter parameter, Datamodel.Datamodel datamodel, Form1 main, YearDiagramDataProviderV2 dataProvider) {
            this.dataProvider = dataProvider;

            InitializeComponent();

            exceptionHandler = ExceptionHandler.getInstance();

            try {
                this.year = year;
                this.datamodel = datamodel;
                this.parameter = parameter;
                this.main = main;

                chbxAnyRepaintForceList = createUltraCheckEditorList();
                categoryTreeViewList = createCategoryTreeViewList();
                rdbInExButtonList = createInExRadioButtonList();

                ultraDiagramControler = new UltraMonthlyInEx2DBarChartControler(year, parameter, this.datamodel, this.dataProvider);
                ultraDiagramSettings = new UltraDiagramSettings();
                // The default time range covers the provider's whole current year: for year Y it
                // runs from January 1 to December 31 of Y.
                ultraDiagramSettings.TimeRangeStartTime = new DateTime(dataProvider.CurrentYear, 1, 1);
                ultraDiagramSettings.TimeRangeEndTime = new DateTime(dataProvider.CurrentYear, 12, 31);
                weltatroDocCreator = new WELTATRODocumentCreator(parameter, this.datamodel);
                initSettings();
                uiDesigner = new UiDesigner();

                // In year mode the month selectors of both comparison groups are hidden.
                if (year)
                    disableComparisonOptions();

                // Copies the stored parameter values into the check boxes and radio buttons after
                // the defaults from initSettings are in place.
                updateParameter();
                renderingSuspended = false;
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when constructor was called: " + e.ToString());
            }
        }

        #region modern diagram page mechanism

        /// <summary>
        /// Returns the width a group box needs so that neither its caption nor its content is
        /// clipped. Single throws unless the box has exactly one FlowLayoutPanel or
        /// TableLayoutPanel child. For a table, each column adds its widest child's preferred width
        /// plus margins. Example: two columns needing 66 and 46, panel padding 4, gives 66 + 46 + 4
        /// + 12 = 128, which wins over a caption measuring 50 + 24 = 74. Max throws on a column
        /// with no controls.
        /// </summary>
        private int optionBoxWidth(UltraGroupBox box) {
            Control content = box.Controls.Cast<Control>().Single(child => child is FlowLayoutPanel || child is TableLayoutPanel);
            // Caption width plus 24 for the frame and header insets is the lower bound in both
            // branches.
            int headerAndFrame = TextRenderer.MeasureText(box.Text, Font).Width + 24;
            if (content is TableLayoutPanel grid) {
                int requiredContentWidth = 0;
                for (int column = 0; column < grid.ColumnCount; column++)
                    requiredContentWidth += grid.Controls.Cast<Control>().Where(child => grid.GetColumn(child) == column)
                        .Max(child => child.GetPreferredSize(Size.Empty).Width + child.Margin.Horizontal);
                return Math.Max(headerAndFrame, requiredContentWidth + grid.Padding.Horizontal + 12);
            }
            // Check boxes, radio buttons and numeric editors are measured by their preferred width.
            foreach (Control child in content.Controls) {
                // Other children of a flow panel, such as labels, do not widen the box; the result
                // is never below 115.
                if (child is UltraCheckEditor || child is RadioButton || child is NumericUpDown)
                    headerAndFrame = Math.Max(headerAndFrame, child.GetPreferredSize(Size.Empty).Width + child.Margin.Horizontal + content.Padding.Horizontal + 12);
            }
            return Math.Max(115, headerAndFrame);
        }

        // Configuration groups follow their natural width; the options column takes as much
        // space as they need, leaving room for the description group.
        private void layoutModernOptions() {
            // arrangingOptions blocks re-entry while this method changes widths and margins, and
            // the finally block clears it again on every exit, including the early returns.
            if (arrangingOptions || optionsBody == null || mainTabControl.SelectedTab == null)
                return;
            arrangingOptions = true;
            try {
                UltraTabPageControl page = mainTabControl.SelectedTab.TabPage;
                // Only the first FlowLayoutPanel on the selected page is treated as the options
                // surface; a page without one is left unchanged.
                FlowLayoutPanel surface = page.Controls.OfType<FlowLayoutPanel>().FirstOrDefault();
                if (surface == null)
                    return;

                UltraGroupBox[] visibleGroups = surface.Controls.OfType<UltraGroupBox>().Where(box => box.Visible).ToArray();
                if (visibleGroups.Length == 0)
                    return;

                // The description box is measured first so that the options column can leave room
                // for it.
                int descriptionWidth = optionBoxWidth(grbxDescription);
                foreach (UltraGroupBox group in visibleGroups)
                    group.Width = optionBoxWidth(group);

                // The tab strip width is taken as the gap between the tab control's width and the
                // page's client width, clamped so it is never negative.
                int mainTabStripWidth = Math.Max(0, mainTabControl.Width - page.ClientSize.Width);
                int requiredOptionsWidth = visibleGroups.Sum(box => box.Width + box.Margin.Horizontal)
                    + surface.Padding.Horizontal + mainTabStripWidth;
                // Column 0 gets what the groups need, but no more than the client width minus the
                // description column. Example: required 500, client 700, description 150 gives
                // min(500, 534) = 500; with client 600 it gives 434. The result is clamped at
                // zero.
                optionsBody.ColumnStyles[0].Width = Math.Max(0, Math.Min(requiredOptionsWidth,
                    optionsBody.ClientSize.Width - descriptionWidth - 16));
                optionsBody.ColumnStyles[1].Width = descriptionWidth + 16;

                // The description group is aligned with the top of the option groups.
                int headerBottom = mainTabControl.Top + page.Top + surface.Top + surface.Padding.Top;
                Padding labelMargin = new Padding(8, headerBottom, 8, 8);
                // The margin is assigned only when it differs from the current value.
                if (grbxDescription.Margin != labelMargin)
                    grbxDescription.Margin = labelMargin;
            } finally {
                arrangingOptions = false;
            }
        }

        /// <summary>
        /// The translated word for "january" serves as a marker of the current language. On the
        /// first call it is only recorded. On later calls a changed marker replaces the chart with
        /// a new instance that copies dock, size, gradient effect, tooltip colours and the
        /// MouseMove handler; the new chart has no DataSource assigned here. The old chart is
        /// removed from its parent and disposed. When modernToolTip is null, only the chart and
        /// setLanguageToControls are handled.
        /// </summary>
        public void RefreshModernLanguage() {
            string selectedMonth = Dictionary.getWord("january");
            if (chartLanguage != null && chartLanguage != selectedMonth) {
                // Replace the chart when the application language changes.
                UltraChart previous = ultraChartPanel;
                Control parent = previous.Parent;
                ultraChartPanel = new UltraChart {
                    Dock = DockStyle.Fill,
                    Size = previous.Size
                };
                ultraChartPanel.Effects.Effects.Add(new Infragistics.UltraChart.Resources.Appearance.GradientEffect());
                ultraChartPanel.Tooltips.HighlightFillColor = Color.DimGray;
                ultraChartPanel.Tooltips.HighlightOutlineColor = Color.DarkGray;
                ultraChartPanel.MouseMove += ultraChartPanel_MouseMove;
                parent.Controls.Remove(previous);
                parent.Controls.Add(ultraChartPanel);
                previous.Dispose();
            }
            chartLanguage = selectedMonth;

            setLanguageToControls();

            // Refresh every diagram navigation button and its tooltip.
            if (modernToolTip == null)
                return;

            foreach (Button button in diagramTabs) {
                // Each button's Tag must name an existing tab key; the tab's own text becomes both
                // accessible name and tooltip.
                UltraTab diagram = mainTabControl.Tabs[(string)button.Tag];
                button.Text = Dictionary.getWord("diagram_v2_tab_" + diagram.Key);
                button.AccessibleName = diagram.Text;
                modernToolTip.SetToolTip(button, diagram.Text);
            }

            // All eight value groups share one caption, and the display groups share another.
            foreach (UltraGroupBox group in new[] { grbxDisplayValues, grbxDisplayValues2,
                grbxDisplayValues3, grbxDisplayValues4, grbxDisplayValues5, grbxDisplayValues6,
                grbxDisplayValues7, grbxDisplayValues8 })
                group.Text = Dictionary.getWord("diagram_v2_values");
            foreach (UltraGroupBox group in new[] { grbxRepresent, grbxRepresent2,
                grbxValueRepresentation, grbxValueRepresentation2 })
                group.Text = Dictionary.getWord("diagram_v2_display");
            grbxCompareTo.Text = grbxCompareTo2.Text = Dictionary.getWord("diagram_v2_comparison");
            grbxDescription.Text = Dictionary.getWord("diagram_v2_labels");
            // Captions feed into optionBoxWidth, so the layout is redone after the texts change.
            layoutModernDiagram();

            // These command controls are icons. The accessible names retain
            // the standard dictionary words.
            Button[] commands = { btnPrintChart, previewButton, btnExportChart };
            string[] commandWords = { "print", "printpreview", "saveas" };
            for (int index = 0; index < commands.Length; index++) {
                commands[index].Text = string.Empty;
                commands[index].AccessibleName = Dictionary.getWord(commandWords[index]);
                modernToolTip.SetToolTip(commands[index], commands[index].AccessibleName);
            }
        }

        /// <summary>
        /// Maps the selected tab key to its category tree; tabs without a tree collapse the tree
        /// panel. Only the matching tree stays visible, and the matching navigation button gets the
        /// window colour and an accessible "selected" description. The chosen key is stored in the
        /// parameter so that RestoreTab can select it again later.
        /// </summary>
        private void layoutModernDiagram() {
            if (diagramContent == null || mainTabControl.SelectedTab == null)
                return;
            string selectedKey = mainTabControl.SelectedTab.Key;
            CategoryTreeView selectedTreeView =
                selectedKey == "catPMBar" ? categoryTreeView4 :
                selectedKey == "catPDBar" ? categoryTreeView3 :
                selectedKey == "catPDLine" ? categoryTreeView2 :
                selectedKey == "catPMPie" ? categoryTreeView1 :
                selectedKey == "catFunnel" ? categoryTreeView5 : null;

            // Panel1 holds the category trees; it is collapsed for every key not in the mapping
            // above.
            diagramContent.Panel1Collapsed = selectedTreeView == null;
            foreach (CategoryTreeView treeView in categoryTreeViewList) {
                treeView.Visible = treeView == selectedTreeView;
            }
            if (selectedTreeView != null) {
                selectedTreeView.BringToFront();
            }
            foreach (Button button in diagramTabs) {
                bool selected = (string)button.Tag == selectedKey;
                button.BackColor = selected ? SystemColors.Window : Color.WhiteSmoke;
                button.ForeColor = SystemColors.ControlText;
                button.AccessibleDescription = selected ? Dictionary.getWord("diagram_v2_selected") : string.Empty;
                button.Invalidate();
            }
            // Option widths depend on which tab is selected, so they are recalculated after the
            // switch.
            layoutModernOptions();

            parameter.YearDiagramV2LastTab = selectedKey;
        }

        /// <summary>
        /// Print, preview and export are enabled only when the provider has at least one account
        /// and the chart has a data source; the comparison year controls follow CompareMode.
        /// </summary>
        private void updateModernCommandState() {
            if (previewButton == null)
                return;
            bool hasRenderableChart = dataProvider.AccountIds.Count > 0 && ultraChartPanel.DataSource != null;
            previewButton.Enabled = btnPrintChart.Enabled = btnExportChart.Enabled = hasRenderableChart;
            comparisonYearLine.Enabled = comparisonYear.Enabled = ultraDiagramSettings.CompareMode;
        }

        #endregion modern diagram page mechanism

        /// <summary>
        /// The provider's current year is set and read, then the category trees are refilled, all
        /// with rendering marked as suspended. The finally block clears the flag even when reading
        /// fails. Only after that is the chart updated for the whole selected year, January 1 to
        /// December 31.
        /// </summary>
        public void ReloadSelection(int year) {
            // Read the selected year and refill the categories before the chart is updated.
            renderingSuspended = true;
            try {
                dataProvider.CurrentYear = year;
                dataProvider.ReadYear(year);
                initCategorySettings();
            } finally {
                renderingSuspended = false;
            }
            updateControl(new DateTime(year, 1, 1), new DateTime(year, 12, 31));
        }

        /// <summary>
        /// Falls back to the "eabartab" tab when the key is null, empty or not an existing tab.
        /// </summary>
        public void RestoreTab(string key) {
            mainTabControl.SelectedTab = !string.IsNullOrEmpty(key) && mainTabControl.Tabs.Exists(key) ? mainTabControl.Tabs[key] : mainTabControl.Tabs["eabartab"];
        }

        /// <summary>
        /// The chart image is copied into a new Bitmap so that the document keeps its own picture
        /// when the chart redraws; the copy is disposed together with the document.
        /// </summary>
        public WELTATRODocument CreatePrintDocument() {
            WELTATRODocument document = new WELTATRODocument(styleColors, dataProvider.CurrentYear,
                dataProvider.AccountDescription, parameter);
            // The document owns an independent snapshot of the chart for its lifetime.
            Bitmap snapshot = new Bitmap(ultraChartPanel.Image);
            document.addGraphics(snapshot);
            document.Disposed += delegate { snapshot.Dispose(); };
            return document;
        }

        /// <summary>
        /// Clears the title and data source and rebinds, so the chart shows nothing, then disables
        /// the commands that need a chart.
        /// </summary>
        public void ClearDiagram() {
            ultraChartPanel.TitleTop.Text = string.Empty;
            ultraChartPanel.DataSource = null;
            ultraChartPanel.DataBind();
            btnPrintChart.Enabled = btnExportChart.Enabled = false;
            if (previewButton != null)
                previewButton.Enabled = false;
        }

        /// <summary>
        /// Enables the tab controls from index 3 onward; the first three controls are not changed
        /// here.
        /// </summary>
        public void ActivateLicenseKeyFunctions() {
            for (int i = 3; i < mainTabControl.Controls.Count; i++)
                mainTabControl.Controls[i].Enabled = true;
            chbxShow3D.Enabled = true;
        }

        /// <summary>
        /// Disables the tab controls from index 3 onward; the 3D check box is set to enabled here
        /// too, as in ActivateLicenseKeyFunctions.
        /// </summary>
        public void DeactivateLicenseKeyFunctions() {
            for (int i = 3; i < mainTabControl.Controls.Count; i++)
                mainTabControl.Controls[i].Enabled = false;
            chbxShow3D.Enabled = true;
        }

        /// <summary>
        /// Copies the stored diagram flags into the check boxes. For the pie chart, a true income
        /// flag checks rdbIncome and a false one checks rdbExpenditures. Any exception is logged
        /// and the remaining assignments are skipped.
        /// </summary>
        public void updateParameter() {
            try {
                chbxShowIncome.Checked = parameter.DiagLineShartShowIncome;
                chbxShowExpenditures.Checked = parameter.DiagLineChartShowExpenditures;
                chbxShowCarryOver.Checked = parameter.DiagLineChartShowCarryOver;
                chbxShowNegativeValues.Checked = parameter.DiagLineChartShowNegativeValues;
                chbxShowAllValues.Checked = parameter.DiagLineChartShowAllValues;
                if (parameter.DiagPieChartShowIncome)
                    rdbIncome.Checked = true;
                else
                    rdbExpenditures.Checked = true;

                chbxShowValuesInPercent.Checked = parameter.DiagPieChartShowValuesInPercent;
                chbxShowAllValues3.Checked = parameter.DiagPieChartShowAllValues;
                chbxShowChartTitle.Checked = parameter.DiagShowMainTitle;
                chbxShowYAxesDesc.Checked = parameter.DiagShowYAxesDescription;
                chbxShowXAxesDesc.Checked = parameter.DiagShowXAxesDescription;
                chBxSubcatSeparate1.Checked = parameter.DiagSeparateSubCategories;
                chbxShowLegend.Checked = parameter.DiagShowLegend;
                chbxShow3D.Checked = parameter.DiagShowIn3D;
                chbxShowBackground.Checked = parameter.DiagShowBackground;
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when setParameter: " + e.ToString());
            }
        }

        /// <summary>
        /// Each colour is read from the style arrays at activeStyleNumber, so the index must be
        /// valid for every array; an out-of-range index throws, is logged, and the groups that
        /// follow stay unstyled. grpxCommonSettings is the only group called with false for both
        /// flags.
        /// </summary>
        public void paintAllForms(int activeStyleNumber, StyleColors styleColors) {
            try {
                uiDesigner.flatOpacityButton(btnExportChart, true, styleColors.btnColor1[activeStyleNumber], styleColors.btnForeColor[activeStyleNumber]);
                uiDesigner.flatOpacityButton(btnPrintChart, true, styleColors.btnColor1[activeStyleNumber], styleColors.btnForeColor[activeStyleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues7, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues8, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grpxCommonSettings, false, styleColors.lblForeColorHighContrast[activeStyleNumber], false, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDescription, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxFurther, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxRepresent, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxCompareTo, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues2, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxRepresent2, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxCompareTo2, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues3, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues4, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues5, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues6, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues7, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxDisplayValues8, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(grbxValueRepresentation, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grbxValueRepresentation2, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when styleUi(): " + e.ToString());
            }
        }

        /// <summary>
        /// Called only in year mode; the year selectors stay visible.
        /// </summary>
        private void disableComparisonOptions() {
            cmbxMonth.Visible = false;
            cmbxMonth2.Visible = false;
        }

        /// <summary>
        /// Registers the month and year combos, copies compare mode, 3D and sub-category separation
        /// from the settings, and fills comparison combos and category trees. Comparison is then
        /// switched off whatever the settings held. Exactly one of grbxDisplayValues7 and
        /// grbxDisplayValues8 is hidden, depending on the 3D state. updateLayoutForTab runs last so
        /// the layout matches these states.
        /// </summary>
        private void initSettings() {
            try {
                cmbxMonthList.Add(cmbxMonth);
                cmbxMonthList.Add(cmbxMonth2);
                cmbxYearList.Add(cmbxYear);
                cmbxYearList.Add(cmbxYear2);

                chbxActivateComparison.Checked = ultraDiagramSettings.CompareMode;
                chbxShow3D.Checked = ultraDiagramSettings.ShowIn3D;
                chBxSubcatSeparate1.Checked = ultraDiagramSettings.separateSubCategories;

                initComparisonComboBox();
                initCategorySettings();

                // Overrides the value copied from ultraDiagramSettings.CompareMode, so the control
                // always starts with comparison off and deactivateCompareMode runs below.
                chbxActivateComparison.Checked = false;
                if (!chbxShow3D.Checked) {
                    deactivate3DMode();
                    grbxDisplayValues7.Visible = false;
                } else {
                    grbxDisplayValues8.Visible = false;
                }
                if (!chbxActivateComparison.Checked)
                    deactivateCompareMode();
                else
                    activateCompareMode();
                // Synchronize the layout with the now loaded UI settings.
                updateLayoutForTab();
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when initiating settings: " + e.ToString());
            }
        }

        /// <summary>
        /// The trees are added in order 1 to 5. If an exception occurs it is logged and the partly
        /// filled list is returned.
        /// </summary>
        private List<CategoryTreeView> createCategoryTreeViewList() {
            List<CategoryTreeView> categoryTreeViewList = new List<CategoryTreeView>();
            try {
                categoryTreeViewList.Add(categoryTreeView1);
                categoryTreeViewList.Add(categoryTreeView2);
                categoryTreeViewList.Add(categoryTreeView3);
                categoryTreeViewList.Add(categoryTreeView4);
                categoryTreeViewList.Add(categoryTreeView5);

            } catch (Exception e) {
                exceptionHandler.logException("An error occured when creating a category tree view list: " + e.ToString());
            }
            return categoryTreeViewList;
        }

        /// <summary>
        /// Collects the income and expenditure radio buttons of all three groups, incomes first, so
        /// the shared handler can be attached or detached in one call.
        /// </summary>
        private List<RadioButton> createInExRadioButtonList() {
            List<RadioButton> inExButtonList = new List<RadioButton>();
            try {
                inExButtonList.Add(rdbIncome);
                inExButtonList.Add(rdbIncome2);
                inExButtonList.Add(rdbIncome3);
                inExButtonList.Add(rdbExpenditures);
                inExButtonList.Add(rdbExpenditures2);
                inExButtonList.Add(rdbExpenditures3);
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when creating a income expenditures RadioButton list: " + e.ToString());
            }
            return inExButtonList;
        }

        /// <summary>
        /// Each call adds one more subscription per button, so calling it twice without
        /// deactivating makes the handler run twice per change.
        /// </summary>
        private void activateInExRdbEvent(List<RadioButton> rdbButtonList) {
            try {
                foreach (RadioButton radioButton in rdbButtonList) {
                    radioButton.CheckedChanged += new EventHandler(rdbInEx_CheckedChanged);
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when deactivating rdb events: " + e.ToString());
            }
        }

        /// <summary>
        /// Removing a new delegate for the same method and instance takes away one earlier
        /// subscription; buttons without one are left unchanged.
        /// </summary>
        private void deactivateInExRdbEvent(List<RadioButton> rdbButtonList) {
            try {
                foreach (RadioButton radioButton in rdbButtonList) {
                    radioButton.CheckedChanged -= new EventHandler(rdbInEx_CheckedChanged);
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when deactivating rdb events: " + e.ToString());
            }
        }

        /// <summary>
        /// Lists the 25 check editors whose change leads to the shared repaint handler.
        /// </summary>
        private List<UltraCheckEditor> createUltraCheckEditorList() {
            List<UltraCheckEditor> anyRepaintForceList = new List<UltraCheckEditor>();
            try {
                anyRepaintForceList.Add(chbxShowAllValues);
                anyRepaintForceList.Add(chbxShowAllValues2);
                anyRepaintForceList.Add(chbxShowAllValues3);
                anyRepaintForceList.Add(chbxShowAllValues4);
                anyRepaintForceList.Add(chbxShowBackground);
                anyRepaintForceList.Add(chbxShowCarryOver);
                anyRepaintForceList.Add(chbxShowCarryOver2);
                anyRepaintForceList.Add(chbxShowExpenditures);
                anyRepaintForceList.Add(chbxShowExpenditures2);
                anyRepaintForceList.Add(chbxShowExpenditures3);
                anyRepaintForceList.Add(chbxShowExpenditures4);
                anyRepaintForceList.Add(chbxShowExpenditures5);
                anyRepaintForceList.Add(chbxShowIncome);
                anyRepaintForceList.Add(chbxShowIncome2);
                anyRepaintForceList.Add(chbxShowIncome3);
                anyRepaintForceList.Add(chbxShowIncome4);
                anyRepaintForceList.Add(chbxShowIncome5);
                anyRepaintForceList.Add(chbxShowLegend);
                anyRepaintForceList.Add(chbxShowNegativeValues);
                anyRepaintForceList.Add(chbxShowNegativeValues2);
                anyRepaintForceList.Add(chbxShowValuesInPercent);
                anyRepaintForceList.Add(chbxShowValuesInPercent2);
                anyRepaintForceList.Add(chbxShowChartTitle);
                anyRepaintForceList.Add(chbxShowXAxesDesc);
                anyRepaintForceList.Add(chbxShowYAxesDesc);

            } catch (Exception e) {
                exceptionHandler.logException("An error occured when creating an ultra check editor list: " + e.ToString());
            }
            return anyRepaintForceList;
        }

        /// <summary>
        /// Each call adds one subscription per check editor; pair it with
        /// deactivateAnyRepaintForceEvent so changes made in code do not trigger the handler.
        /// </summary>
        private void activateAnyRepaintForceEvent(List<UltraCheckEditor> ultraCheckEditorList) {
            try {
                foreach (UltraCheckEditor checkBox in ultraCheckEditorList) {
                    checkBox.CheckedChanged += new EventHandler(cmbxAnyRepaint_CheckedChanged);
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when activating the any repaint event: " + e.ToString());
            }
        }

        /// <summary>
        /// Removes one subscription of the shared handler from each check editor in the list.
        /// </summary>
        private void deactivateAnyRepaintForceEvent(List<UltraCheckEditor> ultraCheckEditorList) {
            try {
                foreach (UltraCheckEditor checkBox in ultraCheckEditorList) {
                    checkBox.CheckedChanged -= new EventHandler(cmbxAnyRepaint_CheckedChanged);
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when activating the any repaint event: " + e.ToString());
            }
        }

        /// <summary>
        /// Each tree is filled with the categories of the provider's current year, and ReadYear is
        /// called once per tree. Nothing happens when the datamodel or the provider is null.
        /// </summary>
        private void initCategorySettings() {
            try {
                if (datamodel != null && dataProvider != null) {
                    foreach (CategoryTreeView tree in categoryTreeViewList) {
                        tree.fillCategories(dataProvider.ReadYear(dataProvider.CurrentYear).Categories);
                    }
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when initiating category settings: " + e.ToString());
            }
        }

        /// <summary>
        /// Public entry point that refills every category tree from the provider's current year.
        /// </summary>
        public void updateCategories() {
            this.initCategorySettings();
        }
    }
}
