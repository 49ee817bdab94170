/*
 * Draws only the first series as a pie, starting straight up and running clockwise. Each slice's
 * angle is its absolute value's share of the sum, and paintLabel writes its text just outside the
 * circle at the slice's middle angle. With no series, or with a sum of zero, only the background
 * and the title are drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SOLVARA.Diagrams
{
	/// <summary>
	/// Zeichnet die erste Wertereihe als Kreis: jeder Punkt ist ein Stueck, so gross wie sein
	/// Anteil an der Summe der Betraege. Die Beschriftung nimmt die besondere Beschreibung der
	/// x-Achse (ein Text je Punkt) und den Wert oder den Prozentanteil.
	/// </summary>
	public class PieDiagram : BarDiagram
	{
		public PieDiagram(Panel panel) : base(panel)
		{
		}

		public override void paintDiagram()
		{
			initializeComponents();

			paintBackground();

			// The title is drawn only when it is not empty, centered across the panel at y = 2.
			if(obj_DiagDescr.getTitel().Length != 0)
			{
				float titelWidth = g.MeasureString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont()).Width;

				g.DrawString(obj_DiagDescr.getTitel(), obj_DiagDescr.getTitelFont(), obj_DiagDescr.getTitelBrush(),
					fullPanelWidth / 2 - titelWidth / 2, 2);
			}

			if(list_PointList.Count == 0)
			{
				return;
			}

			double[] values = getValues();

			double sum = 0;

			foreach(double value in values)
			{
				sum += value;
			}

			// All values are absolute, so the sum is zero only when every value is zero or the
			// series is empty; returning here avoids dividing by zero.
			if(sum <= 0)
			{
				return;
			}

			// The shorter panel side minus the margin on both sides: on a 400 x 300 panel with a
			// margin of 50, this gives 200. The diameter never falls below 10.
			float diameter = Math.Min(fullPanelWidth, fullPanelHeight) - circleSpaceToBorder * 2;

			if(diameter < 10)
			{
				diameter = 10;
			}

			RectangleF circle = new RectangleF(fullPanelWidth / 2 - diameter / 2, fullPanelHeight / 2 - diameter / 2,
				diameter, diameter);

			g.SmoothingMode = SmoothingMode.AntiAlias;

			// GDI+ measures angles clockwise from the positive x axis, so -90 is the top of the
			// circle.
			float startAngle = -90;

			for(int t = 0; t < values.Length; t++)
			{
				// Values 1 and 3 give a sum of 4 and sweeps of 90 and 270 degrees.
				float sweepAngle = (float)(values[t] / sum * 360);

				// A zero value gets no slice and no label.
				if(sweepAngle <= 0)
				{
					continue;
				}

				Color color = defaultVariableC;

				// When multiColorCircle is false, only the first slice takes its own color and all
				// the others share defaultVariableC.
				if(multiColorCircle == true || t == 0)
				{
					color = getPointColor(0, t);
				}

				using(Brush brush = new SolidBrush(color))
				{
					g.FillPie(brush, circle.X, circle.Y, circle.Width, circle.Height, startAngle, sweepAngle);
				}

				g.DrawPie(Pens.White, circle.X, circle.Y, circle.Width, circle.Height, startAngle, sweepAngle);

				paintLabel(t, values[t], sum, circle, startAngle + sweepAngle / 2);

				startAngle += sweepAngle;
			}

			g.SmoothingMode = SmoothingMode.Default;
		}

		/// <summary>
		/// Die Betraege der ersten Wertereihe; negative Werte zaehlen mit ihrem Betrag.
		/// </summary>
		private double[] getValues()
		{
			object series = list_PointList[0];

			double[] values;

			if(series is DoublePoint[])
			{
				DoublePoint[] points = (DoublePoint[])series;

				values = new double[points.Length];

				for(int i = 0; i < points.Length; i++)
				{
					values[i] = Math.Abs(points[i].Y);
				}
			}
			else
			{
				Point[] points = (Point[])series;

				values = new double[points.Length];

				for(int i = 0; i < points.Length; i++)
				{
					values[i] = Math.Abs(points[i].Y);
				}
			}

			return values;
		}

		private void paintLabel(int index, double value, double sum, RectangleF circle, float angle)
		{
			string text = string.Empty;

			if(obj_DiagDescr.getXAxeSpecialDescriptionList().Count > index)
			{
				text = obj_DiagDescr.getXAxeSpecialDescriptionList()[index].ToString() + ": ";
			}

			if(circleInPercent == true)
			{
				// The "0.#" format turns 33.333 into "33.3 %" and 25 into "25 %".
				text += (value / sum * 100).ToString("0.#") + " %";
			}
			else
			{
				text += value.ToString("0.##") + obj_DiagDescr.getYAxeDescriptionValue();
			}

			double radians = angle * Math.PI / 180;

			// Labels sit spaceDescriptionToCircle beyond the edge of the circle.
			float radius = circle.Width / 2 + spaceDescriptionToCircle;

			float x = (float)(circle.X + circle.Width / 2 + Math.Cos(radians) * radius);

			// Screen y grows downward, so a positive sine places the label below the center, which
			// matches the clockwise angles.
			float y = (float)(circle.Y + circle.Height / 2 + Math.Sin(radians) * radius);

			SizeF size = g.MeasureString(text, obj_DiagDescr.getDescriptionFont());

			// Labels on the left half end at the point, labels on the right half start there.
			if(Math.Cos(radians) < 0)
			{
				x -= size.Width;
			}

			g.DrawString(text, obj_DiagDescr.getDescriptionFont(), obj_DiagDescr.getDescriptionBrush(), x, y - size.Height / 2);
		}
	}
}
