/*
 * Hooks into the application's message loop to show one tool-tip text over a set of controls, by
 * default only while they are disabled. On each client or non-client mouse move it finds the first
 * listed control under the cursor. Only when that control differs from the previous one does it
 * hide the tip on the old control's form and show it on the new one's. It never consumes a
 * message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// Shows the licence hint of controls that the licence keeps disabled: a disabled control gets
    /// no tool tip of its own, so this message filter watches the mouse and shows the text while
    /// the cursor is over one of the controls.
    /// </summary>
    public class LicenseToolTipFilter : IMessageFilter
    {
        /// <summary>
        /// Standard Win32 mouse-move message ids for the client area and the non-client area.
        /// </summary>
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_NCMOUSEMOVE = 0x00A0;

        private ToolTip toolTip;
        private Control[] controls;
        private string text;
        /// <summary>
        /// When false, the tip shows over the controls whether they are enabled or not.
        /// </summary>
        private bool onlyWhenDisabled;
        /// <summary>
        /// The control whose tip is showing now, or null. It is compared on every move so the tip
        /// is not shown again and restarted while the cursor stays on the same control.
        /// </summary>
        private Control current;

        public LicenseToolTipFilter(ToolTip toolTip, Control[] controls, string text, bool onlyWhenDisabled)
        {
            this.toolTip = toolTip;
            this.controls = controls;
            this.text = text;
            this.onlyWhenDisabled = onlyWhenDisabled;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEMOVE || m.Msg == WM_NCMOUSEMOVE)
            {
                // Screen coordinates, compared below with each control's client rectangle
                // converted to the screen.
                Point cursor = Control.MousePosition;
                Control hit = null;
                foreach (Control control in controls)
                {
                    // Disposed controls and controls without a handle are skipped, because the
                    // screen conversion needs a live handle.
                    if (control != null && !control.IsDisposed && control.IsHandleCreated && control.Visible
                        && (!onlyWhenDisabled || !control.Enabled)
                        && control.RectangleToScreen(control.ClientRectangle).Contains(cursor))
                    {
                        hit = control;
                        break;
                    }
                }
                if (hit != current)
                {
                    // The tip was shown on the form (or the parent), so it must be hidden there
                    // too.
                    Control owner = current == null ? null : (current.FindForm() ?? current.Parent);
                    if (owner != null)
                    {
                        toolTip.Hide(owner);
                    }
                    current = hit;
                    owner = hit == null ? null : (hit.FindForm() ?? hit.Parent);
                    if (owner != null)
                    {
                        // Offset 12 px right and 16 px down from the cursor, converted to the
                        // owner's client coordinates.
                        Point position = owner.PointToClient(new Point(cursor.X + 12, cursor.Y + 16));
                        toolTip.Show(text, owner, position, toolTip.AutoPopDelay);
                    }
                }
            }
            // Returning false lets every message go on to its normal handler.
            return false;
        }
    }
}
