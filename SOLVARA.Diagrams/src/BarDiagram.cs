using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SOLVARA.Diagrams
{
	/// <summary>
	/// Zeichnet die Wertereihen als Balken. Die Balken einer Stelle stehen nebeneinander
	/// und reichen von der Nulllinie bis zum Wert.
	/// </summary>
	public class BarDiagram : Diagram
	{
		public BarDiagram(Panel panel) : base(panel)
		{
		}

		public override void paintDiagram()
		{
			base.paintDiagram();

			// The grid and the axes come first, so the bars lie on top of the grid lines.
			paintKoordinates();

			if(list_PointList.Count == 0)
			{
				return;
			}

			calculateRelativePoints();

			int seriesCount = list_relativPointList.Count;

			int length = ((Point[])list_relativPointList[getMostXPointArray()]).Length - 1;

			if(length <= 0)
			{
				length = 1;
			}

			float slot = (fullPanelWidth - (space * 2)) / length;

			float gap = Math.Min(spaceToNext, slot / 2);

			// The outer bars stand on the y axis and on the right margin, so a place is at most
			// as wide as the borders allow.
			float place = Math.Min(slot - gap, space * 1.6f);

			float barWidth = Math.Max((place + overlap * (seriesCount - 1)) / seriesCount, Math.Max(minBarSize, 1));

			float groupWidth = barWidth * seriesCount - overlap * (seriesCount - 1);

			for(int s = 0; s < seriesCount; s++)
			{
				Point[] points = (Point[])list_relativPointList[s];

				int count = getSeriesLength(s);

				for(int t = 0; t < count; t++)
				{
					float top = Math.Min(points[t].Y, relativeYAxeNullPoint);

					float height = Math.Abs(points[t].Y - relativeYAxeNullPoint);

					if(height < 1)
					{
						continue;
					}

					float left = points[t].X - groupWidth / 2 + s * (barWidth - overlap);

					Color color = getPointColor(s, t);

					RectangleF bar = new RectangleF(left, top, barWidth, height);

					barDiagrammBrush = new LinearGradientBrush(new RectangleF(left - 1, top, barWidth + 2, height),
						color, ControlPaint.Light(color), LinearGradientMode.Horizontal);

					if(shadow == true)
					{
						shadowPen = new Pen(Color.Gray, shadowSize);

						g.DrawRectangle(shadowPen, left + shadowSize, top, barWidth, height);
					}

					g.FillRectangle(barDiagrammBrush, bar);

					barDiagrammBrush.Dispose();
				}
			}

			// The x axis is drawn again so the bars do not hide it.
			g.DrawLine(axesPen, space, relativeYAxeNullPoint, fullPanelWidth - space, relativeYAxeNullPoint);
		}

		/// <summary>
		/// Die Anzahl der eigenen Punkte einer Wertereihe.
		/// </summary>
		protected int getSeriesLength(int index)
		{
			object series = list_PointList[index];

			if(series is DoublePoint[])
			{
				return ((DoublePoint[])series).Length;
			}

			return ((Point[])series).Length;
		}

		/// <summary>
		/// Die Farbe eines Punktes: die Farbe der Wertereihe oder die eigene Farbe des Punktes.
		/// </summary>
		protected Color getPointColor(int index, int point)
		{
			object color = list_colorList[index];

			if(color is Color[])
			{
				return ((Color[])color)[point];
			}

			return (Color)color;
		}
	}
}
