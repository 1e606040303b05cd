using System.Collections.Generic;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm.Components
{
    /// <summary>
    /// Base of the test charts: the two axes, the grid area inside the padding, the named lines and
    /// the markers. A subclass paints them; points and markers added here repaint the chart.
    /// </summary>
    public class ucContactChart : ucUserControl
    {
        private readonly Axis axisX = new Axis();
        private readonly Axis axisY = new Axis();
        private readonly DataSeries series = new DataSeries();
        private readonly List<Marker> markers = new List<Marker>();
        private Padding padding = new Padding(50, 30, 30, 25);

        public ucContactChart()
        {
            GridPenClr = ThemesManager.Theme.SwitchChartGridClr;
            BorderPenClr = ThemesManager.Theme.SwitchChartBorderClr;
            GridPenWidth = 1;
            BorderPenWidth = 1;
        }

        public virtual Axis AxisX
        {
            get { return axisX; }
        }

        public Axis AxisY
        {
            get { return axisY; }
        }

        /// <summary>
        /// Space between the control's edges and the grid, where the axis labels go.
        /// </summary>
        public new Padding Padding
        {
            get { return padding; }
            set { padding = value; Invalidate(); }
        }

        /// <summary>
        /// The grid in the control's coordinates: what the padding leaves.
        /// </summary>
        public Rectangle GridArea
        {
            get
            {
                return new Rectangle(padding.Left, padding.Top,
                    System.Math.Max(0, Width - padding.Left - padding.Right),
                    System.Math.Max(0, Height - padding.Top - padding.Bottom));
            }
        }

        public DataSeries Series
        {
            get { return series; }
        }

        public List<Marker> Markers
        {
            get { return markers; }
        }

        public Color GridPenClr { get; set; }

        public float GridPenWidth { get; set; }

        public Color BorderPenClr { get; set; }

        public float BorderPenWidth { get; set; }

        /// <summary>
        /// Removes every line and marker.
        /// </summary>
        public virtual void Clear()
        {
            series.Clear();
            markers.Clear();
            Invalidate();
        }

        public virtual void AddPoint(string lineName, DataPoint point)
        {
            if (!series.ContainsKey(lineName))
                series.Add(lineName, new DataLine(lineName, ForeColor, 1));
            series[lineName].Add(point);
            Invalidate();
        }

        /// <summary>
        /// Adds a point to the line, which a first point creates in the colour and width given.
        /// </summary>
        public void AddPoint(string lineName, Color color, float width, DataPoint point)
        {
            if (!series.ContainsKey(lineName))
                series.Add(lineName, new DataLine(lineName, color, width));
            AddPoint(lineName, point);
        }

        /// <summary>
        /// Marks a point of the line, labelled with the line's name.
        /// </summary>
        public void AddMarker(string lineName, double x, double y, MarkerStyle style, Color color)
        {
            markers.Add(new Marker(x, y, lineName, style, color));
            Invalidate();
        }
    }
}
