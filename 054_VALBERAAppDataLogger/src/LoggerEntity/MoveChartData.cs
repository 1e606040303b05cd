/*
 * Keeps chart data for a list of channels, with one DrawingDataManager and one
 * StatisticDataManager per channel, both indexed by the channel's position in Channels. Setting
 * Channels rebuilds both sets of managers. AddPoint sends each new point to both managers of a
 * channel. GetDisplayLine copies that channel's drawing points into a caller's list and derives Y
 * bounds from them, while the three-argument GetYMinMax takes its bounds from the statistics set
 * chosen by the current logger model. Both bound methods clamp their result to the channel range
 * widened by 10 percent.
 */
using VALBERA.Apps.Chart;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Core;
using VALBERA.Module.Common;
using System.Collections.Generic;
using SelreFen.IO.Log;
using VALBERA.Resources;
using VALBERA.Module.BaseChannels;
using System;
using VALBERA.Module.ElectricM;
using SelreFen.Conversion;
using System.Collections.Concurrent;
using VALBERA.App.DataLogger.UI;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    public class MoveChartData : IChartData
    {
        /// <summary>
        /// Filled by the static DrawingDataManager.InitializeDrawingDataManagers through an out
        /// argument, and set to null by Clear.
        /// </summary>
        DrawingDataManager[] _dataCollectors = null;
        private int _intervalMilliSeconds;
        private int _samples;
        List<StatisticDataManager> _statisticManagers = new List<StatisticDataManager>();
        List<BaseChannel> _channels = new List<BaseChannel>();

        public int IntervalMilliSeconds
        {
            get { return _intervalMilliSeconds; }
            set { _intervalMilliSeconds = value; }
        }

        public int Samples
        {
            get { return _samples; }
            set { _samples = value; }
        }

        public List<BaseChannel> Channels
        {
            get { return _channels; }
            set
            {
                // A null value is ignored, and the previous channels and managers stay in place.
                if (value != null)
                {
                    _channels.Clear();
                    _channels.AddRange(value);
                    _statisticManagers.Clear();
                    // Replaces the drawing array with one manager per channel, each sized by the
                    // current Samples value.
                    DrawingDataManager.InitializeDrawingDataManagers(_channels.Count, _samples, out _dataCollectors);
                    foreach (var item in _channels)
                    {
                        StatisticDataManager manager = new StatisticDataManager();
                        // Each channel gets a statistics manager sized by Samples with the fixed
                        // arguments 0 and 100; the list is emptied first, so the index stays
                        // aligned with the channel.
                        manager.Initialize(Samples, 0, 100);
                        _statisticManagers.Add(manager);

                    }
                }

            }
        }
        /// <summary>
        /// 初始化已有的记录，由记录初始化
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="intervalMilliSeconds"></param>
        /// <param name="samples"></param>
        public MoveChartData(List<BaseChannel> channels, int intervalMilliSeconds, int samples)
        {
            // Samples must be stored before Channels is assigned, because the Channels setter
            // sizes both sets of managers from it.
            this._intervalMilliSeconds = intervalMilliSeconds;
            this._samples = samples;
            Channels = channels;
        }
        public StatisticDataManager GetStatisticInfo(int index)
        {
            return _statisticManagers[index];
        }

        public DrawingDataManager GetDrawingDataManager(int index)
        {
            return _dataCollectors[index];
        }
        public string GetCurrentValue(int index)
        {
            var channel = Channels[index];
            return _dataCollectors[index].CurrentPoint.Y.Format(channel.Decimals);
        }
        /// <summary>
        /// Also calls the static uninitializer of DrawingDataManager. The index-based accessors
        /// have no managers to return until Channels is assigned again.
        /// </summary>
        public void Clear()
        {
            _dataCollectors = null;
            DrawingDataManager.UnnitializeDrawingDataManagers();
            _statisticManagers.Clear();
        }
        /// <summary>
        /// Sets both bounds to 0, then returns false for an index outside the drawing array or when
        /// the manager yields no data. Otherwise the points are appended to the caller's list
        /// without replacing its content, and the bounds come from the four-argument GetYMinMax
        /// over the same points. An exception is logged with its stack trace, and the method still
        /// returns true.
        /// </summary>
        public bool GetDisplayLine(int index, out double lower, out double upper, ref List<DPoint> points)
        {
            lower = upper = 0;
            DPoint[] drawingDatas;
            try
            {
                if (index < 0 || index >= _dataCollectors.Length)
                {
                    return false;
                }
                _dataCollectors[index].GetDrawingDatas(out drawingDatas);
                if (drawingDatas == null)
                {
                    return false;
                }
                GetYMinMax(index, ref lower, ref upper, drawingDatas);
                points.AddRange(drawingDatas);
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(MoveChartData), e.StackTrace);
            }
            return true;
        }


        /// <summary>
        /// Feeds the point to the statistics manager and then to the drawing manager of the same
        /// channel. The result is always true.
        /// </summary>
        public bool AddPoint(int index, DPoint point)
        {
            _statisticManagers[index].AddPoint(point);
            _dataCollectors[index].AddPoint(point);
            return true;
        }

        /// <summary>
        /// Picks the statistics set by DataLoggerManager.Entity.Model: all data for Eye and for any
        /// other model, start data for Move, and static data for Statistics. If that set is null,
        /// lower and upper keep the values the caller passed in.
        /// </summary>
        public void GetYMinMax(int index, ref double lower, ref double upper)
        {
            TRange range = Channels[index].Range;
            SegmentStatisticInfo currentStatistive = null;

            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Eye:
                    currentStatistive = _statisticManagers[index].StatisticInfoForAllDatas;
                    break;
                case DataLoggerModel.Move:
                    currentStatistive = _statisticManagers[index].StatisticInfoForStartDatas;
                    break;
                case DataLoggerModel.Statistics:
                    currentStatistive = _statisticManagers[index].StatisticInfoForStaticDatas;
                    break;
                default:
                    currentStatistive = _statisticManagers[index].StatisticInfoForAllDatas;
                    break;
            }

            if (currentStatistive == null)
            {
                return;
            }
            lower = currentStatistive.Min;
            upper = currentStatistive.Max;
            if (range == null)
            {
                return;
            }
            // With LRV -10 and URV 100 the allowed band is -11 to 110. A lower of -20, NaN or
            // above 110 becomes -11, and an upper of 200, NaN or below -11 becomes 110.
            if (lower < range.LRV - Math.Abs(range.LRV) * 0.1 || double.IsNaN(lower) || lower > range.URV * 1.1)
            {
                lower = range.LRV - Math.Abs(range.LRV) * 0.1;
            }
            if (upper > range.URV * 1.1 || double.IsNaN(upper) || upper < range.LRV - Math.Abs(range.LRV) * 0.1)
            {
                upper = range.URV * 1.1;
            }
        }

        /// <summary>
        /// 求曲线的上下幅值
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <param name="lower">曲线的下幅值</param>
        /// <param name="upper">曲线的上幅值</param>
        /// <param name="points">一维曲线点位值</param>
        /// <returns></returns>
        public void GetYMinMax(int index, ref double lower, ref double upper, DPoint[] points)
        {
            TRange range = Channels[index].Range;
            lower = upper = double.NaN;
            // Points whose PointType is above WaveCircle are left out. The first kept point seeds
            // both bounds, and later points widen one side.
            foreach (var p in points)
            {
                if (p.PointType > DPointType.WaveCircle)
                    continue;
                if (double.IsNaN(lower) && double.IsNaN(upper))
                    lower = upper = p.Y;
                if (p.Y > upper)
                    upper = p.Y;
                else if (p.Y < lower)
                    lower = p.Y;
            }
            // With no kept points, both bounds are still NaN here. Without a range they are
            // returned as NaN; with a range, the checks below replace them with the band edges.
            if (range == null)
            {
                return;
            }
            if (lower < range.LRV - Math.Abs(range.LRV) * 0.1 || double.IsNaN(lower) || lower > range.URV * 1.1)
            {
                lower = range.LRV - Math.Abs(range.LRV) * 0.1;
            }
            if (upper > range.URV * 1.1 || double.IsNaN(upper) || upper < range.LRV - Math.Abs(range.LRV) * 0.1)
            {
                upper = range.URV * 1.1;
            }
        }
    }
}
