using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Diagrams;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// Base of the diagrams that draw the account's entries into a panel: it holds the panel,
    /// the data source and the settings shared by all diagrams, and the subclasses paint their
    /// series with a SOLVARA.Diagrams painter into the panel's BackgroundImage.
    /// </summary>
    public abstract class Diagram
    {
        protected StyleColors styleColors;
        protected Panel panelObject;
        protected Parameter parameter;
        protected Datamodel.Datamodel datamodel;
        protected DatamodelValueWrapper dataWrapper;
        protected ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
        protected SOLVARA.Diagrams.Diagram diagramObject;
        protected string diagramTitle = string.Empty;
        protected int currentMonth, currentYear;
        protected int spaceToBorder = 83;
        protected int spaceToBorder2 = 83;
        protected int maxY = 0;
        protected int divider = 0;
        protected Color backColor1 = Color.White;
        protected Color backColor2 = Color.White;

        public Diagram(StyleColors styleColors, Panel panel, Parameter parameter, Datamodel.Datamodel datamodel)
        {
            this.styleColors = styleColors;
            this.panelObject = panel;
            this.parameter = parameter;
            this.datamodel = datamodel;
            this.dataWrapper = new DatamodelValueWrapper(datamodel);
        }

        /// <summary>
        /// Zeichnet das Diagramm in das Panel; die Unterklassen holen die Werte und malen sie.
        /// </summary>
        public virtual void drawDiagram()
        {
            setDiagramBackgroundColor();
        }

        /// <summary>
        /// Uses the style's list background only when the user chose to print the diagram
        /// background; otherwise the diagram is white.
        /// </summary>
        protected void setDiagramBackgroundColor()
        {
            try
            {
                if (styleColors != null && parameter.PrintDiagramBackground)
                {
                    backColor1 = styleColors.listViewBack[parameter.getStyleNumber()];
                    backColor2 = Color.White;
                }
                else
                {
                    backColor1 = Color.White;
                    backColor2 = Color.White;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured while setting diagram background color: " + ex.ToString());
            }
        }

        /// <summary>
        /// Diese Methode erstellt eine Diagram Beschreibung: Titel, Achsenbezeichnungen und das
        /// Waehrungszeichen der y-Achse.
        /// </summary>
        protected virtual DiagramDescription createDiagramDescription(string xAxe, string yAxe, string titel)
        {
            DiagramDescription diagDesc = new DiagramDescription(panelObject, 14, 0);
            diagDesc.setDescription(titel, xAxe, yAxe);
            diagDesc.setYDescriptionValue(parameter.getFirstSymbol());
            return diagDesc;
        }

        /// <summary>
        /// Diese Methode legt allgemeine Diagramm-Einstellungen fest: die Hintergrundfarben.
        /// </summary>
        protected virtual SOLVARA.Diagrams.Diagram setDiagramSettings(SOLVARA.Diagrams.Diagram diagObj)
        {
            setDiagramBackgroundColor();
            diagObj.setBackgroundColor1(backColor1);
            diagObj.setBackgroundColor2(backColor2);
            return diagObj;
        }

        /// <summary>
        /// The colour of a category; one the user gave no colour takes the style colour of its place.
        /// </summary>
        protected Color getCategoryColor(CategoryDiagramObject category, int index)
        {
            return category.CategoryColor.IsEmpty ? styleColors.divColor1[index % styleColors.divColor1.Length] : category.CategoryColor;
        }

        /// <summary>
        /// The largest Y of the points, at least 0; null gives 0.
        /// </summary>
        protected double getMaxValue(DoublePoint[] points)
        {
            double value = 0;
            if (points != null)
            {
                foreach (DoublePoint dP in points)
                {
                    if (dP.Y > value)
                    {
                        value = dP.Y;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Picks a rounded top value and step for the y axis. The threshold checks run from
        /// largest to smallest so each later match overrides the earlier one: a peak of 2345 gives
        /// a step of 100, rounds up to 2400, and sets maxY = 2400 and divider = 240. Peaks of 500
        /// or less, or above 500000, leave both at 0 (automatic scale).
        /// </summary>
        protected void setMaxY(DoublePoint[] entryList, DoublePoint[] entryList2)
        {
            int rangeOY = 10;
            int devider = 0;
            int yAxeVal = Convert.ToInt32(Math.Max(getMaxValue(entryList), getMaxValue(entryList2)));
            if (yAxeVal <= 500000) devider = 1000;
            if (yAxeVal < 50000) devider = 500;
            if (yAxeVal < 10000) devider = 200;
            if (yAxeVal < 5000) devider = 100;
            if (yAxeVal < 1000) devider = 50;
            if (yAxeVal > 500 && yAxeVal <= 500000)
            {
                while (yAxeVal % devider != 0 || yAxeVal % rangeOY != 0)
                {
                    yAxeVal++;
                }
                maxY = yAxeVal;
                divider = Convert.ToInt32(maxY / rangeOY);
            }
            else
            {
                maxY = 0;
                divider = 0;
            }
        }

        /// <summary>
        /// The free room beside the bars of one place when count places share the width of the
        /// panel less its borders: half of each place.
        /// </summary>
        protected float calculateSpaceToNextBar(int count, int width)
        {
            if (count <= 0)
            {
                return 0;
            }
            return (width - spaceToBorder * 2) / (float)count / 2;
        }
    }
}
