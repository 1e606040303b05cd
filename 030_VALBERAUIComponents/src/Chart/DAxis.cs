namespace VALBERA.UI.Components.Chart
{
    /// <summary>
    /// An axis of ucLogChart: the values Lower..Upper laid over Pixels pixels in GridCount grids,
    /// its tick texts written with Decimals decimals.
    /// </summary>
    public class DAxis
    {
        public string Name;
        public int Pixels;
        public int GridCount;
        public double Lower;
        public double Upper;
        public int Decimals;

        public DAxis(string name, int pixels, int gridCount, double lower, double upper, int decimals)
        {
            Name = name;
            Pixels = pixels;
            GridCount = gridCount;
            Lower = lower;
            Upper = upper;
            Decimals = decimals;
        }

        /// <summary>
        /// Pixel offset of value from the axis' start when the axis is drawn length pixels long
        /// (Lower at 0, Upper at length).
        /// </summary>
        public float ToPixel(double value, int length)
        {
            double span = Upper - Lower;
            if (span == 0)
            {
                return 0;
            }
            return (float)((value - Lower) * length / span);
        }

        /// <summary>
        /// Value of the grid line index (0..GridCount).
        /// </summary>
        public double GridValue(int index)
        {
            return GridCount <= 0 ? Lower : Lower + (Upper - Lower) * index / GridCount;
        }
    }
}
