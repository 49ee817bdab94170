using System;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Shared.Styles.Balloon;
using Infragistics.UltraChart.Shared.Styles.Diagram;
using Infragistics.UltraChart.Resources.Appearance;
using System.Windows.Forms;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Diagrams;
using System.Xml.Serialization;
using MyMicroBalance.Datamodel;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.SQLparser;
using SOLVARA.Languages;
using MyMicroBalance.UserInterface;
using MyMicroBalance.Datamodel.Function;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// Diese Klasse ermöglicht es ein Einnahmen bzw. Ausgabendiagram zu erstellen.
    /// </summary>
    public abstract class IncomeExpendituresDiagram : Diagram
    {
        protected DiagramType diagramType;
        protected DiagramValueSource diagramValueSource;
        protected DateTime startTime;
        protected DateTime endTime;
        protected bool negative, grid;

        public IncomeExpendituresDiagram(StyleColors styleColors, Panel panel, Parameter parameter, DiagramType diagramType, DiagramValueSource diagramValueSource, DateTime startTime, DateTime endTime, bool negative, bool grid, Datamodel.Datamodel datamodel)
            : base(styleColors, panel,parameter,datamodel)
        {
            this.diagramType = diagramType;
            this.diagramValueSource = diagramValueSource;
            this.startTime = startTime;
            this.endTime = endTime;
            this.negative = negative;
            this.grid = grid;
            // Month and year are taken from startTime only. Subclasses use them for titles, day
            // count and yearly lookups.
            this.currentMonth = startTime.Month;
            this.currentYear = startTime.Year;
        }
        /// <summary>
        /// Diese Methode stellt die Eiunahmen für die gewählte Zeitspanne fest, zeichnet daraus das gewünschte Diagram 
        /// und übergibt es an die PictureBox.
        /// </summary>
        public override void drawDiagram()
        {
            base.drawDiagram();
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
            return base.createDiagramDescription(xAxe, yAxe, titel);
        }
        /// <summary>
        /// Diese Methode legt allgemeine Diagramm-Einstellungen fest
        /// </summary>
        /// <param name="diagObj">das Diagram Objekt</param>
        /// <returns>gibt das Diagram Objekt zurück</returns>
        protected override SOLVARA.Diagrams.Diagram setDiagramSettings(SOLVARA.Diagrams.Diagram diagObj)
        {
            return base.setDiagramSettings(diagObj);
        }
        /// <summary>
        /// Diese Methode legt den Abstand zum Rand anhand des größten Wertes fest
        /// </summary>
        /// <param name="entryList">die erste Punkteliste</param>
        /// <param name="entryList2">die zweite Punkteliste</param>
        protected void setSpaceToBorder(DoublePoint[] entryList, DoublePoint[] entryList2)
        {
            // Same thresholds as calculateSpaceToBorder, but this writes the shared spaceToBorder
            // field instead of returning a value.
            int maxValue = 0;
            maxValue = Convert.ToInt32(Math.Max(this.getMaxValue(entryList), this.getMaxValue(entryList2)));
            if (maxValue >= 10000)
            {
                spaceToBorder = 90;
            }
            else
            {
                spaceToBorder = 80;
            }
        }
    }
}
