/*
 * Holds one chart series: a named polyline of DPoint values with a color, a width and a choice of
 * left or right Y axis, which Visible can hide. The color is stored as an ARGB integer, and
 * LineClr converts it to and from Color. Update, Add and RemoveAt change the point list in place.
 */
using System.Collections.Generic;
using VALBERA.Apps.Chart;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace VALBERA.UI.Components.Chart
{
    public class DLine
    {
        private string _name;
        private int _lineClrInt;
        private bool _visible = true;
        private float _lineWidth = 2;
        private bool _isYAxisLeft = true;
        /// <summary>
        /// Starts empty, so Add and Update work on a new line without setting Data first.
        /// </summary>
        private List<DPoint> _data = new List<DPoint>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public int LineClrInt
        {
            get { return _lineClrInt; }
            set { _lineClrInt = value; }
        }
        public Color LineClr
        {
            get { return Color.FromArgb(LineClrInt); }
            set { LineClrInt = value.ToArgb(); }
        }
        public float LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }
        public bool IsYAxisLeft
        {
            get { return _isYAxisLeft; }
            set { _isYAxisLeft = value; }
        }
        public List<DPoint> Data
        {
            get { return _data; }
            set { _data = value; }
        }
        public DLine()
        {
        }
        public DLine(string name, Color color, float width, bool isYAxisLeft)
        {
            this.Name = name;
            this.LineClr = color;
            this.LineWidth = width;
            this.IsYAxisLeft = isYAxisLeft;
        }

        /// <summary>
        /// Clears the current list and then copies the given points into it, so the line keeps its
        /// own list object; a null argument throws only after the list has been cleared.
        /// </summary>
        public void Update(List<DPoint> points)
        {
            this.Data.Clear();
            this.Data.AddRange(points);
        }

        public void Add(DPoint point)
        {
            this.Data.Add(point);
        }

        /// <summary>
        /// Removes count points starting at index; List.RemoveRange throws if the range runs past
        /// the end, for example index 3 with count 2 on a four-point list.
        /// </summary>
        public void RemoveAt(int index, int count)
        {
            this.Data.RemoveRange(index, count);
        }
    }
}
