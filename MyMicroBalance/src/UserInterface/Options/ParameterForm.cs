/*
 * Edits the special settings held in Parameter: check boxes for backups, start behaviour, display
 * and referenced entries, a folder for individual backups and a drop-down for category colours.
 * The constructor lays out the controls, fills them from Parameter, adds the localized texts and
 * shows the form. Some settings go through typed properties of Parameter, others through named
 * string flags that getFlag and setFlag read and write as "true" or "false". OK checks or creates
 * the backup folder, writes all values back and saves the parameters. It then asks the main window
 * to reapply them and refresh its lists, and closes; a failure before that leaves the form open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// The special settings that the Parameter holds: backups and their folder, opening the last file at
    /// the start, the update check at the start, the month shown, the carried amount, transfer bookings
    /// and category colours.
    /// </summary>
    public class ParameterForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Parameter objParameter;

        private CheckBox chkAutoBackup = new CheckBox();
        private CheckBox chkIndividualBackupPath = new CheckBox();
        private TextBox txtBackupPath = new TextBox();
        private Button btnBackupPath = new Button();
        private CheckBox chkAutoOpen = new CheckBox();
        private CheckBox chkAutoUpdate = new CheckBox();
        private CheckBox chkActualMonth = new CheckBox();
        private CheckBox chkAmountForwarding = new CheckBox();
        private CheckBox chkReferenceColumn = new CheckBox();
        private CheckBox chkTransferReferenced = new CheckBox();
        private CheckBox chkDeleteReferenced = new CheckBox();
        private Label lblColorize = new Label();
        private ComboBox cmbColorize = new ComboBox();
        private Button btnOk = new Button();
        private Button btnCancel = new Button();

        public ParameterForm(Form1 main, Parameter param)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.objParameter = param;
            initializeComponent();
            setLanguageToControls();
            Show();
        }

        private bool getFlag(string name)
        {
            // Only the text true, in any letter case, counts as set; every other value reads as
            // false.
            return objParameter.getParameterSettingByName(name).Value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private void setFlag(string name, bool value)
        {
            // Each write carries the current UTC time.
            objParameter.setParameter(name, value ? "true" : "false", DateTime.UtcNow);
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(440, 400);
            // One row per entry, 30 px apart. The null at index 2 leaves its row free for the
            // backup path box and its button.
            CheckBox[] boxes = { chkAutoBackup, chkIndividualBackupPath, null, chkAutoOpen, chkAutoUpdate, chkActualMonth, chkAmountForwarding,
                chkReferenceColumn, chkTransferReferenced, chkDeleteReferenced };
            for (int i = 0; i < boxes.Length; i++)
            {
                if (boxes[i] != null)
                {
                    // Row i sits at y = 12 + 30 * i. Index 2 would be at y 72, where the path box
                    // is placed, and the last box, index 9, lands at y 282, above the colour row
                    // at 316.
                    boxes[i].SetBounds(12, 12 + i * 30, 416, 24);
                    Controls.Add(boxes[i]);
                }
            }
            txtBackupPath.SetBounds(30, 72, 330, 21);
            btnBackupPath.SetBounds(366, 70, 62, 24);
            btnBackupPath.Text = "...";
            lblColorize.SetBounds(12, 318, 200, 20);
            cmbColorize.SetBounds(220, 316, 208, 21);
            cmbColorize.DropDownStyle = ComboBoxStyle.DropDownList;
            btnOk.SetBounds(252, 362, 85, 26);
            btnCancel.SetBounds(343, 362, 85, 26);
            Controls.AddRange(new Control[] { txtBackupPath, btnBackupPath, lblColorize, cmbColorize, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            btnCancel.Click += (s, e) => Close();
            btnOk.Click += btnOk_Click;
            btnBackupPath.Click += btnBackupPath_Click;
            // The path box and the browse button follow this check box.
            chkIndividualBackupPath.CheckedChanged += (s, e) => txtBackupPath.Enabled = btnBackupPath.Enabled = chkIndividualBackupPath.Checked;

            chkAutoBackup.Checked = objParameter.AutoBackup;
            chkIndividualBackupPath.Checked = objParameter.UseIndividualBackupPath;
            txtBackupPath.Text = objParameter.IndividualBackupPath;
            // Setting Checked above fires the handler only when the value changes, so the enabled
            // state is set here for the unchanged case too.
            txtBackupPath.Enabled = btnBackupPath.Enabled = chkIndividualBackupPath.Checked;
            chkAutoOpen.Checked = getFlag(ParameterNames.autoOpenFile);
            chkAutoUpdate.Checked = getFlag(ParameterNames.autoUpdate);
            chkActualMonth.Checked = objParameter.ShowAlwaysActualMonth;
            chkAmountForwarding.Checked = objParameter.ShowAmountForwarding;
            chkReferenceColumn.Checked = objParameter.ShowReferenceColumnDynamically;
            chkTransferReferenced.Checked = objParameter.TransferReferencedEntries;
            chkDeleteReferenced.Checked = getFlag(ParameterNames.deleteReferencedEntries);
        }

        private void btnBackupPath_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The dialog opens at the folder already typed.
                dialog.SelectedPath = txtBackupPath.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtBackupPath.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Stores the settings; opening the last file at the start keeps the current file's password.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // A missing individual folder is created here. If that fails, nothing is saved and
                // the form stays open.
                if (chkIndividualBackupPath.Checked && !Directory.Exists(txtBackupPath.Text.Trim()))
                {
                    try
                    {
                        // Directory.CreateDirectory also creates any missing parent folders.
                        Directory.CreateDirectory(txtBackupPath.Text.Trim());
                    }
                    catch (Exception)
                    {
                        MessageBoxes.importantImforation(Dictionary.getWord("backuppathdoesnotexistsandcannotcreated"));
                        return;
                    }
                }
                objParameter.AutoBackup = chkAutoBackup.Checked;
                objParameter.UseIndividualBackupPath = chkIndividualBackupPath.Checked;
                objParameter.IndividualBackupPath = txtBackupPath.Text.Trim();
                setFlag(ParameterNames.autoOpenFile, chkAutoOpen.Checked);
                objParameter.setParameter(ParameterNames.autoOpenPassword, chkAutoOpen.Checked ? main.giveMeThisOne() : "", DateTime.UtcNow);
                setFlag(ParameterNames.autoUpdate, chkAutoUpdate.Checked);
                objParameter.ShowAlwaysActualMonth = chkActualMonth.Checked;
                objParameter.ShowAmountForwarding = chkAmountForwarding.Checked;
                objParameter.ShowReferenceColumnDynamically = chkReferenceColumn.Checked;
                objParameter.TransferReferencedEntries = chkTransferReferenced.Checked;
                setFlag(ParameterNames.deleteReferencedEntries, chkDeleteReferenced.Checked);
                // SelectedIndex is -1 when nothing is chosen, which maps to 0, the first item. The
                // cast relies on the item order set in setLanguageToControls lining up with the
                // enum values.
                objParameter.ColorizeCategories = (ColorizeCategories)Math.Max(0, cmbColorize.SelectedIndex);
                // Saved before the main window is told to reapply the parameters.
                objParameter.saveParameters();
                main.setOrUpdateFormParameter();
                main.updateIncomeOutcomeListViews(true);
                Close();
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when saving the special settings: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("specialsettings");
            chkAutoBackup.Text = Dictionary.getWord("autobackup");
            chkIndividualBackupPath.Text = Dictionary.getWord("individualbackuppath");
            chkAutoOpen.Text = Dictionary.getWord("autoopenfile");
            chkAutoUpdate.Text = Dictionary.getWord("autoupdate");
            chkActualMonth.Text = Dictionary.getWord("showalwaysactualmonth");
            chkAmountForwarding.Text = Dictionary.getWord("showamountforwarding");
            chkReferenceColumn.Text = Dictionary.getWord("showreferencecolumndynamically");
            chkTransferReferenced.Text = Dictionary.getWord("transferreferencedentries");
            chkDeleteReferenced.Text = Dictionary.getWord("deletereferencedentries");
            lblColorize.Text = Dictionary.getWord("colorizecategories");
            // On the first call the list is empty, so the stored setting picks the item. On later
            // calls the user's current choice is kept, because Clear below drops the selection.
            int selected = cmbColorize.Items.Count == 0 ? (int)objParameter.ColorizeCategories : cmbColorize.SelectedIndex;
            cmbColorize.Items.Clear();
            // The item order none, text, background gives indexes 0, 1 and 2.
            cmbColorize.Items.AddRange(new object[] { Dictionary.getWord("none"), Dictionary.getWord("colorizetext"), Dictionary.getWord("background") });
            cmbColorize.SelectedIndex = selected;
            btnOk.Text = Dictionary.getWord("ok");
            btnCancel.Text = Dictionary.getWord("cancel");
        }
    }
}
