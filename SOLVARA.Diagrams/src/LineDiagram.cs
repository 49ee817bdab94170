/*
 * Draws each series as a line through its points, with a filled dot at every point. It skips
 * base.paintDiagram and runs the setup, background and grid itself, then maps the values to panel
 * coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SOLVARA.Diagrams
{
	/// <summary>
	/// Zeichnet jede Wertereihe als Linienzug durch ihre Punkte.
	/// </summary>
	public class LineDiagram : BarDiagram
	{
		public LineDiagram(Panel panel) : base(panel)
		{
		}

		public override void paintDiagram()
		{
			initializeComponents();

			paintBackground();

			paintKoordinates();

			if(list_PointList.Count == 0)
			{
				return;
			}

			calculateRelativePoints();

			g.SmoothingMode = SmoothingMode.AntiAlias;

			for(int s = 0; s < list_relativPointList.Count; s++)
			{
				Point[] points = (Point[])list_relativPointList[s];

				int count = getSeriesLength(s);

				for(int t = 0; t < count; t++)
				{
					// A new pen is made for each point because the color can change per point; the
					// segment from t-1 to t takes the color of point t.
					lineDiagPen = new Pen(getPointColor(s, t), lineDiagWidth);

					if(t > 0)
					{
						g.DrawLine(lineDiagPen, points[t - 1], points[t]);
					}

					g.FillEllipse(lineDiagPen.Brush, points[t].X - lineDiagWidth, points[t].Y - lineDiagWidth,
						lineDiagWidth * 2, lineDiagWidth * 2);

					lineDiagPen.Dispose();
				}
			}

			g.SmoothingMode = SmoothingMode.Default;
		}
	}
}
