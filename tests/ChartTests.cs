/*
 * Builds a small data file in a temporary folder, with entries in February and March 2024, and
 * checks that the chart controls draw it. Each test builds a chart control or form on the shared
 * Datamodel. It then selects tabs and options through controls fetched by name and reads the
 * DataTable the chart is bound to. numbers() flattens that table into a list of nonzero
 * magnitudes, so a test can ask whether an amount such as 500 or 1000 is charted, whatever the row
 * layout or sign.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.UserInterface.Options;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The chart tab (V1 UltraDiagramBase), the year diagram V2 and the year statistics V2,
    /// on a data file holding February 2024 (Pay 900, Lunch 100) and March 2024 (Pay 1000, Dinner 500, Cinema 250).
    /// </summary>
    public class ChartTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per test instance keeps each test's data file apart; Dispose deletes the
        /// folder with everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-chart-" + Guid.NewGuid().ToString("N"));
        readonly Datamodel dm;
        readonly Account account;
        /// <summary>
        /// Parameter comes from getInstance rather than a constructor, and the change made to it
        /// below is not undone in Dispose.
        /// </summary>
        readonly Parameter parameter = Parameter.getInstance();
        readonly StyleColors colors = new StyleColors(null);

        public ChartTests()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            // With AutoBackup on, opening a file writes a backup folder beside it (see
            // FileJobsTests.OpenBackup), which these tests do not want.
            parameter.AutoBackup = false;
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "test.weltatro");
            // newDataFile gets the password, the account name Giro, then the categories Salary,
            // Food and Fun that add() looks up by name.
            dm = newDataFile(file, "pwd", "Giro", "Salary", "Food", "Fun");
            account = dm.CurrentAccount;
            add("Pay", 900, "Salary", EntryKind.Income, new DateTime(2024, 2, 5));
            add("Lunch", 100, "Food", EntryKind.Expenditure, new DateTime(2024, 2, 8));
            add("Pay", 1000, "Salary", EntryKind.Income, new DateTime(2024, 3, 5));
            add("Dinner", 500, "Food", EntryKind.Expenditure, new DateTime(2024, 3, 10));
            add("Cinema", 250, "Fun", EntryKind.Expenditure, new DateTime(2024, 3, 20));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds an entry from the three default properties (name, amount and category id) and
        /// stores it in the current account; the NotNull check fails the constructor at once if the
        /// entry is refused.
        /// </summary>
        void add(string name, double amount, string category, EntryKind kind, DateTime date)
        {
            PropertyConfiguration pc = dm.PropertyConfiguration;
            List<Value> values = new List<Value> {
                new Value(name, pc.getDefaultProperty(DefaultPropertyKind.Name).Id),
                new Value(amount, pc.getDefaultProperty(DefaultPropertyKind.Amount).Id),
                new Value(account.getCategoryByName(category).Id, pc.getDefaultProperty(DefaultPropertyKind.Category).Id) };
            Assert.NotNull(account.addOrUpdateEntry(new SingleEntry(values, kind, dm) { Date = date }, true, false, null, null, EntryTransferType.None));
        }

        static double[] numbers(DataTable table)
        {
            // For a row holding "Food" and -500.0 this yields 500. OfType skips cells that are not
            // doubles, such as names and dates, and zero cells such as empty months are dropped.
            return table.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray).OfType<double>().Where(v => v != 0).Select(Math.Abs).ToArray();
        }

        [Fact]
        public void ChartTab_PaintsEveryChartOfTheMonthIn2DAnd3D()
        {
            var chartTab = new MyMicroBalance.UserInterface.UltraDiagram.UltraDiagramBase(false, parameter, dm, null);
            chartTab.setToDefault(colors, 0);
            UltraTabControl tabs = get<UltraTabControl>(chartTab, "mainTabControl");
            UltraChart chart = get<UltraChart>(chartTab, "ultraChartPanel");
            foreach (bool in3D in new[] { false, true })
            {
                get<UltraCheckEditor>(chartTab, "chbxShow3D").Checked = in3D;
                foreach (UltraTab tab in tabs.Tabs)
                {
                    tabs.SelectedTab = tab;
                    // Only March 2024 is charted, so February's Pay 900 must not appear in any
                    // tab, as the DoesNotContain check below proves.
                    chartTab.updateControl(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
                    Assert.Contains("2024", chart.TitleTop.Text);
                    // The 3D box must switch the chart type: in 3D the type's name contains 3D or
                    // is StackColumnChart, and in 2D it is neither.
                    Assert.Equal(in3D, chart.ChartType.ToString().Contains("3D") || chart.ChartType.ToString() == "StackColumnChart");
                    double[] values = numbers((DataTable)chart.DataSource);
                    // Tabs keyed with "ea" chart income against expenditure, so March's income Pay
                    // 1000 must appear. The other tabs chart categories, where Food in March
                    // totals the 500 of Dinner.
                    Assert.Contains(tab.Key.StartsWith("ea") ? 1000.0 : 500.0, values);
                    Assert.DoesNotContain(900.0, values);
                }
            }
        }

        [Fact]
        public void ChartTab_TitleShowsTheBalanceWithAndWithoutNegativeValues()
        {
            var chartTab = new MyMicroBalance.UserInterface.UltraDiagram.UltraDiagramBase(false, parameter, dm, null);
            chartTab.setToDefault(colors, 0);
            UltraTabControl tabs = get<UltraTabControl>(chartTab, "mainTabControl");
            UltraChart chart = get<UltraChart>(chartTab, "ultraChartPanel");
            // March balance: 1000 income minus 500 and 250 expenditure gives 250, shown with the
            // first currency symbol; the title must show it whether or not negative values are
            // drawn.
            string balance = "| " + new CurrencyClass(250.0, parameter.getFirstSymbol());
            foreach (string tab in new[] { "eabartab", "ealinetab" })
            {
                foreach (bool negative in new[] { false, true })
                {
                    tabs.SelectedTab = tabs.Tabs[tab];
                    get<UltraCheckEditor>(chartTab, "chbxShowNegativeValues").Checked = negative;
                    chartTab.updateControl(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
                    Assert.Contains(balance, chart.TitleTop.Text);
                }
            }
        }

        [Fact]
        public void ChartTab_WithoutLicenceLocksOnlyTheCategoryCharts()
        {
            var chartTab = new MyMicroBalance.UserInterface.UltraDiagram.UltraDiagramBase(false, parameter, dm, null);
            // Without a licence only the two income/expenditure tabs keep an enabled page; every
            // category tab is locked.
            chartTab.DeactivateLicenseKeyFunctions();
            UltraTabControl tabs = get<UltraTabControl>(chartTab, "mainTabControl");
            Assert.Equal(new[] { "eabartab", "ealinetab" }, tabs.Tabs.Where(tab => tab.TabPage.Enabled).Select(tab => tab.Key));
        }

        [Fact]
        public void YearDiagramV2_ShowsTheYearPerMonth()
        {
            using (var form = new UltraYearDiagramV2(dm, parameter, account.Id, 2024, colors))
            {
                UltraChart chart = get<UltraChart>(get<Control>(form, "diagram"), "ultraChartPanel");
                DataTable months = (DataTable)chart.DataSource;
                Assert.Equal(12, months.Rows.Count);
                // February's two amounts appear among the twelve monthly rows as 900 then 100, in
                // row order; the Where drops March's amounts.
                Assert.Equal(new[] { 900.0, 100.0 }, numbers(months).Where(v => v == 900 || v == 100));
            }
        }

        [Fact]
        public void YearStatisticsV2_ListsEveryMonthAndTheTotal()
        {
            using (var form = new YearOverviewStatisticsV2Form(dm, parameter, account.Id, 2024, colors))
            {
                DataGridView months = get<DataGridView>(form, "monthGrid");
                // There are twelve month rows plus one total row. The largest Income cell is the
                // year total 900 + 1000 = 1900, above either month.
                Assert.Equal(13, months.Rows.Count);
                Assert.Equal(1900.0, months.Rows.Cast<DataGridViewRow>().Max(row => (double)row.Cells["Income"].Value));
            }
        }
    }
}
