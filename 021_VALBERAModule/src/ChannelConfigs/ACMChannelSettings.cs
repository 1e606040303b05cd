/*
 * Holds the feature settings of an ACM channel (filter, tare, statistics and scale) and keeps them
 * as one JSON file per channel function type. Each setter ignores null or unchanged values and
 * otherwise raises OnChannelFeatureSettingsChanged with the matching FeatureType. GetACMChSettings
 * calls LoadProfile, which writes a default file when none exists. Otherwise LoadProfile reads and
 * deserializes the file and passes the result through Check, which fills in missing parts from the
 * channel and saves the repaired object back. SaveProfile serializes the whole object with type
 * names, so the concrete config types survive the round trip.
 */
using System;
using System.IO;
using System.Text;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using Newtonsoft.Json;
using TRange = VALBERA.Module.Common.TRange;

namespace VALBERA.Module.ChannelConfigs
{
    public class ACMChannelSettings : ChannelSettings
    {
        #region 配置项
        private Functions.FilterConfig _filterConfig;
        private Functions.TareConfig _tareConfig;
        private DataStatisticsConfig _dataStatisticsConfig;
        private ScaleConfig _scaleConfig;
        /// <summary>
        /// 滤波配置
        /// </summary>
        public override Functions.FilterConfig FilterConfig
        {
            get { return _filterConfig; }
            set
            {
                // A null value is ignored, so a feature config cannot be cleared through its
                // setter; assigning the current object again raises no notification. The other
                // three setters follow the same rule.
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Filtering);
                }
            }
        }
        /// <summary>
        /// 迁零配置
        /// </summary>
        public override Functions.TareConfig TareConfig
        {
            get { return _tareConfig; }
            set
            {
                if (value != null && value != _tareConfig)
                {
                    _tareConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Tare);
                }
            }
        }
        /// <summary>
        /// 统计配置
        /// </summary>
        public override DataStatisticsConfig DataStatisticsConfig
        {
            get { return _dataStatisticsConfig; }
            set
            {
                if (value != null && value != _dataStatisticsConfig)
                {
                    _dataStatisticsConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Statistic);
                }
            }
        }

        /// <summary>
        /// 缩放配置
        /// </summary>
        public override ScaleConfig ScaleConfig
        {
            get { return _scaleConfig; }
            set
            {
                if (value != null && _scaleConfig != value)
                {
                    _scaleConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Scale);
                }
            }
        }
        #endregion
        
        /// <summary>
        /// The parameterless constructor leaves every config null; Json.NET uses it before it
        /// assigns the properties from the file.
        /// </summary>
        public ACMChannelSettings()
        {
        }

        /// <summary>
        /// Defaults are created only for features the channel reports as supported; unsupported
        /// features stay null.
        /// </summary>
        public ACMChannelSettings(BaseChannel channel) : base(channel.Digits)
        {
            if (channel.FilterSupport) FilterConfig = new FilterConfig(FilterType.Average);
            if (channel.TareSupport) TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
            if (channel.StatisticSupport) DataStatisticsConfig = new DataStatisticsConfig(false);
            // Scale defaults to disabled and linear, mapping the channel's InnerRange onto a 0 to
            // 100 range with the text unit "UNIT".
            if (channel.ScaleSupport)
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange,
                    new TRange(7, 0.0, 100.0, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
        }

        /// <summary>
        /// Repairs loaded settings in place: a Digits of 0 is taken from the channel, and each
        /// supported feature with a null config gets the same default the constructor would build.
        /// It returns true when nothing needed repair; otherwise the repaired object is saved
        /// before it returns false.
        /// </summary>
        private bool Check(BaseChannel channel)
        {
            bool normal = true;
            if (Digits == 0)
            {
                Digits = channel.Digits;
                normal = false;
            }
            if (channel.FilterSupport && FilterConfig == null)
            {
                FilterConfig = new FilterConfig(FilterType.Average);
                normal = false;
            }
            
            if (channel.ScaleSupport && ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange,
                    new TRange(7, 0.0, 100.0, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
                normal = false;
            }
            if (channel.TareSupport && TareConfig == null)
            {
                TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
                normal = false;
            }
            if (channel.StatisticSupport && DataStatisticsConfig == null)
            {
                DataStatisticsConfig = new DataStatisticsConfig(false);
                normal = false;
            }
            if (!normal)
            {
                SaveProfile(channel.FunctionType, this);
            }
            return normal;
        }

        protected static bool LoadProfile(BaseChannel channel, out ACMChannelSettings config)
        {
            // There is one file per function type under Profiles_Config; for example, function
            // type F maps to ...\ChannelSettings\ACM\F.config.
            string path = string.Format("{0}\\ChannelSettings\\ACM\\{1}.config", Core.FilePath.Profiles_Config,
                channel.FunctionType);
            // The out value is filled with defaults first, so the caller still holds a usable
            // object when reading or parsing throws and false is returned.
            config = new ACMChannelSettings(channel);
            try
            {
                // On first use the folder and the file are created, and the file is filled with
                // the defaults built above.
                if (!File.Exists(path))
                {
                    string dir = System.IO.Path.GetDirectoryName(path);
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    File.Create(path).Close();
                    SaveProfile(channel.FunctionType, config);
                    return true;
                }
                JsonSerializerSettings settings = new JsonSerializerSettings()
                { TypeNameHandling = TypeNameHandling.All };
                StreamReader sr = new StreamReader(path, Encoding.UTF8);
                string configString = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                config = JsonConvert.DeserializeObject(configString, typeof(ACMChannelSettings), settings) as ACMChannelSettings;
                // The result of Check is not used here. A file that deserializes to null is
                // replaced by defaults built from the channel.
                if (config != null) config.Check(channel);
                else config = new ACMChannelSettings(channel);
                return config != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SaveProfile(FunctionType funcType, ACMChannelSettings config)
        {
            string path = string.Format("{0}\\ChannelSettings\\ACM\\{1}.config", Core.FilePath.Profiles_Config, funcType);
            // The folder must already exist. File.Create runs outside the try, so a missing folder
            // throws to the caller instead of returning false.
            if (!File.Exists(path))
                File.Create(path).Close();
            try
            {
                // The writer opens with append set to false, so the previous file content is
                // replaced; any exception inside the try gives false.
                StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
                JsonSerializerSettings settings = new JsonSerializerSettings()
                { TypeNameHandling = TypeNameHandling.All };
                string saveString = JsonConvert.SerializeObject(config, Formatting.Indented, settings);
                sw.Write(saveString);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The result is non-null whenever this returns, because LoadProfile assigns defaults
        /// before it tries to read; LoadProfile's boolean result is dropped.
        /// </summary>
        public static ACMChannelSettings GetACMChSettings(BaseChannel channel)
        {
            ACMChannelSettings cfg = null;
            LoadProfile(channel, out cfg);
            return cfg;
        }
    }
}
