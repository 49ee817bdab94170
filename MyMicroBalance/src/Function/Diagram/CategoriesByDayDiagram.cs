/*
 * Builds a bar chart with one coloured series per chosen category and one bar per day from
 * startTime to endTime. drawDiagram gets per-day sums from the data wrapper and gives every day of
 * the range a point, with 0 for days without entries. Each series goes to a SOLVARA bar painter
 * set up by setDiagramSettings, and the painted bitmap becomes the panel's background image.
 * Errors are logged, and the panel's image stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Diagrams;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram
{
    /// <summary>
    /// Draws the chosen categories as bars per day of the time range, one coloured series per
    /// category.
    /// </summary>
    public class CategoriesByDayDiagram : Diagram
    {
        private DiagramValueSource diagramValueSource;
        private DateTime startTime, endTime;
        private List<Category> categoryList;
        /// <summary>
        /// negative shows net values with their sign; false shows every day's net value as a
        /// positive height.
        /// </summary>
        private bool separateSubCategories, negative, grid;

        public CategoriesByDayDiagram(StyleColors styleColors, Panel panel, Parameter parameter, DiagramValueSource diagramValueSource, DateTime startTime, DateTime endTime, List<Category> categoryList, bool separateSubCategories, bool negative, bool grid, Datamodel.Datamodel datamodel)
            : base(styleColors, panel, parameter, datamodel)
        {
            this.diagramValueSource = diagramValueSource;
            this.startTime = startTime;
            this.endTime = endTime;
            this.categoryList = categoryList;
            this.separateSubCategories = separateSubCategories;
            this.negative = negative;
            this.grid = grid;
            this.currentMonth = startTime.Month;
            this.currentYear = startTime.Year;
        }

        public override void drawDiagram()
        {
            try
            {
                base.drawDiagram();
                // The wrapper is asked for the CategoriesByDay layout, and the cast below expects
                // CategoryByDayObject; any other type throws, and the catch logs it.
                CategoryDiagramObject[] categories = dataWrapper.createCategoryDiagramObject(startTime, endTime, diagramValueSource, categoryList, CategoryDiagramType.CategoriesByDay, separateSubCategories);
                if (categories.Length > 0)
                {
                    diagramObject = setDiagramSettings(new BarDiagram(panelObject));
                    diagramTitle = Dictionary.getWord("diagcategoriesbyday") + " - ";
                    diagramObject.setDiagramDescriptionObject(createDiagramDescription("", "", diagramTitle
                        + startTime.ToShortDateString() + " - " + endTime.ToShortDateString()));
                    for (int i = 0; i < categories.Length; i++)
                    {
                        CategoryByDayObject category = (CategoryByDayObject)categories[i];
                        List<DoublePoint> points = new List<DoublePoint>();
                        // Walks whole calendar days with both ends included and times dropped, so
                        // a range from the 1st at 18:00 to the 3rd at 08:00 gives three points.
                        for (DateTime day = startTime.Date; day <= endTime.Date; day = day.AddDays(1))
                        {
                            double value;
                            // TryGetValue leaves value at 0 for a day without entries, so every
                            // series has one point per day of the range.
                            category.DaySortedList.TryGetValue(day, out value);
                            // Day sums hold income as positive and expenditures as negative, so a
                            // day at -25 is drawn as 25 unless negative is set. The x value is the
                            // day of the month.
                            points.Add(new DoublePoint(day.Day, negative ? value : Math.Abs(value)));
                        }
                        // Colours come by index, so a category without its own colour takes the
                        // style colour of its position in the list.
                        diagramObject.addPoints(points.ToArray(), getCategoryColor(category, i), category.CategoryName);
                    }
                }
                else
                {
                    diagramObject = new SOLVARA.Diagrams.Diagram(panelObject);
                }
                diagramObject.paintDiagram();
                Bitmap bitmap = diagramObject.getGraphicsAsBMP();
                if (bitmap != null)
                {
                    panelObject.BackgroundImage = bitmap;
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when drawing a categories by day diagram: " + e.ToString());
            }
        }

        protected override SOLVARA.Diagrams.Diagram setDiagramSettings(SOLVARA.Diagrams.Diagram diagObj)
        {
            diagObj = base.setDiagramSettings(diagObj);
            // Bars stand 2 apart, with no overlap and no shadow, since many days share the width.
            diagObj.spaceToNextBar(2);
            diagObj.setBarOverlap(0);
            diagObj.showShadow(false);
            diagObj.setSpaceToBorder(spaceToBorder2);
            if (grid == false)
            {
                diagObj.showXGrid(false);
                diagObj.showYGrid(false);
            }
            return diagObj;
        }
    }
}
