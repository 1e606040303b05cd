/*
 * A named chart series: a list of DataPoint values together with the pen colour, width and legend
 * used to draw it, filled through AddXY. Style has no setter and stays LineStyle.None, and Value
 * is only stored here.
 */
using System.Collections.Generic;

namespace VALBERA.App.Task.TestForm.Components
{
	public class DataLine : List<DataPoint>, ILine
	{
		string name = string.Empty;
		string legend = string.Empty;
		System.Drawing.Color penClr = System.Drawing.Color.White;
		float penWidth = 1.0f;
		LineStyle type = LineStyle.None;
		double value = 0.0d;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public string Legend
		{
			get { return legend; }
			set { legend = value; }
		}
		public System.Drawing.Color PenClr
		{
			get { return penClr; }
			set { penClr = value; }
		}
		public float PenWidth
		{
			get { return penWidth; }
			set { penWidth = value; }
		}
		public LineStyle Style
		{ get { return type; } }

		public double Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public DataLine(string name, System.Drawing.Color foreColor, float width)
		{
			this.name = name;
			this.penClr = foreColor;
			this.penWidth = width;
		}
		public void AddXY(double x, double y)
		{
			this.Add(new DataPoint(x, y));
		}
		public DataPoint Last()
		{
			// Returns default(DataPoint) on an empty line instead of throwing, so callers cannot
			// tell an empty line from a point equal to that default.
			if (this.Count > 0)
			{
				return base[this.Count -1];
			}
			else
				return default(DataPoint);
		}
	}
}
