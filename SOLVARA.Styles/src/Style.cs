/*
 * Paints Windows Forms labels and buttons either with a two-color linear gradient or with one
 * solid back color. Each gradient is drawn once into a bitmap sized to the control and set as its
 * background image. Both gradient methods share one brush field, which each call replaces.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SOLVARA.Styles
{
    public class Style
    {
        private System.Drawing.Drawing2D.LinearGradientBrush buttonBrush; //Create brush

        public Style()
        {
            
        }
        
        public void brushOnLabel(Label lbl, bool vertical, Color c1, Color c2)
        {
            Rectangle bounds = new Rectangle(0, 0, lbl.Width, lbl.Height); //Create region to fill with brush
            // The bitmap matches the label's size at call time and is not redrawn if the label is
            // resized afterwards.
            Bitmap b = new Bitmap(lbl.Width, lbl.Height);
            Graphics g = Graphics.FromImage(b);
            System.Drawing.Drawing2D.LinearGradientMode mode;

            if(vertical)
                mode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            else
                mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;

            buttonBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, c1, c2, mode);

            g.FillRectangle(buttonBrush, bounds);

            lbl.BackgroundImage = b; //Display the brush
        }

        public void brushOnButton(Button btn, bool vertical, Color c1, Color c2)
        {
            btn.BackColor = System.Drawing.Color.Transparent;
            Rectangle bounds = new Rectangle(0, 0, btn.Width, btn.Height); //Create region to fill with brush
            Bitmap b = new Bitmap(btn.Width, btn.Height);
            Graphics g = Graphics.FromImage(b);
            System.Drawing.Drawing2D.LinearGradientMode mode;

            // When not vertical, buttons get a diagonal gradient, whereas labels get a horizontal
            // one.
            if(vertical)
                mode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            else
                mode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;

            buttonBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, c1, c2, mode);

            g.FillRectangle(buttonBrush, bounds);

            btn.BackgroundImage = b; //Display the brush
        }

        public void fillLabel(Label lbl, Color c)
        {
            // A solid fill sets only the back color, so a gradient image set earlier stays as the
            // background image.
            lbl.BackColor = c;
        }

        public void fillButton(Button btn, Color c)
        {
            btn.BackColor = c;
        }
    }
}
