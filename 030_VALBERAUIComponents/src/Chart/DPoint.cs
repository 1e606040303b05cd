namespace VALBERA.UI.Components.Chart
{
    /// <summary>
    /// A plotted point: X along the time axis (a sample index), Y the value.
    /// </summary>
    public struct DPoint
    {
        public DPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X;
        public double Y;
    }
}
