/*
 * Draws its own tabs with a flat border, a hover highlight and a selected tab that runs into its
 * page, and repaints when selection or hover changes. Drawing errors are logged, not thrown. Font
 * changes pass through base handling with user painting briefly off so the native control measures
 * tabs with the new font.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Statistics {
	internal sealed class YearStatisticsTabControl : TabControl {
		private int hoverIndex = -1;
		public YearStatisticsTabControl() { SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true); }
		protected override void OnPaint(PaintEventArgs e) {
			try {
			e.Graphics.Clear(SystemColors.Control);
			Rectangle content = DisplayRectangle;
			// Inflating by one pixel puts the border just outside the page area.
			content.Inflate(1, 1);
			using(Brush fill = new SolidBrush(SelectedTab == null ? SystemColors.Control : SelectedTab.BackColor)) e.Graphics.FillRectangle(fill, content);
			using(Pen border = new Pen(Color.FromArgb(225, 225, 225))) {
			e.Graphics.DrawRectangle(border, content);
			for(int index = 0; index < TabCount; index++) {
			Rectangle bounds = GetTabRect(index);
			bool selected = index == SelectedIndex;
			// Selected tabs use the page color, the hovered tab the hover color, the rest the
			// control color.
			using(Brush fill = new SolidBrush(selected ? TabPages[index].BackColor : index == hoverIndex ? Color.FromArgb(227, 244, 249) : SystemColors.Control)) e.Graphics.FillRectangle(fill, bounds);
			e.Graphics.DrawRectangle(border, bounds);
			// Painting the bottom edge in the page color erases the border there so the selected
			// tab opens into its page.
			if(selected) using(Pen bottom = new Pen(TabPages[index].BackColor)) e.Graphics.DrawLine(bottom, bounds.Left + 1, bounds.Bottom, bounds.Right - 1, bounds.Bottom);
			TextRenderer.DrawText(e.Graphics, TabPages[index].Text, Font, bounds, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			if(selected && Focused) ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(bounds, -3, -3));
			}
			}
			} catch(Exception exception) { Function.Error.ExceptionHandler.getInstance().logException("An error occured when drawing V2 statistics tabs: " + exception.ToString()); }
		}
		protected override void OnSelectedIndexChanged(System.EventArgs e) { base.OnSelectedIndexChanged(e); Invalidate(); }
		/// <summary>
		/// Repaints only when the hovered tab actually changes.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); int index = -1; for(int item = 0; item < TabCount; item++) if(GetTabRect(item).Contains(e.Location)) index = item; if(index != hoverIndex) { hoverIndex = index; Invalidate(); } }
		protected override void OnMouseLeave(System.EventArgs e) { base.OnMouseLeave(e); hoverIndex = -1; Invalidate(); }
		/// <summary>
		/// Sends the font through once the handle exists.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e) { base.OnHandleCreated(e); OnFontChanged(System.EventArgs.Empty); }
		/// <summary>
		/// The finally block restores user painting even if base handling throws.
		/// </summary>
		protected override void OnFontChanged(System.EventArgs e) { SetStyle(ControlStyles.UserPaint, false); try { base.OnFontChanged(e); } finally { SetStyle(ControlStyles.UserPaint, true); } Invalidate(); }
	}
}
