/*
 * Builds category charts on an Infragistics UltraChart and is the shared base for the category
 * chart controllers. paintDiagram stores the chart and settings, fetches category objects for the
 * start year, builds a DataTable for the selected time range from them, pads and null-fills that
 * table, and binds it. When no category objects were fetched, it adds a centered message
 * annotation. Subclasses call paintDiagram and then performDiagramSettings, which reads the stored
 * settings and the bound table to set the compare-mode X2 axis, titles, label formats and
 * tooltips. Two helpers total the earnings and expenditure columns of a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Util;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.IO.Config;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
	public class UltraCategoryChartControler : UltraDiagramControler
	{
		/// <summary>
		/// Set by each paintDiagram call. Subclasses match its CategoryName values against table
		/// column names to pick colors. When it is null or empty, containsValidDataForDiagram
		/// returns false.
		/// </summary>
		protected CategoryDiagramObject[] categoryChartObjects;

        public UltraCategoryChartControler(bool year, Parameter parameter, Datamodel.Datamodel datamodel, YearDiagramDataProviderV2 dataProvider) : base(year, parameter, datamodel, dataProvider) { }

		public override void paintDiagram(UltraChart ultraChartControl, UltraDiagramSettings ultraDiagramSettings)
		{
			this.ultraChartControl = ultraChartControl;
			this.ultraDiagramSettings = ultraDiagramSettings;

			CategoryDiagramObject[] fetchedCategoryObjects = null;
			// Only the year of TimeRangeStartTime is passed here, while the table below uses the
			// full start and end times.
			fetchedCategoryObjects = dataProvider.CategoryValues(
				ultraDiagramSettings.TimeRangeStartTime.Year,
				ultraDiagramSettings.DiagramValueSource,
				ultraDiagramSettings.CategoryList,
				ultraDiagramSettings.CategoryDiagramType,
				ultraDiagramSettings.separateSubCategories);

			this.categoryChartObjects = fetchedCategoryObjects;
			DataTable data = this.dataTableDataWrapper.getCategoryDataByTimeRange(
				ultraDiagramSettings.TimeRangeStartTime,
				ultraDiagramSettings.TimeRangeEndTime,
				ultraDiagramSettings.DiagramValueSource,
				fetchedCategoryObjects,
				this.ultraDiagramSettings.CategoryDiagramType);

			// Cleared before each bind so that a "not enough values" message from an earlier paint
			// does not stay on a chart that now has data.
			this.ultraChartControl.Annotations.Annotations.Clear();
			// The check also changes the table: it adds a filler column, a zero row and zeros for
			// nulls. It must therefore run before DataSource is assigned, so the chart binds the
			// adjusted table.
			if (this.containsValidDataForDiagram(data))
			{
				this.ultraChartControl.DataSource = data;
				this.ultraChartControl.DataBind();
			}
			else
			{
				// The padded table is bound in this branch too, so the chart still gets a
				// renderable table. The only difference from the valid case is the added
				// annotation.
				this.ultraChartControl.DataSource = data;
				this.ultraChartControl.DataBind();

				this.ultraChartControl.Annotations.Add(createCenteredAnnotation(Dictionary.getWord("notenoughtchartvalues")));
			}
		}

		/// <summary>
		/// Sums the localized earnings and expenditures columns over all rows. A missing column
		/// contributes 0 and DBNull cells are skipped. Example: earnings cells 10, DBNull and 5
		/// give 15.
		/// </summary>
		public (double, double) CalculateTotalIncomeAndExpenditures(DataTable mydata)
		{
			double earning = 0;
			double expenditure = 0;

			// Column names come from Dictionary, so the table must have been built with the same
			// localized headers. Otherwise both totals stay 0.
			bool earningColumnExists = mydata.Columns.Contains(Dictionary.getWord("earnings"));
			bool expenditureColumnExists = mydata.Columns.Contains(Dictionary.getWord("expenditures"));

			foreach (DataRow row in mydata.Rows)
			{
				// Add to result only if the column exists and the value is not DBNull
				if (earningColumnExists && row[Dictionary.getWord("earnings")] != DBNull.Value)
				{
					earning += Convert.ToDouble(row[Dictionary.getWord("earnings")]);
				}
				if (expenditureColumnExists && row[Dictionary.getWord("expenditures")] != DBNull.Value)
				{
					expenditure += Convert.ToDouble(row[Dictionary.getWord("expenditures")]);
				}
			}

			return (earning, expenditure);
		}

		/// <summary>
		/// The result depends only on categoryChartObjects and is fixed before the table is
		/// touched. The table is modified in every case, whether the result is true or false.
		/// </summary>
		protected bool containsValidDataForDiagram(DataTable dataTable)
		{
			bool result = this.categoryChartObjects != null && this.categoryChartObjects.Length > 0;
            
			// Ultra Category Diagrams will crash if they only have one column. In such a case, an empty column is added.
			if (dataTable.Columns.Count == 1)
			{
				// Uses a Double column so the null-fill loop below sets it to 0 in each existing
				// row.
				dataTable.Columns.Add("_empty", typeof(Double));
			}

			// Graph as no values. DataTable contains rows, but we need at least one row filled with data
			if (dataTable.Rows.Count == 0)
			{
				// Adds one placeholder row. The first cell is treated as the label and gets an
				// empty string, and every other cell gets 0.0. Example: columns [label, Food,
				// Rent] give the row ["", 0.0, 0.0].
				object[] rowItems = new object[dataTable.Columns.Count];
				rowItems[0] = String.Empty;
				for (int i = 1; i < rowItems.Length; i++)
				{
					rowItems[i] = 0.0;
				}
				dataTable.Rows.Add(rowItems);
			}

			// Check if a number is contained in the row, otherwise the entire category chart fails to display
			foreach (DataRow row in dataTable.Rows)
			{
				foreach (DataColumn column in dataTable.Columns)
				{
					// Only double-typed columns are filled. Nulls in other columns, such as the
					// label column, are left as they are.
					if (column.DataType == typeof(double))
					{
						if (row.IsNull(column))
						{
							row[column] = (double)0;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The whole body runs inside one try block. An exception is logged, and every setting
		/// after the failing line is left unapplied. Subclasses set ChartType and
		/// SwapRowsAndColumns before calling this method.
		/// </summary>
		protected override void performDiagramSettings()
		{
			try
			{
				base.performDiagramSettings();

				// Setting of the X2 Axis (only visible, if the "compare-mode" is activated)
				if (this.ultraDiagramSettings.CompareMode)
				{
					this.ultraChartControl.Axis.X2.Labels.Font = new Font("Segoe UI", (Single)9.0);
					this.ultraChartControl.Axis.X2.Labels.FontColor = Color.Gray;
					this.ultraChartControl.Axis.X2.Labels.HorizontalAlign = StringAlignment.Far;
					this.ultraChartControl.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL>";
					this.ultraChartControl.Axis.X2.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
					this.ultraChartControl.Axis.X2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
					this.ultraChartControl.Axis.X2.Labels.OrientationAngle = 54;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.Font = new Font("Segoe UI", (Single)9.0);
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.FontColor = Color.Gray;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.OrientationAngle = 54;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
					this.ultraChartControl.Axis.X2.Labels.SeriesLabels.Visible = true;
					this.ultraChartControl.Axis.X2.Labels.VerticalAlign = StringAlignment.Center;
					this.ultraChartControl.Axis.X2.Labels.Visible = false;
					this.ultraChartControl.Axis.X2.LineThickness = 1;
					this.ultraChartControl.Axis.X2.MajorGridLines.AlphaLevel = byte.MaxValue;
					this.ultraChartControl.Axis.X2.MajorGridLines.Color = Color.Gainsboro;
					this.ultraChartControl.Axis.X2.MajorGridLines.DrawStyle = LineDrawStyle.Solid;
					this.ultraChartControl.Axis.X2.MajorGridLines.Visible = true;
					this.ultraChartControl.Axis.X2.MinorGridLines.AlphaLevel = byte.MaxValue;
					this.ultraChartControl.Axis.X2.MinorGridLines.Color = Color.LightGray;
					this.ultraChartControl.Axis.X2.MinorGridLines.DrawStyle = LineDrawStyle.Solid;
					this.ultraChartControl.Axis.X2.MinorGridLines.Visible = false;
					this.ultraChartControl.Axis.X2.TickmarkStyle = AxisTickStyle.Smart;
					this.ultraChartControl.Axis.X2.Visible = false;
				}

				// The prefix is chosen from the runtime subclass type, and subclasses not listed
				// get no prefix. Example: a 2D funnel chart showing expenditures for one month
				// gives "funnelchart | expenditures | <month> <year> | <total>", each word
				// localized.
				string titleText = String.Empty;
				if (this is UltraMonthlyCategory2DFunnelChartControler || this is UltraMonthlyCategory3DFunnelChartControler)
				{
					titleText = Dictionary.getWord("funnelchart") + " | ";
				}
				else if (this is UltraMonthlyCategory2DPieChartControler || this is UltraMonthlyCategory3DPieChartControler)
				{
					titleText = Dictionary.getWord("categories") + " | ";
				}
				else if (this is UltraDailyCategory2DBarChartControler || this is UltraDailyCategory3DBarChartControler)
				{
					titleText = Dictionary.getWord("categoriesperdaybarchart") + " | ";
				}
				else if (this is UltraDailyCategory2DLineChartControler || this is UltraDailyCategory3DLineChartControler)
				{
					titleText = Dictionary.getWord("singlecategorieslinechart") + " | ";
				}
				else if (this is UltraMonthlyCategory2DBarChartControler || this is UltraMonthlyCategory3DBarChartControler)
				{
					titleText = Dictionary.getWord("allcategorieschart") + " | ";
				}

				if (this.ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Income))
				{
					titleText = titleText + Dictionary.getWord("earnings");
				}
				else if (this.ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.Expenditures))
				{
					titleText = titleText + Dictionary.getWord("expenditures");
				}
				else if (this.ultraDiagramSettings.DiagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures))
				{
					titleText = titleText + Dictionary.getWord("earningsandexpenditures");
				}
				if (!this.year)
				{
					// Month is 1-based but is passed as Month - 1, so January is passed as 0.
					titleText = titleText + " | " + MonthOperations.getLocalizedMonthString(this.ultraDiagramSettings.TimeRangeStartTime.Month - 1) + " " + this.ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
				}
				else
				{
					// In year mode the year is joined with a space, not with the " | " separator.
					titleText = titleText + " " + this.ultraDiagramSettings.TimeRangeStartTime.Year.ToString();
				}
				// The selected total from the provider is formatted with the first currency symbol
				// of the parameter object.
				titleText = titleText + " | " + new CurrencyClass(dataProvider.SelectedTotal(this.ultraDiagramSettings, true), this.parameterObject.getFirstSymbol()).ToString();
				titleText = this.addLicenseKeyPhrase(titleText);

				if (this.ultraDiagramSettings.ShowMainTitle)
				{
					this.setChartTitle(titleText);
					this.ultraChartControl.TitleTop.Visible = true;
				}
				else
				{
					this.ultraChartControl.TitleTop.Visible = false;
				}

				// The X-description setting drives the bottom title and the Y-description setting
				// drives the left title, each with its matching visibility flags. Keep these
				// pairs together when changing them.
				if (this.ultraDiagramSettings.ShowXAxesDescription)
				{
					this.setBottomChartTitle(Dictionary.getWord("sweep"));
					this.ultraChartControl.TitleBottom.Visible = true;
					this.ultraChartControl.Axis.X.Labels.Visible = true;
				}
				else
				{
					this.ultraChartControl.TitleBottom.Visible = false;
					this.ultraChartControl.Axis.X.Labels.Visible = false;
				}

				if (this.ultraDiagramSettings.ShowYAxesDescription)
				{
					this.setLeftChartTitle(Dictionary.getWord("amount"));
					this.ultraChartControl.TitleLeft.Visible = true;
					this.ultraChartControl.Axis.Y.Labels.Visible = true;
				}
				else
				{
					this.ultraChartControl.TitleLeft.Visible = false;
					this.ultraChartControl.Axis.Y.Labels.Visible = false;
				}
				// The "00.##" pattern pads to two integer digits and up to two decimals, so 5
				// shows as "05" and 5.5 shows as "05.5".
				this.ultraChartControl.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00.##> " + this.ultraDiagramSettings.CurrencySymbol;
				this.ultraChartControl.Tooltips.FormatString = "<ITEM_LABEL>: <SERIES_LABEL> => <DATA_VALUE:00.00> " + this.ultraDiagramSettings.CurrencySymbol;
				// Item labels are blanked here. Subclasses that need them, such as the line chart,
				// set their own format after calling this method.
				this.ultraChartControl.Axis.X.Labels.ItemFormatString = "";
				this.ultraChartControl.Tooltips.HighlightFillColor = Color.DimGray;
				this.ultraChartControl.Tooltips.HighlightOutlineColor = Color.DarkGray;
			}
			catch (Exception ex)
			{
				this.exceptionHandler.logException("An error occured when performing common chart settings: " + ex.ToString());
			}
		}

		/// <summary>
		/// Which totals are filled depends on the type. By day or month, every parseable cell
		/// outside the date and group columns goes into sum, and the earnings and expenditures
		/// totals stay 0. By category, only earnings and expenditures are summed, and sum stays 0.
		/// </summary>
		public (double, double, double) SumIncomeAndExpendituresByCategoryType(DataTable dataTable, CategoryDiagramType catDiagramType)
		{
			double earnings = 0.0;
			double expenditures = 0.0;
			double sum = 0.0;

			try
			{
				switch (catDiagramType)
				{
					case CategoryDiagramType.CategoriesByDay:
					case CategoryDiagramType.CategoriesByMonth:
					// Columns are DATE, GROUPS
					foreach (DataColumn dataColumn in dataTable.Columns)
					{
						if (dataColumn.ColumnName != Dictionary.getWord("date") && dataColumn.ColumnName != Dictionary.getWord("group"))
						{
							foreach (DataRow dataRow in dataTable.Rows)
							{
								// TryParse on the cell text skips values that are not numeric
								// instead of throwing.
								if (dataRow[dataColumn] != DBNull.Value && double.TryParse(dataRow[dataColumn].ToString(), out double cellValue))
								{
									sum += cellValue;
								}
							}
						}
					}
					break;
					case CategoryDiagramType.CategoriesByCategory:
					// Columns are CATEGORY, EARNINGS, EXPENDITURES
					foreach (DataRow dataRow in dataTable.Rows)
					{
						// Add to result only if the column exists and the value is not DBNull
						if (dataTable.Columns.Contains(Dictionary.getWord("earnings")) && dataRow[Dictionary.getWord("earnings")] != DBNull.Value)
						{
							earnings += Convert.ToDouble(dataRow[Dictionary.getWord("earnings")]);
						}
						if (dataTable.Columns.Contains(Dictionary.getWord("expenditures")) && dataRow[Dictionary.getWord("expenditures")] != DBNull.Value)
						{
							expenditures += Convert.ToDouble(dataRow[Dictionary.getWord("expenditures")]);
						}
					}
					break;
					default:
						// This exception is caught by the surrounding catch and logged, so an
						// unsupported type returns (0, 0, 0) to the caller.
						throw new ArgumentException("Unsupported CategoryDiagramType.");
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and not rethrown, so a failure partway through returns
				// the partial totals gathered so far.
				this.exceptionHandler.logException("An error occurred while summing up income and expenditures: " + ex.ToString());
			}

			return (earnings, expenditures, sum);
		}
	}
}
