/*
 * Configures Infragistics UltraChart controls for income and expenditure diagrams. The abstract
 * controller binds a data table to the chart for the chosen time range. In compare mode it binds
 * that range plus a second one built from the compare year and month, then applies shared titles,
 * axis labels and tooltip formats. It also offers two helpers that total income and expenditures
 * from bar-chart or line-chart tables. Each of the four category chart controllers paints by
 * calling its base paintDiagram and then its own performDiagramSettings. That method sets the
 * chart type, runs the shared settings, adjusts axes or labels and adds one color per category.
 * Errors are logged, not rethrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Shared;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Layers;

using Infragistics.Win.UltraWinChart;
using Infragistics.Win.Misc;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.Function.IO.Config;


namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    /// <summary>
    /// Base for the income/expenditure charts. paintDiagram stores the chart and the settings in
    /// fields that performDiagramSettings reads later, so painting has to happen before settings
    /// are applied.
    /// </summary>
    public abstract class UltraInExDiagramControler : UltraDiagramControler
    {
        protected Color incomeCompareColor = Color.Lime;

        protected Color expendituresCompareColor = Color.Pink;

        protected Color carryOverCompareColor = Color.Blue;


        public UltraInExDiagramControler(bool year, Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider)
        {

        }



        /// <summary>
        /// Binds data only; it applies no titles or formats, which are left to
        /// performDiagramSettings.
        /// </summary>
        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            this.ultraChartControl = ultraChartControl;

            this.ultraDiagramSettings = ultraDiagramSettings;

            // Annotations from an earlier paint are removed, so a repaint of the same chart does
            // not keep them.
            ultraChartControl.Annotations.Annotations.Clear();

            if (this.ultraDiagramSettings.CompareMode == false)
            {
                // Normal mode: one data set for the settings' time range, filtered by value source
                // and by whether negative values are shown.
                this.ultraChartControl.DataSource = this.dataTableDataWrapper.
                    getDataByTimeRange(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);
            }
            else
            {
                DateTime timeRangeStartTimeCompare;

                DateTime timeRangeEndTimeCompare;

                // A year diagram compares against the whole compare year, 1 January to 31
                // December. A month diagram compares against the full compare month, whose last
                // day comes from DaysInMonth, for example 30 for April or 29 for February in a
                // leap year.
                if (year == true)
                {
                    timeRangeStartTimeCompare = new DateTime(ultraDiagramSettings.CompareToYear, 1, 1);
                    timeRangeEndTimeCompare = new DateTime(ultraDiagramSettings.CompareToYear, 12, 31);
                }
                else
                {
                    timeRangeStartTimeCompare = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, 1);
                    timeRangeEndTimeCompare = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));
                }

                // The current and compare ranges go to the wrapper in one call, and the single
                // returned table becomes the data source.
                this.ultraChartControl.DataSource = this.dataTableDataWrapper.getDataByTimeRangeInCompareMode(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, timeRangeStartTimeCompare, timeRangeEndTimeCompare, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);
            }

            // DataBind applies the newly set DataSource to the chart.
            this.ultraChartControl.DataBind();
        }

        /// <summary>
        /// Shared settings for all in/ex charts: the main title, the axis titles and the label and
        /// tooltip formats. Any exception is logged and the remaining steps are skipped, which
        /// leaves the chart partly configured.
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                // universal diagram settings that are  used for ultra in/ex diagrams
                base.performDiagramSettings();

                // The title starts from the value source: earnings, expenditures, or the combined
                // word for both combined sources. Any other source leaves it empty.
                string mainTitle = string.Empty;

                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Income))
                {
                    mainTitle = Dictionary.getWord("earnings");
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    mainTitle = Dictionary.getWord("expenditures");
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    mainTitle = Dictionary.getWord("earningsandexpenditures");
                }

                // Month diagrams add the localized month name and year of the range start. Month -
                // 1 turns the 1-based month into the zero-based index passed on, so March (3)
                // passes 2. Year diagrams add only the year.
                if (this.year == false)
                {
                    mainTitle = mainTitle + " | " + MyMicroBalance.Datamodel.Function.MonthOperations.getLocalizedMonthString(ultraDiagramSettings.TimeRangeStartTime.Month - 1) + " " + ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
                }
                else
                {
                    mainTitle = mainTitle + " " + ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
                }

                // Appends the selected total from the data provider, formatted with the first
                // symbol from the parameter object. The whole title then goes through
                // addLicenseKeyPhrase.
                mainTitle = mainTitle + " | " + new CurrencyClass(dataProvider.SelectedTotal(ultraDiagramSettings, false), this.parameterObject.getFirstSymbol()).ToString();

                mainTitle = addLicenseKeyPhrase(mainTitle);

                // The title is built on every call but shown only when ShowMainTitle is set.
                if (ultraDiagramSettings.ShowMainTitle == true)
                {
                    setChartTitle(mainTitle);

                    this.ultraChartControl.TitleTop.Visible = true;
                }
                else
                {
                    this.ultraChartControl.TitleTop.Visible = false;
                }

                // The description flags are set on both branches, so a switch turned off hides a
                // title shown by an earlier paint.
                if (ultraDiagramSettings.ShowYAxesDescription == true)
                {
                    setLeftChartTitle(Dictionary.getWord("amount"));

                    this.ShowLeftChartDescription = true;
                }
                else
                {
                    this.ShowLeftChartDescription = false;
                }

                if (ultraDiagramSettings.ShowXAxesDescription == true)
                {
                    setBottomChartTitle(Dictionary.getWord("sweep"));

                    this.ShowBottomChartDescription = true;
                }
                else
                {
                    this.ShowBottomChartDescription = false;
                }

                // '0.##' prints at most two decimals and drops trailing zeros, followed by the
                // currency symbol. For example, 12.5 shows as '12.5' and 12 shows as '12'.
                this.ultraChartControl.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:0.##> " + ultraDiagramSettings.CurrencySymbol;
                this.ultraChartControl.Axis.Y.Labels.SeriesLabels.FormatString = "<DATA_VALUE:0.##> " + ultraDiagramSettings.CurrencySymbol;

                // In compare mode the tooltip leaves out the series label. '00.00' pads to two
                // integer digits and two decimals, so 5 shows as '05.00'.
                if (this.ultraDiagramSettings.CompareMode == false)
                {
                    this.ultraChartControl.Tooltips.FormatString = "<ITEM_LABEL>: <SERIES_LABEL> => <DATA_VALUE:00.00> " + ultraDiagramSettings.CurrencySymbol;
                }
                else
                {
                    this.ultraChartControl.Tooltips.FormatString = "<ITEM_LABEL>: <DATA_VALUE:00.00> " + ultraDiagramSettings.CurrencySymbol;
                }


                // X labels show only the item and series labels, with no amounts.
                this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";

                this.ultraChartControl.Tooltips.HighlightFillColor = Color.DimGray;
                this.ultraChartControl.Tooltips.HighlightOutlineColor = Color.DarkGray;                
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing common chart settings: " + ex.ToString());
            }
        }

        /// <summary>
        /// Totals the earnings and expenditures columns of a bar-chart table, whose columns are
        /// named by the localized words. A missing column or a DBNull cell is skipped, so rows (10,
        /// DBNull) and (5, 3) give (15, 3). If a value cannot be converted, the error is logged and
        /// the sums reached so far are returned.
        /// </summary>
        public (double totalIncomes, double totalExpenditures) SumIncomeAndExpendituresForBarCharts(DataTable dataTable)
        {
            double totalIncomes = 0;
            double totalExpenditures = 0;

            try
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    if (dataTable.Columns.Contains(Dictionary.getWord("earnings")) && dataRow[Dictionary.getWord("earnings")] != System.DBNull.Value)
                    {
                        totalIncomes = totalIncomes + Convert.ToDouble(dataRow[Dictionary.getWord("earnings")]);
                    }

                    if (dataTable.Columns.Contains(Dictionary.getWord("expenditures")) && dataRow[Dictionary.getWord("expenditures")] != System.DBNull.Value)
                    {
                        totalExpenditures = totalExpenditures + Convert.ToDouble(dataRow[Dictionary.getWord("expenditures")]);
                    }
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occurred while summing up income and expenditures: " + ex.ToString());
            }

            return (totalIncomes, totalExpenditures);
        }

        /// <summary>
        /// Totals a line-chart table in which each row is one series. The row's SeriesLabel decides
        /// whether it counts as earnings or expenditures, and every column from index 1 on is
        /// added, skipping DBNull. For example, an earnings row with 4, DBNull and 6 in columns 1
        /// to 3 adds 10. Rows with other labels are ignored.
        /// </summary>
        public (double totalIncomes, double totalExpenditures) SumIncomeAndExpendituresForLineCharts(DataTable dataTable)
        {
            double totalIncomes = 0;
            double totalExpenditures = 0;
            string seriesLabel;

            try
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // A table without a SeriesLabel column makes this indexer throw, and the catch
                    // then returns zero totals.
                    seriesLabel = dataRow["SeriesLabel"]?.ToString();

                    if (seriesLabel == Dictionary.getWord("earnings"))
                    {
                        // Column 0 is never summed. The loop starts at index 1 and reads by
                        // position, not by name.
                        for(int i = 1; i < dataTable.Columns.Count; i++) 
                        {
                            if (dataRow[i] != System.DBNull.Value)
                            {
                                totalIncomes = totalIncomes + Convert.ToDouble(dataRow[i]);
                            }
                        }
                        
                    }
                    else if (seriesLabel == Dictionary.getWord("expenditures"))
                    {
                        for (int i = 1; i < dataTable.Columns.Count; i++)
                        {
                            if (dataRow[i] != System.DBNull.Value)
                            {
                                totalExpenditures = totalExpenditures + Convert.ToDouble(dataRow[i]);
                            }
                        }                                                     
                    }
                }
            }
            catch (Exception ex)
            {
                // Sums accumulated before a failing row or cell are kept and returned.
                this.exceptionHandler.logException("An error occurred while summing up income and expenditures: " + ex.ToString());
            }

            return (totalIncomes, totalExpenditures);
        }


    }

    
    /// <summary>
    /// Category chart drawn as horizontal bars, with one color per category.
    /// </summary>
    public class UltraMonthlyCategory2DBarChartControler : UltraCategoryChartControler
    {
        public UltraMonthlyCategory2DBarChartControler(bool year, Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider)
        {

        }


        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                // The base paint runs first so the chart and settings fields are set before
                // performDiagramSettings reads them.
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                performDiagramSettings();
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        protected override void performDiagramSettings()
        {
            try
            {
                // diagram settings that are exclusive used in this ultra diagram
                this.ultraChartControl.ChartType = ChartType.BarChart;

                // Rows and columns are used as bound, not swapped. The chart type and this flag
                // are set before the shared base settings, and the axis blocks after the base call
                // replace the shared axis titles and formats.
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // universal diagram settings base
                base.performDiagramSettings();

                // The amounts are shown with '00.##', which pads to two integer digits, so 5 shows
                // as '05', and they are rotated by the controller's X label angle.
                if (ultraDiagramSettings.ShowXAxesDescription == true)
                {
                    // With the bars horizontal, the amount axis runs along the bottom, so the
                    // bottom title and the X labels carry the amounts.
                    setBottomChartTitle(Dictionary.getWord("amount"));

                    this.ultraChartControl.TitleBottom.Visible = true;
                    this.ultraChartControl.Axis.X.Labels.Visible = true;
                    this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + ultraDiagramSettings.CurrencySymbol;
                    this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                    this.ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                    this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }
                else
                {
                    this.ultraChartControl.TitleBottom.Visible = false;
                    this.ultraChartControl.Axis.X.Labels.Visible = false;
                    this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }

                // The Y item labels stay hidden and only the series labels show, turned to read
                // vertically, so each bar group is named by its series.
                if (ultraDiagramSettings.ShowYAxesDescription == true)
                {
                    setLeftChartTitle(Dictionary.getWord("group"));

                    this.ultraChartControl.TitleLeft.Visible = true;
                    this.ultraChartControl.Axis.Y.Labels.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Orientation = TextOrientation.VerticalRightFacing;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = true;
                }
                else
                {
                    this.ultraChartControl.TitleLeft.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;
                }

                // Builds one paint element per category object, in list order, colored with that
                // category's color. A null list adds none.
                List<PaintElement> paintElements = new List<PaintElement>();

                if (this.categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject categoryChartObject in this.categoryChartObjects)
                    {
                        paintElements.Add(createPaintElement(categoryChartObject.CategoryColor));
                    }
                }

                // AddRange appends to the skin's current paint elements. With ApplyRowWise the
                // colors are assigned per row in turn.
                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());

                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }
    }

    /// <summary>
    /// Category chart drawn as a funnel, using the same paint-then-settings order as the bar chart.
    /// </summary>
    public class UltraMonthlyCategory2DFunnelChartControler : UltraCategoryChartControler
    {
        public UltraMonthlyCategory2DFunnelChartControler(bool year, Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider)
        {

        }


        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                performDiagramSettings();
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        protected override void performDiagramSettings()
        {
            try
            {
                // diagram settings that are exclusive used in this ultra diagram
                this.ultraChartControl.ChartType = ChartType.FunnelChart;

                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // universal diagram settings base
                base.performDiagramSettings();

                // A funnel has no axes, so all axis titles and labels are hidden whatever the
                // description switches say.
                this.ultraChartControl.TitleBottom.Visible = false;
                this.ultraChartControl.Axis.X.Labels.Visible = false;
                this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                this.ultraChartControl.TitleLeft.Visible = false;
                this.ultraChartControl.Axis.Y.Labels.Visible = false;
                this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;

                // Slices below 1.5 percent are merged into one slice labeled with the localized
                // 'aggregatedcategories' word.
                this.ultraChartControl.FunnelChart.OthersCategoryText = Dictionary.getWord("aggregatedcategories");
                this.ultraChartControl.FunnelChart.OthersCategoryPercent = 1.5;

                // Funnel labels follow the pie switch ShowAllValuesPie; there is no separate
                // funnel switch.
                if (ultraDiagramSettings.ShowAllValuesPie == true)
                {
                    this.ultraChartControl.FunnelChart.Labels.Visible = true;
                }
                else
                {
                    this.ultraChartControl.FunnelChart.Labels.Visible = false;
                }

                // Labels show either the share, such as 'Rent: 12.50%', or the amount with two
                // decimals and the currency symbol.
                if (ultraDiagramSettings.ShowChartValuesInPercent == true)
                {
                    this.ultraChartControl.FunnelChart.Labels.FormatString = "<ITEM_LABEL>: <PERCENT_VALUE:0.00>%";
                }
                else
                {
                    this.ultraChartControl.FunnelChart.Labels.FormatString = "<ITEM_LABEL>: <DATA_VALUE:0.00> " + ultraDiagramSettings.CurrencySymbol;
                }

                // One color per category object, appended and applied row by row as in the bar
                // chart.
                List<PaintElement> paintElements = new List<PaintElement>();

                if (this.categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject categoryChartObject in this.categoryChartObjects)
                    {
                        paintElements.Add(createPaintElement(categoryChartObject.CategoryColor));
                    }
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());

                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;                
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }      

    }

    /// <summary>
    /// Category chart drawn as a pie, using the same paint-then-settings order.
    /// </summary>
    public class UltraMonthlyCategory2DPieChartControler : UltraCategoryChartControler
    {
        public UltraMonthlyCategory2DPieChartControler(bool year, Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider)
        {

        }


        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                performDiagramSettings();
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        protected override void performDiagramSettings()
        {
            try
            {
                // diagram settings that are exclusive used in this ultra diagram
                this.ultraChartControl.ChartType = ChartType.PieChart;

                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // universal diagram settings base
                base.performDiagramSettings();

                // Leader lines are switched on and off together with the labels they point to.
                if (ultraDiagramSettings.ShowAllValuesPie == true)
                {
                    this.ultraChartControl.PieChart.Labels.Visible = true;
                    this.ultraChartControl.PieChart.Labels.LeaderLinesVisible = true;
                }
                else
                {
                    this.ultraChartControl.PieChart.Labels.Visible = false;
                    this.ultraChartControl.PieChart.Labels.LeaderLinesVisible = false;
                }

                if (ultraDiagramSettings.ShowChartValuesInPercent == true)
                {
                    this.ultraChartControl.PieChart.Labels.FormatString = "<ITEM_LABEL>: <PERCENT_VALUE:0.00>%";
                }
                else
                {
                    this.ultraChartControl.PieChart.Labels.FormatString = "<ITEM_LABEL>: <DATA_VALUE:0.00> " + ultraDiagramSettings.CurrencySymbol;
                }

                this.ultraChartControl.PieChart.OthersCategoryText = Dictionary.getWord("aggregatedcategories");
                // The pie merges slices below 0.5 percent, a lower threshold than the funnel's
                // 1.5.
                this.ultraChartControl.PieChart.OthersCategoryPercent = 0.5;
                
                // Set after the base settings, so the pie hides both axis descriptions even when
                // the user switches are on.
                this.ShowBottomChartDescription = false;
                this.ShowLeftChartDescription = false;

                // One color per category object, appended and applied row by row as in the other
                // category charts.
                List<PaintElement> paintElements = new List<PaintElement>();

                if (this.categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject categoryChartObject in this.categoryChartObjects)
                    {
                        paintElements.Add(createPaintElement(categoryChartObject.CategoryColor));
                    }
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());

                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;                
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }     
    }

    /// <summary>
    /// Category chart drawn as 3D columns, with the view rotated and scaled from the settings.
    /// </summary>
    public class UltraMonthlyCategory3DBarChartControler : UltraCategoryChartControler
    {
        public UltraMonthlyCategory3DBarChartControler(bool year, Parameter parameter, MyMicroBalance.Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider)
        {

        }


        public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
            try
            {
                base.paintDiagram(ultraChartControl, ultraDiagramSettings);

                performDiagramSettings();
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when painting the ultra diagram: " + ex.ToString());
            }
        }

        protected override void performDiagramSettings()
        {
            try
            {
                // diagram settings that are exclusive used in this ultra diagram 
                this.ultraChartControl.ChartType = ChartType.ColumnChart3D;
                           
                // Chart type and row/column handling are set before the shared base settings run.
                this.ultraChartControl.Data.SwapRowsAndColumns = false;

                // universal diagram settings base
                base.performDiagramSettings();

                // Same axis handling as the 2D bar chart: amounts on the bottom axis, series names
                // vertical on the left.
                if (ultraDiagramSettings.ShowXAxesDescription == true)
                {
                    setBottomChartTitle(Dictionary.getWord("amount"));

                    this.ultraChartControl.TitleBottom.Visible = true;
                    this.ultraChartControl.Axis.X.Labels.Visible = true;
                    this.ultraChartControl.Axis.X.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + ultraDiagramSettings.CurrencySymbol;
                    this.ultraChartControl.Axis.X.Labels.Orientation = TextOrientation.Custom;
                    this.ultraChartControl.Axis.X.Labels.OrientationAngle = xAxesOrientationAngel;
                    this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }
                else
                {
                    this.ultraChartControl.TitleBottom.Visible = false;
                    this.ultraChartControl.Axis.X.Labels.Visible = false;
                    this.ultraChartControl.Axis.X.Labels.SeriesLabels.Visible = false;
                }

                if (ultraDiagramSettings.ShowYAxesDescription == true)
                {
                    setLeftChartTitle(Dictionary.getWord("group"));

                    this.ultraChartControl.TitleLeft.Visible = true;
                    this.ultraChartControl.Axis.Y.Labels.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Orientation = TextOrientation.VerticalRightFacing;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = true;
                }
                else
                {
                    this.ultraChartControl.TitleLeft.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.Visible = false;
                    this.ultraChartControl.Axis.Y.Labels.SeriesLabels.Visible = false;
                }

                // Builds the 3D view. The X rotation gets a 75-degree offset that wraps past 360,
                // while the Y and Z rotation and the scale are used unchanged.
                View3DAppearance view3D = new View3DAppearance();

                int standardCorrectionFacor = 75;

                int xAxes3DValueModified = ultraDiagramSettings.XAxes3DValue;

                // For example, 135 + 75 = 210 is kept and 300 + 75 = 375 becomes 15. 285 gives
                // exactly 360, which is not wrapped.
                if (xAxes3DValueModified + standardCorrectionFacor > 360)
                {
                    xAxes3DValueModified = xAxes3DValueModified + standardCorrectionFacor - 360;
                }
                else
                {
                    xAxes3DValueModified = xAxes3DValueModified + standardCorrectionFacor;
                }

                view3D.XRotation = xAxes3DValueModified;

                view3D.YRotation = ultraDiagramSettings.YAxes3DValue;
                view3D.ZRotation = ultraDiagramSettings.ZAxes3DValue;
                view3D.Scale = ultraDiagramSettings.Zooming3DValue;

                // The new view replaces any earlier 3D transform on the chart.
                this.ultraChartControl.Transform3D = view3D;

                // One color per category object, appended and applied row by row as in the other
                // category charts.
                List<PaintElement> paintElements = new List<PaintElement>();

                if (this.categoryChartObjects != null)
                {
                    foreach (CategoryDiagramObject categoryChartObject in this.categoryChartObjects)
                    {
                        paintElements.Add(createPaintElement(categoryChartObject.CategoryColor));
                    }
                }

                this.ultraChartControl.ColorModel.Skin.PEs.AddRange(paintElements.ToArray());

                this.ultraChartControl.ColorModel.Skin.ApplyRowWise = true;                
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when performing diagram settings: " + ex.ToString());
            }
        }                  
    }
}
