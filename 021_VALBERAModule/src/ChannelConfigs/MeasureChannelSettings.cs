using System;
using System.IO;
using System.Text;

using Newtonsoft.Json;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Settings of a measure channel (electrical or temperature): the decimals shown and the
    /// filter, tare, statistics and scale settings the channel supports, kept per channel as JSON
    /// under Profiles_Config\ChannelSettings\&lt;folder&gt;.
    /// </summary>
    public abstract class MeasureChannelSettings : ChannelSettings
    {
        private FilterConfig _filterConfig;
        private TareConfig _tareConfig;
        private DataStatisticsConfig _dataStatisticsConfig;
        private ScaleConfig _scaleConfig;

        /// <summary>
        /// Decimals the channel's reading is shown with.
        /// </summary>
        public int Decimals { get; set; }

        public override FilterConfig FilterConfig
        {
            get { return _filterConfig; }
            set
            {
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Filtering);
                }
            }
        }

        public override TareConfig TareConfig
        {
            get { return _tareConfig; }
            set
            {
                if (value != null && _tareConfig != value)
                {
                    _tareConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Tare);
                }
            }
        }

        public override DataStatisticsConfig DataStatisticsConfig
        {
            get { return _dataStatisticsConfig; }
            set
            {
                if (value != null && _dataStatisticsConfig != value)
                {
                    _dataStatisticsConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Statistic);
                }
            }
        }

        public override ScaleConfig ScaleConfig
        {
            get { return _scaleConfig; }
            set
            {
                if (value != null && _scaleConfig != value)
                {
                    _scaleConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Scale);
                }
            }
        }

        protected MeasureChannelSettings()
        {
        }

        protected MeasureChannelSettings(BaseChannel channel) : base(channel.Digits)
        {
            Decimals = channel.Range != null ? channel.Range.Decimals : 0;
            Check(channel);
        }

        /// <summary>
        /// Fills in what the file lacks; true when nothing was missing.
        /// </summary>
        private bool Check(BaseChannel channel)
        {
            bool normal = true;
            if (Digits == 0)
            {
                Digits = channel.Range != null ? channel.Range.Digits : 0;
                Decimals = channel.Range != null ? channel.Range.Decimals : 0;
                normal = false;
            }
            if (channel.FilterSupport && FilterConfig == null)
            {
                FilterConfig = new FilterConfig(FilterType.Average);
                normal = false;
            }
            if (channel.TareSupport && TareConfig == null)
            {
                TareConfig = new TareConfig(false, 0, channel.Range.Unit.Id);
                normal = false;
            }
            if (channel.StatisticSupport && DataStatisticsConfig == null)
            {
                DataStatisticsConfig = new DataStatisticsConfig(false);
                normal = false;
            }
            if (channel.ScaleSupport && ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange,
                    new TRange(7, 0.0, 100.0, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
                normal = false;
            }
            return normal;
        }

        private static string GetPath(string folder, FunctionType funcType)
        {
            return string.Format("{0}\\ChannelSettings\\{1}\\{2}.config", Core.FilePath.Profiles_Config, folder, funcType);
        }

        /// <summary>
        /// The channel's settings from its file in the folder; a missing or unreadable file gives
        /// the defaults, which are written back.
        /// </summary>
        protected static T Load<T>(string folder, BaseChannel channel, Func<T> create) where T : MeasureChannelSettings
        {
            string path = GetPath(folder, channel.FunctionType);
            T config = null;
            try
            {
                if (File.Exists(path))
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All };
                    config = JsonConvert.DeserializeObject(File.ReadAllText(path, Encoding.UTF8), typeof(T), settings) as T;
                }
            }
            catch (Exception)
            {
                config = null;
            }
            if (config == null)
            {
                config = create();
                Save(folder, channel.FunctionType, config);
            }
            else if (!config.Check(channel))
            {
                Save(folder, channel.FunctionType, config);
            }
            return config;
        }

        protected static bool Save(string folder, FunctionType funcType, MeasureChannelSettings config)
        {
            string path = GetPath(folder, funcType);
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                JsonSerializerSettings settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All };
                File.WriteAllText(path, JsonConvert.SerializeObject(config, Formatting.Indented, settings), Encoding.UTF8);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
