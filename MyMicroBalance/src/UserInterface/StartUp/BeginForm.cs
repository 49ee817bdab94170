/*
 * A small fixed start window with three styled buttons stacked vertically. Each button passes its
 * click straight to the main window to create a file, open one or open a backup. The form keeps no
 * state of its own beyond the main window reference, and the constructor does not show it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.StartUp
{
    /// <summary>
    /// Start window shown while no data file is open: create a new data file, open one, or open a backup. The
    /// main window closes it when it starts one of these.
    /// </summary>
    public class BeginForm : MyMicroBalanceForm
    {
        private Form1 main;
        private Button btnNewFile = new Button();
        private Button btnOpenFile = new Button();
        private Button btnOpenBackup = new Button();

        public BeginForm(Form1 main)
        {
            this.main = main;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 150);
            // The title is the product name, not a localized word.
            Text = ConstantSettings.ProductName;
            int top = 15;
            // Buttons are 32 px tall with tops 42 px apart, at 15, 57 and 99. The last one ends at
            // 131, within the 150 px client height.
            foreach (Button button in new Button[] { btnNewFile, btnOpenFile, btnOpenBackup })
            {
                button.SetBounds(20, top, 220, 32);
                // Colours come from the main window's palette for its current style.
                new UiDesigner().flatOpacityButton(button, true, main.styleColors.btnColor1[main.styleNumber], main.styleColors.btnForeColor[main.styleNumber]);
                Controls.Add(button);
                top += 42;
            }
            btnNewFile.Click += (s, e) => main.createNewFile();
            btnOpenFile.Click += (s, e) => main.openFile();
            btnOpenBackup.Click += (s, e) => main.openBackup();
            setLanguageToControls();
        }

        public override void setLanguageToControls()
        {
            btnNewFile.Text = Dictionary.getWord("newfile");
            btnOpenFile.Text = Dictionary.getWord("openfile");
            btnOpenBackup.Text = Dictionary.getWord("openbackup");
        }
    }
}
