/*
 * A Button that paints itself. Each paint clears to the parent's background, fills a path with
 * round arcs on the sides that Rounding picks and straight edges elsewhere, then draws the image
 * and the text. The mouse enter and leave overrides flip a hover flag and repaint, which switches
 * the fill between ButtonColor and ButtonHoverColor. A disabled button is filled in the system
 * dark control colour instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MyMicroBalance.UserInterface.Csv;

namespace MyMicroBalance.UserInterface
{
    /// <summary>
    /// A flat button whose corners are rounded on the sides that Rounding names; it is painted in
    /// ButtonColor, in ButtonHoverColor while the mouse is over it.
    /// </summary>
    public class RoundedButton : Button
    {
        /// <summary>
        /// True between mouse enter and mouse leave.
        /// </summary>
        private bool hover;

        /// <summary>
        /// The parameterless constructor rounds all corners.
        /// </summary>
        public RoundedButton()
            : this(RoundingType.All)
        {
        }

        public RoundedButton(RoundingType rounding)
        {
            Rounding = rounding;
            ButtonColor = SystemColors.Control;
            ButtonHoverColor = SystemColors.ControlLight;
            OriginalBackColor = SystemColors.Control;
            BorderRadius = 10;
            // UserPaint makes OnPaint draw the whole button, and double buffering avoids flicker
            // on the hover repaints.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public RoundingType Rounding { get; set; }

        /// <summary>
        /// The radius of the rounded corners.
        /// </summary>
        public int BorderRadius { get; set; }

        public Color ButtonColor { get; set; }

        public Color ButtonHoverColor { get; set; }

        /// <summary>
        /// The colour behind the button, painted in the cut-off corners.
        /// </summary>
        public Color OriginalBackColor { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Fills the area outside the rounded path so the corners look cut off.
            // OriginalBackColor is used only when there is no parent.
            g.Clear(Parent != null ? Parent.BackColor : OriginalBackColor);
            // One pixel smaller, so the right and bottom edges fall inside the control.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            // Clamped to the height: Height 32 with radius 10 gives 20, and Height 20 with radius
            // 20 gives 19. It never drops below 1, so an arc never has zero size.
            int diameter = Math.Max(1, Math.Min(Height - 1, 2 * BorderRadius));
            bool left = Rounding == RoundingType.All || Rounding == RoundingType.LeftOnly;
            bool right = Rounding == RoundingType.All || Rounding == RoundingType.RightOnly;
            using (GraphicsPath path = new GraphicsPath())
            {
                if (left)
                {
                    // Bottom-left arc from 90 to 180 degrees, then top-left from 180 to 270,
                    // running up the left side.
                    path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
                    path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
                }
                else
                {
                    path.AddLine(bounds.Left, bounds.Bottom, bounds.Left, bounds.Top);
                }
                if (right)
                {
                    // Top-right arc from 270 to 360 degrees, then bottom-right from 0 to 90.
                    // GraphicsPath joins consecutive segments with straight lines.
                    path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
                    path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
                }
                else
                {
                    path.AddLine(bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);
                }
                // Closes the bottom edge back to the start point.
                path.CloseFigure();
                using (Brush brush = new SolidBrush(Enabled ? (hover ? ButtonHoverColor : ButtonColor) : SystemColors.ControlDark))
                {
                    g.FillPath(brush, path);
                }
            }
            // A 4 px inset on each side.
            Rectangle content = new Rectangle(4, 0, Width - 8, Height);
            if (Image != null)
            {
                g.DrawImage(Image, content.Left + 4, (Height - Image.Height) / 2, Image.Width, Image.Height);
                // The text area starts after the image plus an 8 px gap: Width 100 with a 16 px
                // image gives text from x 28, 68 px wide.
                content = new Rectangle(content.Left + Image.Width + 8, 0, content.Width - Image.Width - 8, Height);
            }
            // Centred, and cut off with an ellipsis when too long.
            TextRenderer.DrawText(g, Text, Font, content, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
