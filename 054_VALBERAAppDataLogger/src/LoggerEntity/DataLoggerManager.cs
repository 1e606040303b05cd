/*
 * Coordinates per-channel data logging for a chart. Init builds a MoveChartData, and AddPoint
 * feeds points into it. After each point, AddPoint raises a statistics event with the figures for
 * the range the current mode picks. Eye mode reports all data, Move mode reports the range from
 * UpdateStartPoint, and Statistics mode reports one of two ranges set by UpdateStatisticInterval
 * or UpdateStatisticDrawInterVal. Those updaters split indices into fixed-size segments and build
 * a range's statistics from partial point reads at its ends plus stored whole-segment statistics
 * in between. Init must run before any member that touches the chart data, and Clear drops that
 * data again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using VALBERA.Apps.Chart;
using VALBERA.Module.BaseChannels;
using System.Linq;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.Module.Common;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    /// <summary>
    /// Usually reached through Entity as one shared instance, but the public constructor also
    /// allows separate instances.
    /// </summary>
    public class DataLoggerManager : IDisposable
    {
        /// <summary>
        /// Eye is the starting mode. Init and GetSaveChartDisplayLine both reset to it by writing
        /// this field, without raising OnModelChanged.
        /// </summary>
        private DataLoggerModel _model = DataLoggerModel.Eye;
        private List<BaseChannel> _channels = new List<BaseChannel>();
        private MoveChartData _moveChart;
        /// <summary>
        /// Counts AddPoint calls. Only assigning a non-null list to Channels resets it; Init does
        /// not.
        /// </summary>
        private int _loggedCount = 0;

        /// <summary>
        /// 属性漂移量线段统计方法
        /// </summary>
        private OnStatisticsValueChangedEventHandler onStatisticsValueChanged = null;

        /// <summary>
        /// Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe calls
        /// cannot lose a handler. Handlers run on whichever thread calls AddPoint.
        /// </summary>
        public event OnStatisticsValueChangedEventHandler OnStatisticsValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onStatisticsValueChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onStatisticsValueChanged -= value; }
        }

        /// <summary>
        /// 模式改变事件处理
        /// </summary>
        private OnDataLoggerModelChangedEventHandler onModelChanged = null;
        public event OnDataLoggerModelChangedEventHandler OnModelChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onModelChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onModelChanged -= value; }
        }

        /// <summary>
        /// 数据记录模式
        /// </summary>
        public DataLoggerModel Model
        {
            get { return _model; }
            set
            {
                // Setting the current mode again does nothing: no ModelShift and no event.
                if (_model != value)
                {
                    _model = value;
                    //模式改变对应采集点索引归1
                    DataPickingManager.Entity.ModelShift();
                    // The event fires after the field and DataPickingManager are already updated,
                    // so handlers see the new state.
                    if (onModelChanged != null)
                    {
                        onModelChanged(value);
                    }
                }
            }
        }

        public List<BaseChannel> Channels
        {
            get
            {
                return _channels;
            }
            set
            {
                // A null assignment is ignored and keeps both the channels and the count. A
                // non-null list is copied into the existing list, whose Count drives the
                // per-channel loops in the update methods.
                if (value != null)
                {
                    _channels.Clear();

                    _channels.AddRange(value);

                    _loggedCount = 0;
                }
            }
        }

        //统计方式
        private StatisticModel currentStatisticModel;

        #region 数据统计类型
        /// <summary>
        /// 统计动态、静态
        /// </summary>
        public StatisticModel CurrentStatisticModel
        {
            // Only stored and returned here. AddPoint chooses between dynamic and static ranges
            // from DataPickingManager's own CurrentStatisticModel, not from this value.
            get { return currentStatisticModel; }
            set { currentStatisticModel = value; }
        }
        #endregion 数据统计类型

        #region 单例

        private static object syncObject = new object();
        /// <summary>
        /// Volatile makes a thread that skips the lock see a fully built instance rather than a
        /// half-constructed one.
        /// </summary>
        private static volatile DataLoggerManager entity = null;

        public static DataLoggerManager Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        // Checked again inside the lock, so two threads that both saw null do not
                        // each create an instance.
                        if (entity == null)
                        {
                            entity = new DataLoggerManager();
                        }
                    }
                }
                return (entity);
            }
        }

        public DataLoggerManager() { }

        #endregion

        /// <summary>
        /// 初始化数据计时器
        /// </summary>
        /// <param name="intervalMilliSeconds">采样时间间隔，单位是毫秒</param>
        /// <param name="samples">采样总数量</param>
        public void Init(List<BaseChannel> channels, int intervalMilliSeconds, int samples)
        {
            // Writing the field directly skips the Model setter, so no ModelShift call and no
            // OnModelChanged event happen here; DataPickingManager is re-initialised instead.
            _model = DataLoggerModel.Eye;
            DataPickingManager.Entity.init(intervalMilliSeconds, samples, 5);
            // Keeps the caller's list object itself, unlike the Channels setter, which copies the
            // items.
            _channels = channels;
            // A new chart-data object replaces the old one, so points and statistics logged before
            // this call are no longer reachable through this manager.
            _moveChart = new MoveChartData(channels, intervalMilliSeconds, samples);
        }

        /// <summary>
        /// 获取绘图数据线
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <param name="lower">范围下限</param>
        /// <param name="upper">范围上限</param>
        /// <param name="points">绘图数据线点集合</param>
        /// <returns>是否获取成功</returns>
        public bool GetDisplayLine(int index, out double lower, out double upper, ref List<DPoint> points)
        {
            // The list is cleared and the bounds zeroed first, so the false return for any other
            // mode leaves an empty list and a 0 to 0 range.
            points.Clear();
            lower = upper = 0;
            switch (_model)
            {
                case DataLoggerModel.Eye:
                case DataLoggerModel.Move:
                case DataLoggerModel.Statistics:
                   return _moveChart.GetDisplayLine(index, out lower, out upper, ref points);
                default: break;
            }
            return false;
        }

        /// <summary>
        /// 获取持续模式曲线数据
        /// </summary>
        public bool GetSaveChartDisplayLine(int index, out double lower, out double upper, ref List<DPoint> points)
        {
            // Forces Eye silently, without ModelShift or the event, so later AddPoint calls report
            // all-data statistics until Model is set again.
            _model = DataLoggerModel.Eye;
            return _moveChart.GetDisplayLine(index, out lower, out upper, ref points);
        }

        /// <summary>
        /// 添加数据点
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <param name="point">添加点</param>
        /// <returns>执行情况</returns>
        public bool AddPoint(int index, DPoint point)
        {
            // The chart's result is passed back, but counting, statistics selection and the event
            // still run when it is false.
            bool value = _moveChart.AddPoint(index, point);
            _loggedCount++;
                SegmentStatisticInfo segment = null;
                switch (_model)
                {
                    case DataLoggerModel.Eye:
                        //返回添加的数据点的最新统计量
                        segment = _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas;
                        break;
                    case DataLoggerModel.Move:
                        //返回添加的数据点的最新统计量
                        segment = _moveChart.GetStatisticInfo(index).StatisticInfoForStartDatas;
                        break;
                    case DataLoggerModel.Statistics:
                        // Reads DataPickingManager's model. Dynamic reports the range kept by
                        // UpdateStatisticDrawInterVal; any other value reports the range kept by
                        // UpdateStatisticInterval.
                        if (DataPickingManager.Entity.CurrentStatisticModel == StatisticModel.Dynamic)
                        {
                            segment = _moveChart.GetStatisticInfo(index).StatisticInfoForStaticDrawingDatas;
                        }
                        else
                        {
                            segment = _moveChart.GetStatisticInfo(index).StatisticInfoForStaticDatas;
                        }
                        break;
                    // Any other mode value falls back to the all-data statistics, the same as Eye.
                    default:
                        //返回添加的数据点的最新统计量
                        segment = _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas;
                        break;
                }

                //统计值改变事件
                if (onStatisticsValueChanged != null && segment != null)
                {
                    // Skipped when there are no subscribers or the chosen range has no statistics
                    // object. Min and max go out as text; average, peak-to-peak and standard
                    // deviation go out as numbers.
                    onStatisticsValueChanged(index, point.Text, segment.MinText, segment.MaxText, segment.Average, segment.PeakToPeak, segment.StandardDeviation);
                }
            return value;
        }

        /// <summary>
        /// 为属性漂移量
        /// </summary>
        /// <param name="startPointIndex"></param>
        public void UpdateStartPoint(int startPointIndex)
        {
            // Any exception, such as division by zero when the segment size is 0 or an index
            // outside the list, is logged with its stack trace and swallowed. A failure midway
            // leaves earlier channels updated and later ones unchanged.
            try
            {
                // Channel 0's counts set the segment geometry for every channel. dataCount is the
                // index of the newest point, so 5000 logged points give 4999.
                int dataCount = _moveChart.GetStatisticInfo(0).DataCount - 1;
                int countPerSegment = _moveChart.GetStatisticInfo(0).DataCountPerSegment; 
                int currentStartSegment = startPointIndex / countPerSegment;
                // With 1000 per segment, a dataCount of 4999 gives last segment 4. A start in a
                // segment beyond that matches neither branch below and changes nothing.
                int maxSegment = dataCount / countPerSegment;
                DPoint[] drawingPoints;
                // This channel-0 segment supplies the nominal segment start used for every
                // channel's read.
                SegmentStatisticInfo segmentInfo = _moveChart.GetStatisticInfo(0).StatisticInfoList[currentStartSegment];
                // A start in an earlier segment takes points up to that segment's end:
                // NominalStartIndex 2000 + 1000 - 2350 gives 650. In the last segment the read
                // runs through dataCount, so start 4350 with dataCount 4999 gives 650.
                if (currentStartSegment < maxSegment)
                {
                    int drawingCount;
                    for (int i = 0; i < Channels.Count; i++)
                    {
                        //开始段取其统计区间内的数据
                        drawingCount = _moveChart.GetDrawingDataManager(i).GetDrawingDatas(startPointIndex, segmentInfo.NominalStartIndex + countPerSegment - startPointIndex, out drawingPoints);
                        // Each channel receives its start index, start segment and a fresh list
                        // made from the points read.
                        _moveChart.GetStatisticInfo(i).SetStartStatistic(startPointIndex, currentStartSegment, new List<DPoint>(drawingPoints));
                    }
                }
                else if (currentStartSegment == maxSegment)
                {
                    //取当前采集段内的数据
                    for (int i = 0; i < Channels.Count; i++)
                    {
                        //开始段取其统计区间内的数据
                        int drawingCount = _moveChart.GetDrawingDataManager(i).GetDrawingDatas(startPointIndex, dataCount - startPointIndex + 1, out drawingPoints);
                        _moveChart.GetStatisticInfo(i).SetStartStatistic(startPointIndex, currentStartSegment, new List<DPoint>(drawingPoints));
                    }
                }

            }
            catch (Exception exp)
            {
                LogHelper.WriteInfo(typeof(DataLoggerManager), exp.StackTrace);
            }
        }

        /// <summary>
        /// 为动态统计区间设置统计数据
        /// </summary>
        /// <param name="startPointIndex">开始数据索引</param>
        /// <param name="endPointIndex">结束数据索引</param>
        public void UpdateStatisticDrawInterVal(int startPointIndex, int endPointIndex)
        {
            // Exceptions are logged with their stack trace and swallowed, so the caller sees no
            // error and channels not yet reached keep their previous range.
            try
            {
                int dataCountPerSegment = _moveChart.GetStatisticInfo(0).DataCountPerSegment;
                // The count excludes endPointIndex: start 1500 and end 4200 give 2700.
                int nominalDataCount = endPointIndex - startPointIndex;
                int segmentStartPointIndex = _moveChart.GetStatisticInfo(0).StatisticInfoForStaticDrawingDatas.NominalStartIndex;
                int segmentDataCount = _moveChart.GetStatisticInfo(0).StatisticInfoForStaticDrawingDatas.NominalDataTotalCount;
                // Shifted down by one before being compared with the start and end segment indices
                // below.
                int currentSegmentIndex = _moveChart.GetStatisticInfo(0).CurrentSegmentIndex - 1;
                int startSegmentIndex = startPointIndex / dataCountPerSegment;
                // With 1000 per segment, start 1500 falls in segment 1 and end 4200 in segment 4.
                // The early return below skips the work when the range matches the stored one, or
                // when the end segment comes before the start segment. Unlike
                // UpdateStatisticInterval, a range with start equal to end is still processed.
                int endSegmentIndex = endPointIndex / dataCountPerSegment;

                //判断统计区域是否发生变化
                if ((startPointIndex == segmentStartPointIndex && nominalDataCount == segmentDataCount) || startSegmentIndex > endSegmentIndex)
                    return;

                // When both ends share a segment, the whole range is read as points in one call,
                // wherever the current segment is.
                if (startSegmentIndex == endSegmentIndex)
                {
                    for(int i = 0; i < Channels.Count; i++)
                    {
                        _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDrawingDatas = GetStartSegmentEqualsEndSegment(i, startPointIndex, nominalDataCount);
                    }
                }
                //开始采集段<结束采集段
                else if (startSegmentIndex < endSegmentIndex)
                {
                    //开始段<当前段<结束段
                    if (startSegmentIndex < currentSegmentIndex && currentSegmentIndex < endSegmentIndex)
                    {
                        // Example: start segment 1, current 3, end 4. This takes points from 1500
                        // to the end of segment 1, then the stored statistics of segments 2 and 3.
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDrawingDatas = GetEndSegmentGreaterCurrentSegment(i, startPointIndex, nominalDataCount, startSegmentIndex,
                                                                dataCountPerSegment, currentSegmentIndex);
                        }
                    }
                    else if (startSegmentIndex > currentSegmentIndex)
                    {
                        // The start lies in a segment beyond the current one, so no points exist
                        // yet. Each channel gets an empty statistics object holding only the
                        // nominal count and start.
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            SegmentStatisticInfo info = new SegmentStatisticInfo(nominalDataCount, startPointIndex);
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDrawingDatas = info;
                        }
                    }
                    else if (startSegmentIndex == currentSegmentIndex)
                    {
                        // Only the part of the start segment from startPointIndex onward is
                        // counted, because later segments hold no data yet.
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDrawingDatas = GetStartSegmentEqualsCurrentSegment(i, startPointIndex, nominalDataCount, startSegmentIndex,
                                                                    dataCountPerSegment);
                        }
                    }
                    //当前段<开始段<结束段
                    else if (currentSegmentIndex > endSegmentIndex)
                    {
                        // The whole range is already logged: a partial start segment, whole middle
                        // segments and a whole or partial end segment.
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDrawingDatas = GetCurrentSegmentGreaterEndSegment(i, startPointIndex, nominalDataCount, dataCountPerSegment,
                                                                            startSegmentIndex, endSegmentIndex, endPointIndex);
                        }
                    }
                    else if (currentSegmentIndex == endSegmentIndex)
                    {
                        // The end segment is the current one, so its end part is checked against
                        // the newest stored segment.
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDrawingDatas = GetCurrentSegmentEqualsEndSegment(i, startPointIndex, nominalDataCount, dataCountPerSegment,
                                                                                startSegmentIndex, endSegmentIndex, endPointIndex);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteInfo(typeof(DataLoggerManager), exp.StackTrace);
            }
        }

        /// <summary>
        /// 为统计区间设置统计数据
        /// </summary>
        /// <param name="startPointIndex">开始数据索引</param>
        /// <param name="endPointIndex">结束数据索引</param>
        public void UpdateStatisticInterval(int startPointIndex, int endPointIndex)
        {
            // Exceptions are logged and swallowed here too, so a failure midway leaves later
            // channels with their previous static range.
            try
            {
                int dataCountPerSegment = _moveChart.GetStatisticInfo(0).DataCountPerSegment;
                // Compared with the stored static range, which AddPoint reports in Statistics mode
                // when DataPickingManager's model is not Dynamic.
                int segmentStartPointIndex = _moveChart.GetStatisticInfo(0).StatisticInfoForStaticDatas.NominalStartIndex;
                int segmentDataCount = _moveChart.GetStatisticInfo(0).StatisticInfoForStaticDatas.NominalDataTotalCount;

                int startSegmentIndex = startPointIndex / dataCountPerSegment;
                int endSegmentIndex = endPointIndex / dataCountPerSegment;
                int currentSegmentIndex = _moveChart.GetStatisticInfo(0).CurrentSegmentIndex - 1;
                // An empty range, where start equals end, also returns early below, unlike in
                // UpdateStatisticDrawInterVal. Start 1500 and end 4200 give 2700.
                int nominalCount = endPointIndex - startPointIndex;

                //判断统计区域是否发生变化
                if ((startPointIndex == segmentStartPointIndex && nominalCount == segmentDataCount) || startSegmentIndex > endSegmentIndex ||
                    startPointIndex == endPointIndex)
                    return;
               
                // The branches below match UpdateStatisticDrawInterVal case for case, but they
                // write StatisticInfoForStaticDatas.
                if (startSegmentIndex == endSegmentIndex)
                {
                    for(int i = 0; i < Channels.Count; i++)
                    {
                        _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDatas = GetStartSegmentEqualsEndSegment(i, startPointIndex, nominalCount);
                    }
                }
                //开始采集段<结束采集段
                else if (startSegmentIndex < endSegmentIndex)
                {
                    //开始段<当前段<结束段
                    if (startSegmentIndex < currentSegmentIndex && currentSegmentIndex < endSegmentIndex)
                    {
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDatas = GetEndSegmentGreaterCurrentSegment(i, startPointIndex, nominalCount, startSegmentIndex,
                                                                dataCountPerSegment, currentSegmentIndex);
                        }
                    }
                    else if (startSegmentIndex > currentSegmentIndex)
                    {
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            SegmentStatisticInfo info = new SegmentStatisticInfo(nominalCount, startPointIndex);
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDatas = info;
                        }
                    }
                    else if (startSegmentIndex == currentSegmentIndex)
                    {
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDatas = GetStartSegmentEqualsCurrentSegment(i, startPointIndex, nominalCount, startSegmentIndex,
                                                                    dataCountPerSegment);
                        }
                    }
                    //当前段<开始段<结束段
                    else if (currentSegmentIndex > endSegmentIndex)
                    {
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDatas = GetCurrentSegmentGreaterEndSegment(i, startPointIndex, nominalCount, dataCountPerSegment,
                                                                            startSegmentIndex, endSegmentIndex, endPointIndex);
                        }
                    }
                    else if (currentSegmentIndex == endSegmentIndex)
                    {
                        for(int i = 0; i < Channels.Count; i++)
                        {
                            _moveChart.GetStatisticInfo(i).StatisticInfoForStaticDatas = GetCurrentSegmentEqualsEndSegment(i, startPointIndex, nominalCount, dataCountPerSegment,
                                                                                startSegmentIndex, endSegmentIndex, endPointIndex);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteInfo(typeof(DataLoggerManager), exp.StackTrace);
            }
        }

        /// <summary>
        /// 开始区间和结束区间在同一个采集段
        /// </summary>
        /// <param name="index">哪一条线</param>
        /// <param name="startPointIndex">开始计算下标</param>
        /// <param name="statisticCount">包含数据的个数</param>
        /// <returns>统计数据</returns>
        private SegmentStatisticInfo GetStartSegmentEqualsEndSegment(int index, int startPointIndex, int statisticCount)
        {
            DPoint[] points;
            //取开始段起始点到结束段起始点之间的数据
            int i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(startPointIndex, statisticCount, out points);
            // The nominal count and start are recorded even when no points come back.
            SegmentStatisticInfo segment = new SegmentStatisticInfo(statisticCount, startPointIndex);
            // i is the number of points actually returned. It can be below statisticCount when the
            // range runs past logged data, and 0 leaves empty statistics.
            if (i > 0)
            {
                segment.AddPoints(new List<DPoint>(points), 0, i);
            }
            return segment;
        }

        /// <summary>
        /// 开始段<当前段<结束段
        /// </summary>
        /// <param name="index">哪一条线</param>
        /// <param name="startPointIndex">统计数据开始点</param>
        /// <param name="statisticCount">包含数据的个数</param>
        /// <param name="startSegment">开始段索引</param>
        /// <param name="dataCountPerSegment">每一段数据的个数</param>
        /// <param name="currentSegmentIndex">当前段索引</param>
        /// <returns>统计数据</returns>
        private SegmentStatisticInfo GetEndSegmentGreaterCurrentSegment(int index, int startPointIndex, int statisticCount, int startSegment, int dataCountPerSegment, int currentSegmentIndex)
        {
            // Builds the range's statistics from the part of the start segment from
            // startPointIndex onward, then adds the stored statistics of each following segment up
            // to the current one.
            DPoint[] points;
            //新建一个统计数据，存储到当前段之内的统计数据
            SegmentStatisticInfo segment = new SegmentStatisticInfo(statisticCount, startPointIndex);

            //统计到当前段的统计数据
            int i = 0;
            // The stored statistics for the start segment. Its NominalStartIndex marks the
            // segment's first index.
            SegmentStatisticInfo currentInfo = _moveChart.GetStatisticInfo(index).StatisticInfoList[startSegment];
            //开始段起始点到开始段终点之间的值
            if (startPointIndex != currentInfo.NominalStartIndex)
            {
                // Reads up to the end of the start segment: with segment start 1000, 1000 per
                // segment and start 1500, it asks for 500 points.
                i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(startPointIndex, currentInfo.NominalStartIndex + dataCountPerSegment - startPointIndex, out points);
                if (i > 0)
                {
                    segment.AddPoints(new List<DPoint>(points), 0, i);
                }
            }
            else
            {
                // A start exactly on the segment boundary uses the stored whole-segment statistics
                // instead of reading points, with the nominal count set to the range's count.
                segment = currentInfo;
                segment.NominalDataTotalCount = statisticCount;
            }

            //计算区间内的统计数据
            SegmentStatisticInfo middleInfo = SegmentStatisticInfo.Add(segment,
                _moveChart.GetStatisticInfo(index).GetSegmentStatisticInfo(startSegment + 1, currentSegmentIndex - startSegment));

            // The middle request covers segments startSegment + 1 through currentSegmentIndex:
            // start 1 and current 3 ask for 2 segments. A null sum returns the start-segment
            // statistics alone.
            if (middleInfo == null)
            {
                return segment;
            }
            else
            {
                //返回整个开始段+中间段统计数据
                return middleInfo;
            }
        }

       /// <summary>
        /// 开始段=当前段
        /// </summary>
        /// <param name="index">哪一条线</param>
        /// <param name="startPointIndex">统计数据开始点</param>
        /// <param name="statisticCount">包含数据的个数</param>
        /// <param name="startSegment">开始段索引</param>
        /// <param name="dataCountPerSegment">每一段数据的个数</param>
        /// <returns>统计数据</returns>
        private SegmentStatisticInfo GetStartSegmentEqualsCurrentSegment(int index, int startPointIndex, int statisticCount, int startSegment, int dataCountPerSegment)
        {
            DPoint[] points;
            //新建一个统计数据，存储到当前段之内的统计数据
            SegmentStatisticInfo segment = new SegmentStatisticInfo(statisticCount, startPointIndex);
            // The start segment's stored statistics are used only to test whether startPointIndex
            // sits on its boundary.
            SegmentStatisticInfo currentInfo = _moveChart.GetStatisticInfo(index).StatisticInfoList[startSegment];

            //开始区间和统计区间在同一段
            if (startPointIndex == currentInfo.NominalStartIndex)
            {
                // An aligned start takes the newest list entry rather than the entry at
                // startSegment, and sets its nominal count to the range's count.
                segment = _moveChart.GetStatisticInfo(index).StatisticInfoList.Last();
                segment.NominalDataTotalCount = statisticCount;
            }
            else
            {
                // Reads from startPointIndex to the end of the start segment. Fewer points can
                // come back while that segment is still filling.
                int i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(startPointIndex, currentInfo.NominalStartIndex + dataCountPerSegment - startPointIndex, out points);
                if (i > 0)
                {
                    segment.AddPoints(new List<DPoint>(points), 0, i);
                }
            }
            return segment;
        }

        /// <summary>
        /// 当前段<开始段<结束段
        /// </summary>
        /// <param name="index">哪一条线</param>
        /// <param name="startPointIndex">统计数据开始点</param>
        /// <param name="statisticCount">包含数据的个数</param>
        /// <param name="dataCountPerSegment">每一段数据的个数</param>
        /// <param name="startSegment">开始段索引</param>
        /// <param name="endSegment">结束段索引</param>
        /// <param name="endPointIndex">统计数据结束点</param>
        /// <returns>统计数据</returns>
        private SegmentStatisticInfo GetCurrentSegmentGreaterEndSegment(int index, int startPointIndex, int statisticCount, int dataCountPerSegment, int startSegment,
                                                         int endSegment, int endPointIndex)
        {
            // Builds a range that lies wholly in logged data: a partial or whole start segment,
            // whole middle segments, then either the whole end segment or its points up to
            // endPointIndex.
            DPoint[] points;
            bool isExcute1 = false;
            //新建一个统计数据，存储到当前段之内的统计数据
            SegmentStatisticInfo segment = new SegmentStatisticInfo(statisticCount, startPointIndex);

            //统计到当前段的统计数据
            SegmentStatisticInfo currentInfo = _moveChart.GetStatisticInfo(index).StatisticInfoList[startSegment];
            int i = 0;
            if (startPointIndex != currentInfo.NominalStartIndex)
            {
                //开始段起始点到开始段终点之间的值
                i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(startPointIndex, currentInfo.NominalStartIndex + dataCountPerSegment - startPointIndex, out points);
                if (i > 0)
                {
                    segment.AddPoints(new List<DPoint>(points), 0, i);
                }
            }
            else
            {
                segment = currentInfo;
                segment.NominalDataTotalCount = statisticCount;
            }

            //计算中间段之间的统计数据
            SegmentStatisticInfo middleInfo = _moveChart.GetStatisticInfo(index).GetSegmentStatisticInfo(startSegment + 1, endSegment - startSegment - 1);

            // The middle count is endSegment - startSegment - 1: start 1 and end 4 cover segments
            // 2 and 3, and adjacent segments give 0.
            middleInfo = SegmentStatisticInfo.Add(segment, middleInfo);

            // A null sum means only the start part counts, so it stands alone.
            if (middleInfo == null)//如果只有开始区间，则返回开始区间数据
            {
                middleInfo = segment;
            }

            //统计到结尾段的统计数据
            SegmentStatisticInfo endInfo = _moveChart.GetStatisticInfo(index).StatisticInfoList[endSegment];
            //结束段的终点到结尾值
            if (endPointIndex >= (endInfo.NominalStartIndex + endInfo.TotalDataCount))
            {
                // An end at or past the end of the segment's stored data takes the whole segment:
                // with start 4000 and TotalDataCount 1000, an end of 5000 does.
                middleInfo = SegmentStatisticInfo.Add(middleInfo, endInfo);
            }
            else //在结尾段内，则按照采集索引来计算
            {
                //结束段起始点到统计结束点之间的值
                i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(endInfo.NominalStartIndex, endPointIndex - endInfo.NominalStartIndex, out points);

                if (i > 0)
                {
                    middleInfo = SegmentStatisticInfo.AddInEnd(middleInfo, new List<DPoint>(points), 0, i, out isExcute1);
                }
            }

            // Returns the start-part statistics if every sum came back null.
            if (middleInfo == null)
            {
                return segment;
            }
            else
            {
                //返回整个开始段+中间段+结束段统计数据
                return middleInfo;
            }
        }

        /// <summary>
        /// 当前段=结束段
        /// </summary>
        /// <param name="index">哪一条线</param>
        /// <param name="startPointIndex">统计数据开始点</param>
        /// <param name="statisticCount">包含数据的个数</param>
        /// <param name="dataCountPerSegment">每一段数据的个数</param>
        /// <param name="startSegment">开始段索引</param>
        /// <param name="endSegment">结束段索引</param>
        /// <param name="endPointIndex">统计数据结束点</param>
        /// <returns>统计数据</returns>
        private SegmentStatisticInfo GetCurrentSegmentEqualsEndSegment(int index, int startPointIndex, int statisticCount, int dataCountPerSegment, int startSegment,
                                                       int endSegment, int endPointIndex)
        {
            DPoint[] points;
            bool isExcute1 = false;
            //新建一个统计数据，存储到当前段之内的统计数据
            SegmentStatisticInfo segment = new SegmentStatisticInfo(statisticCount, startPointIndex);

            //统计到当前段的统计数据
            SegmentStatisticInfo currentInfo = _moveChart.GetStatisticInfo(index).StatisticInfoList[startSegment];
            int i = 0;
            // The start side follows the same rule as in GetCurrentSegmentGreaterEndSegment: a
            // partial read unless the start sits on the segment boundary.
            if (startPointIndex != currentInfo.NominalStartIndex)
            {
                //开始段起始点到开始段终点之间的值
                i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(startPointIndex, currentInfo.NominalStartIndex + dataCountPerSegment - startPointIndex, out points);
                if (i > 0)
                {
                    segment.AddPoints(new List<DPoint>(points), 0, i);
                }
            }
            else
            {
                segment = currentInfo;
                segment.NominalDataTotalCount = statisticCount;
            }

            //计算中间段之间的统计数据
            SegmentStatisticInfo middleInfo = _moveChart.GetStatisticInfo(index).GetSegmentStatisticInfo(startSegment + 1, endSegment - startSegment - 1);

            // The middle count is endSegment - startSegment - 1, so adjacent segments add nothing
            // here.
            middleInfo = SegmentStatisticInfo.Add(segment, middleInfo);

            if (middleInfo == null)//如果只有开始区间，则返回开始区间数据
            {
                middleInfo = segment;
            }

            //统计到结尾段的统计数据
            SegmentStatisticInfo endInfo = _moveChart.GetStatisticInfo(index).StatisticInfoList.Last();
            //结束段的终点到结尾值
            if (endPointIndex >= (endInfo.NominalStartIndex + endInfo.TotalDataCount))
            {
                // The whole-segment test uses the newest list entry via Last(), while the partial
                // read below takes its start from the entry at endSegment.
                middleInfo = SegmentStatisticInfo.Add(middleInfo, endInfo);
            }
            else //在结尾段内，则按照采集索引来计算
            {
                //结束段起始点到统计结束点之间的值
                i = _moveChart.GetDrawingDataManager(index).GetDrawingDatas(_moveChart.GetStatisticInfo(index).StatisticInfoList[endSegment].NominalStartIndex,
                                                                             endPointIndex - _moveChart.GetStatisticInfo(index).StatisticInfoList[endSegment].NominalStartIndex, out points);
                if (i > 0)
                {
                    // AddInEnd appends the partial end points to the running statistics when at
                    // least one point was read.
                    middleInfo = SegmentStatisticInfo.AddInEnd(middleInfo, new List<DPoint>(points), 0, i, out isExcute1);
                }
            }

            if (middleInfo == null)
            {
                return segment;
            }
            else
            {
                //返回整个开始段+中间段+结束段统计数据
                return middleInfo;
            }
        }

        /// <summary>
        /// 获取Y轴坐标范围
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <param name="lower">下限</param>
        /// <param name="upper">上限</param>
        public void GetMinMax(int index, out double lower, out double upper)
        {
            // Bounds default to 0 and stay there for any mode outside the three handled.
            lower = upper = 0;
            // Channels[index] is read first, so an index outside the channel list throws before
            // the chart data is consulted.
            TRange range = Channels[index].Range;
            switch (_model)
            {
                case DataLoggerModel.Eye:
                case DataLoggerModel.Move:
                case DataLoggerModel.Statistics:
                    // MoveChartData writes the Y bounds through the ref arguments.
                    _moveChart.GetYMinMax(index, ref lower, ref upper);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 获取相应实时统计的采样数据
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <returns>采样数据</returns>
        public double GetAddDataMin(int index)
        {
            // This and the getters below always report all-data statistics, whatever the current
            // mode.
            return _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas.Min;
        }

        /// <summary>
        /// 获取相应实时统计的采样数据
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <returns>采样数据</returns>
        public double GetAddDataMax(int index)
        {
            return _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas.Max;
        }

        /// <summary>
        /// 获取相应实时统计的采样数据
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <returns>采样数据</returns>
        public double GetAddDataAverage(int index)
        {
            return _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas.Average;
        }

        /// <summary>
        /// 获取相应实时统计的采样数据
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <returns>采样数据</returns>
        public double GetAddDataPeakToPeak(int index)
        {
            return _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas.PeakToPeak;
        }

        /// <summary>
        /// 获取相应实时统计的采样数据
        /// </summary>
        /// <param name="index">通道索引</param>
        /// <returns>采样数据</returns>
        public double GetAddDataStandardDeviation(int index)
        {
            return _moveChart.GetStatisticInfo(index).StatisticInfoForAllDatas.StandardDeviation;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            _moveChart.Clear();
            // Until Init runs again, members that use the chart data throw NullReferenceException,
            // except the three update methods, which log it and swallow it. Calling Clear twice in
            // a row also throws.
            _moveChart = null;
        }

        /// <summary>
        /// 注销资源
        /// </summary>
        public void Dispose()
        {
           // Only drops the shared reference, so the next Entity call builds a fresh manager. This
           // instance's chart data and event subscribers are left as they are.
           entity = null;
        }
    }
}
