/*
 * Shows a fixed-size dialog with localised recovery instructions, a contact note and two buttons,
 * open backup (OK) and close (Cancel). The constructor builds the layout, applies fonts and style
 * colours, tints embedded icons, and fills the rich text box. OnShown then fits the window to the
 * screen and to the length of the text. The dialog owns its three fonts and the tinted bitmaps,
 * and it frees them in Dispose.
 */
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Error
{
   public class XmlFileRecoveryDialog : MyMicroBalanceForm
   {
      private readonly ExceptionHandler exceptionHandler;
      /// <summary>
      /// These fonts are created per instance and disposed in Dispose, so they must not be handed
      /// to anything that outlives the dialog.
      /// </summary>
      private readonly Font bodyFont = new Font("Segoe UI", 10F);
      private readonly Font boldFont = new Font("Segoe UI", 10F, FontStyle.Bold);
      private readonly Font headingFont = new Font("Segoe UI", 13F, FontStyle.Bold);
      private IContainer components;
      private TableLayoutPanel layout;
      private TableLayoutPanel headerPanel;
      private PictureBox headerPicture;
      private Label headingLabel;
      private TableLayoutPanel contentPanel;
      private RichTextBox instructionsBox;
      private Panel contactSeparator;
      private Label contactLabel;
      private FlowLayoutPanel actionsPanel;
      private Button openBackupButton;
      private Button closeButton;

      public XmlFileRecoveryDialog(StyleColors colors, int styleNumber, Icon windowIcon)
      {
         exceptionHandler = ExceptionHandler.getInstance();
         InitializeComponent();
         // This comes after InitializeComponent, because the controls must exist before their
         // fonts can be set.
         Font = bodyFont;
         headingLabel.Font = headingFont;
         Icon = windowIcon;
         colorizeControl(colors, styleNumber);
         setLanguageToControls();
      }

      private void colorizeControl(StyleColors colors, int styleNumber)
      {
         try
         {
            // The window uses the system colour, and only the header, heading and buttons take the
            // style colours indexed by styleNumber.
            BackColor = SystemColors.Control;
            headerPanel.BackColor = colors.grpxHeaderBgColor[styleNumber];
            headingLabel.ForeColor = colors.lblForeColorHighContrast[styleNumber];

            UiDesigner designer = new UiDesigner();
            designer.flatOpacityButton(openBackupButton, true, colors.btnColor1[styleNumber], colors.btnForeColor[styleNumber]);
            designer.flatOpacityButton(closeButton, true, colors.btnColor1[styleNumber], colors.btnForeColor[styleNumber]);

            // Each icon is tinted with the ForeColor its control has at this point, after the
            // flatOpacityButton calls above.
            headerPicture.Image = createIcon("headerPicture.Image", headingLabel.ForeColor, 22);
            openBackupButton.Image = createIcon("openBackupButton.Image", openBackupButton.ForeColor, 20);
            closeButton.Image = createIcon("closeButton.Image", closeButton.ForeColor, 20);
         }
         catch (Exception ex)
         {
            exceptionHandler.logException("An error occured when styling XML recovery dialog: " + ex.ToString());
         }
      }

      /// <summary>
      /// Loads the named bitmap from this form's resources and returns a new size-by-size copy in
      /// which every pixel takes the given colour but keeps its own alpha. The caller owns the
      /// returned bitmap.
      /// </summary>
      private Bitmap createIcon(string name, Color color, int size)
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XmlFileRecoveryDialog));
         using (Bitmap original = (Bitmap)resources.GetObject(name))
         using (ImageAttributes attributes = new ImageAttributes())
         {
            // The first three rows zero out the source RGB, the fourth keeps alpha, and the last
            // row adds the target colour as an offset. For example, a pixel (10, 200, 30, alpha
            // 128) tinted white becomes (255, 255, 255, alpha 128).
            attributes.SetColorMatrix(new ColorMatrix(new float[][]
            {
                  new float[]{0, 0, 0, 0, 0},
                  new float[]{0, 0, 0, 0, 0},
                  new float[]{0, 0, 0, 0, 0},
                  new float[]{0, 0, 0, 1, 0},
                  new float[]{color.R / 255f, color.G / 255f, color.B / 255f, 0f, 1f}
            }));

            Bitmap tintedBitmap = new Bitmap(size, size);
            using (Graphics graphics = Graphics.FromImage(tintedBitmap))
            {
               graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
               graphics.DrawImage(original, new Rectangle(0, 0, size, size), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
            }
            return tintedBitmap;
         }
      }

      public override void setLanguageToControls()
      {
         try
         {
            Text = ConstantSettings.ProductName;
            headingLabel.Text = Dictionary.getWord("xmlrecoverytitle");
            openBackupButton.Text = Dictionary.getWord("openbackup");
            closeButton.Text = Dictionary.getWord("close");
            contactLabel.Text = Dictionary.getWord("xmlrecoverycontact");

            // The box is cleared and rebuilt, so a repeated call replaces the text instead of
            // appending to it.
            instructionsBox.Clear();
            instructionsBox.AccessibleName = Dictionary.getWord("xmlrecoverysteps");
            instructionsBox.SelectionIndent = 0;
            instructionsBox.SelectionHangingIndent = 0;
            appendText(Dictionary.getWord("xmlrecoveryintro") + Environment.NewLine + Environment.NewLine, false);
            appendText(Dictionary.getWord("xmlrecoveryreassurance") + Environment.NewLine + Environment.NewLine, false);
            appendText(Dictionary.getWord("xmlrecoverysteps") + Environment.NewLine + Environment.NewLine, true);

            // Steps 1 to 4 read the keys "xmlrecoverystepNtitle" (bold) and "xmlrecoverystepN".
            // For example, step 2 uses "xmlrecoverystep2title" and "xmlrecoverystep2".
            for (int stepNumber = 1; stepNumber <= 4; stepNumber++)
            {
               // A hanging indent of 20 makes the wrapped lines of a step line up after its
               // number.
               instructionsBox.SelectionHangingIndent = 20;
               appendText(stepNumber.ToString() + ". ", false);
               appendText(Dictionary.getWord("xmlrecoverystep" + stepNumber.ToString() + "title") + " ", true);
               appendText(Dictionary.getWord("xmlrecoverystep" + stepNumber.ToString()), false);
               // The last step gets no trailing blank lines, so the final character is real text,
               // which OnShown measures.
               if (stepNumber < 4)
               {
                  appendText(Environment.NewLine + Environment.NewLine, false);
               }
            }
            // This moves the caret and the view back to the top after all the appends.
            instructionsBox.Select(0, 0);
            instructionsBox.ScrollToCaret();
         }
         catch (Exception ex)
         {
            exceptionHandler.logException("An error occured when translating XML recovery dialog: " + ex.ToString());
         }
      }

      private void appendText(string text, bool bold)
      {
         // Moving the selection to the end first makes the font and colour apply only to the text
         // appended next.
         instructionsBox.SelectionStart = instructionsBox.TextLength;
         instructionsBox.SelectionFont = bold ? boldFont : bodyFont;
         instructionsBox.SelectionColor = Color.FromArgb(32, 32, 32);
         instructionsBox.AppendText(text);
      }

      protected override void OnShown(EventArgs e)
      {
         base.OnShown(e);
         try
         {
            Rectangle workingArea = Screen.FromControl(Owner ?? this).WorkingArea;
            int dialogChromeHeight = Height - ClientSize.Height;
            int dialogChromeWidth = Width - ClientSize.Width;
            // The width is capped at the working area minus the window border and 32 pixels. For
            // example, a 600 pixel wide area with 16 pixels of border gives at most 552.
            ClientSize = new Size(Math.Min(ClientSize.Width, workingArea.Width - dialogChromeWidth - 32), ClientSize.Height);
            // The layout is forced here so the text rewraps at the new width before its height is
            // measured.
            PerformLayout();

            // The height of the text is the Y position of the last character plus one line of body
            // font plus 12 pixels of margin.
            int textHeightWithMargins = instructionsBox.GetPositionFromCharIndex(Math.Max(0, instructionsBox.TextLength - 1)).Y + bodyFont.Height + 12;
            // The window grows or shrinks by the gap between the text height and the box's current
            // height. For example, client 600, box 400 and text 520 give 720, which is then capped
            // to the screen.
            int preferredHeight = ClientSize.Height + textHeightWithMargins - instructionsBox.ClientSize.Height;
            ClientSize = new Size(ClientSize.Width, Math.Min(preferredHeight, workingArea.Height - dialogChromeHeight - 32));
            CenterToParent();
            openBackupButton.Focus();
         }
         catch (Exception ex)
         {
            // On failure the dialog keeps its designer size of 660 by 600.
            exceptionHandler.logException("An error occured when sizing XML recovery dialog: " + ex.ToString());
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
            // These images come from createIcon and belong to this form, so they are disposed
            // here.
            if (headerPicture.Image != null)
            {
               headerPicture.Image.Dispose();
            }
            if (openBackupButton.Image != null)
            {
               openBackupButton.Image.Dispose();
            }
            if (closeButton.Image != null)
            {
               closeButton.Image.Dispose();
            }
            bodyFont.Dispose();
            boldFont.Dispose();
            headingFont.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// The outer grid has a 60 pixel header, a content row that fills the rest, and an auto-sized
      /// button row. The buttons flow right to left, so closeButton, added first, ends up
      /// rightmost.
      /// </summary>
      private void InitializeComponent()
      {
         layout = new TableLayoutPanel();
         headerPanel = new TableLayoutPanel();
         headerPicture = new PictureBox();
         headingLabel = new Label();
         contentPanel = new TableLayoutPanel();
         instructionsBox = new RichTextBox();
         contactSeparator = new Panel();
         contactLabel = new Label();
         actionsPanel = new FlowLayoutPanel();
         openBackupButton = new Button();
         closeButton = new Button();

         SuspendLayout();
         layout.SuspendLayout();
         headerPanel.SuspendLayout();
         contentPanel.SuspendLayout();
         actionsPanel.SuspendLayout();

         layout.Dock = DockStyle.Fill;
         layout.Margin = global::System.Windows.Forms.Padding.Empty;
         layout.ColumnCount = 1;
         layout.RowCount = 3;
         layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
         layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
         layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
         layout.Controls.Add(headerPanel, 0, 0);
         layout.Controls.Add(contentPanel, 0, 1);
         layout.Controls.Add(actionsPanel, 0, 2);

         headerPanel.Dock = DockStyle.Fill;
         headerPanel.Margin = global::System.Windows.Forms.Padding.Empty;
         headerPanel.Padding = new global::System.Windows.Forms.Padding(16, 0, 16, 0);
         headerPanel.ColumnCount = 2;
         headerPanel.RowCount = 1;
         headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 34F));
         headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         headerPanel.Controls.Add(headerPicture, 0, 0);
         headerPanel.Controls.Add(headingLabel, 1, 0);

         headerPicture.Dock = DockStyle.Fill;
         headerPicture.Margin = new global::System.Windows.Forms.Padding(0, 0, 12, 0);
         headerPicture.SizeMode = PictureBoxSizeMode.CenterImage;
         headerPicture.TabStop = false;

         headingLabel.Dock = DockStyle.Fill;
         headingLabel.Margin = global::System.Windows.Forms.Padding.Empty;
         headingLabel.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;

         contentPanel.BackColor = Color.White;
         contentPanel.Dock = DockStyle.Fill;
         contentPanel.Margin = global::System.Windows.Forms.Padding.Empty;
         contentPanel.Padding = new global::System.Windows.Forms.Padding(24, 20, 24, 22);
         contentPanel.ColumnCount = 1;
         contentPanel.RowCount = 3;
         contentPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         contentPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
         contentPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
         contentPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
         contentPanel.Controls.Add(instructionsBox, 0, 0);
         contentPanel.Controls.Add(contactSeparator, 0, 1);
         contentPanel.Controls.Add(contactLabel, 0, 2);

         instructionsBox.Dock = DockStyle.Fill;
         instructionsBox.Margin = new global::System.Windows.Forms.Padding(0, 0, 0, 16);
         instructionsBox.BackColor = Color.White;
         instructionsBox.BorderStyle = BorderStyle.None;
         instructionsBox.ReadOnly = true;
         instructionsBox.DetectUrls = false;
         instructionsBox.ScrollBars = RichTextBoxScrollBars.Vertical;
         instructionsBox.WordWrap = true;
         instructionsBox.TabIndex = 0;

         contactSeparator.Dock = DockStyle.Fill;
         contactSeparator.Margin = global::System.Windows.Forms.Padding.Empty;
         contactSeparator.BackColor = Color.FromArgb(228, 228, 228);

         contactLabel.AutoSize = true;
         contactLabel.Dock = DockStyle.Fill;
         contactLabel.Margin = new global::System.Windows.Forms.Padding(0, 14, 0, 0);
         contactLabel.ForeColor = Color.FromArgb(32, 32, 32);
         contactLabel.UseMnemonic = false;

         actionsPanel.AutoSize = true;
         actionsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         actionsPanel.Dock = DockStyle.Fill;
         actionsPanel.FlowDirection = FlowDirection.RightToLeft;
         actionsPanel.WrapContents = true;
         actionsPanel.Margin = global::System.Windows.Forms.Padding.Empty;
         actionsPanel.Padding = new global::System.Windows.Forms.Padding(16, 12, 16, 12);
         actionsPanel.Controls.Add(closeButton);
         actionsPanel.Controls.Add(openBackupButton);

         openBackupButton.AutoSize = true;
         openBackupButton.MinimumSize = new Size(186, 36);
         openBackupButton.Padding = new global::System.Windows.Forms.Padding(10, 3, 10, 3);
         openBackupButton.Margin = new global::System.Windows.Forms.Padding(0, 0, 8, 0);
         openBackupButton.TextImageRelation = TextImageRelation.ImageBeforeText;
         openBackupButton.ImageAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
         openBackupButton.DialogResult = DialogResult.OK;
         openBackupButton.TabIndex = 0;

         closeButton.AutoSize = true;
         closeButton.MinimumSize = new Size(124, 36);
         closeButton.Padding = new global::System.Windows.Forms.Padding(10, 3, 10, 3);
         closeButton.Margin = global::System.Windows.Forms.Padding.Empty;
         closeButton.TextImageRelation = TextImageRelation.ImageBeforeText;
         closeButton.DialogResult = DialogResult.Cancel;
         closeButton.TabIndex = 1;

         AutoScaleDimensions = new SizeF(7F, 17F);
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new Size(660, 600);
         Controls.Add(layout);
         AcceptButton = openBackupButton;
         CancelButton = closeButton;
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MinimizeBox = false;
         MaximizeBox = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         Name = "XmlFileRecoveryDialog";

         actionsPanel.ResumeLayout(false);
         actionsPanel.PerformLayout();
         contentPanel.ResumeLayout(false);
         contentPanel.PerformLayout();
         headerPanel.ResumeLayout(false);
         layout.ResumeLayout(false);
         layout.PerformLayout();
         ResumeLayout(false);
      }
   }
}
