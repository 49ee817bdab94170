/*
 * Holds the user's choices for how an UltraChart diagram is drawn. These cover which values to
 * show, the time range, the compare month and year, 3D rotation and zoom, the title, legend and
 * label switches, colors and the category list. The chart controllers read these values while
 * painting and applying chart settings; this class draws nothing itself. Nearly all members are
 * plain fields or pass-through properties. Only the compare month and year setters check their
 * input, and the two requested-value methods turn the chosen value source into yes/no answers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Shared;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinTabControl;
using SOLVARA.Languages;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    public class UltraDiagramSettings 
    {                
        /// <summary>
        /// Defaults to income and expenditures together, so incomeValuesRequested and
        /// expenditureValuesRequested both return true until the source is changed.
        /// </summary>
        private DiagramValueSource diagramValueSource = DiagramValueSource.IncomeNExpenditures;

        public bool ShowNegativeValues = true;

        public bool ShowAllValuesPie = true;

        public bool ShowAllValuesLine = true;

        public bool ShowMainTitle = true;

        public bool ShowYAxesDescription = true;

        public bool ShowXAxesDescription = true;

        public bool separateSubCategories = true;

        public bool ShowLegend = true;

        /// <summary>
        /// Both ends of the range start at the moment of construction, and callers set the real
        /// range. The controllers take the month and year of the start time for the main title.
        /// </summary>
        private DateTime timeRangeStartTime = DateTime.Now;

        private DateTime timeRangeEndTime = DateTime.Now;
                        
        /// <summary>
        /// Rotation defaults. The 3D column chart adds 75 to the X value before using it, so the
        /// default 135 is drawn as 210.
        /// </summary>
        private int xAxes3DValue = 135;

        private int yAxes3DValue = 0;

        private int zAxes3DValue = 0;

        /// <summary>
        /// Passed unchanged as the scale of the 3D view.
        /// </summary>
        private int zooming3DValue = 90;

        public bool ShowChartValuesInPercent = true;

        private string currencySymbol = "";

        public bool ShowIn3D = false;

        public bool ShowBackground = false;

        private List<Statistics.YearStatisticsCategory> categoryList = new List<Statistics.YearStatisticsCategory>();

        public CategoryDiagramType CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;

        public bool CompareMode = false;

        private int compareToMonth;

        private int compareToYear;

        private Color backgroundColor = Color.White;

        private int styleColorNumber = 0;



        /// <summary>
        /// The compare target defaults to the month before now.
        /// </summary>
        public UltraDiagramSettings()
        {
            // Month and year both come from AddMonths(-1), so in January they give December of the
            // previous year rather than December of the current year.
            this.compareToMonth = DateTime.Now.AddMonths(-1).Month;

            this.compareToYear = DateTime.Now.AddMonths(-1).Year;
        }



        public DiagramValueSource DiagramValueSource
        {
            get { return this.diagramValueSource; }

            set { this.diagramValueSource = value; }
        }

        public DateTime TimeRangeStartTime
        {
            get { return this.timeRangeStartTime; }

            set { this.timeRangeStartTime = value; }
        }

        public DateTime TimeRangeEndTime
        {
            get { return this.timeRangeEndTime; }

            set { this.timeRangeEndTime = value; }
        }

        public int XAxes3DValue
        {
            get { return this.xAxes3DValue; }

            set { this.xAxes3DValue = value; }
        }

        public int YAxes3DValue
        {
            get { return this.yAxes3DValue; }

            set { this.yAxes3DValue = value; }
        }

        public int ZAxes3DValue
        {
            get { return this.zAxes3DValue; }

            set { this.zAxes3DValue = value; }
        }

        public int Zooming3DValue
        {
            get { return this.zooming3DValue; }

            set { this.zooming3DValue = value; }
        }

        public string CurrencySymbol
        {
            get { return this.currencySymbol; }

            set { this.currencySymbol = value; }
        }


        /// <summary>
        /// True for Income and for both combined sources, with or without carry-over. Expenditures
        /// and any other value give false.
        /// </summary>
        public bool incomeValuesRequested()
        {
            if (diagramValueSource.Equals(DiagramValueSource.Income) || diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for Expenditures and for both combined sources. Income and any other value give
        /// false.
        /// </summary>
        public bool expenditureValuesRequested()
        {
            if (diagramValueSource.Equals(DiagramValueSource.Expenditures) || diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The getter returns the stored list itself, and the setter stores the given list without
        /// any check.
        /// </summary>
        public List<Statistics.YearStatisticsCategory> CategoryList
        {
            get { return this.categoryList; }

            set { this.categoryList = value; }
        }

        public int CompareToMonth
        {
            get { return this.compareToMonth; }

            set 
            { 
                // Values outside 1..12 are not rejected but replaced with the previous month's
                // number. For example, 0 or 13 becomes the month before now.
                if (value >= 1 && value <= 12)
                {
                    this.compareToMonth = value;
                }
                else
                {
                    this.compareToMonth = DateTime.Now.AddMonths(-1).Month;
                }
            }
        }

        public int CompareToYear
        {
            get { return this.compareToYear; }

            set 
            {
                // Years from 1980 to 8999 are kept, and anything else, such as 0, falls back to
                // the year of the previous month. This check does not look at the month, so the
                // two properties are validated separately.
                if (value >= 1980 && value <= 8999)
                {
                    this.compareToYear = value;

                }
                else
                {
                    this.compareToYear = DateTime.Now.AddMonths(-1).Year;
                }
            }
        }

        public Color BackgroundColor
        {
            get { return this.backgroundColor; }

            set { this.backgroundColor = value; }
        }

        public int StyleColorNumber
        {
            get { return this.styleColorNumber; }

            set { this.styleColorNumber = value; }
        }
    }


}
