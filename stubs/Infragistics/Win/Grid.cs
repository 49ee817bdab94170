// Stand-in for the Infragistics Windows Forms controls: the grid, shown with a DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridColumnHeader
    {
        private readonly DataGridViewColumn column;
        internal UltraGridColumnHeader(DataGridViewColumn column) { this.column = column; }
        public int VisiblePosition { get { return column.DisplayIndex; } set { column.DisplayIndex = value; } }
    }

    /// <summary>A grid column; its Tag is the data column's unless one is set here.</summary>
    public class UltraGridColumn
    {
        private object tag;
        internal readonly DataGridViewColumn Column;
        internal readonly UltraDataColumn Source;

        internal UltraGridColumn(DataGridViewColumn column, UltraDataColumn source)
        {
            Column = column;
            Source = source;
            Header = new UltraGridColumnHeader(column);
            CellAppearance = Styled(new Appearance(), column.DefaultCellStyle);
        }

        internal static Appearance Styled(Appearance appearance, DataGridViewCellStyle style)
        {
            appearance.ForeColor = style.ForeColor;
            appearance.BackColor = style.BackColor;
            appearance.Changed += () => { style.ForeColor = appearance.ForeColor; style.BackColor = appearance.BackColor; };
            return appearance;
        }

        public string Key { get { return Column.Name; } }
        public int Index { get { return Column.Index; } }
        public bool Hidden { get { return !Column.Visible; } set { Column.Visible = !value; } }
        public UltraGridColumnHeader Header { get; private set; }
        public Appearance CellAppearance { get; private set; }
        public object Tag { get { return tag ?? Source?.Tag; } set { tag = value; } }
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        internal readonly List<UltraGridColumn> Columns = new List<UltraGridColumn>();

        public int Count { get { return Columns.Count; } }
        public UltraGridColumn this[int index] { get { return Columns[index]; } }
        public UltraGridColumn this[string key] { get { return Columns[IndexOf(key)]; } }
        public int IndexOf(string key) { return Columns.FindIndex(c => c.Key == key); }
        public IEnumerator<UltraGridColumn> GetEnumerator() { return Columns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraGridBand
    {
        internal UltraGridBand() { Columns = new ColumnsCollection(); }
        public ColumnsCollection Columns { get; private set; }
    }

    public class BandsCollection
    {
        private readonly UltraGridBand band = new UltraGridBand();
        public int Count { get { return 1; } }
        public UltraGridBand this[int index]
        {
            get { if (index != 0) throw new ArgumentOutOfRangeException("index"); return band; }
        }
    }

    public class UltraGridLayout
    {
        internal UltraGridLayout() { Bands = new BandsCollection(); }
        public BandsCollection Bands { get; private set; }
    }

    public class UltraGridCell
    {
        internal readonly DataGridViewCell Cell;
        internal UltraGridCell(DataGridViewCell cell) { Cell = cell; }

        public object Value { get { return Cell.Value; } set { Cell.Value = value; } }
        public Appearance Appearance { get { return UltraGridColumn.Styled(new Appearance(), Cell.Style); } }
        public UltraGridRow Row { get { return new UltraGridRow(Cell.OwningRow); } }
    }

    public class CellsCollection
    {
        private readonly DataGridViewRow row;
        internal CellsCollection(DataGridViewRow row) { this.row = row; }

        public int Count { get { return row.Cells.Count; } }
        public UltraGridCell this[int index] { get { return new UltraGridCell(row.Cells[index]); } }
        public UltraGridCell this[string key] { get { return new UltraGridCell(row.Cells[key]); } }
    }

    public class UltraGridRow
    {
        internal readonly DataGridViewRow Row;
        internal UltraGridRow(DataGridViewRow row) { Row = row; }

        public int Index { get { return Row.Index; } }
        public CellsCollection Cells { get { return new CellsCollection(Row); } }
        public override bool Equals(object obj) { return obj is UltraGridRow r && r.Row == Row; }
        public override int GetHashCode() { return Row.GetHashCode(); }
    }

    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly DataGridView grid;
        internal RowsCollection(DataGridView grid) { this.grid = grid; }

        public int Count { get { return grid.Rows.Count; } }
        public UltraGridRow this[int index] { get { return new UltraGridRow(grid.Rows[index]); } }
        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            foreach (DataGridViewRow row in grid.Rows) yield return new UltraGridRow(row);
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Shows the columns and rows of its UltraDataSource and follows every change of it; a value
    /// edited in a cell is written back into the data source's row.
    /// </summary>
    public class UltraGrid : DataGridView
    {
        private UltraDataSource dataSource;
        private object plainSource;
        private DataGridViewCellParsingEventArgs parsed;

        public UltraGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DisplayLayout = new UltraGridLayout();
            Rows = new RowsCollection(this);
        }

        public UltraGridLayout DisplayLayout { get; private set; }
        public new RowsCollection Rows { get; private set; }
        public UltraGridRow ActiveRow { get { return CurrentRow == null ? null : new UltraGridRow(CurrentRow); } }

        private ColumnsCollection LayoutColumns { get { return DisplayLayout.Bands[0].Columns; } }

        public new object DataSource
        {
            get { return dataSource ?? plainSource; }
            set
            {
                if (dataSource != null) dataSource.Changed -= OnSourceChanged;
                dataSource = value as UltraDataSource;
                plainSource = dataSource == null ? value : null;
                if (dataSource != null) dataSource.Changed += OnSourceChanged;
                base.DataSource = plainSource;
                OnSourceChanged(UltraDataSourceChange.Reset, -1);
            }
        }

        private void AddColumn(int index)
        {
            UltraDataColumn source = dataSource.Band.Columns[index];
            DataGridViewColumn column = new DataGridViewTextBoxColumn { Name = source.Key, HeaderText = source.Key, ValueType = source.DataType };
            base.Columns.Insert(index, column);
            LayoutColumns.Columns.Insert(index, new UltraGridColumn(column, source));
        }

        private void AddRow(int index)
        {
            UltraDataRow row = dataSource.Rows[index];
            base.Rows[base.Rows.Add(row.Values)].Tag = row;
        }

        private void OnSourceChanged(UltraDataSourceChange change, int index)
        {
            switch (change)
            {
                case UltraDataSourceChange.Reset:
                    if (plainSource != null) return;
                    base.Rows.Clear();
                    base.Columns.Clear();
                    LayoutColumns.Columns.Clear();
                    if (dataSource == null) return;
                    for (int c = 0; c < dataSource.Band.Columns.Count; c++) AddColumn(c);
                    for (int r = 0; r < dataSource.Rows.Count; r++) AddRow(r);
                    break;
                case UltraDataSourceChange.ColumnAdded: AddColumn(index); break;
                case UltraDataSourceChange.ColumnRemoved:
                    base.Columns.RemoveAt(index);
                    LayoutColumns.Columns.RemoveAt(index);
                    break;
                case UltraDataSourceChange.RowAdded: AddRow(index); break;
                case UltraDataSourceChange.RowsCleared: base.Rows.Clear(); break;
            }
        }

        /// <summary>A value the column cannot show is shown as it is, without the default error dialog.</summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            base.OnDataError(false, e);
        }

        /// <summary>The cells and column headers are drawn in the grid's font, as the grid's own text is.</summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            DefaultCellStyle.Font = ColumnHeadersDefaultCellStyle.Font = Font;
        }

        /// <summary>
        /// Mono stores the text of an edited cell right after this without raising CellParsing: it is raised here, and
        /// a value it applies is stored in place of the text.
        /// </summary>
        protected override void OnCellValidated(DataGridViewCellEventArgs e)
        {
            base.OnCellValidated(e);
            DataGridViewCell cell = base.Rows[e.RowIndex].Cells[e.ColumnIndex];
            DataGridViewCellParsingEventArgs parsing = new DataGridViewCellParsingEventArgs(e.RowIndex, e.ColumnIndex, cell.EditedFormattedValue, cell.ValueType, cell.InheritedStyle);
            OnCellParsing(parsing);
            parsed = parsing.ParsingApplied ? parsing : null;
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (parsed != null)
            {
                object value = parsed.Value;
                parsed = null;
                base.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = value;
                return;
            }
            base.OnCellValueChanged(e);
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && base.Rows[e.RowIndex].Tag is UltraDataRow row && e.ColumnIndex < row.Values.Length)
                row[e.ColumnIndex] = base.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
        }
    }
}
