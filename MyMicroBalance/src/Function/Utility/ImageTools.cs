/*
 * Builds a bitmap of the given size filled with one colour, for use as a plain placeholder image.
 */
using System;
using System.Drawing;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Utility
{
	public class ImageTools
	{

        /// <summary>
        /// This creates a solid image of size width/height, and colour col.
        /// </summary>
        public static Image createSolidImage(Color col, int width, int height)
        {
            ExceptionHandler exceptionHandler = new ExceptionHandler();

            // Stays null when creation fails, for example when a width or height of zero or less
            // makes the Bitmap constructor throw; the error is only logged.
            Image imgSolidImage = null;

            try
            {
                Bitmap bitmapSolidImage = new Bitmap(width, height);

                // The Graphics is disposed after filling, while the bitmap itself is returned to
                // the caller, who owns it.
                using (Graphics graphics = Graphics.FromImage(bitmapSolidImage))
                {
                    SolidBrush solidBrush = new SolidBrush(col);
                    graphics.FillRectangle(solidBrush, 0, 0, width, height);

                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }

                imgSolidImage = bitmapSolidImage;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when createSolidImage(): " + e.ToString());
            }

            return imgSolidImage;
        }
	}
}
