/*
 * Defines immutable row and table descriptions used by the year statistics print document. A row
 * holds cell texts with one foreground color and one category color per cell, and a table holds a
 * title, headers, column widths, alignment flags and rows. Both copy their inputs into read-only
 * lists and check in the constructor that all dimensions line up, throwing ArgumentException
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.Function.Print.PrintObjects;
using MyMicroBalance.UserInterface;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

#pragma warning disable SA1402 // V2 print contract types intentionally share one file.
#pragma warning disable SA1649 // V2 print contract types intentionally share one file.

namespace MyMicroBalance.Function.Print
{
    public sealed class YearStatisticsPrintRow
    {
        public YearStatisticsPrintRow(IEnumerable<string> cells, bool emphasized,
            IEnumerable<Color> foreColors = null, IEnumerable<Color> categoryColors = null)
        {
            // Null cells become empty strings; a null cells sequence itself makes Select throw.
            Cells = cells.Select(cell => cell ?? string.Empty).ToList().AsReadOnly();
            Emphasized = emphasized;
            // Missing color lists default to black text and Color.Empty category color for each
            // cell; a supplied list needs exactly one entry per cell, so three cells with two
            // colors throws.
            ForeColors = (foreColors ?? Enumerable.Repeat(Color.Black, Cells.Count)).ToList().AsReadOnly();
            CategoryColors = (categoryColors ?? Enumerable.Repeat(Color.Empty, Cells.Count)).ToList().AsReadOnly();
            if (ForeColors.Count != Cells.Count || CategoryColors.Count != Cells.Count)
            {
                throw new ArgumentException("Invalid V2 print row color dimensions.");
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<string> Cells { get; private set; }
        public bool Emphasized { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<Color> ForeColors { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<Color> CategoryColors { get; private set; }
    }

    public sealed class YearStatisticsPrintTable
    {
        public YearStatisticsPrintTable(string title, IEnumerable<string> headers,
            IEnumerable<float> widths, IEnumerable<bool> rightAligned,
            IEnumerable<YearStatisticsPrintRow> rows)
        {
            Title = title;
            Headers = headers.ToList().AsReadOnly();
            Widths = widths.ToList().AsReadOnly();
            RightAligned = rightAligned.ToList().AsReadOnly();
            Rows = rows.ToList().AsReadOnly();
            // A valid table has at least one header, one width and one alignment flag per header,
            // only positive widths, and rows with one cell per header; zero rows is accepted,
            // while headers of 3 with widths 2, 1 and 0 is rejected.
            if (Headers.Count == 0 || Headers.Count != Widths.Count || Headers.Count != RightAligned.Count
                || Widths.Any(width => width <= 0) || Rows.Any(row => row.Cells.Count != Headers.Count))
            {
                throw new ArgumentException("Invalid V2 print table dimensions.");
            }
        }

        public string Title { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<string> Headers { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<float> Widths { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<bool> RightAligned { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<YearStatisticsPrintRow> Rows { get; private set; }
    }
}
