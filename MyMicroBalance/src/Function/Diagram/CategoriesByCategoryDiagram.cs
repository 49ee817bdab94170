/*
 * Builds a chart with one place per chosen category for the whole range from startTime to endTime.
 * The constructor only stores the choices, and drawDiagram does the work. It asks the data wrapper
 * for per-category sums and turns them into points at x = 1, 2, … with the category names as x
 * labels. It then hands them to a SOLVARA pie or bar painter set up by setDiagramSettings, and the
 * painted bitmap becomes the panel's background image. Any exception while drawing is logged, and
 * the panel's image stays as it was.
 */
using System;
using System.Collections;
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
    /// Draws one value per chosen category over the whole time range, as bars or as a pie, each
    /// category in its own colour.
    /// </summary>
    public class CategoriesByCategoryDiagram : Diagram
    {
        /// <summary>
        /// Only PieChart is tested; every other value draws bars.
        /// </summary>
        private DiagramType diagramType;
        private DiagramValueSource diagramValueSource;
        private DateTime startTime, endTime;
        private List<Category> categoryList;
        /// <summary>
        /// negative turns the expenditure bars below zero, grid false hides both grids, percent
        /// goes to the pie painter, and separateSubCategories goes to the data wrapper.
        /// </summary>
        private bool separateSubCategories, negative, grid, percent;

        public CategoriesByCategoryDiagram(StyleColors styleColors, Panel panel, Parameter parameter, DiagramType diagramType, DiagramValueSource diagramValueSource, DateTime startTime, DateTime endTime, List<Category> categoryList, bool separateSubCategories, bool negative, bool grid, bool percent, Datamodel.Datamodel datamodel)
            : base(styleColors, panel, parameter, datamodel)
        {
            this.diagramType = diagramType;
            this.diagramValueSource = diagramValueSource;
            this.startTime = startTime;
            this.endTime = endTime;
            this.categoryList = categoryList;
            this.separateSubCategories = separateSubCategories;
            this.negative = negative;
            this.grid = grid;
            this.percent = percent;
            // Fills the base class's current month and year from the start of the range.
            this.currentMonth = startTime.Month;
            this.currentYear = startTime.Year;
        }

        public override void drawDiagram()
        {
            try
            {
                // The base call sets the background colours before any painter exists.
                base.drawDiagram();
                // The wrapper is asked for the CategoriesByCategory layout, and the cast below
                // expects CategoryByCategoryObject; any other element type throws, and the catch
                // logs it.
                CategoryDiagramObject[] categories = dataWrapper.createCategoryDiagramObject(startTime, endTime, diagramValueSource, categoryList, CategoryDiagramType.CategoriesByCategory, separateSubCategories);
                // IncomeNExpenditures and IncomeNExpendituresNCarryOver set both flags; Income
                // sets only income and Expenditures only expenditures.
                bool income = diagramValueSource != DiagramValueSource.Expenditures;
                bool expenditures = diagramValueSource != DiagramValueSource.Income;
                // With no categories, a plain painter is used, and it is still painted so the
                // panel gets an empty chart.
                if (categories.Length > 0)
                {
                    if (diagramType.Equals(DiagramType.PieChart))
                    {
                        diagramObject = new PieDiagram(panelObject);
                    }
                    else
                    {
                        diagramObject = new BarDiagram(panelObject);
                    }
                    // Settings are applied after the painter type is chosen, so the pie and bar
                    // painters get the same options.
                    diagramObject = setDiagramSettings(diagramObject);
                    diagramTitle = Dictionary.getWord(diagramType.Equals(DiagramType.PieChart) ? "diagcategorybycategorypie" : "diagcategorybycategorybar") + " - ";
                    DiagramDescription diagDes = createDiagramDescription("", "", diagramTitle
                        + startTime.ToShortDateString() + " - " + endTime.ToShortDateString());
                    ArrayList names = new ArrayList();
                    // These four collections run in parallel: position i holds the name, colour
                    // and points of category i.
                    Color[] colors = new Color[categories.Length];
                    DoublePoint[] incomePoints = new DoublePoint[categories.Length];
                    DoublePoint[] expenditurePoints = new DoublePoint[categories.Length];
                    DoublePoint[] sumPoints = new DoublePoint[categories.Length];
                    for (int i = 0; i < categories.Length; i++)
                    {
                        CategoryByCategoryObject category = (CategoryByCategoryObject)categories[i];
                        names.Add(category.CategoryName);
                        colors[i] = getCategoryColor(category, i);
                        // X positions start at 1, so the first category sits at x = 1 under the
                        // first name.
                        incomePoints[i] = new DoublePoint(i + 1, category.Income);
                        // The stored sums are positive, so negative only flips the sign:
                        // expenditures of 40 give a bar at -40.
                        expenditurePoints[i] = new DoublePoint(i + 1, negative ? -category.Expenditures : category.Expenditures);
                        // Income 100 and expenditures 40 give a slice of 140 with both flags set,
                        // and 100 when only income is chosen.
                        sumPoints[i] = new DoublePoint(i + 1, (income ? category.Income : 0) + (expenditures ? category.Expenditures : 0));
                    }
                    diagDes.setXAxeDescriptionList(names);
                    diagramObject.setDiagramDescriptionObject(diagDes);
                    // A pie shows one slice per category; bars show the income and the
                    // expenditures of each category side by side.
                    if (diagramType.Equals(DiagramType.PieChart))
                    {
                        diagramObject.addPoints(sumPoints, colors, "");
                    }
                    else
                    {
                        // Bars get one series per chosen side, each coloured per category, so a
                        // category's colour is the same in both series.
                        if (income)
                        {
                            diagramObject.addPoints(incomePoints, colors, Dictionary.getWord("earnings"));
                        }
                        if (expenditures)
                        {
                            diagramObject.addPoints(expenditurePoints, colors, Dictionary.getWord("expenditures"));
                        }
                    }
                }
                else
                {
                    diagramObject = new SOLVARA.Diagrams.Diagram(panelObject);
                }
                diagramObject.paintDiagram();
                Bitmap bitmap = diagramObject.getGraphicsAsBMP();
                // A null bitmap leaves the panel's previous background image in place.
                if (bitmap != null)
                {
                    panelObject.BackgroundImage = bitmap;
                }
            }
            catch (Exception e)
            {
                // The error is only logged; drawDiagram returns normally and rethrows nothing.
                exceptionHandler.logException("An error occured when drawing a categories by category diagram: " + e.ToString());
            }
        }

        protected override SOLVARA.Diagrams.Diagram setDiagramSettings(SOLVARA.Diagrams.Diagram diagObj)
        {
            diagObj = base.setDiagramSettings(diagObj);
            // Bars of neighbouring categories are spaced 16 apart and cast a shadow of 2; the
            // border space is the base's spaceToBorder2.
            diagObj.spaceToNextBar(16);
            diagObj.setShadowSize(2);
            diagObj.setSpaceToBorder(spaceToBorder2);
            diagObj.calculateCircleDescriptionInPercent(percent);
            // Only false changes the grids; true keeps whatever the painter shows by default.
            if (grid == false)
            {
                diagObj.showXGrid(false);
                diagObj.showYGrid(false);
            }
            return diagObj;
        }
    }
}
