/*
 * Builds the modal dialog for reference pair synchronization and reports the answer through Choice
 * (1 or 2) together with DialogResult. The constructor taking two transfer flags builds a
 * scrollable explanation with copy/transfer radio buttons. Its apply button stays disabled until
 * one of them is checked. The other public constructors route to a private one that shows a
 * description and a read-only details box, followed by either two caller-labelled buttons or only
 * a close button. Every constructor calls initialize first, helpers build labels and rows on
 * shared fonts, and Dispose releases the fonts, images and fallback icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Properties;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Synchronize
{
    /// <summary>
    /// Small dialog for reference pair synchronization prompts.
    /// </summary>
    public sealed class ReferencePairChoiceForm : MyMicroBalanceForm
    {
        /// <summary>
        /// Created only when the caller passes no icon, so the form owns and disposes it; an icon
        /// passed in by the caller is never disposed here.
        /// </summary>
        Icon fallbackIcon;
        /// <summary>
        /// Bitmaps converted from icons by createHeading and createScopeNotice are kept in fields
        /// only so Dispose can release them.
        /// </summary>
        Bitmap headingImage;
        Bitmap scopeImage;
        /// <summary>
        /// The fonts are shared by every label and option the helpers create and are disposed with
        /// the form.
        /// </summary>
        readonly Font bodyFont = new Font("Segoe UI", 10);
        readonly Font headingFont = new Font("Segoe UI", 13, FontStyle.Bold);
        readonly Font boldFont = new Font("Segoe UI", 10, FontStyle.Bold);

        /// <summary>
        /// Stays 0 on cancel, skip or close; 1 means copy or the first button, 2 means transfer or
        /// the second button.
        /// </summary>
        public int Choice { get; private set; }

        /// <summary>
        /// The two flags choose whether each direction column reads "transfer" or "copy";
        /// styleNumber indexes every colour array in colors.
        /// </summary>
        public ReferencePairChoiceForm(bool localTransfer, bool remoteTransfer, StyleColors colors, int styleNumber, Icon icon)
        {
            initialize(icon);
            ClientSize = new Size(760, 710);
            MinimumSize = new Size(650, 660);
            // The default must be created before createHeading runs, because the heading reads the
            // colour arrays.
            if (colors == null) colors = new StyleColors(this);
            // There are three rows: the auto-sized heading, a body that fills the remaining
            // height, and the auto-sized button bar.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, Margin = Padding.Empty };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(createHeading(word("modeHeading"), colors, styleNumber), 0, 0);
            // The content is docked to the top and auto-sized, so it grows with its text and the
            // body panel scrolls once it is taller than the window.
            Panel body = new Panel { Dock = DockStyle.Fill, AutoScroll = true, Margin = Padding.Empty, BackColor = SystemColors.Window };
            TableLayoutPanel content = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1, Padding = new Padding(20, 14, 20, 14) };
            content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            addRow(content, label(word("modeIntro")));
            // Row 0 holds the column headers and row 1 holds the mode for each side, split 50/50.
            TableLayoutPanel directions = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(12, 8, 12, 8), Margin = new Padding(0, 10, 0, 12), BackColor = SystemColors.Control };
            directions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            directions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            directions.Controls.Add(label(word("onPc")), 0, 0);
            directions.Controls.Add(label(word("online")), 1, 0);
            Label localMode = label(word(localTransfer ? "transfer" : "copy"), true);
            localMode.Name = "localMode";
            Label remoteMode = label(word(remoteTransfer ? "transfer" : "copy"), true);
            remoteMode.Name = "remoteMode";
            directions.Controls.Add(localMode, 0, 1);
            directions.Controls.Add(remoteMode, 1, 1);
            addRow(content, directions);
            addRow(content, createScopeNotice());
            addRow(content, label(word("modeQuestion"), true));
            TableLayoutPanel options = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1, Margin = new Padding(0, 8, 0, 10) };
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Neither option starts checked, and both live in the same options panel, so checking
            // one clears the other.
            RadioButton copyOption = modeOption("copy");
            RadioButton transferOption = modeOption("transfer");
            // The indent of 25 pixels sets each example under the text of its radio button.
            addRow(options, copyOption); addRow(options, label(word("copyExample"), false, 25));
            addRow(options, transferOption); addRow(options, label(word("transferExample"), false, 25));
            addRow(content, options);
            addRow(content, label(word("modeNextTitle"), true)); addRow(content, label(word("modeNext")));
            addRow(content, label(word("modeSkipHint")));
            body.Controls.Add(content); layout.Controls.Add(body, 0, 1);
            // With RightToLeft, the first control added sits at the far right, so the order ends
            // up as apply, skip, cancel from left to right.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(12), Margin = Padding.Empty, BackColor = SystemColors.Control };
            Button cancel = new Button { Name = "cancelChoice", Text = word("cancelSync"), AutoSize = true, MinimumSize = new Size(110, 38), DialogResult = DialogResult.Cancel };
            Button apply = new Button { Name = "applyMode", Text = word("applyMode"), AutoSize = true, MinimumSize = new Size(180, 38), Enabled = false };
            // Ignore closes the dialog without touching Choice, so the caller sees 0 with
            // DialogResult.Ignore.
            Button skip = new Button { Name = "skipMode", Text = word("reviewSkip"), AutoSize = true, MinimumSize = new Size(110, 38), DialogResult = DialogResult.Ignore };
            UiDesigner designer = new UiDesigner();
            designer.flatOpacityButton(apply, true, colors.btnColor1[styleNumber], colors.btnForeColor[styleNumber]);
            designer.flatOpacityButton(cancel, true, SystemColors.Window, SystemColors.WindowText);
            designer.flatOpacityButton(skip, true, SystemColors.Window, SystemColors.WindowText);
            skip.FlatAppearance.BorderColor = colors.btnColor1[styleNumber];
            cancel.FlatAppearance.BorderColor = colors.btnColor1[styleNumber];
            // The white icon variant is used when the button text is white, so the icon matches
            // the text.
            apply.Image = colors.btnForeColor[styleNumber].Equals(Color.White) ? Resources.icons8_ausgefuellte_checkbox_24w : Resources.icons8_ausgefuellte_checkbox_24;
            // Window text brighter than 0.5 means a dark or high-contrast theme, so the white
            // close icon is chosen for contrast.
            cancel.Image = SystemColors.WindowText.GetBrightness() > .5f ? Resources.icons8_fenster_schließen_24w : Resources.icons8_fenster_schließen_24;
            foreach (Button button in new[] { apply, skip, cancel })
            {
                button.ImageAlign = ContentAlignment.MiddleRight;
                button.TextImageRelation = TextImageRelation.TextBeforeImage;
                button.Padding = new Padding(6, 0, 6, 0);
            }
            // Recomputes the enabled state, background, border and Enter key target together;
            // while nothing is checked, Enter goes to cancel and apply is greyed.
            EventHandler update = (s, e) => { apply.Enabled = copyOption.Checked || transferOption.Checked; apply.BackColor = apply.Enabled ? colors.btnColor1[styleNumber] : SystemColors.ControlLight; apply.FlatAppearance.BorderColor = apply.BackColor; AcceptButton = apply.Enabled ? (IButtonControl)apply : cancel; };
            // Calling it once directly applies the disabled look before the dialog is first shown.
            copyOption.CheckedChanged += update; transferOption.CheckedChanged += update; update(this, EventArgs.Empty);
            // The guard protects against a click with no option checked; transfer maps to 2 and
            // anything else to 1. Setting DialogResult closes the modal form.
            apply.Click += (s, e) => { if (!copyOption.Checked && !transferOption.Checked) return; Choice = transferOption.Checked ? 2 : 1; DialogResult = DialogResult.OK; };
            buttons.Controls.Add(cancel); buttons.Controls.Add(skip); buttons.Controls.Add(apply);
            layout.Controls.Add(buttons, 0, 2);
            Controls.Add(layout);
            // Until an option is checked, both Enter and Escape cancel; the update handler later
            // moves Enter to apply.
            AcceptButton = cancel; CancelButton = cancel;
            // Focus starts on cancel instead of the first control in tab order.
            Shown += (s, e) => cancel.Focus();
        }
        /// <summary>
        /// Shows two buttons whose labels and enabled states come from the caller.
        /// </summary>
        public ReferencePairChoiceForm(string description, string details, string firstText, string secondText,
                                       bool firstEnabled, bool secondEnabled, StyleColors colors, int styleNumber, Icon icon)
            : this(description, details, firstText, secondText, firstEnabled, secondEnabled, colors, styleNumber, icon, false)
        {
        }
        /// <summary>
        /// A details-only dialog with just a close button, so Choice always stays 0.
        /// </summary>
        public ReferencePairChoiceForm(string description, string details, StyleColors colors, int styleNumber, Icon icon)
            : this(description, details, null, null, false, false, colors, styleNumber, icon, true)
        {
        }

        /// <summary>
        /// Shared builder for both message layouts; detailsOnly switches the size, the cancel
        /// button's name and text, and whether choice buttons exist.
        /// </summary>
        ReferencePairChoiceForm(string description, string details, string firstText, string secondText,
                                bool firstEnabled, bool secondEnabled, StyleColors colors, int styleNumber, Icon icon,
                                bool detailsOnly)
        {
            initialize(icon);
            // For example, the details-only form opens at 760×560 to give the failure text room,
            // while the choice form opens at 430 high.
            ClientSize = new Size(760, detailsOnly ? 560 : 430);
            MinimumSize = new Size(620, detailsOnly ? 500 : 360);
            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, Padding = new Padding(12)
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Label message = new Label
            {
                Text = description,
                Dock = DockStyle.Fill,
                AutoSize = true,
                Padding = new Padding(0, 0, 0, 12)
            };
            layout.Controls.Add(message, 0, 0);
            TextBox detailBox = new TextBox
            {
                Text = details,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                BackColor = SystemColors.Window,
                BorderStyle = BorderStyle.FixedSingle
            };
            layout.Controls.Add(detailBox, 0, 1);
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(0, 8, 0, 0)
            };
            // Calls Dictionary.getWord directly, so "close" is looked up without the "refpair_"
            // prefix that word adds.
            Button cancel = new Button
            {
                Name = detailsOnly ? "closeReferenceFailure" : "cancelChoice",
                Text = Dictionary.getWord(detailsOnly ? "close" : "refpair_cancel"),
                AutoSize = true,
                DialogResult = DialogResult.Cancel,
                MinimumSize = new Size(110, 32)
            };
            buttons.Controls.Add(cancel);
            // Only the details-only path styles the cancel button, and it needs colors for the
            // border, so it supplies a default.
            if (detailsOnly)
            {
                if (colors == null) colors = new StyleColors(this);
                UiDesigner designer = new UiDesigner();
                designer.flatOpacityButton(cancel, true, SystemColors.Window, SystemColors.WindowText);
                cancel.FlatAppearance.BorderColor = colors.btnColor1[styleNumber];
            }
            else
            {
                Button second = new Button
                {
                    Text = secondText, AutoSize = true, Enabled = secondEnabled, MinimumSize = new Size(130, 32)
                };
                Button first = new Button
                {
                    Text = firstText, AutoSize = true, Enabled = firstEnabled, MinimumSize = new Size(130, 32)
                };
                // Each button records its number before setting DialogResult, so Choice is already
                // set when the modal loop returns.
                first.Click += (s, e) => { Choice = 1; DialogResult = DialogResult.OK; };
                second.Click += (s, e) => { Choice = 2; DialogResult = DialogResult.OK; };
                // Without colors, the choice buttons keep the default system look.
                if (colors != null)
                {
                    foreach (Button b in new[] { first, second })
                    {
                        b.BackColor = colors.grpxHeaderBgColor[styleNumber];
                        b.ForeColor = colors.lblForeColorHighContrast[styleNumber];
                        b.FlatStyle = FlatStyle.Flat;
                    }
                }
                // After cancel in right-to-left order, the buttons read first, second, cancel from
                // left to right.
                buttons.Controls.Add(second); buttons.Controls.Add(first);
            }
            layout.Controls.Add(buttons, 0, 2);
            Controls.Add(layout);
            // No choice is the Enter default, so pressing Enter can never pick an option by
            // accident.
            AcceptButton = cancel;
            CancelButton = cancel;
            // Select(0, 0) leaves the caret at the start with nothing highlighted, and then focus
            // moves to cancel.
            Shown += (s, e) => { detailBox.Select(0, 0); cancel.Focus(); };
        }

        /// <summary>
        /// Must run before createHeading, which reads Icon to build the heading image.
        /// </summary>
        void initialize(Icon icon)
        {
            if (icon == null)
                fallbackIcon = Icon.ExtractAssociatedIcon(typeof(ReferencePairChoiceForm).Assembly.Location);
            Icon = icon ?? fallbackIcon;
            Text = word("title");
            Font = bodyFont;
            AutoScaleMode = AutoScaleMode.Font;
            // Declares the font metrics the fixed pixel sizes were laid out for, so the form
            // scales when the runtime font or DPI differs.
            AutoScaleDimensions = new SizeF(7F, 17F);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
        }
        /// <summary>
        /// Builds a two-column heading: a fixed 44-pixel column for a 32×32 icon, with the title
        /// taking the rest.
        /// </summary>
        Control createHeading(string text, StyleColors colors, int styleNumber)
        {
            TableLayoutPanel heading = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 2,
                Padding = new Padding(18, 14, 18, 14), Margin = Padding.Empty, BackColor = colors.grpxHeaderBgColor[styleNumber] };
            heading.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 44));
            heading.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // With no Icon, headingImage stays null and the PictureBox shows nothing.
            if (Icon != null) headingImage = Icon.ToBitmap();
            heading.Controls.Add(new PictureBox { Name = "headingIcon", Image = headingImage, SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(32, 32), Margin = new Padding(0, 0, 12, 0) }, 0, 0);
            heading.Controls.Add(new Label { Name = "modeHeading", Text = text, AutoSize = true, Dock = DockStyle.Fill,
                Font = headingFont, ForeColor = colors.lblForeColorHighContrast[styleNumber], TextAlign = ContentAlignment.MiddleLeft, Margin = Padding.Empty }, 1, 0);
            return heading;
        }
        /// <summary>
        /// Builds the scope notice in three columns: a 4-pixel accent strip, a 38-pixel icon column
        /// and the text.
        /// </summary>
        Control createScopeNotice()
        {
            TableLayoutPanel notice = new TableLayoutPanel { Name = "modeScopeNotice", Dock = DockStyle.Top, AutoSize = true,
                ColumnCount = 3, Margin = new Padding(0, 0, 0, 12), BackColor = SystemInformation.HighContrast ? SystemColors.Info : Color.FromArgb(255, 247, 220),
                ForeColor = SystemColors.InfoText, AccessibleRole = AccessibleRole.Grouping };
            notice.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4));
            notice.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38));
            notice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            notice.Controls.Add(new Panel { Dock = DockStyle.Fill, Margin = Padding.Empty,
                BackColor = SystemInformation.HighContrast ? SystemColors.Highlight : Color.FromArgb(180, 130, 17) }, 0, 0);
            scopeImage = SystemIcons.Information.ToBitmap();
            notice.Controls.Add(new PictureBox { Name = "scopeIcon", Image = scopeImage, SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(20, 20), Margin = new Padding(10, 12, 8, 0) }, 1, 0);
            TableLayoutPanel textPanel = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1, Padding = new Padding(0, 8, 12, 8), Margin = Padding.Empty };
            textPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (string key in new[] { "modeScopeTitle", "modeScope", "modeScopePerEntry", "modeScopeWarning" })
            {
                // Only the title and the per-entry line are bold.
                Label line = label(word(key), key == "modeScopeTitle" || key == "modeScopePerEntry");
                line.Name = key; line.Margin = new Padding(0, 1, 0, 1); addRow(textPanel, line);
            }
            notice.Controls.Add(textPanel, 2, 0);
            return notice;
        }
        /// <summary>
        /// indent becomes the left margin in pixels; vertical spacing is a fixed 3 pixels.
        /// </summary>
        Label label(string text, bool bold = false, int indent = 0)
        {
            return new Label { Text = text, AutoSize = true, Dock = DockStyle.Fill, Font = bold ? boldFont : bodyFont,
                Margin = new Padding(indent, 3, 0, 3) };
        }
        RadioButton modeOption(string key)
        {
            // For example, "copy" yields Name "copyMode", and the description reuses the
            // "copyExample" text for screen readers.
            return new RadioButton { Name = key + "Mode", Text = word(key), AutoSize = true, Dock = DockStyle.Fill,
                Font = boldFont, Margin = new Padding(0, 9, 0, 0), AccessibleDescription = word(key + "Example") };
        }
        static void addRow(TableLayoutPanel panel, Control control)
        {
            // The post-increment returns the old count as the new row index; for example, an empty
            // panel places the control in row 0 and RowCount becomes 1.
            int row = panel.RowCount++;
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.Controls.Add(control, 0, row);
        }
        /// <summary>
        /// Every lookup is prefixed, so "title" becomes "refpair_title".
        /// </summary>
        static string word(string key) { return Dictionary.getWord("refpair_" + key); }
        /// <summary>
        /// Releases only what the form created itself: the converted bitmaps, the fallback icon and
        /// the three fonts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (headingImage != null) headingImage.Dispose();
                if (scopeImage != null) scopeImage.Dispose();
                if (fallbackIcon != null) fallbackIcon.Dispose();
                bodyFont.Dispose(); headingFont.Dispose(); boldFont.Dispose();
            }
        }
    }
}
