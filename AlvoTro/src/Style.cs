/*
 * Paints WinForms labels and buttons with either a flat back color or a two-color linear gradient.
 * The gradient is drawn once into a bitmap sized to the control at call time, and that bitmap
 * becomes the control's background image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AlvoTro
{
    public class Style
    {
        private LinearGradientBrush buttonBrush;

        public Style() { }

        public void brushOnLabel(Label lbl, bool vertical, Color c1, Color c2)
        {
            Rectangle rect = new Rectangle(0, 0, lbl.Width, lbl.Height);
            // A zero width or height makes the Bitmap constructor throw, so the control needs a
            // size first.
            Bitmap image = new Bitmap(lbl.Width, lbl.Height);
            Graphics g = Graphics.FromImage(image);

            LinearGradientMode mode;
            if (vertical) mode = LinearGradientMode.Vertical;
            else mode = LinearGradientMode.Horizontal;

            buttonBrush = new LinearGradientBrush(rect, c1, c2, mode);

            g.FillRectangle(buttonBrush, rect);

            lbl.BackgroundImage = image;
        }

        public void brushOnButton(Button btn, bool vertical, Color c1, Color c2)
        {
            Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);
            Bitmap image = new Bitmap(btn.Width, btn.Height);
            Graphics g = Graphics.FromImage(image);

            LinearGradientMode mode;
            if (vertical) mode = LinearGradientMode.Vertical;
            else mode = LinearGradientMode.ForwardDiagonal;

            buttonBrush = new LinearGradientBrush(rect, c1, c2, mode);

            g.FillRectangle(buttonBrush, rect);

            btn.BackgroundImage = image;
        }

        public void fillLabel(Label lbl, Color c)
        {
            lbl.BackColor = c;
        }

        public void fillButton(Button btn, Color c)
        {
            btn.BackColor = c;
        }
    }
}
