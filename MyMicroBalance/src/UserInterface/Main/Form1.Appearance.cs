/*
 * Applies the chosen color style to the main window, saves and restores the window's size and
 * position, lays out the main controls, and opens child dialogs. paintAllForms reads the style
 * index from the parameter object. It uses that index on every per-style color array in
 * styleColors, passes the index and color table on to the balance view and the diagram, and then
 * refreshes the assistant, the list views and the default graph. Size_Changed and Form1_Move write
 * the window geometry into the parameter object, and setMainFormSize reads it back at restore
 * time. Child dialogs share one pattern: if the form monitor can show an existing instance it is
 * reused, otherwise a new one is created and registered with the monitor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;


using MyMicroBalance.UserInterface.Password;
using MyMicroBalance.UserInterface.Options;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface;
using MyMicroBalance.UserInterface.Options.ColumnPropertyManagement;

using MyMicroBalance.UserInterface.AIAssistant;
using MyMicroBalance.Function;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.Function.Diagram;




namespace MyMicroBalance.UserInterface.Main {
    /// <summary>
    /// Hauptfenster der Haushaltsbuchanwendung, jeglicher Aufruf einer Oberfläche erfolgt über diese Klasse
    /// </summary>
    public partial class Form1 : MyMicroBalanceForm {

        

        #region "PaintStuff"


        /// <summary>
        /// Malt alle Formulare neu
        /// </summary>
        public void paintAllForms() {
            // The whole repaint runs inside one try block. If any step throws, for example because
            // the style index is past the end of a color array, the error is logged and every
            // later step is skipped.
            try {

                // The index is stored in a field so every lookup below and both sub-views work
                // from the same style. It must be a valid index into every styleColors array used
                // here.
                styleNumber = objParameter.getStyleNumber();

                #region "colorSetings"
                Color btnMenuColor1 = styleColors.btnMenuColor1[this.styleNumber];
                Color btnMenuColor2 = styleColors.btnMenuColor2[this.styleNumber];

                Color btnColor1 = styleColors.btnColor1[this.styleNumber];
                Color btnColor2 = styleColors.btnColor2[this.styleNumber];

                Color lblColor1 = styleColors.lblColor1[this.styleNumber];
                Color lblColor2 = styleColors.lblColor2[this.styleNumber];

                Color upColor1 = styleColors.upColor1[this.styleNumber];
                Color upColor2 = styleColors.upColor2[this.styleNumber];

                Color divColor1 = styleColors.divColor1[this.styleNumber];
                Color divColor2 = styleColors.divColor2[this.styleNumber];

                // menuColor is used further down as the background of label30. listViewColor is
                // kept in a field because the list views read it after this method.
                Color menuColor = styleColors.menuBack[this.styleNumber];
                listViewColor = styleColors.listViewBack[this.styleNumber];
                #endregion

                // The alternate row color is set on the balance view before that view repaints
                // itself with the same style index and color table.
                mainBalanceViewBase.ultraGrid_AlternateRowColor = listViewColor;
                mainBalanceViewBase.paintAllForms(styleNumber, styleColors);

                #region "Button"

                // button1 is styled with the style's button colors and then styled again with a
                // fixed color pair that does not depend on the style number. button2 gets the same
                // treatment with its own fixed pair.
                uiDesigner.flatOpacityButton(button1, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button1, false, Color.FromArgb(209, 247, 225),
                     Color.FromArgb(34, 153, 84));

                uiDesigner.flatOpacityButton(button2, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button2, false, Color.FromArgb(255, 230, 230), Color.FromArgb(203, 67, 53));

                uiDesigner.flatOpacityButton(button3, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button4, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button5, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button6, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button7, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                #endregion

                // The icon set follows the button foreground color. A white foreground selects the
                // icon variants ending in "w" and white logo text; any other color selects the
                // dark icons, the plain logo and gray text. Color.Equals also compares whether a
                // color is a named known color, so a white built with Color.FromArgb does not
                // equal Color.White and takes the else branch.
                if (styleColors.btnForeColor[this.styleNumber].Equals(Color.White)) {
                    button1.Image = MyMicroBalance.Properties.Resources.icons8_add_new_32w;
                    button2.Image = MyMicroBalance.Properties.Resources.icons8_reduce_32w;
                    button7.Image = MyMicroBalance.Properties.Resources.icons8_eigenschaft_bearbeiten_32w;
                    button5.Image = MyMicroBalance.Properties.Resources.icons8_muell_32w;
                    button4.Image = MyMicroBalance.Properties.Resources.icons8_calculator_32w;
                    button6.Image = MyMicroBalance.Properties.Resources.icons8_speichern_32w;
                    button3.Image = MyMicroBalance.Properties.Resources.icons8_shutdown_32w;
                    label11.Image = MyMicroBalance.Properties.Resources.MyMicroBalance_Logo_2011_trans_small_w;
                    label11.ForeColor = Color.White;
                } else {
                    button1.Image = MyMicroBalance.Properties.Resources.icons8_add_new_32;
                    button2.Image = MyMicroBalance.Properties.Resources.icons8_reduce_32;
                    button7.Image = MyMicroBalance.Properties.Resources.icons8_eigenschaft_bearbeiten_32;
                    button5.Image = MyMicroBalance.Properties.Resources.icons8_muell_32;
                    button4.Image = MyMicroBalance.Properties.Resources.icons8_calculator_32;
                    button6.Image = MyMicroBalance.Properties.Resources.icons8_speichern_32;
                    button3.Image = MyMicroBalance.Properties.Resources.icons8_shutdown_32;
                    label11.Image = MyMicroBalance.Properties.Resources.MyMicroBalance_Logo;
                    label11.ForeColor = Color.Gray;
                }

                // The menu group box header takes the same header background that the group boxes
                // below use.
                ultraExpandableMenuGroupBox.HeaderAppearance.BackColor = styleColors.grpxHeaderBgColor[this.styleNumber];

                uiDesigner.flatOpacityButton(button10, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button11, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button20, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button21, false, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);



                #region "Diagram"

                // The diagram view is repainted only if it exists. The print buttons and group
                // boxes on the diagram tab are styled whether or not it does.
                if (ultraDiagramBase1 != null) {
                    ultraDiagramBase1.paintAllForms(styleNumber, styleColors);
                }


                uiDesigner.flatOpacityButton(buttonCategoryStatsPrint, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(buttonCategoryStatsPrintPrev, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(buttonTopTenPrintPrev, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(buttonTopTenPrint, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);


                uiDesigner.flatOpacityButton(button12, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button13, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button16, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button19, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(groupBox23, true, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(groupBox28, true, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(grpBxSelectDiagramType, true, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(grpBxDiagramOptions, true, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);
                #endregion

                #region "Statistic"

                uiDesigner.flatSolidInfragisticsGroupBox(groupBoxCategoryStatistics, false, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(groupBoxTopTenExpenses, false, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(groupBoxTopTenReceipts, false, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);
                #endregion


                #region "Label"
                // label5 is flat-styled and then given a fixed background that does not follow the
                // style. label30 takes the style's menu background.
                uiDesigner.flatOpacityLabel(label5);
                label5.BackColor = Color.WhiteSmoke;
                label30.BackColor = menuColor;
                #endregion

                #region "Searchtab"

                uiDesigner.flatSolidInfragisticsGroupBox(groupBox14, false, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(groupBox13, false, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(groupBox19, true, styleColors.lblForeColorHighContrast[this.styleNumber], true, styleColors.grpxHeaderBgColor[this.styleNumber]);
                uiDesigner.flatSolidInfragisticsGroupBox(groupBox20, true, styleColors.lblForeColorHighContrast[this.styleNumber], true, styleColors.grpxHeaderBgColor[this.styleNumber]);

                uiDesigner.flatSolidInfragisticsGroupBox(groupBox27, true, styleColors.lblForeColorHighContrast[this.styleNumber], true, styleColors.grpxHeaderBgColor[this.styleNumber]);

                uiDesigner.flatOpacityExpandalbeGroupBox(ultraExpandableMenuGroupBox, false, styleColors.lblForeColorHighContrast[this.styleNumber], false, styleColors.grpxHeaderBgColor[this.styleNumber]);

                uiDesigner.flatOpacityButton(button8, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(button9, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(btnSearchPrint, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(btnSearchPrintPreview, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                uiDesigner.flatOpacityButton(btnSearchCsvExport, true, styleColors.btnColor1[this.styleNumber], styleColors.btnForeColor[this.styleNumber]);
                #endregion

                #region "Parameterform"
                uiDesigner.flatOpacityGroupBox(groupBox4, styleColors.grpxHeaderBgColor[this.styleNumber], styleColors.lblForeColorHighContrast[this.styleNumber]);
                uiDesigner.flatOpacityGroupBox(groupBox5, styleColors.grpxHeaderBgColor[this.styleNumber], styleColors.lblForeColorHighContrast[this.styleNumber]);
                uiDesigner.flatOpacityGroupBox(groupBox6, styleColors.grpxHeaderBgColor[this.styleNumber], styleColors.lblForeColorHighContrast[this.styleNumber]);
                uiDesigner.flatOpacityGroupBox(groupBox7, styleColors.grpxHeaderBgColor[this.styleNumber], styleColors.lblForeColorHighContrast[this.styleNumber]);
                uiDesigner.flatOpacityGroupBox(groupBox10, styleColors.grpxHeaderBgColor[this.styleNumber], styleColors.lblForeColorHighContrast[this.styleNumber]); 
                
                // label1 is colored like a button, using the button background and foreground of
                // the current style.
                label1.BackColor = styleColors.btnColor1[this.styleNumber];
                label1.ForeColor = styleColors.btnForeColor[this.styleNumber];
                #endregion

                #region "Toolbar"
                uiDesigner.flatOpacityLabel(toolbarDivider);
                uiDesigner.flatOpacityLabel(toolbarDivider2);
                uiDesigner.flatOpacityLabel(toolbarDivider3);
                uiDesigner.flatOpacityLabel(toolbarDivider4);
                uiDesigner.flatOpacityLabel(toolbarDivider5);
                uiDesigner.flatOpacityLabel(toolbarDivider6);
                #endregion

                // The progress bar keeps a fixed background. The form itself takes the group box
                // header color, so it shows through wherever no control covers it.
                singletonProgressBar.BackColor = Color.WhiteSmoke;
                this.BackColor = styleColors.grpxHeaderBgColor[this.styleNumber];
                    
                //AIAssistantView
                aiAssistantTabContentControl.updateUi();
                updateIncomeOutcomeListViews(false);


                graphDefault();
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when paintAllForms(): " + e.ToString()); }
        }



        /// <summary>
        /// Creates a bitmap the size of the label, fills it with a Lavender-to-WhiteSmoke gradient
        /// and sets it as the label's background image. The flag picks a vertical or horizontal
        /// gradient. The brush is stored in the buttonBrush field, which each call overwrites. A
        /// label with zero width or height makes the Bitmap constructor throw ArgumentException,
        /// and that exception goes to the caller.
        /// </summary>
        public void paintOnDivider(Label btn, bool vertical) {
            Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);

            Bitmap bit = new Bitmap(btn.Width, btn.Height);
            Graphics g = Graphics.FromImage(bit);
            LinearGradientMode r;
            if (vertical) { r = LinearGradientMode.Vertical; } else { r = LinearGradientMode.Horizontal; }

            this.buttonBrush = new LinearGradientBrush(rect, Color.Lavender, Color.WhiteSmoke, r);

            g.FillRectangle(buttonBrush, rect);
            btn.BackgroundImage = bit;
        }

        /// <summary>
        /// Works like paintOnDivider but uses a WhiteSmoke-to-Blue gradient. It also overwrites the
        /// shared buttonBrush field.
        /// </summary>
        public void paintOnUpper(Label btn, bool vertical) {
            Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);

            Bitmap bit = new Bitmap(btn.Width, btn.Height);
            Graphics g = Graphics.FromImage(bit);
            LinearGradientMode r;
            if (vertical) { r = LinearGradientMode.Vertical; } else { r = LinearGradientMode.Horizontal; }

            this.buttonBrush = new LinearGradientBrush(rect, Color.WhiteSmoke, Color.Blue, r);

            g.FillRectangle(buttonBrush, rect);
            btn.BackgroundImage = bit;
        }
        #endregion

        #region "create Forms"

        /// <summary>
        /// Beendet Werbethread und Synchronisation und schließt das Hauptfenster,
        /// ohne das manuelle Speichern von veränderten Parametern
        /// </summary>
        public void closeWithoutSaving() {

            // Proceeds only when checkSyncAndDontAbortDialog returns false. In that case it stops
            // the advertising thread if it is still running, aborts any synchronization, and
            // closes the form. Otherwise the method does nothing.
            try {
                if (checkSyncAndDontAbortDialog() == false) {
                    if (advertisingThread != null && advertisingThread.IsAlive) {
                        advertisingThread.Abort();
                    }
                    if (mmbmSynchronizer != null) {
                        mmbmSynchronizer.abortSync();
                    }

                    // dontExit is reset before Close(). Close raises the closing events
                    // synchronously, so this value is already set when they run.
                    dontExit = false;
                    Close();
                }
            } catch (Exception e) { exceptionHandler.logException("An error occured when closeWithoutSaving(): " + e.ToString()); }
        }
        #endregion

        /// <summary>
        /// Registriert Größenänderung der Form und passt UI an
        /// </summary>
        private void Size_Changed(object sender, EventArgs e) {
            // Nothing is recorded while the window is minimized. This keeps the reduced size and
            // off-screen position that a minimized window reports out of the saved parameters.
            try {
                if (this.WindowState != FormWindowState.Minimized) {
                    // The diagram is redrawn for the new size only when its tab is the selected
                    // one. Other tabs skip that work.
                    if (tabControl1.SelectedTab == tabPageDefaultDiagram) {
                        paintDiagram();
                    }
                    setAdvertiseWindowPos();
                    // The two top-ten group boxes on the top-ten tab get their widths recalculated
                    // for the new window size.
                    this.recalculateGroupBoxesWidth(this.groupBoxTopTenReceipts, this.groupBoxTopTenExpenses, this.tabPageTopTen);
                    // Size, state and position are written to the parameter object.
                    // setMainFormSize reads these same five values to restore the window later.
                    objParameter.MainFormHeight = this.Size.Height;
                    objParameter.MainFormWidth = this.Size.Width;
                    objParameter.MainWindowFormState = this.WindowState;

                    objParameter.MainFormX = this.Left;
                    objParameter.MainFormY = this.Top;
                }
            }
            catch (Exception o) { exceptionHandler.logException("An error occured when size changed: " + o.ToString()); }
        }

        private void Got_Focus(object sender, EventArgs e) {
        }

        private void Lost_Focus(object sender, EventArgs e) {
        }

        #region "Footer Tabcontrol"
        /// <summary>
        /// Sets both the footer picker and the balance view's "show until" picker to the last day
        /// of the given month in the selected year. For month 4, DaysInMonth returns 30, so both
        /// pickers show day 30.
        /// </summary>
        private void setDateTimePickerSaldo(int month) {

            DateTimePicker showUntilPicker = mainBalanceViewBase.DTP_ShowUntil;

            // When the selected year is not positive, both pickers are left unchanged. The month
            // must be between 1 and 12, or DaysInMonth and the DateTime constructor throw
            // ArgumentOutOfRangeException; this method has no try block.
            if (getJahr() > 0) {


                // If the balance is shown only up to today and the requested month and year are
                // the current ones, both pickers take the current moment instead of the end of the
                // month, and the method returns early.
                if (mainBalanceViewBase.ShowBalanceTillToday) {
                    if (DateTime.Now.Month == month) {
                        if (DateTime.Now.Year == this.getJahr()) {

                            dateTimePicker3.Value = DateTime.Now;
                            showUntilPicker.Value = DateTime.Now;
                            return;
                        }
                    }
                }
                dateTimePicker3.Value = new DateTime(this.getJahr(), month, DateTime.DaysInMonth(this.getJahr(), month));
                showUntilPicker.Value = new DateTime(this.getJahr(), month, DateTime.DaysInMonth(this.getJahr(), month));
            }
        }


        /// <summary>
        /// When the footer picker changes, its year (as a string) and its month are pushed into the
        /// form's selected year and month. Any failure is logged.
        /// </summary>
        private void dateTimePicker3_ValueChanged(object sender, EventArgs e) {

            try {
                setJahr(dateTimePicker3.Value.Year.ToString());

                setSelectedMonth(dateTimePicker3.Value.Month);
            }
            catch (Exception a) { exceptionHandler.logException("An error occured when dateTimePicker3 value has changed: " + a.ToString()); }
        }
        #endregion

        private void button14_Click(object sender, EventArgs e) {
        }



        /// <summary>
        /// Places the advertising picture so its right edge sits one pixel inside the tab control's
        /// right edge. The expression simplifies to tabX + tabWidth - pictureWidth - 1; with the
        /// tab control at x 200, 800 wide, and a picture 344 wide, x becomes 655. The vertical
        /// position is not changed. The box is then set to 344 by 80, and the width used above is
        /// the one the box had before this resize.
        /// </summary>
        public void setAdvertiseWindowPos() {

            int height = 80;
            int width = 344;


            pictureBox1.Location = new Point(this.FormularSize.Width - pictureBox1.Size.Width -
                (this.FormularSize.Width - tabControl1.Size.Width - tabControl1.Location.X) - 1, pictureBox1.Location.Y); ;

            this.pictureBox1.Size = new Size(width, height);

        }

        public string giveMeThisOne() {
            return this.thisOne;
        }
        public void setThisOne(String s) {
            this.thisOne = s;

        }
        /// <summary>
        /// If the monitor can show an existing change-password form, nothing else happens.
        /// Otherwise a new form is created and registered so later calls reuse it.
        /// </summary>
        public void openChangePasswordForm() {
            if (!formMonitor.showChildFormIfExsist(this.changePass)) {
                this.changePass = new ChangePassword(this, this.datamodel);
                formMonitor.addChildForm(this.changePass);
            }
        }
        /// <summary>
        /// Closes every child form that was registered with the form monitor.
        /// </summary>
        private void closeAllActiveForms() {

            formMonitor.closesAllChildForms();

        }

        /// <summary>
        /// Saves panel1's background image to a file chosen in a save dialog that offers only the
        /// *.bmp filter. The image is cast to Bitmap, so the panel's background image must be a
        /// Bitmap when the user confirms.
        /// </summary>
        private void button16_Click(object sender, EventArgs e) {


            SaveFileDialog savefile = new SaveFileDialog();
            savefile.Title = SOLVARA.Languages.Dictionary.getWord("saveas");

            savefile.RestoreDirectory = true;
            savefile.Filter = "(*.bmp)|*.bmp";//DateiFilter
            savefile.FilterIndex = 2;

            if (savefile.ShowDialog() == DialogResult.OK) {

                Bitmap panelImage = (Bitmap)this.panel1.BackgroundImage;
                panelImage.Save(savefile.FileName);


            }

            // The dialog is disposed whether the user confirmed or cancelled.
            savefile.Dispose();




        }

        /// <summary>
        /// Opens the current advertising link with the shell. Any exception, for example from a
        /// missing or unset link, is ignored without logging.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e) {
            try {
                System.Diagnostics.Process.Start(this.advertiseLink);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Setzt Werbebild und Link, auch aus einem anderen Thread
        /// </summary>
        public void setAdvertising(Image img, String link) {

            // Does anything only while the picture box is visible and the advertising thread is
            // alive. When called from another thread, the method calls itself again through
            // Invoke, which blocks the caller until the UI thread has run it and repeats both
            // checks there. If no thread has been set yet, IsAlive throws and the error is logged.
            // This means setAdvertisingThread has to be called before any image can appear.
            try {
                if (pictureBox1.Visible && this.advertisingThread.IsAlive) {
                    if (pictureBox1.InvokeRequired) {
                        object[] o = { img, link };
                        pictureBox1.Invoke(new setAdvertisingDelegate(setAdvertising), o);
                    } else {
                        pictureBox1.Image = img;
                        this.advertiseLink = link;
                    }
                }
            }
            catch (Exception c) {
                exceptionHandler.logException("An error occured when setting an advertising img to pic box1: " + c.ToString());
            }

        }


        /// <summary>
        /// Returns true unless the runtime version text starts with "1.0". Any exception while
        /// reading the version leaves the result false.
        /// </summary>
        public bool checkForNewEnvironmentVersion() {
            bool returnVal = false;
            try {
                if (!Environment.Version.ToString().StartsWith("1.0")) {
                    returnVal = true;
                }
            }
            catch (Exception) { }
            return returnVal;
        }

        /// <summary>
        /// Uses the shared reuse-or-create pattern for the currency form. Any exception is
        /// swallowed without logging.
        /// </summary>
        public void openCurrencyForm() {
            try {
                if (!formMonitor.showChildFormIfExsist(this.c)) {
                    this.c = new Currency(this, objParameter, datamodel);
                    formMonitor.addChildForm(this.c);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the shared reuse-or-create pattern for the account management form and logs
        /// failures.
        /// </summary>
        public void openAccountManagementForm() {
            try {
                if (!formMonitor.showChildFormIfExsist(this.accountManagementForm)) {
                    this.accountManagementForm = new AccountManagementForm(this, objParameter, datamodel);
                    formMonitor.addChildForm(this.accountManagementForm);
                }
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when opening the account managment form: " + e.ToString()); }
        }

        /// <summary>
        /// The license input form is built with the advertising controller as well as the parameter
        /// object.
        /// </summary>
        public void openLicenseInputForm() {
            try {
                if (!formMonitor.showChildFormIfExsist(this.licenseInputForm)) {
                    this.licenseInputForm = new LicenseInputForm(this, this.advertisingControler, objParameter);
                    formMonitor.addChildForm(this.licenseInputForm);
                }
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when opening the license input form: " + e.ToString()); }
        }


        /// <summary>
        /// Unlike the other openers, a newly created test license form is shown modally, so this
        /// call blocks until the form is closed. An existing instance is only shown through the
        /// monitor and does not block.
        /// </summary>
        public void openTestLicenseForm() {
            try {
                if (!formMonitor.showChildFormIfExsist(this.testLicenseForm)) {
                    this.testLicenseForm = new MyMicroBalance.UserInterface.StartUp.TestLicenseMessageForm(datamodel, this);
                    formMonitor.addChildForm(this.testLicenseForm);

                    this.testLicenseForm.ShowDialog();
                }
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when opening the license input form: " + e.ToString()); }
        }

        /// <summary>
        /// Stores the thread that setAdvertising checks with IsAlive before it updates the picture
        /// box.
        /// </summary>
        public void setAdvertisingThread(Thread thread) {
            try {
                this.advertisingThread = thread;
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when setting the advertising thread: " + e.ToString()); }
        }

        /// <summary>
        /// Uses the shared reuse-or-create pattern for the column property management form.
        /// </summary>
        public void openColumnPropertyManagementForm() {
            try {
                if (!formMonitor.showChildFormIfExsist(this.columnPropertyManagementForm)) {
                    this.columnPropertyManagementForm = new ColumnPropertyManagementForm(this, datamodel);
                    formMonitor.addChildForm(this.columnPropertyManagementForm);
                }
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when opening the column property managment form: " + e.ToString()); }
        }

        /// <summary>
        /// Writes the first currency symbol into the four currency labels and reruns the default
        /// search. Tooltips are turned off when the second symbol is the exact text "Keine
        /// Zweitwährung". They are not turned back on here; the MouseMove handlers re-enable them.
        /// </summary>
        public void setNewCurrency() {
            label20.Text = objParameter.getFirstSymbol();
            label22.Text = objParameter.getFirstSymbol();
            label13.Text = objParameter.getFirstSymbol();
            label15.Text = objParameter.getFirstSymbol();
            defaultSearch();
            if (objParameter.getSecondSymbol().Equals("Keine Zweitwährung")) {
                toolTip1.Active = false;
            }
        }

        /// <summary>
        /// Currency tooltips are handled only when a second currency is configured. The tooltip
        /// text is rebuilt only when the pointer reaches a different item, so moving within the
        /// same item costs nothing. An empty spot or an item with fewer than two subitems turns the
        /// tooltip off.
        /// </summary>
        private void listView_MouseMove(object sender, MouseEventArgs e) {
            if (!objParameter.getSecondSymbol().Equals("Keine Zweitwährung")) {
                try {
                    var listView = (ListView)sender;
                    ListViewItem item = listView.GetItemAt(e.X, e.Y);

                    if (item == null || item.SubItems.Count < 2) {
                        toolTip1.Active = false;
                    } else if (item != _lastItem) {
                        toolTip1.Active = true;
                        item.ToolTipText = ToolTipCreator.createCurrencyToolTip(item, datamodel);
                    }

                    // The last item is recorded even when it is null. Moving from empty space back
                    // onto the same item therefore rebuilds and re-activates its tooltip.
                    _lastItem = item;
                    _lastListView = listView;
                } catch (Exception ex) {
                    exceptionHandler.logException("An error occured while mouse moves over a ListView: " + ex.ToString());
                }
            }
        }
        /// <summary>
        /// Works like listView_MouseMove but for labels, and attaches the tooltip with SetToolTip.
        /// The null branch is taken only when the sender is null, because casting null to Label
        /// gives null. A sender of another type throws, and the error is logged.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e) {
            if (!objParameter.getSecondSymbol().Equals("Keine Zweitwährung")) {
                try {
                    var label = (Label)sender;

                    if (label == null) {
                        toolTip1.Active = false;
                    } else if (label != _lastCurrencyLbl) {
                        toolTip1.Active = true;
                        toolTip1.SetToolTip(label, ToolTipCreator.createCurrencyToolTip(label, datamodel));
                    }

                    _lastCurrencyLbl = label;
                } catch (Exception ex) {
                    exceptionHandler.logException("An error occured while mouse moves over a Label: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Export form that shows export options.
        /// </summary>
        public void exportFile() {
            
            // Uses the shared reuse-or-create pattern for the export form and logs failures.
            try {
                if (!formMonitor.showChildFormIfExsist(this.exportForm)) {
                    this.exportForm = new ExportForm(datamodel, this);
                    formMonitor.addChildForm(this.exportForm);
                }
            }
            catch (Exception ex) { exceptionHandler.logException("Error while opening ExportForm: " + ex.ToString()); }
        }

        private void setMainFormSize() {
            // Both handlers are detached while the saved state is applied, because changing
            // WindowState and Size raises SizeChanged and Move, and those handlers would
            // write half-restored values back into the parameters. They are attached again at the
            // end, but only if nothing in between throws.
            try {
                this.SizeChanged -= new System.EventHandler(this.Size_Changed);
                this.Move -= new System.EventHandler(this.Form1_Move);




                //Maximieren
                if (this.objParameter.MainWindowFormState == FormWindowState.Maximized || this.objParameter.MainWindowFormState == FormWindowState.Minimized) {
                    this.WindowState = FormWindowState.Maximized;
                }
                //Wenn noch nie maximiert wurde
                else if (this.objParameter.MainFormWidth == 0 || this.objParameter.MainFormHeight == 0) {
                    this.WindowState = FormWindowState.Maximized;
                } else //Wiederherstellen
                  {
                    // A saved size equal to the primary monitor's maximized window size is treated
                    // as maximized rather than restored as a normal window of that size.
                    if (SystemInformation.PrimaryMonitorMaximizedWindowSize.Width == this.objParameter.MainFormWidth && SystemInformation.PrimaryMonitorMaximizedWindowSize.Height == this.objParameter.MainFormHeight) {
                        this.WindowState = FormWindowState.Maximized;
                    } else {
                        // The saved size is applied only if it is at least the form's minimum size
                        // in both directions. Otherwise the window keeps its current size and
                        // state.
                        if (this.MinimumSize.Height <= this.objParameter.MainFormHeight && this.MinimumSize.Width <= this.objParameter.MainFormWidth) {

                            this.WindowState = FormWindowState.Normal;
                            this.Size = new System.Drawing.Size(objParameter.MainFormWidth, objParameter.MainFormHeight);
                            // The saved position is applied only when both coordinates are below
                            // 80% of the primary screen bounds. On a 1920-wide screen the limit is
                            // 1536, so a saved x of 1600 is ignored and the window stays where it
                            // is. Negative coordinates pass the check.
                            int maxWidth = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width * 0.8);
                            int maxHeight = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Height * 0.8);
                            if ((this.objParameter.MainFormX < maxWidth) && (this.objParameter.MainFormY < maxHeight)) {
                                this.Left = this.objParameter.MainFormX;
                                this.Top = this.objParameter.MainFormY;
                            }
                        }
                    }
                }
                // The advertising picture is repositioned after the size change, while the
                // handlers are still detached.
                setAdvertiseWindowPos();
                this.SizeChanged += new System.EventHandler(this.Size_Changed);
                this.Move += new System.EventHandler(this.Form1_Move);
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when setting main forms's size: " + e.ToString());
            }
        }

        /// <summary>
        /// Keeps the saved position current whenever the window moves, except while it is
        /// minimized, for the same reason as in Size_Changed.
        /// </summary>
        private void Form1_Move(object sender, EventArgs e) {
            try {
                if (this.WindowState != FormWindowState.Minimized) {
                    this.objParameter.MainFormX = this.Left;
                    this.objParameter.MainFormY = this.Top;
                }
            }
            catch (Exception o) { exceptionHandler.logException("An error occured when Form1_Move: " + o.ToString()); }
        }

        /// <summary>
        /// Stacks the main controls from top to bottom. label11 goes at the top; the tab control
        /// goes below it; the progress bar sits 3 pixels above the bottom of FormularSize; and the
        /// tab control, label30 and the menu group box stretch down to 3 pixels above the bar. With
        /// FormularSize height 700, a bar 20 high and the tabs starting at 40, the bar top is 677
        /// and the tab height is 634.
        /// </summary>
        public void setControlsSizeAndPositions() {
            try {


               

                int spacerHeight = 3;

                int lb11Top = 0;
                // Without a valid key, label11 is lowered so its bottom lines up with the
                // advertising picture's bottom. With a valid key it stays at 0.
                if (!this.validKey) {
                    lb11Top = pictureBox1.Top + (pictureBox1.Height - label11.Height);
                }
                label11.Top = lb11Top;
                
               
                

                label30.Top = 0;
                label31.Top = 0;

                tabControl1.Top = label11.Top + label11.Height;
                // The menu group box starts above the tab control by the picture height when ads
                // are shown, and by label11's height otherwise.
                if (!this.validKey) {
                    this.ultraExpandableMenuGroupBox.Top = tabControl1.Top - pictureBox1.Height;
                } else {
                    this.ultraExpandableMenuGroupBox.Top = tabControl1.Top - label11.Height;
                }
                this.singletonProgressBar.Top = FormularSize.Height - singletonProgressBar.Height - spacerHeight;
                label5.Top = singletonProgressBar.Top;
                tabControl1.Height = singletonProgressBar.Top - tabControl1.Top - spacerHeight;
                label30.Height = singletonProgressBar.Top - label30.Top - spacerHeight;
                this.ultraExpandableMenuGroupBox.Height = singletonProgressBar.Top - ultraExpandableMenuGroupBox.Top - spacerHeight;
                // label5 is right-aligned 4 pixels from the form edge, and the progress bar fills
                // the rest. With a width of 1000 and label5 100 wide, label5.Left is 896 and the
                // bar is 892 wide. The tab control runs one pixel past the form width, measured
                // from its own left edge.
                label5.Left = FormularSize.Width - label5.Width - 4;
                singletonProgressBar.Width = FormularSize.Width - 1 - 3 - label5.Width - 4;
                tabControl1.Width = 1 + FormularSize.Width - tabControl1.Left;
            } catch (Exception e) { 
                exceptionHandler.logException("An error occured when setting contol sizes in fill_pannel: " + e.ToString()); 
            }
        }

        /// <summary>
        /// Testbutton, zeigt die aktuellen Fenster- und Tabgrößen an
        /// </summary>
        private void btn_testClick(object sender, EventArgs e) {
            // Shows the form's outer Size, the tab control size and FormularSize in one message
            // box.
            String s = "";
            String tabSizeText = "";
            String formSizeText = "";
            s = s + "ClientSize: w=" + Size.Width.ToString() + ", h=" + Size.Height.ToString();
            tabSizeText = tabSizeText + "Tabsize: w=" + tabControl1.Width.ToString() + ", h=" + tabControl1.Height.ToString();
            formSizeText = formSizeText + "FormularSize: w=" + FormularSize.Width.ToString() + ", h=" + FormularSize.Height.ToString();

            System.Windows.Forms.MessageBox.Show(s + "\n" + tabSizeText + "\n" + formSizeText);
        }
        /// <summary>
        /// Uses the shared reuse-or-create pattern for the parameter form and logs failures.
        /// </summary>
        public void openSpecialSettingsForm() {
            try {
                if (!formMonitor.showChildFormIfExsist(this.paramForm)) {
                    this.paramForm = new ParameterForm(this, this.objParameter);
                    formMonitor.addChildForm(this.paramForm);
                }
            }
            catch (Exception o) { exceptionHandler.logException("Error while opening ParameterForm: " + o.ToString()); }
        }

        /// <summary>
        /// Writes the current column widths of the top-ten expenses list and the category
        /// statistics list to the parameters.
        /// </summary>
        private void setStatisticsListViewWidthToParameter() {
            try {
                this.topTenExpensesListView.safeColumnsWidthToParameters();
                this.categoryStatsListView.safeColumnsWidthToParameters();
            }
            catch (Exception e) { exceptionHandler.logException("An error occured when setting the statistic listView width to parameter object: " + e.ToString()); }
        }

        /// <summary>
        /// Parameters are saved and the active file name updated only after the data was saved. A
        /// failed data save shows a message and returns false. If saveData itself throws, the
        /// result stays false. If a later step throws, the result is already true and stays true.
        /// </summary>
        public bool saveBalance() {
            bool saved = false;

            try {
                saved = datamodel.saveData();
                if (saved) {
                    updateActiveFileName();
                    objParameter.saveParameters();
                } else {
                    MessageBoxes.importantImforation(SOLVARA.Languages.Dictionary.getWord("savingdatanotpossible"));
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured while saving this balance: " + ex.ToString());
            }

            return saved;
        }

        public SingletonProgressBar getSingletonProgressBar() {
            return this.singletonProgressBar;
        }

        /// <summary>
        /// On the search tab, Enter runs the search button handler with null sender and arguments
        /// and is consumed by returning true. Every other key, and Enter on other tabs, goes to the
        /// default handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (this.tabControl1.SelectedTab == this.tabPageSearch) {
                if (keyData == (Keys.Return)) {
                    this.button8_Click(null, null);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Uses the reuse-or-create pattern for the category form, but without a try block, so
        /// exceptions reach the caller.
        /// </summary>
        public void showGroupManagementForm() {
            if (!formMonitor.showChildFormIfExsist(this.categoryForm)) {
                this.categoryForm = new MyMicroBalance.UserInterface.Options.CategoryForm(this, this.datamodel, this.objParameter);
                formMonitor.addChildForm(this.categoryForm);
            }
        }

        /// <summary>
        /// Sorting is delegated to listViewsFunctions together with the shared list of list views
        /// and their sorters. Afterwards the clicked list is recolored: listView3 with the search
        /// coloring, any other list with the income/outcome coloring.
        /// </summary>
        private void columnHeader_Click(object sender, ColumnClickEventArgs e) {
            try {
                this.listViewsFunctions.columnHeader_Click(this.listViewList, this.listViewSorterList, sender, e);
                if (((ListView)sender).Equals(this.listView3)) { colorizeSearchListView(); } else { colorizeIncomeOutcomeListViews(); }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured while clicking on a ColumnHeader in main form: " + ex.ToString());
            }
        }
    }
}
