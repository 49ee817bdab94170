// Stand-in for the Infragistics Windows Forms controls: the in-memory data source of the grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    public class UltraDataColumn
    {
        internal UltraDataColumn(string key, Type dataType) { Key = key; DataType = dataType; }

        public string Key { get; private set; }
        public Type DataType { get; private set; }
        public object Tag { get; set; }
    }

    public class UltraDataColumnsCollection : IEnumerable<UltraDataColumn>
    {
        private readonly List<UltraDataColumn> columns = new List<UltraDataColumn>();
        private readonly UltraDataSource owner;

        internal UltraDataColumnsCollection(UltraDataSource owner) { this.owner = owner; }

        public int Count { get { return columns.Count; } }
        public UltraDataColumn this[int index] { get { return columns[index]; } }
        public UltraDataColumn this[string key] { get { return columns.Find(c => c.Key == key); } }

        public UltraDataColumn Add(string key) { return Add(key, typeof(string)); }
        public UltraDataColumn Add(string key, Type dataType)
        {
            if (columns.Exists(c => c.Key == key)) throw new ArgumentException("Key already exists: " + key);
            UltraDataColumn column = new UltraDataColumn(key, dataType);
            columns.Add(column);
            foreach (UltraDataRow row in owner.Rows.rows) Array.Resize(ref row.Values, columns.Count);
            owner.Raise(UltraDataSourceChange.ColumnAdded, columns.Count - 1);
            return column;
        }
        public void RemoveAt(int index)
        {
            columns.RemoveAt(index);
            foreach (UltraDataRow row in owner.Rows.rows)
            {
                List<object> values = new List<object>(row.Values);
                values.RemoveAt(index);
                row.Values = values.ToArray();
            }
            owner.Raise(UltraDataSourceChange.ColumnRemoved, index);
        }
        public void Clear()
        {
            columns.Clear();
            owner.Rows.rows.Clear();
            owner.Raise(UltraDataSourceChange.Reset, -1);
        }
        public IEnumerator<UltraDataColumn> GetEnumerator() { return columns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource owner) { Columns = new UltraDataColumnsCollection(owner); }
        public UltraDataColumnsCollection Columns { get; private set; }
    }

    /// <summary>One row of the data source: its cell values in column order.</summary>
    public class UltraDataRow
    {
        internal object[] Values;
        internal UltraDataRow(object[] values) { Values = values; }
        public object this[int column] { get { return Values[column]; } set { Values[column] = value; } }
    }

    public class UltraDataRowsCollection : IEnumerable<UltraDataRow>
    {
        internal readonly List<UltraDataRow> rows = new List<UltraDataRow>();
        private readonly UltraDataSource owner;

        internal UltraDataRowsCollection(UltraDataSource owner) { this.owner = owner; }

        public int Count { get { return rows.Count; } }
        public UltraDataRow this[int index] { get { return rows[index]; } }

        public UltraDataRow Add(params object[] cellValues)
        {
            object[] values = new object[owner.Band.Columns.Count];
            Array.Copy(cellValues, values, Math.Min(values.Length, cellValues.Length));
            UltraDataRow row = new UltraDataRow(values);
            rows.Add(row);
            owner.Raise(UltraDataSourceChange.RowAdded, rows.Count - 1);
            return row;
        }
        public void Clear()
        {
            rows.Clear();
            owner.Raise(UltraDataSourceChange.RowsCleared, -1);
        }
        public IEnumerator<UltraDataRow> GetEnumerator() { return rows.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    internal enum UltraDataSourceChange { Reset, ColumnAdded, ColumnRemoved, RowAdded, RowsCleared }

    /// <summary>An in-memory table of one band: columns with keys and types, rows of values. A grid bound to it follows each change.</summary>
    public class UltraDataSource : Component, ISupportInitialize
    {
        internal event Action<UltraDataSourceChange, int> Changed;

        public UltraDataSource()
        {
            Rows = new UltraDataRowsCollection(this);
            Band = new UltraDataBand(this);
        }
        public UltraDataSource(IContainer container) : this() { container.Add(this); }

        public UltraDataBand Band { get; private set; }
        public UltraDataRowsCollection Rows { get; private set; }

        internal void Raise(UltraDataSourceChange change, int index) { Changed?.Invoke(change, index); }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
