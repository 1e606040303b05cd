/*
 * Keeps one DataCollector per channel, so a single index picks both a channel and its collector.
 * Points arrive through AddPoint, and GetDisplayLine bounds the collected minimum and maximum by
 * the channel range scaled by RangeRate.
 */
using VALBERA.Apps.Chart;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using System;
using System.Collections.Generic;

namespace VALBERA.App.DataLogger.LoggerEntity
{

    public class EyeChartData : IChartData
    {
        private List<BaseChannel> _channels = new List<BaseChannel>();
        public List<DataCollector> _dataCollectors = new List<DataCollector>();

        public EyeChartData(List<BaseChannel> channel)
        {
            Channels = channel;
        }
        public bool GetDisplayLine(int index, out double lower, out double upper, ref List<DPoint> points)
        {
            lower = upper = 0;
            // An out-of-range index returns false with both bounds left at zero.
            if (index < 0 || index >= _dataCollectors.Count)
            {
                return false;
            }

            GetYMinMax(index, ref lower, ref upper);

            return true;
        }
        private double _rangeRate = 1.1;

        public double RangeRate
        {
            get { return _rangeRate; }
            set { _rangeRate = value; }
        }

        /// <summary>
        /// The index must lie within the channel list; the collector decides the result.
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
            // With no range, the raw collector extremes are returned, which may be NaN.
            if (range == null)
            {
                return;
            }
            // With LRV 0, URV 100 and rate 1.1, the bounds stay within 0 to 110: a minimum of -5
            // becomes 0, a maximum of 120 becomes 110, and NaN takes the limit.
            if (lower < range.LRV * _rangeRate || double.IsNaN(lower))
            {
                lower = range.LRV * _rangeRate;
            }
            if (upper > range.URV * _rangeRate || double.IsNaN(upper))
            {
                upper = range.URV * _rangeRate;
            }
        }

        private List<BaseChannel> Channels
        {
            get { return _channels; }

            set
            {
                // Assigning null keeps the current channels and collectors.
                if (value != null)
                {
                    _channels.Clear();
                    _channels.AddRange(value);

                    // Rebuilding drops all collected points and keeps one collector per channel.
                    _dataCollectors.Clear();
                    foreach (BaseChannel channel in _channels)
                    {
                        _dataCollectors.Add(new DataCollector());
                    }
                }
            }
        }
    }
}
