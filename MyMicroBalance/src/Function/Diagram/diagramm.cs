/*
 * Draws monthly and yearly earnings and expenditure charts into a WinForms panel. It builds a
 * SOLVARA diagram, paints it and shows the resulting bitmap as the panel background. The list
 * constructors turn entries into one point per day of the month through cratePointListMonth, while
 * the year constructor takes ready point arrays plus X axis labels. Each builder first calls
 * setDiagramBackgroundColor and, when there is data, prepareDescription, because both fill the
 * fields backColor1, backColor2 and diagDesc that the builder then reads. objDiag keeps the most
 * recently built diagram, which refreshDiagram and saveBarChart act on.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using SOLVARA.Diagrams;
using DiagramLibrary = SOLVARA.Diagrams;
using DORROLIX = SOLVARA;
using MyMicroBalance.Datamodel.Model;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface;

namespace MyMicroBalance.Function.Diagram
{
public class Diagramm
{

	private DiagramDescription diagDesc;
	private DiagramLibrary.Diagram objDiag; 
	private Panel pnlDraw = new Panel(); 

	private string diagForm;

	private int monat; 
	private int jahr;
	/// <summary>
	/// Copies of the caller's lists; in the year constructor they hold DoublePoint values, which
	/// getMaxValue casts to when scaling the Y axis.
	/// </summary>
	private ArrayList entryList;
	private ArrayList entryList2;
	private ArrayList xAxeDescription;
	private DoublePoint[] paintList1;
	private DoublePoint[] paintList2;
	private Bitmap myDiag;

	/// <summary>
	/// spaceToBorder is recomputed by setSpaceToBorder for the year chart, while spaceToBorder2
	/// stays at 83 for every monthly chart.
	/// </summary>
	private int spaceToBorder = 83;
	private int spaceToBorder2 = 83;
	/// <summary>
	/// Top Y value and step count written by setMaxY and handed to setHighestYValue.
	/// </summary>
	private int divider = 0;
	private int maxY = 0;

	private Parameter param;
	private StyleColors styleColors;
	private Color backColor1 = Color.White;
	private Color backColor2 = Color.White;

	private ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();

	/// <summary>
	/// Paints a diagram with no points and shows it as the panel background.
	/// </summary>
	public Diagramm(StyleColors sC, Panel p,Parameter pa)
	{
		pnlDraw = p;
		param = pa;
		styleColors = sC;
		objDiag = new DiagramLibrary.Diagram(pnlDraw);
		objDiag.paintDiagram();
		pnlDraw.BackgroundImage = objDiag.getGraphicsAsBMP();
	}


	public Diagramm(StyleColors sC, Panel p, ArrayList list, string diagramForm, int month, int year, bool grid,Parameter pa)
	{

		pnlDraw = p;
		param = pa;
		// ArrayList.Clone is shallow, so later additions to the caller's list don't change what is
		// charted, though the entries themselves are shared.
		entryList = (ArrayList) list.Clone();
		diagForm = diagramForm;
		monat = month;
		jahr = year;
		styleColors = sC;

		// Only "bar" and "line" build a chart; any other string leaves myDiag null and the panel
		// background as it was.
		if (diagForm.Equals("bar"))
			myDiag = createBarChart(entryList,grid);
		if (diagForm.Equals("line"))
			myDiag = createLineChart(entryList,grid);
		if (myDiag != null)
			pnlDraw.BackgroundImage = myDiag;
		refreshDiagram();
	}

	public Diagramm(StyleColors sC, Panel p, ArrayList listEin, ArrayList listAus, string diagramForm, bool negative, int month, int year,bool grid,Parameter pa)
	{
		pnlDraw = p;
		param = pa;
		entryList = (ArrayList) listEin.Clone();
		entryList2 = (ArrayList) listAus.Clone();
		diagForm = diagramForm;
		monat = month;
		jahr = year;
		styleColors = sC;

		// negative subtracts the outgoing amounts, so positive amounts plot below zero.
		if (diagForm.Equals("bar"))
			myDiag = createMultiBarChart(entryList,entryList2,negative,grid);
		if (diagForm.Equals("line"))
			myDiag = createMultiLineChart(entryList,entryList2,negative,grid);
		if (myDiag != null)
			pnlDraw.BackgroundImage = myDiag;
		refreshDiagram();
	}

	public Diagramm(StyleColors sC, Panel p, DoublePoint[] listEin, DoublePoint[] listAus,ArrayList xAxeDesc, bool negative, int year,bool grid,Parameter pa)
	{
		pnlDraw = p;
		param = pa;
		xAxeDescription = (ArrayList) xAxeDesc.Clone();
		jahr = year;
		styleColors = sC;
		entryList = new ArrayList();
		entryList2 = new ArrayList();

		// listAus goes to entryList and listEin to entryList2; both are only scanned for their
		// largest Y value, so this order changes neither maxY nor the border.
		for (int counter=0; counter < listAus.Length; counter++)
			entryList.Add(listAus[counter]);
		for (int counter1 = 0; counter1 < listEin.Length; counter1++)
			entryList2.Add(listEin[counter1]);
 
		myDiag = createYearBarChart(listEin, listAus,xAxeDesc, negative,grid);
		if (myDiag != null)
			pnlDraw.BackgroundImage = myDiag;
		refreshDiagram();
	}

	private void setDiagramBackgroundColor()
	{
		try
		{
			// The tinted background applies only when style colours exist and the parameter asks
			// for it; an exception, such as a style number outside listViewBack, is logged and the
			// previous colours stay.
			if (styleColors != null && param.printDiagramBackground)
			{
				backColor1 = styleColors.listViewBack[param.getStyleNumber()];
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
	/// Builds one point per day of monat/jahr with X as the day number and Y as the sum of betrag
	/// for that day, e.g. entries of 10 and 5 on day 3 give (3, 15), or (3, -15) when negative. The
	/// dpList argument is replaced, not filled. An entry whose tag lies outside 1 to the number of
	/// days throws an index exception.
	/// </summary>
	private DoublePoint[] cratePointListMonth(ArrayList list, DoublePoint[] dpList, bool negative)
	{
		Eintrag eintrag = null;
		dpList = new DoublePoint[countDaysOfMonth(monat,jahr)];
		for (int ii = 0; ii < dpList.Length; ii++)
			dpList[ii] = new DoublePoint(ii+1,0);
		for (int ii = list.Count;ii > 0;ii--)
		{
			eintrag = (Eintrag) list[ii-1];
			if (negative)
				dpList[eintrag.tag-1].Y -= eintrag.betrag;
			else
				dpList[eintrag.tag-1].Y += eintrag.betrag;
		}
		return dpList;
	}
	
	private Bitmap createYearBarChart(DoublePoint[] listEin, DoublePoint[] listAus, ArrayList xAxeDesc, bool negative, bool grid)
	{
		string dash = "";
		dash = DORROLIX.Languages.Dictionary.getWord("yearoverviewDASH");
		setDiagramBackgroundColor();
		prepareDescription(DORROLIX.Languages.Dictionary.getWord("year")+" "+jahr, "", dash+jahr);
		objDiag = new BarDiagram(pnlDraw);
		objDiag.addPoints(listEin,Color.Green,"");
		objDiag.addPoints(listAus,Color.Red,"");
		objDiag.setBackgroundColor1(backColor1);
		objDiag.setBackgroundColor2(backColor2);
		diagDesc.setXAxeDescriptionList(xAxeDesc);
		objDiag.setDiagramDescriptionObject(diagDesc);
		objDiag.spaceToNextBar(25);
		objDiag.setShadowSize(2);
		objDiag.setBarOverlap((float)3);
		// Both scan entryList and entryList2, so they depend on the constructor having stored
		// those lists first.
		setSpaceToBorder();
		objDiag.setSpaceToBorder(spaceToBorder);
		if (!grid)
		{
			objDiag.showXGrid(false);
			objDiag.showYGrid(false);
		}
		setMaxY();
		objDiag.setHighestYValue(maxY,divider);
		objDiag.paintDiagram();
		return objDiag.getGraphicsAsBMP();
	}

	private Bitmap createBarChart(ArrayList list, bool grid)
	{
		Eintrag eintrag = null;
		string dash = "";
		Color color = Color.Red;
		setDiagramBackgroundColor();

		// The first entry decides colour and title prefix: Eingang gives green, Ausgang keeps red,
		// and any other type keeps red with no prefix.
		if (list.Count != 0)
			eintrag = (Eintrag) list[0];
		if (eintrag != null && eintrag is Eingang)
		{
			dash = DORROLIX.Languages.Dictionary.getWord("earnings")+" - ";
			color = Color.Green;
		}
		else if (eintrag != null && eintrag is Ausgang)
			dash = DORROLIX.Languages.Dictionary.getWord("expenditures")+" - ";
		
		paintList1 = cratePointListMonth(list, paintList1, false);
		if (eintrag != null)
			prepareDescription("", "", dash+MonthOperations.getLocalizedMonthString(MonthOperations.getMonthNumber(eintrag.monat)-1));
		objDiag = new BarDiagram(pnlDraw);
		// An empty list yields a plain Diagram without points instead of a bar chart.
		if (list.Count != 0)
		{
			objDiag.setBackgroundColor1(backColor1);
			objDiag.setBackgroundColor2(backColor2);
			objDiag.addPoints(paintList1,color,"");
			objDiag.setDiagramDescriptionObject(diagDesc);
			objDiag.spaceToNextBar(8);
			objDiag.setShadowSize(2);
			objDiag.setSpaceToBorder(spaceToBorder2);
			if (!grid)
			{
				objDiag.showXGrid(false);
				objDiag.showYGrid(false);
			}
			objDiag.paintDiagram();
		}
		else
			objDiag = new DiagramLibrary.Diagram(pnlDraw);
		return objDiag.getGraphicsAsBMP();
	}

	private Bitmap createMultiBarChart(ArrayList listEin, ArrayList listAus, bool negative, bool grid)
	{
		Eintrag eintrag = null;
		string dash = "";
		setDiagramBackgroundColor();

		// A title is set only when both lists have entries, and its month comes from the first
		// incoming entry.
		if (listEin.Count != 0 && listAus.Count != 0)
			eintrag = (Eintrag) listEin[0];
		dash = DORROLIX.Languages.Dictionary.getWord("earningsandexpenditures")+" - ";

		paintList1 = cratePointListMonth(listEin, paintList1, false);
		paintList2 = cratePointListMonth(listAus, paintList2, negative);
		if (eintrag != null)
			prepareDescription("", "", dash+MonthOperations.getLocalizedMonthString(MonthOperations.getMonthNumber(eintrag.monat)-1));

		objDiag = new BarDiagram(pnlDraw);
		// If either list is empty, neither series is drawn and a plain empty Diagram is returned.
		if (listEin.Count != 0 && listAus.Count != 0)
		{
			objDiag.addPoints(paintList1,Color.Green,"");
			objDiag.addPoints(paintList2,Color.Red,"");
			objDiag.setBackgroundColor1(backColor1);
			objDiag.setBackgroundColor2(backColor2);
			objDiag.setDiagramDescriptionObject(diagDesc);
			objDiag.spaceToNextBar(2);
			objDiag.setShadowSize(2);
			objDiag.setBarOverlap((float)3);
			objDiag.setSpaceToBorder(spaceToBorder2);
			if (!grid)
			{
				objDiag.showXGrid(false);
				objDiag.showYGrid(false);
			}
			objDiag.paintDiagram();
		}
		else
			objDiag = new DiagramLibrary.Diagram(pnlDraw);
		return objDiag.getGraphicsAsBMP();
	}

	private Bitmap createLineChart(ArrayList list, bool grid)
	{
		Eintrag eintrag = null;
		string dash = "";
		Color color = Color.Red;
		setDiagramBackgroundColor();

		if (list.Count != 0)
			eintrag = (Eintrag) list[0];
		if (eintrag != null && eintrag is Eingang)
		{
			dash = DORROLIX.Languages.Dictionary.getWord("earnings")+" - ";
			color = Color.Green;
		}
		else if (eintrag != null && eintrag is Ausgang)
			dash = DORROLIX.Languages.Dictionary.getWord("expenditures")+" - ";
		
		paintList1 = cratePointListMonth(list, paintList1, false);
		if (eintrag != null)
			prepareDescription("", "", dash+MonthOperations.getLocalizedMonthString(MonthOperations.getMonthNumber(eintrag.monat)-1));
		objDiag = new LineDiagram(pnlDraw);
		if (list.Count != 0)
		{
			objDiag.setBackgroundColor1(backColor1);
			objDiag.setBackgroundColor2(backColor2);
			objDiag.addPoints(paintList1,color,"");
			objDiag.setDiagramDescriptionObject(diagDesc);
			objDiag.setLineSize(2);
			objDiag.setSpaceToBorder(spaceToBorder2);
			if (!grid)
			{
				objDiag.showXGrid(false);
				objDiag.showYGrid(false);
			}
			objDiag.paintDiagram();
		}
		else
			objDiag = new DiagramLibrary.Diagram(pnlDraw);
		return objDiag.getGraphicsAsBMP();
	}


	private Bitmap createMultiLineChart(ArrayList listEin, ArrayList listAus, bool negative, bool grid)
	{
		Eintrag eintrag = null;
		string dash = "";
		setDiagramBackgroundColor();

		if (listEin.Count != 0 && listAus.Count != 0)
			eintrag = (Eintrag) listEin[0];
		dash = DORROLIX.Languages.Dictionary.getWord("earningsandexpenditures")+" - ";

		paintList1 = cratePointListMonth(listEin, paintList1, false);
		paintList2 = cratePointListMonth(listAus, paintList2, negative);
		if (eintrag != null)
			prepareDescription("", "", dash+MonthOperations.getLocalizedMonthString(MonthOperations.getMonthNumber(eintrag.monat)-1));
		objDiag = new LineDiagram(pnlDraw);
		if (listEin.Count != 0 && listAus.Count != 0)
		{
			objDiag.addPoints(paintList1,Color.Green,"");
			objDiag.addPoints(paintList2,Color.Red,"");
			objDiag.setBackgroundColor1(backColor1);
			objDiag.setBackgroundColor2(backColor2);
			objDiag.setDiagramDescriptionObject(diagDesc);
			objDiag.setLineSize(2);
			objDiag.setSpaceToBorder(spaceToBorder2);
			if (!grid)
			{
				objDiag.showXGrid(false);
				objDiag.showYGrid(false);
			}
			objDiag.paintDiagram();
		}
		else
			objDiag = new DiagramLibrary.Diagram(pnlDraw);
		return objDiag.getGraphicsAsBMP();
	}
	
	/// <summary>
	/// A new description object is built on every call, so a title from an earlier chart never
	/// carries over.
	/// </summary>
	private void prepareDescription(string xAxe, string yAxe, string titel)
	{
		diagDesc = new DiagramDescription(pnlDraw, 14, 0);
		diagDesc.setDescription(titel,xAxe,yAxe);
		diagDesc.setYDescriptionValue(param.getFirstSymbol());
	}

	/// <summary>
	/// Months outside 1 to 12 give 0, which makes cratePointListMonth return an empty array.
	/// February defers to DateTime.DaysInMonth for leap years, e.g. 29 for 2024 and 28 for 2023.
	/// </summary>
	private int countDaysOfMonth(int month, int year)
	{
		int daysOfMonth = 0;
		if (month == 1 | month == 3 | month == 5 | month == 7 | month == 8 |month == 10 | month == 12)
			daysOfMonth = 31;
		else if (month == 4 | month == 6 | month == 9 | month == 11)
			daysOfMonth = 30;
		else if (month == 2)
			daysOfMonth = DateTime.DaysInMonth(year,month);
		return daysOfMonth;
	}

	/// <summary>
	/// Constructors call this after setting the background bitmap.
	/// </summary>
	public void refreshDiagram() 
	{
		objDiag.paintDiagram();
	}

	/// <summary>
	/// Rounds the largest value up to a multiple of the chosen step. For 1234 the step is 100
	/// (below 5000 but not below 1000); the loop climbs to 1300, so maxY = 1300 and divider = 130.
	/// For 700 the step is 50, 700 already fits, giving 700 and 70. A value of 500 or less, or
	/// above 500000, gives 0 and 0.
	/// </summary>
	private void setMaxY()
	{
		int yAxeVal = 0;
		int rangeOY = 10; 
		int devider = 0;
		// Convert.ToInt32 rounds a double to the nearest integer, so 1234.6 becomes 1235 before
		// the step search.
		yAxeVal = System.Convert.ToInt32(Math.Max(getMaxValue(entryList),getMaxValue(entryList2)));
		if (yAxeVal <= 500000) devider = 1000;
		if (yAxeVal < 50000) devider = 500;
		if (yAxeVal < 10000) devider = 200;
		if (yAxeVal < 5000) devider = 100;
		if (yAxeVal < 1000)
		{
			rangeOY = 10;
			devider = 50;                                                           
		}
		if (yAxeVal > 500 && yAxeVal <= 500000)
		{
			// Every step reached here is a multiple of 10, so the loop stops at the next multiple
			// of the step.
			while (yAxeVal%devider != 0 || yAxeVal%rangeOY != 0)
				yAxeVal++;
			maxY = yAxeVal;
			divider = System.Convert.ToInt32(maxY / rangeOY);
		}
		else
		{
			maxY = 0;
			divider = 0;
		}
	}

	private void setSpaceToBorder()
	{
		int yAxeVal = 0;
		yAxeVal = System.Convert.ToInt32(Math.Max(getMaxValue(entryList),getMaxValue(entryList2)));
		// A maximum of 10000 or more widens the border from 80 to 90.
		if (yAxeVal >= 10000)
			spaceToBorder = 90;
		else
			spaceToBorder = 80;
	}

	/// <summary>
	/// Starts at 0, so an empty list or one with only negative Y values returns 0. Each element
	/// must be a DoublePoint, or the cast throws.
	/// </summary>
	private double getMaxValue(ArrayList aL)
	{
		double value = 0;
		for(int counter=0;counter < aL.Count;counter++)
		{
			DoublePoint dP = (DoublePoint)aL[counter];
			if (dP.Y > value)
				value = dP.Y;
		}
		return value;
	}

	/// <summary>
	/// Does nothing before a diagram exists; otherwise it hands the current diagram to
	/// saveGraphicsAsBMP under the fixed name Grafik.bmp.
	/// </summary>
	public void saveBarChart()
	{
		if (objDiag != null)
			objDiag.saveGraphicsAsBMP("Grafik.bmp");
	}
}
}
