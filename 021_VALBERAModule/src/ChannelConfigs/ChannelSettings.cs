using VALBERA.Core;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.Module.BaseChannels;
using Newtonsoft.Json;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Base;
namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// 通道所有配置的基类
    /// </summary>
    public  abstract class ChannelSettings
    {
        /// <summary>
        /// Zero acts as "unset"; subclasses refill it from the channel when a profile is loaded.
        /// </summary>
        private int _digits;

        /// <summary>
        /// 数字位数
        /// </summary>
        /// <value>
        /// The digits.
        /// </value>
        public int Digits
        {
            get { return _digits; }
            set
            {
                _digits = value;
            }
        }

        /// <summary>
        /// The on channel feature settings changed
        /// </summary>
        [JsonIgnore]
        public OnChannelFeatureSettingsChangedEventHandler OnChannelFeatureSettingsChanged;
        /// <summary>
        /// 滤波配置
        /// </summary>
        public virtual FilterConfig FilterConfig { get { return null; } set { } }
        /// <summary>
        /// 稳定配置
        /// </summary>
        public virtual StableConfig StableConfig { get { return null; } set { } }
        /// <summary>
        /// 清零配置
        /// </summary>
        public virtual TareConfig TareConfig { get { return null; } set { } }
        /// <summary>
        /// 数据统计配置
        /// </summary>
        public virtual DataStatisticsConfig DataStatisticsConfig { get { return null; } set { } }
        /// <summary>
        /// 量程标尺配置
        /// </summary>
        public virtual ScaleConfig ScaleConfig { get { return null; } set { } }
        /// <summary>
        /// 步进配置
        /// </summary>
        public virtual StepConfig StepConfig { get { return null; } set { } }
        /// <summary>
        /// 斜波配置
        /// </summary>
        public virtual SlopeConfig SlopeConfig { get { return null; } set { } }
        /// <summary>
        /// 手动步进配置
        /// </summary>
        public virtual ManualStepConfig ManualStepConfig { get { return null; } set { } }
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSettings"/> class.
        /// </summary>
        public ChannelSettings() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSettings"/> class.
        /// </summary>
        /// <param name="digits">The digits.</param>
        public ChannelSettings(int digits)
        {
            _digits = digits;
        }

    }
}
