namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 坐标轴: maps the values Lower..Upper onto Pixels pixels, split into GridCount grids.
    /// </summary>
    public class DAxis
    {
        private string _name;
        private int _pixels;
        private int _gridCount;
        private double _lower;
        private double _upper;
        private int _decimals;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Length of the axis in pixels.
        /// </summary>
        public int Pixels
        {
            get { return _pixels; }
            set { _pixels = value; }
        }

        public int GridCount
        {
            get { return _gridCount; }
            set { _gridCount = value; }
        }

        public double Lower
        {
            get { return _lower; }
            set { _lower = value; }
        }

        public double Upper
        {
            get { return _upper; }
            set { _upper = value; }
        }

        public int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }

        /// <summary>
        /// Pixels of one grid.
        /// </summary>
        public int GridPixels
        {
            get { return _gridCount > 0 ? _pixels / _gridCount : _pixels; }
        }

        /// <summary>
        /// Value of one pixel.
        /// </summary>
        public double Scale
        {
            get { return _pixels > 0 ? (_upper - _lower) / _pixels : 0; }
        }

        public DAxis(string name, int pixels, int gridCount, double lower, double upper, int decimals)
        {
            _name = name;
            _pixels = pixels;
            _gridCount = gridCount;
            _lower = lower;
            _upper = upper;
            _decimals = decimals;
        }

        /// <summary>
        /// Text of a value on the axis: seconds as h:mm:ss (or m:ss) when isTime, otherwise the
        /// value with the axis' decimals.
        /// </summary>
        public string Format(double value, bool isTime)
        {
            if (!isTime)
            {
                return value.ToString("F" + _decimals);
            }
            int seconds = (int)System.Math.Round(value);
            int h = seconds / 3600;
            int m = (seconds % 3600) / 60;
            int s = seconds % 60;
            return h > 0 ? string.Format("{0}:{1:D2}:{2:D2}", h, m, s) : string.Format("{0}:{1:D2}", m, s);
        }
    }
}
