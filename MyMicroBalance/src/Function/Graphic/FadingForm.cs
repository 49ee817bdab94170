/*
 * Fades a form in when it loads, and fades it out when the user closes it. Each 20 ms timer tick
 * changes the opacity by 0.1, so a fade takes about ten ticks. One timer drives both directions,
 * and the sign of fadeDirection says which one. The first user close is cancelled and the fade-out
 * starts; fadedOut then lets the final close through.
 */
using System;
using System.Windows.Forms;
using MyMicroBalance.UserInterface;

namespace MyMicroBalance.Function.Graphic
{
    /// <summary>
    /// Form that fades in when it is shown and fades out before it closes (a modal one keeps its DialogResult).
    /// </summary>
    public class FadingForm : MyMicroBalanceForm
    {
        private const double fadeStep = 0.1;
        private readonly Timer fadeTimer = new Timer();
        private double fadeDirection;
        private bool fadedOut;
        private DialogResult closingResult;

        public FadingForm()
        {
            fadeTimer.Interval = 20;
            fadeTimer.Tick += new EventHandler(fadeTimer_Tick);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The form starts fully transparent, so the Load handlers run before anything is
            // visible.
            Opacity = 0;
            fadeDirection = fadeStep;
            fadeTimer.Start();
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The base runs first so handlers can cancel. Hidden forms, other close reasons and
            // the final close after the fade all close at once.
            if (!e.Cancel && !fadedOut && Visible && e.CloseReason == CloseReason.UserClosing)
            {
                // The result is kept so it can be restored when the fade-out ends.
                closingResult = DialogResult;
                e.Cancel = true;
                fadeDirection = -fadeStep;
                fadeTimer.Start();
            }
        }

        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            // The sum is clamped to the range 0 to 1, so the end checks below are always reached.
            Opacity = Math.Max(0, Math.Min(1, Opacity + fadeDirection));
            if (fadeDirection > 0 && Opacity >= 1)
            {
                fadeTimer.Stop();
            }
            else if (fadeDirection < 0 && Opacity <= 0)
            {
                fadeTimer.Stop();
                // This is set before closing, so the next OnFormClosing lets the close pass.
                fadedOut = true;
                if (Modal)
                {
                    // On a modal form, setting DialogResult ends the dialog; a result of None
                    // becomes Cancel.
                    DialogResult = closingResult == DialogResult.None ? DialogResult.Cancel : closingResult;
                }
                else
                {
                    Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is disposed here; no other code disposes it.
                fadeTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
