using System;
using System.Collections.Generic;
using System.Collections;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Shared.Styles;
using System.Windows.Forms;
using System.Drawing;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Diagrams;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel;
using MyMicroBalance.UserInterface;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// Diese Klasse ermöglicht es ein Jahresdiagram zu erstellen das Einnahmen und Ausgaben darstellt.
    /// </summary>
    public class YearlyIncomeExpendituresDiagram : IncomeExpendituresDiagram
    {
        /// <summary>
        /// These are the labels for the twelve month bars. They are passed through to the diagram
        /// description unchanged.
        /// </summary>
        protected ArrayList xAxesDescription;

        public YearlyIncomeExpendituresDiagram(StyleColors styleColors, Panel panel, Parameter parameter, DiagramType diagramType, DiagramValueSource diagramValueSource, DateTime startTime, DateTime endTime, bool negative, bool grid, ArrayList xAxesDescription, Datamodel.Datamodel datamodel)
                : base(styleColors, panel, parameter, diagramType, diagramValueSource, startTime, endTime, negative, grid, datamodel)
        {
            this.xAxesDescription = xAxesDescription;
        }

        /// <summary>
        /// Diese Methode stellt die Eiunahmen für die gewählte Zeitspanne fest, zeichnet daraus das gewünschte Diagram 
        /// und übergibt es an die PictureBox.
        /// </summary>
        public override void drawDiagram()
        {
            try
            {
                //initialisiern
                Bitmap bitmap = null;
                //Einnahmenliste von der aktuellen PHASE holen
                SortedDictionary<int, double> incomeList = dataWrapper.createDateSortedDoubleValuesForTimeRangeByMonth(currentYear, EntryKind.Income);
                // Both lists are keyed by month number and cover currentYear as a whole, so
                // startTime's month and endTime play no part here.
                SortedDictionary<int, double> expendituresList = dataWrapper.createDateSortedDoubleValuesForTimeRangeByMonth(currentYear, EntryKind.Expenditure);
                bitmap = this.createYearBarChart(incomeList, expendituresList, negative, grid);
                //Diagram wird an Mehrzweck pictureBox übergeben
                if (bitmap != null)
                {
                    this.panelObject.BackgroundImage = bitmap;
                }

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when drawing a diagram: " + e.ToString());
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
            DiagramDescription diagDes = base.createDiagramDescription(xAxe, yAxe, titel);
            // This replaces numeric X labels with the supplied month names. It relies on the list
            // order matching the month keys.
            diagDes.setXAxeDescriptionList(xAxesDescription);
            return diagDes;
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
            //Abstand zwischen Balken

            diagObj.spaceToNextBar(Math.Max(calculateSpaceToNextBar(12, panelObject.Width) - 10, 0));
            diagObj.setShadowSize(2);
            // The spacing leaves room for two bars per month. calculateSpaceToBarNext's result is
            // reduced by 10 and floored at 0 so the gap never goes negative.
            diagObj.setBarOverlap(3);
            //Abstand am Rand in Pixel
            diagObj.setSpaceToBorder(spaceToBorder);
            if (grid == false)
            {
                diagObj.showXGrid(false);
                diagObj.showYGrid(false);
            }

            return diagObj;
        }
        /// <summary>
        /// Diese Methode erstellt einen Einnahmen- bzw. Ausgaben-Säulendiagram.
        /// </summary>
        /// <param name="incomeList">eine Liste der Einnahmen</param>
        /// <param name="expendituresList">eine Liste der Ausgaben</param>
        /// <param name="negative">negativ</param>
        /// <param name="grid">Ob das Raster angezeigt wird</param> 
        /// <returns>gibt das Bitmap</returns>
        private Bitmap createYearBarChart(SortedDictionary<int, double> incomeList, SortedDictionary<int, double> expendituresList, bool negative, bool grid)
        {
            Bitmap bitmap = null;
            try
            {
                //prüfen ob es überhaupt einträge gibt
                if (incomeList.Count != 0 || expendituresList.Count != 0)
                {
                    diagramObject = new BarDiagram(panelObject);
                    //Einstellungen setzen
                    diagramObject = setDiagramSettings(diagramObject);
                    diagramTitle = Dictionary.getWord("yearoverviewDASH");
                    // The X axis title reads as "year" plus the number, and the chart title
                    // appends the year to a localized prefix.
                    DiagramDescription diagDes = createDiagramDescription(Dictionary.getWord("year") + " " + currentYear.ToString(), "", diagramTitle + this.currentYear.ToString());
                    diagramObject.setDiagramDescriptionObject(diagDes);
                    //einzelne Ertäge transformieren und hinzufügen
                    //income
                    DoublePoint[] dataPoints = createDoublePointList(incomeList, negative, false);
                    //expenditures
                    DoublePoint[] dataPoints2 = createDoublePointList(expendituresList, negative, false);
                    //paint income
                    diagramObject.addPoints(dataPoints, Color.Green, "");
                    //paint expenditures
                    diagramObject.addPoints(dataPoints2, Color.Red, "");
                    // The border must be set after the points are known, because its width depends
                    // on the largest value.
                    diagramObject.setSpaceToBorder(calculateSpaceToBorder(dataPoints, dataPoints2));
                    // setMaxY must run before setHighestYValue, which reads the maxY field it
                    // sets.
                    setMaxY(dataPoints, dataPoints2);
                    diagramObject.setHighestYValue(maxY,divider);

                }
                else
                {
                    diagramObject = new SOLVARA.Diagrams.Diagram(panelObject);
                }
                diagramObject.paintDiagram();
                bitmap= diagramObject.getGraphicsAsBMP();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when creating a year bar chart: " + e.ToString());
            }
            return bitmap;
        }
        /// <summary>
        /// Diese Methode erstellt aus der ValueList, welche durch RTE erstellt wurde einen Punkte Array.
        /// </summary>
        /// <param name="valueList">eine Liste der Einnahmen/Ausgaben</param>
        /// <param name="negative">negativ</param>
        /// <param name="fitToMonth">ob der Monat vorgegeben sein soll</param>
        private DoublePoint[] createDoublePointList(SortedDictionary<int, double> valueList, bool negative, bool fitToMonth)
        {
            //initialisieren
            List<DoublePoint> tempPoints = new List<DoublePoint>();

            // Keys are month numbers used directly as X. Months without entries get no point,
            // unlike the monthly chart.
            SortedDictionary<int, double>.Enumerator ie = valueList.GetEnumerator();

            //ersten Wert vom Besitzer holen
            while (ie.MoveNext())
            {
                //datum und wert in Liste setzen
                tempPoints.Add(new DoublePoint(ie.Current.Key, ie.Current.Value));
            }
            return tempPoints.ToArray();
        }

        /// <summary>
        /// Values from 10000 up get a wider border (90 instead of 80 px), presumably for longer
        /// axis labels. If an exception occurs, 0 is returned.
        /// </summary>
        protected float calculateSpaceToBorder(DoublePoint[] entryList, DoublePoint[] entryList2)
        {
            float spaceToBorder = 0;
            try
            {
                int maxValue = 0;
                maxValue = Convert.ToInt32(Math.Max(getMaxValue(entryList), getMaxValue(entryList2)));
                if (maxValue >= 10000)
                {
                    spaceToBorder = 90;
                }
                else
                {
                    spaceToBorder = 80;
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when calculating space to border: " + e.ToString());
            }
            return spaceToBorder;
        }
    }
}
