/*
 * Extends the standard grid so that its last visible column stretches over the spare width, the
 * row or header under the mouse is highlighted, and selection and scroll position can be restored
 * after a refill. A companion class saves widths the user drags and sends them through read and
 * write delegates. For the fill column, MinimumWidth holds its content width and its own minimum
 * is kept aside, so contentWidth, fitColumn and setPreferredWidth pick whichever property holds
 * the real width. Column settings call beginColumnResize on mouse down and endColumnResize on
 * mouse up, and updateFillColumn does nothing in between. updateFillColumn acts only after
 * fillAvailableWidth enables it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Statistics {
	internal sealed class YearStatisticsGrid : DataGridView {
		/// <summary>
		/// Both hover indexes use -1 for nothing hovered; hoverHeader is set only while the pointer
		/// is on the header row.
		/// </summary>
		private int hoverRow = -1;
		private int hoverHeader = -1;
		/// <summary>
		/// Null until updateFillColumn finds a visible column.
		/// </summary>
		private DataGridViewColumn fillColumn;
		/// <summary>
		/// The fill column's own minimum, saved because its MinimumWidth holds its content width;
		/// it is put back when another column takes over or a drag starts.
		/// </summary>
		private int originalMinimumWidth;
		private bool fillEnabled;
		/// <summary>
		/// Guards against re-entry, because width and AutoSizeMode changes inside updateFillColumn
		/// can raise layout or state events that call it again.
		/// </summary>
		private bool updatingFill;
		/// <summary>
		/// Set only while the fill column is being dragged; the saved content width is restored if
		/// the drag changed nothing.
		/// </summary>
		private DataGridViewColumn resizingColumn;
		private int beforeResizeContentWidth;
		public YearStatisticsGrid() { DoubleBuffered = true; this.ShowCellToolTips = true; }
		/// <summary>
		/// The first column stays visible during horizontal scrolling.
		/// </summary>
		protected override void OnColumnAdded(DataGridViewColumnEventArgs e) { base.OnColumnAdded(e); if(e.Column.Index == 0) e.Column.Frozen = true; }
		internal int contentWidth(DataGridViewColumn column) { return column == fillColumn ? column.MinimumWidth : column.Width; }
		internal void fitColumn(DataGridViewColumn column, int width) { if(column == fillColumn) column.MinimumWidth = width; else column.Width = width; }
		/// <summary>
		/// Clamps to the range from minimum to 4000, so 5000 becomes 4000 and 10 with a minimum of
		/// 30 becomes 30.
		/// </summary>
		internal void setPreferredWidth(DataGridViewColumn column, int width) { fitColumn(column, Math.Max(column == fillColumn ? originalMinimumWidth : column.MinimumWidth, Math.Min(4000, width))); }
		/// <summary>
		/// Turns off Fill and restores the real minimum so the drag changes Width directly and can
		/// shrink the column below its content width, while keeping the visible width so the column
		/// does not jump.
		/// </summary>
		internal void beginColumnResize(DataGridViewColumn column) { if(column != fillColumn) return; resizingColumn = column; beforeResizeContentWidth = column.MinimumWidth; int visibleWidth = column.Width; column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; column.MinimumWidth = originalMinimumWidth; column.Width = visibleWidth; }
		/// <summary>
		/// A changed drag width becomes the new content width, otherwise the old one returns; a
		/// frozen column is widened by updateFillColumn instead of Fill.
		/// </summary>
		internal void endColumnResize(bool changed, int width) { if(resizingColumn == null) return; DataGridViewColumn column = resizingColumn; resizingColumn = null; setPreferredWidth(column, changed ? width : beforeResizeContentWidth); if(!column.Frozen) column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; updateFillColumn(); }
		internal void fillAvailableWidth() { if(Columns.Count == 0) return; fillEnabled = true; updateFillColumn(); }
		private void updateFillColumn() {
			if(!fillEnabled || updatingFill || resizingColumn != null || IsDisposed) return; updatingFill = true;
			try {
				// The last visible column in display order, not in collection order.
				DataGridViewColumn last = Columns.Cast<DataGridViewColumn>().Where(column => column.Visible).OrderBy(column => column.DisplayIndex).LastOrDefault();
				// The old fill column goes back to a fixed width equal to its content width with
				// its minimum restored; the new one stores its current width as content width, so
				// Fill never shrinks it below that.
				if(last != fillColumn) { if(fillColumn != null) { fillColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; fillColumn.Width = fillColumn.MinimumWidth; fillColumn.MinimumWidth = originalMinimumWidth; } fillColumn = last; if(last != null) { originalMinimumWidth = last.MinimumWidth; last.MinimumWidth = last.Width; if(!last.Frozen) last.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; } }
				// A frozen last column is sized by hand: with client width 600, row headers 40,
				// scroll bar 17 and other columns 300, it gets 600-2-40-17-300 = 241, but never
				// less than its MinimumWidth.
				if(last != null && last.Frozen) { int available = ClientSize.Width - 2 - (RowHeadersVisible ? RowHeadersWidth : 0) - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0); int used = Columns.Cast<DataGridViewColumn>().Where(column => column.Visible && column != last).Sum(column => column.Width); last.Width = Math.Max(last.MinimumWidth, available - used); }
			} finally { updatingFill = false; }
		}
		/// <summary>
		/// Only visibility changes can change which column is last.
		/// </summary>
		protected override void OnColumnStateChanged(DataGridViewColumnStateChangedEventArgs e) { base.OnColumnStateChanged(e); if((e.StateChanged & DataGridViewElementStates.Visible) != 0) updateFillColumn(); }
		protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e) { base.OnColumnDisplayIndexChanged(e); updateFillColumn(); }
		protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); updateFillColumn(); }
		/// <summary>
		/// Both the old and the new row or header are redrawn, so the old highlight is erased; the
		/// old row index is range-checked because rows may have been removed since.
		/// </summary>
		protected override void OnCellMouseEnter(DataGridViewCellEventArgs e) { int previousRow = hoverRow; int previousHeader = hoverHeader; hoverRow = e.RowIndex; hoverHeader = e.RowIndex == -1 ? e.ColumnIndex : -1; if(previousRow >= 0 && previousRow < Rows.Count) InvalidateRow(previousRow); if(hoverRow >= 0) InvalidateRow(hoverRow); if(previousHeader >= 0) InvalidateCell(previousHeader, -1); if(hoverHeader >= 0) InvalidateCell(hoverHeader, -1); base.OnCellMouseEnter(e); }
		protected override void OnMouseLeave(EventArgs e) { hoverRow = hoverHeader = -1; Invalidate(); base.OnMouseLeave(e); }
		/// <summary>
		/// Selected rows keep their selection color instead of the hover color.
		/// </summary>
		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e) { if(((e.RowIndex >= 0 && e.RowIndex == hoverRow && !Rows[e.RowIndex].Selected) || (e.RowIndex == -1 && e.ColumnIndex == hoverHeader))) e.CellStyle.BackColor = Color.FromArgb(227, 244, 249); base.OnCellPainting(e); }
		/// <summary>
		/// Returns a delegate that reapplies the current selection, the first displayed row and the
		/// horizontal offset, so it can run after the grid is refilled; rows are matched by key,
		/// not by index.
		/// </summary>
		public static Action remember(DataGridView grid) {
			// A current row that is not selected is not remembered.
			string selected = grid.CurrentRow == null || !grid.CurrentRow.Selected ? null : key(grid.CurrentRow);
			string first = grid.FirstDisplayedScrollingRowIndex < 0 || grid.FirstDisplayedScrollingRowIndex >= grid.Rows.Count ? null : key(grid.Rows[grid.FirstDisplayedScrollingRowIndex]);
			int horizontal = grid.HorizontalScrollingOffset;
			return delegate {
				grid.ClearSelection();
				// ClearSelection runs first so only the remembered row ends up selected; the
				// current cell must be a visible one.
				if(selected != null) { DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(item => item.Visible && key(item) == selected); if(row != null) { grid.CurrentCell = row.Cells.Cast<DataGridViewCell>().First(cell => cell.Visible); row.Selected = true; } }
				// Frozen rows cannot be the first scrolling row, so they are skipped.
				if(first != null) { DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(item => item.Visible && key(item) == first); if(row != null && !row.Frozen) grid.FirstDisplayedScrollingRowIndex = row.Index; }
				grid.HorizontalScrollingOffset = horizontal;
			};
		}
		/// <summary>
		/// Month rows give keys such as "month:3", entries combine account id, entry id and date
		/// ticks, and any other row falls back to its first cell's text.
		/// </summary>
		private static string key(DataGridViewRow row) { Function.Statistics.YearStatisticsMonthResult month = row.Tag as Function.Statistics.YearStatisticsMonthResult; if(month != null) return "month:" + month.Month; Function.Statistics.YearStatisticsOccurrence entry = row.Tag as Function.Statistics.YearStatisticsOccurrence; if(entry != null) return "entry:" + (entry.Account == null ? "" : entry.Account.Id) + ":" + entry.EntryId + ":" + entry.Date.Ticks; return Convert.ToString(row.Cells[0].Value); }
	}
	/// <summary>
	/// Stores widths of the first count columns as one list, plus one optional extra column through
	/// its own delegates.
	/// </summary>
	internal sealed class YearStatisticsColumnSettings {
		private readonly DataGridView grid; private readonly Func<ArrayList> read; private readonly Action<ArrayList> write; private readonly int count; private readonly int extraColumn; private readonly Func<int> readExtra; private readonly Action<int> writeExtra;
		/// <summary>
		/// Snapshot of all column widths taken on a left click in the header row; null otherwise.
		/// </summary>
		private int[] beforeDrag;
		private int dragColumn = -1;
		private bool initialized;
		public YearStatisticsColumnSettings(DataGridView grid, Func<ArrayList> read, Action<ArrayList> write, int count, int extraColumn = -1, Func<int> readExtra = null, Action<int> writeExtra = null) {
			this.grid = grid; this.read = read; this.write = write; this.count = count; this.extraColumn = extraColumn; this.readExtra = readExtra; this.writeExtra = writeExtra;
			// The last visible column whose right edge is within 4 pixels of the pointer counts as
			// the dragged column.
			grid.MouseDown += delegate(object sender, MouseEventArgs e) { dragColumn = -1; beforeDrag = e.Button == MouseButtons.Left && grid.HitTest(e.X, e.Y).RowIndex == -1 ? grid.Columns.Cast<DataGridViewColumn>().Select(column => column.Width).ToArray() : null; if(beforeDrag != null) foreach(DataGridViewColumn column in grid.Columns) if(column.Visible && Math.Abs(grid.GetColumnDisplayRectangle(column.Index, false).Right - e.X) <= 4) dragColumn = column.Index; if(dragColumn >= 0) beginResize(dragColumn); };
			grid.MouseUp += delegate { if(beforeDrag != null) saveChangedWidths(beforeDrag); beforeDrag = null; dragColumn = -1; };
		}
		/// <summary>
		/// Runs once, only after at least count columns exist; entries that are not positive ints
		/// are skipped.
		/// </summary>
		public void apply() { if(initialized || grid.Columns.Count < count) return; initialized = true; ArrayList widths = read(); for(int index = 0; widths != null && index < Math.Min(count, widths.Count); index++) if(widths[index] is int && (int)widths[index] > 0) applyWidth(index, (int)widths[index]); if(readExtra != null && extraColumn < grid.Columns.Count && readExtra() > 0) applyWidth(extraColumn, readExtra()); }
		/// <summary>
		/// Other grids get the same 4000 and minimum clamp applied directly.
		/// </summary>
		private void applyWidth(int index, int width) { YearStatisticsGrid yearGrid = grid as YearStatisticsGrid; if(yearGrid != null) yearGrid.setPreferredWidth(grid.Columns[index], width); else grid.Columns[index].Width = Math.Max(grid.Columns[index].MinimumWidth, Math.Min(4000, width)); }
		private void beginResize(int index) { dragColumn = index; YearStatisticsGrid yearGrid = grid as YearStatisticsGrid; if(yearGrid != null) yearGrid.beginColumnResize(grid.Columns[index]); }
		internal void saveChangedWidths(int[] previous) {
			// The resize counts as changed only if the dragged column's width differs from the
			// snapshot.
			ArrayList widths = read(); ArrayList changed = widths == null ? new ArrayList() : (ArrayList)widths.Clone(); bool changedAny = false; bool resizedDragColumn = dragColumn >= 0 && dragColumn < previous.Length && grid.Columns[dragColumn].Width != previous[dragColumn]; int resizedWidth = dragColumn >= 0 ? grid.Columns[dragColumn].Width : 0;
			for(int index = 0; index < Math.Min(grid.Columns.Count, previous.Length); index++) {
				// Skips columns outside the stored range, unchanged widths, and, unless dragged,
				// Fill columns and a lone visible frozen column, whose widths follow the grid and
				// not the user.
				if((index >= count && index != extraColumn) || (index != dragColumn && (grid.Columns[index].AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill || (grid.Columns[index].Frozen && grid.Columns.GetColumnCount(DataGridViewElementStates.Visible) == 1))) || grid.Columns[index].Width == previous[index])
					continue;
				// Goes through applyWidth so the fill column records the width as content width.
				int width = grid.Columns[index].Width; applyWidth(index, width);
				if(index == extraColumn) { writeExtra(width); continue; }
				while(changed.Count <= index) changed.Add(grid.Columns[changed.Count].Width);
				changed[index] = width;
				changedAny = true;
			}
			if(changedAny) write(changed);
			YearStatisticsGrid yearGrid = grid as YearStatisticsGrid;
			// Called every time; it returns at once when no fill column resize began.
			if(yearGrid != null) yearGrid.endColumnResize(resizedDragColumn, resizedWidth);
		}
	}
}
