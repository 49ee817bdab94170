using Infragistics.Win.Misc;
using MyMicroBalance.Function.Error;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace MyMicroBalance.UserInterface
{
    /// <summary>
    /// Class object that can are used to perform and execute visual designing and drawing for
    /// Forms, Label, Buttons , Tab controls , Group box etc 
    /// </summary>
    public class UiDesigner
    {
        #region Field member declaration
        /// <summary>
        /// Class object hold reference of class <code>ExceptionHandler</code> used to handle thrown exception
        /// </summary>
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// Field to hold the transparency value for Form
        /// </summary>
        private int formAlphaValue = 200;
        /// <summary>
        /// Field holds the transparency value for buttons
        /// </summary>
        private int buttonAlphaValue = 165;
        #endregion

        /// <summary>
        /// Constructor of the class
        /// </summary>
        public UiDesigner()
        {
            exceptionHandler = ExceptionHandler.getInstance();
        }

        #region Designer functions and classes

        /// <summary>
        /// Creates a visually modern and attractive gradient header label for applications.
        /// </summary>
        /// <param name="lbl">The label control to be styled.</param>
        /// <param name="mainColor">The primary theme color for the gradient.</param>
        public void designGradientLabel(Label lbl, Color mainColor)
        {
            // The try block only covers attaching the handlers. The Paint and Resize lambdas run
            // later, at paint time, so anything they throw is not caught or logged here.
            try
            {
                // Keep the parent background visible
                lbl.BackColor = Color.Transparent;

                // Use the Paint event to draw the gradient BEHIND the text
                lbl.Paint += (sender, e) =>
                {
                    // Return without drawing when the sender is not a Label. That way the handler
                    // does nothing if it ends up attached to another kind of control.
                    Label senderLabel = sender as Label;
                    if (senderLabel == null)
                        return;

                    Graphics graphics = e.Graphics;
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    // Dynamically lighten the theme color for a professional "sheen" effect
                    Color lightColor = LightenColor(mainColor, 0.20);
                    Color solidColor = mainColor;

                    // The gradient is rebuilt from the current client size on every paint. This
                    // keeps the light-to-solid sweep spanning the full width whatever the label's
                    // size.
                    Rectangle rect = senderLabel.ClientRectangle;

                    // Create a flat horizontal gradient from Left to Right
                    using (LinearGradientBrush brush = new LinearGradientBrush(
                        rect, lightColor, solidColor, 0f))
                    {
                        // This fill covers the whole client area, so the text has to be drawn
                        // after it or it would be painted over.
                        graphics.FillRectangle(brush, rect);
                    }

                    // Convert the standard .NET TextAlign to TextRenderer flags
                    TextFormatFlags flags = GetTextFormatFlags(senderLabel.TextAlign);

                    // Draw the text on top of the fully painted background
                    TextRenderer.DrawText(graphics, senderLabel.Text, senderLabel.Font, rect, senderLabel.ForeColor, flags);
                };

                // Force a repaint when the label resizes so the gradient stays fully opaque
                lbl.Resize += (sender, e) =>
                {
                    // Invalidate the whole label on resize. Otherwise only the newly exposed strip
                    // would be repainted, and the gradient computed for the old width would stay
                    // on the rest.
                    lbl.Invalidate();
                };
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when designGradientLabel(): " + exc.ToString());
            }
        }

        /// <summary>
        /// Helper method to lighten a color by mixing it with white.
        /// </summary>
        private Color LightenColor(Color color, double factor)
        {
            // Adds the same amount to each channel and clamps at 255, keeping alpha. For example,
            // factor 0.20 adds 51, so (100, 150, 230) becomes (151, 201, 255).
            return Color.FromArgb(
                color.A,
                (int)Math.Min(255, color.R + (255 * factor)),
                (int)Math.Min(255, color.G + (255 * factor)),
                (int)Math.Min(255, color.B + (255 * factor)));
        }

        /// <summary>
        /// Helper method to convert standard .NET ContentAlignment to TextRenderer padding/alignment flags.
        /// </summary>
        private TextFormatFlags GetTextFormatFlags(ContentAlignment alignment)
        {
            // WordBreak lets long text wrap inside the label's rectangle. PreserveGraphicsClipping
            // makes TextRenderer respect the clip region already set on the Graphics.
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping;

            // 1. Setup Horizontal Alignment
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    // TextFormatFlags.Default is zero, so this OR changes nothing. Left alignment
                    // is simply the absence of a horizontal flag.
                    flags |= TextFormatFlags.Default; // Default aligns Left
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
                // Reached by TopRight, MiddleRight and BottomRight, because the left and centre
                // columns are matched above.
                default: // Right aligned
                    flags |= TextFormatFlags.Right;
                    break;
            }

            // 2. Setup Vertical Alignment
            if (alignment == ContentAlignment.TopLeft || alignment == ContentAlignment.TopCenter || alignment == ContentAlignment.TopRight)
            {
                // Default is zero here too. Top alignment is the absence of a vertical flag.
                flags |= TextFormatFlags.Default; // Default aligns Top
            }
            else if (alignment == ContentAlignment.MiddleLeft || alignment == ContentAlignment.MiddleCenter || alignment == ContentAlignment.MiddleRight)
            {
                flags |= TextFormatFlags.VerticalCenter;
            }
            else
            {
                // Reached by the bottom row: BottomLeft, BottomCenter and BottomRight.
                flags |= TextFormatFlags.Bottom;
            }

            return flags;
        }

        /// <summary>
        ///  Function used to design win application title label header
        /// </summary>
        /// <param name="headerLabel">Instance of label object</param>
        public void designWinFormHeaderLabel(System.Windows.Forms.Label headerLabel)
        {
            try
            {
                // Header labels get a fixed look: white background, 12 pt bold grey text,
                // left-aligned and vertically centred.
                headerLabel.BackColor = Color.White;
                headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Bold, 
                    GraphicsUnit.Point, ((byte)(0)));
                headerLabel.ForeColor = SystemColors.GrayText;
                headerLabel.TextAlign = ContentAlignment.MiddleLeft;
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when designWinFormHeaderLabel(): " + exp.ToString());
            }
        }

        /// <summary>
        /// Method used to make the button flat and have a specific button back collor
        /// </summary>
        /// <param name="btn">An instanc of button <code>Windows.Forms.Button</code></param>
        /// <param name="darkBorder">The boolean value to activate dark border</param>
        /// <param name="btnBackColor">a color code value for botton background color </param>
        /// <param name="btnForeColor">A color code value for button foar collor</param>
        public void flatOpacityButton(Button btn, bool darkBorder, System.Drawing.Color btnBackColor, System.Drawing.Color btnForeColor )
        {
            try
            {
                btn.ForeColor = btnForeColor;
                btn.BackColor = btnBackColor;
                // RoundedButton instances only receive the colours. Their flat style, border and
                // hover colour are left as they are.
                if (!(btn is RoundedButton))
                {
                    btn.FlatStyle = FlatStyle.Flat;
                    // The border is set to the background colour so that no separate border line
                    // shows on the flat button.
                    btn.FlatAppearance.BorderColor = btnBackColor;
                    // Color.Equals also compares whether a colour is a named known colour. A white
                    // built with Color.FromArgb(255, 255, 255) is not equal to Color.White and
                    // takes the else branch. White text gets a lightened hover background; any
                    // other text gets a white hover background.
                    if (btnForeColor.Equals(Color.White))
                        btn.FlatAppearance.MouseOverBackColor = ControlPaint.Light(btnBackColor);
                    else
                        btn.FlatAppearance.MouseOverBackColor = Color.White;
                }
                
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when flatOpacityButton(): " + exp.ToString());
            }

        }

        /// <summary>
        /// Method used to make an Infragistics button flat and have a specific button back color
        /// </summary>
        /// <param name="btn">An instance of the Infragistics button <code>Infragistics.Win.Misc.UltraButton</code></param>
        /// <param name="darkBorder">The boolean value to activate dark border</param>
        /// <param name="btnBackColor">A color code value for button background color</param>
        /// <param name="btnForeColor">A color code value for button fore color</param>
        public void flatOpacityInfragisticsButton(UltraButton btn, bool darkBorder, Color btnBackColor, Color btnForeColor)
        {
            try
            {
                btn.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
                // UseAlphaLevel makes the themed element honour the appearance's alpha level
                // instead of drawing fully opaque.
                btn.Appearance.ThemedElementAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
                btn.Appearance.ForeColor = btnForeColor;
                btn.Appearance.BackColor = btnBackColor;
                btn.Appearance.BorderColor = btnBackColor;
                // Same hover rule as the standard button: only Color.White itself counts as white
                // text.
                if (btnForeColor.Equals(Color.White))
                    btn.HotTrackAppearance.BackColor = ControlPaint.Light(btnBackColor);
                else
                    btn.HotTrackAppearance.BackColor = Color.White;
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when flatOpacityInfragisticsButton(): " + exp.ToString());
            }

        }

        /// <summary>
        /// Method which makes a tab control uses a transparent backgroung to support wallpapers
        /// </summary>
        /// <param name="tctrl">An instance of the tab controller <code>Windows.Forms.TabControl</code> object</param>
        public void flatOpacityTabControl(TabControl tctrl)
        {
            try
            {
                tctrl.ForeColor = Color.Black;
                // A transparent background lets the parent's wallpaper show through the tab strip
                // area.
                tctrl.BackColor = Color.Transparent;
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when flatOpacityButton(): " + exp.ToString());
            }

        }

        /// <summary>
        /// Method which gives a tab page a light solid background
        /// </summary>
        /// <param name="tp">An instance of the tab page <code>Windows.Forms.TabPage</code> object</param>
        public void flatOpacityTabPage(TabPage tp)
        {
            try
            {
                tp.ForeColor = Color.Black;
                // Tab pages get an opaque near-white background instead of transparency, so
                // content stays readable over wallpapers.
                tp.BackColor = Color.FromArgb(245, 245, 246);
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when flatOpacityButton(): " + exp.ToString());
            }

        }

        /// <summary>
        /// Method used to create a flat group box painted with a specific background and text color
        /// </summary>
        /// <param name="grpx">An instance of the group box object <code>Windows.Forms.GroupBox</code></param>
        /// <param name="grpBxBackColor">A specific background color of the group box</param>
        /// <param name="grpBxForeColor">A specific forecolor (text) of the group box</param>
        public void flatOpacityGroupBox(System.Windows.Forms.GroupBox grpx, Color grpBxBackColor, Color grpBxForeColor)
        {
            System.Drawing.Brush textBrush;
            try
            {
                grpx.FlatStyle = FlatStyle.Flat;
                // The brush is captured by the Paint lambda and lives as long as that handler
                // stays attached to the group box.
                textBrush = new System.Drawing.SolidBrush(grpBxForeColor);
                grpx.Paint += (o, p) =>
                {
                    // Clear fills the whole group box with the colour, so the standard frame is
                    // not drawn. Only the caption is redrawn, at the left padding and top edge.
                    p.Graphics.Clear(grpBxBackColor);
                    p.Graphics.DrawString(grpx.Text, grpx.Font,
                        textBrush, grpx.Padding.Left,
                        0);
                };
                // Refresh repaints immediately, so the new Paint handler takes effect without
                // waiting for the next invalidation.
                grpx.Refresh();
            }
            catch (Exception exp)
            {
                this.exceptionHandler.logException("An error occured when flatOpacityButton(): " + exp.ToString());
            }

        }


        /// <summary>
        /// Method used to create a group box that has solid solid background of the group box
        /// </summary>
        /// <param name="grpx">An instance of the Infragistic group box <code>Infragistics.Win.Misc.UltraGroupBox</code></param>
        /// <param name="headerBottom">Boolen value allow to show the headre on bottom of the group box</param>
        /// <param name="headerTextColor"> The color of the text for the header</param>
        /// <param name="headerTextCentered">Boolean value for setting the text in center or not</param>
        /// <param name="headerBgColor">The background color code to be used for the header background</param>
        public void flatSolidInfragisticsGroupBox(UltraGroupBox grpx, bool headerBottom, Color headerTextColor, 
            bool headerTextCentered, Color headerBgColor)
        {
            try
            {
                // A fresh Appearance replaces the header appearance, so any header colours set
                // earlier on this group box are discarded.
                Infragistics.Win.Appearance app = new Infragistics.Win.Appearance();
                grpx.BorderStyle = GroupBoxBorderStyle.UseWindowsAppearance;
                // Alignment and header position are only changed when requested. Passing false
                // keeps whatever the group box already has.
                if (headerTextCentered)
                    grpx.CaptionAlignment = GroupBoxCaptionAlignment.Center;
                if (headerBottom)
                    grpx.HeaderPosition = GroupBoxHeaderPosition.BottomInside;
                app.BackColor = headerBgColor;
                app.ForeColor = headerTextColor;
                grpx.HeaderAppearance = app;
                grpx.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Raised;
                // The content area always gets this fixed light grey, independent of the header
                // colour.
                grpx.ContentAreaAppearance.BackColor = Color.FromArgb(245, 245, 245);               
                grpx.Refresh();
            }
            catch (Exception exp)
            {
                this.exceptionHandler.logException("An error occured when flatSolidInfragisticsGroupBox(): " + exp.ToString());
            }

        }


        /// <summary>
        /// Method used to create an expandable group box whose content area and header
        /// use the given background color
        /// </summary>
        /// <param name="grpx">An instance of the Infragistic group box <code>Infragistics.Win.Misc.UltraExpandableGroupBox</code></param>
        /// <param name="headerBottom">Boolen value allow to show the headre on bottom of the group box</param>
        /// <param name="headerTextColor"> The color of the text for the header</param>
        /// <param name="headerTextCentered">Boolean value for setting the text in center or not</param>
        /// <param name="headerBgColor">The background color code to be used for the header background</param>
        public void flatOpacityExpandalbeGroupBox(UltraExpandableGroupBox grpx, bool headerBottom, Color headerTextColor,
            bool headerTextCentered, Color headerBgColor)
        {
            try
            {
                // Content area and header share one colour, and the borders match it, so the
                // expandable box reads as a single flat block.
                grpx.ContentAreaAppearance.BackColor = headerBgColor;
                grpx.ContentAreaAppearance.BorderColor = headerBgColor;
                Infragistics.Win.Appearance app = new Infragistics.Win.Appearance();
                grpx.BorderStyle = GroupBoxBorderStyle.UseWindowsAppearance;
                if (headerTextCentered)
                    grpx.CaptionAlignment = GroupBoxCaptionAlignment.Center;
                if (headerBottom)
                    grpx.HeaderPosition = GroupBoxHeaderPosition.BottomInside;
                app.BackColor = headerBgColor;
                app.BorderColor = headerBgColor;
                app.ForeColor = headerTextColor;
                grpx.HeaderAppearance = app;
                // No header border is drawn here, unlike the raised header of the non-expandable
                // version.
                grpx.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
                grpx.Refresh();
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when flatOpacityExpandalbeGroupBox(): " + exp.ToString());
            }

        }

        /// <summary>
        /// Method ued to design flat opacity lable object
        /// </summary>
        /// <param name="lbl">An instance of label object <code>Windows.Forms.Label</code></param>
        public void flatOpacityLabel(Label lbl)
        {
            try
            {
                lbl.ForeColor = Color.Black;
                lbl.BackColor = Color.Transparent;
                lbl.FlatStyle = FlatStyle.Flat;
                
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when flatOpacityButton(): " + exp.ToString());
            }

        }

        #endregion



        #region Designer functions and class coresponding private methods
        /// <summary>
        /// A method to create a new bitmap with a flat backgroun oveflay.
        /// The background will be used as an overlay for wallpapers
        /// </summary>
        /// <param name="width">The width of the background</param>
        /// <param name="height">The height of the bacground</param>
        /// <param name="bgColor">The backgrond color. Can be any hexadecimal color code &gt;#02abVDC&lt;</param>
        /// <param name="alpha">Tee transparency startng at &gt;O&lt; to &gt;255&lt;. Eg. 200 for slight overlay</param>
        /// <returns>The created bitmap</returns>
        public Bitmap createFlatBackgroundBitmap(int width, int height, Color bgColor, int alpha)
        {
            // Stays null when creation fails, so callers receive null instead of an exception.
            Bitmap bmp = null;
            try
            {
                // Bitmap rejects a zero dimension, so zero is raised to 1. Negative sizes still
                // fail, are logged, and give a null result.
                if (width == 0)
                    width = 1;
                if (height == 0)
                    height = 1;
                Rectangle rect = new Rectangle(0, 0, width, height);
                Bitmap flatBackground = new Bitmap(width, height);
                // Drawing happens on a new ARGB bitmap. Areas not filled would stay fully
                // transparent, but the fill below covers the whole rectangle.
                Graphics g = Graphics.FromImage(flatBackground);
                // The alpha parameter replaces bgColor's own alpha. Values outside 0 to 255 make
                // FromArgb throw, which is logged and gives a null result. For example, alpha 200
                // over any colour leaves about 22% of the wallpaper showing.
                SolidBrush MyBrush = new SolidBrush(Color.FromArgb(alpha, bgColor.R, bgColor.G, bgColor.B));
                g.FillRectangle(MyBrush, rect);
                bmp = flatBackground;
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when createFlatBackgroundBitmap(): " + exp.ToString());
            }
            return bmp;
        }
        #endregion
    }
}
