/*
 * Paints a tab page itself instead of using the system look. OnPaint reads the static ColorScheme
 * on GradientTabControl, clears the page to that scheme's background, fills a rounded rectangle
 * with a stepped vertical gradient and outlines it. It then draws a second outline one pixel
 * inside the first, fading diagonally. Blue and Gray use fixed colors, while Custom derives them
 * from GradientTabControl.Color through GetColor, so one change to the shared scheme restyles
 * every GradientTab on its next repaint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Forms {
    public class GradientTab : System.Windows.Forms.TabPage {
        public GradientTab() {
            // Enable double buffering to reduce flicker
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// Each case runs the same steps: clear, fill, outer border, shrink the rectangle, then the
        /// inner highlight. Only the colors differ, so a change to the shape has to be made in all
        /// three cases.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            // Set high quality rendering for smoother drawing
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;

            // The scheme is static and shared by every tab; a value that matches no case draws
            // nothing in this method.
            switch (GradientTabControl.ColorScheme) {
                case ColorScheme.Blue:
                    // Clear background to avoid artifacts
                    e.Graphics.Clear(Color.FromArgb(191, 219, 255));

                    // One pixel comes off width and height so the right and bottom border lines
                    // fall inside the client area; a 200 x 100 page gives a 199 x 99 rectangle.
                    Rectangle rct = new Rectangle(0, 0, Width - 1, Height - 1);
                    Color[] colors = new Color[] {
                        Color.FromArgb(225, 234, 245),
                        Color.FromArgb(209, 223, 240),
                        Color.FromArgb(199, 216, 237),
                        Color.FromArgb(231, 242, 255)
                    };

                    // The repeated 0.2 makes a hard step: the top fifth fades from the first to
                    // the second color, then the fill jumps to the third color and fades to the
                    // fourth at the bottom. On a 99-pixel-high rectangle the step sits near y =
                    // 20.
                    float[] pos = new float[] { 0, .2f, .2f, 1 };
                    ColorBlend blend = new ColorBlend();
                    blend.Colors = colors;
                    blend.Positions = pos;

                    // The two Transparent end colors never appear, because assigning
                    // InterpolationColors below overrides them with the four-color blend.
                    LinearGradientBrush brush = new LinearGradientBrush(
                        rct,
                        Color.Transparent,
                        Color.Transparent,
                        LinearGradientMode.Vertical);
                    brush.InterpolationColors = blend;

                    GradientTabControl.FillRoundRectangle(e.Graphics, brush, rct, 3);
                    GradientTabControl.DrawRoundRectangle(
                        e.Graphics,
                        new Pen(Color.FromArgb(141, 178, 227)),
                        rct,
                        3);

                    // Moving in one pixel on each side puts the inner outline just inside the
                    // outer one: 199 x 99 at (0,0) becomes 197 x 97 at (1,1), ending at x = 198.
                    rct.Offset(1, 1);
                    rct.Width -= 2;
                    rct.Height -= 2;

                    // Fades from a light tint at the top-left to transparent at the bottom-right,
                    // so the highlight edge vanishes toward the lower corner.
                    GradientTabControl.DrawRoundRectangle(
                        e.Graphics,
                        new Pen(
                            new LinearGradientBrush(
                                rct,
                                Color.FromArgb(231, 239, 248),
                                Color.Transparent,
                                LinearGradientMode.ForwardDiagonal)),
                        rct,
                        3);
                    break;

                case ColorScheme.Gray:
                    // Clear background to avoid artifacts
                    e.Graphics.Clear(Color.FromArgb(83, 83, 83));

                    rct = new Rectangle(0, 0, Width - 1, Height - 1);
                    colors = new Color[] {
                        Color.FromArgb(210, 214, 221),
                        Color.FromArgb(193, 198, 207),
                        Color.FromArgb(180, 187, 197),
                        Color.FromArgb(231, 240, 241)
                    };

                    pos = new float[] { 0, .2f, .2f, 1 };
                    blend = new ColorBlend();
                    blend.Colors = colors;
                    blend.Positions = pos;

                    brush = new LinearGradientBrush(
                        rct,
                        Color.Transparent,
                        Color.Transparent,
                        LinearGradientMode.Vertical);
                    brush.InterpolationColors = blend;

                    GradientTabControl.FillRoundRectangle(e.Graphics, brush, rct, 3);
                    GradientTabControl.DrawRoundRectangle(
                        e.Graphics,
                        new Pen(Color.FromArgb(190, 190, 190)),
                        rct,
                        3);

                    rct.Offset(1, 1);
                    rct.Width -= 2;
                    rct.Height -= 2;

                    GradientTabControl.DrawRoundRectangle(
                        e.Graphics,
                        new Pen(
                            new LinearGradientBrush(
                                rct,
                                Color.FromArgb(231, 233, 237),
                                Color.Transparent,
                                LinearGradientMode.ForwardDiagonal)),
                        rct,
                        3);
                    break;

                // Custom takes every color from GetColor, with factors 1.025, 1.0, 0.975 and 1.075
                // for the four fill stops, 0.75 for the border and 1.05 for the highlight.
                case ColorScheme.Custom:
                    // Clear background to avoid artifacts
                    e.Graphics.Clear(GradientTabControl.Color);

                    rct = new Rectangle(0, 0, Width - 1, Height - 1);
                    colors = new Color[] {
                        GradientTabControl.GetColor(1.025),
                        GradientTabControl.GetColor(1.000),
                        GradientTabControl.GetColor(0.975),
                        GradientTabControl.GetColor(1.075)
                    };

                    pos = new float[] { 0, .2f, .2f, 1 };
                    blend = new ColorBlend();
                    blend.Colors = colors;
                    blend.Positions = pos;

                    brush = new LinearGradientBrush(
                        rct,
                        Color.Transparent,
                        Color.Transparent,
                        LinearGradientMode.Vertical);
                    brush.InterpolationColors = blend;

                    GradientTabControl.FillRoundRectangle(e.Graphics, brush, rct, 3);
                    GradientTabControl.DrawRoundRectangle(
                        e.Graphics,
                        new Pen(GradientTabControl.GetColor(0.75)),
                        rct,
                        3);

                    rct.Offset(1, 1);
                    rct.Width -= 2;
                    rct.Height -= 2;

                    GradientTabControl.DrawRoundRectangle(
                        e.Graphics,
                        new Pen(
                            new LinearGradientBrush(
                                rct,
                                GradientTabControl.GetColor(1.05),
                                Color.Transparent,
                                LinearGradientMode.ForwardDiagonal)),
                        rct,
                        3);
                    break;
            }
        }
    }
}
