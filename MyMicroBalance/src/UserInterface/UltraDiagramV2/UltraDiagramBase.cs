/*
 * Rebuilds the annual chart control's designer layout into three rows: a command bar with print,
 * preview and export buttons plus display toggles; a split area with the category trees on the
 * left and the UltraChart on the right; and an options area where a row of buttons selects the
 * settings tabs. InitializeModernAppearance drives the rebuild. It calls the helpers to restyle
 * the group boxes, create two linked comparison-year selectors and build the tab buttons, then
 * disposes the leftover top-level controls. The renderingSuspended flag stays true during the
 * rebuild, and it also stops the two year selectors from feeding changes back into each other.
 * Layout of the options area is left to layoutModernOptions, which runs on layout and visibility
 * changes.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using MyMicroBalance.Function.Diagram.UltraDiagramV2;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Print;
using MyMicroBalance.UserInterface.Statistics;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
namespace MyMicroBalance.UserInterface.UltraDiagramV2
{
    //
    // Zusammenfassung:
    //     Year diagram based on Infragistics UltraChart.
    public partial class UltraDiagramBase
        : UserControl
    {// @nocs [TooManyFields] To clean up of the class, it must be redesigned.
        /// <summary>
        /// Left/right split built by InitializeModernAppearance; Panel1 holds the category trees
        /// and Panel2 holds the chart.
        /// </summary>
        private SplitContainer diagramContent;
        /// <summary>
        /// Comparison-year selector in grbxCompareTo, kept equal to comparisonYearLine by the
        /// ValueChanged handler that createComparisonYear attaches.
        /// </summary>
        private NumericUpDown comparisonYear;
        /// <summary>
        /// Second comparison-year selector, in grbxCompareTo2; it mirrors comparisonYear whenever
        /// either one changes while rendering is not suspended.
        /// </summary>
        private NumericUpDown comparisonYearLine;
        /// <summary>
        /// Created on the components container, so it is disposed together with that container.
        /// </summary>
        private System.Windows.Forms.ToolTip modernToolTip;
        /// <summary>
        /// Icon-only command created in InitializeModernAppearance; it opens a print preview of
        /// CreatePrintDocument through the printer object from main.
        /// </summary>
        private Button previewButton;
        private string chartLanguage;
        /// <summary>
        /// Bottom row of the layout: the tab-button strip above optionsBody.
        /// </summary>
        private TableLayoutPanel modernOptions;
        /// <summary>
        /// Three columns: the 650-pixel settings tab control, the 170-pixel description box and a
        /// filler column that takes the rest.
        /// </summary>
        private TableLayoutPanel optionsBody;
        private bool arrangingOptions;
        /// <summary>
        /// Receives the message of a failed print preview; the exception is logged, not rethrown.
        /// </summary>
        private ExceptionHandler exceptionHandler;
        private UltraDiagramControler ultraDiagramControler;
        /// <summary>
        /// Its CompareMode decides whether a comparison-year change redraws the chart.
        /// </summary>
        private UltraDiagramSettings ultraDiagramSettings;
        private MyMicroBalance.Datamodel.Datamodel datamodel;
        private Parameter parameter;
        private WELTATRODocumentCreator weltatroDocCreator;
        /// <summary>
        /// Palette read by the tab-button painter: grpxHeaderBgColor indexed by styleColorNumber
        /// gives the accent color of the selected tab.
        /// </summary>
        private StyleColors styleColors;
        /// <summary>
        /// Index into the styleColors arrays; it must be valid for grpxHeaderBgColor whenever a tab
        /// button paints.
        /// </summary>
        private int styleColorNumber;
        private int mouseMoveXAxes;
        private int mouseMoveYAxes;
        private UiDesigner uiDesigner;
        private bool year;
        /// <summary>
        /// Main form and the source of the printer object; while it is null, preview does nothing.
        /// </summary>
        private Form1 main;
        /// <summary>
        /// Its CurrentYear seeds both comparison-year selectors with the year before.
        /// </summary>
        private readonly YearDiagramDataProviderV2 dataProvider;

        // **************************************************************
        // Designer generated code.
        private IContainer components;
        /// <summary>
        /// Moved into diagramContent.Panel2 and docked to fill it.
        /// </summary>
        private UltraChart ultraChartPanel;
        /// <summary>
        /// Placed in the first column of optionsBody; the button row from createDiagramTabs selects
        /// its tabs.
        /// </summary>
        private UltraTabControl mainTabControl;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl tabPageIEBarChart;
        private UltraTabPageControl ultraTabPageControl2;
        private UltraTabPageControl ultraTabPageControl3;
        private UltraTabPageControl ultraTabPageControl4;
        private UltraGroupBox grpxCommonSettings;
        private UltraCheckEditor chbxShowBackground;
        private UltraCheckEditor chbxShow3D;
        /// <summary>
        /// Shown outside the tabs, in the middle column of optionsBody; chbxShowLegend is moved
        /// into it.
        /// </summary>
        private UltraGroupBox grbxDescription;
        private UltraCheckEditor chbxShowXAxesDesc;
        private UltraCheckEditor chbxShowYAxesDesc;
        private UltraCheckEditor chbxShowChartTitle;
        private UltraTrackBar trackBarZoom;
        private UltraLabel lblZoom;
        private UltraCheckEditor chbxShowLegend;
        private UltraGroupBox grbxDisplayValues2;
        private UltraCheckEditor chbxShowIncome2;
        private UltraCheckEditor chbxShowCarryOver2;
        private UltraCheckEditor chbxShowExpenditures2;
        private UltraGroupBox grbxCompareTo2;
        /// <summary>
        /// Hidden by InitializeModernAppearance, together with cmbxMonth2; the NumericUpDown in the
        /// same group box takes their place.
        /// </summary>
        private UltraComboEditor cmbxMonth2;
        private UltraComboEditor cmbxYear2;
        private UltraCheckEditor chbxActivateComparison2;
        private UltraGroupBox grbxRepresent2;
        private UltraCheckEditor chbxShowAllValues2;
        private UltraCheckEditor chbxShowNegativeValues2;
        private UltraTabPageControl ultraTabPageControl1;
        private UltraTabPageControl ultraTabPageControl5;
        private UltraTabPageControl ultraTabPageControl6;
        private CategoryTreeView categoryTreeView1;
        private UltraGroupBox grbxFurther;
        private UltraGroupBox grbxCompareTo;
        /// <summary>
        /// Hidden by InitializeModernAppearance, together with cmbxMonth; the NumericUpDown in the
        /// same group box takes their place.
        /// </summary>
        private UltraComboEditor cmbxMonth;
        private UltraComboEditor cmbxYear;
        private UltraCheckEditor chbxActivateComparison;
        private UltraGroupBox grbxRepresent;
        private UltraCheckEditor chbxShowAllValues;
        private UltraCheckEditor chbxShowNegativeValues;
        private UltraGroupBox grbxDisplayValues;
        private UltraCheckEditor chbxShowIncome;
        private UltraCheckEditor chbxShowCarryOver;
        private UltraCheckEditor chbxShowExpenditures;
        private UltraGroupBox grbxValueRepresentation;
        private UltraCheckEditor chbxShowValuesInPercent;
        private UltraCheckEditor chbxShowAllValues3;
        private UltraGroupBox grbxDisplayValues4;
        private CategoryTreeView categoryTreeView4;
        private CategoryTreeView categoryTreeView3;
        private CategoryTreeView categoryTreeView5;
        private RadioButton rdbExpenditures;
        private RadioButton rdbIncome;
        private UltraGroupBox grbxDisplayValues3;
        private UltraCheckEditor chbxShowIncome3;
        private UltraCheckEditor chbxShowExpenditures3;
        private UltraGroupBox grbxDisplayValues8;
        private UltraCheckEditor chbxShowIncome5;
        private UltraCheckEditor chbxShowExpenditures5;
        private UltraGroupBox grbxDisplayValues5;
        private RadioButton rdbExpenditures2;
        private RadioButton rdbIncome2;
        private CategoryTreeView categoryTreeView2;
        private UltraGroupBox grbxDisplayValues6;
        private UltraCheckEditor chbxShowIncome4;
        private UltraCheckEditor chbxShowExpenditures4;
        private ImageList imageListCharts;
        /// <summary>
        /// Restyled by styleCommand into an icon-only button in the utility bar, like
        /// btnPrintChart.
        /// </summary>
        private Button btnExportChart;
        private Button btnPrintChart;
        private UltraGroupBox grbxValueRepresentation2;
        private UltraCheckEditor chbxShowValuesInPercent2;
        private UltraCheckEditor chbxShowAllValues4;
        private UltraCheckEditor chBxSubcatSeparate3;
        private UltraCheckEditor chBxSubcatSeparate2;
        private UltraCheckEditor chBxSubcatSeparate1;
        private UltraCheckEditor chBxSubcatSeparate4;
        private UltraGroupBox grbxDisplayValues7;
        private RadioButton rdbExpenditures3;
        private RadioButton rdbIncome3;
        private UltraCheckEditor chBxSubcatSeparate5;
        private UltraCheckEditor chBxSubcatSeparate6;
        private Label lbl3DRotateInfo;

        /// <summary>
        /// Builds the new layout around the existing designer controls. It reads and reparents the
        /// designer fields, so those fields must already be set when it runs.
        /// </summary>
        public void InitializeModernAppearance()
        {// @nocs [LongMethod] Designer migration keeps the generated control graph together.
            // Held true for the whole rebuild so that handlers checking it, such as those of the
            // year selectors, do nothing while controls move; the finally block clears it even
            // after an exception.
            renderingSuspended = true;
            SuspendLayout();

            try
            {
            // AutoScaleMode None keeps the font change below from rescaling the designer sizes.
            AutoScaleMode = AutoScaleMode.None;
            Font = new System.Drawing.Font("Segoe UI", 10f);
            // Gives every existing descendant the font explicitly, since a designer control may
            // carry its own Font.
            setModernFont(this);
            // ToolTip is bound to components so that it is disposed along with them; the container
            // is created here if it is still null.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            modernToolTip = new System.Windows.Forms.ToolTip(components);

            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Margin = Padding.Empty
            };
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // Rows: a 48-pixel command bar, the chart area taking the remaining height, and a
            // 164-pixel options area.
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 48f));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 164f));

            var utilityBar = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                WrapContents = false,
                AutoScroll = true,
                Padding = new Padding(4)
            };
            previewButton = new Button();
            // Preview does nothing when there is no main form or no printer object. The document
            // is disposed once printingPreview returns, and any exception is logged instead of
            // escaping the click handler.
            previewButton.Click += (_, __) =>
            {
                try
                {
                    var drucker = main == null ? null : main.getDruckerObject();
                    if (drucker == null)
                    {
                        return;
                    }
                    using (WELTATRODocument document = CreatePrintDocument())
                    {
                        drucker.printingPreview(document, FindForm());
                    }
                }
                catch (Exception exc)
                {
                    exceptionHandler.logException("Annual chart V2 preview failed: " + exc);
                }
            };
            // The designer's print and export buttons are restyled alongside the new preview
            // button; the bar order is print, preview, export.
            styleCommand(btnPrintChart, YearStatisticsText.icon("printer"));
            styleCommand(previewButton, YearStatisticsText.icon("file-search-corner"));
            styleCommand(btnExportChart, YearStatisticsText.icon("save"));
            // Anchor None and a 7-pixel top margin line up the toggles and the zoom slider with
            // the 38-pixel command buttons in the 48-pixel bar.
            foreach (Control control in new Control[]
            {
                chbxShowBackground, chbxShow3D, lblZoom, trackBarZoom
            })
            {
                control.Anchor = AnchorStyles.None;
                control.Margin = new Padding(10, 7, 0, 0);
            }
            lblZoom.Size = new Size(45, 25);
            trackBarZoom.Size = new Size(135, 26);
            utilityBar.Controls.AddRange(new Control[]
            {
                btnPrintChart, previewButton, btnExportChart,
                chbxShowBackground, chbxShow3D, lblZoom, trackBarZoom
            });

            // Size is set before SplitterDistance and the minimums so that 195, 140 and 300 fit
            // the width; at the default small size the container can reject them.
            // FixedPanel.Panel1 keeps the tree column width on resize, so only the chart grows.
            diagramContent = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Size = new Size(1050, 430),
                FixedPanel = FixedPanel.Panel1,
                SplitterDistance = 195,
                Panel1MinSize = 140,
                Panel2MinSize = 300
            };
            ultraChartPanel.Dock = DockStyle.Fill;
            diagramContent.Panel2.Controls.Add(ultraChartPanel);
            // Every category tree is docked to fill the same left panel, so they share one area.
            foreach (var tree in categoryTreeViewList)
            {
                tree.Dock = DockStyle.Fill;
                tree.BorderStyle = BorderStyle.None;
                diagramContent.Panel1.Controls.Add(tree);
            }

            // Created before the tab loop, so the selectors are already inside their group boxes
            // when styleOptionsBox moves each box's children into a flow panel and widens them to
            // 110.
            comparisonYear = createComparisonYear(grbxCompareTo);
            comparisonYearLine = createComparisonYear(grbxCompareTo2);
            // The original year and month combos stay in their boxes but hidden, and the
            // NumericUpDown selectors replace them on screen.
            cmbxYear.Visible = cmbxYear2.Visible = false;
            cmbxMonth.Visible = cmbxMonth2.Visible = false;

            mainTabControl.Dock = DockStyle.Fill;
            // Wizard style is used together with the button strip from createDiagramTabs, which
            // selects tabs by key.
            mainTabControl.Style = UltraTabControlStyle.Wizard;
            mainTabControl.Margin = Padding.Empty;
            mainTabControl.ClientAreaAppearance.BackColor = Color.WhiteSmoke;
            mainTabControl.ClientAreaAppearance.BorderColor = Color.WhiteSmoke;
            foreach (UltraTab tab in mainTabControl.Tabs)
            {
                var settings = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    AutoScroll = true,
                    WrapContents = false,
                    Padding = new Padding(8),
                    Margin = Padding.Empty,
                    BackColor = Color.WhiteSmoke
                };
                // Group boxes are taken left to right to keep their designer order. ToArray takes
                // a snapshot because adding each box to settings removes it from the tab page's
                // collection.
                foreach (UltraGroupBox box in tab.TabPage.Controls.OfType<UltraGroupBox>()
                    .OrderBy(box => box.Left).ToArray())
                {
                    styleOptionsBox(box);
                    settings.Controls.Add(box);
                }
                tab.TabPage.Controls.Add(settings);
                // Each settings panel re-runs layoutModernOptions whenever it lays out.
                settings.Layout += (_, __) => layoutModernOptions();
            }
            // The legend check box joins grbxDescription before styling, because styleOptionsBox
            // puts it into that box's fixed 2x2 grid.
            chbxShowLegend.Parent = grbxDescription;
            styleOptionsBox(grbxDescription);

            styleOptionsBox(grbxFurther);
            modernOptions = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Margin = Padding.Empty,
                BackColor = Color.WhiteSmoke
            };
            modernOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            modernOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 44f));
            modernOptions.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            modernOptions.Controls.Add(createDiagramTabs(), 0, 0);
            optionsBody = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 1,
                Margin = Padding.Empty,
                BackColor = Color.WhiteSmoke
            };
            optionsBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 650f));
            optionsBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170f));
            optionsBody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            optionsBody.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            optionsBody.Controls.Add(mainTabControl, 0, 0);
            grbxDescription.Dock = DockStyle.Fill;
            optionsBody.Controls.Add(grbxDescription, 1, 0);
            modernOptions.Controls.Add(optionsBody, 0, 1);
            optionsBody.Layout += (_, __) => layoutModernOptions();
            // Options layout is recomputed on each layout of optionsBody and whenever the
            // control's visibility changes.
            VisibleChanged += (_, __) => layoutModernOptions();

            root.Controls.Add(utilityBar, 0, 0);
            root.Controls.Add(diagramContent, 0, 1);
            root.Controls.Add(modernOptions, 0, 2);

            // Removes and disposes every control still sitting directly on the UserControl after
            // the reparenting above. This must run after that reparenting and before root is
            // added, or root would be disposed too; ToArray protects the loop while the collection
            // shrinks.
            foreach (Control control in Controls.Cast<Control>().ToArray())
            {
                Controls.Remove(control);
                control.Dispose();
            }
            Controls.Add(root);
            // Sizing and texts are applied once the new control tree is in place, while layout is
            // still suspended.
            layoutModernDiagram();
            RefreshModernLanguage();
            }
            finally
            {
                // ResumeLayout(true) performs the layout that was held back, also after a failure
                // inside the try block.
                renderingSuspended = false;
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Recurses depth first, setting each control's Font before its children's; controls added
        /// after the call are not visited.
        /// </summary>
        private void setModernFont(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                child.Font = Font;
                setModernFont(child);
            }
        }

        /// <summary>
        /// Builds a year selector inside box and links it to its twin. Value starts one below
        /// dataProvider.CurrentYear, clamped to Minimum: with CurrentYear 1, 1 - 1 = 0 becomes 1.
        /// NumericUpDown rejects a Value above Maximum 9998, so CurrentYear - 1 must stay in range.
        /// The handler uses both fields, so both must be assigned before either value changes.
        /// </summary>
        private NumericUpDown createComparisonYear(UltraGroupBox box)
        {
            var selector = new NumericUpDown
            {
                Minimum = 1,
                Maximum = 9998,
                Width = 100,
                Value = Math.Max(1, dataProvider.CurrentYear - 1),
                Location = new Point(20, 60)
            };
            // Setting one selector fires the other's ValueChanged, and the renderingSuspended
            // guard makes that nested call return at once, so syncing neither recurses nor redraws
            // twice. The flag is cleared before updateControl redraws with currentStartTime and
            // currentEndTime, which happens only in CompareMode. A change made while rendering is
            // suspended is not copied to the twin.
            selector.ValueChanged += (_, __) =>
            {
                if (renderingSuspended) return;
                renderingSuspended = true;
                try
                {
                    comparisonYear.Value = comparisonYearLine.Value = selector.Value;
                }
                finally
                {
                    renderingSuspended = false;
                }
                if (ultraDiagramSettings.CompareMode)
                {
                    updateControl(currentStartTime, currentEndTime);
                }
            };
            box.Controls.Add(selector);
            return selector;
        }

        /// <summary>
        /// Moves the box's children into a new layout panel and assigns TabIndex in reading order
        /// (Top, then Left). It then gives the box a fixed 210x104 size and a bold caption on the
        /// border.
        /// </summary>
        private void styleOptionsBox(UltraGroupBox box)
        {
            var children = box.Controls.Cast<Control>().OrderBy(child => child.Top)
                .ThenBy(child => child.Left).ToArray();
            Control container;
            if (box == grbxDescription)
            {
                // The description box uses a fixed order, and index % 2 and index / 2 place it as
                // a 2x2 grid: title (0,0), legend (1,0), X axis (0,1), Y axis (1,1). The third
                // row, at 100%, takes the spare height.
                children = new Control[] { chbxShowChartTitle, chbxShowLegend, chbxShowXAxesDesc, chbxShowYAxesDesc };
                container = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    ColumnCount = 2,
                    RowCount = 3,
                    Padding = new Padding(3),
                    Margin = Padding.Empty
                };
                ((TableLayoutPanel)container).ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                ((TableLayoutPanel)container).ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                ((TableLayoutPanel)container).RowStyles.Add(new RowStyle(SizeType.AutoSize));
                ((TableLayoutPanel)container).RowStyles.Add(new RowStyle(SizeType.AutoSize));
                ((TableLayoutPanel)container).RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            }
            else
            {
                // Every other box stacks its children top-down in one scrolling column.
                container = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    FlowDirection = FlowDirection.TopDown,
                    WrapContents = false,
                    AutoScroll = true,
                    Padding = new Padding(3)
                };
            }
            // children is an array snapshot, so adding a child to container, which takes it out of
            // box.Controls, does not disturb the loop.
            for (int index = 0; index < children.Length; index++)
            {
                var child = children[index];
                child.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                child.Margin = new Padding(2, 1, 0, 1);
                child.TabIndex = index;
                // Width 110 overrides the 100 set in createComparisonYear.
                if (child is NumericUpDown)
                {
                    child.Width = 110;
                }
                if (child is UltraCheckEditor)
                {
                    ((UltraCheckEditor)child).AutoSize = true;
                }
                if (child is RadioButton)
                {
                    ((RadioButton)child).AutoSize = true;
                }
                if (container is TableLayoutPanel)
                {
                    ((TableLayoutPanel)container).Controls.Add(child, index % 2, index / 2);
                }
                else
                {
                    container.Controls.Add(child);
                }
            }
            // The fixed size serves boxes in the flow panels; grbxDescription is later docked to
            // fill its column instead.
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            box.Size = new Size(210, 104);
            box.Margin = new Padding(0, 0, 8, 0);
            box.BorderStyle = GroupBoxBorderStyle.RectangularSolid;
            box.HeaderPosition = GroupBoxHeaderPosition.TopOnBorder;
            box.CaptionAlignment = GroupBoxCaptionAlignment.Far;
            box.HeaderBorderStyle = UIElementBorderStyle.None;
            box.HeaderAppearance.BackColor = Color.WhiteSmoke;
            box.HeaderAppearance.ForeColor = SystemColors.ControlText;
            box.HeaderAppearance.FontData.Bold = DefaultableBoolean.True;
            box.ContentAreaAppearance.BackColor = Color.WhiteSmoke;
            box.Controls.Add(container);
        }

        /// <summary>
        /// Builds one flat button per tab in equal-width columns of 100 / Count percent each; for
        /// example, 4 tabs give 25% columns. Each button's Tag holds the tab key, used both to
        /// select the tab and to decide which button paints the accent.
        /// </summary>
        private TableLayoutPanel createDiagramTabs()
        {
            var tabs = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RowCount = 1,
                ColumnCount = mainTabControl.Tabs.Count,
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                BackColor = Color.WhiteSmoke
            };
            tabs.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            foreach (UltraTab tab in mainTabControl.Tabs)
            {
                tabs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / mainTabControl.Tabs.Count));
                var button = new Button
                {
                    Dock = DockStyle.Fill,
                    Margin = Padding.Empty,
                    Padding = new Padding(4, 2, 4, 3),
                    FlatStyle = FlatStyle.Flat,
                    UseVisualStyleBackColor = false,
                    Tag = tab.Key,
                    TabIndex = diagramTabs.Count,
                    UseCompatibleTextRendering = true,
                    Image = tab.Appearance.Image as Image,
                    TextImageRelation = TextImageRelation.ImageBeforeText,
                    TextAlign = ContentAlignment.MiddleCenter,
                    ImageAlign = ContentAlignment.MiddleCenter,
                    AccessibleRole = AccessibleRole.PageTab,
                    UseMnemonic = false
                };
                button.FlatAppearance.BorderSize = 0;
                button.FlatAppearance.MouseOverBackColor = SystemColors.ControlLight;
                // Selects the tab whose key is stored in Tag.
                button.Click += (_, __) => mainTabControl.SelectedTab = mainTabControl.Tabs[(string)button.Tag];
                button.Paint += (sender, e) =>
                {
                    // Keep a subtle bottom rail on every tab and the blue
                    // accent as a visible selected-tab affordance.
                    e.Graphics.FillRectangle(SystemBrushes.ControlDark, 0, button.Height - 1, button.Width, 1);
                    // Only the button of the selected tab adds a 3-pixel rail in the current style
                    // color. When no tab is selected, every button shows just the 1-pixel rail.
                    if (mainTabControl.SelectedTab == null ||
                        mainTabControl.SelectedTab.Key != (string)button.Tag)
                    {
                        return;
                    }
                    using (var selectedRail = new SolidBrush(styleColors.grpxHeaderBgColor[styleColorNumber]))
                    {
                        e.Graphics.FillRectangle(selectedRail, 0, button.Height - 3, button.Width, 3);
                    }
                };
                // TabIndex came from diagramTabs.Count before Add and the column from Count - 1
                // after it, so both equal the button's position in diagramTabs.
                diagramTabs.Add(button);
                tabs.Controls.Add(button, diagramTabs.Count - 1, 0);
            }
            return tabs;
        }

        /// <summary>
        /// Turns a button into a 40x38 icon-only command with a thin gray border; the image is also
        /// recorded in commandImages, and the text is cleared so only the icon shows.
        /// </summary>
        private void styleCommand(Button button, Image image)
        {
            commandImages.Add(image);
            button.Image = image;
            button.Text = String.Empty;
            button.Size = new Size(40, 38);
            button.Margin = new Padding(2, 0, 0, 0);
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = Color.FromArgb(178, 188, 198);
            button.FlatAppearance.MouseOverBackColor = Color.FromArgb(227, 244, 249);
            button.BackColor = Color.White;
        }
    }
}
