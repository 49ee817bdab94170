/*
 * Draws a single-month income, expenditure or combined chart into a panel's background image.
 * drawDiagram picks the data by the value source, fetching date-sorted daily totals from
 * dataWrapper for startTime to endTime, and passes them to createSingleValueRowChart or
 * createMultiValueRowChart. These build a BarDiagram or LineDiagram in the inherited diagramObject
 * field, configure it through setDiagramSettings, turn the totals into day-indexed points with
 * createDoublePointList, and render the result to a bitmap. The month that is titled and padded
 * comes from currentMonth and currentYear, which the base constructor sets from startTime. An
 * empty data set still yields a bitmap from a plain Diagram, and errors are logged rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Shared.Styles;
using System.Drawing;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Diagrams;
using System.Xml.Serialization;
using MyMicroBalance.Datamodel;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.UserInterface;
using System.Windows.Forms;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// Diese Klasse ermöglicht es ein Monatsdiagram zu erstellen das Einnahmen bzw. Ausgaben darstellt.
    /// </summary>
    public class MonthlyIncomeExpendituresDiagram : IncomeExpendituresDiagram
    {
        /// <summary>
        /// When true, the combined chart also plots a balance series built from the income and
        /// expenditure lists, and it forces expenditures to be negated.
        /// </summary>
        private bool amountForwarding;

        public MonthlyIncomeExpendituresDiagram(StyleColors styleColors, Panel panel, Parameter parameter, DiagramType diagramType, DiagramValueSource diagramValueSource, DateTime startTime, DateTime endTime, bool negative, bool grid, bool amountForwarding, Datamodel.Datamodel datamodel)
                : base(styleColors, panel, parameter, diagramType, diagramValueSource, startTime, endTime, negative, grid, datamodel)
        {
            this.amountForwarding = amountForwarding;
        }
        /// <summary>
        /// Diese Methode stellt die Eiunahmen für die gewählte Zeitspanne fest, zeichnet daraus das gewünschte Diagram 
        /// und übergibt es an die PictureBox.
        /// </summary>
        public override void drawDiagram()
        {
            // Any exception from fetching data or building the chart is logged and swallowed, so
            // the panel keeps whatever image it had before.
            try
            {
                //initialisiern
                Bitmap bitmap = null;
                // Income and Expenditures each produce a one-series chart and IncomeNExpenditures
                // goes to the combined branch; any other value source leaves bitmap null, so
                // nothing is drawn.
                if (diagramValueSource.Equals(DiagramValueSource.Income) || diagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    SortedDictionary<DateTime, double> valueList = new SortedDictionary<DateTime, double>();
                    if (diagramValueSource.Equals(DiagramValueSource.Income))
                    {
                        //Einnahmenliste von der aktuellen PHASE holen
                        valueList = dataWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Income);
                    }
                    else if (diagramValueSource.Equals(DiagramValueSource.Expenditures))
                    {
                        //Ausgabenliste von der aktuellen PHASE holen
                        valueList = dataWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Expenditure);
                    }
                    //Einnahmen List in Liniendigram übergeben
                    bitmap = this.createSingleValueRowChart(valueList, grid, diagramValueSource);
                }
                else if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures))
                {
                    //Einnahmenliste von der aktuellen PHASE holen
                    SortedDictionary<DateTime, double> incomeList = dataWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Income);
                    //Ausgabenliste von der aktuellen PHASE holen
                    SortedDictionary<DateTime, double> expenditureList = dataWrapper.createDateSortedDoubleValuesForTimeRange(startTime, endTime, EntryKind.Expenditure);
                    // Stays empty unless amountForwarding is set; createMultiValueRowChart plots a
                    // balance only when this list has entries.
                    SortedDictionary<DateTime, double> amountForwardingList = new SortedDictionary<DateTime, double>();
                    if (amountForwarding)
                    {
                        // The balance values are computed from the two lists just fetched, over
                        // the same start and end time.
                        amountForwardingList = dataWrapper.createDateSortedBalanceValues(incomeList, expenditureList, startTime, endTime);
                    }
                    bitmap = this.createMultiValueRowChart(incomeList, expenditureList, amountForwardingList, negative, grid, amountForwarding);
                }
                //Diagram wird an Mehrzweck pictureBox übergeben
                if (bitmap != null)
                {
                    // Only a non-null bitmap replaces the background, so a failed render keeps the
                    // previous image on the panel.
                    this.panelObject.BackgroundImage = bitmap;
                }

            }

            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when drawing a monthly income and expenditures diagram: " + e.ToString());
            }
        }
        /// <summary>
        /// Diese Methode erstellt eine Diagram Beschreibung
        /// </summary>
        /// <param name="xAxe">die x-Achsen Bezeichnung</param>
        /// <param name="yAxe">die y-Achsen Bezeichnung</param> 
        /// <param name="titel">den Titel</param>
        /// <returns>gibt die Diagram Beschreibung</returns>
        protected override DiagramDescription createDiagramDescription(string xAxe, string yAxe, string titel)
        {
            // Passes through unchanged; the callers build the month title themselves before
            // calling this.
            return base.createDiagramDescription(xAxe, yAxe, titel);
        }
        /// <summary>
        /// Diese Methode legt allgemeine Diagramm-Einstellungen fest
        /// </summary>
        /// <param name="diagObj">das Diagram Objekt</param>
        /// <returns>gibt das Diagram Objekt zurück</returns>
        protected override SOLVARA.Diagrams.Diagram setDiagramSettings(SOLVARA.Diagrams.Diagram diagObj)
        {
            //Basiseinstellungen
            diagObj = base.setDiagramSettings(this.diagramObject);

            // The chart builders call this right after replacing diagramObject with a new Bar or
            // Line diagram, so the this.diagramObject handed to the base settings is the same
            // object as the argument in those calls.
            if (diagramType.Equals(DiagramType.BarChart))
            {
                // Single-series bars get spacing 16 and shadow 2, while the paired income and
                // expenditure bars use spacing 1, shadow 1 and overlap 1.
                if (diagramValueSource.Equals(DiagramValueSource.Income) || diagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    diagObj.spaceToNextBar(16);
                    diagObj.setShadowSize(2);
                }
                else if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures))
                {
                    diagObj.spaceToNextBar(1);
                    diagObj.setShadowSize(1);
                    diagObj.setBarOverlap(1);
                }
            }
            else if (diagramType.Equals(DiagramType.LineChart))
            {
                // Line charts only get a line width; none of the bar spacing, shadow or overlap
                // settings are applied to them.
                diagObj.setLineSize(2);
            }

            //Abstand am Rand in Pixel
            diagObj.setSpaceToBorder(spaceToBorder2);
            // Grid lines are switched off explicitly when not wanted; when grid is true the base
            // settings decide.
            if (grid == false)
            {
                diagObj.showXGrid(false);
                diagObj.showYGrid(false);
            }


            return diagObj;
        }
        /// <summary>
        /// Diese Methode erstellt eine zeitliche Einnahmen- bzw. Ausgaben-Verlaufs-Liniediagram. 
        /// </summary>
        /// <param name="valueList">eine Liste der Einnahmen/Ausgaben</param>
        /// <param name="grid">Ob das Raster angezeigt wird</param> 
        /// <returns>gibt das Bitmap</returns>
        private Bitmap createSingleValueRowChart(SortedDictionary<DateTime, double> valueList, bool grid, DiagramValueSource diagramValueSource)
        {
            // Stays null if anything below throws, and drawDiagram then leaves the panel
            // unchanged.
            Bitmap bitmap = null;
            // With no entries a plain SOLVARA Diagram is painted, so the caller still gets an
            // empty chart image instead of null.
            try
            {
                //prüfen ob es überhaupt einträge gibt
                if (valueList.Count > 0)
                {
                    //initialisieren
                    Color dataColor = System.Drawing.Color.Red;
                    // A diagram type other than BarChart or LineChart leaves diagramObject as it
                    // was before this call.
                    if (this.diagramType.Equals(DiagramType.BarChart))
                    {
                        diagramObject = new BarDiagram(panelObject);
                    }
                    else if (this.diagramType.Equals(DiagramType.LineChart))
                    {
                        diagramObject = new LineDiagram(panelObject);
                    }
                    //Einstellungen setzen
                    diagramObject = setDiagramSettings(diagramObject);
                    // Income is drawn green under the localized "earnings" title, and expenditures
                    // keep the red set above.
                    if (diagramValueSource.Equals(DiagramValueSource.Income))
                    {
                        diagramTitle = Dictionary.getWord("earnings") + " - ";
                        //Farbe der Daten setzen
                        dataColor = Color.Green;
                    }
                    else if (diagramValueSource.Equals(DiagramValueSource.Expenditures))
                    {
                        diagramTitle = Dictionary.getWord("expenditures") + " - ";
                    }
                    // currentMonth holds a DateTime.Month value from 1 to 12 and is passed less
                    // one, so March reaches the month-name lookup as 2.
                    DiagramDescription diagDes = createDiagramDescription("", "", this.diagramTitle + MonthOperations.getLocalizedMonthString(currentMonth-1));
                    diagramObject.setDiagramDescriptionObject(diagDes);
                    //transformieren
                    DoublePoint[] dataPoints = createDoublePointList(valueList, false, true);
                    //Punkte hinzufügen
                    diagramObject.addPoints(dataPoints, dataColor, "");
                }
                else
                {
                    //initialisieren
                    diagramObject = new SOLVARA.Diagrams.Diagram(panelObject);
                }
                //Diagramm zeichnen
                diagramObject.paintDiagram();
                //Diagramm an Liste übergeben und zurückgeben
                bitmap = diagramObject.getGraphicsAsBMP();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating a sinle value row chart: " + e.ToString());
            }
            return bitmap;
        }
        /// <summary>
        /// Diese Methode erstellt ein Multi-Zeilendiagram
        /// </summary>
        /// <param name="incomeList">eine Liste der Einnahmen</param>
        /// <param name="expenditureList">eine Liste der Ausgaben</param>
        /// <param name="amountForwardingList">eine Liste der Salden</param>
        /// <param name="negative">negativ</param>
        /// <param name="grid">Ob das Raster angezeigt wird</param>
        /// <param name="amountForwarding">Ob der Saldo angezeigt wird</param>
        /// <returns>gibt das Bitmap</returns>
        private Bitmap createMultiValueRowChart(SortedDictionary<DateTime, double> incomeList, SortedDictionary<DateTime, double> expenditureList, SortedDictionary<DateTime, double> amountForwardingList, bool negative, bool grid, bool amountForwarding)
        {
            // Stays null if anything below throws, and drawDiagram then leaves the panel
            // unchanged.
            Bitmap bitmap = null;
            try
            {
                //prüfen ob es überhaupt einträge gibt
                if (incomeList.Count != 0 || expenditureList.Count != 0)
                {
                    //initialisieren
                    DoublePoint[] incomeDataPoints, expenditureDataPoints;
                    // Filled only when a non-empty balance list was supplied.
                    DoublePoint[] amountForwardingDataPoints=null;

                    // With the balance shown, expenditures are always negated, whatever negative
                    // the caller passed in.
                    if (amountForwarding)
                    {
                        negative = true;
                    }
                    if (diagramType.Equals(DiagramType.BarChart))
                    {
                        diagramObject = new BarDiagram(panelObject);
                    }
                    else if (diagramType.Equals(DiagramType.LineChart))
                    {
                        diagramObject = new LineDiagram(panelObject);
                    }
                    //Einstellungen setzen
                    diagramObject = setDiagramSettings(diagramObject);
                    // The title is the localized combined label plus the month name, built the
                    // same way as in the single-series chart.
                    this.diagramTitle = Dictionary.getWord("earningsandexpenditures") + " - ";
                    DiagramDescription diagDes = createDiagramDescription("", "", this.diagramTitle + MonthOperations.getLocalizedMonthString(currentMonth - 1));
                    diagramObject.setDiagramDescriptionObject(diagDes);
                    //einzelne Ertäge transformieren und hinzufügen
                    //income
                    incomeDataPoints = createDoublePointList(incomeList, false, true);
                    //expenditures
                    expenditureDataPoints = createDoublePointList(expenditureList, negative, true);
                    //paint balance
                    if (amountForwardingList != null && amountForwardingList.Count > 0)
                    {
                        // The balance series is added before income and expenditures and is drawn
                        // in dim grey.
                        amountForwardingDataPoints = createDoublePointList(amountForwardingList, false, true);
                        diagramObject.addPoints(amountForwardingDataPoints, Color.DimGray, "");
                    }
                    //paint income
                    if (incomeList.Count > 0)
                    {
                        // Each series is added only when its list has entries; an empty list run
                        // through createDoublePointList would still come back as a row of zero
                        // points for the month.
                        diagramObject.addPoints(incomeDataPoints, Color.Green, "");
                    }
                    //paint expenditures
                    if (expenditureList.Count > 0)
                    {
                        diagramObject.addPoints(expenditureDataPoints, Color.Red, "");
                    }
                    // The Y ceiling is taken over every plotted series, including the balance when
                    // it is shown.
                    if (diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures))
                    {
                        if (amountForwarding)
                        {
                            // Convert.ToInt32 rounds the largest double to the nearest int; for
                            // example, 1234.6 becomes 1235.
                            this.maxY = Convert.ToInt32(Math.Max(Math.Max(this.getMaxValue(incomeDataPoints), this.getMaxValue(expenditureDataPoints)), this.getMaxValue(amountForwardingDataPoints)));
                        }
                        else
                        {
                            // Without a balance, setMaxY derives maxY from the income and
                            // expenditure points alone.
                            this.setMaxY(incomeDataPoints, expenditureDataPoints);
                        }
                        diagramObject.setHighestYValue(maxY,divider);
                    }
                }
                else
                {
                    diagramObject = new SOLVARA.Diagrams.Diagram(panelObject);
                }
                // Painting happens in both branches, so an empty data set still renders to a
                // bitmap.
                diagramObject.paintDiagram();
                bitmap = diagramObject.getGraphicsAsBMP();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating a multi barchart: " + e.ToString());
            }
            return bitmap;
        }
        /// <summary>
        /// Diese Methode erstellt aus der ValueList, welche durch RTE erstellt wurde einen Punkte Array.
        /// </summary>
        /// <param name="valueList">eine Liste der Einnahmen/Ausgaben</param>
        /// <param name="negative">negativ</param>
        /// <param name="fitToMonth">ob der Monat vorgegeben sein soll</param>
        private DoublePoint[] createDoublePointList(SortedDictionary<DateTime, double> valueList, bool negative, bool fitToMonth)
        {
            //initialisieren
            List<DoublePoint> tempPoints = new List<DoublePoint>();
            try
            {
                SortedDictionary<DateTime, double>.Enumerator ie = valueList.GetEnumerator();


                //Tag
                double xValue = 0;
                // With fitToMonth, xValue starts at 1; for an empty list in a 30-day month the
                // loop at the end then adds zero points for days 2 to 30.
                if (fitToMonth)
                {
                    xValue = 1;
                }

                //Letzer gesetzter Tag
                double lastSetDay = 0;

                double yValue = 0;

                //ersten Wert vom Besitzer holen
                while (ie.MoveNext())
                {
                    //datum holen
                    xValue = ie.Current.Key.Day;

                    // Fills each skipped day since lastSetDay with a zero point so that x runs
                    // without gaps; for entries on days 3 and 6 it adds days 1 and 2 before 3,
                    // then days 4 and 5 before 6.
                    while (fitToMonth == true && xValue != 0 && lastSetDay < xValue - 1)
                    {
                        lastSetDay = lastSetDay + 1;
                        tempPoints.Add(new DoublePoint(lastSetDay, 0));
                    }

                    //wert holen
                    yValue = ie.Current.Value;

                    // The sign flip turns 120.5 into -120.5, which puts these values below the
                    // axis.
                    if (negative)
                    {
                        yValue = yValue * -1;
                    }

                    //datum und wert in Liste setzen
                    tempPoints.Add(new DoublePoint(xValue, yValue));

                    //letzen gesetzten Tag setzen
                    lastSetDay = xValue;
                }
                // Pads the rest of the month given by currentYear and currentMonth, not by the
                // keys; after a last entry on day 28 of a 31-day month it adds zero points for
                // days 29, 30 and 31.
                while (fitToMonth == true && xValue < System.DateTime.DaysInMonth(currentYear, currentMonth))
                {
                    xValue = xValue + 1;
                    tempPoints.Add(new DoublePoint(xValue, 0));
                }
            }
            catch (Exception e)
            {
                // On failure the points collected so far are still returned, not an empty array.
                exceptionHandler.logException("An error occured when creating a double point list: " + e.ToString());
            }

            return tempPoints.ToArray();
        }
    }
   
}
