using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLVARA.Diagrams;
using SOLVARA.Languages;
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Function.Localisation;
using System.Threading;

namespace MyMicroBalance.UserInterface
{
    /// <summary>
    /// Oberklasse aller FormsHauptklasse des gesamten Programms. Alle anderen Forms sind child-Elemente dieser Klasse.
    /// An dieser Klasse können aussagekräftige Änderungen vorgenommen werden.
    /// </summary>
    public class MyMicroBalanceForm : Form
    {
        /// <summary>
        /// konstante Designauflösung
        /// </summary>
        public const float DESIGN_SCREEN_DPI = (float)96;


          /// <summary>
        /// Erstellt den MyMicroBalanceForm mit der übergebenen Hitergrundfarbe
        /// </summary>
        public MyMicroBalanceForm(Color backgroundColor)
        {
            // Both constructors run the same order: build the layout, set the scale reference,
            // then apply the background colour.
            InitializeComponent();
            rescaleForm();
            this.BackColor = backgroundColor;
        }

        /// <summary>
        /// Erstellt den standard MyMicroBalanceForm mit der standard Hitergrundfarbe weiß
        /// </summary>
        public MyMicroBalanceForm()
        {
            InitializeComponent();
            rescaleForm();
            this.BackColor = Color.WhiteSmoke;
        }
        /// <summary>
        /// Virtuelle Methode, welche bei jedem aufbauen von einer Form Klasse ausgeführt wird,
        /// alle Texte werden je nach Kontext bei einer Formklasse eingefügt
        /// </summary>
        public virtual void setLanguageToControls()
        {
        }
        /// <summary>
        /// Virtuelle Methode, welche bei jedem aufbauen von einer Form Klasse ausgeführt wird,
        /// alle buttons der Lizenzsschlüsselfunktion werden je nach Kontext bei einer Formklasse eingefügt
        /// </summary>
        public virtual void activateLicenseKeyFunctions()
        {
        }
        /// <summary>
        /// Virtuelle Methode, welche bei jedem aufbauen von einer Form Klasse ausgeführt wird,
        /// alle buttons der Lizenzsschlüsselfunktion werden je nach Kontext bei einer Formklasse deaktiviert
        /// </summary>
        public virtual void deActivateLicenseKeyFunctions()
        {
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MyMicroBalanceForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "MyMicroBalanceForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// stellt die Größe der Windowelemente und der Schriftarten ein und skaliert diese anhand der Einstellungen auf dem Monitor
        /// </summary>
        public void rescaleForm()
        {
            // 6 x 13 is the reference font cell for Font auto-scaling; a change here rescales
            // every derived form.
            AutoScaleDimensions = new SizeF((float)6, (float)13);
        }

        /// <summary>
        /// Methode zur Skalierung der Schriftgröße für höher aufgelöste Monitore
        /// </summary>
        public void recalcFontSize()
        {
            // Switching to Dpi mode first makes CurrentAutoScaleDimensions report the monitor DPI
            // instead of font cell sizes.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            float proportionWidth = this.CurrentAutoScaleDimensions.Width;
            float proportionHeight = this.CurrentAutoScaleDimensions.Height;
            // Guards against a zero DPI, which would make the divisions below produce infinity.
            if (proportionHeight > 0 && proportionWidth > 0)
            {
                AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                AutoScaleDimensions = new SizeF(DESIGN_SCREEN_DPI, DESIGN_SCREEN_DPI);

                // Factor is design DPI over monitor DPI: at 144 DPI it is 96 / 144 = 0.667, so a 9
                // pt font becomes 6 pt and Dpi scaling enlarges it again.
                float proportion1 = DESIGN_SCREEN_DPI / proportionWidth;
                float proportion2 = DESIGN_SCREEN_DPI / proportionHeight;

                // Taking the smaller factor keeps text from growing past the space on the axis
                // with the higher DPI. This sets only family and size, so the font style is reset
                // to regular.
                this.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size * Math.Min(proportion1, proportion2));
            }
        }
        /// <summary>
        /// Erhöht die ggf. gelieferte Schriftgröße um einen übergebenen Wert
        /// </summary>
        /// <param name="increment">Schriftgröße</param>
        public void IncreaseFontSize(float increment)
        {
            // A null font or a zero or negative step leaves the font unchanged.
            if (this.Font != null && increment > (float)0)
            {
                float newFontSize = this.Font.Size + increment;
                this.Font = new Font(this.Font.FontFamily, newFontSize, this.Font.Style);
            }
        }
        /// <summary>
        /// Verringert die ggf. eingestellte Schiftgröße um einen übergebenen Wert
        /// </summary>
        /// <param name="decrement">Schriftgröße</param>
        public void DecreaseFontSize(float decrement)
        {
            // The size must stay above the step, so the new size is always above zero; e.g. 8 pt
            // minus 8 leaves the font at 8 pt.
            if (this.Font != null && decrement > (float)0 && this.Font.Size > decrement)
            {
                float newFontSize = this.Font.Size - decrement;
                this.Font = new Font(this.Font.FontFamily, newFontSize, this.Font.Style);
            }
        }

    }
}
