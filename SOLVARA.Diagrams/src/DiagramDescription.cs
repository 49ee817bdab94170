using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SOLVARA.Diagrams
{
	/// <summary>
	/// Beschreibung eines Diagramms: Titel, Achsenbezeichnungen und Beschriftung der Achsen.
	/// </summary>
	public class DiagramDescription
	{
		private string titel = string.Empty, xAxeTitel = string.Empty, yAxeTitel = string.Empty,
			yDescriptionValue = string.Empty, titelPosition = "center";

		private Font titelFont, descriptionFont;

		private Brush titelBrush = Brushes.Black, descriptionBrush = Brushes.Black;

		private ArrayList xAxeSpecialDescriptionList = new ArrayList();

		private bool xDescription = true, yDescription = true;

		/// <summary>
		/// Erstellt die Beschreibung fuer das Panel; eine Schriftgroesse von 0 nimmt den Standard.
		/// </summary>
		public DiagramDescription(Panel panel, int titelFontSize, int descriptionFontSize)
		{
			titelFont = new Font(FontFamily.GenericSansSerif, titelFontSize > 0 ? titelFontSize : 12, FontStyle.Bold);

			descriptionFont = new Font(FontFamily.GenericSansSerif, descriptionFontSize > 0 ? descriptionFontSize : 8);
		}

		/// <summary>
		/// Setzt den Titel und die Bezeichnungen der x- und y-Achse.
		/// </summary>
		public void setDescription(string titel, string xAxe, string yAxe)
		{
			this.titel = titel ?? string.Empty;
			xAxeTitel = xAxe ?? string.Empty;
			yAxeTitel = yAxe ?? string.Empty;
		}

		/// <summary>
		/// Setzt das Zeichen (z.B. das Waehrungssymbol), das jedem Wert der y-Achse folgt.
		/// </summary>
		public void setYDescriptionValue(string value)
		{
			yDescriptionValue = value ?? string.Empty;
		}

		/// <summary>
		/// Setzt eigene Beschriftungen der x-Achse, eine je Teilstrich.
		/// </summary>
		public void setXAxeDescriptionList(ArrayList list)
		{
			xAxeSpecialDescriptionList = list ?? new ArrayList();
		}

		public string getTitel() { return titel; }

		public Font getTitelFont() { return titelFont; }

		public Brush getTitelBrush() { return titelBrush; }

		/// <summary>
		/// "upperRight", "center" oder "upperLeft".
		/// </summary>
		public string getTitelPosition() { return titelPosition; }

		public string getXAxeTitel() { return xAxeTitel; }

		public string getYAxeTitel() { return yAxeTitel; }

		public Font getDescriptionFont() { return descriptionFont; }

		public Brush getDescriptionBrush() { return descriptionBrush; }

		public ArrayList getXAxeSpecialDescriptionList() { return xAxeSpecialDescriptionList; }

		public string getYAxeDescriptionValue() { return yDescriptionValue; }

		public bool isXDescription() { return xDescription; }

		public bool isYDescription() { return yDescription; }
	}
}
