/*
 * Base form for derived forms: the constructor sets a 292 by 273 client area, then rescaleForm
 * scales the font by the ratio of the 96 DPI design value to the runtime DPI;
 * setLanguageToControls does nothing here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLVARA.Update{

	public class MyMicroBalanceForm : Form{
		private const float DESIGN_SCREEN_DPI = 96.0f;
		/// <summary>
		/// Constructor for class MyMicroBalanceForm, initializes some default values
		/// </summary>
		public MyMicroBalanceForm(){	
			InitializeComponent();
			rescaleForm();
		}

		public virtual void setLanguageToControls(){
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent(){
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "MyMicroBalanceForm";
			this.ResumeLayout(false);
		}

		public void rescaleForm() {
				
			// scaling: Designtime value / Runtime value
			float widthRatio;
			float heightRatio;
			float dpiXRuntime = this.CurrentAutoScaleDimensions.Width;
			float dpiYRuntime = this.CurrentAutoScaleDimensions.Height;
			
			// Skips rescaling if either runtime dimension is zero, which would otherwise divide by
			// zero.
			if (dpiYRuntime > 0.0 && dpiXRuntime > 0.0){
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
				this.AutoScaleDimensions = new System.Drawing.SizeF(MyMicroBalanceForm.DESIGN_SCREEN_DPI, MyMicroBalanceForm.DESIGN_SCREEN_DPI);
				widthRatio = MyMicroBalanceForm.DESIGN_SCREEN_DPI / dpiXRuntime;
				heightRatio = MyMicroBalanceForm.DESIGN_SCREEN_DPI / dpiYRuntime;
				// The smaller ratio is used; at 144 DPI, 96/144 ≈ 0.667 turns a 12pt font into
				// 8pt.
				this.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size * Math.Min(widthRatio, heightRatio));
			}

		}

	}
}
