/*
 * Builds print documents for the current account: monthly earnings and expenditure reports, a
 * single current month, search results, a diagram page, statistics pages and the table-based year
 * statistics document. Each WELTATRODocument builder creates a document from the style colors,
 * year, current account name and Parameter, then appends titles, list views, boxed text lists,
 * spaces and images in print order. Builders that depend on print options first call
 * getIndividualParameter, which copies those options from the shared Parameter into this object's
 * fields. The monthly report also builds and fills its own list views through
 * createEmptyWELTATROListView and the ListViews helper. Most builders catch exceptions, log them
 * and return the document as far as it was built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Linq;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram;
using MyMicroBalance.Function.Error;
using SOLVARA.Languages;
using MyMicroBalance.Function.Print.PrintObjects;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.UserInterface;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.Statistics;


namespace MyMicroBalance.Function.Print
{
    /// <summary>
    /// This class is used to create the overview print documents, used to print an overview
    /// of an account, which contains multiple MonthStatistick objects.
    /// </summary>
    public class WELTATRODocumentCreator
    {
        private Parameter objParameter;
        private ExceptionHandler exceptionHandler;
        private ListViews listViewFiller;
        private Datamodel.Datamodel datamodel;

        private int listViewColumToSort = 0;
        private SortOrder listViewColumnSortOrder = SortOrder.Ascending;
        /// <summary>
        /// Defaults for the display and print options; getIndividualParameter overwrites them from
        /// Parameter at the start of each builder that calls it, so these values only matter before
        /// the first such call.
        /// </summary>
        private bool showMonthDiag, showIncome = true, showOutcome = true,
                     showSaldoInOut = true, showFullSaldo = true, showCarriedAmount = true;
        private bool printListViewAscend = true, printBarChart = true;
        private int printListViewSortingID;
        private bool optimizeForBWPrint = false;
        private bool colorizeSaldi = true;
        private bool printDiagramBackground = true;
        private bool printYearOverviewSaldi = true;
        private bool printCountAndAverage = true;
        private bool printFixAndVariable = true;

        public WELTATRODocumentCreator(Parameter parameter, Datamodel.Datamodel datamodel)
        {
            this.objParameter = parameter;
            this.datamodel = datamodel;

            // One ListViews helper serves every document made by this creator; it fills the
            // monthly income and expenditure lists and attaches their sorters.
            this.listViewFiller = new ListViews(objParameter, this.datamodel);
        }

        /// <summary>
        /// Builds the table-based year statistics document. The header is the account names and a
        /// dash, then the localized label and the year; with accountNames "Main" it reads "Main -
        /// &lt;label&gt; &lt;year&gt;", and with null or empty names it starts at the label.
        /// Without style colors the table background falls back to light gray, otherwise the list
        /// background of the current style number is used.
        /// </summary>
        public YearStatisticsPrintDocument createYearStatisticsV2Document(string title, string scope, string accountNames,
            int year, IEnumerable<YearStatisticsPrintTable> tables, StyleColors colors)
        {
            string header = (string.IsNullOrEmpty(accountNames) ? string.Empty : accountNames + " - ")
                + Dictionary.getWord("earningsexpendituresDP") + " " + year.ToString();
            Color listViewBackground = colors == null ? Color.LightGray : colors.listViewBack[objParameter.getStyleNumber()];

            return new YearStatisticsPrintDocument(title, scope, Dictionary.getWord("page"), tables,
                objParameter, header, listViewBackground);
        }

        /// <summary>
        /// Creates a list view with a leading date column followed by one column per visible
        /// property, in PropertyConfiguration order, and attaches a sorter on columnToSort with
        /// sortOrder. Hidden properties get no column, so column indexes count only the date column
        /// and the visible properties.
        /// </summary>
        public WELTATROListView createEmptyWELTATROListView(int columnToSort, SortOrder sortOrder)
        {
            WELTATROListView listView = new WELTATROListView(datamodel);
            string[] columnNames = datamodel.getColumnHeaders();

            int simplePropertyId = -99999;
            string simplePropertyName = "TempDateProperty";
            ArrayList columnSortIds = new ArrayList();

            ColumnHeader columnHeader;

            columnHeader = new ColumnHeader();
            {
                //Set Date-Column
                columnHeader.Name = Dictionary.getWord("date");
                columnHeader.Text = Dictionary.getWord("date");
                // The date column's tag is a temporary SimpleProperty named TempDateProperty;
                // createFullMyMicroBalance passes this same name to colorizeListViewItems, so both
                // places must use the same string.
                columnHeader.Tag = new SimpleProperty(simplePropertyName, DateTime.Now, PropertyKind.IndividualProperty,
                    0, SimplePropertyKind.DateTime, datamodel);
                listView.Columns.Add(columnHeader);
                columnSortIds.Add(simplePropertyId);

                for (int i = 0; i < datamodel.PropertyConfiguration.AllPropertiesList.Count; i++)
                {
                    // A header object is created for every property, but it is only added to the
                    // view when the property is visible.
                    columnHeader = new ColumnHeader();
                    if (datamodel.PropertyConfiguration.AllPropertiesList[i].Visible)
                    {
                        columnHeader.Name = datamodel.PropertyConfiguration.AllPropertiesList[i].Name;
                        columnHeader.Text = datamodel.PropertyConfiguration.AllPropertiesList[i].Name;
                        //Tag is object
                        columnHeader.Tag = datamodel.PropertyConfiguration.AllPropertiesList[i];
                        listView.Columns.Add(columnHeader);
                        columnSortIds.Add(datamodel.PropertyConfiguration.AllPropertiesList[i].Id);
                    }
                }
            }

            // initiateListViewSorter works on parallel arrays and lists, so this single view is
            // wrapped in one-element collections: index 0 of each holds the view, its sorter slot,
            // its sort column and its sort order.
            ListView[] listViewArray = new ListView[1];
            ListViewColumnSorter[] listViewSorterArray = new ListViewColumnSorter[listViewArray.Length];
            ArrayList columnToSortArray = new ArrayList();
            columnToSortArray.Add(columnToSort);

            ArrayList columnSortOrderArray = new ArrayList();
            columnSortOrderArray.Add(sortOrder);

            listViewArray[0] = listView;
            this.listViewFiller.initiateListViewSorter(listViewArray, listViewSorterArray, columnToSortArray, columnSortOrderArray);

            return listView;
        }

        /// <summary>
        /// Creates an WELTATRODocument which contains the data for the full MonthStatistics.
        /// This means that both ListViews, all Sums of the received and spend and the balance is printed.
        /// </summary>
        /// <returns>Returns the created WELTATRODocument.</returns>
        public WELTATRODocument createFullMyMicroBalance(int[] monthsToPrint, StringAlignment align, StyleColors sC, int yearNumber)
        {
            // Options are refreshed first, because every show and print flag read below comes from
            // the fields this call sets.
            getIndividualParameter();

            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);

            WELTATROListView incomeLvw, outcomeLvw;

            DateTime firstDayOfMonth, lastDayOfMonth;

            int currentMonth = 0;

            int numberOfEntries = 0;
            // Sums keep the sign of the list entries; expenditures are handled as negative values,
            // which is why they are multiplied by -1 for display and simply added to income for
            // the balance.
            double incomeSum = 0.0, incomeVariableAmount = 0.0, outcomeSum = 0.0;
            double outcomeVariableAmount = 0.0, incomeFixAmount = 0.0, outcomeFixAmount = 0.0;

            // The earnings and expenditures titles are created once and the same objects are added
            // for every printed month; connectToNextObject links each title to the object added
            // right after it.
            PrintableSubSubTitle pt_earnings = new PrintableSubSubTitle(Dictionary.getWord("earnings"), align);
            pt_earnings.connectToNextObject = true;
            PrintableSubSubTitle pt_expenditures = new PrintableSubSubTitle(Dictionary.getWord("expenditures"), align);
            pt_expenditures.connectToNextObject = true;

            try
            {
                // Each entry of monthsToPrint is a month number from 1 to 12 of yearNumber; an
                // out-of-range value makes the DateTime constructor throw, the catch below ends
                // the loop, and the months already added stay in the returned document.
                for (int j = 0; j < monthsToPrint.Length; j++)
                {
                    currentMonth = monthsToPrint[j];

                    firstDayOfMonth = new DateTime(yearNumber, currentMonth, 1);
                    lastDayOfMonth = new DateTime(yearNumber, currentMonth, DateTime.DaysInMonth(yearNumber, currentMonth));

                    // getLocalizedMonthString takes a zero-based index, hence currentMonth - 1.
                    PrintableSubtitleUnderlined pt_subTitle = new PrintableSubtitleUnderlined(
                        MonthOperations.getLocalizedMonthString(currentMonth - 1) + " " + yearNumber.ToString(), align);
                    pt_subTitle.connectToNextObject = true;

                    PrintableTextList ptl_receives = new PrintableTextList();
                    PrintableTextList ptl_spends = new PrintableTextList();
                    PrintableTextList ptl_balance = new PrintableTextList();

                    // The print sort direction follows PrintListViewAscend, and both lists sort on
                    // the same column from getPrintListViewSortingID.
                    SortOrder order = SortOrder.Ascending;
                    if (!this.printListViewAscend)
                    {
                        order = SortOrder.Descending;
                    }

                    // Fresh list views are created for every month, so rows from one month never
                    // carry over into the next.
                    incomeLvw = createEmptyWELTATROListView(printListViewSortingID, order);
                    outcomeLvw = createEmptyWELTATROListView(printListViewSortingID, order);

                    // Fills both lists with entries of this month, from the first day to the last
                    // day given by DaysInMonth (month 2 of a leap year ends on the 29th);
                    // showCarriedAmount is passed through to the filler.
                    this.listViewFiller.updateIncomeOutcomeListViews(incomeLvw, outcomeLvw, new DateTime(yearNumber, currentMonth, 1), new DateTime(yearNumber, currentMonth, DateTime.DaysInMonth(yearNumber, currentMonth)), null, showCarriedAmount);

                    // Rows are colored with the current style's list background; the date column
                    // is found by the TempDateProperty name set in createEmptyWELTATROListView.
                    incomeLvw.colorizeListViewItems("TempDateProperty", sC.listViewBack[objParameter.getStyleNumber()], 1, false, objParameter.ColorizeCategories);
                    outcomeLvw.colorizeListViewItems("TempDateProperty", sC.listViewBack[objParameter.getStyleNumber()], 1, false, objParameter.ColorizeCategories);
                    incomeSum = incomeLvw.sumAllEntries();
                    incomeVariableAmount = incomeLvw.sumAllVariableEntries();

                    // The fixed part is whatever is not variable: income 1500 with 400 variable
                    // gives 1100 fixed.
                    incomeFixAmount = incomeSum - incomeVariableAmount;

                    outcomeSum = outcomeLvw.sumAllEntries();
                    outcomeVariableAmount = outcomeLvw.sumAllVariableEntries();

                    outcomeFixAmount = outcomeSum - outcomeVariableAmount;

                    // The month subtitle is only printed when at least one of the two lists is.
                    if (showIncome || showOutcome)
                    {
                        weltatroDoc.addPrintableText(pt_subTitle);
                    }

                    if (showIncome)
                    {
                        weltatroDoc.addPrintableText(pt_earnings);
                        weltatroDoc.addListView(incomeLvw);

                        if (showSaldoInOut)
                        {
                            // The average divides the sum by the number of rows in the list, e.g.
                            // 1500 over 3 entries prints 500 followed by the first currency
                            // symbol.
                            ptl_receives.add(new PrintableText(Dictionary.getWord("numberofentriesDP") + " " + incomeLvw.Items.Count.ToString() + " / " + Dictionary.getWord("averageDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeSum / incomeLvw.Items.Count) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                            ptl_receives.add(new PrintableText(Dictionary.getWord("variableDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeVariableAmount) + " " + objParameter.getFirstSymbol() + " / " + Dictionary.getWord("fixDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeFixAmount) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                            ptl_receives.add(new PrintableSubSubTitle(Dictionary.getWord("totalearningsDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeSum) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                            ptl_receives.paintRectangle = true;
                            weltatroDoc.addPrintableTextList(ptl_receives);
                        }

                        weltatroDoc.addSpace(10);
                    }

                    if (showOutcome)
                    {
                        weltatroDoc.addPrintableText(pt_expenditures);
                        weltatroDoc.addListView(outcomeLvw);

                        if (showSaldoInOut)
                        {
                            // Expenditure figures are negated for display: a sum of -900 over 3
                            // entries prints an average of 300 and a total of 900.
                            ptl_spends.add(new PrintableText(Dictionary.getWord("numberofentriesDP") + " " + outcomeLvw.Items.Count.ToString() + " / " + Dictionary.getWord("averageDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation((outcomeSum / outcomeLvw.Items.Count) * -1) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                            ptl_spends.add(new PrintableText(Dictionary.getWord("variableDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(outcomeVariableAmount * -1) + " " + objParameter.getFirstSymbol() + " / " + Dictionary.getWord("fixDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(outcomeFixAmount * -1) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                            ptl_spends.add(new PrintableSubSubTitle(Dictionary.getWord("totalexpendituresDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(outcomeSum * -1) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                            ptl_spends.paintRectangle = true;
                            weltatroDoc.addPrintableTextList(ptl_spends);
                        }

  
                        weltatroDoc.addSpace(10);
                    }

                    // The balance is income plus the negative expenditure sum, so 1500 and -900
                    // give 600, printed with the green coloration from createFinalSaldo.
                    if (showFullSaldo)
                    {
                        ptl_balance.paintRectangle = true;
                        ptl_balance.add(new PrintableSubSubTitle(Dictionary.getWord("balance") + " " + MonthOperations.getLocalizedMonthString(currentMonth - 1) + " " + yearNumber.ToString() + ": ", StringAlignment.Center));
                        ptl_balance.add(createFinalSaldo(incomeSum + outcomeSum, objParameter.getFirstSymbol(), this.optimizeForBWPrint, this.colorizeSaldi));
                        weltatroDoc.addPrintableTextList(ptl_balance);
                        weltatroDoc.addSpace(10);
                    }

                    if (showMonthDiag)
                    {
                        // A diagram is only added when at least one list has two or more entries;
                        // with one row or none in both lists it is skipped.
                        if (incomeLvw.Items.Count > 1 || outcomeLvw.Items.Count > 1)
                        {
                            weltatroDoc.addGraphics(createDiagram(sC, currentMonth, yearNumber, printBarChart,objParameter.PrintAlsoNegativeDiagramSide, objParameter.PrintDiagramGrid)); 
                            weltatroDoc.addSpace(10);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured while creating a full MyMicroBalance document: " + ex.ToString());
            }

            return weltatroDoc;
        }

        /// <summary>
        /// Builds a one-month document from lists the caller has already filled, always printing
        /// both lists, both summary boxes and the balance; of the options read by
        /// getIndividualParameter only optimizeForBWPrint and colorizeSaldi affect this document.
        /// </summary>
        public WELTATRODocument createCurrentMonthDocument(WELTATROListView incomeLvw, WELTATROListView outcomeLvw, string currentMonthName, StringAlignment align, StyleColors sC, int yearNumber)
        {
            getIndividualParameter();

            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);

            double incomeSum = 0.0, outcomeSum = 0.0;
            double incomeVariableAmount = 0.0, outcomeVariableAmount = 0.0, incomeFixAmount = 0.0, outcomeFixAmount = 0.0;

            try
            {
                PrintableSubSubTitle pt_receives = new PrintableSubSubTitle(Dictionary.getWord("earnings"), align);
                pt_receives.connectToNextObject = true;
                PrintableSubSubTitle pt_spends = new PrintableSubSubTitle(Dictionary.getWord("expenditures"), align);
                pt_spends.connectToNextObject = true;

                // currentMonthName is converted to its month number, and the title uses the
                // localized name at index number - 1 together with yearNumber.
                PrintableSubtitleUnderlined pt_subTitle = new PrintableSubtitleUnderlined(MonthOperations.getLocalizedMonthString(MonthOperations.getMonthNumber(currentMonthName) - 1) + " " + yearNumber.ToString(), align);
                pt_subTitle.connectToNextObject = true;

                PrintableTextList ptlIncome = new PrintableTextList();
                PrintableTextList ptlOutcome = new PrintableTextList();
                PrintableTextList ptlBalance = new PrintableTextList();


                weltatroDoc.addPrintableText(pt_subTitle);
                weltatroDoc.addPrintableText(pt_receives);
                weltatroDoc.addListView(incomeLvw);

                incomeSum = incomeLvw.sumAllEntries();
                incomeVariableAmount = incomeLvw.sumAllVariableEntries();
                incomeFixAmount = incomeSum - incomeVariableAmount;

                ptlIncome.add(new PrintableText(Dictionary.getWord("numberofentriesDP") + " " + incomeLvw.Items.Count.ToString() + " / " + Dictionary.getWord("averageDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeSum / incomeLvw.Items.Count) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlIncome.add(new PrintableText(Dictionary.getWord("variableDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeVariableAmount) + " " + objParameter.getFirstSymbol() + " / " + Dictionary.getWord("fixDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeFixAmount) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlIncome.add(new PrintableSubSubTitle(Dictionary.getWord("totalearningsDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(incomeSum) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlIncome.paintRectangle = true;
                weltatroDoc.addPrintableTextList(ptlIncome);

                weltatroDoc.addSpace(10);
                weltatroDoc.addPrintableText(pt_spends);
                weltatroDoc.addListView(outcomeLvw);

                outcomeSum = outcomeLvw.sumAllEntries();
                outcomeVariableAmount = outcomeLvw.sumAllVariableEntries();
                outcomeFixAmount = outcomeSum - outcomeVariableAmount;

                ptlOutcome.add(new PrintableText(Dictionary.getWord("numberofentriesDP") + " " + outcomeLvw.Items.Count.ToString() + " / " + Dictionary.getWord("averageDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation((outcomeSum / outcomeLvw.Items.Count) * -1) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlOutcome.add(new PrintableText(Dictionary.getWord("variableDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(outcomeVariableAmount * -1) + " " + objParameter.getFirstSymbol() + " / " + Dictionary.getWord("fixDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(outcomeFixAmount * -1) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlOutcome.add(new PrintableSubSubTitle(Dictionary.getWord("totalexpendituresDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(outcomeSum * -1) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlOutcome.paintRectangle = true;
                weltatroDoc.addPrintableTextList(ptlOutcome);

                weltatroDoc.addSpace(10);
                ptlBalance.paintRectangle = true;
                ptlBalance.add(new PrintableSubSubTitle(Dictionary.getWord("balance") + " " + MonthOperations.getLocalizedMonthString(MonthOperations.getMonthNumber(currentMonthName) - 1) + " " + yearNumber.ToString() + ": ", StringAlignment.Center));
                // As in the monthly report, the balance is income plus the negative expenditure
                // sum.
                ptlBalance.add(createFinalSaldo(incomeSum + outcomeSum, objParameter.getFirstSymbol(), this.optimizeForBWPrint, this.colorizeSaldi));
                weltatroDoc.addPrintableTextList(ptlBalance);
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An exception occured while creating an income outcome WELTATRODocument: "+ex.ToString());
            }

            return weltatroDoc;
        }

        /// <summary>
        /// Formats an amount as a centered title with the currency symbol. The color is picked by
        /// sign, light green for zero or more and red below zero, but it is only painted when
        /// saldiColors is set and blackWhite is not; e.g. -20 with both flags true stays uncolored
        /// even though red is stored.
        /// </summary>
        private PrintableText createFinalSaldo(double amount, string currencySymbol, bool blackWhite, bool saldiColors)
        {
            PrintableTitle pt = new PrintableTitle(AmountLocalisation.convertDoubleToUserLocalisation(amount) + " " + currencySymbol, StringAlignment.Center);
            
            //black/white print -> no coloration
            if (saldiColors && !blackWhite)
            {
                pt.paintSpecialColoration = true;
            }

            if (amount >= 0)
            {
                pt.setSpecialColoration1(Color.LightGreen);
            }
            else
            {
                pt.setSpecialColoration1(Color.Red);
            }
            return pt;
        }

        /// <summary>
        /// Wraps an image rendered elsewhere as the sole content of a document.
        /// </summary>
        public WELTATRODocument createDiagramDocument(StyleColors sC, int yearNumber, Image pic,bool horizontal)
        {

            getIndividualParameter();

            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);
            weltatroDoc.addGraphics(pic);
            return weltatroDoc;
        }

        /// <summary>
        /// Prints the given result list with one summary box holding entry count, average and
        /// total; sums keep their sign, so income and expenditures net out: entries of 100 and -40
        /// give a total of 60 and an average of 30.
        /// </summary>
        public WELTATRODocument createSearchDocument(WELTATROListView lvw, StyleColors sC, int yearNumber, StringAlignment align)
        {
            getIndividualParameter();

            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);

            double sumAll = 0.0;

            try
            {
                PrintableSubSubTitle pt_search = new PrintableSubSubTitle(Dictionary.getWord("searchresults")+":", align);

                PrintableTextList ptlIncome = new PrintableTextList();
                PrintableTextList ptlOutcome = new PrintableTextList();


                weltatroDoc.addPrintableText(pt_search);
                weltatroDoc.addListView(lvw);

                sumAll = lvw.sumAllEntries();

                ptlIncome.add(new PrintableText(Dictionary.getWord("numberofentriesDP") + " " + lvw.Items.Count.ToString() + " / " + Dictionary.getWord("averageDP") + " " + AmountLocalisation.convertDoubleToUserLocalisation(sumAll / lvw.Items.Count) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlIncome.add(new PrintableSubSubTitle(Dictionary.getWord("total") + ": " + AmountLocalisation.convertDoubleToUserLocalisation(sumAll) + " " + objParameter.getFirstSymbol(), StringAlignment.Center));
                ptlIncome.paintRectangle = true;
                weltatroDoc.addPrintableTextList(ptlIncome);

            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured while creating a search results document: "+ex.ToString());
            }
            return weltatroDoc;
        }

        /// <summary>
        /// Renders the income and expenditure diagram of one month onto an 800x400 panel that is
        /// never shown, and returns the panel's BackgroundImage after drawDiagram has run.
        /// </summary>
        private Image createDiagram(StyleColors styleColors, int month, int yearNumber, bool barChart,bool showNegativeSide, bool showGrid)
        {

            Panel pnl = null;
            try
            {
                pnl = new Panel();
                pnl.Width = 800;
                pnl.Height = 400;
                DateTime start = new DateTime(yearNumber, month, 1);
                DateTime end = new DateTime(yearNumber, month, DateTime.DaysInMonth(yearNumber, month));
                // barChart true selects BarChart, false selects LineChart.
                DiagramType diaType = DiagramType.BarChart;
                if (barChart)
                {
                    diaType = DiagramType.BarChart;
                }
                else
                {
                    diaType = DiagramType.LineChart;
                }
                // The range covers the whole month, and showCarriedAmount is the value from the
                // last getIndividualParameter call.
                Diagram.Diagram dia = new MonthlyIncomeExpendituresDiagram(styleColors, pnl, objParameter, diaType, DiagramValueSource.IncomeNExpenditures, start, end, showNegativeSide, showGrid, showCarriedAmount, this.datamodel);
                dia.drawDiagram();

            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured while trying to create an diagram: " + ex.ToString());
            }

            return pnl.BackgroundImage;
        }

        /// <summary>
        /// Copies the display and print options from the shared Parameter into fields, so each
        /// document uses the settings current when it was started, not those at construction time.
        /// </summary>
        private void getIndividualParameter()
        {
            try
            {
                showCarriedAmount = objParameter.ShowCarriedAmount;
                showFullSaldo = objParameter.ShowFullSaldo;
                showIncome = objParameter.ShowIncome;
                showMonthDiag = objParameter.ShowMonthDiag;
                showOutcome = objParameter.ShowOutcome;
                showSaldoInOut = objParameter.ShowSaldoInOut;

                printBarChart = objParameter.PrintBarChart;
                printListViewAscend = objParameter.PrintListViewAscend;
                printListViewSortingID = objParameter.getPrintListViewSortingID();

                optimizeForBWPrint = objParameter.OptimizeForBWPrint;
                colorizeSaldi = objParameter.ColorizeSaldi;
                printCountAndAverage = objParameter.PrintCountAndAverage;
                printDiagramBackground = objParameter.PrintDiagramBackground;
                printFixAndVariable = objParameter.PrintFixAndVariable;
                printYearOverviewSaldi = objParameter.PrintYearOverviewSaldi;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An exception occured while trying to get individual parameter from Parameter object: " + ex.ToString());
            }
        }     

        /// <summary>
        /// The statistics builders print a list view prepared by the caller under an underlined
        /// heading of the form "statistics - section - headerDescription:"; they do not call
        /// getIndividualParameter.
        /// </summary>
        public WELTATRODocument createCategoryStatisticsDocument(StatisticsListView lvw, string headerDescription, StyleColors sC, int yearNumber, StringAlignment align)
        {
            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);

            try
            {
                PrintableSubtitleUnderlined pt_subTitle = new PrintableSubtitleUnderlined(Dictionary.getWord("statistics")+" - "+Dictionary.getWord("categoryoverview")+" - " + headerDescription+":", align);

                weltatroDoc.addPrintableText(pt_subTitle);
                weltatroDoc.addListView(lvw);

            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured while creating a category statistics results document: " + ex.ToString());
            }
            return weltatroDoc;
        }

        /// <summary>
        /// Receipts are printed before expenses, each under its own sub title with default
        /// alignment.
        /// </summary>
        public WELTATRODocument createTopTenStatisticsDocument(StatisticsListView lvwReceipts, StatisticsListView lvwExpenses, string headerDescription, StyleColors sC, int yearNumber, StringAlignment align)
        {
            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);

            try
            {
                PrintableSubtitleUnderlined pt_subTitle = new PrintableSubtitleUnderlined(Dictionary.getWord("statistics") + " - " + Dictionary.getWord("topten") + " - " + headerDescription + ":", align);

                PrintableSubSubTitle pt_receives = new PrintableSubSubTitle(Dictionary.getWord("earnings"));
                PrintableSubSubTitle pt_spends = new PrintableSubSubTitle(Dictionary.getWord("expenditures"));

                weltatroDoc.addPrintableText(pt_subTitle);
                weltatroDoc.addPrintableText(pt_receives);
                weltatroDoc.addListView(lvwReceipts);
                weltatroDoc.addPrintableText(pt_spends);
                weltatroDoc.addListView(lvwExpenses);
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured while creating a category statistics results document: " + ex.ToString());
            }
            return weltatroDoc;
        }

        /// <summary>
        /// Same layout as the category statistics document, with the year overview label in the
        /// heading.
        /// </summary>
        public WELTATRODocument createAnnualOverviewStatisticsDocument(StatisticsListView lvw, string headerDescription, StyleColors sC, int yearNumber, StringAlignment align)
        {
            WELTATRODocument weltatroDoc = new WELTATRODocument(sC, yearNumber, datamodel.CurrentAccount.Name, objParameter);

            try
            {
                PrintableSubtitleUnderlined pt_subTitle = new PrintableSubtitleUnderlined(Dictionary.getWord("statistics") + " - " + Dictionary.getWord("yearoverview") + " - " + headerDescription + ":", align);

                weltatroDoc.addPrintableText(pt_subTitle);
                weltatroDoc.addListView(lvw);
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured while creating a category statistics results document: " + ex.ToString());
            }
            return weltatroDoc;
        }        
    }
}
