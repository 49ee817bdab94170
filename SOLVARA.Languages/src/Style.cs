/*
 * Paints a two-colour linear gradient into a bitmap the size of a control and sets it as that
 * control's background image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SOLVARA.Languages
{
	/* ----------------------------------------------
	 * Provides nice styling tools for a windows application
	 * 
	 * ---------------------------------------------*/
	public class Style
	{
		public Style()
		{
		}

		/// <summary>
		/// The bitmap is sized once from the control's current size, so call this again after a
		/// resize; a control with zero width or height makes the Bitmap constructor throw. The
		/// gradient runs from c1 to c2, top to bottom when vertical is true and left to right
		/// otherwise.
		/// </summary>
		public static void brushOnControl(Control contr, bool vertical, Color c1, Color c2)
		{
			LinearGradientBrush b;  
			RectangleF r1 = new RectangleF(0, 0, contr.Width, contr.Height);
			RectangleF r2 = new RectangleF(0, contr.Height/2, contr.Width, contr.Height/2);
			Bitmap bmp = new Bitmap(contr.Width, contr.Height);
			Graphics g = Graphics.FromImage(bmp);

			LinearGradientMode gradient;
			if (vertical) 
			{
				gradient = LinearGradientMode.Vertical;
			}
			else
			{
				gradient = LinearGradientMode.Horizontal;
			}

			b = new LinearGradientBrush(r1, c1, c2, gradient);
			LinearGradientBrush b2 = new LinearGradientBrush(r2, c2, c1, gradient);
			g.FillRectangle (b, r1);
			contr.BackgroundImage = bmp;
			b.Dispose();
		}
	}
}
