/*
 * Provides a small date-picker dialog that lets the user choose one day, which the caller reads
 * back through DateTimeValue. Each constructor builds the controls, keeps a reference to the main
 * form for its localisation and button styling, and then presets the calendar selection. The first
 * constructor takes that selection from the main form's current year and month, and the second
 * takes it from the date passed in. Because the calendar allows only one selected day, the start
 * and end of the selection are always the same.
 */
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Entry
{
   public class DateTimeSelect : MyMicroBalanceForm
   {

      /// <summary>
      /// Shared logger, so that styling or translation errors are recorded without stopping the
      /// dialog from opening.
      /// </summary>
      private ExceptionHandler exceptionHandler;
      Form1 main;
      private MonthCalendar monthCalendar;
      private Button btnOk;
      private Button btnCancel;
      private System.ComponentModel.IContainer components = null;

      #region Constructors
      /// <summary>
      /// Dialog for selecting a date. Preselects the first day of the month currently selected in the main form.
      /// </summary>
      /// <param name="main">Main form</param>
      public DateTimeSelect(Form1 main)
          : base(main.styleColors.backgroundColor[main.styleNumber])
      {
         InitializeComponent();
         this.main = main;
         exceptionHandler = ExceptionHandler.getInstance();
         // The designer code sets the Cancel result only on btnCancel, so the OK result comes from
         // here, and a ShowDialog caller sees OK only when this button is pressed.
         this.btnOk.DialogResult = DialogResult.OK;
         // This runs after InitializeComponent, so the localised words replace the designer's
         // placeholder texts such as "Abbrechen".
         this.setLanguageToControls();
         this.colorizeButtons();
         // A year or month of 0 skips the preset, and the calendar keeps its default day. A month
         // outside 1 to 12 makes the DateTime constructor throw, and nothing here catches it.
         if (this.main.getJahr() != 0 && this.main.getSelectedMonth() != 0)
         {
            this.monthCalendar.SelectionStart = new DateTime(this.main.getJahr(), this.main.getSelectedMonth(), 1);
            this.monthCalendar.SelectionEnd = new DateTime(this.main.getJahr(), this.main.getSelectedMonth(), 1);
         }
      }

      /// <summary>
      /// Class <c>DateTimeSelect</c> constructor with main form and selected date parameters.
      /// </summary>
      /// <param name="main"></param>
      /// <param name="dateTime"></param>
      public DateTimeSelect(Form1 main, DateTime dateTime)
          : base(main.styleColors.backgroundColor[main.styleNumber])
      {
         InitializeComponent();
         this.main = main;
         exceptionHandler = ExceptionHandler.getInstance();
         this.btnOk.DialogResult = DialogResult.OK;
         this.setLanguageToControls();
         this.colorizeButtons();
         this.monthCalendar.SelectionStart = dateTime;
         this.monthCalendar.SelectionEnd = dateTime;
      }
      #endregion

      /// <summary>
      /// Styles the buttons of this form
      /// </summary>
      private void colorizeButtons()
      {
         // Styling errors are only logged, so a failed paint still leaves usable, unstyled
         // buttons.
         try
         {
            this.main.paintOnButton(this.btnOk, false);
            this.main.paintOnButton(this.btnCancel, false);
         }
         catch (Exception ex)
         {
            exceptionHandler.logException("An error occured when colorizing buttons: " + ex.ToString());
         }
      }

      public override void setLanguageToControls()
      {
         try
         {
            this.btnOk.Text = Dictionary.getWord("ok");
            this.btnCancel.Text = Dictionary.getWord("cancel");
            this.Text = Dictionary.getWord("selectdate");
         }
         catch (Exception ex)
         {
            exceptionHandler.logException("An error occured when setting localisation to control: " + ex.ToString());
         }
      }

      /// <summary>
      /// returns the the beginning date in the monthly calendar
      /// </summary>
      public DateTime DateTimeValue
      {
         // MaxSelectionCount is 1, so this start date is the single chosen day.
         get { return monthCalendar.SelectionStart; }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
    if (disposing && (components != null))
    {
        components.Dispose();
    }
    base.Dispose(disposing);
}

#region Windows Form Designer generated code

/// <summary>
/// Required method for Designer support - do not modify
/// the contents of this method with the code editor.
/// </summary>
private void InitializeComponent()
{
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeSelect));
    this.monthCalendar = new System.Windows.Forms.MonthCalendar();
    this.btnOk = new System.Windows.Forms.Button();
    this.btnCancel = new System.Windows.Forms.Button();
    this.SuspendLayout();
    // 
    // monthCalendar
    // 
    this.monthCalendar.Location = new System.Drawing.Point(2, 0);
    this.monthCalendar.MaxSelectionCount = 1;
    this.monthCalendar.Name = "monthCalendar";
    this.monthCalendar.TabIndex = 0;
    // 
    // btnOk
    // 
    this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
    this.btnOk.Location = new System.Drawing.Point(2, 156);
    this.btnOk.Name = "btnOk";
    this.btnOk.Size = new System.Drawing.Size(83, 23);
    this.btnOk.TabIndex = 1;
    this.btnOk.Text = "OK";
    this.btnOk.UseVisualStyleBackColor = true;
    // 
    // btnCancel
    // 
    this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
    this.btnCancel.Location = new System.Drawing.Point(85, 156);
    this.btnCancel.Name = "btnCancel";
    this.btnCancel.Size = new System.Drawing.Size(81, 23);
    this.btnCancel.TabIndex = 2;
    this.btnCancel.Text = "Abbrechen";
    this.btnCancel.UseVisualStyleBackColor = true;    
    // 
    // DateTimeSelect
    // 
    this.AcceptButton = this.btnOk;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.CancelButton = this.btnCancel;
    this.ClientSize = new System.Drawing.Size(168, 181);
    this.Controls.Add(this.btnCancel);
    this.Controls.Add(this.btnOk);
    this.Controls.Add(this.monthCalendar);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.Name = "DateTimeSelect";
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    this.Text = "DateTimeSelect";
    this.TopMost = true;
    this.ResumeLayout(false);

}

#endregion
   }
}
