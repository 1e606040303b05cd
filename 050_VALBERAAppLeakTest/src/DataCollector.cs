using System;
using System.Collections.Generic;
using VALBERA.UI.Components.Chart;

namespace VALBERA.App.LeakTest
{
    /// <summary>
    /// Keeps the points of the leak test curve for the chart. When more than Capacity points are
    /// held, neighbouring points are merged in pairs (their mean), so the curve keeps its whole
    /// length while the number of plotted points stays bounded.
    /// </summary>
    public class DataCollector
    {
        /// <summary>
        /// The most points handed to the chart: about one a pixel of the chart's width.
        /// </summary>
        public const int Capacity = 480;

        private readonly object _locker = new object();
        private readonly List<DPoint> _points = new List<DPoint>();

        public void AddDataPoint(DPoint point)
        {
            lock (_locker)
            {
                _points.Add(point);
                if (_points.Count > Capacity)
                {
                    List<DPoint> merged = new List<DPoint>(Capacity / 2 + 1);
                    for (int i = 0; i + 1 < _points.Count; i += 2)
                    {
                        merged.Add(new DPoint((_points[i].X + _points[i + 1].X) / 2,
                                              (_points[i].Y + _points[i + 1].Y) / 2));
                    }
                    // An odd point left over is the newest: it stays as it is.
                    if (_points.Count % 2 == 1)
                        merged.Add(_points[_points.Count - 1]);
                    _points.Clear();
                    _points.AddRange(merged);
                }
            }
        }

        public List<DPoint> GetDisplayPoints()
        {
            lock (_locker)
            {
                return new List<DPoint>(_points);
            }
        }
    }
}
