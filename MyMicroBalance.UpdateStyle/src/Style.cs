/*
 * Paints WinForms labels and buttons with a two-color linear gradient or a solid color. Gradients
 * are drawn once into a bitmap of the control's current size and set as its background image, so
 * they do not follow later resizes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyMicroBalance.UpdateStyle
{
    public class Style
    {
        /// <summary>
        /// Every gradient call replaces this brush, so it holds only the latest one.
        /// </summary>
        LinearGradientBrush buttonBrush;

        public Style() { }



        public void brushOnLabel(Label lbl, bool vertical, Color c1, Color c2)
        {

            // A zero width or height makes the Bitmap constructor throw.
            Rectangle rectangle1 = new Rectangle(0, 0, lbl.Width, lbl.Height);
            Bitmap b = new Bitmap(lbl.Width, lbl.Height);
            Graphics g = Graphics.FromImage(b);
            LinearGradientMode mode;
            if (vertical)
                mode = LinearGradientMode.Vertical;
            else
                mode = LinearGradientMode.Horizontal;

            buttonBrush = new LinearGradientBrush(rectangle1, c1, c2, mode);
            g.FillRectangle(buttonBrush, rectangle1);
            lbl.BackgroundImage = b;
        }

        public void brushOnButton(Button btn, bool vertical, Color c1, Color c2)
        {

            Rectangle rectangle1 = new Rectangle(0, 0, btn.Width, btn.Height);
            Bitmap b = new Bitmap(btn.Width, btn.Height);
            Graphics g = Graphics.FromImage(b);
            LinearGradientMode mode;
            // The non-vertical case runs diagonally, c1 at top-left to c2 at bottom-right, unlike
            // the horizontal label case.
            if (vertical)
                mode = LinearGradientMode.Vertical;
            else
                mode = LinearGradientMode.ForwardDiagonal;

            buttonBrush = new LinearGradientBrush(rectangle1, c1, c2, mode);
            g.FillRectangle(buttonBrush, rectangle1);
            btn.BackgroundImage = b;
        }

        /// <summary>
        /// Only sets BackColor; a gradient image set earlier stays as the background image.
        /// </summary>
        public void fillLabel(Label lbl, Color c) { lbl.BackColor = c; }

        public void fillButton(Button btn, Color c) { btn.BackColor = c; }

    }
}
