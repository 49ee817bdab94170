/*
 * Provides the first wizard step, where the user picks the import file either through an open-file
 * dialog or by dropping files onto the control. Both routes end in SetFilePath, which stores the
 * path in SelectedFilePath and shows it in a read-only text box. CsvImportForm reads that property
 * when advancing and will not leave this step while it is empty. Button colors and icons come from
 * the parent form's theme.
 */
using MyMicroBalance.Function.Error;
using MyMicroBalance.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Csv
{
    public class ucStep1_File : UserControl, ILocalizableStep
    {
        private CsvImportForm parent;
        private ExceptionHandler exceptionHandler;

        public string SelectedFilePath { get; private set; }

        /// <summary>
        /// exceptionHandler is assigned first and parent before ColorizeUI, because ColorizeUI
        /// reads the theme through parent and logs failures through the handler.
        /// </summary>
        public ucStep1_File(CsvImportForm parent)
        {
            exceptionHandler = ExceptionHandler.getInstance();

            InitializeComponent();
            this.parent = parent;
            this.AllowDrop = true;
            // Only file drops get the Copy effect. Other data keeps the default effect of None, so
            // DragDrop is not raised for it.
            this.DragEnter += (s, e) => {
                if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
            };
            this.DragDrop += new DragEventHandler(UcStep1_File_DragDrop);

            ColorizeUI();
        }

        /// <summary>
        /// White theme text selects the white folder icon and any other color selects the dark one.
        /// Errors are logged and the designer appearance stays.
        /// </summary>
        private void ColorizeUI()
        {
            try
            {
                Color grpBgColor = parent.mainForm.styleColors.grpxHeaderBgColor[parent.mainForm.styleNumber];
                Color lblHighContrastColor = parent.mainForm.styleColors.lblForeColorHighContrast[parent.mainForm.styleNumber];
                Color btnBackColor = parent.mainForm.styleColors.btnColor1[parent.mainForm.styleNumber];
                Color btnForeColor = parent.mainForm.styleColors.btnForeColor[parent.mainForm.styleNumber];

                parent.uiDesigner.flatOpacityButton(btnChooseFile, true, btnBackColor, btnForeColor);

                if (parent.mainForm.styleColors.btnForeColor[parent.mainForm.styleNumber].Equals(Color.White))
                {
                    btnChooseFile.Image = Properties.Resources.icons8_ordner_öffnen_24w;
                }
                else
                {
                    btnChooseFile.Image = Properties.Resources.icons8_ordner_öffnen_24;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when ColorizeUI: " + ex.ToString());
            }
        }

        #region Files

        /// <summary>
        /// Only the first of several dropped files is used, and its type is not checked. An empty
        /// list keeps the previous path.
        /// </summary>
        private void UcStep1_File_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files.Length > 0) SetFilePath(files[0]);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when UcStep1_File_DragDrop: " + ex.ToString());
            }
        }

        /// <summary>
        /// Cancelling the dialog keeps the previously selected path.
        /// </summary>
        private void btnChooseFile_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog sfd = new OpenFileDialog())
                {
                    sfd.Title = Dictionary.getWord("selectfileDD");
                    sfd.Filter = Dictionary.getWord("uiffiledialogfilter");
                    if (sfd.ShowDialog() == DialogResult.OK) SetFilePath(sfd.FileName);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when btnChooseFile_Click: " + ex.ToString());
            }
        }

        /// <summary>
        /// The path is not validated here; the wizard passes it on to the preview step as is.
        /// </summary>
        private void SetFilePath(string path)
        {
            SelectedFilePath = path;
            txtFileName.Text = path;
        }
        #endregion

        #region LanguageManagement

        /// <summary>
        /// The constructor does not call this. The wizard calls it through ILocalizableStep each
        /// time this step is shown, replacing the German designer texts.
        /// </summary>
        public void UpdateLocalization()
        {
            try
            {
                lblHeaderTitle.Text = Dictionary.getWord("import-step1-source");
                lblChooseFile.Text = Dictionary.getWord("import-choose-file");
                lblDragDropHint.Text = Dictionary.getWord("import-dragdrop-area");
                btnChooseFile.Text = Dictionary.getWord("import-step-select-file");
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when UpdateLocalization: " + ex.ToString());
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();

            base.Dispose(disposing);
        }

        #region FormDesignerManagedCode

        private IContainer components;
        private Label lblHeaderTitle;
        private Label lblChooseFile;
        private TextBox txtFileName;
        private RoundedButton btnChooseFile;
        private Label lblDragDropHint;

        /// <summary>
        /// Designer layout: the text box stretches with the control's width while the button stays
        /// on the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHeaderTitle = new System.Windows.Forms.Label();
            this.lblChooseFile = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnChooseFile = new RoundedButton();
            this.lblDragDropHint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblHeaderTitle
            // 
            this.lblHeaderTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.lblHeaderTitle.Location = new System.Drawing.Point(3, 0);
            this.lblHeaderTitle.Name = "lblHeaderTitle";
            this.lblHeaderTitle.Size = new System.Drawing.Size(400, 30);
            this.lblHeaderTitle.TabIndex = 4;
            this.lblHeaderTitle.Text = "Schritt 1";
            // 
            // lblChooseFile
            // 
            this.lblChooseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChooseFile.Location = new System.Drawing.Point(4, 50);
            this.lblChooseFile.Name = "lblChooseFile";
            this.lblChooseFile.Size = new System.Drawing.Size(393, 35);
            this.lblChooseFile.TabIndex = 3;
            this.lblChooseFile.Text = "Wählen Sie hier die zu importierende Datei oder ziehen Sie diese ganz einfach von Ihrem Computer in dieses Fenster.";
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(3, 88);
            this.txtFileName.Multiline = true;
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(226, 34);
            this.txtFileName.TabIndex = 2;
            // 
            // btnChooseFile
            // 
            this.btnChooseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseFile.BackColor = System.Drawing.Color.Transparent;
            this.btnChooseFile.BorderRadius = 5;
            this.btnChooseFile.ButtonColor = System.Drawing.Color.DarkGray;
            this.btnChooseFile.ButtonHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(159)))), ((int)(((byte)(97)))));
            this.btnChooseFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChooseFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnChooseFile.ForeColor = System.Drawing.Color.White;
            this.btnChooseFile.Image = global::MyMicroBalance.Properties.Resources.icons8_ordner_öffnen_24w;
            this.btnChooseFile.Location = new System.Drawing.Point(235, 88);
            this.btnChooseFile.Name = "btnChooseFile";
            this.btnChooseFile.OriginalBackColor = System.Drawing.Color.DarkGray;
            this.btnChooseFile.Rounding = MyMicroBalance.UserInterface.Csv.RoundingType.All;
            this.btnChooseFile.Size = new System.Drawing.Size(162, 34);
            this.btnChooseFile.TabIndex = 1;
            this.btnChooseFile.Text = "Datei wählen...";
            this.btnChooseFile.UseVisualStyleBackColor = false;
            this.btnChooseFile.Click += new System.EventHandler(this.btnChooseFile_Click);
            // 
            // lblDragDropHint
            // 
            this.lblDragDropHint.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDragDropHint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDragDropHint.Location = new System.Drawing.Point(3, 125);
            this.lblDragDropHint.Name = "lblDragDropHint";
            this.lblDragDropHint.Size = new System.Drawing.Size(394, 104);
            this.lblDragDropHint.TabIndex = 0;
            this.lblDragDropHint.Text = "Drag & Drop Bereich";
            this.lblDragDropHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucStep1_File
            // 
            this.Controls.Add(this.lblDragDropHint);
            this.Controls.Add(this.btnChooseFile);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.lblChooseFile);
            this.Controls.Add(this.lblHeaderTitle);
            this.Name = "ucStep1_File";
            this.Size = new System.Drawing.Size(400, 229);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
