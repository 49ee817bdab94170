using Infragistics.Shared;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.UltraDiagramV2
{
    public partial class UltraDiagramBase : UserControl
    {
        /// <summary>
        /// Builds the chart settings panel: seven chart tabs sharing one chart, with common zoom,
        /// print, export and label options.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement1 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.ColumnLineChartAppearance columnLineChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.ColumnLineChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.DoughnutChartAppearance doughnutChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.DoughnutChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.GradientEffect gradientEffect1 = new Infragistics.UltraChart.Resources.Appearance.GradientEffect();
            Infragistics.UltraChart.Resources.Appearance.GanttChartAppearance ganttChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.GanttChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement2 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement3 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.RadarChartAppearance radarChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.RadarChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.SplineAreaChart3DAppearance splineAreaChart3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.SplineAreaChart3DAppearance();
            Infragistics.UltraChart.Resources.Appearance.SplineChart3DAppearance splineChart3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.SplineChart3DAppearance();
            Infragistics.UltraChart.Resources.Appearance.View3DAppearance view3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.View3DAppearance();
            Infragistics.UltraChart.Resources.Appearance.TreeMapChartAppearance treeMapChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.TreeMapChartAppearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab7 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyMicroBalance.UserInterface.UltraDiagramV2.UltraDiagramBase));
            this.tabPageIEBarChart = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grbxCompareTo = new Infragistics.Win.Misc.UltraGroupBox();
            this.cmbxMonth = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cmbxYear = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.chbxActivateComparison = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxRepresent = new Infragistics.Win.Misc.UltraGroupBox();
            this.chbxShowAllValues = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowNegativeValues = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxDisplayValues = new Infragistics.Win.Misc.UltraGroupBox();
            this.chbxShowIncome = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowCarryOver = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowExpenditures = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grbxCompareTo2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.cmbxMonth2 = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cmbxYear2 = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.chbxActivateComparison2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxRepresent2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chbxShowAllValues2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowNegativeValues2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxDisplayValues2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chbxShowIncome2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowCarryOver2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowExpenditures2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grbxDisplayValues3 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chBxSubcatSeparate6 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowIncome3 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowExpenditures3 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.categoryTreeView4 = new MyMicroBalance.UserInterface.UltraDiagramV2.CategoryTreeView();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grbxDisplayValues7 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chBxSubcatSeparate5 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.rdbExpenditures3 = new System.Windows.Forms.RadioButton();
            this.rdbIncome3 = new System.Windows.Forms.RadioButton();
            this.grbxDisplayValues8 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chBxSubcatSeparate3 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowIncome5 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowExpenditures5 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.categoryTreeView3 = new MyMicroBalance.UserInterface.UltraDiagramV2.CategoryTreeView();
            this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grbxDisplayValues6 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chBxSubcatSeparate2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowIncome4 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowExpenditures4 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.categoryTreeView2 = new MyMicroBalance.UserInterface.UltraDiagramV2.CategoryTreeView();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.categoryTreeView1 = new MyMicroBalance.UserInterface.UltraDiagramV2.CategoryTreeView();
            this.grbxValueRepresentation = new Infragistics.Win.Misc.UltraGroupBox();
            this.chBxSubcatSeparate1 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowValuesInPercent = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowAllValues3 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxDisplayValues4 = new Infragistics.Win.Misc.UltraGroupBox();
            this.rdbExpenditures = new System.Windows.Forms.RadioButton();
            this.rdbIncome = new System.Windows.Forms.RadioButton();
            this.ultraTabPageControl6 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grbxValueRepresentation2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chBxSubcatSeparate4 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowValuesInPercent2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowAllValues4 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxDisplayValues5 = new Infragistics.Win.Misc.UltraGroupBox();
            this.rdbExpenditures2 = new System.Windows.Forms.RadioButton();
            this.rdbIncome2 = new System.Windows.Forms.RadioButton();
            this.categoryTreeView5 = new MyMicroBalance.UserInterface.UltraDiagramV2.CategoryTreeView();
            this.grbxDescription = new Infragistics.Win.Misc.UltraGroupBox();
            this.chbxShowXAxesDesc = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowYAxesDesc = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowChartTitle = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShowLegend = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraChartPanel = new Infragistics.Win.UltraWinChart.UltraChart();
            this.mainTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.imageListCharts = new System.Windows.Forms.ImageList(this.components);
            this.grpxCommonSettings = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnExportChart = new System.Windows.Forms.Button();
            this.btnPrintChart = new System.Windows.Forms.Button();
            this.trackBarZoom = new Infragistics.Win.UltraWinEditors.UltraTrackBar();
            this.lblZoom = new Infragistics.Win.Misc.UltraLabel();
            this.chbxShowBackground = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chbxShow3D = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grbxFurther = new Infragistics.Win.Misc.UltraGroupBox();
            this.lbl3DRotateInfo = new System.Windows.Forms.Label();
            this.tabPageIEBarChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxCompareTo)).BeginInit();
            this.grbxCompareTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxMonth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxActivateComparison)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxRepresent)).BeginInit();
            this.grbxRepresent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowNegativeValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues)).BeginInit();
            this.grbxDisplayValues.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowCarryOver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures)).BeginInit();
            this.ultraTabPageControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxCompareTo2)).BeginInit();
            this.grbxCompareTo2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxMonth2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxYear2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxActivateComparison2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxRepresent2)).BeginInit();
            this.grbxRepresent2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowNegativeValues2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues2)).BeginInit();
            this.grbxDisplayValues2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowCarryOver2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures2)).BeginInit();
            this.ultraTabPageControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues3)).BeginInit();
            this.grbxDisplayValues3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures3)).BeginInit();
            this.ultraTabPageControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues7)).BeginInit();
            this.grbxDisplayValues7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues8)).BeginInit();
            this.grbxDisplayValues8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures5)).BeginInit();
            this.ultraTabPageControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues6)).BeginInit();
            this.grbxDisplayValues6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures4)).BeginInit();
            this.ultraTabPageControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxValueRepresentation)).BeginInit();
            this.grbxValueRepresentation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowValuesInPercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues4)).BeginInit();
            this.grbxDisplayValues4.SuspendLayout();
            this.ultraTabPageControl6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxValueRepresentation2)).BeginInit();
            this.grbxValueRepresentation2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowValuesInPercent2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues5)).BeginInit();
            this.grbxDisplayValues5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDescription)).BeginInit();
            this.grbxDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowXAxesDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowYAxesDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowChartTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowLegend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraChartPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainTabControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpxCommonSettings)).BeginInit();
            this.grpxCommonSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShow3D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxFurther)).BeginInit();
            this.grbxFurther.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageIEBarChart
            // 
            this.tabPageIEBarChart.Controls.Add(this.grbxCompareTo);
            this.tabPageIEBarChart.Controls.Add(this.grbxRepresent);
            this.tabPageIEBarChart.Controls.Add(this.grbxDisplayValues);
            this.tabPageIEBarChart.Location = new System.Drawing.Point(1, 1);
            this.tabPageIEBarChart.Name = "tabPageIEBarChart";
            this.tabPageIEBarChart.Size = new System.Drawing.Size(536, 107);
            //
            // grbxCompareTo
            //
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.grbxCompareTo.Appearance = appearance1;
            this.grbxCompareTo.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxCompareTo.Controls.Add(this.cmbxMonth);
            this.grbxCompareTo.Controls.Add(this.cmbxYear);
            this.grbxCompareTo.Controls.Add(this.chbxActivateComparison);
            this.grbxCompareTo.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxCompareTo.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxCompareTo.Location = new System.Drawing.Point(344, 3);
            this.grbxCompareTo.Name = "grbxCompareTo";
            this.grbxCompareTo.Size = new System.Drawing.Size(189, 101);
            this.grbxCompareTo.TabIndex = 8;
            this.grbxCompareTo.Text = "Vergleiche Zeitraum";
            //
            // cmbxMonth
            //
            this.cmbxMonth.Location = new System.Drawing.Point(80, 45);
            this.cmbxMonth.Name = "cmbxMonth";
            this.cmbxMonth.Size = new System.Drawing.Size(104, 21);
            this.cmbxMonth.TabIndex = 4;
            this.cmbxMonth.Text = "ultraComboEditor2";
            this.cmbxMonth.ValueChanged += new System.EventHandler(this.cmbxCompareMode_ValueChanged);
            //
            // cmbxYear
            //
            this.cmbxYear.Location = new System.Drawing.Point(80, 22);
            this.cmbxYear.Name = "cmbxYear";
            this.cmbxYear.Size = new System.Drawing.Size(104, 21);
            this.cmbxYear.TabIndex = 3;
            this.cmbxYear.Text = "ultraComboEditor1";
            this.cmbxYear.ValueChanged += new System.EventHandler(this.cmbxCompareMode_ValueChanged);
            //
            // chbxActivateComparison
            //
            this.chbxActivateComparison.Location = new System.Drawing.Point(5, 24);
            this.chbxActivateComparison.Name = "chbxActivateComparison";
            this.chbxActivateComparison.Size = new System.Drawing.Size(74, 41);
            this.chbxActivateComparison.TabIndex = 0;
            this.chbxActivateComparison.Text = "Vergleich aktivieren";
            this.chbxActivateComparison.CheckedChanged += new System.EventHandler(this.chbxCompareMode_CheckedChanged);
            //
            // grbxRepresent
            //
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this.grbxRepresent.Appearance = appearance2;
            this.grbxRepresent.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxRepresent.Controls.Add(this.chbxShowAllValues);
            this.grbxRepresent.Controls.Add(this.chbxShowNegativeValues);
            this.grbxRepresent.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxRepresent.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxRepresent.Location = new System.Drawing.Point(191, 3);
            this.grbxRepresent.Name = "grbxRepresent";
            this.grbxRepresent.Size = new System.Drawing.Size(150, 101);
            this.grbxRepresent.TabIndex = 6;
            this.grbxRepresent.Text = "Darstellung";
            //
            // chbxShowAllValues
            //
            this.chbxShowAllValues.Location = new System.Drawing.Point(6, 43);
            this.chbxShowAllValues.Name = "chbxShowAllValues";
            this.chbxShowAllValues.Size = new System.Drawing.Size(140, 17);
            this.chbxShowAllValues.TabIndex = 1;
            this.chbxShowAllValues.Text = "Alle Werte einblenden";
            this.chbxShowAllValues.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowNegativeValues
            //
            this.chbxShowNegativeValues.Location = new System.Drawing.Point(6, 20);
            this.chbxShowNegativeValues.Name = "chbxShowNegativeValues";
            this.chbxShowNegativeValues.Size = new System.Drawing.Size(140, 17);
            this.chbxShowNegativeValues.TabIndex = 0;
            this.chbxShowNegativeValues.Text = "Negative Darstellung";
            this.chbxShowNegativeValues.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // grbxDisplayValues
            //
            appearance3.BackColor = System.Drawing.Color.Transparent;
            this.grbxDisplayValues.Appearance = appearance3;
            this.grbxDisplayValues.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues.Controls.Add(this.chbxShowIncome);
            this.grbxDisplayValues.Controls.Add(this.chbxShowCarryOver);
            this.grbxDisplayValues.Controls.Add(this.chbxShowExpenditures);
            this.grbxDisplayValues.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues.Location = new System.Drawing.Point(3, 3);
            this.grbxDisplayValues.Name = "grbxDisplayValues";
            this.grbxDisplayValues.Size = new System.Drawing.Size(185, 101);
            this.grbxDisplayValues.TabIndex = 5;
            this.grbxDisplayValues.Text = "Folgende Werte anzeigen";
            //
            // chbxShowIncome
            //
            this.chbxShowIncome.Checked = true;
            this.chbxShowIncome.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowIncome.Location = new System.Drawing.Point(10, 17);
            this.chbxShowIncome.Name = "chbxShowIncome";
            this.chbxShowIncome.Size = new System.Drawing.Size(90, 22);
            this.chbxShowIncome.TabIndex = 0;
            this.chbxShowIncome.Text = "Einnahmen";
            this.chbxShowIncome.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowCarryOver
            //
            this.chbxShowCarryOver.Location = new System.Drawing.Point(106, 17);
            this.chbxShowCarryOver.Name = "chbxShowCarryOver";
            this.chbxShowCarryOver.Size = new System.Drawing.Size(73, 22);
            this.chbxShowCarryOver.TabIndex = 2;
            this.chbxShowCarryOver.Text = "Übertrag";
            this.chbxShowCarryOver.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowExpenditures
            //
            this.chbxShowExpenditures.Checked = true;
            this.chbxShowExpenditures.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowExpenditures.Location = new System.Drawing.Point(10, 43);
            this.chbxShowExpenditures.Name = "chbxShowExpenditures";
            this.chbxShowExpenditures.Size = new System.Drawing.Size(90, 22);
            this.chbxShowExpenditures.TabIndex = 1;
            this.chbxShowExpenditures.Text = "Ausgaben";
            this.chbxShowExpenditures.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // ultraTabPageControl2
            //
            this.ultraTabPageControl2.Controls.Add(this.grbxCompareTo2);
            this.ultraTabPageControl2.Controls.Add(this.grbxRepresent2);
            this.ultraTabPageControl2.Controls.Add(this.grbxDisplayValues2);
            this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            this.ultraTabPageControl2.Size = new System.Drawing.Size(536, 107);
            //
            // grbxCompareTo2
            //
            appearance4.BackColor = System.Drawing.Color.Transparent;
            appearance4.BackColor2 = System.Drawing.Color.Transparent;
            this.grbxCompareTo2.Appearance = appearance4;
            this.grbxCompareTo2.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxCompareTo2.Controls.Add(this.cmbxMonth2);
            this.grbxCompareTo2.Controls.Add(this.cmbxYear2);
            this.grbxCompareTo2.Controls.Add(this.chbxActivateComparison2);
            this.grbxCompareTo2.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxCompareTo2.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxCompareTo2.Location = new System.Drawing.Point(344, 3);
            this.grbxCompareTo2.Name = "grbxCompareTo2";
            this.grbxCompareTo2.Size = new System.Drawing.Size(189, 101);
            this.grbxCompareTo2.TabIndex = 7;
            this.grbxCompareTo2.Text = "Vergleiche Zeitraum";
            //
            // cmbxMonth2
            //
            this.cmbxMonth2.Location = new System.Drawing.Point(80, 45);
            this.cmbxMonth2.Name = "cmbxMonth2";
            this.cmbxMonth2.Size = new System.Drawing.Size(104, 21);
            this.cmbxMonth2.TabIndex = 4;
            this.cmbxMonth2.Text = "ultraComboEditor2";
            this.cmbxMonth2.ValueChanged += new System.EventHandler(this.cmbxCompareMode_ValueChanged);
            //
            // cmbxYear2
            //
            this.cmbxYear2.Location = new System.Drawing.Point(80, 22);
            this.cmbxYear2.Name = "cmbxYear2";
            this.cmbxYear2.Size = new System.Drawing.Size(104, 21);
            this.cmbxYear2.TabIndex = 3;
            this.cmbxYear2.Text = "ultraComboEditor1";
            this.cmbxYear2.ValueChanged += new System.EventHandler(this.cmbxCompareMode_ValueChanged);
            //
            // chbxActivateComparison2
            //
            this.chbxActivateComparison2.Location = new System.Drawing.Point(5, 24);
            this.chbxActivateComparison2.Name = "chbxActivateComparison2";
            this.chbxActivateComparison2.Size = new System.Drawing.Size(74, 41);
            this.chbxActivateComparison2.TabIndex = 0;
            this.chbxActivateComparison2.Text = "Vergleich aktivieren";
            this.chbxActivateComparison2.CheckedChanged += new System.EventHandler(this.chbxCompareMode_CheckedChanged);
            //
            // grbxRepresent2
            //
            appearance5.BackColor = System.Drawing.Color.Transparent;
            appearance5.BackColor2 = System.Drawing.Color.Transparent;
            this.grbxRepresent2.Appearance = appearance5;
            this.grbxRepresent2.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxRepresent2.Controls.Add(this.chbxShowAllValues2);
            this.grbxRepresent2.Controls.Add(this.chbxShowNegativeValues2);
            this.grbxRepresent2.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxRepresent2.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxRepresent2.Location = new System.Drawing.Point(191, 3);
            this.grbxRepresent2.Name = "grbxRepresent2";
            this.grbxRepresent2.Size = new System.Drawing.Size(150, 101);
            this.grbxRepresent2.TabIndex = 5;
            this.grbxRepresent2.Text = "Darstellung";
            //
            // chbxShowAllValues2
            //
            this.chbxShowAllValues2.Location = new System.Drawing.Point(6, 43);
            this.chbxShowAllValues2.Name = "chbxShowAllValues2";
            this.chbxShowAllValues2.Size = new System.Drawing.Size(140, 17);
            this.chbxShowAllValues2.TabIndex = 1;
            this.chbxShowAllValues2.Text = "Alle Werte einblenden";
            this.chbxShowAllValues2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowNegativeValues2
            //
            this.chbxShowNegativeValues2.Location = new System.Drawing.Point(6, 20);
            this.chbxShowNegativeValues2.Name = "chbxShowNegativeValues2";
            this.chbxShowNegativeValues2.Size = new System.Drawing.Size(140, 17);
            this.chbxShowNegativeValues2.TabIndex = 0;
            this.chbxShowNegativeValues2.Text = "Negative Darstellung";
            this.chbxShowNegativeValues2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // grbxDisplayValues2
            //
            appearance6.BackColor = System.Drawing.Color.Transparent;
            appearance6.BackColor2 = System.Drawing.Color.Transparent;
            this.grbxDisplayValues2.Appearance = appearance6;
            this.grbxDisplayValues2.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues2.Controls.Add(this.chbxShowIncome2);
            this.grbxDisplayValues2.Controls.Add(this.chbxShowCarryOver2);
            this.grbxDisplayValues2.Controls.Add(this.chbxShowExpenditures2);
            this.grbxDisplayValues2.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues2.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues2.Location = new System.Drawing.Point(3, 3);
            this.grbxDisplayValues2.Name = "grbxDisplayValues2";
            this.grbxDisplayValues2.Size = new System.Drawing.Size(185, 101);
            this.grbxDisplayValues2.TabIndex = 4;
            this.grbxDisplayValues2.Text = "Folgende Werte anzeigen";
            //
            // chbxShowIncome2
            //
            this.chbxShowIncome2.Checked = true;
            this.chbxShowIncome2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowIncome2.Location = new System.Drawing.Point(10, 17);
            this.chbxShowIncome2.Name = "chbxShowIncome2";
            this.chbxShowIncome2.Size = new System.Drawing.Size(90, 22);
            this.chbxShowIncome2.TabIndex = 0;
            this.chbxShowIncome2.Text = "Einnahmen";
            this.chbxShowIncome2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowCarryOver2
            //
            this.chbxShowCarryOver2.Location = new System.Drawing.Point(106, 17);
            this.chbxShowCarryOver2.Name = "chbxShowCarryOver2";
            this.chbxShowCarryOver2.Size = new System.Drawing.Size(73, 22);
            this.chbxShowCarryOver2.TabIndex = 2;
            this.chbxShowCarryOver2.Text = "Übertrag";
            this.chbxShowCarryOver2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowExpenditures2
            //
            this.chbxShowExpenditures2.Checked = true;
            this.chbxShowExpenditures2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowExpenditures2.Location = new System.Drawing.Point(10, 43);
            this.chbxShowExpenditures2.Name = "chbxShowExpenditures2";
            this.chbxShowExpenditures2.Size = new System.Drawing.Size(90, 22);
            this.chbxShowExpenditures2.TabIndex = 1;
            this.chbxShowExpenditures2.Text = "Ausgaben";
            this.chbxShowExpenditures2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // ultraTabPageControl4
            //
            this.ultraTabPageControl4.Controls.Add(this.grbxDisplayValues3);
            this.ultraTabPageControl4.Controls.Add(this.categoryTreeView4);
            this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            this.ultraTabPageControl4.Size = new System.Drawing.Size(536, 107);
            //
            // grbxDisplayValues3
            //
            this.grbxDisplayValues3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance7.BackColor = System.Drawing.Color.Transparent;
            appearance7.BackColor2 = System.Drawing.Color.Transparent;
            this.grbxDisplayValues3.Appearance = appearance7;
            this.grbxDisplayValues3.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues3.Controls.Add(this.chBxSubcatSeparate6);
            this.grbxDisplayValues3.Controls.Add(this.chbxShowIncome3);
            this.grbxDisplayValues3.Controls.Add(this.chbxShowExpenditures3);
            this.grbxDisplayValues3.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues3.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues3.Location = new System.Drawing.Point(191, 3);
            this.grbxDisplayValues3.Name = "grbxDisplayValues3";
            this.grbxDisplayValues3.Size = new System.Drawing.Size(155, 101);
            this.grbxDisplayValues3.TabIndex = 5;
            this.grbxDisplayValues3.Text = "Folgende Werte anzeigen";
            //
            // chBxSubcatSeparate6
            //
            this.chBxSubcatSeparate6.Checked = true;
            this.chBxSubcatSeparate6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBxSubcatSeparate6.Location = new System.Drawing.Point(6, 62);
            this.chBxSubcatSeparate6.Name = "chBxSubcatSeparate6";
            this.chBxSubcatSeparate6.Size = new System.Drawing.Size(153, 22);
            this.chBxSubcatSeparate6.TabIndex = 6;
            this.chBxSubcatSeparate6.Text = "Untergruppen separat";
            this.chBxSubcatSeparate6.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowIncome3
            //
            this.chbxShowIncome3.Checked = true;
            this.chbxShowIncome3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowIncome3.Location = new System.Drawing.Point(6, 6);
            this.chbxShowIncome3.Name = "chbxShowIncome3";
            this.chbxShowIncome3.Size = new System.Drawing.Size(90, 22);
            this.chbxShowIncome3.TabIndex = 0;
            this.chbxShowIncome3.Text = "Einnahmen";
            this.chbxShowIncome3.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowExpenditures3
            //
            this.chbxShowExpenditures3.Checked = true;
            this.chbxShowExpenditures3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowExpenditures3.Location = new System.Drawing.Point(6, 34);
            this.chbxShowExpenditures3.Name = "chbxShowExpenditures3";
            this.chbxShowExpenditures3.Size = new System.Drawing.Size(90, 22);
            this.chbxShowExpenditures3.TabIndex = 1;
            this.chbxShowExpenditures3.Text = "Ausgaben";
            this.chbxShowExpenditures3.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // categoryTreeView4
            //
            this.categoryTreeView4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categoryTreeView4.BackColor = System.Drawing.SystemColors.Window;
            this.categoryTreeView4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.categoryTreeView4.CheckBoxes = true;
            this.categoryTreeView4.ImageIndex = 0;
            this.categoryTreeView4.Location = new System.Drawing.Point(3, 3);
            this.categoryTreeView4.Name = "categoryTreeView4";
            this.categoryTreeView4.SelectedImageIndex = 0;
            this.categoryTreeView4.Size = new System.Drawing.Size(182, 101);
            this.categoryTreeView4.TabIndex = 1;
            this.categoryTreeView4.SelectionChanged += new System.EventHandler(this.categoryTreeView_Click);
            //
            // ultraTabPageControl1
            //
            this.ultraTabPageControl1.Controls.Add(this.grbxDisplayValues7);
            this.ultraTabPageControl1.Controls.Add(this.grbxDisplayValues8);
            this.ultraTabPageControl1.Controls.Add(this.categoryTreeView3);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(536, 107);
            //
            // grbxDisplayValues7
            //
            this.grbxDisplayValues7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxDisplayValues7.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues7.Controls.Add(this.chBxSubcatSeparate5);
            this.grbxDisplayValues7.Controls.Add(this.rdbExpenditures3);
            this.grbxDisplayValues7.Controls.Add(this.rdbIncome3);
            this.grbxDisplayValues7.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues7.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues7.Location = new System.Drawing.Point(352, 3);
            this.grbxDisplayValues7.Name = "grbxDisplayValues7";
            this.grbxDisplayValues7.Size = new System.Drawing.Size(154, 101);
            this.grbxDisplayValues7.TabIndex = 12;
            this.grbxDisplayValues7.Text = "Folgende Werte anzeigen";
            //
            // chBxSubcatSeparate5
            //
            this.chBxSubcatSeparate5.Checked = true;
            this.chBxSubcatSeparate5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBxSubcatSeparate5.Location = new System.Drawing.Point(6, 62);
            this.chBxSubcatSeparate5.Name = "chBxSubcatSeparate5";
            this.chBxSubcatSeparate5.Size = new System.Drawing.Size(153, 22);
            this.chBxSubcatSeparate5.TabIndex = 5;
            this.chBxSubcatSeparate5.Text = "Untergruppen separat";
            this.chBxSubcatSeparate5.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // rdbExpenditures3
            //
            this.rdbExpenditures3.AutoSize = true;
            this.rdbExpenditures3.Checked = true;
            this.rdbExpenditures3.Location = new System.Drawing.Point(6, 36);
            this.rdbExpenditures3.Name = "rdbExpenditures3";
            this.rdbExpenditures3.Size = new System.Drawing.Size(73, 17);
            this.rdbExpenditures3.TabIndex = 1;
            this.rdbExpenditures3.TabStop = true;
            this.rdbExpenditures3.Text = "Ausgaben";
            this.rdbExpenditures3.UseVisualStyleBackColor = true;
            this.rdbExpenditures3.CheckedChanged += new System.EventHandler(this.rdbInEx_CheckedChanged);
            //
            // rdbIncome3
            //
            this.rdbIncome3.AutoSize = true;
            this.rdbIncome3.Location = new System.Drawing.Point(6, 8);
            this.rdbIncome3.Name = "rdbIncome3";
            this.rdbIncome3.Size = new System.Drawing.Size(78, 17);
            this.rdbIncome3.TabIndex = 0;
            this.rdbIncome3.Text = "Einnahmen";
            this.rdbIncome3.UseVisualStyleBackColor = true;
            this.rdbIncome3.CheckedChanged += new System.EventHandler(this.rdbInEx_CheckedChanged);
            //
            // grbxDisplayValues8
            //
            this.grbxDisplayValues8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxDisplayValues8.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues8.Controls.Add(this.chBxSubcatSeparate3);
            this.grbxDisplayValues8.Controls.Add(this.chbxShowIncome5);
            this.grbxDisplayValues8.Controls.Add(this.chbxShowExpenditures5);
            this.grbxDisplayValues8.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues8.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues8.Location = new System.Drawing.Point(191, 3);
            this.grbxDisplayValues8.Name = "grbxDisplayValues8";
            this.grbxDisplayValues8.Size = new System.Drawing.Size(155, 101);
            this.grbxDisplayValues8.TabIndex = 6;
            this.grbxDisplayValues8.Text = "Folgende Werte anzeigen";
            //
            // chBxSubcatSeparate3
            //
            this.chBxSubcatSeparate3.Checked = true;
            this.chBxSubcatSeparate3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBxSubcatSeparate3.Location = new System.Drawing.Point(6, 62);
            this.chBxSubcatSeparate3.Name = "chBxSubcatSeparate3";
            this.chBxSubcatSeparate3.Size = new System.Drawing.Size(153, 22);
            this.chBxSubcatSeparate3.TabIndex = 4;
            this.chBxSubcatSeparate3.Text = "Untergruppen separat";
            this.chBxSubcatSeparate3.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowIncome5
            //
            this.chbxShowIncome5.Checked = true;
            this.chbxShowIncome5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowIncome5.Location = new System.Drawing.Point(6, 6);
            this.chbxShowIncome5.Name = "chbxShowIncome5";
            this.chbxShowIncome5.Size = new System.Drawing.Size(90, 22);
            this.chbxShowIncome5.TabIndex = 0;
            this.chbxShowIncome5.Text = "Einnahmen";
            this.chbxShowIncome5.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowExpenditures5
            //
            this.chbxShowExpenditures5.Checked = true;
            this.chbxShowExpenditures5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowExpenditures5.Location = new System.Drawing.Point(6, 34);
            this.chbxShowExpenditures5.Name = "chbxShowExpenditures5";
            this.chbxShowExpenditures5.Size = new System.Drawing.Size(90, 22);
            this.chbxShowExpenditures5.TabIndex = 1;
            this.chbxShowExpenditures5.Text = "Ausgaben";
            this.chbxShowExpenditures5.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // categoryTreeView3
            //
            this.categoryTreeView3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categoryTreeView3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.categoryTreeView3.CheckBoxes = true;
            this.categoryTreeView3.ImageIndex = 0;
            this.categoryTreeView3.Location = new System.Drawing.Point(3, 3);
            this.categoryTreeView3.Name = "categoryTreeView3";
            this.categoryTreeView3.SelectedImageIndex = 0;
            this.categoryTreeView3.Size = new System.Drawing.Size(182, 101);
            this.categoryTreeView3.TabIndex = 1;
            this.categoryTreeView3.SelectionChanged += new System.EventHandler(this.categoryTreeView_Click);
            //
            // ultraTabPageControl5
            //
            this.ultraTabPageControl5.Controls.Add(this.grbxDisplayValues6);
            this.ultraTabPageControl5.Controls.Add(this.categoryTreeView2);
            this.ultraTabPageControl5.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl5.Name = "ultraTabPageControl5";
            this.ultraTabPageControl5.Size = new System.Drawing.Size(536, 107);
            //
            // grbxDisplayValues6
            //
            this.grbxDisplayValues6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxDisplayValues6.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues6.Controls.Add(this.chBxSubcatSeparate2);
            this.grbxDisplayValues6.Controls.Add(this.chbxShowIncome4);
            this.grbxDisplayValues6.Controls.Add(this.chbxShowExpenditures4);
            this.grbxDisplayValues6.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues6.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues6.Location = new System.Drawing.Point(191, 3);
            this.grbxDisplayValues6.Name = "grbxDisplayValues6";
            this.grbxDisplayValues6.Size = new System.Drawing.Size(155, 101);
            this.grbxDisplayValues6.TabIndex = 7;
            this.grbxDisplayValues6.Text = "Folgende Werte anzeigen";
            //
            // chBxSubcatSeparate2
            //
            this.chBxSubcatSeparate2.Checked = true;
            this.chBxSubcatSeparate2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBxSubcatSeparate2.Location = new System.Drawing.Point(6, 62);
            this.chBxSubcatSeparate2.Name = "chBxSubcatSeparate2";
            this.chBxSubcatSeparate2.Size = new System.Drawing.Size(153, 22);
            this.chBxSubcatSeparate2.TabIndex = 3;
            this.chBxSubcatSeparate2.Text = "Untergruppen separat";
            this.chBxSubcatSeparate2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowIncome4
            //
            this.chbxShowIncome4.Checked = true;
            this.chbxShowIncome4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowIncome4.Location = new System.Drawing.Point(6, 6);
            this.chbxShowIncome4.Name = "chbxShowIncome4";
            this.chbxShowIncome4.Size = new System.Drawing.Size(90, 22);
            this.chbxShowIncome4.TabIndex = 0;
            this.chbxShowIncome4.Text = "Einnahmen";
            this.chbxShowIncome4.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowExpenditures4
            //
            this.chbxShowExpenditures4.Checked = true;
            this.chbxShowExpenditures4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowExpenditures4.Location = new System.Drawing.Point(6, 34);
            this.chbxShowExpenditures4.Name = "chbxShowExpenditures4";
            this.chbxShowExpenditures4.Size = new System.Drawing.Size(90, 22);
            this.chbxShowExpenditures4.TabIndex = 1;
            this.chbxShowExpenditures4.Text = "Ausgaben";
            this.chbxShowExpenditures4.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // categoryTreeView2
            //
            this.categoryTreeView2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categoryTreeView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.categoryTreeView2.CheckBoxes = true;
            this.categoryTreeView2.ImageIndex = 0;
            this.categoryTreeView2.Location = new System.Drawing.Point(3, 3);
            this.categoryTreeView2.Name = "categoryTreeView2";
            this.categoryTreeView2.SelectedImageIndex = 0;
            this.categoryTreeView2.Size = new System.Drawing.Size(182, 101);
            this.categoryTreeView2.TabIndex = 3;
            this.categoryTreeView2.SelectionChanged += new System.EventHandler(this.categoryTreeView_Click);
            //
            // ultraTabPageControl3
            //
            this.ultraTabPageControl3.Controls.Add(this.categoryTreeView1);
            this.ultraTabPageControl3.Controls.Add(this.grbxValueRepresentation);
            this.ultraTabPageControl3.Controls.Add(this.grbxDisplayValues4);
            this.ultraTabPageControl3.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl3.Name = "ultraTabPageControl3";
            this.ultraTabPageControl3.Size = new System.Drawing.Size(536, 107);
            //
            // categoryTreeView1
            //
            this.categoryTreeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categoryTreeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.categoryTreeView1.CheckBoxes = true;
            this.categoryTreeView1.ImageIndex = 0;
            this.categoryTreeView1.Location = new System.Drawing.Point(3, 3);
            this.categoryTreeView1.Name = "categoryTreeView1";
            this.categoryTreeView1.SelectedImageIndex = 0;
            this.categoryTreeView1.Size = new System.Drawing.Size(182, 101);
            this.categoryTreeView1.TabIndex = 0;
            this.categoryTreeView1.SelectionChanged += new System.EventHandler(this.categoryTreeView_Click);
            //
            // grbxValueRepresentation
            //
            this.grbxValueRepresentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxValueRepresentation.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxValueRepresentation.Controls.Add(this.chBxSubcatSeparate1);
            this.grbxValueRepresentation.Controls.Add(this.chbxShowValuesInPercent);
            this.grbxValueRepresentation.Controls.Add(this.chbxShowAllValues3);
            this.grbxValueRepresentation.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxValueRepresentation.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxValueRepresentation.Location = new System.Drawing.Point(352, 3);
            this.grbxValueRepresentation.Name = "grbxValueRepresentation";
            this.grbxValueRepresentation.Size = new System.Drawing.Size(179, 101);
            this.grbxValueRepresentation.TabIndex = 12;
            this.grbxValueRepresentation.Text = "Darstellung";
            //
            // chBxSubcatSeparate1
            //
            this.chBxSubcatSeparate1.Checked = true;
            this.chBxSubcatSeparate1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBxSubcatSeparate1.Location = new System.Drawing.Point(9, 62);
            this.chBxSubcatSeparate1.Name = "chBxSubcatSeparate1";
            this.chBxSubcatSeparate1.Size = new System.Drawing.Size(153, 22);
            this.chBxSubcatSeparate1.TabIndex = 2;
            this.chBxSubcatSeparate1.Text = "Untergruppen separat";
            this.chBxSubcatSeparate1.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowValuesInPercent
            //
            this.chbxShowValuesInPercent.Checked = true;
            this.chbxShowValuesInPercent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowValuesInPercent.Location = new System.Drawing.Point(9, 6);
            this.chbxShowValuesInPercent.Name = "chbxShowValuesInPercent";
            this.chbxShowValuesInPercent.Size = new System.Drawing.Size(90, 22);
            this.chbxShowValuesInPercent.TabIndex = 0;
            this.chbxShowValuesInPercent.Text = "Werte in %";
            this.chbxShowValuesInPercent.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowAllValues3
            //
            this.chbxShowAllValues3.Checked = true;
            this.chbxShowAllValues3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowAllValues3.Location = new System.Drawing.Point(9, 34);
            this.chbxShowAllValues3.Name = "chbxShowAllValues3";
            this.chbxShowAllValues3.Size = new System.Drawing.Size(132, 22);
            this.chbxShowAllValues3.TabIndex = 1;
            this.chbxShowAllValues3.Text = "Alle Werte einblenden";
            this.chbxShowAllValues3.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // grbxDisplayValues4
            //
            this.grbxDisplayValues4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxDisplayValues4.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues4.Controls.Add(this.rdbExpenditures);
            this.grbxDisplayValues4.Controls.Add(this.rdbIncome);
            this.grbxDisplayValues4.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues4.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues4.Location = new System.Drawing.Point(191, 3);
            this.grbxDisplayValues4.Name = "grbxDisplayValues4";
            this.grbxDisplayValues4.Size = new System.Drawing.Size(155, 101);
            this.grbxDisplayValues4.TabIndex = 11;
            this.grbxDisplayValues4.Text = "Folgende Werte anzeigen";
            //
            // rdbExpenditures
            //
            this.rdbExpenditures.AutoSize = true;
            this.rdbExpenditures.Checked = true;
            this.rdbExpenditures.Location = new System.Drawing.Point(15, 51);
            this.rdbExpenditures.Name = "rdbExpenditures";
            this.rdbExpenditures.Size = new System.Drawing.Size(73, 17);
            this.rdbExpenditures.TabIndex = 1;
            this.rdbExpenditures.TabStop = true;
            this.rdbExpenditures.Text = "Ausgaben";
            this.rdbExpenditures.UseVisualStyleBackColor = true;
            this.rdbExpenditures.CheckedChanged += new System.EventHandler(this.rdbInEx_CheckedChanged);
            //
            // rdbIncome
            //
            this.rdbIncome.AutoSize = true;
            this.rdbIncome.Location = new System.Drawing.Point(15, 22);
            this.rdbIncome.Name = "rdbIncome";
            this.rdbIncome.Size = new System.Drawing.Size(78, 17);
            this.rdbIncome.TabIndex = 0;
            this.rdbIncome.Text = "Einnahmen";
            this.rdbIncome.UseVisualStyleBackColor = true;
            this.rdbIncome.CheckedChanged += new System.EventHandler(this.rdbInEx_CheckedChanged);
            //
            // ultraTabPageControl6
            //
            this.ultraTabPageControl6.Controls.Add(this.grbxValueRepresentation2);
            this.ultraTabPageControl6.Controls.Add(this.grbxDisplayValues5);
            this.ultraTabPageControl6.Controls.Add(this.categoryTreeView5);
            this.ultraTabPageControl6.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl6.Name = "ultraTabPageControl6";
            this.ultraTabPageControl6.Size = new System.Drawing.Size(536, 107);
            //
            // grbxValueRepresentation2
            //
            this.grbxValueRepresentation2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxValueRepresentation2.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxValueRepresentation2.Controls.Add(this.chBxSubcatSeparate4);
            this.grbxValueRepresentation2.Controls.Add(this.chbxShowValuesInPercent2);
            this.grbxValueRepresentation2.Controls.Add(this.chbxShowAllValues4);
            this.grbxValueRepresentation2.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxValueRepresentation2.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxValueRepresentation2.Location = new System.Drawing.Point(352, 3);
            this.grbxValueRepresentation2.Name = "grbxValueRepresentation2";
            this.grbxValueRepresentation2.Size = new System.Drawing.Size(179, 101);
            this.grbxValueRepresentation2.TabIndex = 13;
            this.grbxValueRepresentation2.Text = "Darstellung";
            //
            // chBxSubcatSeparate4
            //
            this.chBxSubcatSeparate4.Checked = true;
            this.chBxSubcatSeparate4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBxSubcatSeparate4.Location = new System.Drawing.Point(9, 62);
            this.chBxSubcatSeparate4.Name = "chBxSubcatSeparate4";
            this.chBxSubcatSeparate4.Size = new System.Drawing.Size(153, 22);
            this.chBxSubcatSeparate4.TabIndex = 5;
            this.chBxSubcatSeparate4.Text = "Untergruppen separat";
            this.chBxSubcatSeparate4.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowValuesInPercent2
            //
            this.chbxShowValuesInPercent2.Checked = true;
            this.chbxShowValuesInPercent2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowValuesInPercent2.Location = new System.Drawing.Point(9, 6);
            this.chbxShowValuesInPercent2.Name = "chbxShowValuesInPercent2";
            this.chbxShowValuesInPercent2.Size = new System.Drawing.Size(90, 22);
            this.chbxShowValuesInPercent2.TabIndex = 0;
            this.chbxShowValuesInPercent2.Text = "Werte in %";
            this.chbxShowValuesInPercent2.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowAllValues4
            //
            this.chbxShowAllValues4.Checked = true;
            this.chbxShowAllValues4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowAllValues4.Location = new System.Drawing.Point(9, 34);
            this.chbxShowAllValues4.Name = "chbxShowAllValues4";
            this.chbxShowAllValues4.Size = new System.Drawing.Size(132, 22);
            this.chbxShowAllValues4.TabIndex = 1;
            this.chbxShowAllValues4.Text = "Alle Werte einblenden";
            this.chbxShowAllValues4.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // grbxDisplayValues5
            //
            this.grbxDisplayValues5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxDisplayValues5.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDisplayValues5.Controls.Add(this.rdbExpenditures2);
            this.grbxDisplayValues5.Controls.Add(this.rdbIncome2);
            this.grbxDisplayValues5.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDisplayValues5.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDisplayValues5.Location = new System.Drawing.Point(191, 3);
            this.grbxDisplayValues5.Name = "grbxDisplayValues5";
            this.grbxDisplayValues5.Size = new System.Drawing.Size(155, 101);
            this.grbxDisplayValues5.TabIndex = 12;
            this.grbxDisplayValues5.Text = "Folgende Werte anzeigen";
            //
            // rdbExpenditures2
            //
            this.rdbExpenditures2.AutoSize = true;
            this.rdbExpenditures2.Checked = true;
            this.rdbExpenditures2.Location = new System.Drawing.Point(15, 51);
            this.rdbExpenditures2.Name = "rdbExpenditures2";
            this.rdbExpenditures2.Size = new System.Drawing.Size(73, 17);
            this.rdbExpenditures2.TabIndex = 1;
            this.rdbExpenditures2.TabStop = true;
            this.rdbExpenditures2.Text = "Ausgaben";
            this.rdbExpenditures2.UseVisualStyleBackColor = true;
            this.rdbExpenditures2.CheckedChanged += new System.EventHandler(this.rdbInEx_CheckedChanged);
            //
            // rdbIncome2
            //
            this.rdbIncome2.AutoSize = true;
            this.rdbIncome2.Location = new System.Drawing.Point(15, 22);
            this.rdbIncome2.Name = "rdbIncome2";
            this.rdbIncome2.Size = new System.Drawing.Size(78, 17);
            this.rdbIncome2.TabIndex = 0;
            this.rdbIncome2.Text = "Einnahmen";
            this.rdbIncome2.UseVisualStyleBackColor = true;
            this.rdbIncome2.CheckedChanged += new System.EventHandler(this.rdbInEx_CheckedChanged);
            //
            // categoryTreeView5
            //
            this.categoryTreeView5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categoryTreeView5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.categoryTreeView5.CheckBoxes = true;
            this.categoryTreeView5.ImageIndex = 0;
            this.categoryTreeView5.Location = new System.Drawing.Point(3, 3);
            this.categoryTreeView5.Name = "categoryTreeView5";
            this.categoryTreeView5.SelectedImageIndex = 0;
            this.categoryTreeView5.Size = new System.Drawing.Size(182, 101);
            this.categoryTreeView5.TabIndex = 2;
            this.categoryTreeView5.SelectionChanged += new System.EventHandler(this.categoryTreeView_Click);
            //
            // grbxDescription
            //
            this.grbxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxDescription.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxDescription.Controls.Add(this.chbxShowXAxesDesc);
            this.grbxDescription.Controls.Add(this.chbxShowYAxesDesc);
            this.grbxDescription.Controls.Add(this.chbxShowChartTitle);
            this.grbxDescription.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxDescription.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxDescription.Location = new System.Drawing.Point(547, 304);
            this.grbxDescription.Name = "grbxDescription";
            this.grbxDescription.Size = new System.Drawing.Size(108, 91);
            this.grbxDescription.TabIndex = 5;
            this.grbxDescription.Text = "Beschriftung";
            //
            // chbxShowXAxesDesc
            //
            this.chbxShowXAxesDesc.Checked = true;
            this.chbxShowXAxesDesc.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowXAxesDesc.Location = new System.Drawing.Point(6, 49);
            this.chbxShowXAxesDesc.Name = "chbxShowXAxesDesc";
            this.chbxShowXAxesDesc.Size = new System.Drawing.Size(88, 21);
            this.chbxShowXAxesDesc.TabIndex = 2;
            this.chbxShowXAxesDesc.Text = "X-Achse";
            this.chbxShowXAxesDesc.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowYAxesDesc
            //
            this.chbxShowYAxesDesc.Checked = true;
            this.chbxShowYAxesDesc.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowYAxesDesc.Location = new System.Drawing.Point(6, 30);
            this.chbxShowYAxesDesc.Name = "chbxShowYAxesDesc";
            this.chbxShowYAxesDesc.Size = new System.Drawing.Size(88, 17);
            this.chbxShowYAxesDesc.TabIndex = 1;
            this.chbxShowYAxesDesc.Text = "Y-Achse";
            this.chbxShowYAxesDesc.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowChartTitle
            //
            this.chbxShowChartTitle.Checked = true;
            this.chbxShowChartTitle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowChartTitle.Location = new System.Drawing.Point(6, 8);
            this.chbxShowChartTitle.Name = "chbxShowChartTitle";
            this.chbxShowChartTitle.Size = new System.Drawing.Size(88, 22);
            this.chbxShowChartTitle.TabIndex = 0;
            this.chbxShowChartTitle.Text = "Titel";
            this.chbxShowChartTitle.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShowLegend
            //
            this.chbxShowLegend.Checked = true;
            this.chbxShowLegend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShowLegend.Location = new System.Drawing.Point(6, 4);
            this.chbxShowLegend.Name = "chbxShowLegend";
            this.chbxShowLegend.Size = new System.Drawing.Size(94, 18);
            this.chbxShowLegend.TabIndex = 2;
            this.chbxShowLegend.Text = "Legende";
            this.chbxShowLegend.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // ultraChartPanel
            //
            this.ultraChartPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraChartPanel.Axis.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            paintElement1.ElementType = Infragistics.UltraChart.Shared.Styles.PaintElementType.None;
            paintElement1.Fill = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            this.ultraChartPanel.Axis.PE = paintElement1;
            this.ultraChartPanel.Axis.X.Extent = 54;
            this.ultraChartPanel.Axis.X.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.X.Labels.FontColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.ultraChartPanel.Axis.X.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.ultraChartPanel.Axis.X.Labels.OrientationAngle = 64;
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.FormatString = "";
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.OrientationAngle = 62;
            this.ultraChartPanel.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.X.LineThickness = 1;
            this.ultraChartPanel.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.X.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.ultraChartPanel.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.X.MajorGridLines.Visible = true;
            this.ultraChartPanel.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.X.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.ultraChartPanel.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.X.MinorGridLines.Visible = false;
            this.ultraChartPanel.Axis.X.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.ultraChartPanel.Axis.X.Visible = true;
            this.ultraChartPanel.Axis.X2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.X2.Labels.FontColor = System.Drawing.Color.Gray;
            this.ultraChartPanel.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.ultraChartPanel.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.ultraChartPanel.Axis.X2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.X2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.ultraChartPanel.Axis.X2.Labels.OrientationAngle = 54;
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.FormatString = "";
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.ultraChartPanel.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.X2.Labels.Visible = false;
            this.ultraChartPanel.Axis.X2.LineThickness = 1;
            this.ultraChartPanel.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.ultraChartPanel.Axis.X2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.X2.MajorGridLines.Visible = true;
            this.ultraChartPanel.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.ultraChartPanel.Axis.X2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.X2.MinorGridLines.Visible = false;
            this.ultraChartPanel.Axis.X2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.ultraChartPanel.Axis.X2.Visible = false;
            this.ultraChartPanel.Axis.Y.Extent = 41;
            this.ultraChartPanel.Axis.Y.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Y.Labels.FontColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.ultraChartPanel.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00.##>";
            this.ultraChartPanel.Axis.Y.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.FormatString = "";
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Y.LineThickness = 1;
            this.ultraChartPanel.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Y.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.ultraChartPanel.Axis.Y.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Y.MajorGridLines.Visible = true;
            this.ultraChartPanel.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Y.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.ultraChartPanel.Axis.Y.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Y.MinorGridLines.Visible = false;
            this.ultraChartPanel.Axis.Y.TickmarkInterval = 10;
            this.ultraChartPanel.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.ultraChartPanel.Axis.Y.Visible = true;
            this.ultraChartPanel.Axis.Y2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Y2.Labels.FontColor = System.Drawing.Color.Gray;
            this.ultraChartPanel.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.Axis.Y2.Labels.ItemFormatString = "<DATA_VALUE:00.##>";
            this.ultraChartPanel.Axis.Y2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Y2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.FormatString = "";
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Y2.Labels.Visible = false;
            this.ultraChartPanel.Axis.Y2.LineThickness = 1;
            this.ultraChartPanel.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Y2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.ultraChartPanel.Axis.Y2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Y2.MajorGridLines.Visible = true;
            this.ultraChartPanel.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Y2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.ultraChartPanel.Axis.Y2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Y2.MinorGridLines.Visible = false;
            this.ultraChartPanel.Axis.Y2.TickmarkInterval = 10;
            this.ultraChartPanel.Axis.Y2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.ultraChartPanel.Axis.Y2.Visible = false;
            this.ultraChartPanel.Axis.Z.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Z.Labels.FontColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.ultraChartPanel.Axis.Z.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.ultraChartPanel.Axis.Z.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Z.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Z.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Z.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.ultraChartPanel.Axis.Z.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Z.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Z.LineThickness = 1;
            this.ultraChartPanel.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Z.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.ultraChartPanel.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Z.MajorGridLines.Visible = true;
            this.ultraChartPanel.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Z.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.ultraChartPanel.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Z.MinorGridLines.Visible = false;
            this.ultraChartPanel.Axis.Z.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.ultraChartPanel.Axis.Z.Visible = true;
            this.ultraChartPanel.Axis.Z2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Z2.Labels.FontColor = System.Drawing.Color.Gray;
            this.ultraChartPanel.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.Axis.Z2.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.ultraChartPanel.Axis.Z2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Z2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Z2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.ultraChartPanel.Axis.Z2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.ultraChartPanel.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.ultraChartPanel.Axis.Z2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.ultraChartPanel.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.Axis.Z2.Labels.Visible = false;
            this.ultraChartPanel.Axis.Z2.LineThickness = 1;
            this.ultraChartPanel.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Z2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.ultraChartPanel.Axis.Z2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Z2.MajorGridLines.Visible = true;
            this.ultraChartPanel.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.Axis.Z2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.ultraChartPanel.Axis.Z2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.ultraChartPanel.Axis.Z2.MinorGridLines.Visible = false;
            this.ultraChartPanel.Axis.Z2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.ultraChartPanel.Axis.Z2.Visible = false;
            this.ultraChartPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ultraChartPanel.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.ColumnChart;
            this.ultraChartPanel.ColorModel.AlphaLevel = ((byte)(255));
            this.ultraChartPanel.ColorModel.ColorBegin = System.Drawing.Color.Pink;
            this.ultraChartPanel.ColorModel.ColorEnd = System.Drawing.Color.DarkRed;
            this.ultraChartPanel.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.LinearRange;
            this.ultraChartPanel.ColorModel.Scaling = Infragistics.UltraChart.Shared.Styles.ColorScaling.Oscillating;
            columnLineChartAppearance1.Column.SeriesSpacing = 0;
            this.ultraChartPanel.ColumnLineChart = columnLineChartAppearance1;
            this.ultraChartPanel.DoughnutChart3D = doughnutChartAppearance1;
            this.ultraChartPanel.Effects.Effects.Add(gradientEffect1);
            paintElement2.Fill = System.Drawing.Color.Yellow;
            ganttChartAppearance1.CompletePercentagesPE = paintElement2;
            paintElement3.Fill = System.Drawing.Color.White;
            ganttChartAppearance1.EmptyPercentagesPE = paintElement3;
            ganttChartAppearance1.LinkLineStyle.EndStyle = Infragistics.UltraChart.Shared.Styles.LineCapStyle.ArrowAnchor;
            ganttChartAppearance1.OwnersLabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.ultraChartPanel.GanttChart = ganttChartAppearance1;
            this.ultraChartPanel.Legend.Visible = true;
            this.ultraChartPanel.Location = new System.Drawing.Point(1, 45);
            this.ultraChartPanel.Name = "ultraChartPanel";
            radarChartAppearance1.SplineTension = 0F;
            this.ultraChartPanel.RadarChart = radarChartAppearance1;
            this.ultraChartPanel.Size = new System.Drawing.Size(653, 241);
            this.ultraChartPanel.SplineAreaChart3D = splineAreaChart3DAppearance1;
            this.ultraChartPanel.SplineChart3D = splineChart3DAppearance1;
            this.ultraChartPanel.TabIndex = 0;
            this.ultraChartPanel.TitleBottom.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.TitleBottom.Text = "Zeitverlauf";
            this.ultraChartPanel.TitleLeft.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.TitleLeft.Text = "Betrag";
            this.ultraChartPanel.TitleLeft.Visible = true;
            this.ultraChartPanel.TitleTop.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.ultraChartPanel.TitleTop.Text = "Titel";
            this.ultraChartPanel.Tooltips.HighlightFillColor = System.Drawing.Color.DimGray;
            this.ultraChartPanel.Tooltips.HighlightOutlineColor = System.Drawing.Color.DarkGray;
            view3DAppearance1.XRotation = 140;
            view3DAppearance1.YRotation = 0;
            view3DAppearance1.ZRotation = 360;
            this.ultraChartPanel.Transform3D = view3DAppearance1;
            treeMapChartAppearance1.IndexOrder = null;
            treeMapChartAppearance1.LabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            treeMapChartAppearance1.LabelStyle.VerticalAlign = System.Drawing.StringAlignment.Near;
            this.ultraChartPanel.TreeMapChart = treeMapChartAppearance1;
            this.ultraChartPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ultraChartPanel_MouseMove);
            //
            // mainTabControl
            //
            this.mainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance8.BackColor = System.Drawing.Color.Transparent;
            appearance8.BackColor2 = System.Drawing.Color.Transparent;
            this.mainTabControl.Appearance = appearance8;
            this.mainTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.mainTabControl.Controls.Add(this.tabPageIEBarChart);
            this.mainTabControl.Controls.Add(this.ultraTabPageControl2);
            this.mainTabControl.Controls.Add(this.ultraTabPageControl3);
            this.mainTabControl.Controls.Add(this.ultraTabPageControl4);
            this.mainTabControl.Controls.Add(this.ultraTabPageControl1);
            this.mainTabControl.Controls.Add(this.ultraTabPageControl5);
            this.mainTabControl.Controls.Add(this.ultraTabPageControl6);
            this.mainTabControl.ImageList = this.imageListCharts;
            this.mainTabControl.Location = new System.Drawing.Point(1, 288);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.mainTabControl.Size = new System.Drawing.Size(540, 158);
            this.mainTabControl.TabIndex = 2;
            this.mainTabControl.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.SingleRowFixed;
            this.mainTabControl.TabOrientation = Infragistics.Win.UltraWinTabs.TabOrientation.BottomLeft;
            appearance9.Image = global::MyMicroBalance.Properties.Resources.icons8_balkendiagramm_16_ea;
            ultraTab1.Appearance = appearance9;
            ultraTab1.Key = "eabartab";
            appearance10.Image = global::MyMicroBalance.Properties.Resources.icons8_balkendiagramm_16_ea;
            ultraTab1.SelectedAppearance = appearance10;
            ultraTab1.TabPage = this.tabPageIEBarChart;
            ultraTab1.Text = "E/A Balkendiagramm";
            appearance11.Image = global::MyMicroBalance.Properties.Resources.icons8_liniendiagramm_16;
            ultraTab2.Appearance = appearance11;
            ultraTab2.Key = "ealinetab";
            appearance12.Image = global::MyMicroBalance.Properties.Resources.icons8_liniendiagramm_16;
            ultraTab2.SelectedAppearance = appearance12;
            ultraTab2.TabPage = this.ultraTabPageControl2;
            ultraTab2.Text = "E/A Liniendiagramm";
            appearance13.Image = global::MyMicroBalance.Properties.Resources.icons8_balkendiagramm_16_gruppen_quer;
            ultraTab3.Appearance = appearance13;
            ultraTab3.Key = "catPMBar";
            appearance14.Image = global::MyMicroBalance.Properties.Resources.icons8_balkendiagramm_16_gruppen_quer;
            ultraTab3.SelectedAppearance = appearance14;
            ultraTab3.TabPage = this.ultraTabPageControl4;
            ultraTab3.Text = "Gruppen gesamt (Balkendiag.)";
            appearance15.Image = global::MyMicroBalance.Properties.Resources.icons8_balkendiagramm_16_gruppen;
            ultraTab4.Appearance = appearance15;
            ultraTab4.Key = "catPDBar";
            appearance16.Image = global::MyMicroBalance.Properties.Resources.icons8_balkendiagramm_16_gruppen;
            ultraTab4.SelectedAppearance = appearance16;
            ultraTab4.TabPage = this.ultraTabPageControl1;
            ultraTab4.Text = "Gruppen einzeln (Balkendiag.)";
            appearance17.Image = global::MyMicroBalance.Properties.Resources.icons8_liniendiagramm_16;
            ultraTab5.Appearance = appearance17;
            ultraTab5.Key = "catPDLine";
            appearance18.Image = global::MyMicroBalance.Properties.Resources.icons8_liniendiagramm_16;
            ultraTab5.SelectedAppearance = appearance18;
            ultraTab5.TabPage = this.ultraTabPageControl5;
            ultraTab5.Text = "Gruppen einzeln (Liniendiag.)";
            appearance19.Image = global::MyMicroBalance.Properties.Resources.icons8_kreisdiagramm_16;
            ultraTab6.Appearance = appearance19;
            ultraTab6.Key = "catPMPie";
            appearance20.Image = global::MyMicroBalance.Properties.Resources.icons8_kreisdiagramm_16;
            ultraTab6.SelectedAppearance = appearance20;
            ultraTab6.TabPage = this.ultraTabPageControl3;
            ultraTab6.Text = "Gruppen gesamt (Kreisdiag.)";
            appearance21.Image = global::MyMicroBalance.Properties.Resources.icons8_filter_16;
            ultraTab7.Appearance = appearance21;
            ultraTab7.Key = "catFunnel";
            appearance22.Image = global::MyMicroBalance.Properties.Resources.icons8_filter_16;
            ultraTab7.SelectedAppearance = appearance22;
            ultraTab7.TabPage = this.ultraTabPageControl6;
            ultraTab7.Text = "Gruppentrichter";
            this.mainTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3,
            ultraTab4,
            ultraTab5,
            ultraTab6,
            ultraTab7});
            this.mainTabControl.TabSize = new System.Drawing.Size(0, 45);
            this.mainTabControl.ActiveTabChanged += new Infragistics.Win.UltraWinTabControl.ActiveTabChangedEventHandler(this.mainTabControl_ActiveTabChanged);
            this.mainTabControl.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.ultraChartTabControl_SelectedTabChanged);
            //
            // ultraTabSharedControlsPage1
            //
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(536, 107);
            //
            // imageListCharts
            //
            this.imageListCharts.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCharts.ImageStream")));
            this.imageListCharts.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCharts.Images.SetKeyName(0, "Chart16.png");
            this.imageListCharts.Images.SetKeyName(1, "ChartBar16.png");
            this.imageListCharts.Images.SetKeyName(2, "ChartFunnel16.png");
            this.imageListCharts.Images.SetKeyName(3, "ChartGantt16.png");
            this.imageListCharts.Images.SetKeyName(4, "ChartLine16.png");
            this.imageListCharts.Images.SetKeyName(5, "ChartPie16.png");
            this.imageListCharts.Images.SetKeyName(6, "GreenRedChartBar162.png");
            this.imageListCharts.Images.SetKeyName(7, "GreenRedChartLine16.png");
            //
            // grpxCommonSettings
            //
            this.grpxCommonSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpxCommonSettings.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grpxCommonSettings.Controls.Add(this.btnExportChart);
            this.grpxCommonSettings.Controls.Add(this.btnPrintChart);
            this.grpxCommonSettings.Controls.Add(this.trackBarZoom);
            this.grpxCommonSettings.Controls.Add(this.lblZoom);
            this.grpxCommonSettings.Controls.Add(this.chbxShowBackground);
            this.grpxCommonSettings.Controls.Add(this.chbxShow3D);
            this.grpxCommonSettings.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grpxCommonSettings.Location = new System.Drawing.Point(0, 2);
            this.grpxCommonSettings.Name = "grpxCommonSettings";
            this.grpxCommonSettings.Size = new System.Drawing.Size(655, 69);
            this.grpxCommonSettings.TabIndex = 3;
            //
            // btnExportChart
            //
            this.btnExportChart.Location = new System.Drawing.Point(150, 10);
            this.btnExportChart.Name = "btnExportChart";
            this.btnExportChart.Size = new System.Drawing.Size(142, 25);
            this.btnExportChart.TabIndex = 7;
            this.btnExportChart.Text = "Speichern unter...";
            this.btnExportChart.UseVisualStyleBackColor = true;
            this.btnExportChart.Click += new System.EventHandler(this.btnExportChart_Click);
            //
            // btnPrintChart
            //
            this.btnPrintChart.Location = new System.Drawing.Point(6, 10);
            this.btnPrintChart.Name = "btnPrintChart";
            this.btnPrintChart.Size = new System.Drawing.Size(142, 25);
            this.btnPrintChart.TabIndex = 6;
            this.btnPrintChart.Text = "Drucken";
            this.btnPrintChart.UseVisualStyleBackColor = true;
            this.btnPrintChart.Click += new System.EventHandler(this.btnPrintChart_Click);
            //
            // trackBarZoom
            //
            this.trackBarZoom.Location = new System.Drawing.Point(509, 10);
            this.trackBarZoom.MaxValue = 100;
            this.trackBarZoom.Name = "trackBarZoom";
            this.trackBarZoom.Size = new System.Drawing.Size(140, 29);
            this.trackBarZoom.TabIndex = 5;
            this.trackBarZoom.ValueChanged += new System.EventHandler(this.trackBarZoom_ValueChanged);
            //
            // lblZoom
            //
            this.lblZoom.Location = new System.Drawing.Point(465, 15);
            this.lblZoom.Name = "lblZoom";
            this.lblZoom.Size = new System.Drawing.Size(38, 21);
            this.lblZoom.TabIndex = 4;
            this.lblZoom.Text = "Zoom:";
            //
            // chbxShowBackground
            //
            this.chbxShowBackground.Location = new System.Drawing.Point(306, 10);
            this.chbxShowBackground.Name = "chbxShowBackground";
            this.chbxShowBackground.Size = new System.Drawing.Size(94, 22);
            this.chbxShowBackground.TabIndex = 3;
            this.chbxShowBackground.Text = "Hintergrund";
            this.chbxShowBackground.CheckedChanged += new System.EventHandler(this.cmbxAnyRepaint_CheckedChanged);
            //
            // chbxShow3D
            //
            this.chbxShow3D.Checked = true;
            this.chbxShow3D.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxShow3D.Location = new System.Drawing.Point(404, 10);
            this.chbxShow3D.Name = "chbxShow3D";
            this.chbxShow3D.Size = new System.Drawing.Size(55, 22);
            this.chbxShow3D.TabIndex = 2;
            this.chbxShow3D.Text = "3D";
            this.chbxShow3D.CheckedValueChanged += new System.EventHandler(this.chbxShow3D_CheckedValueChanged);
            //
            // grbxFurther
            //
            this.grbxFurther.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.grbxFurther.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.RoundedSoft;
            this.grbxFurther.Controls.Add(this.chbxShowLegend);
            this.grbxFurther.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grbxFurther.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.RightOnBorder;
            this.grbxFurther.Location = new System.Drawing.Point(547, 402);
            this.grbxFurther.Name = "grbxFurther";
            this.grbxFurther.Size = new System.Drawing.Size(108, 41);
            this.grbxFurther.TabIndex = 6;
            this.grbxFurther.Text = "Sonstiges";
            //
            // lbl3DRotateInfo
            //
            this.lbl3DRotateInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl3DRotateInfo.BackColor = System.Drawing.SystemColors.Info;
            this.lbl3DRotateInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl3DRotateInfo.Location = new System.Drawing.Point(8, 279);
            this.lbl3DRotateInfo.Name = "lbl3DRotateInfo";
            this.lbl3DRotateInfo.Size = new System.Drawing.Size(298, 15);
            this.lbl3DRotateInfo.TabIndex = 7;
            this.lbl3DRotateInfo.Text = "Linke Maustaste gedrückt halten um das Diagramm zu drehen";
            //
            // UltraDiagramBase
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl3DRotateInfo);
            this.Controls.Add(this.grbxFurther);
            this.Controls.Add(this.grbxDescription);
            this.Controls.Add(this.mainTabControl);
            this.Controls.Add(this.ultraChartPanel);
            this.Controls.Add(this.grpxCommonSettings);
            this.Name = "UltraDiagramBase";
            this.Size = new System.Drawing.Size(656, 446);
            this.tabPageIEBarChart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxCompareTo)).EndInit();
            this.grbxCompareTo.ResumeLayout(false);
            this.grbxCompareTo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxMonth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxActivateComparison)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxRepresent)).EndInit();
            this.grbxRepresent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowNegativeValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues)).EndInit();
            this.grbxDisplayValues.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowCarryOver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures)).EndInit();
            this.ultraTabPageControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxCompareTo2)).EndInit();
            this.grbxCompareTo2.ResumeLayout(false);
            this.grbxCompareTo2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxMonth2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbxYear2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxActivateComparison2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxRepresent2)).EndInit();
            this.grbxRepresent2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowNegativeValues2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues2)).EndInit();
            this.grbxDisplayValues2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowCarryOver2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures2)).EndInit();
            this.ultraTabPageControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues3)).EndInit();
            this.grbxDisplayValues3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures3)).EndInit();
            this.ultraTabPageControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues7)).EndInit();
            this.grbxDisplayValues7.ResumeLayout(false);
            this.grbxDisplayValues7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues8)).EndInit();
            this.grbxDisplayValues8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures5)).EndInit();
            this.ultraTabPageControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues6)).EndInit();
            this.grbxDisplayValues6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowIncome4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowExpenditures4)).EndInit();
            this.ultraTabPageControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxValueRepresentation)).EndInit();
            this.grbxValueRepresentation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowValuesInPercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues4)).EndInit();
            this.grbxDisplayValues4.ResumeLayout(false);
            this.grbxDisplayValues4.PerformLayout();
            this.ultraTabPageControl6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grbxValueRepresentation2)).EndInit();
            this.grbxValueRepresentation2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chBxSubcatSeparate4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowValuesInPercent2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowAllValues4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDisplayValues5)).EndInit();
            this.grbxDisplayValues5.ResumeLayout(false);
            this.grbxDisplayValues5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grbxDescription)).EndInit();
            this.grbxDescription.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowXAxesDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowYAxesDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowChartTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowLegend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraChartPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainTabControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpxCommonSettings)).EndInit();
            this.grpxCommonSettings.ResumeLayout(false);
            this.grpxCommonSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShowBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbxShow3D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grbxFurther)).EndInit();
            this.grbxFurther.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
