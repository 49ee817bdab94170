using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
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
    /// Derived class of UltraDiagramControler which has the needed methods to adjust a chart of income and expenses dependently from the choosen timerange.
    /// </summary>
    public abstract class UltraInExDiagramControler : UltraDiagramControler
    {

        // declare an additional color for comparing value
        protected Color incomeCompareColor = Color.Lime;

        protected Color expendituresCompareColor = Color.Pink;

        protected Color carryOverCompareColor = Color.Blue;


        /// <summary>
        /// Public constructor of this class.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="parameter"></param>
        /// <param name="datamodel"></param>
        public UltraInExDiagramControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(year, parameter, datamodel)
        {
        }        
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
            // Both fields must be stored first, because performDiagramSettings and the summing
            // helpers read the chart and the settings from these fields, not from parameters.
            this.ultraChartControl = ultraChartControl;
            this.ultraDiagramSettings = ultraDiagramSettings;

            // clear all annotations
            this.ultraChartControl.Annotations.Annotations.Clear();

            // are we in comparemode?
            if (!this.ultraDiagramSettings.CompareMode)
            {
                // Outside compare mode only the selected range is loaded, so the chart shows just
                // that period.
                this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRange(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.ShowNegativeValues);              
            }
            else
            {
                DateTime comparableTimeRangeStartTime;
                DateTime comparableTimeRangeEndTime;

                // The comparison period has the same length as the main view: a whole calendar
                // year in year mode, otherwise one calendar month.
                if (year == true)
                {
                    comparableTimeRangeStartTime = new DateTime(ultraDiagramSettings.CompareToYear, 1, 1);
                    comparableTimeRangeEndTime = new DateTime(ultraDiagramSettings.CompareToYear, 12, 31);
                }
                else
                {
                    comparableTimeRangeStartTime = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, 1);
                    // The last day comes from DaysInMonth, so month lengths and leap years are
                    // honoured, e.g. CompareToYear 2024 and CompareToMonth 2 give 2024-02-01 to
                    // 2024-02-29.
                    comparableTimeRangeEndTime = new DateTime(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth, DateTime.DaysInMonth(ultraDiagramSettings.CompareToYear, ultraDiagramSettings.CompareToMonth));
                }
                this.ultraChartControl.DataSource = dataTableDataWrapper.getDataByTimeRangeInCompareMode(ultraDiagramSettings.TimeRangeStartTime, 
                    ultraDiagramSettings.TimeRangeEndTime, 
                    comparableTimeRangeStartTime, 
                    comparableTimeRangeEndTime, 
                    ultraDiagramSettings.DiagramValueSource,
                    ultraDiagramSettings.ShowNegativeValues);
            }            
            
            // This only binds the data and sets no chart type, colours or titles. Derived classes
            // call performDiagramSettings after this, and that reads the bound DataSource to build
            // the totals in the title.
            this.ultraChartControl.DataBind();            
        }
        /// <summary>
        /// This method performes some common settings for an income and spending report. It has to be overwritten
        /// from all based classes, because the code must be in the derived class itself, not in the base class. 
        /// (Otherwise it will perform the common settings for income and spending without the derived class specific ones)
        /// </summary>
        protected override void performDiagramSettings()
        {
            try
            {
                // The base settings run first, so the title, axis and tooltip settings below
                // replace any the base made.
                base.performDiagramSettings();

                
                // prepare the title of the chart
                String title = string.Empty;

                // Only the three known value sources give a title word. Any other source leaves it
                // empty, so the title starts with the time range.
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Income))
                {
                    // Einnahmen
                    title = Dictionary.getWord("earnings");
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    // Ausgaben
                    title = Dictionary.getWord("expenditures");
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    // Einnahmen (+) und Ausgaben (-)
                    title = Dictionary.getWord("earningsandexpenditures");
                }


                // get time range
                if (!year)
                {
                   // The month is passed as Month - 1, so March (3) is passed as 2.
                   title += " | " + MonthOperations.getLocalizedMonthString(ultraDiagramSettings.TimeRangeStartTime.Month - 1)
                        + " "
                        + ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
                }
                else
                {
                    title += " " + ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
                }

                // get income and spending
                CurrencyClass income = new CurrencyClass(0, parameterObject.getFirstSymbol());
                CurrencyClass expenditure = new CurrencyClass(0, parameterObject.getFirstSymbol());

                // The totals come from the table already bound to the chart. If DataSource is not
                // a DataTable, or this runs before binding, both totals stay 0.
                DataTable dataTable = ultraChartControl.DataSource as DataTable;

                if (dataTable != null)
                {
                    // The table layout depends on the chart type, so the concrete type picks the
                    // summing method. Any other derived type leaves both totals at 0.
                    if (this is UltraMonthlyInEx2DBarChartControler || this is UltraMonthlyInEx3DBarChartControler)
                    {
                        (double sumIncome, double sumExpenditures) = SumIncomeAndExpendituresForBarCharts(dataTable);

                        income.Value = sumIncome;
                        expenditure.Value = sumExpenditures;
                    }
                    else if (this is UltraMonthlyInEx2DLineChartControler || this is UltraMonthlyInEx3DLineChartControler)
                    {
                        // In line charts, Income and Expenditures data are in separate rows
                        (double sumIncome, double sumExpenditures) = SumIncomeAndExpendituresForLineCharts(dataTable);

                        income.Value = sumIncome;
                        expenditure.Value = sumExpenditures;
                    }
                }





                // chart title based on diagram value source
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Income))
                {
                    title += " | " + income.ToString();
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    title += " | " + expenditure.ToString();
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                {
                    CurrencyClass balance = new CurrencyClass(0, parameterObject.getFirstSymbol());
                    // The balance is income minus expenditure, e.g. 1200 - 850 = 350. It is shown
                    // for both combined sources, including the one with carry over. With negative
                    // values the data wrapper has already made the expenditures negative.
                    balance.Value = ultraDiagramSettings.ShowNegativeValues ? income.Value + expenditure.Value : income.Value - expenditure.Value;
                    title += " | " + balance.ToString();
                }

                // replace license key and title phrase
                title = addLicenseKeyPhrase(title);

                // should we show some titles?
                if (ultraDiagramSettings.ShowMainTitle)
                {
                    setChartTitle(title);
                    ultraChartControl.TitleTop.Visible = true;
                }
                else
                {
                    ultraChartControl.TitleTop.Visible = false;
                }

                if (ultraDiagramSettings.ShowYAxesDescription)
                {
                    // Betrag
                    setLeftChartTitle(Dictionary.getWord("amount"));
                    ShowLeftChartDescription = true;
                }
                else
                {
                    ShowLeftChartDescription = false;
                }

                if (ultraDiagramSettings.ShowXAxesDescription)
                {
                    // Zeitraum
                    setBottomChartTitle(Dictionary.getWord("sweep"));
                    ShowBottomChartDescription = true;
                }
                else
                {
                    ShowBottomChartDescription = false;
                }
                
                // Y labels drop trailing zeros, so 12.50 shows as "12.5" followed by the currency
                // symbol.
                ultraChartControl.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:0.##> " + ultraDiagramSettings.CurrencySymbol;
                ultraChartControl.Axis.Y.Labels.SeriesLabels.FormatString = "<DATA_VALUE:0.##> " + ultraDiagramSettings.CurrencySymbol;

                // toot tip appearance
                if (!ultraDiagramSettings.CompareMode)
                {
                    // Compare mode leaves the series label out of the tooltip, so the tooltip
                    // shows only the item label and the value.
                    ultraChartControl.Tooltips.FormatString = "<ITEM_LABEL>: <SERIES_LABEL> => <DATA_VALUE:00.00> " + ultraDiagramSettings.CurrencySymbol;
                }
                else
                {
                    ultraChartControl.Tooltips.FormatString = "<ITEM_LABEL>: <DATA_VALUE:00.00> " + ultraDiagramSettings.CurrencySymbol;
                }

                ultraChartControl.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
                ultraChartControl.Axis.X.Labels.SeriesLabels.FormatString = "<SERIES_LABEL>";

                // tooltip appearance
                ultraChartControl.Tooltips.HighlightFillColor = Color.DimGray;
                ultraChartControl.Tooltips.HighlightOutlineColor = Color.DarkGray;

                
            }
            catch (Exception e)
            {
                // Any failure is logged and the chart keeps whatever settings were applied before
                // the exception.
                exceptionHandler.logException("An error occured when performing common chart settings: " + e.ToString());
            }
        }


        /// <summary>
        /// Sums the bar chart layout, where income and expenditures are columns named by the
        /// localized words and each row is one time step. A missing column counts as 0 and DBNull
        /// cells are skipped. On an exception the sums reached so far are returned.
        /// </summary>
        public (double sumIncome, double sumExpenditures) SumIncomeAndExpendituresForBarCharts(DataTable dataTable)
        {
            double income = 0;
            double expenditures = 0;

            try
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // The column names are localized words, so these lookups must use the same
                    // Dictionary words the data wrapper uses for its column headers.
                    if (dataTable.Columns.Contains(Dictionary.getWord("earnings")) && row[Dictionary.getWord("earnings")] != DBNull.Value)
                    {
                        income += Convert.ToDouble(row[Dictionary.getWord("earnings")]);
                    }

                    if (dataTable.Columns.Contains(Dictionary.getWord("expenditures")) && row[Dictionary.getWord("expenditures")] != DBNull.Value)
                    {
                        expenditures += Convert.ToDouble(row[Dictionary.getWord("expenditures")]);
                    }
                }
            }
            catch(Exception e)
            {
                exceptionHandler.logException("An error occurred while summing up income and expenditures: " + e.ToString());
            }

            return (income, expenditures);
        }

        /// <summary>
        /// Sums the line chart layout, where each series is a row with a "SeriesLabel" column and
        /// the values lie in the other columns. Only rows whose label matches the localized income
        /// or expenditure word count, so carry over and comparison rows are left out.
        /// </summary>
        public (double sumIncome, double sumExpenditures) SumIncomeAndExpendituresForLineCharts(DataTable dataTable)
        {
            double income = 0;
            double expenditures = 0;

            try
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string seriesLabel = row["SeriesLabel"]?.ToString();

                    if (seriesLabel == Dictionary.getWord("earnings"))
                    {
                        // The loop starts at 1 on the assumption that SeriesLabel is the first
                        // column. If the columns are reordered, a value column would be skipped.
                        for (int i = 1; i < dataTable.Columns.Count; i++) // the first column contains SeriesLabel
                        {
                            if (row[i] != DBNull.Value)
                            {
                                income += Convert.ToDouble(row[i]);
                            }
                        }
                    }
                    else if (seriesLabel == Dictionary.getWord("expenditures"))
                    {
                        for (int i = 1; i < dataTable.Columns.Count; i++) // the first column contains SeriesLabel
                        {
                            if (row[i] != DBNull.Value)
                            {
                                expenditures += Convert.ToDouble(row[i]);
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                exceptionHandler.logException("An error occurred while summing up income and expenditures: " + e.ToString());
            }

            return (income, expenditures);
        }

        #endregion

    }
}
