using System.Drawing;

namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 记录曲线: a line with its own Y axis, so each channel scales to its own range.
    /// </summary>
    public class LoggerLine : DLine
    {
        private DAxis _yAxis;

        /// <summary>
        /// The line's Y axis (its Pixels is the height it is drawn on).
        /// </summary>
        public DAxis YAxis
        {
            get { return _yAxis; }
            set { _yAxis = value; }
        }

        public LoggerLine(string name, Color color, float width, int yGridCount, int yPixels, double lower, double upper)
            : base(name, color, width)
        {
            _yAxis = new DAxis(name, yPixels, yGridCount, lower, upper, 2);
        }

        /// <summary>
        /// Sets the range the Y axis shows.
        /// </summary>
        public void UpdateYAxis(double lower, double upper)
        {
            _yAxis.Lower = lower;
            _yAxis.Upper = upper;
        }
    }
}
