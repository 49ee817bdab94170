using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections;


namespace DiagramLibrary
{
	/// <summary> Diagram.
	/// The main diagram class, set diagram descriptions and to this class
	/// instance, add your point array and other diagram attributes and then paint the diagram.
	/// Versions:
	/// 1.4	Germember again and again that that the circlepercent feature works
	/// 		only for one circle and one valuearray.
	/// </summary>
    public class Diagram
    {
        /// <summary>
        /// //The graphics object
        /// </summary>
        protected Graphics				    g;

        /// <summary>
        /// //The object that stores all diagram description attributes.
        /// </summary>
		protected	DiagramDescription		obj_DiagDescr;

		/// <summary>
		/// The panel height at construction time.
		/// </summary>
		protected float fullPanelHeight;

		/// <summary>
		/// The panel width at construction time.
		/// </summary>
		protected float fullPanelWidth;

		/// <summary>
		/// Pen for the axes.
		/// </summary>
		protected Pen axesPen;

		/// <summary>
		/// Pen for the axes breaks.
		/// </summary>
		protected Pen axesBreaksPen;

		/// <summary>
		/// Pen for the grid.
		/// </summary>
		protected Pen gridPen;

		/// <summary>
		/// Pen for the shadows.
		/// </summary>
		protected Pen shadowPen;

		/// <summary>
		/// Pen for the diagram lines.
		/// </summary>
		protected Pen lineDiagPen;

		/// <summary>
		/// Brush for the background.
		/// </summary>
		protected LinearGradientBrush backgroundBrush;

		/// <summary>
		/// Brush for the bars.
		/// </summary>
		protected LinearGradientBrush barDiagrammBrush;

		//	DIAGRAM ATTRIBUTES

		/// <summary>
		/// Enable to paint a background-rectangle.
		/// Default TRUE.
		/// </summary>
		protected bool paintBack = true;

		/// <summary>
		/// Set space to the panel-border.
		/// Default 50.
		/// </summary>
		protected float space = 50;

		/// <summary>
		/// Set the axes width.
		/// Default 1.
		/// </summary>
		protected float axesWidth = 1;

		/// <summary>
		/// Set the axes breaks width.
		/// Default 1.
		/// </summary>
		protected float axesBreaksWidth = 1;

		/// <summary>
		/// Set the axes breaks lenght.
		/// Default 6.
		/// </summary>
		protected float axesBreaksLenght = 6;

		/// <summary>
		/// Enable the grid for the x axe.
		/// </summary>
		protected bool xGrid = true;

		/// <summary>
		/// Enable the grid for the y axe.
		/// </summary>
		protected bool yGrid = true;

		/// <summary>
		/// Enable the description for the x axe.
		/// </summary>
		protected bool xDescr = true;

		/// <summary>
		/// Enable the description for the y axe.
		/// </summary>
		protected bool yDescr = true;

		/// <summary>
		/// Enable to paint shadows behind each bar.
		/// Default TRUE.
		/// </summary>
		protected bool shadow = true;

		/// <summary>
		/// Set the shadows size behind each bar.
		/// Default 3.
		/// </summary>
		protected float shadowSize = 3;

		/// <summary>
		/// Set the overlap value per bar. 
		/// Default 2.
		/// </summary>
		protected float overlap = 2;

		/// <summary>
		/// Set the space between each bars.
		/// Default 36.
		/// </summary>
		protected float spaceToNext = 36;

		/// <summary>
		/// Set the diagram line size.
		/// Default 2.
		/// </summary>
		protected float lineDiagWidth = 2;

		/// <summary>
		/// Set the circle dimension.
		/// Default 50.
		/// </summary>
		protected float circleSpaceToBorder = 50;

		/// <summary>
		/// Set the space between circle and description-text.
		/// Default 10.
		/// </summary>
		protected float spaceDescriptionToCircle = 10;

		/// <summary>
		/// Set the color for the diagram axes values and symbols.
		/// </summary>
        protected Color  diagAxesC       = Color.Black;

		/// <summary>
        /// Set the colors for the diagram axes breaks.
		/// </summary>
        protected Color diagAxesBreaksC  = Color.Black;

		/// <summary>
		/// Set the standard color for the diagram variables.
		/// </summary>
        protected Color  defaultVariableC = Color.OrangeRed;

		/// <summary>
		/// Set the background colors for the diagram.
		/// </summary>
        protected Color  backgroundC1 = Color.Lavender;

		/// <summary>
		/// Set the background colors for the diagram.
		/// </summary>
        protected Color  backgroundC2 = Color.WhiteSmoke;

		/// <summary>
		/// Set the color for the grid.
		/// </summary>
        protected Color  gridC = Color.DarkGray;

		/// <summary>
		/// Set the minimal bar size in PX.
		/// </summary>
		protected float minBarSize=0;

		/// <summary>
		/// Is set to FALSE if autoHighestLowestYValue()
		/// and to TRUE if setHighestYValue() or setLowestYValue()
		/// is called. 
		/// </summary>
		protected bool individualHighestAmount = false;

        /// <summary>
        /// Enable the calculatePercent Text.
        /// </summary>
		protected bool circleInPercent = false;

		/// <summary>
		/// Enable multi colored circle.
		/// </summary>
        protected   bool    multiColorCircle = true;

		/// <summary>
		/// The panel to paint on.
		/// </summary>
		protected Panel		   obj_Panel                = new Panel();

        /// <summary>
        /// Store pointValue-arrays
        /// Example: Storage drawingpoints of all sales, materialCost...
        /// </summary>
		protected ArrayList	   list_PointList			= new ArrayList();

        /// <summary>
        /// Relative x-/y-points.
        /// </summary>
		protected ArrayList	   list_relativPointList	= new ArrayList();

        /// <summary>
        /// Thaht list only stores the color of each point-values 
        /// per object of list_PointList
		/// Contains the Color or COLOR-ARRAY objects.
        /// </summary>
		protected ArrayList	   list_colorList			= new ArrayList();

        /// <summary>
        /// Store the titels of the value-rows
        /// The titels are used to identify the rows. the first added
        /// titel represents the first added values etc..
        /// </summary>
		protected ArrayList	   list_ValueTitel			= new ArrayList();

		/// <summary>
		/// Stores the calculated y-steps, relative the values of
		/// the y-axe scala.
		/// </summary>
		protected float		   ySteps					= 0;

		/// <summary>
		/// The calculated relative position of the axe-point 0.
		/// </summary>
		protected int		   relativeYAxeNullPoint	= 0;

		/// <summary>
		/// The highest amount in the y-axe value-scale.
		/// </summary>
		protected float		   highestAmount			= 0;

		/// <summary>
		/// The lowest amount in the y-axe value-scale.
		/// </summary>
		protected float		   lowestAmount				= 0;

		/// <summary>
		/// The actually used y value divider.
		/// </summary>
		protected float		   yDivider				    = 0;

	    /// <summary> Constructor for class Diagram.
		/// This diagram constructor sets the panel.
        /// </summary>
		/// <param name="panel">This parameter is the panel on that the diagram gets painted.</param>
        public Diagram(Panel panel)
        {
            obj_Panel = panel;
            obj_DiagDescr = new DiagramDescription(obj_Panel, 0, 0);
            // Drawing made through CreateGraphics is not kept by the panel and is lost when the
            // panel repaints itself.
            g = obj_Panel.CreateGraphics();
            // The panel size is read only once, here. Later resizes change neither the plot area
            // nor the background.
            fullPanelHeight = panel.Height;
            fullPanelWidth = panel.Width;
        }

        /// <summary> Constructor for class Diagram.
		/// This diagram constructor adds automatically the first pointvalues and the
		/// zeit informatin.
        /// </summary> 
        /// <param name="panel">This parameter is the panel on that the diagram gets painted.</param>
        /// <param name="pointArray">This parameter are the diagram values</param>
        /// <param name="valueColor">This parameter is the standard color of the diagram values.</param>
        /// <param name="valueArrayTitel">This parameter is the name of the diagram values.</param>
		/// <param name="descriptionObject">The object that stores all diagram description attributes.</param>
        public Diagram(Panel panel, Point[] pointArray, Color valueColor, String valueArrayTitel, DiagramDescription descriptionObject)
        {
            obj_Panel = panel;
            obj_DiagDescr = descriptionObject;
            // list_PointList, list_colorList and list_ValueTitel are filled together, so entry i
            // of each list belongs to the same series.
            list_PointList.Add(pointArray);
            list_colorList.Add(valueColor);
            g = obj_Panel.CreateGraphics();
            fullPanelHeight = panel.Height;
            fullPanelWidth = panel.Width;
            list_ValueTitel.Add(valueArrayTitel);
        }

        /// <summary>
        /// Creates the pens and the brushes
        /// </summary>
        protected void initializeComponents()
        {
            // Pens and the brush are recreated from the current fields on every paintDiagram call,
            // so colour and width setters take effect at the next paint. The grid pen uses
            // axesBreaksWidth, not a width of its own.
            axesPen = new Pen(diagAxesC, axesWidth);
            axesBreaksPen = new Pen(diagAxesBreaksC, axesBreaksWidth);
            gridPen = new Pen(gridC, axesBreaksWidth);
            shadowPen = new Pen(Color.Gray, shadowSize);
            // The gradient runs diagonally from the top-left corner to the bottom-right corner of
            // the construction-time size.
            backgroundBrush = new LinearGradientBrush(new Point(0, 0), new Point(Convert.ToInt32(fullPanelWidth), Convert.ToInt32(fullPanelHeight)), backgroundC1, backgroundC2);
        }


        /// <summary>
        /// Adds the pointValues and the name.
        /// </summary>
        /// <param name="pointArray">								  The point-value-arrray.</param>
        /// <param name="valueColor">								  The color.</param>
		/// <param name="valueArrayTitel">								  The value name-titel.</param>
        public void addPoints(Point[] pointArray, Color valueColor, String valueArrayTitel)
        {
            // A series may be a Point[] or a DoublePoint[], and both kinds can be mixed in one
            // diagram.
            list_PointList.Add(pointArray);
            list_colorList.Add(valueColor);
            list_ValueTitel.Add(valueArrayTitel);
        }

        /// <summary>
        /// Adds the pointValues and the name.
        /// </summary>
        /// <param name="pointArray">								  The point-value-arrray.</param>
        /// <param name="valueColor">								  The color.</param>
		/// <param name="valueArrayTitel">								  The value name-titel.</param>
        public void addPoints(DoublePoint[] pointArray, Color valueColor, String valueArrayTitel)
        {
            list_PointList.Add(pointArray);
            list_colorList.Add(valueColor);
            list_ValueTitel.Add(valueArrayTitel);
        }

        /// <summary>
        /// Adds the pointValues and the color-array and the name.
        /// </summary>
        /// <param name="pointArray">The point-value-arrray.</param>
        /// <param name="valueColors">								  The color-array.</param>
		/// <param name="valueArrayTitel">The value name-titel.</param>
        public void addPoints(DoublePoint[] pointArray, Color[] valueColors, String valueArrayTitel)
        {
            // A colour array needs exactly one colour per point. list_colorList therefore holds
            // either a Color or a Color[] for each series, and readers must check which.
            if (valueColors.Length != pointArray.Length)
            {
                throw new System.Exception("Not enought colors for this value row!");
            }
            list_PointList.Add(pointArray);
            list_colorList.Add(valueColors);
            list_ValueTitel.Add(valueArrayTitel);
        }

        /// <summary>
        /// Remove a storaged point array.
        /// </summary>
        /// <param name="index"></param>
		/// <example><code>
		/// obj_Diagram.removePointArray(0);
		/// </code></example>
        public void removePointArray(int index)
        {
            list_PointList.RemoveAt(index);
            list_colorList.RemoveAt(index);
            list_ValueTitel.RemoveAt(index);
        }

        /// <summary>
        /// Get the list of the storaged point-value-array's.
        /// </summary>
        /// <returns>list_PointList</returns>
		/// <example><code>
		/// ArrayList values=obj_Diagram.getPointArray();
		/// </code></example>
        public ArrayList getPointArray()
        {
            // This returns the live list, so changes the caller makes to it change what the
            // diagram draws.
            return list_PointList;
        }

        /// <summary> 
        /// Get the point-value-array with the most points.
        /// </summary>
        /// <returns>The index of the array</returns>
        protected int getMostXPointArray()
        {
            // The strict greater-than keeps the first of several equally long series. An empty
            // list also yields 0, so callers must check Count before indexing. Entries of other
            // types are skipped.
            int returnValue = 0;
            int xAmount = 0;

            for (int i = 0; i < list_PointList.Count; i++)
            {
                if (list_PointList[i] is Point[])
                {
                    Point[] pointList = (Point[])list_PointList[i];
                    if (pointList.Length > xAmount)
                    {
                        xAmount = pointList.Length;
                        returnValue = i;
                    }
                }
                else if (list_PointList[i] is DoublePoint[])
                {
                    DoublePoint[] pointList = (DoublePoint[])list_PointList[i];
                    if (pointList.Length > xAmount)
                    {
                        xAmount = pointList.Length;
                        returnValue = i;
                    }
                }
            }
            return returnValue;
        }

        /// <summary> 
        /// Get the point-value-array with the highest amount.
        /// </summary>
        /// <returns>The index of the array</returns>
        protected int getHighestAmountPointArray()
        {
            // This compares rounded scale maxima rather than raw values. If no series has a
            // positive value, index 0 is returned.
            int returnValue = 0;
            int yAmount = 0;

            for (int i = 0; i < list_PointList.Count; i++)
            {
                if (list_PointList[i] is Point[])
                {
                    Point[] pointList = (Point[])list_PointList[i];
                    if (calculateHighestAmountOfY(pointList) > yAmount)
                    {
                        yAmount = calculateHighestAmountOfY(pointList);
                        returnValue = i;
                    }
                }
                else if (list_PointList[i] is DoublePoint[])
                {
                    DoublePoint[] pointList = (DoublePoint[])list_PointList[i];
                    if (calculateHighestAmountOfY(pointList) > yAmount)
                    {
                        yAmount = calculateHighestAmountOfY(pointList);
                        returnValue = i;
                    }
                }
            }
            return returnValue;
        }

        /// <summary> 
        /// Get the point-value-array with the lowest amount.
        /// </summary>
        /// <returns>The index of the array</returns>
        protected int getLowestAmountPointArray()
        {
            // calculateLowestAmountOfY returns a positive magnitude, so the greater-than test
            // picks the series that reaches furthest below zero. Index 0 is returned if no series
            // goes below zero.
            int returnValue = 0;
            int yAmount = 0;

            for (int i = 0; i < list_PointList.Count; i++)
            {
                if (list_PointList[i] is Point[])
                {
                    Point[] pointList = (Point[])list_PointList[i];
                    if (calculateLowestAmountOfY(pointList) > yAmount)
                    {
                        yAmount = calculateLowestAmountOfY(pointList);
                        returnValue = i;
                    }
                }
                else if (list_PointList[i] is DoublePoint[])
                {
                    DoublePoint[] pointList = (DoublePoint[])list_PointList[i];
                    if (calculateLowestAmountOfY(pointList) > yAmount)
                    {
                        yAmount = calculateLowestAmountOfY(pointList);
                        returnValue = i;
                    }
                }
            }
            return returnValue;
        }

        /// <summary> 
		/// Paints the diagram, by painting each component.
        /// </summary>
        public virtual void paintDiagram()
        {
            // Order matters here: initializeComponents creates backgroundBrush, which
            // paintBackground uses. Because this method is virtual, overrides can draw more after
            // these steps, and both export methods call it.
            initializeComponents();
            paintBackground();
        }

        protected void paintBackground()
        {
            if (paintBack)
            {
                // The fill covers the whole construction-time panel area, including the margins.
                g.FillRectangle(backgroundBrush, 0, 0, fullPanelWidth, fullPanelHeight);
            }
        }

        /// <summary>
        /// Calculates to the amount in the given integer-array the highest amount.
        /// This value+1*10^n is the max scala value of the y-Axe.
        /// </summary>
        /// <param name="pointList">The points to process.
		/// Make shure that there is at least one point in the point-array!</param>
        /// <returns>The highest scale value.</returns>
        private int calculateHighestAmountOfY(Point[] pointList)
        {
            // Rounds the series maximum up by its leading digit, keeping the same magnitude. For
            // example, 9878 gives 10000, 237 gives 300 and 5 gives 6. A value that is already
            // round still goes up one step, so 700 gives 800. Only values above 0 count; if there
            // are none, 0 is returned and the series adds no positive scale.
            int returnValue = 0;
            String digits = String.Empty;
            String roundedDigits = String.Empty;

            for (int i = 0; i < pointList.Length; i++)
            {
                if (pointList[i].Y > returnValue)
                {
                    returnValue = pointList[i].Y;
                }
            }

            digits = returnValue.ToString();

            if (digits.Length > 0 && !digits.Equals("0"))
            {
				//only takes the first char
				//LImits the value to 9!
				roundedDigits = digits.Substring(0, 1);
                returnValue = Convert.ToInt32(roundedDigits);
                returnValue++;
                roundedDigits = returnValue.ToString();
                for (int i = 0; i < digits.Length - 1; i++)
                {
                    roundedDigits += "0";
                }
                returnValue = Convert.ToInt32(roundedDigits);
            }

            return returnValue;
        }

        /// <summary>
        /// Calculates to the amount in the given integer-array the highest amount.
        /// This value+1*10^n is the max scala value of the y-Axe.
        /// </summary>
        /// <param name="pointList">The points to process.
		/// Make shure that there is at least one point in the point-array!</param>
        /// <returns>The highest scale value.</returns>
        private int calculateHighestAmountOfY(DoublePoint[] pointList)
        {
            // Same rounding as the Point overload. Each Y above the running maximum is converted
            // to an int before its digits are taken, so 236.6 becomes 237 and scales to 300.
            int returnValue = 0;
            String digits = String.Empty;
            String roundedDigits = String.Empty;

            for (int i = 0; i < pointList.Length; i++)
            {
                if (pointList[i].Y > returnValue)
                {
                    returnValue = Convert.ToInt32(pointList[i].Y);
                }
            }

            digits = returnValue.ToString();

            if (digits.Length > 0 && !digits.Equals("0"))
            {
				//only takes the first char
				//LImits the value to 9!
				roundedDigits = digits.Substring(0, 1);
                returnValue = Convert.ToInt32(roundedDigits);
                returnValue++;
                roundedDigits = returnValue.ToString();
                for (int i = 0; i < digits.Length - 1; i++)
                {
                    roundedDigits += "0";
                }
                returnValue = Convert.ToInt32(roundedDigits);
            }

            return returnValue;
        }

        /// <summary> 
        /// Calculates to the amount in the given integer-array the lowest amount.
		/// The result is the positive size of the lowest scale value.
		/// Example: -299 returns 300.
		/// If no value is below zero, 0 is returned.
        /// </summary>
        /// <param name="pointList">The points to process.
		/// Make shure that there is at least one point in the point-array!</param>
        /// <returns>The size of the lowest scale value.</returns>
        private int calculateLowestAmountOfY(Point[] pointList)
        {
            // Returns the magnitude of the minimum, rounded up by its leading digit: -299 gives
            // 300, -5 gives 6 and -1200 gives 2000. The string keeps its minus sign, so the
            // leading digit is the second character and the zero count is the length minus 2.
            // Without a value below zero the string is "0", and 0 is returned.
            int returnValue = 0;
            String digits = string.Empty;
            String roundedDigits = string.Empty;

            for (int i = 0; i < pointList.Length; i++)
            {
                if (pointList[i].Y<returnValue)
                {
                    returnValue=pointList[i].Y;
                }
            }

            digits = returnValue.ToString();

            if (digits.Length > 1)
            {
                //only takes the second char
                 roundedDigits = digits.Substring(1, 1);
                returnValue = Convert.ToInt32(roundedDigits);
                returnValue++;
                roundedDigits=returnValue.ToString();
                for (int i = 0; i < digits.Length - 2; i++)
                {
                    roundedDigits += "0";
                }
                returnValue = Convert.ToInt32(roundedDigits);
            }
            return returnValue;
        }

        /// <summary> 
        /// Calculates to the amount in the given integer-array the lowest amount.
		/// The result is the positive size of the lowest scale value.
		/// Example: -299 returns 300.
		/// If no value is below zero, 0 is returned.
        /// </summary>
        /// <param name="pointList">The points to process.
		/// Make shure that there is at least one point in the point-array!</param>
        /// <returns>The size of the lowest scale value.</returns>
        private int calculateLowestAmountOfY(DoublePoint[] pointList)
        {
            // Same as the Point overload. Values are converted to int when stored, so a minimum of
            // -0.4 yields 0.
            int returnValue = 0;
            String digits = string.Empty;
            String roundedDigits = string.Empty;

            for (int i = 0; i < pointList.Length; i++)
            {
                if (pointList[i].Y < returnValue)
                {
                    returnValue = Convert.ToInt32(pointList[i].Y);
                }
            }

            digits = returnValue.ToString();

            if (digits.Length > 1)
            {
                //only takes the second char
                roundedDigits = digits.Substring(1, 1);
                returnValue = Convert.ToInt32(roundedDigits);
                returnValue++;
                roundedDigits = returnValue.ToString();
                for (int i = 0; i < digits.Length - 2; i++)
                {
                    roundedDigits += "0";
                }
                returnValue = Convert.ToInt32(roundedDigits);
            }
            return returnValue;
        }

        /// <summary>
        /// Calculates the add value for each y-scale step.
        /// If 9878 is the highest value, 10000 is returned.
        /// </summary>
        /// <param name="pointList">The points to process.
		/// Make shure that there is at least one point in the point-array!</param>
        /// <returns>The add-value for each y-scale step.</returns>
        private int calculateAddAmountOfY(Point[] pointList)
        {
            // Returns the power of ten that has as many digits as the larger of the two rounded
            // bounds, and uses it as the y step. Bounds of 800 and 300 give 100, 10000 gives
            // 10000, and two bounds of 0 give 1. A yDivider taken from here is therefore never 0.
            int returnValue = 0;
            String digits = string.Empty;
            String stepDigits = string.Empty;

            int highest = Math.Abs(calculateHighestAmountOfY(pointList));
            int lowest = Math.Abs(calculateLowestAmountOfY(pointList));


            if (highest > lowest)
            {
                digits = highest.ToString();
            }
            else
            {
                digits = lowest.ToString();
            }

            int helpInt= Convert.ToInt32(digits.Substring(0, 1));

            stepDigits = "1";
			for (int i = 0; i < digits.Length-1; i++)
			{
				stepDigits += "0";
            }
            returnValue = Convert.ToInt32(stepDigits);

            return returnValue;
        }

        /// <summary>
        /// Calculates the add value for each y-scale step.
        /// If 9878 is the highest value, 10000 is returned.
        /// </summary>
        /// <param name="pointList">The points to process.
		/// Make shure that there is at least one point in the point-array!</param>
        /// <returns>The add-value for each y-scale step.</returns>
        private int calculateAddAmountOfY(DoublePoint[] pointList)
        {
            int returnValue = 0;
            String digits = string.Empty;
            String stepDigits = string.Empty;

            int highest = Math.Abs(calculateHighestAmountOfY(pointList));
            int lowest = Math.Abs(calculateLowestAmountOfY(pointList));


            if (highest > lowest)
            {
                digits = highest.ToString();
            }
            else
            {
                digits = lowest.ToString();
            }

            int helpInt = Convert.ToInt32(digits.Substring(0, 1));

            stepDigits = "1";
			for (int i = 0; i < digits.Length-1; i++)
			{
				stepDigits += "0";
            }
            returnValue = Convert.ToInt32(stepDigits);

            return returnValue;
        }

        /// <summary>
        /// Paints the coordinates system, based on the previous set parameter.
        /// You can't paint the area and the bar, if you don't call this method.
        /// To set the highest- or lowest y-value, call setHighestYValue() or
        /// setLowestYValue().
        /// </summary>
        protected void paintKoordinates()
        {
            //zweü achsenlaenge
            float axesLength = fullPanelWidth - space * 2;
            // The plot area is the construction-time panel size minus space on every side. A space
            // of half the panel size or more makes axesLength or axesHeight zero or negative.
            float axesHeight = fullPanelHeight - space * 2;
            float MaxPoints_xStep = space;

            //Titel
            float stringMiddleLength;
            SizeF SizeValueTitel = g.MeasureString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont());
            stringMiddleLength = SizeValueTitel.Width;

            // Only these three position strings draw a title; any other value leaves it out.
            // "upperRight" draws at the left margin x = space. "upperLeft" draws near the right
            // edge, placed at about 5 px per character of the title rather than by its measured
            // width.
            if (obj_DiagDescr.getTitelPosition().Equals("upperRight"))
            {
                g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), obj_DiagDescr.getTitelBrush(), space, 2);
            }
            else if (obj_DiagDescr.getTitelPosition().Equals("center"))
            {
                g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), obj_DiagDescr.getTitelBrush(), Convert.ToInt32((fullPanelWidth / 2) - (stringMiddleLength / 2)), 2);
            }
            else if (obj_DiagDescr.getTitelPosition().Equals("upperLeft"))
            {
                g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), obj_DiagDescr.getTitelBrush(), Convert.ToInt32(fullPanelWidth - (obj_DiagDescr.getTitel().Length * 5)), 2);
            }

            SizeValueTitel = g.MeasureString(obj_DiagDescr.getXAxeTitel(), obj_DiagDescr.getDescriptionFont());
            stringMiddleLength = SizeValueTitel.Width;

            // The x-axis title is centred horizontally, half a margin above the panel's bottom
            // edge.
            g.DrawString(obj_DiagDescr.getXAxeTitel(), obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(), Convert.ToInt32((fullPanelWidth / 2) - (stringMiddleLength / 2)), Convert.ToInt32(fullPanelHeight - space / 2));

            // A separate Graphics carries the 270-degree rotation for the vertical y title, so g
            // stays unrotated for everything else.
            Graphics titelGraphics = obj_Panel.CreateGraphics();

            int grad = 270;
            SizeValueTitel = titelGraphics.MeasureString(obj_DiagDescr.getYAxeTitel(), obj_DiagDescr.getDescriptionFont());
            stringMiddleLength = SizeValueTitel.Width;

            titelGraphics.TranslateTransform(((float)Math.Sin(grad) - (float)Math.Cos(grad)) / 2, ((float)Math.Cos(grad) - (float)Math.Sin(grad)) / 2);
            titelGraphics.RotateTransform((float)grad);

            titelGraphics.DrawString(obj_DiagDescr.getYAxeTitel(), obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(), (-fullPanelHeight / 2) - (stringMiddleLength / 2), Convert.ToInt32(space / 5));

            // Axes, ticks and labels need at least one series. Without one, only the titles are
            // drawn.
            if (list_PointList.Count > 0)
            {
                // This must run before the axis lines, because it sets relativeYAxeNullPoint,
                // highestAmount, lowestAmount and yDivider, which are used below. The pens come
                // from initializeComponents, so paintDiagram must already have run.
                calculateYAxeSpecificPoints();

                int maxPointCount=0;
                Point[] pointList = null;
                DoublePoint[] doublePointList = null;

                if (list_PointList[getMostXPointArray()] is Point[])
                {
                    pointList = (Point[])((Point[])list_PointList[getMostXPointArray()]).Clone();
                    maxPointCount = pointList.Length;
                }
                else if (list_PointList[getMostXPointArray()] is DoublePoint[])
                {
                    doublePointList = (DoublePoint[])((DoublePoint[])list_PointList[getMostXPointArray()]).Clone();
                    maxPointCount = doublePointList.Length;
                }

                //y-Achse zeichen
                g.DrawLine(axesPen, space, relativeYAxeNullPoint, fullPanelWidth - space, relativeYAxeNullPoint);
                //x-Achse zeichen
                g.DrawLine(axesPen, space, space, space, fullPanelHeight - space);

                if (maxPointCount != 0)
                {
                    //X_MaxPointCount=x-Achse Count
                    //X_Schritt=x-Achse Schritt
                    for (int X_MaxPointCount = 0; X_MaxPointCount < maxPointCount; X_MaxPointCount++)
                    {
                        // Ticks are spaced over count - 1 gaps, so the first and last points land
                        // on both ends of the axis. A single point would give 0 gaps, so 1 is used
                        // instead.
                        int maxPointCountInt = maxPointCount - 1;
                        //oldProofing
                        if (maxPointCountInt <= 0)
                        {
                            maxPointCountInt = 1;
                        }

                        // There is no grid line at index 0, where the vertical axis already runs.
                        if (xGrid && X_MaxPointCount!=0)
                        {
                            g.DrawLine(gridPen, MaxPoints_xStep + (axesLength / maxPointCountInt) * X_MaxPointCount, fullPanelHeight - space + axesBreaksLenght / 2, MaxPoints_xStep + (axesLength / maxPointCountInt) * X_MaxPointCount, space);
                        }

                        g.DrawLine(axesBreaksPen, MaxPoints_xStep + (axesLength / maxPointCountInt) * X_MaxPointCount, relativeYAxeNullPoint - axesBreaksLenght / 2, MaxPoints_xStep + (axesLength / maxPointCountInt) * X_MaxPointCount, relativeYAxeNullPoint + axesBreaksLenght / 2);

                        // Custom x descriptions replace the X values only when there is exactly
                        // one per point of the longest series and the description object enables
                        // them. Otherwise the X values of the longest series are printed, if
                        // xDescr is set.
                        if (obj_DiagDescr.getXAxeSpecialDescriptionList().Count == (maxPointCountInt + 1) && obj_DiagDescr.isXDescription())
                        {
                            String StringValue = obj_DiagDescr.getXAxeSpecialDescriptionList()[X_MaxPointCount].ToString();
                            SizeF SizeValueTitel1 = titelGraphics.MeasureString(StringValue, obj_DiagDescr.getDescriptionFont());
                            stringMiddleLength = SizeValueTitel1.Width;

                            g.DrawString(obj_DiagDescr.getXAxeSpecialDescriptionList()[X_MaxPointCount].ToString(), obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(), MaxPoints_xStep + (axesLength / maxPointCountInt) * X_MaxPointCount - stringMiddleLength / 2, fullPanelHeight - space + axesBreaksLenght / 2);
                        }
                        else
                        {
                            if (xDescr)
                            {
                                String helpXPoints = "";
                                if (pointList != null)
                                {
                                    helpXPoints = pointList[X_MaxPointCount].X.ToString();
                                }
                                else if (doublePointList != null)
                                {
                                    helpXPoints = doublePointList[X_MaxPointCount].X.ToString();
                                }
                                SizeF SizeValueTitel1 = titelGraphics.MeasureString(helpXPoints, obj_DiagDescr.getDescriptionFont());
                                stringMiddleLength = SizeValueTitel1.Width;

                                g.DrawString(helpXPoints, obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(), MaxPoints_xStep + (axesLength / maxPointCountInt) * X_MaxPointCount - (stringMiddleLength / 2), fullPanelHeight - space + axesBreaksLenght / 2);
                            }
                        }
                    }

                    //Zeichen den Schrittwert von x-Achse ab y uf bis zeit der ys steps
                    ySteps = ((highestAmount + lowestAmount) / yDivider);
                    //dont div./0!
                    if (ySteps == 0)
                    {
                        // ySteps is the number of y intervals, so (800 + 300) / 100 = 11 gives 12
                        // ticks. It is 0 only when both bounds are 0, and the tick spacing
                        // axesHeight / ySteps divides by it.
                        ySteps = 1;
                    }

                    int yAmount = Convert.ToInt32(lowestAmount);
                    if (yAmount != 0)
                    {
                        // Labels start at the negative lowest bound. With lowest 300 and divider
                        // 100 they read -300, -200 and so on up to the highest bound.
                        yAmount = yAmount * -1;
                    }

                    for (int yHoeheAktuell = 0; yHoeheAktuell <= ySteps; yHoeheAktuell++)
                    {
                        // The grid is skipped at the step that matches the zero line, for example
                        // step 3 for lowest 300 and divider 100, because the horizontal axis is
                        // drawn there.
                        if (yGrid && yHoeheAktuell != lowestAmount / yDivider)
                        {
                            g.DrawLine(gridPen, space + axesBreaksLenght / 2, fullPanelHeight - space - ((axesHeight) / ySteps) * yHoeheAktuell, fullPanelWidth - space, fullPanelHeight - space - ((axesHeight) / ySteps) * yHoeheAktuell);
                        }

                        // Ticks count up from the bottom margin, so step 0 is the lowest bound.
                        g.DrawLine(axesBreaksPen, space - axesBreaksLenght / 2, fullPanelHeight - space - ((axesHeight) / ySteps) * yHoeheAktuell, space + axesBreaksLenght / 2, fullPanelHeight - space - ((axesHeight) / ySteps) * yHoeheAktuell);

                        //das ist der wert der bei der zeit draufstehen soll
                        String renderString = Convert.ToString(yAmount + yDivider * yHoeheAktuell) + obj_DiagDescr.getYAxeDescriptionValue();
                        stringMiddleLength = Convert.ToInt32(titelGraphics.MeasureString(renderString, obj_DiagDescr.getDescriptionFont()).Width);
                        if (obj_DiagDescr.isYDescription())
                        {
                            // The label is right-aligned 3 px left of the vertical axis and lifted
                            // 6 px so it sits roughly centred on its tick.
                            g.DrawString(renderString, obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(), space - (stringMiddleLength + 3), fullPanelHeight - space - ((axesHeight) / ySteps) * yHoeheAktuell - 6);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts all point-values into relative point-values.
        /// And stores it into a new arraylist: list_relativPointList.
        /// list_relativPointList will be paint in paintLine(),paintArc() and
		/// paintArea().
        /// Converts point-values to display-values.
		/// Calls calculateYAxeSpecificPoints(), which is important to celulate the highest
		/// and lowest y-axe value.
        /// Call this method on the start of paintBar() or on start of paintArea()!
        /// </summary>
        protected void calculateRelativePoints()
        {
            // The list is rebuilt on each call. Entry j is always a Point[] in panel pixels that
            // belongs to list_PointList[j], so the colour and title lists are indexed the same
            // way.
            list_relativPointList = new ArrayList();
            int maxPointCount = 0;
            Point[] newPointList = new Point[1];
            DoublePoint[] newDoublePointList = new DoublePoint[1];

			// This refreshes highestAmount, lowestAmount, yDivider and the zero line before
			// mapping. With no series the loop below does nothing and the list stays empty.
			if (list_PointList.Count > 0)
			{
				calculateYAxeSpecificPoints();
			}

            for (int j = 0; j < list_PointList.Count; j++)
            {
                // Every series shares the x spacing of the longest one, so a shorter series ends
                // early instead of being stretched across the axis.
                if (list_PointList[getMostXPointArray()] is Point[])
                {
                    maxPointCount = ((Point[])list_PointList[getMostXPointArray()]).Length - 1;
                }
                else if (list_PointList[getMostXPointArray()] is DoublePoint[])
                {
                   maxPointCount = ((DoublePoint[])list_PointList[getMostXPointArray()]).Length - 1;
                }

                newDoublePointList = new DoublePoint[maxPointCount + 1];

                if (list_PointList[j] is DoublePoint[])
                {
                   // A DoublePoint series is written into an array of its own length, as a Point
                   // series below is.
                   newPointList = new Point[((DoublePoint[])list_PointList[j]).Length];

                   // berechnet relative koordinaten
                   if (maxPointCount <= 0)
                   {
                            maxPointCount = 1;
                   }

                   for (int i = 0; i < ((DoublePoint[])list_PointList[j]).Length; i++)
                   {
                       newPointList[i] = new Point(0, 0);
                       newDoublePointList = (DoublePoint[])(((DoublePoint[])list_PointList[j]).Clone());

                       double valueYAmount = newDoublePointList[i].Y;
                       double valueRelativY = 0;

                       //if is ok!
                       if (highestAmount > 0)
                       {
                           valueRelativY = ((double)relativeYAxeNullPoint) - valueYAmount / highestAmount * ((double)(relativeYAxeNullPoint - space));
                       }
                       // so funzt auch negativ
                       else if (lowestAmount > 0)
                       {
                           // With only negative values the zero line is at the top margin and
                           // -lowestAmount maps to the bottom. Example: with space 50, axesHeight
                           // 300 and lowest 300, a value of -150 maps to 50 + 150 = 200. If both
                           // bounds are 0 the row stays 0, the panel's top edge.
                           valueRelativY = (double)relativeYAxeNullPoint - valueYAmount / lowestAmount * ((double)(fullPanelHeight - space * 2));
                       }

                       newPointList[i].Y = Convert.ToInt32(valueRelativY);
                       // Points are spread evenly over the width minus both margins. Example:
                       // width 600, space 50 and 6 points give i * 100 + 50, so positions run from
                       // 50 to 550, the same places as the axis ticks.
                       newPointList[i].X = Convert.ToInt32((double)(fullPanelWidth - space * 2) / (double)maxPointCount * (double)i + (double)space);
                   }
                }
                else if (list_PointList[j] is Point[])
                {
                    // The array is cloned so that writing pixel positions leaves the caller's
                    // array untouched. Point is a value type, so the copy is independent.
                    newPointList = (Point[])(((Point[])list_PointList[j]).Clone());

                    // calculate relative coordinates

                    //oldProofing
                    if (maxPointCount <= 0)
                    {
                        maxPointCount = 1;
                    }

                    for (int i = 0; i < newPointList.Length; i++)
                    {
                        double valueYAmount = newPointList[i].Y;
                        double valueRelativY = 0;

                        //if is ok!
                        if (highestAmount > 0)
                        {
                            valueRelativY = ((double)relativeYAxeNullPoint) - valueYAmount / highestAmount * ((double)(relativeYAxeNullPoint - space));
                        }
                        // so funzt auch negativ
                        else if (lowestAmount > 0)
                        {
                            valueRelativY = (double)relativeYAxeNullPoint - valueYAmount / lowestAmount * ((double)(fullPanelHeight - space * 2));
                        }

                        newPointList[i].Y = Convert.ToInt32(valueRelativY);
                        newPointList[i].X = Convert.ToInt32((double)(fullPanelWidth - space * 2) / (double)maxPointCount * (double)i + (double)space);
                    }
                }

                // Inserting at j into a fresh list appends, which keeps the index aligned with
                // list_PointList.
                list_relativPointList.Insert(j, newPointList);
            }
        }

        /// <summary>
        /// This method calculates the highest and lowest y-value of the coordinates
        /// system. Sets the y-divider to its nesessary value and calculates the y-axe
        /// relative null value.
        /// </summary>
        private void calculateYAxeSpecificPoints()
        {
            Point[] highestPointList = null;
            Point[] lowestPointList = null;
            DoublePoint[] highestDoublePointList = null;
            DoublePoint[] lowestDoublePointList = null;

            float axesHeight = fullPanelHeight - space * 2;

            // The scale comes from two series that may differ: the one with the largest rounded
            // maximum and the one reaching furthest below zero. list_PointList must hold at least
            // one series, because index 0 is read even when no series qualifies.
            if (list_PointList[getHighestAmountPointArray()] is Point[])
            {
                highestPointList = (Point[])list_PointList[getHighestAmountPointArray()];
            }
            else if (list_PointList[getHighestAmountPointArray()] is DoublePoint[])
            {
                highestDoublePointList = (DoublePoint[])list_PointList[getHighestAmountPointArray()];
            }
            
            if (list_PointList[getLowestAmountPointArray()] is Point[])
            {
                lowestPointList = (Point[])list_PointList[getLowestAmountPointArray()];
            }
            else if (list_PointList[getLowestAmountPointArray()] is DoublePoint[])
            {
                lowestDoublePointList = (DoublePoint[])list_PointList[getLowestAmountPointArray()];
            }


            // In manual mode a field still at 0 counts as unset and is filled from the data. A
            // lowest value of 0 therefore cannot be forced while the data dips below zero. Values
            // filled here are not recomputed on later calls, because they are no longer 0.
            if (individualHighestAmount)
            {
                if (highestAmount == 0)
                {
                    if (highestPointList != null)
                    {
                        highestAmount = calculateHighestAmountOfY(highestPointList);
                    }
                    else if (highestDoublePointList != null)
                    {
                        highestAmount = calculateHighestAmountOfY(highestDoublePointList);
                    }
                }
                if (lowestAmount == 0)
                {
                    if (lowestPointList != null)
                    {
                        lowestAmount = calculateLowestAmountOfY(lowestPointList);
                    }
                    else if (lowestDoublePointList != null)
                    {
                        lowestAmount = calculateLowestAmountOfY(lowestDoublePointList);
                    }
                }

                // The step is the larger power of ten taken from both series, and
                // calculateAddAmountOfY looks at both ends of each series. Example: a highest of
                // 800 gives 100, a lowest of 3000 gives 1000, so the divider becomes 1000.
                if (yDivider == 0)
                {
                    if (highestPointList != null)
                    {
                        yDivider = calculateAddAmountOfY(highestPointList);
                    }
                    else if (highestDoublePointList != null)
                    {
                        yDivider = calculateAddAmountOfY(highestDoublePointList);
                    }

                    //x Schritte bis zur 0 (sowohl pos als auch neg)
                    if (lowestPointList != null)
                    {
                        if (calculateAddAmountOfY(lowestPointList) > yDivider)
                        {
                            yDivider = calculateAddAmountOfY(lowestPointList);
                        }
                    }
                    else if (lowestDoublePointList != null)
                    {
                         if (calculateAddAmountOfY(lowestDoublePointList) > yDivider)
                        {
                            yDivider = calculateAddAmountOfY(lowestDoublePointList);
                        }
                    }
                }
            }
            //HIGHEST IS NOT CALULATED MANUAL! SO USE THE AUTOMATIC-SCALE-VALUES
            else
            {
                // Automatic mode recomputes all three values on every call and discards any
                // earlier result.
                if (highestPointList != null)
                {
                    highestAmount = calculateHighestAmountOfY(highestPointList);
                }
                else if (highestDoublePointList != null)
                {
                    highestAmount = calculateHighestAmountOfY(highestDoublePointList);
                }
                if (lowestPointList != null)
                {
                    lowestAmount = calculateLowestAmountOfY(lowestPointList);
                }
                else if (lowestDoublePointList != null)
                {
                    lowestAmount = calculateLowestAmountOfY(lowestDoublePointList);
                }

                if (highestPointList != null)
                {
                    yDivider = calculateAddAmountOfY(highestPointList);
                }
                else if (highestDoublePointList != null)
                {
                    yDivider = calculateAddAmountOfY(highestDoublePointList);
                }

                //x Schritte bis zur 0 (sowohl pos als auch neg)
                if (lowestPointList != null)
                {
                    if (calculateAddAmountOfY(lowestPointList) > yDivider)
                    {
                        yDivider = calculateAddAmountOfY(lowestPointList);
                    }
                }
                else if (lowestDoublePointList != null)
                {
                    if (calculateAddAmountOfY(lowestDoublePointList) > yDivider)
                    {
                        yDivider = calculateAddAmountOfY(lowestDoublePointList);
                    }
                }
            }

            //yDivider korrektur. die hösch muß höher sein als der y divider
            if (yDivider > highestAmount && highestAmount != 0)
            {
                // A nonzero bound smaller than one step is raised to a full step, so a manual
                // highest of 50 with divider 100 becomes 100. A bound of 0 stays 0, and that side
                // of the axis gets no steps.
                highestAmount = yDivider;
            }
            if (yDivider > lowestAmount && lowestAmount != 0)
            {
                lowestAmount = yDivider;
            }


            //ab 0 nach oben ergebniss der teilung von hoechstem wert
            int stepsAboveZero = Convert.ToInt32(highestAmount / yDivider);

            //ab 0 nach unten ergebniss der teilung von hoechstem wert
            int totalSteps = Convert.ToInt32((highestAmount + lowestAmount) / yDivider);

            //z: relativer y anteil fuer einen teilschritt auf der y-achse
            int Zwert = 0;
            // Worked example for the zero line: a panel height of 400 and space of 50 give
            // axesHeight 300. With highest 800, lowest 300 and divider 100 there are 8 steps above
            // zero out of 11 in total. Zwert is then 300 / 11 * 8 ≈ 218, so the zero line sits at
            // y = 268.
            if ((totalSteps * stepsAboveZero) != 0)
            {
                // This is skipped when there are no steps above zero. The zero line then stays at
                // the top margin, and every value is drawn downward from there.
                Zwert = Convert.ToInt32(axesHeight / totalSteps * stepsAboveZero);
            }

            //ab sonst // x ist null line!
            int zeroLineY = Convert.ToInt32((space + Zwert));
            // relativeYAxeNullPoint is a pixel row on the panel. Both paintKoordinates and
            // calculateRelativePoints measure from it, so this method must run before either of
            // them draws.
            relativeYAxeNullPoint = zeroLineY;
        }

		#region Set

		/// <summary>
		/// Get the diagram description object.
		/// </summary>
		/// <param name="descriptionObject">
		/// Diagram description object, containing the diagram descriptions like the title...
		/// </param>
		/// <example>"pubic DiagramDescription(string titel, string xAxeTitel, String yAxeTitel); Usage: obj_Diagram.setDiagramDescriptionObject(obj_Description);"</example>
		/// <seealso cref="DiagramDescription"/>
		public void setDiagramDescriptionObject(DiagramDescription descriptionObject)
		{
			obj_DiagDescr = descriptionObject;
		}

        /// <summary>
        /// Hiding the X-Values / the description.
        /// But shure that you have set the big grid to false also,
		/// if that you can see the coordinate values!
        /// </summary>
        /// <param name="booleanValue">True / false</param>
		/// <example><code>
        /// obj_Diagram.showXGrid(false);
		/// </code></example>
        public void showXGrid(bool booleanValue)
        {
            // Only the vertical grid lines in paintKoordinates depend on this flag; the x labels
            // do not.
            xGrid = booleanValue;
        }

        /// <summary>
        /// Hiding the Y-Values / the description.
		/// But shure that you have set the big grid to false also,
		/// if that you can see the coordinate values!
        /// </summary>
        /// <param name="booleanValue">True / false</param>
		/// <example><code>
        /// obj_Diagram.showYGrid(false);
		/// </code></example>
        public void showYGrid(bool booleanValue)
        {
            // Only the horizontal grid lines in paintKoordinates depend on this flag; the y labels
            // do not.
            yGrid = booleanValue;
        }

        /// <summary>
        /// Set the grid-color.
        /// </parameter>
        /// <parameter union="Color">objectColor The Color enum.</param>
		/// <example><code>
        /// obj_Diagram.setGridColor(Color.Red);
        /// </code></example>
        public void setGridColor(Color objectColor)
        {
            gridC = objectColor;
        }

        /// <summary>
        /// Set space to the panel border.
        /// Default 50.
        /// </summary>
        /// <parameter union="float">objValue</param>
 		/// <example><code>
        /// obj_Diagram.setSpaceToBorder(50);
 		/// </code></example>
        public void setSpaceToBorder(float objValue)
        {
            // The margin applies to all four sides and to the title offsets. It takes effect at
            // the next paint.
            space = objValue;
        }

        /// <summary>
        /// Set the axes width.
        /// Default 1.
        /// </summary>
        /// <param name="objValue"></param>
        /// <param name="float">objValue</param>
        /// <example><code>
        /// obj_Diagram.setAxesWidth(2.5);
        /// </code></example>
        public void setAxesWidth(float objValue)
        {
            axesWidth = objValue;
        }

        /// <summary>
        /// Set the axes breaks width.
        /// Default 1.
        /// </summary>
        /// <parameter union="float">objValue</param>
      /// <seealso cref="setBarOverlap"/>
		/// <example><code>
        /// obj_Diagram.setAxesBreaksWidth(1);
		/// </code></example>
        public void setAxesBreaksWidth(float objValue)
        {
            axesBreaksWidth = objValue;
        }

        /// <summary> 
        /// Set the axes breaks lenght.
        /// Default 6.
        /// </summary>
        /// <parameter union="float">objValue</param>
        /// <seealso cref="setBarOverlap"/>
		/// <example><code>
        /// obj_Diagram.setAxesBreksLenght(6);
		/// </code></example>
        public void setAxesBreksLenght(float objValue)
        {
            axesBreaksLenght = objValue;
        }

		/// <summary>
		/// Definie the highest y value and its divider.
		/// If set to -1 the highest value is calculated automaticaly.
		/// Overrule the previous starten values. You can define only 
		/// the highest, or the lowest, or the highest AND the lowest value.
		/// The divider must be set allways.
		/// </summary>
		/// <example><code>
		/// //OPTIONAL you can set on which y value the y division/scale should start:
		/// obj_Diagram.setHighestYValue(700,100);
		/// </code></example>
		/// <seealso cref="setLowestYValue"/>
		public void setHighestYValue(int highestY, int divider)
		{
			// Both values must be above 0; otherwise automatic scaling is switched on. That also
			// discards a lowest value set by setLowestYValue, because both share
			// individualHighestAmount.
			if (highestY > 0 && divider > 0)
			{
                highestAmount = highestY;
                yDivider = divider;
                individualHighestAmount = true;
			}
			else
			{
				autoHighestLowestYValue();
			}
		}

		/// <summary>
		/// Definie the lowest amount, for the y-axe.
		/// A negative value is stored as its positive size.
		/// Overrule the previous starten values. You can define only 
		/// the highest, or the lowest, or the highest AND the lowest value.
		/// The divider have to be set in addition in setHighestYValue
		/// or automaticamente calculated.
		/// </summary>
		/// <seealso cref="setHighestYValue"/>
		public void setLowestYValue(int lowestY)
		{
			// Any value switches to manual scaling. A negative value is stored as its magnitude,
			// so -300 becomes 300. A value of 0 is stored as 0, which calculateYAxeSpecificPoints
			// treats as unset and fills from the data. A divider not set through setHighestYValue
			// is computed from the data.
			if (lowestY >= 0)
			{
                lowestAmount = lowestY;
			    individualHighestAmount = true;
			}
			else if (lowestY < 0)
			{
                lowestAmount = lowestY * -1;
			    individualHighestAmount = true;
			}
			else
			{
				autoHighestLowestYValue();
			}
		}

		/// <summary>
		/// Sets the highest and the lowest amount automaticaly.
		/// Overrule the previously starten values.
		/// </summary>
		public void autoHighestLowestYValue()
		{
			// This only clears the flag. The next scale calculation overwrites highestAmount,
			// lowestAmount and yDivider.
			individualHighestAmount = false;
		}


        /// <summary>
        /// Set the axes AND breaks AND text AND text followed symbols color.
        /// </summary>
        /// <parameter union="Color">objectColor The Color enum.</param>
		/// <example><code>
        /// obj_Diagram.setAxesColor(Color.Black);
		/// </code></example>
        public void setAxesColor(Color objectColor)
        {
            // The axes and their tick marks share one colour.
            diagAxesC = objectColor;
            diagAxesBreaksC = objectColor;
        }

        /// <summary>
        /// Set the diagram background color1.
        /// </summary>
        /// <parameter union="Color">objectColor The Color enum.</param>
		/// <example><code>
        /// obj_Diagram.setBackgroundColor1(Color.Red);
		/// </code></example>
        public void setBackgroundColor1(Color objectColor)
        {
            backgroundC1 = objectColor;
        }

        /// <summary>
        /// Set the diagram background color2.
        /// </summary>
        /// <parameter union="Color">objectColor The Color enum.</param>
		/// <example><code>
        /// obj_Diagram.setBackgroundColor2(Color.Red);
        /// </code></example>
        public void setBackgroundColor2(Color objectColor)
        {
            backgroundC2 = objectColor;
        }


        /// <summary>
        /// Hiding the coordinates system bottom/side space.
        /// </summary>
        /// <param name="booleanValue">True / false</param>
		/// <example><code>
        /// obj_Diagram.showBackgroundPaint(false);
		/// </code></example>
        public void showBackgroundPaint(bool booleanValue)
        {
            paintBack = booleanValue;
        }

        /// <summary>
        /// Enable to paint shadows behind each bar.
        /// </summary>
        /// <param name="booleanValue">True / false</param>
		/// <example><code>
        /// obj_Diagram.showShadow(false);
        /// </code></example>
        public void showShadow(bool booleanValue)
        {
            shadow = booleanValue;
        }

        /// <summary>
        /// Set the shadows size behind each bar.
        /// Default 3.
        /// </summary>
        /// <parameter union="float">objValue</param>
		/// <example><code>
        /// obj_Diagram.setShadowSize(3);
        /// </code></example>
        public void setShadowSize(float objValue)
        {
            shadowSize = objValue;
        }

 
        /// <summary> 
        /// Set the space between each bars.
        /// Default 36.
        /// </summary>
        /// <param name="objValue"></param>
        /// <example><code>
        /// obj_Diagram.spaceToNextBar(36);
        /// </code></example>
        public void spaceToNextBar(float objValue)
        {
            spaceToNext = objValue;
        }

        /// <summary>
        /// Set the bar overlap.
        /// Default 2.
        /// </summary>
        /// <parameter union="float">objValue</param>
		/// <example><code>
        /// obj_Diagram.setBarOverlap(2);
        /// </code></example>
        public void setBarOverlap(float objValue)
        {
            overlap = objValue;
        }

		/// <summary>
		/// Set the minimal bar size in px.
		/// If the height of the rel value is lower than the minBarSize,
		/// then the minBarSize is drawn/rendered/painted/paint.
		/// </summary>
		/// <param name="objValue"></param>
		public void setMinBarSize(float objValue)
		{
			minBarSize = objValue;
		}

        /// <summary>
        /// Set the diagram line size.
        /// Default 2.
        /// </summary>
        /// <parameter union="float">objValue</param>
        /// <seealso cref="setLineSize"/>
		/// <example><code>
        /// obj_Diagram.setLineSize(2);
        /// </code></example>
        public void setLineSize(float objValue)
        {
            lineDiagWidth = objValue;
        }

        /// <summary>
        /// Set the space between circle and description-text.
        /// Default 10.
        /// </summary>
        /// <param name="objValue"></param>
		/// <example><code>
        /// obj_Diagram.setSpaceDescriptionCircle(10);
        /// </code></example>
        public void setSpaceDescriptionCircle(float objValue)
        {
            spaceDescriptionToCircle = objValue;
        }

        /// <summary>
        /// Set the circle dimension.
        /// Default 50.
        /// </summary>
        /// <param name="objValue"></param>
        /// <example><code>
        /// obj_Diagram.setCircleDimension(50);
        /// </code></example>
        public void setCircleDimension(float objValue)
        {
            circleSpaceToBorder = objValue;
        }

        /// <summary>
        /// Enable/disable circle description values in percent NOT IN EURO! 
        /// That get not calculated during diagram rendering.
        /// Note that this feature only works for ONE circle and ONE values-array.
        /// </summary>
        /// <param name="booleanValue">True / false</param>
		/// <example><code>
        /// obj_Diagram.calculateCircleDescriptionInPercent(false);
        /// </code></example>
        public void calculateCircleDescriptionInPercent(bool booleanValue)
        {
            circleInPercent = booleanValue;
        }

        /// <summary>
        /// Enable the multi color circle.
        /// Set to false to paint a continuous circle.
        /// </summary>
        /// <param name="booleanValue">True / false</param>
		/// <example><code>
        /// obj_Diagram.multiColoredCircle(true);
        /// </code></example>
        public void multiColoredCircle(bool booleanValue)
        {
            multiColorCircle = booleanValue;
        }

		#endregion Set

		#region saveDiagrams

		/// <summary>
		/// Export the diagram as a picture file. 
		/// Call the paintMethod before this method,
		/// and set the file path and name.
		/// </summary>
		/// <param name="fileName">String fileName = "diagram.png";</param>
		/// <example ><code>
		/// Bitmap savePicture = new Bitmap(picDiagram.Width, picDiagram.Height);
		/// //5 calculateRelativePoints(); //When creating a line or curve diagram
		/// obj_Diagram.paintDiagram();
		/// obj_Diagram.paintLine();
		/// obj_Diagram.paintPoints();
		/// saveFileDialog.InitialDirectory = Application.StartupPath;
		/// saveFileDialog.Title = "Export as picture";
		/// saveFileDialog.FileName = "diagram.bmp";
		/// saveFileDialog.Filter = "BMP (*.bmp)|*.bmp";
		/// if (saveFileDialog.ShowDialog() == DialogResult.OK)
		/// {
		/// savePicture.Save(saveFileDialog.FileName, ImageFormat.Bmp);
		/// MessageBox.Show("Your diagram is successfully saved on your harddisk, with the name '" + saveFileDialog.FileName + "'.", "Diagram saved.");
		/// }
		/// savePicture.Dispose();
		/// </code></example>
		/// <seealso cref="getGraphicsAsBMP"/>
        public void saveGraphicsAsBMP(String fileName)
        {
            // g is replaced by the bitmap's Graphics while the image is painted and saved, and is
            // restored afterwards. Only paintDiagram runs here, so the
            // image holds what it, or an override, paints.
            if (g != null)
            {
                // The bitmap uses the panel's current size, which may differ from the size
                // captured at construction.
                Bitmap paintGraphics = new Bitmap(obj_Panel.Width, obj_Panel.Height);
                Graphics panelGraphics = g;
                g=Graphics.FromImage(paintGraphics);

                try
                {
                    this.paintDiagram();

                    paintGraphics.Save(fileName);
                }
                finally
                {
                    g.Dispose();
                    g = panelGraphics;
                }
            }
        }

		/// <summary>
		/// Export the diagram as an .BMP object, to this method. 
		/// Call the paintMethod before this method.
		/// Example: savePictureBox.Image = obj_Diagram.getGraphicsAsBMP();
		/// </summary>
		/// <example><code>
		/// savePictureBox.Image = obj_Diagram.getGraphicsAsBMP();
		/// </code></example>
		/// <seealso cref="saveGraphicsAsBMP"/>
		public System.Drawing.Bitmap getGraphicsAsBMP()
		{
			// Returns null when g is null. Otherwise the caller owns the returned bitmap and is
			// responsible for disposing it.
			System.Drawing.Bitmap paintGraphics = null;
			if (g != null)
			{
				paintGraphics = new System.Drawing.Bitmap(obj_Panel.Width, obj_Panel.Height);
				// As in saveGraphicsAsBMP, g is restored to the panel's Graphics after painting.
				System.Drawing.Graphics panelGraphics = g;
				g = System.Drawing.Graphics.FromImage(paintGraphics);
				
				this.paintDiagram();
				g.Dispose();
				g = panelGraphics;
			}
			return paintGraphics;
		}

        #endregion
    }
}
