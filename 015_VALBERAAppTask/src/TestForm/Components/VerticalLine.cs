/*
 * Describes a vertical chart line through the ILine interface: a name, legend, pen colour and
 * width, a single Value and a broken flag, with Style fixed to LineStyle.Vertical. It keeps no
 * data points, because Add discards whatever it is given.
 */
using System.Drawing;

namespace VALBERA.App.Task.TestForm.Components
{
    public class VerticalLine : ILine
    {
        private bool isBroken = false;
        #region ILine 成员

        #region Property
        private string name = string.Empty;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string legend = string.Empty;
        public string Legend
        {
            get { return legend; }
            set { legend = value; }
        }

        private Color penClr = Color.White;
        public Color PenClr
        {
            get { return penClr; }
            set { penClr = value; }
        }

        private float penWidth = 1;
        public float PenWidth
        {
            get { return penWidth; }
            set { penWidth = value; }
        }

        /// <summary>
        /// Read-only and always Vertical; there is no setter to change it.
        /// </summary>
        public LineStyle Style
        {
            get { return LineStyle.Vertical; }
        }

        private double value = 0;
        public double Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public bool IsBroken
        {
            get { return isBroken; }
            set { isBroken = value;  }
        }
        #endregion

        public VerticalLine(string name,Color foreColor,float width,double value)
        {
            this.name = name;
            this.penClr = foreColor;
            this.penWidth = width;
            this.value = value;
        }

        /// <summary>
        /// Chains to the four-argument constructor, then sets the broken flag, which otherwise
        /// stays false.
        /// </summary>
        public VerticalLine(string name, Color foreColor, float width, double value, bool isBroken)
            : this(name, foreColor, width, value)
        {
            this.isBroken = isBroken;
        }

        /// <summary>
        /// Points are ignored; the line is defined only by Value.
        /// </summary>
        public void Add(DataPoint point)
        {
            //nothing to do actually
        }

        #endregion
    }
}
