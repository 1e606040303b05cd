using System.Runtime.InteropServices;

namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 曲线上的一个点: X is the time (or sample index), Y the value, Text the value as it is shown.
    /// A value laid out as the data logger's native drawing store keeps it (x, y, text, type), so
    /// a point and an array of points pass to that library as they are.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DPoint
    {
        private double _x;
        private double _y;
        private string _text;
        private DPointType _pointType;

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// The value as shown ("OL", "----", or the number with the channel's decimals).
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public DPointType PointType
        {
            get { return _pointType; }
            set { _pointType = value; }
        }

        /// <summary>
        /// A normal point whose text is the value itself.
        /// </summary>
        public DPoint(double x, double y)
            : this(x, y, y.ToString(), DPointType.Normal)
        {
        }

        public DPoint(double x, double y, string text, DPointType pointType)
            : this()
        {
            _x = x;
            _y = y;
            _text = text;
            _pointType = pointType;
        }
    }
}
