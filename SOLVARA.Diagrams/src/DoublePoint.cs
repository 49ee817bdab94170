using System;

namespace SOLVARA.Diagrams
{
	/// <summary>
	/// Ein Punkt einer Wertereihe mit Gleitkomma-Koordinaten.
	/// </summary>
	public class DoublePoint
	{
		public DoublePoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }

		public double Y { get; set; }
	}
}
