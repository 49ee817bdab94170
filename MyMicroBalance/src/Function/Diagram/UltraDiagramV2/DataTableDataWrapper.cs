/*
 * Turns the monthly series of YearDiagramDataProviderV2, and passed category groups, into
 * DataTables for charts. getDataByTimeRange builds one row per month and one column per series.
 * The swapped variant turns that into one row per series and one column per month. Each
 * compare-mode variant calls its counterpart twice, once for the main range and once for the
 * comparison range, then appends the comparison columns or rows labelled with the comparison year.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Diagram.UltraDiagramV2
{
    public sealed class DataTableDataWrapper
    {
        private readonly YearDiagramDataProviderV2 provider;

        public DataTableDataWrapper(YearDiagramDataProviderV2 provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Values come from the calendar year of start only. Every provider array must hold at
        /// least twelve entries, with index 0 for the first month.
        /// </summary>
        public DataTable getDataByTimeRange(DateTime start, DateTime end, DiagramValueSource source, bool negative)
        {
            DataTable dataTable = new DataTable();

            dataTable.Columns.Add(Dictionary.getWord("date"), typeof(string));
            List<double[]> values = new List<double[]>();

            // Columns are added in the order carry-over, earnings, expenditures, and values holds
            // the series in that same order so each row lines up with its columns.
            if (source == DiagramValueSource.IncomeNExpendituresNCarryOver)
            {
                dataTable.Columns.Add(Dictionary.getWord("carryover"), typeof(double));
                values.Add(provider.MonthlyCarryOvers(start.Year));
            }

            if (YearDiagramDataProviderV2.Includes(source, EntryKind.Income))
            {
                dataTable.Columns.Add(Dictionary.getWord("earnings"), typeof(double));
                values.Add(provider.MonthlyAmounts(start.Year, EntryKind.Income));
            }

            if (YearDiagramDataProviderV2.Includes(source, EntryKind.Expenditure))
            {
                dataTable.Columns.Add(Dictionary.getWord("expenditures"), typeof(double));
                // Expenditures are negated here only when negative is set and the source is not
                // Expenditures alone. For Expenditures alone the swapped variant applies the sign
                // instead.
                var invert = negative && source != DiagramValueSource.Expenditures;
                values.Add(provider.MonthlyAmounts(start.Year, EntryKind.Expenditure)
                    .Select(value => invert ? -value : value).ToArray());
            }

            for (int month = 0; month < 12; month++)
            {
                dataTable.Rows.Add(new object[] { MonthOperations.getLocalizedMonthString(month) }
                    .Concat(values.Select(series => (object)series[month])).ToArray());
            }

            return dataTable;
        }

        public DataTable getDataByTimeRangeSwappedColumns(DateTime start, DateTime end, DiagramValueSource source, bool negative)
        {
            var plainTable = getDataByTimeRange(start, end, source, negative);

            var dataTable = new DataTable();

            dataTable.Columns.Add("SeriesLabel", typeof(string));
            for (int month = 0; month < 12; month++)
                dataTable.Columns.Add(MonthOperations.getLocalizedMonthString(month), typeof(double));

            // The date column is skipped and the series are reordered to earnings, expenditures,
            // carry-over. That order becomes the row order.
            var orderedColumns = plainTable.Columns.Cast<DataColumn>().Skip(1).OrderBy(column =>
                column.ColumnName == Dictionary.getWord("carryover") ? 2 :
                column.ColumnName == Dictionary.getWord("earnings") ? 0 : 1);

            foreach (DataColumn column in orderedColumns)
            {
                // For example, with source Expenditures and negative set, sign is -1, so a value
                // of 50, left unchanged earlier, becomes -50. For other sources sign is 1, since
                // expenditures were already negated.
                var sign = negative && source == DiagramValueSource.Expenditures ? -1 : 1;

                // The double cast works because every series column was created as double, and the
                // plain table's twelve rows fill the twelve month columns.
                dataTable.Rows.Add(new object[] { column.ColumnName }
                    .Concat(plainTable.Rows.Cast<DataRow>().Select(row => (object)((double)row[column] * sign))).ToArray());
            }

            return dataTable;
        }

        public DataTable getDataByTimeRangeInCompareMode(DateTime start, DateTime end, DateTime compareStart, 
            DateTime compareEnd, DiagramValueSource source, bool negative)
        {
            var dataTable = getDataByTimeRange(start, end, source, negative);
            var compareDataTable = getDataByTimeRange(compareStart, compareEnd, source, negative);

            // Each comparison column is copied row by row into a new column named with the
            // comparison year appended, so it cannot clash with a main column.
            foreach(DataColumn dataColumn in compareDataTable.Columns.Cast<DataColumn>().Skip(1))
            {
                var newColumn = dataTable.Columns
                    .Add(dataColumn.ColumnName + " - (" + compareStart.Year.ToString() + ")", typeof(double));

                for (int month = 0; month < 12; month++)
                    dataTable.Rows[month][newColumn] = compareDataTable.Rows[month][dataColumn];
            }

            return dataTable;
        }

        public DataTable getDataByTimeRangeInCompareModeSwappedColumns(DateTime start, DateTime end, DateTime compareStart,
            DateTime compareEnd, DiagramValueSource source, bool negative)
        {
            var dataTable = getDataByTimeRangeSwappedColumns(start, end, source, negative);
            var compareDataTable = getDataByTimeRangeSwappedColumns(compareStart, compareEnd, source, negative);

            // Comparison rows go after all main rows with the year added to their label.
            foreach (DataRow row in compareDataTable.Rows)
            {
                object[] values = row.ItemArray;
                values[0] = values[0]?.ToString() + " - (" + compareStart.Year.ToString() + ")";
                dataTable.Rows.Add(values);
            }

            return dataTable;
        }

        public DataTable getCategoryDataByTimeRange(DateTime start, DateTime end, DiagramValueSource source,
            CategoryDiagramObject[] groups, CategoryDiagramType type)
        {
            var dataTable = new DataTable();

            var isByCategory = type == CategoryDiagramType.CategoriesByCategory;

            dataTable.Columns.Add(Dictionary.getWord(isByCategory ? "group" : "date"), typeof(string));

            if (isByCategory)
            {
                var displayIncome = YearDiagramDataProviderV2.Includes(source, EntryKind.Income);
                var displayExpenditures = YearDiagramDataProviderV2.Includes(source, EntryKind.Expenditure);

                if (displayIncome)
                {
                    dataTable.Columns.Add(Dictionary.getWord("earnings"), typeof(double));
                }

                if (displayExpenditures)
                {
                    dataTable.Columns.Add(Dictionary.getWord("expenditures"), typeof(double));
                }

                // This foreach casts each group to CategoryByCategoryObject, so a group of another
                // type throws here; the monthly branch does the same with CategoryByMonthObject.
                foreach (CategoryByCategoryObject group in groups)
                {
                    var row = new List<object>() { group.CategoryName };

                    if (displayIncome)
                    {
                        row.Add(group.Income);
                    }

                    if (displayExpenditures)
                    {
                        // Expenditures are negated only when the income column is also shown.
                        row.Add(displayIncome ? -group.Expenditures : group.Expenditures);
                    }

                    dataTable.Rows.Add(row.ToArray());
                }
            }
            else
            {
                foreach (var group in groups)
                {
                    // Columns are named by CategoryName, so two groups with the same name make
                    // Columns.Add throw.
                    dataTable.Columns.Add(group.CategoryName, typeof(double));
                }

                for (int month = 1; month <= 12; month++)
                {
                    var row = new List<object>() { MonthOperations.getLocalizedMonthString(month - 1) };

                    foreach (CategoryByMonthObject group in groups)
                    {
                        double value;
                        // A month missing from MonthSortedList leaves value at 0, so it shows as
                        // zero.
                        group.MonthSortedList.TryGetValue(month, out value);
                        row.Add(value);
                    }

                    dataTable.Rows.Add(row.ToArray());
                }
            }

            return dataTable;
        }
    }
}
