/*
 * Draws chart frames onto a Windows Forms panel from data series held as Point or DoublePoint
 * arrays, each kept in a list parallel to its colour and title. paintDiagram rebuilds the pens and
 * background brush from the current settings and fills the background. When any series is present,
 * paintKoordinates and calculateRelativePoints first call calculateYAxeSpecificPoints. It sets the
 * shared fields highestAmount, lowestAmount, yDivider and relativeYAxeNullPoint, which the axis
 * ticks, labels and pixel positions depend on. The setters only store values that the next paint
 * reads, and the bitmap methods point the shared Graphics at an image, repaint, then restore it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SOLVARA.Diagrams;

namespace SOLVARA.Diagrams
{
	/// <summary>
	/// Erstellt verschiedenste Arten von bildlichen Darstellungen. Dabei kann man
	/// alle Pfadabschnitte(Linien zwischen zwei Punkten) individuell konfigurieren.
	/// Dies kann automatisch, oder eigenhändig geschehen.
	/// </summary>
	public class Diagram
	{
		//Globale Referenzen

		protected Graphics g;

		/// <summary>
		/// Panel that is drawn on and whose Graphics is created in the constructors; the bitmap
		/// methods take their image size from it.
		/// </summary>
		protected System.Windows.Forms.Panel obj_Panel = new System.Windows.Forms.Panel();

		/// <summary>
		/// Supplies the titles, fonts, brushes, title position, x label list and y unit suffix that
		/// paintKoordinates draws.
		/// </summary>
		protected DiagramDescription obj_DiagDescr;


		/// <summary>
		/// Each entry is a whole data series, either a Point[] or a DoublePoint[]; index i here
		/// lines up with index i in the colour and title lists.
		/// </summary>
		protected ArrayList list_PointList = new ArrayList();

		/// <summary>
		/// Filled by calculateRelativePoints with one Point[] per series in pixel coordinates, in
		/// the same order as list_PointList.
		/// </summary>
		protected ArrayList list_relativPointList = new ArrayList();

		/// <summary>
		/// Holds a single Color per series, or a Color[] with one colour per point when the
		/// DoublePoint overload with a colour array was used.
		/// </summary>
		protected ArrayList list_colorList = new ArrayList();

		/// <summary>
		/// Series titles, kept at the same index as their series.
		/// </summary>
		protected ArrayList list_ValueTitel = new ArrayList();


		//----------------------------

		//Globale Variablen

		protected float fullPanelHeight;

		protected float fullPanelWidth;

		/// <summary>
		/// Top of the y scale in data units, rounded up to a leading digit plus one followed by
		/// zeros (237 becomes 300).
		/// </summary>
		protected float highestAmount;

		/// <summary>
		/// Depth of the y scale below zero, stored as a positive number (a minimum of -37 is kept
		/// as 40).
		/// </summary>
		protected float lowestAmount;

		/// <summary>
		/// Distance between two y ticks in data units, a power of ten such as 100.
		/// </summary>
		protected float yDivider;

		/// <summary>
		/// Number of y tick intervals from the bottom of the plot area to the top, (highestAmount +
		/// lowestAmount) / yDivider.
		/// </summary>
		protected float ySteps;

		/// <summary>
		/// Pixel y of the zero line where the x axis is drawn, measured from the top of the panel.
		/// </summary>
		protected int relativeYAxeNullPoint;



		/// <summary>
		/// space is the margin in pixels between the plot area and every panel edge; the axis, tick
		/// and shadow values are pixel widths and lengths for the pens.
		/// </summary>
		protected float space = 50, axesWidth = 1, 
			axesBreaksWidth = 1, axesBreaksLenght = 6, minBarSize,
			shadowSize = 3, overlap = 2, spaceToNext = 36,
			lineDiagWidth = 2, circleSpaceToBorder = 50, spaceDescriptionToCircle = 10;

		/// <summary>
		/// individualHighestAmount selects whether calculateYAxeSpecificPoints keeps scale values
		/// that were set manually (true) or recomputes all of them (false).
		/// </summary>
		protected bool individualHighestAmount, xGrid = true, yGrid = true,
			xDescr = true, yDescr = true, shadow = true, paintBack = true, 
			circleInPercent, multiColorCircle = true;
		//----------------------------

		//Diagram farbliche Referenzen
		protected Color backgroundC1 = Color.Lavender,
			backgroundC2 = Color.WhiteSmoke,

			diagAxesC = Color.Black,
			diagAxesBreaksC = Color.Black,

			defaultVariableC = Color.OrangeRed,
			gridC = Color.DarkGray;

		/// <summary>
		/// Built anew by initializeComponents on each paint, so colour and width setters take
		/// effect only at the next paintDiagram.
		/// </summary>
		protected System.Drawing.Pen axesPen, axesBreaksPen, gridPen, shadowPen, lineDiagPen;

		protected LinearGradientBrush backgroundBrush, barDiagrammBrush; 
		//----------------------------



		/// <summary>
		/// Erstellung des Diagramms, ein Panel wird benoetigt!
		/// </summary>
		public Diagram(Panel panel)
		{
			// The panel size is copied into fullPanelWidth and fullPanelHeight below; the layout
			// methods here work from these copies, not from the panel's current size.
			obj_Panel = panel;

			obj_DiagDescr = new DiagramDescription(obj_Panel, 0, 0);

			g = obj_Panel.CreateGraphics();

			fullPanelHeight = panel.Height;
			fullPanelWidth = panel.Width;
		}

		/// <summary>
		/// Same setup as the other constructor, but the given description object is used and the
		/// first series is added straight away with its colour and title.
		/// </summary>
		public Diagram(Panel panel, Point[] pointArray, Color valueColor, 
			string valueArrayTitel, DiagramDescription descriptionObject)
		{
			obj_Panel = panel;

			obj_DiagDescr = descriptionObject;

			list_PointList.Add(pointArray);

			list_colorList.Add(valueColor);

			g = obj_Panel.CreateGraphics();

			fullPanelHeight = panel.Height;
			fullPanelWidth = panel.Width;

			this.list_ValueTitel.Add(valueArrayTitel);
		}

		/// <summary>
		/// Must run before any drawing that uses the pens or background brush; paintDiagram calls
		/// it first. The brush runs diagonally from the top left corner (backgroundC1) to the
		/// bottom right (backgroundC2).
		/// </summary>
		protected void initializeComponents()
		{
			axesPen = new Pen(diagAxesC, axesWidth);

			axesBreaksPen = new Pen(diagAxesBreaksC, axesBreaksWidth);

			gridPen = new Pen(gridC, axesBreaksWidth);

			shadowPen = new Pen(Color.Gray, shadowSize);

			backgroundBrush = new LinearGradientBrush
				(new Point(0,0), new Point(Convert.ToInt32(fullPanelWidth),
				Convert.ToInt32(fullPanelHeight)), backgroundC1, backgroundC2);
		}

		/// <summary>
		/// Fuegt den Wertereihen neue Punkte hinzu.
		/// </summary>
		/// <param name="pointArray">Positionen der zu zeichnenden Punkte</param>
		/// <param name="valueColor">Farbige Darstellung dieser Wertereihe</param>
		/// <param name="valueArrayTitel">Bezeichnung dieser Wertereihe</param>
		public void addPoints(Point[] pointArray, Color valueColor, string valueArrayTitel)
		{
			// The three lists are always appended together so that one index addresses a series,
			// its colour and its title.
			list_PointList.Add(pointArray);

			list_colorList.Add(valueColor);

			list_ValueTitel.Add(valueArrayTitel);
		}

		/// <summary>
		/// DoublePoint overload; the array is stored as DoublePoint[] and the later calculations
		/// round its Y values to integers.
		/// </summary>
		public void addPoints(DoublePoint[] pointArray, Color valueColor, string valueArrayTitel)
		{
			list_PointList.Add(pointArray);

			list_colorList.Add(valueColor);

			list_ValueTitel.Add(valueArrayTitel);
		}

		/// <summary>
		/// Gives each point its own colour. The colour count must match the point count; otherwise
		/// it throws before anything is added, so the three lists stay aligned.
		/// </summary>
		public void addPoints(DoublePoint[] pointArray, Color[] valueColors, string valueArrayTitel)
		{
			if(valueColors.Length != pointArray.Length)
			{
				throw new Exception("Not enought colors for this value row!"); 
			}
			else
			{
				list_PointList.Add(pointArray);

				list_colorList.Add(valueColors);

				list_ValueTitel.Add(valueArrayTitel);
			}
		}

		/// <summary>
		/// Entfernt eine Wertereihe anhand deren Index(zu Beginn das erste hinzugefuegte == 0) 
		/// aus dem Diagramm.
		/// </summary>
		public void removePointArray(int index)
		{
			// The same index is removed from all three lists. An index out of range makes the
			// first RemoveAt throw before anything is removed.
			list_PointList.RemoveAt(index);

			list_colorList.RemoveAt(index);

			list_ValueTitel.RemoveAt(index);
		}

		/// <summary>
		/// Gibt alle vorhandenen Wertereihen als ArrayList zurueck.
		/// </summary>
		public ArrayList getPointArray()
		{
			// Returns the live list itself, so anything added or removed through it bypasses the
			// colour and title lists.
			return list_PointList;
		}


		/// <summary>
		/// Returns the index of the series with the most points; on a tie the earlier series wins,
		/// and 0 is returned when the list is empty. Callers check that the list is not empty
		/// before using the index.
		/// </summary>
		protected int getMostXPointArray()
		{
			int longestSeriesIndex = 0, 
				longestLength = 0;



			for(int i=0; i < list_PointList.Count; i++)
			{
				if(list_PointList[i] is Point[])
				{
					Point[] otherPointArray = ((Point[])list_PointList[i]);

					if(otherPointArray.Length > longestLength)
					{
						longestLength = otherPointArray.Length;

						longestSeriesIndex = i;
					}
				}
				else if(list_PointList[i] is DoublePoint[])
				{
					DoublePoint[] otherPointArray = ((DoublePoint[])list_PointList[i]);

					if(otherPointArray.Length > longestLength)
					{
						longestLength = otherPointArray.Length;

						longestSeriesIndex = i;
					}
				}

			}

			return longestSeriesIndex;			
		}


		/// <summary>
		/// Returns the index of the series whose rounded-up maximum Y is largest. The first such
		/// series wins on a tie, and if no series has a positive Y the result is 0.
		/// </summary>
		protected int getHighestAmountPointArray()
		{
			int highestSeriesIndex = 0, 
				highestValue = 0;



			for(int i=0; i < list_PointList.Count; i++)
			{
				if(list_PointList[i] is Point[])
				{
					Point[] otherPointArray = ((Point[])list_PointList[i]);

					if(calculateHighestAmountOfY(otherPointArray) > highestValue)
					{
						highestValue = calculateHighestAmountOfY(otherPointArray);

						highestSeriesIndex = i;
					}
				}
				else if(list_PointList[i] is DoublePoint[])
				{
					DoublePoint[] otherPointArray = ((DoublePoint[])list_PointList[i]);

					if(calculateHighestAmountOfY(otherPointArray) > highestValue)
					{
						highestValue = calculateHighestAmountOfY(otherPointArray);

						highestSeriesIndex = i;
					}
				}

			}

			return highestSeriesIndex;			
		}

		/// <summary>
		/// Returns the index of the series reaching furthest below zero. calculateLowestAmountOfY
		/// gives that depth as a positive number, so a larger value means a deeper minimum, and the
		/// comparison is "greater than". The result is 0 when no series is negative.
		/// </summary>
		protected int getLowestAmountPointArray()
		{
			int  lowestSeriesIndex = 0, 
				lowestValue = 0;

			for(int i=0; i < list_PointList.Count; i++)
			{
				if(list_PointList[i] is Point[])
				{
					Point[] otherPointArray = ((Point[])list_PointList[i]);

					if(calculateLowestAmountOfY(otherPointArray) > lowestValue)
					{
						lowestValue = calculateLowestAmountOfY(otherPointArray);

						lowestSeriesIndex = i;
					}
				}
				else if(list_PointList[i] is DoublePoint[])
				{
					DoublePoint[] otherPointArray = ((DoublePoint[])list_PointList[i]);

					if(calculateLowestAmountOfY(otherPointArray) > lowestValue)
					{
						lowestValue = calculateLowestAmountOfY(otherPointArray);

						lowestSeriesIndex = i;
					}
				}

			}

			return lowestSeriesIndex;			
		}

		/// <summary>
		/// Zeichnet das Diagramm, mit den gegebenen Parameter. Die explizite
		/// Beschreibung des Diagrammes wird hier noch nicht gezeichnet.Dies ist
		/// der erste Schritt des Zeichenvorganges.
		/// </summary>
		public virtual void paintDiagram()
		{
			// Only the first drawing step; callers wanting axes or point positions call
			// paintKoordinates or calculateRelativePoints as well.
			initializeComponents();

			paintBackground();
		}

		/// <summary>
		/// Zeichnet den Hintergrund des Diagramms.
		/// </summary>
		protected void paintBackground()
		{
			// When paintBack is false the panel keeps whatever was drawn on it before.
			if(paintBack == true)
			{
				g.FillRectangle(backgroundBrush, 0, 0, fullPanelWidth, fullPanelHeight);
			}
		}

		/// <summary>
		/// Ermittelt den hoechsten Absolutwert anhand eines Points-Array.
		/// </summary>
		private int calculateHighestAmountOfY(Point[] pointList)
		{
			// Starts at 0, so only positive Y values can raise it; a series with no positive
			// values returns 0.
			int highestAmount = 0;

			String amountLenghtChanger = string.Empty, modifiedAmount = string.Empty;

			for(int i=0; i < pointList.Length; i++)
			{
				if(pointList[i].Y > highestAmount)
				{
					highestAmount = pointList[i].Y;
				}
			}

			amountLenghtChanger = highestAmount.ToString();

			// Rounds up by the leading digit: 237 gives "2", incremented to 3, then two zeros are
			// appended, giving 300. A leading 9 carries over, so 95 becomes 100.
			if(amountLenghtChanger.Length != 0 && amountLenghtChanger.Equals("0") == false)
			{
				modifiedAmount = amountLenghtChanger.Substring(0,1);

				highestAmount = Convert.ToInt32(modifiedAmount);

				highestAmount++;

				modifiedAmount = highestAmount.ToString();

				for(int i=0; i < amountLenghtChanger.Length-1; i++)
				{
					modifiedAmount = modifiedAmount + "0";
				}

				highestAmount = Convert.ToInt32(modifiedAmount);
			}

			return highestAmount;
		}

		//Ergänzt für double punkte


		private int calculateHighestAmountOfY(DoublePoint[] pointList)
		{
			// Same rounding as the Point overload, but each Y larger than the current value is
			// first converted to int (rounding to nearest, halves to even), so 237.6 is taken as
			// 238 and gives 300.
			int highestAmount = 0;

			String amountLenghtChanger = string.Empty, modifiedAmount = string.Empty;

			for(int i=0; i < pointList.Length; i++)
			{
				if(pointList[i].Y > highestAmount)
				{
					highestAmount = Convert.ToInt32(pointList[i].Y);
				}
			}

			amountLenghtChanger = highestAmount.ToString();

			if(amountLenghtChanger.Length != 0 && amountLenghtChanger.Equals("0") == false)
			{
				modifiedAmount = amountLenghtChanger.Substring(0,1);

				highestAmount = Convert.ToInt32(modifiedAmount);

				highestAmount++;

				modifiedAmount = highestAmount.ToString();

				for(int i=0; i < amountLenghtChanger.Length-1; i++)
				{
					modifiedAmount = modifiedAmount + "0";
				}

				highestAmount = Convert.ToInt32(modifiedAmount);
			}

			return highestAmount;
		}
		/// <summary>
		/// Ermittelt den niedrigsten Absolutwert anhand eines Points-Array.
		/// </summary>
		private int calculateLowestAmountOfY(Point[] pointList)
		{
			// Starts at 0, so only negative Y values can lower it; without any the result stays 0.
			int lowestAmount = 0;

			String amountLenghtChanger = string.Empty, modifiedAmount = string.Empty;


			for(int i=0; i < pointList.Length; i++)
			{
				if(pointList[i].Y < lowestAmount)
				{
					lowestAmount = pointList[i].Y;
				}
			}

			amountLenghtChanger = lowestAmount.ToString();

			// The string of a negative value starts with "-", so its first digit is at position 1
			// and only Length-2 zeros are appended. -37 gives "3", incremented to 4, then one
			// zero, so 40 is returned as a positive depth. A minimum of -5 gives 6.
			if(amountLenghtChanger.Length > 1)
			{
				modifiedAmount = amountLenghtChanger.Substring(1,1);

				lowestAmount = Convert.ToInt32(modifiedAmount);

				lowestAmount++;

				modifiedAmount = lowestAmount.ToString();

				for(int i=0; i < amountLenghtChanger.Length-2; i++)
				{
					modifiedAmount = modifiedAmount + "0";
				}	

				lowestAmount = Convert.ToInt32(modifiedAmount);
			}


			return lowestAmount;
		}

		private int calculateLowestAmountOfY(DoublePoint[] pointList)
		{
			// DoublePoint version of the depth calculation; each new minimum is converted to int
			// before the digit rounding shown in the Point overload.
			int lowestAmount = 0;

			String amountLenghtChanger = string.Empty, modifiedAmount = string.Empty; 


			for(int i=0; i < pointList.Length; i++)
			{
				if(pointList[i].Y < lowestAmount)
				{
					lowestAmount = Convert.ToInt32(pointList[i].Y);
				}
			}

			amountLenghtChanger = lowestAmount.ToString();

			if(amountLenghtChanger.Length > 1)
			{
				modifiedAmount = amountLenghtChanger.Substring(1,1);

				lowestAmount = Convert.ToInt32(modifiedAmount);

				lowestAmount++;

				modifiedAmount = lowestAmount.ToString();

				for(int i=0; i < amountLenghtChanger.Length-2; i++)
				{
					modifiedAmount = modifiedAmount + "0";
				}	

				lowestAmount = Convert.ToInt32(modifiedAmount);
			}


			return lowestAmount;
		}

		/// <summary>
		/// Ermittelt die anzugebenden Werte welche auf der y-Achse dargestellt werden sollen.
		/// </summary>
		private int calculateAddAmountOfY(Point[] pointList)
		{
			// Gives the tick spacing as 1 followed by one zero fewer than the larger of the
			// rounded top and rounded depth has digits: top 300 and depth 40 give "300", so 100.
			// On a tie the depth is used, and when both are 0 the result is 1.
			String amount = string.Empty, add = string.Empty;

			int highest = calculateHighestAmountOfY(pointList);

			int lowest = calculateLowestAmountOfY(pointList);

			if(System.Math.Abs(highest) > System.Math.Abs(lowest))
			{
				amount = highest.ToString();
			}
			else
			{
				amount = lowest.ToString();
			}


			Convert.ToInt32(amount.Substring(0,1));

			add = "1";

			for(int i=0; i < amount.Length-1; i++)
			{
				add = add + "0";
			}

			return Convert.ToInt32(add);
		}

		/// <summary>
		/// DoublePoint version of the tick spacing; both inputs come from the rounded integer top
		/// and depth, so the result is again a power of ten.
		/// </summary>
		private int calculateAddAmountOfY(DoublePoint[] pointList)
		{
			String amount = string.Empty, add = string.Empty;

			int highest = calculateHighestAmountOfY(pointList);

			int lowest = calculateLowestAmountOfY(pointList);

			if(System.Math.Abs(highest) > System.Math.Abs(lowest))
			{
				amount = highest.ToString();
			}
			else
			{
				amount = lowest.ToString();
			}


			Convert.ToInt32(amount.Substring(0,1));

			add = "1";

			for(int i=0; i < amount.Length-1; i++)
			{
				add = add + "0";
			}

			return Convert.ToInt32(add);
		}
		/// <summary>
		/// Diese Methode zeichnet die Achsen und dessen Beschriftung., sowie das Titel des Diagramms.
		/// </summary>
		protected void paintKoordinates()
		{


			// Size of the plot area inside the margins; ticks and grid lines are spread across
			// these spans.
			float fillWidthAmount = fullPanelWidth - (space * 2);

			float fillHeightAmount = fullPanelHeight - (space * 2);

			float spaceToAllBorders = space;

			// Width of the title in its font, used to centre it when the position is "center".
			float descriptionSize = g.MeasureString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont()).Width;



			//Titelpositionierung 

			if(obj_DiagDescr.getTitelPosition().Equals("upperRight"))
			{    
				g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), 
					obj_DiagDescr.getTitelBrush(), space, 2);
			}
			else if(obj_DiagDescr.getTitelPosition().Equals("center"))
			{
				g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), 
					obj_DiagDescr.getTitelBrush(), Convert.ToInt32
					(fullPanelWidth/2 - descriptionSize/2), 2);
			}
			else if(obj_DiagDescr.getTitelPosition().Equals("upperLeft"))
			{
				// For "upperLeft" the x position is the panel width minus five pixels per title
				// character.
				g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), 
					obj_DiagDescr.getTitelBrush(), 
					Convert.ToInt32(fullPanelWidth - ((obj_DiagDescr.getTitel()).Length*5)), 2);
			}


			//Positionierung der X-Achsenbenennung
			descriptionSize = this.g.MeasureString
				(obj_DiagDescr.getXAxeTitel(), obj_DiagDescr.getDescriptionFont()).Width;

			// The x axis title is centred horizontally and placed half a margin above the bottom
			// edge of the panel.
			g.DrawString(obj_DiagDescr.getXAxeTitel(), obj_DiagDescr.getDescriptionFont(), 
				obj_DiagDescr.getDescriptionBrush(),Convert.ToInt32
				(fullPanelWidth/2 - descriptionSize/2), 
				Convert.ToInt32(fullPanelHeight - spaceToAllBorders/2));

			//Positionierung der Y-Achsenbenennung

			System.Drawing.Graphics gForYAxeDescription = obj_Panel.CreateGraphics();

			// The y axis title is drawn through a second Graphics so that its rotation does not
			// affect g.
			int sinCounter = 270;

			descriptionSize = gForYAxeDescription.MeasureString
				(obj_DiagDescr.getYAxeTitel(), obj_DiagDescr.getDescriptionFont()).Width;

			// Shifts the origin by at most about 0.7 pixels, because the sine and cosine of
			// sinCounter (read as radians) each lie between -1 and 1.
			gForYAxeDescription.TranslateTransform
				(((float)System.Math.Sin(sinCounter) - 
				(float)System.Math.Cos(sinCounter))/2f,

				((float)System.Math.Cos(sinCounter) - 
				(float)System.Math.Sin(sinCounter))/2f);

			// A 270 degree rotation maps a local point (x, y) to the device point (y, -x), so text
			// runs upward.
			gForYAxeDescription.RotateTransform(sinCounter);

			// Because of the rotation, x = -(height/2 + width/2) puts the text start at device y =
			// height/2 + width/2, and the text ends width pixels higher, which centres it
			// vertically. It sits space/5 pixels from the left edge.
			gForYAxeDescription.DrawString(obj_DiagDescr.getYAxeTitel(), 
				obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(),
				-(fullPanelHeight/2 + descriptionSize/2), 
				Convert.ToInt32(spaceToAllBorders/5));
		

			// Axes, ticks and labels need at least one series; with none only the titles are
			// drawn.
			if(list_PointList.Count != 0)
			{
				// Must run before the axes are drawn, since the x axis lies on
				// relativeYAxeNullPoint and the y ticks use highestAmount, lowestAmount and
				// yDivider.
				calculateYAxeSpecificPoints();
			
				int length = 0;
			
				Point[] pointList = null;
			
				DoublePoint[] doublePointList = null;
			
				// The longest series sets the number of x ticks and, if no special labels apply,
				// gives the X values used as labels.
				if(list_PointList[getMostXPointArray()] is Point[])
				{
					pointList = (Point[])((Point[])list_PointList[getMostXPointArray()]).Clone();
					
					length = pointList.Length;
				}
				else if(list_PointList[getMostXPointArray()] is DoublePoint[])
				{
					doublePointList = (DoublePoint[])((DoublePoint[])list_PointList[getMostXPointArray()])
						.Clone();
					
					length = doublePointList.Length;
				}
				
				//Zeichnung der x-Achse
				
				g.DrawLine(axesPen, space, relativeYAxeNullPoint, 
					fullPanelWidth - space, relativeYAxeNullPoint);
				
				//Zeichung der y-Achse
				
				g.DrawLine(axesPen, space, space, space, fullPanelHeight - space);
		
				//Zeichnung der x-Strichelung
				
				if(length != 0)
				{
				
					// Ticks are spread evenly over the plot width: 5 points on a 400 pixel wide
					// area give a step of 400/4 = 100 pixels. The divisor is kept at least 1 so a
					// single point does not divide by zero.
					for(int i = 0; i < length; i++)
					{
						int lengthChanger = length-1;

						if(lengthChanger <= 0)
						{
							lengthChanger = 1;
						}

						// No grid line at i = 0, because that position is the y axis itself.
						if(xGrid == true && i != 0)
						{
							g.DrawLine(gridPen, spaceToAllBorders + (fillWidthAmount/lengthChanger)*i, 
									fullPanelHeight - space + axesBreaksLenght/2, 
									spaceToAllBorders + (fillWidthAmount/lengthChanger)*i, space);
						}
						
						// Tick marks are centred on the zero line, half their length above and
						// half below.
						g.DrawLine(axesBreaksPen, spaceToAllBorders + (fillWidthAmount/lengthChanger)*i, 
							relativeYAxeNullPoint - axesBreaksLenght/2, 
							spaceToAllBorders + (fillWidthAmount/lengthChanger)*i, 
							relativeYAxeNullPoint + axesBreaksLenght/2);
						
						//Beschriftung der x-Strichelung

						if(obj_DiagDescr.getXAxeSpecialDescriptionList().Count == 
							(lengthChanger + 1) && obj_DiagDescr.isXDescription() 
							== true)
						{
							// Special x labels are used only when their count equals the number of
							// ticks and the description object allows x labels; otherwise the X
							// values of the longest series are shown when xDescr is set.
							String specialDescription = 
								obj_DiagDescr.getXAxeSpecialDescriptionList()[i].ToString();

							descriptionSize = 
								gForYAxeDescription.MeasureString(specialDescription, 
								obj_DiagDescr.getDescriptionFont()).Width;
						
							g.DrawString(obj_DiagDescr.getXAxeSpecialDescriptionList()[i].ToString(),
								obj_DiagDescr.getDescriptionFont(),
								obj_DiagDescr.getDescriptionBrush(),
								spaceToAllBorders + (fillWidthAmount/lengthChanger)*i-descriptionSize/2, 
								fullPanelHeight - space + axesBreaksLenght/2);
						}
						else if(xDescr == true)
						{
							String xLabel = "";

							if(pointList != null)
							{
								xLabel = pointList[i].X.ToString();
							}
							else if(doublePointList != null)
							{
								xLabel = doublePointList[i].X.ToString();
							}

							descriptionSize = 
								gForYAxeDescription.MeasureString(xLabel, 
								obj_DiagDescr.getDescriptionFont()).Width;

							// Each label is centred under its tick by moving it left by half its
							// measured width.
							g.DrawString(xLabel,
								obj_DiagDescr.getDescriptionFont(),
								obj_DiagDescr.getDescriptionBrush(),
								spaceToAllBorders + (fillWidthAmount/lengthChanger)* i-descriptionSize/2, 
								fullPanelHeight - space + axesBreaksLenght/2);
						}

					}

					//Zeichnung der y-Strichelung


					ySteps = (highestAmount + lowestAmount)/yDivider;

					// The y tick loop divides by ySteps, so a zero step count is raised to 1.
					if(ySteps == 0)
					{
						ySteps = 1;
					}

					// The bottom tick is labelled with the negative of the depth: with depth 100,
					// step 100 and top 300 the labels run -100, 0, 100, 200, 300.
					int lowestLabelValue = Convert.ToInt32(lowestAmount);

					if(lowestLabelValue != 0)
					{
						lowestLabelValue = lowestLabelValue * -1;
					}

					for(int i = 0; i <= ySteps; i++)
					{
						
						// Skips the grid line on the tick whose index equals lowestAmount /
						// yDivider, which is the zero line where the x axis is drawn.
						if(yGrid == true && i != (lowestAmount)/yDivider)
						{
							g.DrawLine(gridPen, spaceToAllBorders + axesBreaksLenght/2, 
										fullPanelHeight - space - (fillHeightAmount/ySteps)*i, 
										fullPanelWidth - space, 
										fullPanelHeight - space - (fillHeightAmount/ySteps)*i);
						}
						g.DrawLine(axesBreaksPen, spaceToAllBorders - axesBreaksLenght/2, 
							fullPanelHeight - space - (fillHeightAmount/ySteps)*i, 
							spaceToAllBorders + axesBreaksLenght/2, 
							fullPanelHeight - space - (fillHeightAmount/ySteps)*i);
						
						//Beschriftung der y-Strichelung

						String description = Convert.ToString(lowestLabelValue + 
							yDivider*i) + obj_DiagDescr.getYAxeDescriptionValue();
						
						// Each label is right-aligned 3 pixels left of the y axis and raised 6
						// pixels from its tick.
						descriptionSize = Convert.ToInt32(gForYAxeDescription.MeasureString
							(description, obj_DiagDescr.getDescriptionFont()).Width);
						
						if(obj_DiagDescr.isYDescription() == true)
						{
							g.DrawString(description, obj_DiagDescr.getDescriptionFont(),
								obj_DiagDescr.getDescriptionBrush(),
								spaceToAllBorders - (descriptionSize + 3), 
								fullPanelHeight - space - (fillHeightAmount/ySteps)*i - 6);
						}
					}
				}

			}
		}

		/// <summary>
		/// Die einzelnen Punktelisten werden anhand der Hoehe der Diagramme in
		/// relative Positionswerte umgewandelt. Die Ergebniss spiegeln die 
		/// prozentual vorhandene Hoehe in den Wertereihen wieder.
		/// </summary>
		protected void calculateRelativePoints()
		{
			// Rebuilds list_relativPointList from scratch, so it always matches the current
			// series.
			float fullHeight = fullPanelHeight;

			float spaceTmp = space;

			list_relativPointList = new ArrayList();

			Point[] intArray = new Point[1];

			DoublePoint[] DPointArray = new DoublePoint[1];

			int length = 0;

			if(list_PointList.Count != 0)
			{
			 
				// Sets the scale and the zero line that the Y conversion below relies on.
				calculateYAxeSpecificPoints();
			}

			for(int temp = 0; temp < list_PointList.Count; temp++)
			{
				// X positions come from the number of points in the longest series, not from the
				// stored X values; each series is placed from the left on that shared grid.
				if(list_PointList[getMostXPointArray()] is Point[])
				{
					length = ((Point[])list_PointList[getMostXPointArray()]).Length;

					length = length - 1;
				}
				else if(list_PointList[getMostXPointArray()] is DoublePoint[])
				{
					length = ((DoublePoint[])list_PointList[getMostXPointArray()]).Length;

					length = length - 1;
				}

				// For a DoublePoint series the pixel array has the length of the longest series;
				// entries beyond this series' own length stay at (0, 0).
				DPointArray = new DoublePoint[length+1];

				if(list_PointList[temp] is DoublePoint[] == true)
				{
					
					intArray = new Point[DPointArray.Length];

					// A longest series of one point would give a divisor of 0; 1 is used instead.
					if(length <= 0)
					{
						length = 1;
					}

					for(int t = 0; t < ((DoublePoint[])list_PointList[temp]).Length; t++)
					{
						intArray[t] = new Point(0,0);

						DPointArray = 
							(DoublePoint[])((DoublePoint[])list_PointList[temp]).Clone();

						double relativeY = DPointArray[t].Y;

						double calcY = 0;

						if(highestAmount != 0)
						{
							calcY = relativeYAxeNullPoint - 
								(relativeY/highestAmount) * (relativeYAxeNullPoint - spaceTmp);
						}
						else if(lowestAmount != 0)
						{
							calcY = relativeYAxeNullPoint - 
								(relativeY/lowestAmount) * (fullHeight - (spaceTmp * 2));
						}

						intArray[t].Y = Convert.ToInt32(calcY);

						// X pixel = space + t * (plot width / (points - 1)), so the first point
						// lies on the y axis and the last on the right margin.
						intArray[t].X = Convert.ToInt32(
							((fullPanelWidth - (spaceTmp * 2))/length) * t + spaceTmp);
					}
				}
				else if(list_PointList[temp] is Point[] == true)
				{
					// For a Point series the clone has the series' own length and its X and Y are
					// overwritten with pixel values, leaving the stored data unchanged.
					intArray = (Point[])((Point[])list_PointList[temp]).Clone();

					if(length <= 0)
					{
						length = 1;
					}

					for(int t = 0; t < intArray.Length; t++)
					{
						double relativeY2 = intArray[t].Y;

						double calcY = 0;

						if(highestAmount != 0)
						{
							calcY = relativeYAxeNullPoint - 
								(relativeY2/highestAmount) * (relativeYAxeNullPoint - spaceTmp);
						}
						else if(lowestAmount != 0)
						{
							calcY = relativeYAxeNullPoint - 
								(relativeY2/lowestAmount) * (fullHeight - (spaceTmp * 2));
						}

						intArray[t].Y = Convert.ToInt32(calcY);

						intArray[t].X = Convert.ToInt32(
							((fullPanelWidth - (spaceTmp * 2))/length) * t + spaceTmp);
					}
				}
			

				// Inserting at index temp on a list rebuilt from empty keeps the pixel arrays in
				// the same order as the series.
				list_relativPointList.Insert(temp, intArray);
			}
		}

		/// <summary>
		/// Berechnung der vom Programm abhaengigen yAchsenspezifischen Werte. 
		/// </summary>
		private void calculateYAxeSpecificPoints()
		{
			// Uses the series with the highest top for the upper scale and the series with the
			// deepest minimum for the lower one; these may be different series.
			Point[] maxArray = null, minArray = null;

			DoublePoint[] maxArrayD = null, minArrayD = null;

			float panelHeight = fullPanelHeight - (space * 2);

			if(list_PointList[getHighestAmountPointArray()] is Point[])
			{
				maxArray = (Point[])list_PointList[getHighestAmountPointArray()];
			}
			else if(list_PointList[getHighestAmountPointArray()] is DoublePoint[])
			{
				maxArrayD = (DoublePoint[])list_PointList[getHighestAmountPointArray()];
			}

			if(list_PointList[getLowestAmountPointArray()] is Point[])
			{
				minArray = (Point[])list_PointList[getLowestAmountPointArray()];
			}
			else if(list_PointList[getLowestAmountPointArray()] is DoublePoint[])
			{
				minArrayD = (DoublePoint[])list_PointList[getLowestAmountPointArray()];
			}

			// In manual mode only values that are still 0 are computed, so manual values survive,
			// and a value computed on one call is kept on later calls. In automatic mode all three
			// are recomputed on each call.
			if(individualHighestAmount == true)
			{
				if(highestAmount == 0)
				{
					if(maxArray != null)
					{
						highestAmount = calculateHighestAmountOfY(maxArray);
					}
					else if(maxArrayD != null)
					{
						highestAmount = calculateHighestAmountOfY(maxArrayD);
					}
				}

				if(lowestAmount == 0)
				{
					if(minArray != null)
					{
						lowestAmount = calculateLowestAmountOfY(minArray);
					}
					else if(minArrayD != null)
					{
						lowestAmount = calculateLowestAmountOfY(minArrayD);
					}
				}

				// The tick spacing is the larger of the two series' spacings, so both ends of the
				// scale fit whole steps.
				if(yDivider == 0)
				{
					if(maxArray != null)
					{
						yDivider = calculateAddAmountOfY(maxArray);
					}
					else if(maxArrayD != null)
					{
						yDivider = calculateAddAmountOfY(maxArrayD);
					}

					
					if(minArray != null)
					{
						if(calculateAddAmountOfY(minArray) > yDivider)
						{
							yDivider = calculateAddAmountOfY(minArray);
						}
					}
					else if(minArrayD != null)
					{
						if(calculateAddAmountOfY(minArrayD) > yDivider)
						{
							yDivider = calculateAddAmountOfY(minArrayD);
						}
					}
				}
			}
			else
			{
				if(maxArray != null)
				{
					highestAmount = calculateHighestAmountOfY(maxArray);
				}
				else if(maxArrayD != null)
				{
					highestAmount = calculateHighestAmountOfY(maxArrayD);
				}

				if(minArray != null)
				{
					lowestAmount = calculateLowestAmountOfY(minArray);
				}
				else if(minArrayD != null)
				{
					lowestAmount = calculateLowestAmountOfY(minArrayD);
				}

				if(maxArray != null)
				{
					yDivider = calculateAddAmountOfY(maxArray);
				}
				else if(maxArrayD != null)
				{
					yDivider = calculateAddAmountOfY(maxArrayD);
				}

				if(minArray != null)
				{
					if(calculateAddAmountOfY(minArray) > yDivider)
					{
						yDivider = calculateAddAmountOfY(minArray);
					}
				}
				else if(minArrayD != null)
				{
					if(calculateAddAmountOfY(minArrayD) > yDivider)
					{
						yDivider = calculateAddAmountOfY(minArrayD);
					}
				}
			}

			// A non-zero top or depth smaller than one step is raised to a full step; a depth of
			// 40 with step 100 becomes 100.
			if(yDivider > highestAmount && highestAmount != 0)
			{
				highestAmount = yDivider;
			}

			if(yDivider > lowestAmount && lowestAmount != 0)
			{
				lowestAmount = yDivider;
			}
			
			// The zero line lies endPoints of the endPoints2 steps below the top margin: plot
			// height 300, top 300, depth 100 and step 100 give 300/4 * 3 = 225, so the zero line
			// is at 50 + 225 = 275. With no steps above zero it stays on the top margin.
			int endPoints = Convert.ToInt32(highestAmount/yDivider);

			int endPoints2 = Convert.ToInt32((highestAmount+lowestAmount)/yDivider);

			int factorPoints = 0;

			if(endPoints2*endPoints != 0)
			{
				factorPoints = Convert.ToInt32(panelHeight/endPoints2 * endPoints);
			}

			relativeYAxeNullPoint = Convert.ToInt32(space + factorPoints);

		}
		#region Versetzungsprogramme

		/// <summary>
		/// Setzt das neue Koordinatenbeschreibungsobjekt.
		/// </summary>
		public void setDiagramDescriptionObject(DiagramDescription descriptionObject)
		{
			// The new description is used at the next call to paintKoordinates.
			obj_DiagDescr = descriptionObject;
		}

		//Grid

		/// <summary>
		/// Zeichnet die Linien bis zur y-Achse.
		/// </summary>
		public void showXGrid(bool booleanValue)
		{
			xGrid = booleanValue;
		}

		/// <summary>
		/// Zeichnet die Linien bis zur x-Achse.
		/// </summary>
		public void showYGrid(bool booleanValue)
		{
			yGrid = booleanValue;
		}

		/// <summary>
		/// Setzt die Diagrammlinien auf die entsprechende Farbe.
		/// </summary>
		public void setGridColor(Color objectColor)
		{
			gridC = objectColor;
		}

		/// <summary>
		/// Setzt die Abstaenge des Koordinatensystems zu den umgebenden Raendern des
		/// Panels.
		/// </summary>
		public void setSpaceToBorder(float objValue)
		{
			this.space = objValue;
		}

		/// <summary>
		/// Setzt die Staerke der Koordinatenachsendicke.
		/// </summary>
		public void setAxesWidth(float objValue)
		{
			axesWidth = objValue;
		}

		/// <summary>
		/// Setzt die Staerke der Teilstriche der Koordinatenachsen.
		/// </summary>
		public void setAxesBreaksWidth(float objValue)
		{
			axesBreaksWidth = objValue;
		}

		/// <summary>
		/// Setzt die Laenge der Teilstriche der Koordinatenachsen.
		/// </summary>
		public void setAxesBreksLenght(float objValue)
		{
			axesBreaksLenght = objValue;
		}

		/// <summary>
		/// Setzt den hoechsten Wert an der y-Achse manuell auf den 
		/// gegebenen Wert.
		/// </summary>
		public void setHighestYValue(int highestY, int divider)
		{
			// Both values must be positive to take effect; otherwise the scale returns to
			// automatic mode.
			if(highestY > 0 && divider > 0)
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
		/// Setzt den niedrigsten Wert an der y-Achse manuell auf den 
		/// gegebenen Wert.
		/// Der groesste Wert wird durch das Programm noch ermittelt.
		/// </summary>
		public void setLowestYValue(int lowestY)
		{
			// The depth is stored as a positive number, so -200 and 200 both give a depth of 200;
			// the top is left for calculateYAxeSpecificPoints to fill in if it is still 0.
			if(lowestY >= 0)
			{
				lowestAmount = lowestY;

				individualHighestAmount = true;
			}
			else if(lowestY < 0)
			{
				lowestAmount = lowestY * (-1);

				individualHighestAmount = true;
			}
			else
			{
				 autoHighestLowestYValue();
			}
		}

		/// <summary>
		/// Laesst den hoechsten Wert an der y-Achse durch das Programm auswaehlen.
		/// </summary>
		public void autoHighestLowestYValue()
		{
			// With the flag cleared, the next scale calculation overwrites top, depth and step,
			// including values set manually.
			individualHighestAmount = false;
		}

		/// <summary>
		/// Setzt die Farben der Linien der beiden Koordinatenachsen auf die
		/// angegebene Farbe.
		/// </summary>
		public void setAxesColor(Color objectColor)
		{
			// Axes and tick marks always share the colour set here.
			diagAxesC = objectColor;

			diagAxesBreaksC = objectColor;
		}

		/// <summary>
		/// Setzt die obere linke Farbe des Hintergrundfarbverlaufes.
		/// </summary>
		public void setBackgroundColor1(Color objectColor)
		{
			backgroundC1 = objectColor;
		}

		/// <summary>
		/// Setzt die untere rechte Farbe des Hintergrundfarbverlaufes.
		/// </summary>
		public void setBackgroundColor2(Color objectColor)
		{
			backgroundC2 = objectColor;
		}

		/// <summary>
		/// Boolean-Wert zum Zeichnen des Hintergrundes des Panels. true -> gezeichnet
		/// false -> nicht gezeichnet.
		/// </summary>
		public void showBackgroundPaint(bool booleanValue)
		{
			paintBack = booleanValue;
		}

		//Balken

		/// <summary>
		/// Zeichnet den Schatten, der zu der halbtransparenten Balkendarstellung 
		/// fuehrt an den Seiten der Balken.
		/// </summary>
		public void showShadow(bool booleanValue)
		{
			shadow = booleanValue;
		}

		/// <summary>
		/// Setzt die Groesse der seitlich ueberstehenden Balken, wie eine Art Schatten
		/// bzw. nicht gezeichnete Seite des Balkens.
		/// </summary>
		public void setShadowSize(float objValue)
		{
			shadowSize = objValue;
		}

		/// <summary>
		/// Setzt wieviele Pixel ein Balken von dem Nachfolgenden entfernt bzw. wie viel
		/// Platz zwischen den Balken ist.
		/// </summary>
		public void spaceToNextBar(float objValue)
		{
			spaceToNext = objValue;
		}

		/// <summary>
		/// Setzt die Ueberlappungsgroesse der Balken.
		/// </summary>
		public void setBarOverlap(float objValue)
		{
			overlap = objValue;
		}

		public void setMinBarSize(float objValue)
		{
			minBarSize = objValue;
		}


		//Linien

		/// <summary>
		/// Setzt die aktuelle Linienstaerke, die bei allen gezeichneten Formdarstellungen 
		/// der Wertereihen verwendet werden soll.
		/// </summary>
		public void setLineSize(float objValue)
		{
			lineDiagWidth = objValue;
		}


		//Kreis
		/// <summary>
		/// Setzt den noetigen Platz fuer die Umrandung, um genuegend Platz
		/// fuer Beschreibungen zu lassen( AxesDescription() )
		/// </summary>
		public void setSpaceDescriptionCircle(float objValue)
		{
			spaceDescriptionToCircle = objValue;
		}

		/// <summary>
		/// Setzt die noetige Platzersparnis, die noetig ist, um die gezeichnete
		/// Datenreihe dennoch im mittleren Bereich anzeigen zu lassen.
		/// </summary>
		public void setCircleDimension(float objValue)
		{
			circleSpaceToBorder = objValue;
		}
		#endregion

		/// <summary>
		/// Schaltet die Kreis-Beschriftung von Werten im Ganzzahligen Bereich in 
		/// Prozentweise um.
		/// </summary>
		public void calculateCircleDescriptionInPercent(bool booleanValue)
		{
			circleInPercent = booleanValue;
		}

		/// <summary>
		/// Setzt die Verwendung von mehereren Farben bei Kreisdiagramme.
		/// </summary>
		public void multiColoredCircle(bool booleanValue)
		{
			multiColorCircle = booleanValue;
		}


		/// <summary>
		/// Speichert das aktuellle Diagramm an dem angegebenen Ort mit 
		/// vorher angegebenen bezeichneten Dateinamen ab.
		/// </summary>
		public void saveGraphicsAsBMP(String fileName)
		{
			// Draws into an in-memory bitmap by pointing g at it and calling the virtual
			// paintDiagram, then disposes the bitmap Graphics and puts the panel Graphics back
			// before saving.
			if(g != null)
			{
				Bitmap bit = new Bitmap(this.obj_Panel.Width, this.obj_Panel.Height);
			
				Graphics panelG = g;
				g = Graphics.FromImage(bit);
			
				paintDiagram();
			
				g.Dispose();
				g = panelG;
				bit.Save(fileName);
			}
		}

		/// <summary>
		///  Liefert das gegenwaertige Diagramm als Bitmap Grafik zurueck.
		/// </summary>
		public Bitmap getGraphicsAsBMP()
		{
			// Returns null when no Graphics is available; otherwise it paints into a new bitmap of
			// the panel's current size the same way as saveGraphicsAsBMP and hands it to the
			// caller, who then owns it.
			Bitmap bit = null;

			if(g != null)
			{
				 bit = new Bitmap(this.obj_Panel.Width, this.obj_Panel.Height);

				 Graphics panelG = g;
				 g = Graphics.FromImage(bit);

				 paintDiagram();
				 g.Dispose();
				 g = panelG;
			}
			
			return bit;
		}
	}
}
