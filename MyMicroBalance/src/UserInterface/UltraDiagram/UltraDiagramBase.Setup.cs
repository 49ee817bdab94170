/*
 * Holds the chart tab's state and the helpers that set it up, pick a chart controller and paint it
 * with Infragistics charts. The constructor builds the designer controls, groups related controls
 * into lists and installs a 2D monthly bar controller. It then runs initSettings, hides the month
 * pickers in year mode and finally loads the check states from the saved parameters. updateControl
 * stores the time range and, when an account and style colours are present, replaces the
 * controller according to the selected tab key and the 3D box before painting. The
 * activate/deactivate helpers add or remove one handler over a whole list of controls.
 */
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using MyMicroBalance.Function.Diagram.UltraDiagram;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Print;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.UltraDiagram
{
    /// <summary>
    /// The chart tab's fields, constructor and the helpers that choose, fill and style the charts.
    /// </summary>
    public partial class UltraDiagramBase : UserControl
    {
        /// <summary>
        /// The shared handler every catch block here logs to.
        /// </summary>
        private ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        /// <summary>
        /// The chart controller used for painting; updateControl replaces it with a new instance on
        /// each call whose tab key is one of the seven known keys.
        /// </summary>
        private UltraDiagramControler ultraDiagramControler;
        /// <summary>
        /// Carries the time range to the painting and provides the starting compare, 3D and
        /// subcategory states read in initSettings.
        /// </summary>
        private UltraDiagramSettings ultraDiagramSettings = new UltraDiagramSettings();
        private MyMicroBalance.Datamodel.Datamodel datamodel;
        private Parameter parameter;
        private WELTATRODocumentCreator weltatroDocCreator;
        private StyleColors styleColors;
        private int styleColorNumber;
        private int mouseMoveXAxes;
        private int mouseMoveYAxes;
        private UiDesigner uiDesigner = new UiDesigner();
        /// <summary>
        /// True for the yearly view; passed to every controller, and in the constructor it hides
        /// the month pickers.
        /// </summary>
        private bool year;
        private Form1 main;
        /// <summary>
        /// The last range given to updateControl; it starts as the current time for both ends.
        /// </summary>
        private DateTime currentStartTime = DateTime.Now;
        private DateTime currentEndTime = DateTime.Now;
        /// <summary>
        /// Filled by initSettings with the two year pickers (cmbxMonthList with the two month
        /// pickers).
        /// </summary>
        private List<UltraComboEditor> cmbxYearList = new List<UltraComboEditor>();
        private List<UltraComboEditor> cmbxMonthList = new List<UltraComboEditor>();
        /// <summary>
        /// The empty initial list is replaced in the constructor; it stays empty only if the
        /// constructor fails before that point.
        /// </summary>
        private List<UltraCheckEditor> chbxAnyRepaintForceList = new List<UltraCheckEditor>();
        private List<CategoryTreeView> categoryTreeViewList = new List<CategoryTreeView>();
        private List<RadioButton> rdbInExButtonList = new List<RadioButton>();

        // Designer generated controls.
        private UltraChart ultraChartPanel;
        private UltraTabControl mainTabControl;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl tabPageIEBarChart;
        private UltraTabPageControl ultraTabPageControl1;
        private UltraTabPageControl ultraTabPageControl2;
        private UltraTabPageControl ultraTabPageControl3;
        private UltraTabPageControl ultraTabPageControl4;
        private UltraTabPageControl ultraTabPageControl5;
        private UltraTabPageControl ultraTabPageControl6;
        private ImageList imageListCharts;
        private RoundedButton btnExportChart;
        private RoundedButton btnPrintChart;
        private UltraTrackBar trackBarZoom;
        private UltraLabel lblZoom;
        private Label lbl3DRotateInfo;
        private UltraGroupBox grpxCommonSettings;
        private UltraGroupBox grbxDescription;
        private UltraGroupBox grbxFurther;
        private UltraGroupBox grbxCompareTo;
        private UltraGroupBox grbxCompareTo2;
        private UltraGroupBox grbxRepresent;
        private UltraGroupBox grbxRepresent2;
        private UltraGroupBox grbxDisplayValues;
        private UltraGroupBox grbxDisplayValues2;
        private UltraGroupBox grbxDisplayValues3;
        private UltraGroupBox grbxDisplayValues4;
        private UltraGroupBox grbxDisplayValues5;
        private UltraGroupBox grbxDisplayValues6;
        private UltraGroupBox grbxDisplayValues7;
        private UltraGroupBox grbxDisplayValues8;
        private UltraGroupBox grbxValueRepresentation;
        private UltraGroupBox grbxValueRepresentation2;
        private UltraComboEditor cmbxMonth;
        private UltraComboEditor cmbxMonth2;
        private UltraComboEditor cmbxYear;
        private UltraComboEditor cmbxYear2;
        private UltraCheckEditor chbxShowBackground;
        private UltraCheckEditor chbxShow3D;
        private UltraCheckEditor chbxShowXAxesDesc;
        private UltraCheckEditor chbxShowYAxesDesc;
        private UltraCheckEditor chbxShowChartTitle;
        private UltraCheckEditor chbxShowLegend;
        private UltraCheckEditor chbxActivateComparison;
        private UltraCheckEditor chbxActivateComparison2;
        private UltraCheckEditor chbxShowAllValues;
        private UltraCheckEditor chbxShowAllValues2;
        private UltraCheckEditor chbxShowAllValues3;
        private UltraCheckEditor chbxShowAllValues4;
        private UltraCheckEditor chbxShowNegativeValues;
        private UltraCheckEditor chbxShowNegativeValues2;
        private UltraCheckEditor chbxShowIncome;
        private UltraCheckEditor chbxShowIncome2;
        private UltraCheckEditor chbxShowIncome3;
        private UltraCheckEditor chbxShowIncome4;
        private UltraCheckEditor chbxShowIncome5;
        private UltraCheckEditor chbxShowExpenditures;
        private UltraCheckEditor chbxShowExpenditures2;
        private UltraCheckEditor chbxShowExpenditures3;
        private UltraCheckEditor chbxShowExpenditures4;
        private UltraCheckEditor chbxShowExpenditures5;
        private UltraCheckEditor chbxShowCarryOver;
        private UltraCheckEditor chbxShowCarryOver2;
        private UltraCheckEditor chbxShowValuesInPercent;
        private UltraCheckEditor chbxShowValuesInPercent2;
        private UltraCheckEditor chBxSubcatSeparate1;
        private UltraCheckEditor chBxSubcatSeparate2;
        private UltraCheckEditor chBxSubcatSeparate3;
        private UltraCheckEditor chBxSubcatSeparate4;
        private UltraCheckEditor chBxSubcatSeparate5;
        private UltraCheckEditor chBxSubcatSeparate6;
        private RadioButton rdbIncome;
        private RadioButton rdbIncome2;
        private RadioButton rdbIncome3;
        private RadioButton rdbExpenditures;
        private RadioButton rdbExpenditures2;
        private RadioButton rdbExpenditures3;
        private CategoryTreeView categoryTreeView1;
        private CategoryTreeView categoryTreeView2;
        private CategoryTreeView categoryTreeView3;
        private CategoryTreeView categoryTreeView4;
        private CategoryTreeView categoryTreeView5;

        public UltraDiagramBase(bool year, Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel, Form1 main)
        {
            // Runs before everything else and outside the try, because the list builders and
            // initSettings read the designer fields, which are null until it has run.
            InitializeComponent();

            try
            {
                this.year = year;
                this.datamodel = datamodel;
                this.parameter = parameter;
                this.main = main;

                // The lists are built before initSettings, whose initCategorySettings walks
                // categoryTreeViewList.
                chbxAnyRepaintForceList = createUltraCheckEditorList();
                categoryTreeViewList = createCategoryTreeViewList();
                rdbInExButtonList = createInExRadioButtonList();

                // A starting controller, so a controller exists even when the selected tab key
                // matches none of updateControl's keys.
                ultraDiagramControler = new UltraMonthlyInEx2DBarChartControler(year, parameter, this.datamodel);
                weltatroDocCreator = new WELTATRODocumentCreator(parameter, this.datamodel);
                // Runs after datamodel is assigned, because the category trees are filled from its
                // current account.
                initSettings();

                if (year)
                    disableComparisonOptions();

                // Runs last, so the saved parameters override the check states initSettings took
                // from ultraDiagramSettings, for example chbxShow3D.
                updateParameter();
            }
            catch (Exception e)
            {
                // A failure here is only logged; the control then keeps whatever setup had already
                // finished.
                exceptionHandler.logException("An error occured when constructor was called: " + e.ToString());
            }
        }

        /// <summary>
        /// Paints the chart of the selected tab for the given time range. The tab key and the 3D
        /// check box pick the controller; nothing is painted while no account is loaded or before
        /// setToDefault has given the style colours.
        /// </summary>
        public void updateControl(DateTime timeRangeStartTime, DateTime timeRangeEndTime)
        {
            try
            {
                // The range is stored even when painting is skipped below.
                currentStartTime = timeRangeStartTime;
                currentEndTime = timeRangeEndTime;

                ultraDiagramSettings.TimeRangeStartTime = timeRangeStartTime;
                ultraDiagramSettings.TimeRangeEndTime = timeRangeEndTime;

                if (mainTabControl.SelectedTab != null && datamodel != null && datamodel.CurrentAccount != null && styleColors != null)
                {
                    string tabKey = mainTabControl.SelectedTab.Key;
                    bool in3D = chbxShow3D.Checked;
                    // Each of the seven keys picks its 3D or 2D controller from the 3D box; for
                    // example "catFunnel" with 3D checked gives the 3D funnel controller. Any
                    // other key keeps the previous controller.
                    if (tabKey == "eabartab")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraMonthlyInEx3DBarChartControler(year, parameter, datamodel) : new UltraMonthlyInEx2DBarChartControler(year, parameter, datamodel);
                    else if (tabKey == "ealinetab")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraMonthlyInEx3DLineChartControler(year, parameter, datamodel) : new UltraMonthlyInEx2DLineChartControler(year, parameter, datamodel);
                    else if (tabKey == "catPMPie")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraMonthlyCategory3DPieChartControler(year, parameter, datamodel) : new UltraMonthlyCategory2DPieChartControler(year, parameter, datamodel);
                    else if (tabKey == "catPMBar")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraMonthlyCategory3DBarChartControler(year, parameter, datamodel) : new UltraMonthlyCategory2DBarChartControler(year, parameter, datamodel);
                    else if (tabKey == "catPDBar")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraDailyCategory3DBarChartControler(year, parameter, datamodel) : new UltraDailyCategory2DBarChartControler(year, parameter, datamodel);
                    else if (tabKey == "catPDLine")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraDailyCategory3DLineChartControler(year, parameter, datamodel) : new UltraDailyCategory2DLineChartControler(year, parameter, datamodel);
                    else if (tabKey == "catFunnel")
                        ultraDiagramControler = in3D ? (UltraDiagramControler)new UltraMonthlyCategory3DFunnelChartControler(year, parameter, datamodel) : new UltraMonthlyCategory2DFunnelChartControler(year, parameter, datamodel);

                    // Paints into the single chart panel with settings prepared for the same
                    // range.
                    ultraDiagramControler.paintDiagram(ultraChartPanel, prepareDiagramSettings(timeRangeStartTime, timeRangeEndTime));
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when updating this control: " + e.ToString());
            }
        }

        /// <summary>
        /// Enables the licensed pages and the 3D box.
        /// </summary>
        public void ActivateLicenseKeyFunctions()
        {
            // The shared page and the two income/expenditure pages always stay enabled; the
            // category pages from index 3 onward depend on the license.
            for (int i = 3; i < mainTabControl.Controls.Count; i++)
                mainTabControl.Controls[i].Enabled = true;
            chbxShow3D.Enabled = true;
        }

        /// <summary>
        /// Disables every page from index 3 on.
        /// </summary>
        public void DeactivateLicenseKeyFunctions()
        {
            for (int i = 3; i < mainTabControl.Controls.Count; i++)
                mainTabControl.Controls[i].Enabled = false;
            chbxShow3D.Enabled = true;
        }

        /// <summary>
        /// Copies the saved chart options into the first set of check boxes and radio buttons; the
        /// numbered copies are left as they are. Setting Checked raises CheckedChanged for any
        /// handler attached at that moment.
        /// </summary>
        public void updateParameter()
        {
            try
            {
                chbxShowIncome.Checked = parameter.DiagLineShartShowIncome;
                chbxShowExpenditures.Checked = parameter.DiagLineChartShowExpenditures;
                chbxShowCarryOver.Checked = parameter.DiagLineChartShowCarryOver;
                chbxShowNegativeValues.Checked = parameter.DiagLineChartShowNegativeValues;
                chbxShowAllValues.Checked = parameter.DiagLineChartShowAllValues;
                // Pie charts show either income or expenditures, so exactly one of the two radio
                // buttons is set here.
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
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when setParameter: " + e.ToString());
            }
        }

        /// <summary>
        /// Styles both buttons and every group box with the colours at activeStyleNumber; an index
        /// outside the colour arrays throws, is logged and leaves the remaining controls unstyled.
        /// </summary>
        public void paintAllForms(int activeStyleNumber, StyleColors styleColors)
        {
            try
            {
                uiDesigner.flatOpacityButton(btnExportChart, true, styleColors.btnColor1[activeStyleNumber], styleColors.btnForeColor[activeStyleNumber]);
                uiDesigner.flatOpacityButton(btnPrintChart, true, styleColors.btnColor1[activeStyleNumber], styleColors.btnForeColor[activeStyleNumber]);

                // The common settings box gets false for both flags, unlike the sixteen boxes
                // styled in the loop below.
                uiDesigner.flatSolidInfragisticsGroupBox(grpxCommonSettings, false, styleColors.lblForeColorHighContrast[activeStyleNumber], false, styleColors.grpxHeaderBgColor[activeStyleNumber]);
                foreach (UltraGroupBox groupBox in new UltraGroupBox[] { grbxDescription, grbxFurther, grbxDisplayValues, grbxRepresent, grbxCompareTo,
                    grbxDisplayValues2, grbxRepresent2, grbxCompareTo2, grbxDisplayValues3, grbxDisplayValues4, grbxDisplayValues5, grbxDisplayValues6,
                    grbxDisplayValues7, grbxDisplayValues8, grbxValueRepresentation, grbxValueRepresentation2 })
                    uiDesigner.flatSolidInfragisticsGroupBox(groupBox, true, styleColors.lblForeColorHighContrast[activeStyleNumber], true, styleColors.grpxHeaderBgColor[activeStyleNumber]);
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when styleUi(): " + e.ToString());
            }
        }

        /// <summary>
        /// Only the month pickers are hidden; the year pickers stay, so a year can still be chosen
        /// in year mode.
        /// </summary>
        private void disableComparisonOptions()
        {
            cmbxMonth.Visible = false;
            cmbxMonth2.Visible = false;
        }

        private void initSettings()
        {
            try
            {
                // Called once from the constructor; a second call would add the same pickers to
                // the lists again.
                cmbxMonthList.Add(cmbxMonth);
                cmbxMonthList.Add(cmbxMonth2);
                cmbxYearList.Add(cmbxYear);
                cmbxYearList.Add(cmbxYear2);

                // Starting states come from the settings object's values.
                chbxActivateComparison.Checked = ultraDiagramSettings.CompareMode;
                chbxShow3D.Checked = ultraDiagramSettings.ShowIn3D;
                chBxSubcatSeparate1.Checked = ultraDiagramSettings.separateSubCategories;

                initComparisonComboBox();
                initCategorySettings();

                // Comparison is forced off after being read from the settings, so the check below
                // runs deactivateCompareMode.
                chbxActivateComparison.Checked = false;
                // Only one of grbxDisplayValues7 (3D) and grbxDisplayValues8 (2D) is shown.
                if (!chbxShow3D.Checked)
                {
                    deactivate3DMode();
                    grbxDisplayValues7.Visible = false;
                }
                else
                {
                    grbxDisplayValues8.Visible = false;
                }
                if (!chbxActivateComparison.Checked)
                    deactivateCompareMode();
                else
                    activateCompareMode();
                // The layout is updated after the visibility choices above.
                updateLayoutForTab();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when initiating settings: " + e.ToString());
            }
        }

        /// <summary>
        /// The five category trees that initCategorySettings fills.
        /// </summary>
        private List<CategoryTreeView> createCategoryTreeViewList()
        {
            return new List<CategoryTreeView> { categoryTreeView1, categoryTreeView2, categoryTreeView3, categoryTreeView4, categoryTreeView5 };
        }

        /// <summary>
        /// Three income and three expenditure buttons, all served by rdbInEx_CheckedChanged.
        /// </summary>
        private List<RadioButton> createInExRadioButtonList()
        {
            return new List<RadioButton> { rdbIncome, rdbIncome2, rdbIncome3, rdbExpenditures, rdbExpenditures2, rdbExpenditures3 };
        }

        /// <summary>
        /// Thirty-one check boxes share the repaint handler; the 3D and comparison boxes are not
        /// among them.
        /// </summary>
        private List<UltraCheckEditor> createUltraCheckEditorList()
        {
            return new List<UltraCheckEditor> { chbxShowAllValues, chbxShowAllValues2, chbxShowAllValues3, chbxShowAllValues4, chbxShowBackground,
                chbxShowCarryOver, chbxShowCarryOver2, chbxShowExpenditures, chbxShowExpenditures2, chbxShowExpenditures3, chbxShowExpenditures4,
                chbxShowExpenditures5, chbxShowIncome, chbxShowIncome2, chbxShowIncome3, chbxShowIncome4, chbxShowIncome5, chbxShowLegend,
                chbxShowNegativeValues, chbxShowNegativeValues2, chbxShowValuesInPercent, chbxShowValuesInPercent2, chbxShowChartTitle,
                chbxShowXAxesDesc, chbxShowYAxesDesc,
                // The subcategory boxes are synchronised by the same handler, so they are switched off with the others.
                chBxSubcatSeparate1, chBxSubcatSeparate2, chBxSubcatSeparate3, chBxSubcatSeparate4, chBxSubcatSeparate5, chBxSubcatSeparate6 };
        }

        /// <summary>
        /// Calling this twice attaches the handler twice, so one later deactivate call leaves one
        /// copy attached.
        /// </summary>
        private void activateInExRdbEvent(List<RadioButton> rdbButtonList)
        {
            foreach (RadioButton radioButton in rdbButtonList)
                radioButton.CheckedChanged += new EventHandler(rdbInEx_CheckedChanged);
        }

        private void deactivateInExRdbEvent(List<RadioButton> rdbButtonList)
        {
            // A new delegate for the same method and target compares equal, so -= removes an
            // attached copy; removing one that was never attached does nothing.
            foreach (RadioButton radioButton in rdbButtonList)
                radioButton.CheckedChanged -= new EventHandler(rdbInEx_CheckedChanged);
        }

        /// <summary>
        /// Every box in the list gets cmbxAnyRepaint_CheckedChanged.
        /// </summary>
        private void activateAnyRepaintForceEvent(List<UltraCheckEditor> ultraCheckEditorList)
        {
            foreach (UltraCheckEditor checkBox in ultraCheckEditorList)
                checkBox.CheckedChanged += new EventHandler(cmbxAnyRepaint_CheckedChanged);
        }

        private void deactivateAnyRepaintForceEvent(List<UltraCheckEditor> ultraCheckEditorList)
        {
            // Removes the same handler by delegate equality, one copy per box.
            foreach (UltraCheckEditor checkBox in ultraCheckEditorList)
                checkBox.CheckedChanged -= new EventHandler(cmbxAnyRepaint_CheckedChanged);
        }

        /// <summary>
        /// Fills every category tree view with the current account's categories.
        /// </summary>
        private void initCategorySettings()
        {
            try
            {
                // Without a loaded account the trees are left unfilled.
                if (datamodel != null && datamodel.CurrentAccount != null)
                {
                    // Every tree gets the same category list of the current account.
                    foreach (CategoryTreeView tree in categoryTreeViewList)
                        tree.fillCategories(datamodel.CurrentAccount.CategoryList);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when initiating category settings: " + e.ToString());
            }
        }
    }
}
