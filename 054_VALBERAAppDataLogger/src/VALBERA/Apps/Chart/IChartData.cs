namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 曲线数据源: the points of each channel's line that a chart draws.
    /// </summary>
    public interface IChartData
    {
        /// <summary>
        /// The points of line index to draw and the Y range they need; false when there is none.
        /// </summary>
        bool GetDisplayLine(int index, out double lower, out double upper, ref System.Collections.Generic.List<DPoint> points);

        /// <summary>
        /// Adds a point to line index; false when it was not taken.
        /// </summary>
        bool AddPoint(int index, DPoint point);

        /// <summary>
        /// Widens lower/upper to the Y range of line index.
        /// </summary>
        void GetYMinMax(int index, ref double lower, ref double upper);
    }
}
