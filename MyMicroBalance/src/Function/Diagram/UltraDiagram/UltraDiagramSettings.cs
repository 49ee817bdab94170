/*
 * Holds the options a diagram builder reads: which entries to show, the time range, 3D view angles
 * and zoom, display toggles, the category list and the compare-mode month and year. Two query
 * methods turn the value source into yes-or-no answers about income and expenditures. The compare
 * month and year setters check their input and fall back to the previous calendar month. All state
 * is plain fields, and no call order is needed.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram.UltraDiagram;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MyMicroBalance.Function.Diagram.UltraDiagram
{
    /// <summary>
    /// This class holds the settings, required to create UltraDiagrams
    /// </summary>
    public class UltraDiagramSettings
    {

        /// <summary>
        /// The default includes both income and expenditures, so both query methods return true
        /// until this is changed.
        /// </summary>
        private DiagramValueSource diagramValueSource = DiagramValueSource.IncomeNExpenditures;

        public bool ShowNegativeValues = true;

        public bool ShowAllValuesPie = true;

        public bool ShowAllValuesLine = false;

        public bool ShowMainTitle = true;

        public bool ShowYAxesDescription = true;

        public bool ShowXAxesDescription = true;

        public bool separateSubCategories = true;

        public bool ShowLegend = true;

        /// <summary>
        /// Start and end both read the clock at construction, so the default range spans almost no
        /// time until it is set.
        /// </summary>
        private DateTime timeRangeStartTime = DateTime.Now;

        private DateTime timeRangeEndTime = DateTime.Now;

        private int xAxes3DValue = 135;

        private int yAxes3DValue = 0;

        private int zAxes3DValue = 0;

        private int zooming3DValue = 90;

        public bool ShowChartValuesInPercent = true;

        private string currencySymbol = "";

        public bool ShowIn3D = false;

        public bool ShowBackground = false;

        private List<Category> categoryList = new List<Category>();

        public CategoryDiagramType CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;

        public bool CompareMode = false;

        /// <summary>
        /// Defaults to the month before construction, and AddMonths rolls the year back with it: in
        /// January the month is 12 and the year is the previous one.
        /// </summary>
        private int compareToMonth = DateTime.Now.AddMonths(-1).Month;
        private int compareToYear = DateTime.Now.AddMonths(-1).Year;

        private Color backgroundColor = Color.White;

        private int styleColorNumber = 0;

        /// <summary>
        /// Detemines which entries are shown within the diagrams
        /// </summary>
        public DiagramValueSource DiagramValueSource { get => diagramValueSource; set => diagramValueSource = value; }
        // max and min Date when showing UltraDiagrams
        public DateTime TimeRangeStartTime { get => timeRangeStartTime; set => timeRangeStartTime = value; }
        public DateTime TimeRangeEndTime { get => timeRangeEndTime; set => timeRangeEndTime = value; }

        // axis values in the UltraChart 3D mode
        public int XAxes3DValue { get => xAxes3DValue; set => xAxes3DValue = value; }
        public int YAxes3DValue { get => yAxes3DValue; set => yAxes3DValue = value; }
        public int ZAxes3DValue { get => zAxes3DValue; set => zAxes3DValue = value; }

        // zoom value in the UltraChart 3D mode
        public int Zooming3DValue { get => zooming3DValue; set => zooming3DValue = value; }

        // the chart currency
        public string CurrencySymbol { get => currencySymbol; set => currencySymbol = value; }

        /// <summary>
        /// Returns true for Income, IncomeNExpenditures and IncomeNExpendituresNCarryOver; any
        /// other source, such as Expenditures, gives false.
        /// </summary>
        public bool incomeValuesRequested()
        {
            if ( diagramValueSource.Equals(DiagramValueSource.Income) || 
                diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || 
                diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver)  ) 
                return true;
            return false;
        }

        /// <summary>
        /// Mirrors incomeValuesRequested: true for Expenditures and both combined sources, false
        /// otherwise.
        /// </summary>
        public bool expenditureValuesRequested()
        {
            if (diagramValueSource.Equals(DiagramValueSource.Expenditures) || 
                diagramValueSource.Equals(DiagramValueSource.IncomeNExpenditures) || 
                diagramValueSource.Equals(DiagramValueSource.IncomeNExpendituresNCarryOver))
                return true;
            return false;
        }

        /// <summary>
        /// The setter stores the caller's list reference, so later changes to that list show up
        /// here.
        /// </summary>
        public List<Category> CategoryList { get => categoryList; set => categoryList = value; }

        public int CompareToMonth
        {
            get => compareToMonth;
            set
            {
                // An out-of-range month such as 0 or 13 is not rejected but replaced with the
                // previous month, taken from the clock at the time of the call rather than at
                // construction.
                if (value >= 1 && value <= 12)
                    compareToMonth = value;
                else
                    compareToMonth = DateTime.Now.AddMonths(-1).Month;
            }
        }

        public int CompareToYear
        {
            get => compareToYear;
            set
            {
                // A year outside 1980 to 8999, e.g. 1979, is replaced with the year of the
                // previous month, which in January is last year.
                if (value >= 1980 && value <= 8999)
                    compareToYear = value;
                else
                    compareToYear = DateTime.Now.AddMonths(-1).Year;
            }
        }

        public Color BackgroundColor { get => backgroundColor; set => backgroundColor = value; }

        public int StyleColorNumber
        {
            get => styleColorNumber;
            set
            {
                // Stored without any range check, so negative or large numbers pass through
                // unchanged.
                styleColorNumber = value;
            }
        }

    }
}
