/*
 * Draws a three-step progress bar by hand: evenly spaced numbered circles joined by lines, with a
 * title under each. ActiveStep and ActiveColor are its inputs, and each setter invalidates the
 * control so OnPaint redraws with the new state. Steps up to and including the active one are
 * filled with the active color. Later steps are white with grey outlines and grey numbers.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Csv
{
    public class ucWizardProgress : UserControl
    {
        private int _activeStep = 1;
        /// <summary>
        /// Values outside 1 to 3 are ignored and the previous step stays shown.
        /// </summary>
        public int ActiveStep
        {
            get => _activeStep;
            set
            {
                if (value >= 1 && value <= 3)
                {
                    _activeStep = value;
                    this.Invalidate();
                }
            }
        }

        private Color _activeColor = ColorTranslator.FromHtml("#2563eb");
        public Color ActiveColor
        {
            get => _activeColor;
            set
            {
                _activeColor = value;
                this.Invalidate();
            }
        }

        public ucWizardProgress()
        {
            this.DoubleBuffered = true;
            // SupportsTransparentBackColor must be set before the transparent BackColor below,
            // because Windows Forms rejects a transparent back color on controls without that
            // style. ResizeRedraw makes every resize repaint, so the positions are recomputed.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            int totalSteps = 3;
            // Titles are read from the dictionary on each paint, so a language change appears at
            // the next repaint.
            string[] stepTitles = {
                Dictionary.getWord("import-step-select-file"),
                Dictionary.getWord("import-step-load-data"),
                Dictionary.getWord("import-step-assign-entries")
            };

            Color activeColor = ActiveColor;
            Color inactiveColor = ColorTranslator.FromHtml("#e2e8f0");
            Color textInactive = ColorTranslator.FromHtml("#94a3b8");
            Color textActive = activeColor;

            int circleDiameter = 36;
            int y = 35;
            int[] xPositions = new int[totalSteps];

            // Circle centers are spread evenly from paddingX to Width minus paddingX. At Width
            // 784, lineWidth is 624 and x is 80, 392 and 704. At 160 or narrower, lineWidth is
            // replaced by 1, giving 80, 80 and 81, so the circles overlap.
            int paddingX = 80;
            int lineWidth = this.Width - (2 * paddingX);
            for (int i = 0; i < totalSteps; i++)
            {
                xPositions[i] = paddingX + (i * (lineWidth > 0 ? lineWidth : 1)) / (totalSteps - 1);
            }

            using (Pen inactivePen = new Pen(inactiveColor, 4))
            using (Pen activePen = new Pen(activeColor, 4))
            {
                for (int i = 0; i < totalSteps - 1; i++)
                {
                    // Segment i joins steps i+1 and i+2 and is active once ActiveStep reaches i+2.
                    // Lines are drawn before the circles so the circles cover the line ends.
                    bool isLinePassed = ((i + 1) < ActiveStep);
                    g.DrawLine(isLinePassed ? activePen : inactivePen, xPositions[i], y, xPositions[i + 1], y);
                }
            }

            using (Font numberFont = new Font("Segoe UI", 12, FontStyle.Bold))
            using (Font titleFont = new Font("Segoe UI", 9, FontStyle.Bold))
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;

                for (int i = 0; i < totalSteps; i++)
                {
                    int stepNum = i + 1;
                    bool isPassed = (stepNum < ActiveStep);
                    bool isCurrent = (stepNum == ActiveStep);

                    Rectangle circleRect = new Rectangle(xPositions[i] - (circleDiameter / 2), y - (circleDiameter / 2), circleDiameter, circleDiameter);

                    Color fillColor = (isCurrent || isPassed) ? activeColor : Color.White;
                    using (SolidBrush fillBrush = new SolidBrush(fillColor))
                    {
                        g.FillEllipse(fillBrush, circleRect);
                    }

                    Color borderColor = (isCurrent || isPassed) ? activeColor : inactiveColor;
                    using (Pen borderPen = new Pen(borderColor, 2))
                    {
                        g.DrawEllipse(borderPen, circleRect);
                    }

                    // Moves the number one pixel to the right inside its circle.
                    int offsetX = 1;
                    int offsetY = 0;
                    Rectangle adjustedRect = new Rectangle(circleRect.X + offsetX, circleRect.Y + offsetY, circleRect.Width, circleRect.Height);
                    Color numberColor = (isCurrent || isPassed) ? Color.White : textInactive;
                    using (SolidBrush numberBrush = new SolidBrush(numberColor))
                    {
                        g.DrawString(stepNum.ToString(), numberFont, numberBrush, adjustedRect, sf);
                    }

                    // Each title sits in a 200-pixel-wide box centered under its circle. With y 35
                    // and diameter 36, textY is 68 and the box top is 58.
                    int textY = y + (circleDiameter / 2) + 15;
                    Rectangle textRect = new Rectangle(xPositions[i] - 100, textY - 10, 200, 30);
                    // Only the current step's title uses the active color. Titles of passed steps
                    // stay grey even though their circles are filled.
                    Color textColor = isCurrent ? textActive : textInactive;

                    using (SolidBrush textBrush = new SolidBrush(textColor))
                    {
                        g.DrawString(stepTitles[i], titleFont, textBrush, textRect, sf);
                    }
                }
            }
        }
    }
}
