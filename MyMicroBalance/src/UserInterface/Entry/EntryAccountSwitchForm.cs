/*
 * Builds a small fixed-border modal dialog from code. It shows a localized message naming the
 * accounts and offers two buttons. The caller reads the result from ShowDialog: Cancel means go
 * back to entry, and OK means switch.
 */
using System.Drawing;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Entry
{
    /// <summary>
    /// Small modal dialog shown before switching the main form to an
    /// account. Lets the user cancel and return to entry input rather
    /// than losing unsaved entries.
    /// </summary>
    internal sealed class EntryAccountSwitchForm : MyMicroBalanceForm
    {
        /// <summary>
        /// The accounts text fills the message placeholder. The colors arrays are indexed by
        /// styleNumber, so it must be a valid index into both of them.
        /// </summary>
        public EntryAccountSwitchForm(string accounts, StyleColors colors, int styleNumber, Icon icon)
        {
            //================================
            // Form settings
            //================================
            this.Text = Dictionary.getWord("entry_account_switch");
            Icon = icon;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            // With GrowAndShrink the form sizes itself to the layout panel, and the fixed border
            // stops the user from resizing it.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            //================================
            // Controls
            //================================
            TableLayoutPanel panelMain = new TableLayoutPanel();
            panelMain.AutoSize = true;
            panelMain.Dock = DockStyle.Fill;
            panelMain.ColumnCount = 1;
            panelMain.Padding = new Padding(18);
            panelMain.MinimumSize = new Size(470, 0);

            Label labelMessage = new Label();
            labelMessage.AutoSize = true;
            // This 470 matches the panel's minimum width, so long messages wrap inside the dialog
            // instead of widening it.
            labelMessage.MaximumSize = new Size(470, 0);
            labelMessage.Text = string.Format(Dictionary.getWord("entry_account_discard"), accounts);
            labelMessage.Margin = new Padding(0, 0, 0, 18);
            panelMain.Controls.Add(labelMessage);

            FlowLayoutPanel panelButton = new FlowLayoutPanel();
            panelButton.AutoSize = true;
            panelButton.Dock = DockStyle.Fill;
            // Right-to-left flow puts the first control added, the back button, at the far right.
            panelButton.FlowDirection = FlowDirection.RightToLeft;

            Button buttonBackToEntry = new Button();
            buttonBackToEntry.Name = "backToEntry";
            buttonBackToEntry.Text = Dictionary.getWord("entry_account_back");
            buttonBackToEntry.AutoSize = true;
            buttonBackToEntry.MinimumSize = new Size(145, 32);
            // Setting a DialogResult on a button closes the modal form with that value when the
            // button is clicked.
            buttonBackToEntry.DialogResult = DialogResult.Cancel;

            Button buttonSwitch = new Button();
            buttonSwitch.Name = "switchAccount";
            buttonSwitch.Text = Dictionary.getWord("entry_account_switch");
            buttonSwitch.AutoSize = true;
            buttonSwitch.MinimumSize = new Size(145, 32);
            buttonSwitch.DialogResult = DialogResult.OK;

            UiDesigner design = new UiDesigner();
            design.flatOpacityButton(buttonBackToEntry, true, colors.btnColor1[styleNumber], colors.btnForeColor[styleNumber]);
            design.flatOpacityButton(buttonSwitch, true, colors.btnColor1[styleNumber], colors.btnForeColor[styleNumber]);

            panelButton.Controls.Add(buttonBackToEntry);
            panelButton.Controls.Add(buttonSwitch);

            panelMain.Controls.Add(panelButton);
            this.Controls.Add(panelMain);

            // Escape and Enter both pick "back", so a stray key press never discards entries.
            // Switching needs a click on the switch button.
            CancelButton = buttonBackToEntry;
            AcceptButton = buttonBackToEntry;

            // Focus is set once the form is visible, so the back button starts out focused.
            Shown += (s, e) => { buttonBackToEntry.Focus(); };
        }
    }
}
