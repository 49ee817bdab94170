/*
 * Reads every line of a delimited text file with TextFieldParser into field arrays, then builds a
 * single DataSet table whose columns are all strings. A first pass over the data rows counts, for
 * each column chosen for the second split, the largest number of parts that split yields. A second
 * pass creates that many table columns per source column. A third pass fills each row, using empty
 * strings wherever a line has fewer fields or a field has fewer parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.IO.File
{
    /// <summary>
    /// Reads a CSV file into a table for the import wizard: one row a line, fields split by the primary
    /// delimiter (quotes honoured if asked); the chosen columns (-1 = all) are split once more by the
    /// secondary delimiter into further columns. Column names are the header texts, else "column n".
    /// </summary>
    public class CSVImport
    {
        public DataSet importFile(string filePath, string delimiter, string secondDelimiter, List<int> secondDelimiterColumns,
            bool hasHeader, bool fieldsEnclosedInQuotes, Encoding encoding)
        {
            List<string[]> rows = new List<string[]>();
            using (TextFieldParser parser = new TextFieldParser(filePath, encoding))
            {
                parser.SetDelimiters(delimiter);
                parser.HasFieldsEnclosedInQuotes = fieldsEnclosedInQuotes;
                // Spaces around fields are kept, so they also survive in the parts of the second
                // split.
                parser.TrimWhiteSpace = false;
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    // Any null result from ReadFields is skipped rather than added as a row.
                    if (fields != null)
                    {
                        rows.Add(fields);
                    }
                }
            }
            // The widest line sets the column count, and the header line counts too. Lines of 3
            // and 5 fields give 5 columns, and the shorter line is padded later.
            int columnCount = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
            string[] header = hasHeader && rows.Count > 0 ? rows[0] : new string[0];
            // The header line is taken out of the data only when one exists. Without a header,
            // every line is data.
            List<string[]> data = hasHeader && rows.Count > 0 ? rows.Skip(1).ToList() : rows;

            // parts[c]: how many columns field c becomes after the second split
            int[] parts = new int[columnCount];
            for (int c = 0; c < columnCount; c++)
            {
                // A -1 in the list selects every column. An empty secondary delimiter or a null
                // list leaves all columns whole.
                bool split = !string.IsNullOrEmpty(secondDelimiter) && secondDelimiterColumns != null
                    && (secondDelimiterColumns.Contains(-1) || secondDelimiterColumns.Contains(c));
                parts[c] = 1;
                if (split)
                {
                    foreach (string[] row in data)
                    {
                        if (c < row.Length)
                        {
                            // Only data rows count. With ";" as delimiter, the fields "a;b" and
                            // "a;b;c" give parts[c] = 3.
                            parts[c] = Math.Max(parts[c], row[c].Split(new[] { secondDelimiter }, StringSplitOptions.None).Length);
                        }
                    }
                }
            }

            DataTable table = new DataTable("csv");
            for (int c = 0; c < columnCount; c++)
            {
                // Header texts are trimmed. A missing or blank header falls back to the localised
                // word plus the 1-based column number.
                string name = c < header.Length && header[c].Trim().Length > 0 ? header[c].Trim() : Dictionary.getWord("column") + " " + (c + 1);
                for (int p = 0; p < parts[c]; p++)
                {
                    // A header "Date" split into 3 parts gives the columns "Date", "Date 2" and
                    // "Date 3".
                    string columnName = p == 0 ? name : name + " " + (p + 1);
                    while (table.Columns.Contains(columnName))
                    {
                        // Underscores are appended until the name is unused, so repeated header
                        // texts still get distinct columns.
                        columnName += "_";
                    }
                    table.Columns.Add(columnName, typeof(string));
                }
            }
            foreach (string[] row in data)
            {
                List<object> values = new List<object>();
                for (int c = 0; c < columnCount; c++)
                {
                    string field = c < row.Length ? row[c] : "";
                    string[] split = parts[c] > 1 ? field.Split(new[] { secondDelimiter }, StringSplitOptions.None) : new[] { field };
                    for (int p = 0; p < parts[c]; p++)
                    {
                        // The loops mirror those that created the columns, so each row gets
                        // exactly one value per table column.
                        values.Add(p < split.Length ? split[p] : "");
                    }
                }
                table.Rows.Add(values.ToArray());
            }
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }
    }
}
