/*
 * Draws category charts (per category, per day or per month) on an Infragistics UltraChart and
 * builds their title. paintDiagram stores the chart and settings in fields, builds the category
 * objects and a DataTable from the datamodel, and binds the table; containsValidDataForDiagram may
 * first pad that table and decides whether a "not enough values" annotation is shown.
 * performDiagramSettings later reads those same fields and the bound DataSource, so paintDiagram
 * has to have run first. The title is put together from the concrete subclass type, the value
 * source, the month or year, and totals from SumIncomeAndExpendituresByCategoryType.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{


	/// <summary>
	/// Chart controller for category based charts.
	/// </summary>
	public class UltraCategoryChartControler : UltraDiagramControler
    {
		/// <summary>
		/// The category diagram objects
		/// </summary>
		protected CategoryDiagramObject[] categoryChartObjects;
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="UltraCategoryChartControler"/> class.
		/// </summary>
		/// <param name="year">if set to <c>true</c> [year].</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="datamodel">The datamodel.</param>
		public UltraCategoryChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel)
            : base(year, parameter, datamodel){}

		/// <summary>
		/// Paints the diagram.
		/// </summary>
		/// <param name="ultraChartControl">The ultra chart control.</param>
		/// <param name="ultraDiagramSettings">The ultra diagram settings.</param>
		public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
        {
			// Kept in fields because performDiagramSettings reads the chart and settings from
			// here, not from parameters.
			this.ultraChartControl = ultraChartControl;
			this.ultraDiagramSettings = ultraDiagramSettings;
			DatamodelValueWrapper helper = new DatamodelValueWrapper(datamodel);
            CategoryDiagramObject[] diagdata = null;
            // The same array is kept on the instance and handed to the table builder below, so the
            // stored objects and the bound table come from one build.
            diagdata = helper.createCategoryDiagramObject(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource, ultraDiagramSettings.CategoryList, ultraDiagramSettings.CategoryDiagramType, ultraDiagramSettings.separateSubCategories);
            this.categoryChartObjects = diagdata;
            DataTable mydata = this.dataTableDataWrapper.getCategoryDataByTimeRange(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime, ultraDiagramSettings.DiagramValueSource, diagdata, ultraDiagramSettings.CategoryDiagramType);

			// Clearing first stops a centered message from an earlier paint from staying on a
			// chart that now has enough data.
			ultraChartControl.Annotations.Annotations.Clear();
			
			// The check can change mydata (an extra column or an empty row) before it is bound.
			// Both branches bind the table either way; only the annotation differs.
			if (this.containsValidDataForDiagram(mydata))
			{
				ultraChartControl.DataSource = mydata;
				ultraChartControl.DataBind();
			}
			else
			{
				ultraChartControl.DataSource = mydata;
				ultraChartControl.DataBind();
				// The message text is looked up through Dictionary, so it follows the current
				// language.
				ultraChartControl.Annotations.Add(base.createCenteredAnnotation(Dictionary.getWord("notenoughtchartvalues")));
			}
        }
		
		/// <summary>
		/// Calculates the total income and expenditures.
		/// </summary>
		/// <param name="mydata">The mydata.</param>
		public (double income, double expenditures) CalculateTotalIncomeAndExpenditures(DataTable mydata)
		{
		    // Columns are found by their localized names, so a table built under another language
		    // yields zero for both totals. A missing column simply adds nothing.
		    double income = 0;
		    double expenditures = 0;
		    bool includeIncome = mydata.Columns.Contains(Dictionary.getWord("earnings"));
		    bool includeExpenditures = mydata.Columns.Contains(Dictionary.getWord("expenditures"));
		
		    foreach (DataRow row in mydata.Rows)
		    {
		        if (includeIncome && row[Dictionary.getWord("earnings")] != DBNull.Value)
		        {
		            income += Convert.ToDouble(row[Dictionary.getWord("earnings")]);
		        }
		
		        if (includeExpenditures && row[Dictionary.getWord("expenditures")] != DBNull.Value)
		        {
		            expenditures += Convert.ToDouble(row[Dictionary.getWord("expenditures")]);
		        }
		    }
		
		    return (income, expenditures);
		}



		/// <summary>
		/// Determines whether [contains valid data for diagram] [the specified data table].
		/// </summary>
		/// <param name="dataTable">The data table.</param>
		/// <returns>
		///   <c>true</c> if [contains valid data for diagram] [the specified data table]; otherwise, <c>false</c>.
		/// </returns>
		protected bool containsValidDataForDiagram(DataTable dataTable)
        {
			// Stays false unless a check passes. A padded table, or one that threw, therefore
			// reports false and the caller shows the notice.
			bool returntable = false;
            try
            {
                // The daily bar and line charts need more than two columns, meaning at least one
                // value series next to the leading columns. The other charts only need at least
                // one row.
                if (this is UltraDailyCategory2DBarChartControler || this is UltraDailyCategory3DBarChartControler || this is UltraDailyCategory2DLineChartControler || this is UltraDailyCategory3DLineChartControler)
                {
					if (dataTable.Columns.Count > 2)
					{
						returntable = true;
					}
					else
					{
						// Example: a daily table with two columns gets a third double column named
						// "empty". Each row gets the text "empty" in column 1 and 0 in the new
						// column, so the chart has a zero series to draw.
						DataColumn emptyCol = new DataColumn("empty", typeof(double));
                        dataTable.Columns.Add(emptyCol);
						
						foreach(DataRow row in dataTable.Rows)
						{
							row[1] = "empty";
							row[emptyCol] = 0;
						}
					}
                }
                else
                {
					// Non-daily charts are padded with one row from createEmptyObjectData, sized
					// to the current column count.
					if (dataTable.Rows.Count > 0)
					{
						returntable = true;
					}
					else
					{
						//..add empty row....
						dataTable.Rows.Add(createEmptyObjectData(dataTable.Columns.Count));
					}
                }
            }
            catch(Exception xx)
            {
                // Any exception, such as a write the column type rejects, is logged and the method
                // returns false.
                exceptionHandler.logException("An error occured when checking dataSource: " + xx.ToString());
            }
			return returntable;
        }
	 	
		/// <summary>
		/// Performs the diagram settings.
		/// </summary>
		protected override void performDiagramSettings()
        {
            try
            {
                // Base settings are applied first, so the values set below override them.
                base.performDiagramSettings();
		        // In compare mode the secondary X axis gets fonts, label layout and grid lines,
		        // but the axis and its item labels stay hidden (Visible false).
		        if(ultraDiagramSettings.CompareMode)
		        {
					ultraChartControl.Axis.X2.Labels.Font = new Font("Verdana", 7f);
					ultraChartControl.Axis.X2.Labels.FontColor = System.Drawing.Color.Gray;
				    ultraChartControl.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
					ultraChartControl.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL>";
				    ultraChartControl.Axis.X2.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.None;
				    ultraChartControl.Axis.X2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
				    ultraChartControl.Axis.X2.Labels.OrientationAngle = 54;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.Font = new Font("Verdana", 7f);
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.None;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.OrientationAngle = 54;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
				    ultraChartControl.Axis.X2.Labels.SeriesLabels.Visible = true;
				    ultraChartControl.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
				    ultraChartControl.Axis.X2.Labels.Visible = false;
				    ultraChartControl.Axis.X2.LineThickness = 1;
				    ultraChartControl.Axis.X2.MajorGridLines.AlphaLevel = 255;
				    ultraChartControl.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
				    ultraChartControl.Axis.X2.MajorGridLines.DrawStyle = LineDrawStyle.Solid;
				    ultraChartControl.Axis.X2.MajorGridLines.Visible = true;
				    ultraChartControl.Axis.X2.MinorGridLines.AlphaLevel = 255;
				    ultraChartControl.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
				    ultraChartControl.Axis.X2.MinorGridLines.DrawStyle = LineDrawStyle.Solid;
				    ultraChartControl.Axis.X2.MinorGridLines.Visible = false;
				    ultraChartControl.Axis.X2.TickmarkStyle = AxisTickStyle.Smart;
				    ultraChartControl.Axis.X2.Visible = false;
		        }
				
				// Prefix chosen by the concrete subclass. A controller not listed here gets an
				// empty prefix, and the title then starts with the value source.
				string name = string.Empty;
				
				if (this is UltraMonthlyCategory2DFunnelChartControler || this is UltraMonthlyCategory3DFunnelChartControler)
				{
					name = Dictionary.getWord("funnelchart")+" | ";
				}
				else if (this is UltraMonthlyCategory2DPieChartControler || this is UltraMonthlyCategory3DPieChartControler)
				{
					name = Dictionary.getWord("categories")+" | ";
				}
				else if (this is UltraDailyCategory2DBarChartControler || this is UltraDailyCategory3DBarChartControler)
				{
					name = Dictionary.getWord("categoriesperdaybarchart") +" | ";
				}
				else if (this is UltraDailyCategory2DLineChartControler || this is UltraDailyCategory3DLineChartControler)
				{
					name = Dictionary.getWord("singlecategorieslinechart") + " | ";
				}
				else if (this is UltraMonthlyCategory2DBarChartControler || this is UltraMonthlyCategory3DBarChartControler)
				{
					name = Dictionary.getWord("allcategorieschart") + " | ";
				}
					
                // IncomeNExpendituresNCarryOver matches none of these, so no source word is added
                // for it. It is still handled in the totals below.
                if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Income))
                {
                    name += Dictionary.getWord("earnings");
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Expenditures))
                {
                    name += Dictionary.getWord("expenditures");
                }
                else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures))
                {
                    name += Dictionary.getWord("earningsandexpenditures");
                }
				
                if (!this.year)
                {
                    // Month is 1-based, and the value passed is one less, so March (3) becomes
                    // index 2. In year mode only the year is added.
                    name = name + " | " + MonthOperations.getLocalizedMonthString(ultraDiagramSettings.TimeRangeStartTime.Month-1) + " " + ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
                }
                else
                {
                    name = name + " " + ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
                }
				
				//Append Income and expenditures sum
				CurrencyClass income =  new CurrencyClass(0, this.parameterObject.getFirstSymbol());
				CurrencyClass expenditures =  new CurrencyClass(0, this.parameterObject.getFirstSymbol());
				CurrencyClass IncomeMinusExpenditures =  new CurrencyClass(0, this.parameterObject.getFirstSymbol());
				
				if(this.ultraChartControl.DataSource is DataTable dataTable)
				{
					// Only some results are filled for a given type: CategoriesByCategory fills
					// the income and expenditure sums and leaves the third at 0, while day and
					// month fill only the third. The branches below pick the filled value.
					var sums = SumIncomeAndExpendituresByCategoryType(dataTable, ultraDiagramSettings.CategoryDiagramType);	
			        double allIncome = sums.incomeSum;
			        double allExpenditures = sums.expenditureSum;
					double allIncomeMinusExpenditures = sums.Item3;
					income.Value = allIncome;
					expenditures.Value = allExpenditures;
					IncomeMinusExpenditures.Value = allIncomeMinusExpenditures;
				}
				
				if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Income))
				{
					if(ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByCategory))  
					{
						name = name + " | " + income.ToString();
					}
					else if(ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByDay) || ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByMonth))
					{
						// For day and month charts the all-column sum is shown, even when the
						// source is income.
						name = name + " | " + IncomeMinusExpenditures.ToString();
					}
				}
				else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Expenditures))  
	            {
					if(ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByCategory))  
					{
						// Shown as a magnitude: expenditures of -120 are displayed as 120.
						if ( expenditures.Value < 0)	
						{
							expenditures.Value = expenditures.Value * (-1);
						}
						name = name + " | " + expenditures.ToString();
					}
					else if(ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByDay) || ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByMonth))
					{
						// The all-column sum is flipped to positive in the same way for
						// expenditure charts.
						if ( IncomeMinusExpenditures.Value < 0)	
						{
							IncomeMinusExpenditures.Value = IncomeMinusExpenditures.Value * (-1);
						}
						name = name + " | " + IncomeMinusExpenditures.ToString();
					}
	            }
				else if (ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
	            {
					if(ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByCategory))  
					{
						CurrencyClass incomeMinusExpenditures =  new CurrencyClass(0, this.parameterObject.getFirstSymbol());
					
						// Expenditures are made positive before subtracting. Example: income 500
						// and expenditures -120 (or 120) both give 500 - 120 = 380.
						if ( expenditures.Value < 0)	
						{	
							expenditures.Value = expenditures.Value * (-1);
						}
						
						incomeMinusExpenditures.Value = income.Value - expenditures.Value;
						name = name + " | " + incomeMinusExpenditures.ToString();
					}
					else if(ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByDay) || ultraDiagramSettings.CategoryDiagramType.Equals(CategoryDiagramType.CategoriesByMonth))
					{
						name = name + " | " + IncomeMinusExpenditures.ToString();
					}
	            }
				
				// The title is passed through addLicenseKeyPhrase, and this is the text that
				// setChartTitle receives.
				name = addLicenseKeyPhrase(name);
				
	            if (ultraDiagramSettings.ShowMainTitle)
				{
	                this.setChartTitle(name);
	                ultraChartControl.TitleTop.Visible = true;
	            }
	            else
				{
	                ultraChartControl.TitleTop.Visible = false;
	            }
	
	            if (ultraDiagramSettings.ShowXAxesDescription)
				{
	                // Unlike the other titles, this text is a literal and is not looked up through
	                // Dictionary.
	                this.setBottomChartTitle("Zeitverlauf");
	                ultraChartControl.TitleBottom.Visible = true;
	                ultraChartControl.Axis.X.Labels.Visible = true;
	            }
	            else
				{
	                ultraChartControl.TitleBottom.Visible = false;
	                ultraChartControl.Axis.X.Labels.Visible = false;
	            }
	
	            if (ultraDiagramSettings.ShowYAxesDescription)
				{
	                this.setLeftChartTitle(Dictionary.getWord("amount"));
	                ultraChartControl.TitleLeft.Visible = true;
	                ultraChartControl.Axis.Y.Labels.Visible = true;
	            }
	            else
				{
	                ultraChartControl.TitleLeft.Visible = false;
	                ultraChartControl.Axis.Y.Labels.Visible = false;
	            }
				
	            // The format 00.## gives at least two integer digits and up to two decimals: 5
	            // becomes "05" and 3.456 becomes "03.46", each followed by the currency symbol.
	            ultraChartControl.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + ultraDiagramSettings.CurrencySymbol;
	            ultraChartControl.Tooltips.FormatString = "<ITEM_LABEL>: <SERIES_LABEL> => <DATA_VALUE:00.00> " + ultraDiagramSettings.CurrencySymbol;
	            // The empty format string makes X axis item labels blank, even when
	            // ShowXAxesDescription sets them visible.
	            ultraChartControl.Axis.X.Labels.ItemFormatString = "";
	            ultraChartControl.Tooltips.HighlightFillColor = System.Drawing.Color.DimGray;
	            ultraChartControl.Tooltips.HighlightOutlineColor = System.Drawing.Color.DarkGray;
            }
            catch (Exception xx)
            {
                // Settings applied before the exception stay in place. The rest are skipped and
                // only logged.
                exceptionHandler.logException("An error occured when performing common chart settings: "+xx.ToString());
            }
        }

		/// <summary>
		/// Sums up income and expenditures by category type.
		/// </summary>
		/// <param name="dataTable">The data table.</param>
		/// <param name="catDiagramType">Type of the cat diagram.</param>
		public (double incomeSum, double expenditureSum, double sumOfIncomeAndExpenditures) SumIncomeAndExpendituresByCategoryType(DataTable dataTable, CategoryDiagramType catDiagramType)
		{
		    double incomeSum = 0;
		    double expenditureSum = 0;
		    double sumOfAllRows = 0;
		
		    try
		    {
		        // The value type decides which sums get filled; the others are returned as 0.
		        switch (catDiagramType)
		        {
		            case CategoryDiagramType.CategoriesByDay:
		            case CategoryDiagramType.CategoriesByMonth:
		            {
		                // Loop through columns and sum up all numeric values in the columns
		                foreach (DataColumn column in dataTable.Columns)
		                {
		                    // Every column except the localized date and group columns is summed,
		                    // whatever its name, so income and expenditure series cancel. Example:
		                    // Food 20 and Rent -50 in one row give -30.
		                    if (column.ColumnName != Dictionary.getWord("date")
		                        && column.ColumnName != Dictionary.getWord("group"))
		                    {
		                        foreach (DataRow row in dataTable.Rows)
		                        {
		                            // Cells are read as text and parsed with double.TryParse, and
		                            // anything that does not parse is skipped. So the "empty" text
		                            // from the padding is ignored and its 0 column adds nothing.
		                            if (row[column] != DBNull.Value && double.TryParse(row[column].ToString(), out double value))
		                            {
		                                sumOfAllRows += value;
		                            }
		                        }
		                    }
		                }
		                break;
		            }
		
		            case CategoryDiagramType.CategoriesByCategory:
		            {
		                foreach (DataRow row in dataTable.Rows)
		                {
		                    // The column check runs for every row. A table without one of the
		                    // columns contributes 0 for that sum.
		                    if (dataTable.Columns.Contains(Dictionary.getWord("earnings"))
		                        && row[Dictionary.getWord("earnings")] != DBNull.Value)
		                    {
		                        incomeSum += Convert.ToDouble(row[Dictionary.getWord("earnings")]);
		                    }
		
		                    if (dataTable.Columns.Contains(Dictionary.getWord("expenditures"))
		                        && row[Dictionary.getWord("expenditures")] != DBNull.Value)
		                    {
		                        expenditureSum += Convert.ToDouble(row[Dictionary.getWord("expenditures")]);
		                    }
		                }
		                break;
		            }
		
		            default:
		                // The throw is caught by the handler just below, so callers get all zeros
		                // and a log entry rather than an exception.
		                throw new ArgumentException("Unsupported CategoryDiagramType.");
		        }
		    }
		    catch (Exception xx)
		    {
		        // After a failure partway through, the sums gathered so far are still returned.
		        exceptionHandler.logException("An error occurred while summing up income and expenditures: " + xx.ToString());
		    }
		
		    return (incomeSum, expenditureSum, sumOfAllRows);
		}
	}
}
