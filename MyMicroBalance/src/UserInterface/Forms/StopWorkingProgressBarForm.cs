using System;
using System.Drawing;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Forms
{
    /// <summary>
    /// Small window that asks the user to wait while a long step runs (e.g. the sync merging
    /// matching accounts) and shows its progress. setState may be called from a worker thread.
    /// </summary>
    public class StopWorkingProgressBarForm : Form
    {
        private readonly ProgressBar progressBar;

        public StopWorkingProgressBarForm(StopWorkingProgressBarType stopWorkingProgressBarType)
        {
            Text = Dictionary.getWord("merge");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 40);
            progressBar = new ProgressBar { Dock = DockStyle.Fill, Minimum = 0, Maximum = 100 };
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Sets the progress in percent (0-100).
        /// </summary>
        public void setState(int progress)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>(setState), progress);
                return;
            }
            progressBar.Value = Math.Max(0, Math.Min(100, progress));
        }
    }
}
