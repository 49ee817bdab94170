using System;
using System.Windows.Forms;
using System.Drawing;
using MyMicroBalance.Update.Languages;

namespace MyMicroBalance.Update
{
	/// <summary>
	/// Summary description for MyMicroBalanceForm.
	/// </summary>
	public class MyMicroBalanceForm : System.Windows.Forms.Form
	{

		public MyMicroBalanceForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so the designer's DPI scaling mode is already set.
			rescaleForm();
		}

		/// <summary>
		/// Each form overrides this method in order to set the text of the controls 
		/// according to the selected language. (here an empty method in order to solve the problem "No function setLanguageToControls() in designer object...)
		/// </summary>
		public virtual void setLanguageToControls()
		{}

		/// <summary>
		/// Design DPI
		/// </summary>
		private const float DESIGN_SCREEN_DPI = 96;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "MyMicroBalanceForm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rescales the form to current screen DPI if reducing screen DPI resolution.
		/// </summary>
		public void rescaleForm()
		{
			// our forms are designed to work on 96*96dpi
			// adjust font scaling to different screen DPIs
			float formWidth = this.CurrentAutoScaleDimensions.Width;
			float formHeight = this.CurrentAutoScaleDimensions.Height;
			// Guards the divisions below against a zero dimension.
			if (formHeight>0 && formWidth>0)
			{
				this.AutoScaleMode = AutoScaleMode.Dpi;
				// Declares the design DPI so automatic scaling measures against 96.
				this.AutoScaleDimensions = new System.Drawing.SizeF(DESIGN_SCREEN_DPI, DESIGN_SCREEN_DPI);
				float dpiWidthScale = DESIGN_SCREEN_DPI/formWidth;
				float dpiHeightScale = DESIGN_SCREEN_DPI/formHeight;
				// The font is multiplied by the smaller of 96/current DPI per axis; at 120 DPI the
				// scale is 0.8, so an 8.25pt font becomes 6.6pt.
				this.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size * Math.Min(dpiWidthScale, dpiHeightScale));
			}
		}
	}
}
