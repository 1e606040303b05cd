/*
 * Accumulates a running count, sum, minimum, maximum and average of finite values for one channel,
 * with every update made under a single lock. Statistics count as running only when the channel
 * supports them and the attached DataStatisticsConfig is enabled. Assigning a different config
 * clears the accumulated values. Each getter reports NaN for a figure that has not been computed
 * yet.
 */
using VALBERA.Module.Base;
using SelreFen.Application.Core;

namespace VALBERA.Module.Functions
{
    public class DataStatistics
    {
        /// <summary>
        /// Display labels for the max, min and average items.
        /// </summary>
        public static readonly string MAX_ITEMTEXT = "Max";
        public static readonly string MIN_ITEMTEXT = "Min";
        public static readonly string AVG_ITEMTEXT = "Avg";

        private bool _channelSupport;

        private DataStatisticsConfig _config;

        /// <summary>
        /// Guards AddNewValue and Reset so an update and a clear cannot interleave; the getters
        /// read the fields without taking it.
        /// </summary>
        private object dataLocker = new object();
        /// <summary>
        /// 最小值
        /// </summary>
        public double Min
        {
            get
            {
                if(_Min.HasValue){
                    return _Min.Value;
                }
                else{
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double Max
        {
            get
            {
                if(_Max.HasValue){
                    return _Max.Value;
                }
                else{
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// 和
        /// </summary>
        public double Sum
        {
            get
            {
                if (_Sum.HasValue)
                {
                    return _Sum.Value;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// 总次数
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }
        }

        /// <summary>
        /// 平均值
        /// </summary>
        public double Average
        {
            get
            {
                if (_Average.HasValue)
                {
                    return _Average.Value;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// 通道是否支持
        /// </summary>
        public bool ChannelSupport
        {
            get { return _channelSupport; }
            private set { _channelSupport = value; }
        }

        /// <summary>
        /// 统计的参数设置
        /// </summary>
        public DataStatisticsConfig DataStatisticConfig
        {
            get { return _config; }
            set
            {
                // Null or the current config is ignored; any other config restarts the statistics
                // from empty.
                if (value != null && _config != value)
                {
                    _config = value;
                    Reset();
                }
            }
        }

        private double? _Min= null;
        private double? _Max = null;
        private double? _Sum = null;
        private int _Count = 0;
        private double? _Average;

        /// <summary>
        /// With a null config, DataStatisticConfig stays null and IsRunning reports false.
        /// </summary>
        public DataStatistics(bool support, DataStatisticsConfig config)
        {
            ChannelSupport = support;
            DataStatisticConfig = config;
        }

        /// <summary>
        /// AddNewValue does not consult IsRunning, so the caller decides whether values are fed in.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                if (DataStatisticConfig != null)
                    return ChannelSupport && DataStatisticConfig.Enable;
                else
                    return false;
            }
        }

        public void AddNewValue(double newValue)
        {
            lock (dataLocker)
            {
                // For example, adding 2, 4 and 9 gives Count 3, Sum 15, Min 2, Max 9 and Average
                // 5.
                if (!double.IsInfinity(newValue)&&!double.IsNaN(newValue))
                {
                    _Count++;

                    if (_Sum != null)
                    {
                        _Sum += newValue;
                    }
                    else
                    {
                        _Sum = newValue;
                    }

                    if (_Max != null)
                    {
                        if (_Max < newValue)
                        {
                            _Max = newValue;
                        }
                    }
                    else
                    {
                        _Max = newValue;
                    }

                    if (_Min != null)
                    {
                        if (_Min > newValue)
                        {
                            _Min = newValue;
                        }
                    }
                    else
                    {
                        _Min = newValue;
                    }
                    // The average is recomputed from the public Sum and Count after every value,
                    // so it always equals the sum over the count since the count was last cleared.
                    _Average = Sum / Count;
                }
                else
                {
                    // A NaN or infinite value clears Count, Sum and Average but leaves Min and
                    // Max. The next finite value then starts a new sum and average while the
                    // extremes carry over.
                    _Count = 0;
                    _Average = null;
                    _Sum = null;
                }
            }
        }

        /// <summary>
        /// After this call Min, Max, Sum and Average report NaN and Count reports 0.
        /// </summary>
        public void Reset()
        {
            lock (dataLocker)
            {
                _Count = 0;
                _Min = _Max = _Sum = _Average = null;
            }
        }
    }
}
