/*
 * Keeps the X-axis state for a data logger chart with three display modes, read from
 * DataLoggerManager.Entity.Model: Eye, Move and Statistics. Each mode has its own
 * seconds-per-division value and zoom level; a division is XMinScale times a power of two, or the
 * whole record split over XAixCount divisions. Move and Statistics also keep a window start time,
 * which is turned into a sample index by ceil(start / interval). init must run first: it sets the
 * sample interval, the record length, XMinScale and the top zoom level that bounds every later
 * zoom, window-list and segment-table call. Zoom, scroll and sample-count updates change these
 * fields, push the Move start index to DataLoggerManager, refresh the division label and raise
 * XAixIntervalChanged or MoveEnableChanged, while Statistics also keeps a start/end marker pair
 * that it announces through StatisticsAxleChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALBERA.App.DataLogger.Tool;

namespace VALBERA.App.DataLogger.LoggerEntity
{
    /// <summary>
    /// 图形显示数据选取
    /// 数据跳点算法
    /// 主要根据x轴刻度决定跳点算法
    /// 若一格40个点，飘点为4，x轴间距设置为一格，每4个点取一个点，不足4个点以4个点计算。
    /// 若一个数据点绘制一个点，x轴间距设置为两格，若x轴间距设置为半格，则一个数据点绘制两个点
    /// </summary>
    public class DataPickingManager : IDisposable
    {
        /// <summary>
        /// Raised through MoveEnableChanged; the only raises in this class pass isLeft as true
        /// together with the current LeftMoveEnable value.
        /// </summary>
        public delegate void MoveEnableChangedHandler(bool isLeft, bool enable);
        /// <summary>
        /// Carries the Statistics marker pair in seconds, start first.
        /// </summary>
        public delegate void StatisticsAxleChangedHandler(double startStatisticTime, double endStatisticTime);
        /// <summary>
        /// Carries the visible window start and the seconds per division; both are whole seconds
        /// because every division and start field is an int.
        /// </summary>
        public delegate void XAixIntervalChangedHandler(int startTime, int interval);

        #region Einstanz

        /// <summary>
        /// Lock object for the double-checked creation in Entity; the unlocked first check there
        /// relies on _entity being volatile.
        /// </summary>
        private static Object obj = new Object();
        private static volatile DataPickingManager _entity = null;

        #region 常量

        /// <summary>
        /// Fraction of one Statistics division that LeftMove and RightMove shift the window by,
        /// truncated to whole seconds: a 20 s division moves 4 s per press, while a 4 s division
        /// gives 0.8, which truncates to 0 s.
        /// </summary>
        private const float MOVE_RATE = 0.2f;//左右移动对应时间

        /// <summary>
        /// The visible span is cut into this many marker steps: StatisticsAxleLeft and
        /// StatisticsAxleRight move a marker by div * XAixCount / 100 seconds, which is 1 s for a
        /// 20 s division over 5 divisions.
        /// </summary>
        private const float XAXLE_POINT_COUNT = 100.0f;
        #endregion

        private int _eyeXAixDiv = 15;//最小时基，为15秒
        private int _moveXAixDiv = 15;//实时记录
        private int _statisticXAixDiv = 15;

        /// <summary>
        /// Zoom level per mode; a division is 2^level * XMinScale, so level 0 is the finest. The
        /// Eye level only ever increases, in the CurrentSamplesCount setter.
        /// </summary>
        private int _currentMoveZoomRate = 0;
        private int _currentEyeZoomRate = 0;
        private int _currentStatisticZoomRate = 0;

        /// <summary>
        /// Top zoom level, set by init to the first level whose full window 2^level * XMinScale *
        /// XAixCount reaches the record length; it also bounds the Statistics zoom and the segment
        /// tables.
        /// </summary>
        private int _maxMoveZoomRate = 1;

        /// <summary>
        /// Sample indices of the Move and Statistics window starts, each ceil(start seconds /
        /// _interval).
        /// </summary>
        private int _pointMoveIndex = 0;
        private int _pointStatisticIndex = 0;

        /// <summary>
        /// Window start times in whole seconds for Move and Statistics.
        /// </summary>
        private int _moveStartTime = 0;
        private int _statisticStartTime = 0;

        /// <summary>
        /// Every index calculation divides by this value, so init has to run before any of them.
        /// </summary>
        private double _interval;//采样周期，标配为一秒读取一次数据
        private int _samples = 0;//采样点数

        private int _tableSpanCount = 5;//表格间距数 大小格图形Y轴刻度分隔
        /// <summary>
        /// Statistics marker pair in seconds; these are doubles so that the 1/100-span marker steps
        /// keep their fractions.
        /// </summary>
        private double _statisticsDataStartTime = 0;
        private double _statisticsDataEndTime = 0;//统计时间


        //每种图形的柱状类型
        private Dictionary<int, int> _statisticSegmentLengthDic = null; // 统计图形柱状个数..时基为键,个数为值
        /// <summary>
        /// Segment length lists from the private GenerateStatisticDic, keyed by segment count.
        /// </summary>
        private Dictionary<int, List<int>> _statisticDic = new Dictionary<int, List<int>>();

        private Dictionary<int, int> _sampleDic = null;// 图形采样数..时基为键，采样数为值

        private int XMinScale = 15;// 测力系统初始时间数：15秒  测压系统：30秒

        private int _xAixCount = 5;// X轴等距刻度个数

        private int xAixDiv = 15;//实时X轴时间刻度


        public event XAixIntervalChangedHandler XAixIntervalChanged;
        public event MoveEnableChangedHandler MoveEnableChanged;
        public event StatisticsAxleChangedHandler StatisticsAxleChanged;

        /// <summary>
        /// Label of the active division; ModelShift rewrites it for whichever mode is current.
        /// </summary>
        private string _xAixDivStr = "15s"; 
        private int currentSamplesCount = 0;

        /// <summary>
        /// Shrink and enlarge flags per mode, read through ShrinkEnable and EnlargeEnable; enlarge
        /// starts true because every zoom level starts at 0.
        /// </summary>
        private bool _moveShrinkEnable = false;
        private bool _statisticShrinkEnable = false;
        private bool _moveEnlargeEnable = true;
        private bool _statisticEnlargeEnable = true;
        /// <summary>
        /// Statistics scroll flags; both start false and are updated by LeftMove, RightMove,
        /// SetTimeAll and SetWindowslength, and the left flag also by the sample-count setter.
        /// </summary>
        private bool _leftMoveEnable = false;
        private bool _rightMoveEnable = false;//移动坐标轴左移右移

        /// <summary>
        /// Set to Static by any marker edit and to Dynamic by any Statistics scroll, zoom or mode
        /// shift; nothing in this class reads it back.
        /// </summary>
        private StatisticModel _currentstatisticModel;
        public StatisticModel CurrentStatisticModel
        {
            get
            {
                return _currentstatisticModel;
            }
            set
            {
                _currentstatisticModel = value;
            }
        }

        /// <summary>
        /// Sample index where the visible Statistics window starts, rounded up: a start of 45 s at
        /// 0.5 s sampling gives 90.
        /// </summary>
        public int PointStatisticStartIndex
        {
            get
            {
                return (int)Math.Ceiling(_statisticStartTime / _interval);
            }
        }//从统计图的第几个点开始统计

        /// <summary>
        /// Index at the window end, counting _tableSpanCount divisions rather than XAixCount: a
        /// start of 40 s, a 20 s division, 5 spans and 1 s sampling give 140.
        /// </summary>
        public int PointStatisticEndIndex
        {
            get
            {
                return (int)Math.Ceiling((_statisticStartTime + _statisticXAixDiv * _tableSpanCount) / _interval);
            }//统计图结束的下标

        }

        #region 统计数据X轴开始时间
        public double StatisticDataStartTime
        {
            get
            {
                return _statisticsDataStartTime;
            }
            set
            {
                // Any direct edit marks the statistics Static before the value is clamped.
                CurrentStatisticModel = StatisticModel.Static;
                // A start beyond the end is clamped by assigning through this same setter, which
                // stores the end value and raises StatisticsAxleChanged itself, so the raise below
                // fires a second time.
                if (value > _statisticsDataEndTime)
                {
                    StatisticDataStartTime = _statisticsDataEndTime;
                }
                else
                {
                    _statisticsDataStartTime = value;
                }
                if (StatisticsAxleChanged != null)
                    StatisticsAxleChanged(_statisticsDataStartTime, _statisticsDataEndTime);
            }
        }

        #endregion

        /// <summary>
        /// X轴统计结束时间
        /// </summary>
        public double StatisticsDataEndTime
        {
            get { return _statisticsDataEndTime; }
            set
            {
                CurrentStatisticModel = StatisticModel.Static;
                // The end never goes below the start; an earlier value is replaced by the start,
                // so the span can collapse to zero.
                if (value < _statisticsDataStartTime)
                {
                    _statisticsDataEndTime = _statisticsDataStartTime;
                }
                else
                {
                    _statisticsDataEndTime = value;
                }
                if (StatisticsAxleChanged != null)
                    StatisticsAxleChanged(_statisticsDataStartTime, _statisticsDataEndTime);
            }
        }

        /// <summary>
        ///统计为了刻画时图开始点的相对位置
        /// </summary>
        public int StatisticDataStartIndex
        {
            // Rounds up, so a marker that falls between samples maps to the next sample: 3.2 s at
            // 0.5 s sampling gives index 7.
            get { return (int)Math.Ceiling(_statisticsDataStartTime / _interval); }
        }


        public int StatisticDataEndIndex
        {
            get { return (int)Math.Ceiling(_statisticsDataEndTime / _interval); }
        }

        /// <summary>
        /// 采样时间间隔
        /// </summary>
        public double Interval
        {
            get { return _interval; }
        }
        /// <summary>
        /// 一、采样点数
        /// </summary>
        public int Samples
        {
            get { return _samples; }
        }
        /// <summary>
        /// 获取图形个数
        /// </summary>
        public Dictionary<int, int> StatisticSegmentLengthDic
        {
            get { return _statisticSegmentLengthDic; }
        }

        public Dictionary<int, List<int>> StatisticDic
        {
            get { return _statisticDic; }
        }

        /// <summary>
        /// 总耦对应采样个数
        /// X轴对应时间刻度对应的点
        /// </summary>
        public Dictionary<int, int> SampleDic
        {
            get { return _sampleDic; }
        }

        /// <summary>
        /// 动态/统计 X轴坐标格子刻度个数
        /// </summary>
        public int XAixCount
        {
            get { return _xAixCount; }
            set { _xAixCount = value; }

        }

        /// <summary>
        /// X轴刻度格子跨度/分：秒（动态）
        /// </summary>
        public int XAixDiv
        {
            get
            {
                // Picks the division of the active mode; for any other mode it returns XMinScale
                // and, as a side effect, rewrites _xAixDivStr as XMinScale followed by s.
                switch (DataLoggerManager.Entity.Model)
                {
                    case DataLoggerModel.Eye: return _eyeXAixDiv;
                    case DataLoggerModel.Move: return _moveXAixDiv;
                    case DataLoggerModel.Statistics: return _statisticXAixDiv;
                    default: _xAixDivStr = XMinScale + "s"; return XMinScale;
                }
            }
        }

        /// <summary>
        /// X轴坐标刻度 动态/统计
        /// </summary>
        public string XAixDivStr
        {
            get { return _xAixDivStr; }
        }

        /// <summary>
        /// 实际采样数量
        /// </summary>
        public int CurrentSamplesCount
        {
            get { return currentSamplesCount; }
            set
            {
                // Stores the count first; the three checks below compare elapsed seconds, count *
                // _interval, with each mode's window.
                currentSamplesCount = value;

                // Move window scroll: once elapsed time reaches the right edge, start + XAixCount
                // divisions, the start jumps ahead by XAixCount - 3 divisions. With 20 s divisions
                // and 5 divisions the edge is reached at 100 s and the window becomes 40..140 s,
                // then 80..180 s at 140 s.
                if (currentSamplesCount * _interval >= XAixCount * _moveXAixDiv + _moveStartTime)
                {
                    _moveStartTime = (XAixCount - 3) * _moveXAixDiv + _moveStartTime;
                    // Only the Move mode hears the event, but the start index is always recomputed
                    // and pushed to DataLoggerManager, so the Move view is current whenever it is
                    // shown.
                    if (DataLoggerManager.Entity.Model == DataLoggerModel.Move)
                    {
                        if (XAixIntervalChanged != null)
                            XAixIntervalChanged(_moveStartTime, _moveXAixDiv);
                    }
                    _pointMoveIndex = (int)Math.Ceiling(_moveStartTime / _interval);
                    DataLoggerManager.Entity.UpdateStartPoint(_pointMoveIndex);

                }

                // The Eye view widens instead of scrolling: when elapsed time fills all divisions,
                // the level rises by one and the division doubles, e.g. 20 s to 40 s at 100 s
                // elapsed and 40 s to 80 s at 200 s. Each assignment takes at most one step.
                if (currentSamplesCount * _interval >= XAixCount * _eyeXAixDiv)
                {
                    _currentEyeZoomRate++;
                    _eyeXAixDiv = (int)Math.Pow(2, _currentEyeZoomRate) * XMinScale;
                    if (DataLoggerManager.Entity.Model == DataLoggerModel.Eye)
                    {
                        if (XAixIntervalChanged != null)
                            XAixIntervalChanged(0, _eyeXAixDiv);
                    }
                    if (DataLoggerManager.Entity.Model == DataLoggerModel.Eye)
                        _xAixDivStr = GlobalUtil.GetXDivTimeStr(_eyeXAixDiv);
                }

                // Left scroll in Statistics mode is allowed while more than two divisions of
                // recorded time lie past the window start; the event fires on every assignment
                // while this holds, but only on the change when it turns false.
                if (DataLoggerManager.Entity.Model == DataLoggerModel.Statistics)
                {
                    if (currentSamplesCount * _interval - _statisticStartTime > 2 * _statisticXAixDiv)
                    {
                        _leftMoveEnable = true;
                        if (MoveEnableChanged != null)
                            MoveEnableChanged(true, LeftMoveEnable);
                    }
                    else
                    {
                        if (_leftMoveEnable)
                        {
                            _leftMoveEnable = false;
                            if (MoveEnableChanged != null)
                                MoveEnableChanged(true, LeftMoveEnable);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 是否可以缩小(动态/统计数据)
        /// </summary>
        public bool ShrinkEnable
        {
            get
            {
                switch (DataLoggerManager.Entity.Model)
                {
                    case DataLoggerModel.Statistics: return _statisticShrinkEnable;
                    case DataLoggerModel.Move: return _moveShrinkEnable;
                    default: return false;
                }
            }
        }


        /// <summary>
        /// 是否可以放大(动态/统计数据)
        /// </summary>
        public bool EnlargeEnable
        {
            get
            {
                switch (DataLoggerManager.Entity.Model)
                {
                    case DataLoggerModel.Statistics: return _statisticEnlargeEnable;
                    case DataLoggerModel.Move: return _moveEnlargeEnable;
                    default: return false;
                }
            }
        }

        /// <summary>
        /// X轴是否可以左移（统计数据）
        /// </summary>
        public bool LeftMoveEnable
        {
            get { return _leftMoveEnable; }
        }

        /// <summary>
        /// X轴是否可以右移（统计数据）
        /// </summary>
        public bool RightMoveEnable
        {
            get { return _rightMoveEnable; }
        }

        /// <summary>
        /// Created lazily on first access with double-checked locking.
        /// </summary>
        public static DataPickingManager Entity
        {
            get
            {
                if (_entity == null)
                {
                    lock (obj)
                    {
                        if (_entity == null)
                        {
                            _entity = new DataPickingManager();

                        }
                    }
                }
                return _entity;
            }
        }

        #endregion

        #region 公共接口

        /// <summary>
        /// 初始化--时间
        /// </summary>
        /// <param name="intervalMilliSeconds">采样周期（毫秒）</param>
        /// <param name="samples">采样点数</param>
        /// <param name="tableSpanCount">表格间距数:大小格图形Y轴刻度分隔</param>
        public void init(int intervalMilliSeconds, int samples, int tableSpanCount)
        {
            // Stores the period in seconds, so 500 ms becomes 0.5.
            _interval = intervalMilliSeconds/1000d;
            _tableSpanCount = tableSpanCount;
            _samples = samples;

            // The smallest division spreads at most 100 samples over tableSpanCount divisions,
            // rounded up to a whole second: 1000 ms, 3600 samples and 5 spans give ceil(100 / 5) =
            // 20 s, and 40 samples give ceil(40 / 5) = 8 s.
            if (samples < 100)
            {
                XMinScale = (int)Math.Ceiling(samples * _interval / tableSpanCount);
            }
            else
            {
                XMinScale = (int)Math.Ceiling(100 * _interval / tableSpanCount);
            }
            // Every mode restarts at the smallest division, while zoom levels, window starts and
            // flags keep their earlier values.
            _statisticXAixDiv = _moveXAixDiv = _eyeXAixDiv = XMinScale;
            _xAixDivStr = GlobalUtil.GetXDivTimeStr(XMinScale);

            if (XAixIntervalChanged != null)
                XAixIntervalChanged(0, XMinScale);//模式切换事件
            // The search for the top level starts at 1, so _maxMoveZoomRate is at least 1 even for
            // a short record. With XMinScale 20, XAixCount 5 and 3600 s recorded, the spans 200,
            // 400, 800, 1600 and 3200 stay below 3600 but 6400 does not, so the top level is 6.
            int cur = 1;
            double tim = _interval * samples;
            while (Math.Pow(2, cur) * XMinScale * XAixCount < (int)tim)
            {
                cur++;
            }
            _maxMoveZoomRate = cur;
        }

        /// <summary>
        /// 左移（统计数据）
        /// </summary>
        public void LeftMove()
        {
            // Scrolling marks the statistics Dynamic even when no move happens.
            CurrentStatisticModel = StatisticModel.Dynamic;
            // Moves only while more than two divisions of recorded time remain to the right of the
            // start; otherwise it only clears the left flag.
            if (currentSamplesCount * _interval - _statisticStartTime > 2 * _statisticXAixDiv)
            {
                _statisticStartTime += (int)(MOVE_RATE * _statisticXAixDiv);
            }
            else
            {
                _leftMoveEnable = false;
            }

            // Once the start is past 0, RightMove has room to go back.
            if (_statisticStartTime > 0)
            {
                _rightMoveEnable = true;
            }

            _pointStatisticIndex = (int)Math.Ceiling(_statisticStartTime / _interval);
            // Checked again after the step, so the flag drops as soon as fewer than two divisions
            // remain; at exactly two divisions it keeps its earlier value.
            if (currentSamplesCount * _interval - _statisticStartTime < 2 * _statisticXAixDiv)
            {
                _leftMoveEnable = false;
            }

            if (XAixIntervalChanged != null)
                XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);

        }

        /// <summary>
        /// 右移（统计数据）
        /// </summary>
        public void RightMove()
        {
            CurrentStatisticModel = StatisticModel.Dynamic;
            if (_statisticStartTime > 0)
            {
                // Steps back by a fifth of a division and stops at 0 s.
                _statisticStartTime -= (int)(MOVE_RATE * _statisticXAixDiv);
                _statisticStartTime = _statisticStartTime < 0 ? 0 : _statisticStartTime;
            }
            else
            {
                _statisticStartTime = 0;
                _rightMoveEnable = false;
            }

            // Scrolling back turns left scroll on again once more than two divisions of data lie
            // to the right.
            if(currentSamplesCount*_interval-_statisticStartTime>2*_statisticXAixDiv)
            {
                _leftMoveEnable = true;
            }

            _pointStatisticIndex = (int)Math.Ceiling(_statisticStartTime / _interval);

            // Reaching 0 s turns right scroll off in the same call that arrives there.
            if (_statisticStartTime <= 0)
            {
                _rightMoveEnable = false;
            }

            if (XAixIntervalChanged != null)
                XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);
        }

        /// <summary>
        /// 统计曲线与坐标轴交点向左移动
        /// </summary>
        /// <param name="type"></param>
        public void StatisticsAxleLeft(StatisticsAxleType type)
        {
            CurrentStatisticModel = StatisticModel.Static;
            switch (type)
            {
                case StatisticsAxleType.X1:
                    // X1, the start marker, steps 1/100 of the visible span toward 0 and stops at
                    // 0.
                    if (StatisticDataStartTime >= 0)
                    {
                        _statisticsDataStartTime -= (_statisticXAixDiv * XAixCount) / XAXLE_POINT_COUNT;
                        _statisticsDataStartTime = _statisticsDataStartTime <= 0 ? 0 : _statisticsDataStartTime;


                        if (StatisticsAxleChanged != null)
                            StatisticsAxleChanged(StatisticDataStartTime, _statisticsDataEndTime);
                    }
                    break;
                // X2, the end marker, steps left but never below the start marker.
                case StatisticsAxleType.X2:
                    if (_statisticsDataEndTime >= _statisticsDataStartTime)
                    {
                        _statisticsDataEndTime -= (_statisticXAixDiv * XAixCount) / XAXLE_POINT_COUNT;

                        _statisticsDataEndTime = _statisticsDataEndTime <= _statisticsDataStartTime ? _statisticsDataStartTime : _statisticsDataEndTime;

                        if (StatisticsAxleChanged != null)
                            StatisticsAxleChanged(_statisticsDataStartTime, _statisticsDataEndTime);
                    }
                    break;
            }
        }

        /// <summary>
        /// 统计曲线与坐标轴交点向右移动
        /// </summary>
        /// <param name="type"></param>
        public void StatisticsAxleRight(StatisticsAxleType type)
        {
            CurrentStatisticModel = StatisticModel.Static;
            switch (type)
            {
                case StatisticsAxleType.X1:
                    // X1 moves right only while it is below the end marker.
                    if (_statisticsDataStartTime < _statisticsDataEndTime)
                    {
                        _statisticsDataStartTime += (_statisticXAixDiv * XAixCount) / XAXLE_POINT_COUNT;
                        if (StatisticsAxleChanged != null)
                            StatisticsAxleChanged(StatisticDataStartTime, _statisticsDataEndTime);
                    }
                    break;
                case StatisticsAxleType.X2:
                    // X2 moves right with no upper limit in this method.
                    _statisticsDataEndTime += (_statisticXAixDiv * XAixCount) / XAXLE_POINT_COUNT;
                    if (StatisticsAxleChanged != null)
                        StatisticsAxleChanged(_statisticsDataStartTime, _statisticsDataEndTime);
                    break;
            }
        }

        /// <summary>
        /// 设置X轴时间放大两倍
        /// </summary>
        public bool SetTimeTwoTimesLarger()
        {
            // Dispatches by mode; Eye and any other mode return false and change nothing.
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Statistics: return StatisticsTwoTimesLarger();
                case DataLoggerModel.Move: return MoveTwoTimesLarger();
                default: return false;
            }
        }

        /// <summary>
        /// 缩小采样率 动态数据
        /// </summary>
        /// <returns>是否可以缩小采样率</returns>
        private bool MoveTwoTimesLarger()
        {
            // The guard lets the level through up to and including the top, then raises it by one:
            // from level 0 with XMinScale 20 this gives a 40 s division.
            if (_currentMoveZoomRate <= _maxMoveZoomRate)
            {
                _currentMoveZoomRate++;
                _moveXAixDiv = (int)Math.Pow(2, _currentMoveZoomRate) * XMinScale;
                // When the window would outlast the record, the division becomes ceil(record
                // seconds / XAixCount) and the window starts at 0: 3600 s over 5 divisions gives
                // 720 s.
                if (_moveXAixDiv * XAixCount > (Interval * Samples))
                {
                    _moveStartTime = 0;
                    _moveXAixDiv = (int)Math.Ceiling(Interval * Samples / XAixCount);
                }
                // If less than one division has been recorded while the window is scrolled, the
                // start is pulled back to two divisions before the newest sample, or to 0 when
                // that would be negative.
                if (this.currentSamplesCount * this._interval < _moveXAixDiv && _moveStartTime > 0)
                {
                    if (this.currentSamplesCount * this._interval - 2 * _moveXAixDiv <= 0)//小于0 
                    {
                        _moveStartTime = 0;
                    }
                    else
                    {
                        _moveStartTime = (int)(this.currentSamplesCount * this._interval) - 2 * _moveXAixDiv;
                    }
                }

                _pointMoveIndex = (int)Math.Ceiling(_moveStartTime / _interval);
                DataLoggerManager.Entity.UpdateStartPoint(_pointMoveIndex);
                _xAixDivStr = GlobalUtil.GetXDivTimeStr(_moveXAixDiv);
                // Reaching the top level disables enlarge, and any successful step enables shrink.
                if (_currentMoveZoomRate >= _maxMoveZoomRate)
                {
                    _moveEnlargeEnable = false;
                }

                if (!ShrinkEnable)
                {
                    _moveShrinkEnable = true;
                }

                if (XAixIntervalChanged != null)
                    XAixIntervalChanged(_moveStartTime, _moveXAixDiv);
                return true;

            }
            return false;

        }

        /// <summary>
        /// 放大采样率 统计数据
        /// </summary>
        /// <returns></returns>
        private bool StatisticsTwoTimesLarger()
        {
            // Marks Dynamic even when the level is already past the top and nothing else changes.
            CurrentStatisticModel = StatisticModel.Dynamic;
            // Same level rule and cap as the Move version, but the window start is kept and no
            // start index is sent to DataLoggerManager.
            if (_currentStatisticZoomRate <= _maxMoveZoomRate)
            {
                _currentStatisticZoomRate++;
                _statisticXAixDiv = (int)Math.Pow(2, _currentStatisticZoomRate) * XMinScale;
                if (_statisticXAixDiv * XAixCount > (Interval * Samples))
                {
                    _statisticXAixDiv = (int)Math.Ceiling(Interval * Samples / XAixCount);
                }
                _xAixDivStr = GlobalUtil.GetXDivTimeStr(_statisticXAixDiv);
                if (_currentStatisticZoomRate >= _maxMoveZoomRate)
                {
                    _statisticEnlargeEnable = false;
                }
                if (!ShrinkEnable)
                {
                    _statisticShrinkEnable = true;
                }
                _pointStatisticIndex = (int)Math.Ceiling(_statisticStartTime / _interval);
                if (XAixIntervalChanged != null)
                    XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);
                // Resets the markers to the full visible window, e.g. a start of 40 s with 20 s
                // divisions over 5 gives markers 40 and 140; this happens after
                // XAixIntervalChanged fires, so handlers of that event still see the old markers.
                _statisticsDataStartTime = _statisticStartTime;
                _statisticsDataEndTime = _statisticStartTime + _statisticXAixDiv * XAixCount;
                return true;
            }
            return false;
        }

        /// <summary>
        /// X轴时间缩小2倍
        /// </summary>
        public bool SetTimeTwoTimesSmaller()
        {
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Move: return MoveTwoTimesSmaller();
                case DataLoggerModel.Statistics: return StatisticsTwoTimesSmaller();
                default: return false;
            }
        }

        /// <summary>
        /// 放大采样率 动态数据
        /// </summary>
        /// <returns>是否可以放大采样率</returns>
        private bool MoveTwoTimesSmaller()
        {
            // Level 0 is the floor; below it the call returns false.
            if (_currentMoveZoomRate > 0)
            {
                _currentMoveZoomRate--;
                _moveXAixDiv = (int)Math.Pow(2, _currentMoveZoomRate) * XMinScale;


                // If the halved window no longer reaches the newest sample, the start moves so
                // that the newest sample sits XAixCount - 3 divisions after it: 300 s elapsed, a
                // 20 s division and 5 divisions give a start of 260 s.
                if (this.currentSamplesCount * this._interval >= XAixCount * _moveXAixDiv + this._moveStartTime)
                {
                    _moveStartTime = (int)(this.currentSamplesCount * this._interval - (XAixCount - 3) * _moveXAixDiv);
                }

                _pointMoveIndex = (int)Math.Ceiling(_moveStartTime / _interval);
                DataLoggerManager.Entity.UpdateStartPoint(_pointMoveIndex);

                if (DataLoggerManager.Entity.Model == DataLoggerModel.Move)
                {
                    _xAixDivStr = GlobalUtil.GetXDivTimeStr(_moveXAixDiv);
                }

                // Reaching level 0 disables shrink, and leaving the top level enables enlarge
                // again.
                if (_currentMoveZoomRate <= 0)
                {
                    _moveShrinkEnable = false;
                }
                if (!EnlargeEnable)
                {
                    _moveEnlargeEnable = true;
                }
                if (XAixIntervalChanged != null)
                    XAixIntervalChanged(_moveStartTime, _moveXAixDiv);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 缩小采样率 统计数据
        /// </summary>
        /// <returns>是否可以调整</returns>
        private bool StatisticsTwoTimesSmaller()
        {
            CurrentStatisticModel = StatisticModel.Dynamic;
            // Halves the division without moving the start or pushing an index to
            // DataLoggerManager; the markers are reset after the event, as in
            // StatisticsTwoTimesLarger.
            if (_currentStatisticZoomRate > 0)
            {
                _currentStatisticZoomRate--;
                _statisticXAixDiv = (int)Math.Pow(2, _currentStatisticZoomRate) * XMinScale;
                _xAixDivStr = GlobalUtil.GetXDivTimeStr(_statisticXAixDiv);
                if (_currentStatisticZoomRate <= 0)
                {
                    _statisticShrinkEnable = false;
                }
                if (!EnlargeEnable)
                {
                    _statisticEnlargeEnable = true;
                }
                _pointStatisticIndex = (int)Math.Ceiling(_statisticStartTime / _interval);
                if (XAixIntervalChanged != null)
                    XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);
                _statisticsDataStartTime = _statisticStartTime;
                _statisticsDataEndTime = _statisticStartTime + _statisticXAixDiv * XAixCount;
                return true;
            }
            return false;
        }

        /// <summary>
        /// X轴时间设置为全时间
        /// </summary>
        public bool SetTimeAll()
        {


            // Whole record length in seconds; the chosen mode's division becomes ceil(length /
            // XAixCount), 720 s for 3600 s over 5 divisions, and its level is set to the top.
            double tim = Samples * Interval;
            switch (DataLoggerManager.Entity.Model)
            {

                case DataLoggerModel.Move:
                    _currentMoveZoomRate = _maxMoveZoomRate;
                    _moveStartTime = 0;
                    _moveXAixDiv = (int)Math.Ceiling(tim / XAixCount);

                    _pointMoveIndex = 0;
                    DataLoggerManager.Entity.UpdateStartPoint(_pointMoveIndex);

                    _xAixDivStr = GlobalUtil.GetXDivTimeStr(_moveXAixDiv);
                    _moveShrinkEnable = true;
                    _moveEnlargeEnable = false;

                    if (XAixIntervalChanged != null)
                        XAixIntervalChanged(_moveStartTime, _moveXAixDiv);
                    break;
                // Statistics shows the whole record from 0 s, turns right scroll off and sends
                // index 0 and the sample count to DataLoggerManager.
                case DataLoggerModel.Statistics:
                    CurrentStatisticModel = StatisticModel.Dynamic;
                    _currentStatisticZoomRate = _maxMoveZoomRate;
                    _statisticStartTime = 0;
                    _statisticXAixDiv = (int)Math.Ceiling(tim / XAixCount);

                    _pointStatisticIndex = 0;
                    // Passes the statistic start index.
                    DataLoggerManager.Entity.UpdateStatisticDrawInterVal(_pointStatisticIndex, Samples);

                    _xAixDivStr = GlobalUtil.GetXDivTimeStr(_statisticXAixDiv);
                    _statisticShrinkEnable = true;
                    _statisticEnlargeEnable = false;
                    _rightMoveEnable = false;
                    // Left scroll is turned off only if less than two divisions have been
                    // recorded; otherwise the flag keeps its earlier value.
                    if (currentSamplesCount * _interval - _statisticStartTime < 2 * _statisticXAixDiv)
                    {
                        _leftMoveEnable = false;
                    }

                    if (XAixIntervalChanged != null)
                        XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 针对界面中X轴刻度选择重新计算数据对应值（动态数据）
        /// </summary>
        /// <param name="magnitude">刻度选择值</param>
        public void SetWindowslength(int magnitude)//-----时间刻度边
        {
            // magnitude is a zoom level, matching its position in the list from GetWindowsLength;
            // a level above the top plays an error sound and changes nothing.
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Move:
                    if (magnitude <= _maxMoveZoomRate)
                    {
                        _currentMoveZoomRate = magnitude;
                        _moveXAixDiv = (int)Math.Pow(2, _currentMoveZoomRate) * XMinScale;
                        if (_moveXAixDiv * XAixCount > (Interval * Samples))
                        {
                            _moveXAixDiv = (int)Math.Ceiling(Interval * Samples / XAixCount);
                        }

                        // Keeps the window end inside the record: at 3600 s with a 320 s division
                        // the span is 1600 s, so a start of 2500 s becomes 2000 s, and a record
                        // shorter than the span gives 0.
                        if (_moveStartTime + _moveXAixDiv * XAixCount > Interval * Samples)//大于采样点数
                        {
                            _moveStartTime = (int)(Interval * Samples - _moveXAixDiv * XAixCount);
                            _moveStartTime = _moveStartTime < 0 ? 0 : _moveStartTime;
                        }
                        _pointMoveIndex = (int)Math.Ceiling(_moveStartTime / _interval);
                        DataLoggerManager.Entity.UpdateStartPoint(_pointMoveIndex);
                        _xAixDivStr = GlobalUtil.GetXDivTimeStr(_moveXAixDiv);
                        // Both flags are recomputed from the level, so either direction can turn
                        // on or off here, unlike in the one-step zoom methods.
                        if (_currentMoveZoomRate > 0)
                        {
                            _moveShrinkEnable = true;
                        }
                        else
                        {
                            _moveShrinkEnable = false;
                        }
                        if (_currentMoveZoomRate >= _maxMoveZoomRate)
                        {
                            _moveEnlargeEnable = false;
                        }
                        else
                        {
                            _moveEnlargeEnable = true;
                        }

                        if (XAixIntervalChanged != null)
                            XAixIntervalChanged(_moveStartTime, _moveXAixDiv);
                    }
                    else VALBERA.Core.Sound.Error();
                    break;
                // Statistics takes the same steps on its own fields, sends no index to
                // DataLoggerManager and also updates the scroll flags; here left scroll can only
                // be turned off and right scroll only turned on.
                case DataLoggerModel.Statistics:
                    CurrentStatisticModel = StatisticModel.Dynamic;
                    if (magnitude <= _maxMoveZoomRate)
                    {
                        _currentStatisticZoomRate = magnitude;
                        _statisticXAixDiv = (int)Math.Pow(2, _currentStatisticZoomRate) * XMinScale;
                        if (_statisticXAixDiv * XAixCount > (Interval * Samples))
                        {
                            _statisticXAixDiv = (int)Math.Ceiling(Interval * Samples / XAixCount);
                        }

                        if (_statisticStartTime + _statisticXAixDiv * XAixCount > Interval * Samples)//大于采样点数
                        {
                            _statisticStartTime = (int)(Interval * Samples - _statisticXAixDiv * XAixCount);
                            _statisticStartTime = _statisticStartTime < 0 ? 0 : _statisticStartTime;
                        }
                        _pointStatisticIndex = (int)Math.Ceiling(_statisticStartTime / _interval);

                        _xAixDivStr = GlobalUtil.GetXDivTimeStr(_statisticXAixDiv);
                        if (_currentStatisticZoomRate > 0)
                        {
                            _statisticShrinkEnable = true;
                        }
                        else
                        {
                            _statisticShrinkEnable = false;
                        }
                        if (_currentStatisticZoomRate >= _maxMoveZoomRate)
                        {
                            _statisticEnlargeEnable = false;
                        }

                        else
                        {
                            _statisticEnlargeEnable = true;
                        }

                        if (currentSamplesCount * _interval - _statisticStartTime < 2 * _statisticXAixDiv)
                        {
                            _leftMoveEnable = false;
                        }

                        if (_statisticStartTime > 0)
                        {
                            _rightMoveEnable = true;
                        }

                        if (XAixIntervalChanged != null)
                            XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);
                    }
                    else VALBERA.Core.Sound.Error();
                    break;
            }
        }

        /// <summary>
        /// 时间刻度集合（动态数据）
        /// </summary>
        /// <returns>时间跨度集合</returns>
        public List<string> GetWindowsLength()//-----时间刻度边
        {
            List<string> l = new List<string>();

            // Record length, truncated to whole seconds.
            int tim = (int)(Interval * Samples);//当前采样与周期相乘得到采样时间
            // Each entry is a full window span, 2^i * XMinScale * XAixCount; the first span not
            // shorter than the record is replaced by the record length and ends the list. With
            // XMinScale 20, 5 divisions and 3600 s the list is 100, 200, 400, 800, 1600, 3200,
            // 3600.
            for (int i = 0; i <= _maxMoveZoomRate; i++)
            {
                int tr = (int)Math.Pow(2, i) * XMinScale * XAixCount;
                if (tr < tim)//时间小于采样周期总时间
                {
                    l.Add(GlobalUtil.GetXDivTimeStr(tr));
                }
                else//大于总时间
                {
                    l.Add(GlobalUtil.GetXDivTimeStr(tim));//加入实时时间 但是没有X轴起始点
                    break;
                }
            }
            return l;

        }

        /// <summary>
        /// 图形转换
        /// </summary>
        public void ModelShift()
        {
            // Re-announces the active mode's stored window and label after a mode change;
            // Statistics also resets its markers to the visible window.
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Eye:
                    _xAixDivStr = GlobalUtil.GetXDivTimeStr(_eyeXAixDiv);
                    if (XAixIntervalChanged != null)
                        XAixIntervalChanged(0, _eyeXAixDiv);
                    break;
                case DataLoggerModel.Move:
                    _xAixDivStr = GlobalUtil.GetXDivTimeStr(_moveXAixDiv);
                    if (XAixIntervalChanged != null)
                        XAixIntervalChanged(_moveStartTime, _moveXAixDiv);
                    break;
                case DataLoggerModel.Statistics:
                    _statisticsDataStartTime = _statisticStartTime;
                    _statisticsDataEndTime = _statisticStartTime + _statisticXAixDiv * XAixCount;
                    _xAixDivStr = GlobalUtil.GetXDivTimeStr(_statisticXAixDiv);
                    Entity.CurrentStatisticModel = StatisticModel.Dynamic;
                    if (XAixIntervalChanged != null)
                        XAixIntervalChanged(_statisticStartTime, _statisticXAixDiv);
                    break;
            }
        }

        /// <summary>
        /// X轴矩阵中的间距，即每列采集的点数，从1s到最大可能性最大时间每一级生成10次表格格子。
        /// Key：格子宽度的像素值
        /// Value：每个格子采样的次数
        /// </summary>
        private void GenerateSampleDic()
        {
            // Keys are powers of two from 1 up to 2^(top level - 1), and each value is the sample
            // count divided by its key, rounded up: 3600 samples give 1 → 3600, 2 → 1800, 4 → 900.
            // Because a fresh dictionary is built on each call, repeated calls never meet
            // duplicate keys.
            _sampleDic = new Dictionary<int, int>();
            for (int i = 0; i < _maxMoveZoomRate; i++)
            {
                _sampleDic.Add((int)Math.Pow(2, i), (int)Math.Ceiling(_samples / (Math.Pow(2, i))));
            }
        }

        /// <summary>
        /// 生成统计方法（飘点的位置信息集合）
        /// 以当前时间为基础，从时间刻度最小开始，到采样数据最大值止。
        /// Key:图形时间宽度计算，Value:统计次数
        /// </summary>
        private void GenerateStatisticDic()
        {
            // For each time base 2^i * XMinScale the record is cut into segments at every sample
            // whose time first crosses a multiple of the base; the list holds segment lengths in
            // samples.
            _statisticSegmentLengthDic = new Dictionary<int, int>();
            List<int> list = new List<int>();
            int samData = XMinScale;
            for (int i = 0; i < _maxMoveZoomRate; i++)
            {
                list.Clear();
                samData = (int)(Math.Pow(2, i) * XMinScale);
                int last = 0;//飘点值
                // 飘点位置的测算方法意义:找出飘点位置,并设置飘点值
                for (int j = 1; j < _samples + 1; )
                {
                    // Jumps straight to the sample expected at the next boundary, (segments so far
                    // + 1) * base / interval, and scans forward from there for the real crossing.
                    j = (int)((list.Count + 1) * samData / _interval);
                    for (; j < _samples + 1; j++)
                    {
                        // A crossing is a sample where floor(j * interval / base) differs from the
                        // value for the sample before it. With 1 s sampling, a 20 s base and 50
                        // samples, j = 20 gives a segment of 20, j = 40 another 20, and the jump
                        // to 60 passes the end.
                        if (j > 0 && (int)(j * _interval / samData) != (int)((j - 1) * _interval / samData))
                        {
                            list.Add(j - last);
                            last = last + (j - last);
                            break;
                        }
                    }
                    // Past the end, whatever remains after the last boundary becomes the final
                    // segment: 50 - 40 = 10, so the list is 20, 20, 10 and its count 3 is stored
                    // under base 20.
                    if (j >= _samples + 1 && last < (_samples + 1))
                    {
                        list.Add(_samples - last);
                    }
                }
                _statisticSegmentLengthDic.Add(samData, list.Count);
                // Keyed by segment count, so two bases with the same count make Add throw
                // ArgumentException; _statisticDic is only ever added to, so a second call does
                // the same.
                _statisticDic.Add(list.Count, new List<int>(list));
            }

        }

        /// <summary>
        /// 获取统计图的柱状个数
        /// </summary>
        /// <returns></returns>
        public int GetStatisticSegmentLeng()
        {
            // Segment count for the smallest time base; before either GenerateStatisticDic has run
            // the dictionary is still null and this throws NullReferenceException.
            return _statisticSegmentLengthDic[XMinScale];
        }

        /// <summary>
        /// 获取数据图开始位置的下标(动态数据)
        /// </summary>
        /// <returns></returns>
        public int GetStatisticStartIndex()
        {
            // Integer division: the number of whole divisions of the active mode that fit before
            // the Move start, e.g. 130 s over 20 s gives 6.
            return _moveStartTime / XAixDiv;
        }

        /// <summary>
        /// 获取Y轴刻度的间隔值
        /// </summary>
        /// <param name="minValue">当曲线的最小值</param>
        /// <param name="maxValue">当曲线的最大值</param>
        /// <param name="maxScale">最大刻度,Base为40个</param>
        /// <param name="startDim">Y轴起始刻度值</param>
        /// <returns>间距值</returns>
        public static double GetDimIntervalValue(double minValue, double maxValue, int maxScale, out double startDim)
        {
            // maxScale 0 means one step spanning the whole range, starting at minValue.
            if (maxScale == 0)
            {
                startDim = minValue;
                return maxValue - minValue;
            }
            //如果最小值大于等于最大值则返回0.
            if (minValue >= maxValue)
            {
                startDim = minValue;
                return 0;
            }
            double d1 = maxValue;
            int len = maxScale;
            double per = 1;

            // Raw step per division, then its decade and its leading digit rounded up: a range of
            // 0..37 over 10 steps gives 3.7, digit 0, exp 1 and pikk 4.
            double pms = (maxValue - minValue) / (double)maxScale;
            int digit = (int)Math.Floor(Math.Log10(pms));
            double exp = Math.Pow(10, digit);
            int pikk = (int)Math.Ceiling(pms / exp);

            #region loop
            do
            {
                int oldhhh = digit;
                // Rounds the leading digit up to 1, 2 or 5, and carries 6 to 10 over to 1 in the
                // next decade. Each retry adds 1 before this switch, so the steps climb 1, 2, 5,
                // 10, 20, 50 and so on.
                switch (pikk)
                {
                    case 0:
                        pikk = 1;
                        break;

                    case 1: break;
                    case 2: break;
                    case 3:
                    case 4: pikk = 5; break;
                    case 5: break;
                    default:
                        pikk = 1;
                        digit++;
                        break;
                }
                per = pikk * Math.Pow(10, digit);
                // Centres the range of maxScale steps on the data: (per*maxScale + min - max)/2 is half
                // the slack between maxScale steps and the data span, taken off minValue, then floored
                // at the precision of the digit before any carry.
                startDim = VALBERA.Core.Helper.Floor(minValue - (per * maxScale + minValue - maxValue) / 2, -oldhhh);

                // Snaps the start down to a whole multiple of 10^digit so the grid labels land on
                // round values, a negative start too.
                startDim = Math.Floor(startDim / Math.Pow(10, digit)) * Math.Pow(10, digit);
                // Top of the grid; the loop retries with the next larger step while maxValue is
                // above it. In the example, step 5 gives startDim -7 and a top of 43, which covers
                // 37, so 5 is returned.
                d1 = startDim + maxScale * per;
                pikk++;
            }
            while (maxValue > d1);
            #endregion

            return per;
        }
        #endregion

        /// <summary>
        /// Zoom factor 2^level of the active mode, or 1 for any other mode.
        /// </summary>
        public int GetZoomRate()
        {
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Eye: return (int)Math.Pow(2, _currentEyeZoomRate);
                case DataLoggerModel.Move: return (int)Math.Pow(2, _currentMoveZoomRate);
                case DataLoggerModel.Statistics: return (int)Math.Pow(2, _currentStatisticZoomRate);
                default: return 1;
            }
        }
        /// <summary>
        /// Start sample index of the drawn window; Eye always draws from 0.
        /// </summary>
        public int GetSampleStart()
        {
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Eye: return 0;
                case DataLoggerModel.Move: return _pointMoveIndex;
                case DataLoggerModel.Statistics: return _pointStatisticIndex;
                default: return 0;
            }
        }
        /// <summary>
        /// Gives the same indices as GetSampleStart, with Eye reaching 0 through the default
        /// branch.
        /// </summary>
        public int GetDrawingPointIndex()
        {
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Statistics: return _pointStatisticIndex;
                case DataLoggerModel.Move: return _pointMoveIndex;
                default: return 0;
            }
        }
        /// <summary>
        /// Segments the record the same way as the private GenerateStatisticDic, but with the given
        /// interval and sample count, while still using XMinScale and the top level from init. It
        /// overwrites _statisticSegmentLengthDic and returns a new dictionary.
        /// </summary>
        public Dictionary<int, List<int>> GenerateStatisticDic(double interval, int samples)
        {
            Dictionary<int, List<int>> StatisticDic = new Dictionary<int, List<int>>();
            // Every time base up to the top zoom level is built, as in the private overload.
            int cur30 = this._maxMoveZoomRate;
            _statisticSegmentLengthDic = new Dictionary<int, int>();
            List<int> list = new List<int>();
            int samData = XMinScale;
            for (int i = 0; i < cur30; i++)
            {
                list.Clear();
                samData = (int)(Math.Pow(2, i) * XMinScale);
                int last = 0;//飘点值
                // 飘点位置的测算方法意义:找出飘点位置,并设置飘点值
                for (int j = 1; j < samples + 1; )
                {
                    j = (int)((list.Count + 1) * samData / interval);
                    for (; j < samples + 1; j++)
                    {
                        if (j > 0 && (int)(j * interval / samData) != (int)((j - 1) * interval / samData))
                        {
                            list.Add(j - last);
                            last = last + (j - last);
                            break;
                        }
                    }
                    if (j >= samples + 1 && last < (samples + 1))
                    {
                        list.Add(samples - last);
                    }
                }
                _statisticSegmentLengthDic.Add(samData, list.Count);

                // The key is the record length over the base, rounded up: 50 samples at 1 s with a
                // 20 s base gives 3. Two bases with the same rounded count would make Add throw.
                StatisticDic.Add((int)Math.Ceiling(interval * samples / samData), new List<int>(list));
            }
            return StatisticDic;
        }
        /// <summary>
        /// Seconds covered by _tableSpanCount divisions in Eye or Move mode; any other mode,
        /// Statistics included, gives 0.
        /// </summary>
        public int GetTimeSpan()
        {
            switch (DataLoggerManager.Entity.Model)
            {
                case DataLoggerModel.Eye: return _eyeXAixDiv * _tableSpanCount;
                case DataLoggerModel.Move: return _moveXAixDiv * _tableSpanCount;
                default: return 0;
            }
        }
        /// <summary>
        /// 回收资源
        /// </summary>
        public void Dispose()
        {
            // Only drops the singleton reference: the next Entity access builds a new instance
            // with default fields, so init must run again, and event handlers attached to the old
            // instance are not carried over.
            _entity = null;
        }
    }
}
