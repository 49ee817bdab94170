/*
 * Builds a modal dialog that lists reference pairs, one row per ReferencePairReviewRow, each with
 * a local and a remote check box of which at most one stays checked. The constructor lays out a
 * heading, a scrolling table of rows under two three-state "select all" boxes, and a button bar.
 * Every check box change goes through Choose or ChooseAll, which use the selecting flag to stop
 * nested CheckedChanged handlers, and both end in UpdateSelection to refresh colors, messages, the
 * count and the master boxes. Confirm stores one ReferencePairChoice per row, in input order, in
 * Choices and closes with OK; cancel and skip close with Cancel or Ignore and leave Choices null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using MyMicroBalance.Function.Synchronize.ReferencePairs;

namespace MyMicroBalance.UserInterface.Synchronize
{
	/// <summary>
	/// Display data for one pair: the texts fill the row's three cells and message line, the
	/// Allowed flags enable each side's check box, and SuggestedChoice is pre-checked only when
	/// that side is allowed.
	/// </summary>
	public sealed class ReferencePairReviewRow
	{
		public string	PairText;
		public string 	LocalText;
		public string 	RemoteText;
		public string 	LocalUnavailableText;
		public string 	RemoteUnavailableText;
		/// <summary>
		/// Shown under the row while it has no choice; when null the generic "choose" text is used
		/// instead.
		/// </summary>
		public string 	UnresolvedText;
		/// <summary>
		/// Shown under the side's check box only when not null or empty.
		/// </summary>
		public string 	LocalProposalText;
		public string 	RemoteProposalText;
		public bool 	LocalAllowed;
		public bool 	RemoteAllowed;
		public ReferencePairChoice SuggestedChoice;
	}

	public sealed class ReferencePairReviewForm : MyMicroBalanceForm
	{
		private readonly Button apply;
		private readonly Label status;
		private readonly CheckBox allLocal, allRemote;
		private readonly List<RowControls> rows = new List<RowControls>();
		/// <summary>
		/// selectedColor marks the panel of the chosen side; actionColor paints the enabled confirm
		/// button and the other buttons' borders.
		/// </summary>
		private readonly Color selectedColor, actionColor;
		private readonly Font bodyFont = new Font("Segoe UI", 10);
		private readonly Font headingFont = new Font("Segoe UI", 13, FontStyle.Bold);
		private readonly Font boldFont = new Font("Segoe UI", 10, FontStyle.Bold);
		/// <summary>
		/// Created only when the caller passes no icon, so Dispose releases this one but never the
		/// caller's icon.
		/// </summary>
		private Icon fallbackIcon;
		private Bitmap headingImage;
		/// <summary>
		/// Set while code changes check boxes itself, so the CheckedChanged handlers it triggers
		/// return at once instead of re-entering Choose.
		/// </summary>
		private bool selecting;

		/// <summary>
		/// Filled only by the confirm button, with one entry per row in the order of the
		/// constructor's items.
		/// </summary>
		public IList<ReferencePairChoice> Choices { get; private set; }

		private sealed class RowControls
		{
			public ReferencePairReviewRow Item;
			public CheckBox Local, Remote;
			public TableLayoutPanel LocalPanel, RemotePanel;
			public Label Message;
		}

		/// <summary>
		/// Throws ArgumentException for null or empty items; a null colors falls back to a new
		/// StyleColors, and styleNumber must be a valid index into its color arrays.
		/// </summary>
		public ReferencePairReviewForm(IList<ReferencePairReviewRow> items, bool transfer, StyleColors colors, Int32 styleNumber, Icon icon)
		{
			if(items == null || items.Count == 0) { throw new ArgumentException("Review rows required."); }
			if(icon == null) { fallbackIcon = Icon.ExtractAssociatedIcon(typeof(ReferencePairReviewForm).Assembly.Location); }
			this.Icon = icon ?? fallbackIcon;
			this.Text = Word("title");
			this.Font = bodyFont;
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScaleDimensions = new SizeF(7F, 17F);
			this.ClientSize = new Size(900, 740);
			this.MinimumSize = new Size(680, 540);
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = this.MaximizeBox = false;
			if(colors == null) { colors = new StyleColors(this); }
			this.actionColor = colors.btnColor1[styleNumber];
			// In high contrast the selected color equals the normal window color, so only the row
			// message shows the choice.
			this.selectedColor = SystemInformation.HighContrast ? SystemColors.Window : Color.FromArgb(235, 247, 251);
			var root = Table(1); root.Dock = DockStyle.Fill; root.AutoSize = false;
			root.RowCount = 3;
			root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			var heading = Table(2);
			heading.Padding = new Padding(18, 14, 18, 14);
			heading.BackColor = colors.grpxHeaderBgColor[styleNumber];
			heading.ColumnStyles.Clear();
			heading.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 44));
			heading.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			if(this.Icon != null) { headingImage = this.Icon.ToBitmap(); }
			heading.Controls.Add(new PictureBox { Name = "reviewIcon", Image = headingImage, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(32, 32), Margin = new Padding(0, 0, 12, 0) }, 0, 0);
			var headingLabel = Label(Word("reviewHeading"), true); headingLabel.Font = headingFont;
			headingLabel.ForeColor = colors.lblForeColorHighContrast[styleNumber]; heading.Controls.Add(headingLabel, 1, 0);
			root.Controls.Add(heading, 0, 0);
			var scroll = new Panel { Name = "reviewScroll", Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.Window, Margin = Padding.Empty };
			var panel = Table(1); panel.Padding = new Padding(18, 14, 18, 14);
			// The scope text is a format string whose placeholder gets the word for transfer or
			// copy.
			var scope = Label(string.Format(Word("reviewScope"), Word(transfer ? "transfer" : "copy")));
			scope.Name = "reviewScope"; scope.BackColor = SystemInformation.HighContrast ? SystemColors.Info : Color.FromArgb(255, 247, 220); scope.ForeColor = SystemColors.InfoText;
			scope.Padding = new Padding(10); scope.Margin = new Padding(0, 0, 0, 10); Add(panel, scope);
			Add(panel, Label(Word("reviewQuestion"))); Add(panel, Label(Word("reviewSuggestion")));
			// Rows of this table: 0 holds the master boxes, 1 the column headings, and each pair i
			// uses row 2+2i for its cells and row 3+2i for its message; for example pair 1 sits in
			// rows 4 and 5.
			var pairs = Table(3); pairs.Name = "pairReviewTable"; pairs.Margin = new Padding(0, 12, 0, 0);
			pairs.SuspendLayout();
			pairs.ColumnStyles.Clear(); foreach(float width in new[] { 28F, 36F, 36F }) { pairs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width)); }
			// The headings are added before the master boxes, so Controls.Count yields columns 0,
			// 1 and 2 in turn.
			foreach(var text in new[] { Word("reviewPair"), Word("onPc"), Word("reviewApp") }) { var head = Label(text, true); head.BackColor = SystemColors.Control; head.Padding = new Padding(8); head.Margin = Padding.Empty; pairs.Controls.Add(head, pairs.Controls.Count, 1); }
			allLocal = MasterChoice("selectAllLocal", "reviewAllPc", true);
			allRemote = MasterChoice("selectAllRemote", "reviewAllOnline", false);
			pairs.Controls.Add(allLocal, 1, 0); pairs.Controls.Add(allRemote, 2, 0);
			var localHeading = pairs.GetControlFromPosition(1, 1);
			var remoteHeading = pairs.GetControlFromPosition(2, 1);
			// The master boxes wrap their text to the width of the heading below them, re-measured
			// whenever that heading resizes.
			localHeading.SizeChanged += delegate { WrapCheckBox(allLocal, localHeading.Width); };
			remoteHeading.SizeChanged += delegate { WrapCheckBox(allRemote, remoteHeading.Width); };
			for(int i = 0; i < items.Count; i++)
			{
				var item = items[i]; var row = new RowControls { Item = item };
				int tableRow = 2 + i * 2;
				var pair = Label(item.PairText, true); pair.Padding = new Padding(8, 12, 8, 6);
				pairs.Controls.Add(pair, 0, tableRow);
				row.LocalPanel = Side(item.LocalText, item.LocalProposalText, item.LocalAllowed, "reviewUsePc", "localChoice" + i, out row.Local);
				row.RemotePanel = Side(item.RemoteText, item.RemoteProposalText, item.RemoteAllowed, "reviewUseOnline", "remoteChoice" + i, out row.Remote);
				pairs.Controls.Add(row.LocalPanel, 1, tableRow); pairs.Controls.Add(row.RemotePanel, 2, tableRow);
				row.Message = Label(""); row.Message.Name = "pairMessage" + i; row.Message.Padding = new Padding(8, 0, 8, 10);
				row.Message.Margin = new Padding(0, 0, 0, 6);
				pairs.Controls.Add(row.Message, 0, tableRow + 1); pairs.SetColumnSpan(row.Message, 3);
				rows.Add(row);
				// Handlers are attached after the check boxes exist; pre-checking below fires
				// them, and by then apply is set so UpdateSelection runs.
				row.Local.CheckedChanged += delegate { Choose(row, true); };
				row.Remote.CheckedChanged += delegate { Choose(row, false); };
			}
			pairs.ResumeLayout(true);
			Add(panel, pairs);
			status = Label(""); status.Name = "reviewStatus"; status.Margin = new Padding(0, 10, 0, 0); Add(panel, status);
			scroll.Controls.Add(panel); root.Controls.Add(scroll, 0, 1);
			var buttons = Table(1); buttons.BackColor = SystemColors.Control; buttons.Padding = new Padding(12);
			Add(buttons, Label(Word("reviewBeforeConfirm")));
			var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Margin = Padding.Empty, Padding = new Padding(0, 8, 0, 0) };
			var cancel = new Button { Name = "cancelReview", Text = Word("cancelSync"), AutoSize = true, DialogResult = DialogResult.Cancel, MinimumSize = new Size(110, 38) };
			var skip = new Button { Name = "skipReview", Text = Word("reviewSkip"), AutoSize = true, DialogResult = DialogResult.Ignore, MinimumSize = new Size(110, 38) };
			apply = new Button { Name = "applyReview", Text = Word("reviewConfirm"), AutoSize = true, MinimumSize = new Size(170, 38), Enabled = false };
			var designer = new UiDesigner();
			designer.flatOpacityButton(apply, true, actionColor, colors.btnForeColor[styleNumber]);
			designer.flatOpacityButton(cancel, true, SystemColors.Window, SystemColors.WindowText);
			designer.flatOpacityButton(skip, true, SystemColors.Window, SystemColors.WindowText);
			skip.FlatAppearance.BorderColor = actionColor; cancel.FlatAppearance.BorderColor = actionColor;
			apply.Image = colors.btnForeColor[styleNumber].Equals(Color.White) ? Properties.Resources.icons8_ausgefuellte_checkbox_24w : Properties.Resources.icons8_ausgefuellte_checkbox_24;
			cancel.Image = Properties.Resources.icons8_fenster_schließen_24;
			foreach(var button in new[] { apply, skip, cancel }) { button.ImageAlign = ContentAlignment.MiddleRight; button.TextImageRelation = TextImageRelation.TextBeforeImage; button.Padding = new Padding(6, 0, 6, 0); }
			apply.Click += delegate {
				// Guards against a click when some row still has no choice, even though the button
				// is then disabled.
				if(rows.Any(r => Selection(r) == ReferencePairChoice.Cancel)) { return; }
				Choices = rows.Select(Selection).ToList().AsReadOnly();
				DialogResult = DialogResult.OK;
			};
			buttonPanel.Controls.Add(cancel); buttonPanel.Controls.Add(skip); buttonPanel.Controls.Add(apply);
			Add(buttons, buttonPanel);
			root.Controls.Add(buttons, 0, 2); this.Controls.Add(root);
			// Both Enter and Escape trigger the cancel button, so neither key confirms the
			// choices.
			this.AcceptButton = cancel; this.CancelButton = cancel;
			foreach(var row in rows)
			{
				// A suggestion for a disabled side is ignored, leaving that row undecided.
				if(row.Item.SuggestedChoice == ReferencePairChoice.Local && row.Local.Enabled) { row.Local.Checked = true; }
				if(row.Item.SuggestedChoice == ReferencePairChoice.Remote && row.Remote.Enabled) { row.Remote.Checked = true; }
			}
			// Called once more so the count, messages and master boxes are correct even when no
			// suggestion was applied.
			UpdateSelection();
			Shown += delegate { cancel.Focus(); };
		}

		/// <summary>
		/// Keeps at most one box per row checked: checking one side unchecks the other, whose own
		/// CheckedChanged then returns early because selecting is true. A disabled box is forced
		/// back to unchecked. UpdateSelection is skipped while the apply button does not exist yet.
		/// </summary>
		private void Choose(RowControls row, bool local)
		{
			if(selecting) { return; }
			selecting = true;
			var selected = local ? row.Local : row.Remote;
			if(!selected.Enabled) { selected.Checked = false; }
			if(selected.Checked) { (local ? row.Remote : row.Local).Checked = false; }
			selecting = false;
			if(apply != null) { UpdateSelection(); }
		}

		/// <summary>
		/// Cancel here means "no choice yet"; a checked box counts only while enabled, and local
		/// wins if both were somehow checked.
		/// </summary>
		private static ReferencePairChoice Selection(RowControls row)
		{
			if(row.Local.Enabled && row.Local.Checked) { return ReferencePairChoice.Local; }
			if(row.Remote.Enabled && row.Remote.Checked) { return ReferencePairChoice.Remote; }
			return ReferencePairChoice.Cancel;
		}

		/// <summary>
		/// AutoCheck is off so a click does not toggle the box itself; ChooseAll changes the rows
		/// and UpdateMaster then sets the three-state value.
		/// </summary>
		private CheckBox MasterChoice(string name, string key, bool local)
		{
			var checkBox = new CheckBox
			{
				Name = name, Text = Word(key), AutoSize = true, Dock = DockStyle.Fill, AutoCheck = false, ThreeState = true,
				Margin = new Padding(8, 0, 8, 10)
			};
			checkBox.Click += delegate { ChooseAll(local); };
			return checkBox;
		}

		/// <summary>
		/// If the master is fully checked, the click clears that column in every row; otherwise it
		/// checks that side in each row where it is enabled and clears the other side there,
		/// leaving rows with a disabled side untouched. The try/finally resets selecting even if a
		/// handler throws.
		/// </summary>
		private void ChooseAll(bool local)
		{
			var checkBox = local ? allLocal : allRemote;
			if(!checkBox.Enabled) { return; }
			bool select = checkBox.CheckState != CheckState.Checked;
			selecting = true;
			try
			{
				foreach(var row in rows)
				{
					var target = local ? row.Local : row.Remote;
					if(select && !target.Enabled) { continue; }
					target.Checked = select && target.Enabled;
					if(select) { (local ? row.Remote : row.Local).Checked = false; }
				}
			}
			finally { selecting = false; }
			UpdateSelection();
		}

		/// <summary>
		/// Example: with 4 rows, 4 matching choices give Checked, 0 give Unchecked and 2 give
		/// Indeterminate. A side disabled in some row keeps the master below Checked, so clicking
		/// it selects again rather than clearing. The master is enabled when at least one row
		/// allows that side.
		/// </summary>
		private void UpdateMaster(CheckBox master, bool local)
		{
			var choice = local ? ReferencePairChoice.Local : ReferencePairChoice.Remote;
			int selected = rows.Count(r => Selection(r) == choice);
			master.Enabled = rows.Any(r => local ? r.Local.Enabled : r.Remote.Enabled);
			master.CheckState = selected == rows.Count ? CheckState.Checked : selected == 0 ? CheckState.Unchecked : CheckState.Indeterminate;
		}

		/// <summary>
		/// Recomputes every row from its check boxes rather than tracking changes, so it is correct
		/// after any mix of row and master clicks.
		/// </summary>
		private void UpdateSelection()
		{
			int selected = 0;
			foreach(var row in rows)
			{
				var choice = Selection(row); bool done = choice != ReferencePairChoice.Cancel;
				if(done) { selected++; }
				row.LocalPanel.BackColor = choice == ReferencePairChoice.Local ? selectedColor : SystemColors.Window;
				row.RemotePanel.BackColor = choice == ReferencePairChoice.Remote ? selectedColor : SystemColors.Window;
				// The message describes the chosen direction, or the row's unresolved text while
				// undecided.
				row.Message.Text = done ? Word(choice == ReferencePairChoice.Local ? "reviewPcToOnline" : "reviewOnlineToPc") : (row.Item.UnresolvedText ?? Word("reviewChoose"));
				row.Message.ForeColor = SystemInformation.HighContrast ? SystemColors.WindowText : done ? Color.DarkGreen : Color.Firebrick;
			}
			// The confirm button is enabled only when every row has a choice, e.g. 3 of 3; at 2 of
			// 3 it stays disabled.
			status.Text = string.Format(Word("reviewCount"), selected, rows.Count); apply.Enabled = selected == rows.Count;
			apply.BackColor = apply.Enabled ? actionColor : SystemColors.ControlLight;
			apply.FlatAppearance.BorderColor = apply.BackColor;
			UpdateMaster(allLocal, true); UpdateMaster(allRemote, false);
		}

		/// <summary>
		/// Returns the cell panel and hands out its check box through checkBox; the box starts
		/// disabled when the side is not allowed.
		/// </summary>
		private TableLayoutPanel Side(string text, string proposal, bool allowed, string choiceKey, string name, out CheckBox checkBox)
		{
			var panel = Table(1); panel.Padding = new Padding(8, 12, 8, 6); Add(panel, Label(text));
			checkBox = new CheckBox { Name = name, Text = Word(choiceKey), AutoSize = true, Dock = DockStyle.Fill, Enabled = allowed, Margin = new Padding(0, 8, 0, 0), AccessibleDescription = text };
			Add(panel, checkBox);
			// An out parameter can't be captured by an anonymous method, so the resize handler
			// captures this local copy.
			var choice = checkBox;
			panel.SizeChanged += delegate { WrapCheckBox(choice, panel.ClientSize.Width - panel.Padding.Horizontal); };
			if(!string.IsNullOrEmpty(proposal)) { var proposalLabel = Label(proposal); proposalLabel.Name = name + "Proposal"; proposalLabel.Margin = new Padding(0, 6, 0, 0); Add(panel, proposalLabel); }
			return panel;
		}

		/// <summary>
		/// Caps the box width to the space left after its margin and sets a minimum height that
		/// fits the wrapped text. Example: 300 px available with a 16 px margin gives width 284;
		/// with a 13 px check glyph the text is measured at 263 px wide. The height is that text
		/// height or the glyph height, whichever is larger, plus 4.
		/// </summary>
		private static void WrapCheckBox(CheckBox checkBox, int availableWidth)
		{
			int width = Math.Max(1, availableWidth - checkBox.Margin.Horizontal);
			// Sizes are assigned only when they differ, so repeated SizeChanged calls at the same
			// width leave the control's size alone.
			if(checkBox.MaximumSize.Width != width) { checkBox.MaximumSize = new Size(width, 0); }
			int textWidth = Math.Max(1, width - SystemInformation.MenuCheckSize.Width - 8);
			int height = Math.Max(SystemInformation.MenuCheckSize.Height,
				TextRenderer.MeasureText(checkBox.Text, checkBox.Font, new Size(textWidth, int.MaxValue),
					TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak).Height) + 4;
			if(checkBox.MinimumSize.Height != height) { checkBox.MinimumSize = new Size(0, height); }
		}

		/// <summary>
		/// Null text becomes empty, and UseMnemonic is off so an ampersand in data text shows as
		/// is.
		/// </summary>
		private Label Label(string text, bool bold = false) { return new Label { Text = text ?? "", AutoSize = true, Dock = DockStyle.Fill, Font = bold ? boldFont : bodyFont, Margin = new Padding(0, 2, 0, 2), UseMnemonic = false }; }
		/// <summary>
		/// Columns start with equal percent widths; callers that need other widths clear
		/// ColumnStyles and add their own.
		/// </summary>
		private static TableLayoutPanel Table(int columns) { var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = columns, Margin = Padding.Empty }; for(int i = 0; i < columns; i++) { table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / columns)); } return table; }
		/// <summary>
		/// Appends the control in column 0 of a new auto-sized row; RowCount++ yields the old count
		/// as the new row's index.
		/// </summary>
		private static void Add(TableLayoutPanel panel, Control control) { int row = panel.RowCount++; panel.RowStyles.Add(new RowStyle(SizeType.AutoSize)); panel.Controls.Add(control, 0, row); }
		/// <summary>
		/// Every text key is looked up with the "refpair_" prefix.
		/// </summary>
		private static string Word(string key) { return SOLVARA.Languages.Dictionary.getWord("refpair_" + key); }
		/// <summary>
		/// Releases the heading bitmap, the fallback icon if one was created, and the three fonts
		/// this form created.
		/// </summary>
		protected override void Dispose(bool disposing) { base.Dispose(disposing); if(disposing) { if(headingImage != null) { headingImage.Dispose(); } if(fallbackIcon != null) { fallbackIcon.Dispose(); } bodyFont.Dispose(); boldFont.Dispose(); headingFont.Dispose(); } }
	}
}
