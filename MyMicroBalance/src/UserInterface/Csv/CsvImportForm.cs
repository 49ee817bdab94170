/*
 * Runs a three-step import wizard (file selection, preview, final step) by putting one step
 * control at a time into a container panel, while the header, progress indicator and Back, Next
 * and Cancel buttons stay in place. Next and Back both go through ShowStep, which checks each
 * move. Leaving the final step requires its pending edits to be committed. Entering it requires a
 * snapshot from the preview step that the final step accepts. The step controls get this form and
 * read its mainForm and uiDesigner for styling. The window size is restored from the shared
 * parameter object at start and written back on close.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Csv
{
    public class CsvImportForm : MyMicroBalanceForm
    {
        /// <summary>
        /// Public because the step controls read the theme colors and style number through this
        /// reference.
        /// </summary>
        public Form1 mainForm;
        private Datamodel.Datamodel datamodel;
        private ExceptionHandler exceptionHandler;
        private Parameter parameter;
        /// <summary>
        /// Shared with the step controls, which style their own buttons through it.
        /// </summary>
        public UiDesigner uiDesigner;

        /// <summary>
        /// Starts at 1, so the first ShowStep(1) from the constructor does not try to commit
        /// final-step edits. It changes only after a move has fully succeeded.
        /// </summary>
        private int currentStep = 1;
        private System.Windows.Forms.UserControl currentControl;

        private ucStep1_File step1;
        private ucStep2_Preview step2;
        private ucStep3_Final step3;

        #region UI-Designer-Manages

        private IContainer components;
        private Panel pnlWizardStepContainer;
        private ucWizardProgress progressIndicator;
        private RoundedButton btnNext;
        private RoundedButton btnBack;
        private RoundedButton btnCancel;
        private Label lblHeader;

        #endregion

        /// <summary>
        /// InitializeWizardSteps must run before step3.SetColors because it creates the step
        /// controls. No step is in the panel until the closing ShowStep(1).
        /// </summary>
        public CsvImportForm(Form1 mainForm, Datamodel.Datamodel datamodel, Color alternatingBackgroundColor, Color headerColor) : base(mainForm.styleColors.backgroundColor[mainForm.styleNumber])
        {
            this.mainForm = mainForm;
            this.datamodel = datamodel;

            exceptionHandler = ExceptionHandler.getInstance();
            parameter = mainForm.objParameter;
            uiDesigner = new UiDesigner();

            InitializeComponent();

            InitializeWizardSteps();

            step3.SetColors(alternatingBackgroundColor, headerColor);

            SetIndividualSize(parameter.CsvImportFormWidth, parameter.CsvImportFormHeight);

            UpdateLocalization();

            ColorizeUI();

            ShowStep(1);
        }

        #region Wizard

        private void InitializeWizardSteps()
        {

            // ShowStep toggles Back, and Button_EnabledChanged restyles a button whenever its
            // Enabled value changes.
            btnBack.EnabledChanged += new EventHandler(Button_EnabledChanged);
            btnNext.EnabledChanged += new EventHandler(Button_EnabledChanged);

            step1 = new ucStep1_File(this);
            step2 = new ucStep2_Preview(this, parameter);
            step3 = new ucStep3_Final(this, datamodel, mainForm);

            step1.Dock = DockStyle.Fill;
            step2.Dock = DockStyle.Fill;
            step3.Dock = DockStyle.Fill;

            // Only the current step is a child of the panel at any time, so all three steps are
            // disposed here explicitly with the form.
            this.Disposed += (s, e) => {
                step1.Dispose();
                step2.Dispose();
                step3.Dispose();
            };
        }

        /// <summary>
        /// A stored size is used only if both sides reach MinimumSize (800 x 600). For example, a
        /// stored 700 x 650 is ignored and the designer size stays.
        /// </summary>
        private void SetIndividualSize(int width, int height)
        {
            if (width >= this.MinimumSize.Width && height >= this.MinimumSize.Height)
            {
                this.Width = width;
                this.Height = height;
            }
        }

        /// <summary>
        /// Blocks nested ShowStep calls and makes btnNext_Click ignore clicks while a step change
        /// is in progress.
        /// </summary>
        private bool isChangingStep = false;

        public void ShowStep(int step)
        {
            if (isChangingStep || step < 1 || step > 3) return;
            isChangingStep = true;

            try
            {
                // If the final step rejects its pending edits, the wizard stays there. The finally
                // block still clears the guard.
                if (currentStep == 3 && !step3.CommitPendingEdits()) { return; }
                if (step != 2) { step2.CancelPendingPreview(); }

                System.Windows.Forms.UserControl newControl;

                switch (step)
                {
                    case 1:
                        newControl = step1;
                        break;
                    case 2:
                        newControl = step2;
                        step2.UpdateLocalization();
                        step2.SetFilePath(step1.SelectedFilePath);
                        break;
                    default:
                        // Moving to the final step needs a preview snapshot and a successful
                        // PrepareData. If either fails, the current step stays displayed and
                        // currentStep is unchanged.
                        if (!step2.TryGetSnapshot(out CsvPreviewSnapshot snapshot) || !step3.PrepareData(snapshot))
                            return;
                        newControl = step3;
                        break;
                }

                pnlWizardStepContainer.Controls.Clear();

                currentControl = newControl;
                currentStep = step;
                pnlWizardStepContainer.Controls.Add(currentControl);

                // Column sizing runs only after the preview has been added to the panel and
                // docked, so it sees its final width.
                if (step == 2) step2.ResizePreviewColumns();

                if (progressIndicator != null) progressIndicator.ActiveStep = currentStep;

                btnBack.Enabled = (step > 1);
                if (step != 3) ColorizeUI();

                btnNext.Text = Dictionary.getWord(step == 3 ? "importdata" : "next");
                // This must come after the Enabled change above. Enabling Back fires
                // Button_EnabledChanged, whose ColorizeUI call would put the arrow icon back on
                // Next.
                if (step == 3) btnNext.Image = null;

                if (step != 2)
                {
                    if (currentControl is ILocalizableStep localizableControl2)
                        localizableControl2.UpdateLocalization();
                }
            }
            finally
            {
                isChangingStep = false;
            }
        }

        /// <summary>
        /// Enabled buttons get theme colors back through ColorizeUI, which restyles all three
        /// buttons. Disabled ones turn grey. A sender that is not a Button is ignored.
        /// </summary>
        private void Button_EnabledChanged(object sender, EventArgs e)
        {
            if (!(sender is System.Windows.Forms.Button currentButton)) { return; }

            if (currentButton.Enabled)
            {
                ColorizeUI();
            }
            else
            {
                currentButton.BackColor = System.Drawing.Color.LightGray;
                currentButton.ForeColor = System.Drawing.Color.DarkGray;
            }
        }

        #endregion

        #region Main-Buttons

        /// <summary>
        /// On step 1 a file path is required before moving on. On the last step the button starts
        /// the import instead of advancing.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (isChangingStep) { return; }

            if (currentStep < 3)
            {
                if (currentStep == 1 && string.IsNullOrEmpty(step1.SelectedFilePath))
                {
                    MessageBox.Show(Dictionary.getWord("pleaseselectfile"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                ShowStep(currentStep + 1);
            }
            else
            {
                step3.PerformImport();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (currentStep > 1) ShowStep(currentStep - 1);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SaveParameters();
            this.Close();
        }

        #endregion

        #region UI-Manages

        /// <summary>
        /// Only Back and Cancel get their text here, because ShowStep sets the Next text per step.
        /// The header is built from the product name, not taken from the dictionary.
        /// </summary>
        private void UpdateLocalization()
        {
            this.Text = Dictionary.getWord("universalimport");
            btnCancel.Text = Dictionary.getWord("cancel");
            btnBack.Text = Dictionary.getWord("back");
            lblHeader.Text = ConstantSettings.ProductName + " Universal Import";
            //Wizard übernimmt Übersetzungen selbst
        }

        /// <summary>
        /// Uses the white icon set when the theme's button text is white and the dark set
        /// otherwise. The form background is always set to white.
        /// </summary>
        private void ColorizeUI()
        {
            Color grpBgColor = mainForm.styleColors.grpxHeaderBgColor[mainForm.styleNumber];
            Color lblHighContrastColor = mainForm.styleColors.lblForeColorHighContrast[mainForm.styleNumber];
            Color btnBackColor = mainForm.styleColors.btnColor1[mainForm.styleNumber];
            Color btnForeColor = mainForm.styleColors.btnForeColor[mainForm.styleNumber];

            uiDesigner.flatOpacityButton(btnNext, true, btnBackColor, btnForeColor);
            uiDesigner.flatOpacityButton(btnBack, true, btnBackColor, btnForeColor);
            uiDesigner.flatOpacityButton(btnCancel, true, btnBackColor, btnForeColor);

            lblHeader.BackColor = grpBgColor;
            lblHeader.ForeColor = lblHighContrastColor;

            if (progressIndicator != null)
            {
                progressIndicator.ActiveColor = btnBackColor;
            }

            this.BackColor = System.Drawing.Color.White;

            if (mainForm.styleColors.btnForeColor[mainForm.styleNumber].Equals(Color.White))
            {
                btnCancel.Image = Properties.Resources.icons8_fenster_schließen_24w;

                btnBack.Image = Properties.Resources.icons8_eingekreist_links_2_24w;
                btnNext.Image = Properties.Resources.icons8_eingekreist_rechts_2_24w;

            }
            else
            {
                btnCancel.Image = Properties.Resources.icons8_fenster_schließen_24;

                btnBack.Image = Properties.Resources.icons8_eingekreist_links_2_24;
                btnNext.Image = Properties.Resources.icons8_eingekreist_rechts_2_24;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The size is not stored while the window is minimized, because Width and Height then do
        /// not describe the restored window. Failures are logged and not rethrown.
        /// </summary>
        private void SaveParameters()
        {
            try
            {
                //save form-window-size
                if (this.WindowState != FormWindowState.Minimized)
                {
                    parameter.CsvImportFormHeight = this.Height;
                    parameter.CsvImportFormWidth = this.Width;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("Fehler beim Sichern der Import-Parameter: " + ex.ToString());
            }
        }

        /// <summary>
        /// Runs however the form is closed, so preview work stops and preview and size settings are
        /// saved even without the Cancel button.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            step2.CancelPendingPreview();
            step2.SaveCurrentSettings();
            SaveParameters();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// This is the handler that InitializeComponent wires to btnCancel.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            SaveParameters();
            this.Close();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();

            base.Dispose(disposing);
        }

        #region Form-Designer-Managed-Code

        /// <summary>
        /// Designer layout: the header and progress indicator dock to the top, and the step panel
        /// is anchored on all sides so it grows with the window. The texts, colors and images set
        /// here are replaced at run time by UpdateLocalization, ShowStep and ColorizeUI.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CsvImportForm));
            this.progressIndicator = new ucWizardProgress();
            this.pnlWizardStepContainer = new System.Windows.Forms.Panel();
            this.btnNext = new RoundedButton();
            this.btnBack = new RoundedButton();
            this.btnCancel = new RoundedButton();
            this.lblHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressIndicator
            // 
            this.progressIndicator.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))));
            this.progressIndicator.ActiveStep = 1;
            this.progressIndicator.BackColor = System.Drawing.Color.Transparent;
            this.progressIndicator.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressIndicator.Location = new System.Drawing.Point(0, 45);
            this.progressIndicator.Name = "progressIndicator";
            this.progressIndicator.Size = new System.Drawing.Size(784, 80);
            this.progressIndicator.TabIndex = 6;
            // 
            // pnlWizardStepContainer
            // 
            this.pnlWizardStepContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWizardStepContainer.Location = new System.Drawing.Point(12, 166);
            this.pnlWizardStepContainer.Name = "pnlWizardStepContainer";
            this.pnlWizardStepContainer.Size = new System.Drawing.Size(760, 329);
            this.pnlWizardStepContainer.TabIndex = 0;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.BackColor = System.Drawing.Color.Transparent;
            this.btnNext.BorderRadius = 5;
            this.btnNext.ButtonColor = System.Drawing.Color.DarkGray;
            this.btnNext.ButtonHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(159)))), ((int)(((byte)(97)))));
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNext.ForeColor = System.Drawing.Color.White;
            this.btnNext.Image = global::MyMicroBalance.Properties.Resources.icons8_eingekreist_rechts_2_24w;
            this.btnNext.Location = new System.Drawing.Point(622, 510);
            this.btnNext.Name = "btnNext";
            this.btnNext.OriginalBackColor = System.Drawing.Color.DarkGray;
            this.btnNext.Rounding = MyMicroBalance.UserInterface.Csv.RoundingType.RightOnly;
            this.btnNext.Size = new System.Drawing.Size(150, 35);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "Weiter";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.BackColor = System.Drawing.Color.Transparent;
            this.btnBack.BorderRadius = 5;
            this.btnBack.ButtonColor = System.Drawing.Color.DarkGray;
            this.btnBack.ButtonHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(159)))), ((int)(((byte)(97)))));
            this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBack.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.ForeColor = System.Drawing.Color.White;
            this.btnBack.Image = global::MyMicroBalance.Properties.Resources.icons8_eingekreist_links_2_24w;
            this.btnBack.Location = new System.Drawing.Point(466, 510);
            this.btnBack.Name = "btnBack";
            this.btnBack.OriginalBackColor = System.Drawing.Color.DarkGray;
            this.btnBack.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnBack.Rounding = MyMicroBalance.UserInterface.Csv.RoundingType.LeftOnly;
            this.btnBack.Size = new System.Drawing.Size(150, 35);
            this.btnBack.TabIndex = 3;
            this.btnBack.Text = "Zurück";
            this.btnBack.UseVisualStyleBackColor = false;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BorderRadius = 5;
            this.btnCancel.ButtonColor = System.Drawing.Color.DarkGray;
            this.btnCancel.ButtonHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(159)))), ((int)(((byte)(97)))));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Image = global::MyMicroBalance.Properties.Resources.icons8_fenster_schließen_24w;
            this.btnCancel.Location = new System.Drawing.Point(12, 510);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.OriginalBackColor = System.Drawing.Color.DarkGray;
            this.btnCancel.Rounding = MyMicroBalance.UserInterface.Csv.RoundingType.All;
            this.btnCancel.Size = new System.Drawing.Size(150, 35);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click_1);
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(784, 45);
            this.lblHeader.TabIndex = 5;
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CsvImportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.progressIndicator);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.pnlWizardStepContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "CsvImportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
