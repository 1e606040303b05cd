/*
 * Holds the settings of a TS channel (step test, slope test, manual step and scale) and stores
 * them as one JSON file per channel function type. Each setter except ManualStepConfig's raises
 * OnChannelFeatureSettingsChanged when a new non-null config replaces the current one.
 * GetElectricChSettings loads the file through LoadProfile, which writes defaults on first use.
 * Otherwise LoadProfile deserializes the file with type names and lets Check fill in and save any
 * missing part. Unlike the ACM settings, scaling here is based on the channel's Range.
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
    public class TemperatureSChannelSettings : ChannelSettings
    {
        #region 配置项
        private StepConfig _stepConfig;
        private SlopeConfig _slopeConfig;
        private ManualStepConfig _ManualStepConfig;
        private ScaleConfig _scaleConfig;
        /// <summary>
        /// 阶跃测试配置
        /// </summary>
        public override StepConfig StepConfig
        {
            get { return _stepConfig; }
            set
            {
                // Null is ignored and re-assigning the current object raises nothing; the slope
                // and scale setters keep the same rule.
                if (value != null && _stepConfig != value)
                {
                    _stepConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Step);
                }
            }
        }

        /// <summary>
        /// 爬坡测试配置
        /// </summary>
        public override SlopeConfig SlopeConfig
        {
            get { return _slopeConfig; }
            set
            {
                if (value != null && _slopeConfig != value)
                {
                    _slopeConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Slope);
                }
            }
        }

        /// <summary>
        /// 手动阶跃配置
        /// </summary>
        public override ManualStepConfig ManualStepConfig
        {
            get { return _ManualStepConfig; }
            set
            {
                // This setter raises no feature-changed notification.
                if (value != null && _ManualStepConfig != value)
                {
                    _ManualStepConfig = value;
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

        public TemperatureSChannelSettings()
        {
        }

        /// <summary>
        /// The manual step config is created for every channel, whatever its support flags; step,
        /// slope and scale configs are created only when supported.
        /// </summary>
        public TemperatureSChannelSettings(BaseChannel channel) : base(channel.Digits)
        {
            if (channel.StepSupport) StepConfig = new StepConfig(channel.Range);
            if (channel.SlopeSupport) SlopeConfig = new SlopeConfig(channel.Range);
            ManualStepConfig = new ManualStepConfig(channel.Range);
            // The scale default maps channel.Range, not an inner range, onto a disabled linear 0
            // to 100 range with the text unit "UNIT".
            if (channel.ScaleSupport)
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.Range,
                    new TRange(7, 0.0, 100.0, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
        }

        /// <summary>
        /// Fills in whatever a loaded file lacks: Digits of 0, and any supported step, slope or
        /// scale config that is null. It returns true if nothing changed; otherwise it saves the
        /// repaired settings and returns false.
        /// </summary>
        private bool Check(BaseChannel channel)
        {
            bool normal = true;
            if (Digits == 0)
            {
                Digits = channel.Digits;
                normal = false;
            }
            if (channel.StepSupport && StepConfig == null)
            {
                StepConfig = new StepConfig(channel.Range);
                normal = false;
            }
            if (channel.SlopeSupport && SlopeConfig == null)
            {
                SlopeConfig = new SlopeConfig(channel.Range);
                normal = false;
            }
            // The manual step config is repaired unconditionally, matching the constructor.
            if (ManualStepConfig == null)
            {
                ManualStepConfig = new ManualStepConfig(channel.Range);
                normal = false;
            }
            if (channel.ScaleSupport && ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.Range,
                    new TRange(7, 0.0, 100.0, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
                normal = false;
            }
            if (!normal)
            {
                SaveProfile(channel.FunctionType, this);
            }
            return normal;
        }

        protected static bool LoadProfile(BaseChannel channel, out TemperatureSChannelSettings config)
        {
            // Files live under ...\ChannelSettings\TS\ and are named after the function type, for
            // example F.config for type F.
            string path = string.Format("{0}\\ChannelSettings\\TS\\{1}.config", Core.FilePath.Profiles_Config,
                channel.FunctionType);
            // Defaults are assigned before the try, so a failed read still leaves the caller a
            // complete object alongside the false result.
            config = new TemperatureSChannelSettings(channel);
            try
            {
                // A missing file means first use: the folder and file are created and the defaults
                // are written out.
                if (!File.Exists(path))
                {
                    string dir = System.IO.Path.GetDirectoryName(path);
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    File.Create(path).Close();
                    SaveProfile(channel.FunctionType, config);
                    return true;
                }
                // Type names must be handled the same way as in SaveProfile, or the $type entries
                // in the file would not map back to the nested config types.
                JsonSerializerSettings settings = new JsonSerializerSettings()
                { TypeNameHandling = TypeNameHandling.All };
                StreamReader sr = new StreamReader(path, Encoding.UTF8);
                string configString = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                config = JsonConvert.DeserializeObject(configString, typeof(TemperatureSChannelSettings), settings) as TemperatureSChannelSettings;
                // A null deserialization result falls back to channel defaults, and Check's return
                // value is not used.
                if (config != null) config.Check(channel);
                else config = new TemperatureSChannelSettings(channel);
                return config != null;
            }
            catch (Exception)
            {
                return false;
            }
           
        }

        public static bool SaveProfile(FunctionType funcType, TemperatureSChannelSettings config)
        {
            string path = string.Format("{0}\\ChannelSettings\\TS\\{1}.config", Core.FilePath.Profiles_Config, funcType);
            // This runs before the try, so a missing folder surfaces as an exception rather than a
            // false result.
            if (!File.Exists(path))
                File.Create(path).Close();
            try
            {
                // The previous content is overwritten; any failure while writing returns false.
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
        /// This loads the TS profile for the channel and never returns null when it completes,
        /// since LoadProfile assigns defaults first.
        /// </summary>
        public static TemperatureSChannelSettings GetElectricChSettings(BaseChannel channel)
        {
            TemperatureSChannelSettings cfg = null;
            LoadProfile(channel, out cfg);
            return cfg;
        }
    }
}
