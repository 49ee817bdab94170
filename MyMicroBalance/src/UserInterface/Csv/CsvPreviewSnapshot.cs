/*
 * Keeps its own copy of a finished CSV import, along with the path, delimiters, column list,
 * header and quote flags, and code page used to read it. Matches checks new import settings
 * against these saved values, and CreateWorkingTable returns a fresh copy of the stored table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MyMicroBalance.UserInterface.Csv
{
	/// <summary>
	/// Lekki, niemutowalny obraz zakończonego importu do podglądu CSV. Nie przechowuje referencji do żadnej asocjacji ani do
	/// pliku na dysku, lecz własną kopię danych.
	/// </summary>
	internal sealed class CsvPreviewSnapshot
	{
		private readonly string path;
		private readonly string delimiter1;
		private readonly string delimiter2;
		private readonly int[] columns;
		private readonly bool header;
		private readonly bool quotes;
		private readonly int codePage;
		private readonly DataTable data;

		internal CsvPreviewSnapshot(string path, (string delimiter1, string delimiter2,
			System.Collections.Generic.List<int> columns, bool header, bool quotes) settings, int codePage, DataTable data)
		{
			this.path = path;
			this.delimiter1 = settings.delimiter1;
			// A null second delimiter is stored as an empty string, so Matches treats null and
			// empty as equal.
			this.delimiter2 = settings.delimiter2 ?? "";
			// Copying the list to an array means later changes to the caller's list do not affect
			// the snapshot.
			this.columns = settings.columns.ToArray();
			this.header = settings.header;
			this.quotes = settings.quotes;
			this.codePage = codePage;
			this.data = data.Copy();
		}

		internal bool Matches(string path, (string delimiter1, string delimiter2,
			System.Collections.Generic.List<int> columns, bool header, bool quotes) settings, int codePage)
		{
			// The path is compared ignoring case, so "C:\A.csv" matches "c:\a.csv".
			if (!string.Equals(this.path, path, StringComparison.OrdinalIgnoreCase))
				return false;
			if (this.delimiter1 != settings.delimiter1)
				return false;
			if (this.delimiter2 != (settings.delimiter2 ?? ""))
				return false;
			// The column list only counts when a second delimiter is set; with an empty one,
			// different column lists still match.
			if (this.delimiter2.Length > 0 && !this.columns.SequenceEqual(settings.columns))
				return false;
			if (this.header != settings.header || this.quotes != settings.quotes)
				return false;
			return this.codePage == codePage;
		}

		internal DataTable CreateWorkingTable()
		{
			// Each call returns a separate copy, so edits to one table never reach the snapshot or
			// another caller.
			return data.Copy();
		}
	}
}
