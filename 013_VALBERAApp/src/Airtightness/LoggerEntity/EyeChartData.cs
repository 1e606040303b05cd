/*
 * Supplies y-axis bounds for a chart that draws one line per channel, keeping one DataCollector
 * per channel at the same index. Points arrive through AddPoint, and GetDisplayLine or GetYMinMax
 * turn a collector's min and max into display bounds, limited by the channel's range scaled by
 * RangeRate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALBERA.Module;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.UI.Base;
using VALBERA.App.Base;
using VALBERA.Apps.Chart;

namespace VALBERA.App.Airtightness.LoggerEntity
{
    public class EyeChartData : IChartData
    {
        #region 量程膨胀比[RangeRate]
        /// <summary>
        /// 量程膨胀比
        /// </summary>
        public double RangeRate
        {
            get { return _rangeRate; }
            set { _rangeRate = value; }
        }
        #endregion

        #region 通道列表[Channels]
        /// <summary>
        /// 通道列表
        /// </summary>
        private List<BaseChannel> Channels
        {
            get { return _channels; }
            set
            {
                // A null list leaves the current channels and collectors untouched; otherwise both
                // are rebuilt so that collector i always pairs with channel i.
                if (value != null)
                {
                    _channels.Clear();
                    _channels.AddRange(value);
                    _dataCollectors.Clear();
                    foreach(var item in _channels)
                    {
                        _dataCollectors.Add(new DataCollector());
                    }
                }
            }
        }
        #endregion
        public List<DataCollector> _dataCollectors = new List<DataCollector>();
        private double _rangeRate = 1.1;
        private List<BaseChannel> _channels = new List<BaseChannel>();
        public EyeChartData(List<BaseChannel> channel)
        {
            Channels = channel;
        }
        public bool GetDisplayLine(int index, out double lower, out double upper, ref List<DPoint> points)
        {
            lower = upper = 0;
            // An out-of-range index gives false with both bounds at 0; points is never written.
            if (index < 0 || index >= _dataCollectors.Count)
                return false;
            GetYMinMax(index, ref lower, ref upper);
            return true;
        }
        public bool AddPoint(int index, DPoint point)
        {
            // The index goes straight into the collector list, so it must already be a valid
            // channel index.
            return _dataCollectors[index].AddPoint(point);
        }
        public void GetYMinMax(int index, ref double lower, ref double upper)
        {
            var range = Channels[index].Range;
            lower = _dataCollectors[index].Min;
            upper = _dataCollectors[index].Max;

            // Without a range, the raw collector min and max are returned, NaN included.
            if (range == null)
                return;

            // Example with LRV 0, URV 100 and rate 1.1: a min of -5 becomes 0 and a max of 150
            // becomes 110, while NaN bounds also take these values.
            if (lower < range.LRV * _rangeRate||double.IsNaN(lower))
            {
                lower = range.LRV * _rangeRate ;
            }
            if (upper > range.URV * _rangeRate || double.IsNaN(upper))
            {
                upper = range.URV * _rangeRate;
            }

        }
    }
}
