using System.Collections.Generic;

namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 数据采集器的一个缓冲区: takes one raw point of every sample (the step its DataCollector
    /// gives) until it shows ItemCapacity points, and keeps every second shown point aside
    /// (newItemPoint), so two full buffers merge into one at twice the step.
    /// </summary>
    public class DataCollectorItem
    {
        /// <summary>
        /// Points a buffer shows when full (the DataCollector's item capacity).
        /// </summary>
        public const int ItemCapacity = 60;

        /// <summary>
        /// 显示的点
        /// </summary>
        public List<DPoint> itemPoint = new List<DPoint>();

        /// <summary>
        /// Every second shown point: what this buffer brings to a merge.
        /// </summary>
        public List<DPoint> newItemPoint = new List<DPoint>();

        /// <summary>
        /// The last point taken; a new buffer starts from the full one's.
        /// </summary>
        public DPoint _curPoint;

        private bool _full;
        private int _rawCount;

        public bool Full
        {
            get { return _full; }
            set { _full = value; }
        }

        public DataCollectorItem()
        {
        }

        public DataCollectorItem(DPoint startPoint)
        {
            _curPoint = startPoint;
        }

        /// <summary>
        /// Counts a raw point and shows it when it is the first of its step. True when a point
        /// was added to the shown ones (the chart redraws).
        /// </summary>
        public bool AddPoint(DPoint point, int sample)
        {
            if (_full)
            {
                return false;
            }
            if (sample < 1)
            {
                sample = 1;
            }
            bool shown = (_rawCount % sample) == 0;
            _rawCount++;
            _curPoint = point;
            // Full once it has counted ItemCapacity steps of raw points.
            _full = _rawCount >= ItemCapacity * sample;
            if (!shown)
            {
                return false;
            }
            if (itemPoint.Count % 2 == 0)
            {
                newItemPoint.Add(point);
            }
            itemPoint.Add(point);
            return true;
        }
    }
}
