#region

using System;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.UltraDiagram;
using MyMicroBalance.UserInterface.Forms;

#endregion

namespace MyMicroBalance.UserInterface.Options{
    /// <summary>
    /// This class represents the diagram for the YearDiagram.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    public class UltraYearDiagram : Form{
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        private readonly Form1 mainForm;
        private readonly Parameter objParameter;
        private readonly ExceptionHandler exceptionHandler;
        private int selectedYear;
        private readonly Datamodel.Datamodel datamodel;
        private readonly UiDesigner uiDesigner;
        private IContainer components;
        private UltraDiagramBase ultraDiagramBase;
        private Panel panel1;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;
        private Label lblTitle;
        private YearNavigation yearNavigation;

        internal UltraYearDiagram(){
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager{
            get{
                if (resourceMan == null){
                    ResourceManager manager =
                        new ResourceManager("MyMicroBalance.UserInterface.Options.UltraYearDiagram",
                                            typeof (UltraYearDiagram).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture{
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static Bitmap lblTitle_Image{
            get{
                object image = ResourceManager.GetObject("lblTitle.Image", resourceCulture);
                return (Bitmap) image;
            }
        }

        public UltraYearDiagram(Form1 mainForm, Parameter parameter, Datamodel.Datamodel datamodel){
            try{
                this.mainForm = mainForm;
                objParameter = parameter;
                this.datamodel = datamodel;
                exceptionHandler = ExceptionHandler.getInstance();
                uiDesigner = new UiDesigner();

                InitializeComponent();
                ManualInitializeComponent();

                ultraDiagramBase.setToDefault(this.mainForm.styleColors, this.mainForm.styleNumber);

                selectedYear = this.mainForm.getJahr();
                yearNavigation.CurrentYear = selectedYear;
                updateDiagramBySelectedYear(selectedYear);

                // Check if program runs in Demo-Mode
                if (!mainForm.ValidKey){
                    ultraDiagramBase.DeactivateLicenseKeyFunctions();
                }

                updateLanguage();
                ultraDiagramBase.setLanguageToControls();
                colorizeControls();
            } catch (Exception exception){
                exceptionHandler.logException("An error occured in constructor of UltraYearDiagram: " +
                                              exception.ToString());
            }
        }


        private void updateLanguage(){
            Text = Dictionary.getWord("yearoverview");
            yearNavigation.LabelText = Dictionary.getWord("selectyear");
        }

        /// <summary>
        /// Applies the current style parameters to each control of the form.
        /// </summary>
        private void colorizeControls(){
            try{
                Color headerBgColor = mainForm.styleColors.grpxHeaderBgColor[mainForm.styleNumber];
                Color fontColor = mainForm.styleColors.lblForeColorHighContrast[mainForm.styleNumber];

                lblTitle.BackColor = headerBgColor;
                lblTitle.ForeColor = fontColor;

                ultraDiagramBase.paintAllForms(mainForm.styleNumber, mainForm.styleColors);

                yearNavigation.BackColor = headerBgColor;
                yearNavigation.colorizeControl(mainForm.styleColors, objParameter);
            } catch (Exception exception){
                exceptionHandler.logException("An error occured when colorizeControls(): " +
                                              exception.ToString());
            }
        }

        /// <summary>
        /// Updates the diagram on the basis of the given year 
        /// </summary>
        /// <param name="year">Year of that the diagram should be displayed</param>
        public void updateDiagramBySelectedYear(int year){
            lblTitle.Text = "   " + Dictionary.getWord("yearoverview") + " " + year.ToString() + " - " +
                            Dictionary.getWord("diagram");
            ultraDiagramBase.updateControl(new DateTime(year, 1, 1), new DateTime(year, 12, 31));
        }

        /// <summary>
        /// Eventhandler for the YearChange-Event.
        /// </summary>
        private void yearNavigation_OnYearChangeEvent(){
            selectedYear = yearNavigation.CurrentYear;
            updateDiagramBySelectedYear(selectedYear);
        }
        
        #region Hand-Off Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing){
            if (disposing && (components != null)){
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer-Code

        private void InitializeComponent(){
            ComponentResourceManager resources = new ComponentResourceManager(typeof (UltraYearDiagram));
            panel1 = new Panel();
            yearNavigation = new YearNavigation();
            lblTitle = new Label();
            ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            panel1.SuspendLayout();
            ultraPanel1.SuspendLayout();
            SuspendLayout();
            //
            // panel1
            //
            panel1.Controls.Add(yearNavigation);
            panel1.Controls.Add(lblTitle);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(895, 48);
            panel1.TabIndex = 1;
            //
            // yearNavigation
            //
            yearNavigation.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            yearNavigation.BackColor = Color.Transparent;
            yearNavigation.CurrentYear = 2008;
            yearNavigation.LabelText = "Select year:";
            yearNavigation.Location = new Point(583, 6);
            yearNavigation.Name = "yearNavigation";
            yearNavigation.Size = new Size(300, 36);
            yearNavigation.TabIndex = 6;
            yearNavigation.OnYearChangeEvent += yearNavigation_OnYearChangeEvent;
            //
            // lblTitle
            //
            lblTitle.BackColor = Color.White;
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte) (0)));
            lblTitle.ForeColor = SystemColors.GrayText;
            lblTitle.ImageAlign = ContentAlignment.MiddleRight;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(895, 48);
            lblTitle.TabIndex = 5;
            lblTitle.Text = "   Diagramm - Jahresübersicht";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            //
            // ultraPanel1
            //
            ultraPanel1.Dock = DockStyle.Fill;
            ultraPanel1.Location = new Point(0, 48);
            ultraPanel1.Name = "ultraPanel1";
            ultraPanel1.Size = new Size(895, 514);
            ultraPanel1.TabIndex = 2;
            //
            // UltraYearDiagram
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(895, 562);
            Controls.Add(ultraPanel1);
            Controls.Add(panel1);
            Icon = ((Icon) (resources.GetObject("$this.Icon")));
            Name = "UltraYearDiagram";
            Text = "JahresÜbersicht";
            TopMost = true;
            panel1.ResumeLayout(false);
            ultraPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private void ManualInitializeComponent()
        {
            ultraDiagramBase = new UltraDiagramBase(true, objParameter, datamodel, mainForm);
            ultraDiagramBase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ultraDiagramBase.Dock = DockStyle.Fill;
            ultraDiagramBase.Location = new Point(0, 0);
            ultraDiagramBase.Name = "ultraDiagramBase";
            ultraDiagramBase.Size = new Size(777, 447);
            ultraDiagramBase.TabIndex = 0;

            ultraPanel1.ClientArea.Controls.Add(ultraDiagramBase);
        }
    }
}
