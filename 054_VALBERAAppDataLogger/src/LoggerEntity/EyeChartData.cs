/*
 * Chart data source that keeps one DataCollector per channel and reports display Y bounds for
 * each. Bounds come from the collector's min and max, widened or narrowed to the channel range
 * scaled by RangeRate. GetDisplayLine only fills the bounds and leaves points untouched.
 */
using System.Collections.Generic;
using VALBERA.Apps.Chart;
using VALBERA.Module.Common;
using VALBERA.Module.BaseChannels;
using System;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    /// <summary>
    /// 眼图数据源
    /// </summary>
    public class EyeChartData : IChartData
    {
        /// <summary>
        /// Example: with LRV -10, URV 10 and the default 1.1, bounds lie within -11 to 11.
        /// </summary>
        public double RangeRate { get; set; } = 1.1;

        #region 字段 私有
        public List<DataCollector> _dataCollectors = new List<DataCollector>();

        #endregion

        #region 属性 私有
        private List<BaseChannel> Channels
        {
            get => _channels;
            // A null list is ignored, so the previous channels stay. Any other list rebuilds every
            // collector, which drops data collected so far.
            set
            {
                if (value is null)
                {
                    return;
                }
                _channels.Clear();
                _channels.AddRange(value);
                _dataCollectors.Clear();
                foreach (BaseChannel channel in _channels)
                {
                    _dataCollectors.Add(new DataCollector());
                }
            }
        }
        private List<BaseChannel> _channels = new List<BaseChannel>();


        #endregion

        public EyeChartData(List<BaseChannel> channel)
        {
            Channels = channel;
        }

        public bool GetDisplayLine(int index, out double lower, out double upper, ref List<DPoint> points)
        {
            lower = upper = 0;
            if (index < 0 || index >= _dataCollectors.Count)
                return false;
            GetYMinMax(index, ref lower, ref upper);
            return true;
        }

        /// <summary>
        /// Has no index check, so an out-of-range index throws from the list indexer.
        /// </summary>
        public bool AddPoint(int index, DPoint point)
        {
            return _dataCollectors[index].AddPoint(point);
        }

        public void GetYMinMax(int index, ref double lower, ref double upper)
        {
            TRange range = Channels[index].Range;
            lower = _dataCollectors[index].Min;
            upper = _dataCollectors[index].Max;
            // Without a range, the raw collector min and max are returned, even if NaN.
            if (range is null)
                return;
            if (lower < range.LRV * RangeRate || double.IsNaN(lower))
            {
                lower = range.LRV * RangeRate;
            }
            if (upper > range.URV * RangeRate || double.IsNaN(upper))
            {
                upper = range.URV * RangeRate;
            }
        }
    }
}
