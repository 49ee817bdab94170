/*
 * Checks the diagram, chart, statistics-list and month-printout code against a small data file
 * built fresh for each test. The constructor loads the English dictionary, turns automatic backup
 * off, creates the file in a unique temporary directory and books three March 2024 entries through
 * add, and Dispose deletes that directory. The diagram tests draw into a Panel's background bitmap
 * and measure bars by colour with barHeights and the red, green and blue pixel tests, so they
 * compare heights relative to each other instead of fixed pixel counts. The other tests read the
 * chart's bound DataTable, the list items or the text the document printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Diagram;
using MyMicroBalance.Function.Diagram.UltraDiagram;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.Print;
using MyMicroBalance.UserInterface.Statistics;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// Diagrams, chart tables, statistics lists and the month printout, on a data file
    /// holding March 2024: income Pay 1000 (Salary), expenditures Dinner 500 (Food) and Cinema 250 (Fun).
    /// </summary>
    public class DiagramTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the Guid gives each test its own
        /// directory and file.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmb-diagram-" + Guid.NewGuid().ToString("N"));
        readonly Datamodel dm;
        readonly Account account;
        /// <summary>
        /// The same parameter object is handed to every diagram, controller and list below; the
        /// constructor switches its AutoBackup off before the data file is created.
        /// </summary>
        readonly Parameter parameter = Parameter.getInstance();
        readonly StyleColors colors = new StyleColors(null);
        /// <summary>
        /// The range passed to the diagrams; the entries fall on days 5, 10 and 20, all inside it.
        /// </summary>
        static readonly DateTime March = new DateTime(2024, 3, 1), MarchEnd = new DateTime(2024, 3, 31);

        public DiagramTests()
        {
            // The dictionary has to be loaded before any test compares texts from
            // Dictionary.getWord, such as the chart's bottom title.
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Dictionary.loadLanguage("en");
            ExceptionHandler.getInstance().Output = ExceptionOutput.Console;
            parameter.AutoBackup = false;
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "test.weltatro");
            dm = newDataFile(file, "pwd", "Giro", "Salary", "Food", "Fun");
            account = dm.CurrentAccount;
            // Distinct pure colours let barHeights tell the Food bar (blue) from the Fun bar
            // (red); Salary keeps no colour, which the second test relies on.
            account.getCategoryByName("Food").Color = Color.Blue;
            account.getCategoryByName("Fun").Color = Color.Red;
            // The amounts halve at each step, 1000, 500 and 250, which is the 2:1 ratio the height
            // assertions check.
            add("Pay", 1000, "Salary", EntryKind.Income, 5);
            add("Dinner", 500, "Food", EntryKind.Expenditure, 10);
            add("Cinema", 250, "Fun", EntryKind.Expenditure, 20);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        void add(string name, double amount, string category, EntryKind kind, int day)
        {
            // Each Value pairs a datum with the id of a default property: the name, the amount and
            // the category's id.
            PropertyConfiguration pc = dm.PropertyConfiguration;
            List<Value> values = new List<Value> {
                new Value(name, pc.getDefaultProperty(DefaultPropertyKind.Name).Id),
                new Value(amount, pc.getDefaultProperty(DefaultPropertyKind.Amount).Id),
                new Value(account.getCategoryByName(category).Id, pc.getDefaultProperty(DefaultPropertyKind.Category).Id) };
            SingleEntry entry = new SingleEntry(values, kind, dm) { Date = new DateTime(2024, 3, day) };
            // The test stops here if the entry could not be booked, that is if the call returns
            // null.
            Assert.NotNull(account.addOrUpdateEntry(entry, true, false, null, null, EntryTransferType.None));
        }

        /// <summary>
        /// The heights of the bars of one colour in the panel's picture, left to right.
        /// </summary>
        static List<int> barHeights(Panel panel, Func<Color, bool> isBarColor)
        {
            // The cast expects drawDiagram to have left a Bitmap as the panel's background.
            Bitmap bitmap = (Bitmap)panel.BackgroundImage;
            List<int> heights = new List<int>();
            int bar = 0;
            for (int x = 0; x < bitmap.Width; x++)
            {
                // Counts the matching pixels of one column; a bar's height is the largest such
                // count over its columns.
                int count = 0;
                for (int y = 0; y < bitmap.Height; y++)
                {
                    count += isBarColor(bitmap.GetPixel(x, y)) ? 1 : 0;
                }
                bar = Math.Max(bar, count);
                // A column with no match closes the bar under way, and the last column closes one
                // touching the right edge; for column counts 0, 40, 42, 0, 20 the result is [42,
                // 20]. Two bars with no gap between them would be counted as one.
                if ((count == 0 || x == bitmap.Width - 1) && bar > 0)
                {
                    heights.Add(bar);
                    bar = 0;
                }
            }
            return heights;
        }

        /// <summary>
        /// A pixel matches only when its own channel is bright and beats both others by a clear
        /// margin, so white, grey and black pixels, whose channels are close, never count.
        /// </summary>
        static bool red(Color c) { return c.R > 150 && c.R - c.G > 60 && c.R - c.B > 60; }
        static bool green(Color c) { return c.G > 90 && c.G - c.R > 40 && c.G - c.B > 40; }
        static bool blue(Color c) { return c.B > 150 && c.B - c.R > 60 && c.B - c.G > 60; }

        [Fact]
        public void MonthAndCategoryDiagrams_PaintBarsWhoseHeightsFollowTheAmounts()
        {
            // Heights are pixel counts on this 800 by 400 picture, hence the three-pixel tolerance
            // on each ratio below.
            Panel panel = new Panel { Width = 800, Height = 400 };
            new MonthlyIncomeExpendituresDiagram(colors, panel, parameter, DiagramType.BarChart, DiagramValueSource.IncomeNExpenditures,
                March, MarchEnd, false, false, false, dm).drawDiagram();
            // Single also asserts that exactly one green bar was drawn.
            int income = barHeights(panel, green).Single();
            List<int> expenditures = barHeights(panel, red);
            Assert.Equal(2, expenditures.Count);
            // The income bar must be about twice the first red bar, and that one about twice the
            // second, matching 1000, 500 and 250.
            Assert.InRange(income, 2 * expenditures[0] - 3, 2 * expenditures[0] + 3);
            Assert.InRange(expenditures[0], 2 * expenditures[1] - 3, 2 * expenditures[1] + 3);

            panel = new Panel { Width = 800, Height = 400 };
            new CategoriesByCategoryDiagram(colors, panel, parameter, DiagramType.BarChart, DiagramValueSource.Expenditures,
                March, MarchEnd, account.getAllCategories(), true, false, false, false, dm).drawDiagram();
            // Food (500) is expected at about twice the height of Fun (250).
            int food = barHeights(panel, blue).Single(), fun = barHeights(panel, red).Single();
            Assert.InRange(food, 2 * fun - 3, 2 * fun + 3);
        }

        [Fact]
        public void CategoryDiagrams_PaintACategoryWithoutColourVisibly()
        {
            // Salary, the only income category, was given no colour.
            Panel pie = new Panel { Width = 800, Height = 400 }, days = new Panel { Width = 800, Height = 400 };
            new CategoriesByCategoryDiagram(colors, pie, parameter, DiagramType.PieChart, DiagramValueSource.Income,
                March, MarchEnd, account.getAllCategories(), true, false, false, false, dm).drawDiagram();
            new CategoriesByDayDiagram(colors, days, parameter, DiagramValueSource.Income,
                March, MarchEnd, account.getAllCategories(), true, false, false, dm).drawDiagram();
            foreach (Panel panel in new[] { pie, days })
            {
                // The test uses the spread between a pixel's strongest and weakest channel, so a
                // pixel counts whatever its hue and the test only fails when Salary is drawn in
                // white, grey or black.
                Assert.NotEmpty(barHeights(panel, c => Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 60));
            }
        }

        [Fact]
        public void ChartControlers_BindTablesWithTheTotalsPerMonthAndPerCategory()
        {
            UltraChart chart = new UltraChart();
            UltraDiagramSettings settings = new UltraDiagramSettings
            {
                TimeRangeStartTime = new DateTime(2024, 1, 1),
                TimeRangeEndTime = new DateTime(2024, 12, 31),
                DiagramValueSource = DiagramValueSource.IncomeNExpenditures,
                ShowNegativeValues = true
            };
            // paintDiagram leaves a DataTable as the chart's DataSource, read back below.
            new UltraMonthlyInEx2DBarChartControler(true, parameter, dm).paintDiagram(chart, settings);
            DataTable months = (DataTable)chart.DataSource;
            // A January to December range gives one row per month.
            Assert.Equal(12, months.Rows.Count);
            // Rows are zero-based, so index 2 is March, and month index 2 gives its label.
            DataRow march = months.Rows[2];
            Assert.Equal(MonthOperations.getLocalizedMonthString(2), march[0]);
            // Income is 1000 and expenditures -750, the sum of 500 and 250, with
            // ShowNegativeValues set.
            Assert.Equal(new object[] { 1000.0, -750.0 }, new[] { march[1], march[2] });
            // April has no entries yet still holds a row with the double 0.0.
            Assert.Equal(0.0, months.Rows[3][1]);

            settings.TimeRangeStartTime = March;
            settings.TimeRangeEndTime = MarchEnd;
            settings.DiagramValueSource = DiagramValueSource.Expenditures;
            settings.CategoryList = account.getAllCategories();
            new UltraMonthlyCategory2DBarChartControler(false, parameter, dm).paintDiagram(chart, settings);
            DataTable categories = (DataTable)chart.DataSource;
            // The rows are sorted before comparing, so the order in which the controller adds
            // categories does not matter.
            Assert.Equal(new[] { "Food:500", "Fun:250" },
                categories.Rows.Cast<DataRow>().Select(row => row[0] + ":" + row[1]).OrderBy(s => s));

            // With the Y description off, the bottom title shown for the bars' amounts names them.
            settings.ShowYAxesDescription = false;
            // A fresh chart keeps the titles set by the previous paint from affecting what is
            // checked.
            new UltraMonthlyCategory2DBarChartControler(false, parameter, dm).paintDiagram(chart = new UltraChart(), settings);
            Assert.True(chart.TitleBottom.Visible && !chart.TitleLeft.Visible);
            Assert.Equal(Dictionary.getWord("amount"), chart.TitleBottom.Text);
        }

        [Fact]
        public void StatisticsLists_HoldARowPerCategoryAndPerMonth()
        {
            // Both list types are looked up by full name, built with Activator from a panel, the
            // parameter and the model, and their show methods are called by name.
            Type historyType = typeof(StatisticsListView).Assembly.GetType("MyMicroBalance.UserInterface.Statistics.YearlyCategoryHistoryListView");
            StatisticsListView history = (StatisticsListView)Activator.CreateInstance(historyType, new Panel(), parameter, dm);
            historyType.GetMethod("showCurrentYearStatistics").Invoke(history,
                new object[] { 2024, true, false, Color.White, ColorizeCategories.ColorizeNone, 0, SortOrder.Ascending });
            // Amounts in the lists carry the first currency symbol after a space.
            string symbol = " " + parameter.getFirstSymbol();
            // Maps each row's text to its fourth column; ToDictionary throws if two rows share a
            // text.
            Dictionary<string, string> march = history.Items.Cast<ListViewItem>().ToDictionary(item => item.Text, item => item.SubItems[3].Text);
            // Food is expected as an expenditure of -500 and Salary as income of 1000, each in the
            // user's number format.
            Assert.Equal(AmountLocalisation.convertDoubleToUserLocalisation(-500) + symbol, march.Single(row => row.Key.Contains("Food")).Value);
            Assert.Equal(AmountLocalisation.convertDoubleToUserLocalisation(1000) + symbol, march.Single(row => row.Key.Contains("Salary")).Value);

            Type kpisType = historyType.Assembly.GetType("MyMicroBalance.UserInterface.Statistics.MonthlyKpis");
            StatisticsListView kpis = (StatisticsListView)Activator.CreateInstance(kpisType, new Panel(), parameter, dm);
            kpisType.GetMethod("showCurrentStatistics").Invoke(kpis, new object[] { 2024, Color.White, -1, SortOrder.None });
            // Index 2 is again March.
            Assert.Equal(13, kpis.Items.Count);
            ListViewItem marchKpis = kpis.Items[2];
            // Only the absolute values are compared, with the symbol and a leading minus stripped:
            // income 1000, expenditures 750 and 250, the difference of the two.
            Assert.Equal(new[] { 1000.0, -750.0, 250.0 }.Select(v => AmountLocalisation.convertDoubleToUserLocalisation(Math.Abs(v))),
                marchKpis.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(3).Select(s => s.Text.Replace(symbol, "").TrimStart('-')));
        }

        [Fact]
        public void MonthDocument_RendersAPageHoldingTheMonthsEntries()
        {
            // The document covers only month 3 of 2024.
            WELTATRODocument document = new WELTATRODocumentCreator(parameter, dm).createFullMyMicroBalance(new[] { 3 }, StringAlignment.Near, colors, 2024);
            // No printer is installed here, so the page is rendered as the print preview would: the
            // document's own print events draw into a page-sized picture.
            using (Bitmap picture = new Bitmap(850, 1100))
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                // OnBeginPrint and OnPrintPage are protected members of PrintDocument, so they are
                // reached by reflection; BeginPrint is called first, as the print controller
                // would.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(PrintDocument).GetMethod("OnBeginPrint", flags).Invoke(document, new object[] { new PrintEventArgs() });
                // Margin bounds of 750 by 1000 at offset 50 sit inside an 850 by 1100 page, the
                // bitmap's size; no page settings are passed.
                typeof(PrintDocument).GetMethod("OnPrintPage", flags).Invoke(document, new object[] {
                    new PrintPageEventArgs(graphics, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), null) });
            }
            // The text recorded for page 0 must name all three entries, the account and the Cinema
            // amount.
            string page = document.getPrintedText(0);
            foreach (string text in new[] { "Pay", "Dinner", "Cinema", "Giro", AmountLocalisation.convertDoubleToUserLocalisation(250) })
            {
                Assert.Contains(text, page);
            }
        }
    }
}
