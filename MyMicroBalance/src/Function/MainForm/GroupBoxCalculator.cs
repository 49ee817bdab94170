using Infragistics.Win.Misc;
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.MainForm
{
    /// <summary>
    /// This class provides functions to calculate the positions and the sizes of the two group boxes next to each other.
    /// </summary>
    public class GroupBoxCalculator
    {

        /// <summary>
        /// The constructor.
        /// </summary>
        public GroupBoxCalculator()
        {
         
        }

        /// <summary>
        /// Calculates the sizes and positions of the two given grid group boxes.
        /// </summary>
        /// <param name="groupBoxA">A reference to the first group box.</param>
        /// <param name="groupBoxB">A reference to the second group box.</param>
        /// <param name="tabPage">A reference to the TabPage which holds both group boxes.</param>
        /// <param name="spaceToTop">The space between the two group boxes and the top of the tab page.</param>
        /// <param name="spaceToBottom">The space between the two group boxes and the bottom of the tab page.</param>
        /// <param name="vertical">True if group boxes are aligned vertical, not horizontal.</param>
        public static void calculateGroupBoxPositions(UltraGroupBox groupBoxA, UltraGroupBox groupBoxB, TabPage tabPage, int spaceToTop, int spaceToBottom, GridDisplayStyle vertical)
        {
            ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();

            // Fixed margin in pixels, used between the boxes and at the edges.
            int space = 8;

            try
            {
                // Vertical means the boxes sit side by side. B starts just left of the middle, and
                // A keeps its location and gets a double margin. On a 800 px wide page, B is at
                // x=399 and 392 wide, and A is 384 wide.
                if (vertical == GridDisplayStyle.Vertical)  //Vertical alignment
                {
                    // Width / 2 is integer division, so odd widths round down.
                    groupBoxB.Location = new Point(Convert.ToInt32(tabPage.Width / 2 - 1), groupBoxA.Location.Y);
                    groupBoxB.Size = new Size(Convert.ToInt32(tabPage.Width / 2 - space), tabPage.Height - spaceToTop - spaceToBottom - space);
                    groupBoxA.Size = new Size(Convert.ToInt32(tabPage.Width / 2 - space * 2), tabPage.Height - spaceToTop - spaceToBottom - space);
                }
                else if (vertical == GridDisplayStyle.Horizontal) //Horizontal alignment
                {
                    // Each box gets half of the height that remains after the top, bottom and
                    // margin spaces.
                    groupBoxA.Size = new Size(Convert.ToInt32(tabPage.Width - space * 2), Convert.ToInt32(tabPage.Height - spaceToTop - spaceToBottom - space) / 2);
                    groupBoxB.Size = new Size(Convert.ToInt32(tabPage.Width - space * 2), Convert.ToInt32(tabPage.Height - spaceToTop - spaceToBottom - space) / 2);
                    // B is placed under A using A's new height, so the sizes must be set first.
                    groupBoxB.Location = new Point(groupBoxA.Location.X, Convert.ToInt32(spaceToTop + groupBoxA.Height + space));
                }
                else //One third / two thirds alignment, one above the other
                {
                    // A gets one third of the height and B gets two thirds. With a remaining
                    // height of 100, A is 33 and B is 66, because the integer division is done
                    // before multiplying.
                    groupBoxA.Size = new Size(Convert.ToInt32(tabPage.Width - space * 2), Convert.ToInt32(tabPage.Height - spaceToTop - spaceToBottom - space) / 3);
                    groupBoxB.Size = new Size(Convert.ToInt32(tabPage.Width - space * 2), (Convert.ToInt32(tabPage.Height - spaceToTop - spaceToBottom - space) / 3) * 2);
                    groupBoxB.Location = new Point(groupBoxA.Location.X, Convert.ToInt32(spaceToTop + groupBoxA.Height + space));
                }
            } catch (Exception e)
            {
                exceptionHandler.logException("An error occured while recalculating groupBox A and B: " + e.ToString());
            }
        }


    }

}
