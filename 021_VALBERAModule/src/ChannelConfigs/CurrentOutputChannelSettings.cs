/*
 * Keeps the step, slope, scale and manual-step settings of a current output channel and stores
 * them as one JSON file per serial number under the profiles folder. GetElectricChSettings calls
 * LoadProfile. When no file exists, LoadProfile builds defaults from the channel and writes them.
 * Otherwise it deserializes the file and runs Check, which fills in any missing part and writes
 * the file back. Assigning the step, slope or scale config raises OnChannelFeatureSettingsChanged
 * with the matching feature type; assigning the manual-step config raises nothing.
 */
using System;
using System.Text;
using VALBERA.Core;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.Module.BaseChannels;
using Newtonsoft.Json;
using System.IO;
using VALBERA.Module.Functions;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// 电流输出通道配置
    /// </summary>
    public class CurrentOutputChannelSettings : ChannelSettings
    {
        /// <summary>
        /// Backing fields. A null value means the channel does not support that feature, or the
        /// profile did not contain it.
        /// </summary>
        private StepConfig _stepConfig;
        private SlopeConfig _slopeConfig;
        private ScaleConfig _scaleConfig;
        private ManualStepConfig _ManualStepConfig;
        /// <summary>
        /// Gets or sets the step configuration.
        /// </summary>
        /// <value>
        /// 步进配置参数
        /// </value>
        public override StepConfig StepConfig
        {
            get { return _stepConfig; }
            set
            {
                // A null assignment is ignored, so a feature cannot be cleared through the setter.
                // Assigning a value that compares equal to the stored one raises no event.
                if (value != null && _stepConfig != value)
                {
                    _stepConfig = value;
                    // The field is stored before the event fires, so a handler that reads
                    // StepConfig already sees the new value.
                    OnChannelFeatureSettingsChanged?.Invoke(Base.FeatureType.Step);
                }
            }
        }

        /// <summary>
        /// Gets or sets the slope configuration. 
        /// </summary>
        /// <value>
        /// 斜波配置参数
        /// </value>
        public override SlopeConfig SlopeConfig
        {
            get { return _slopeConfig; }
            set
            {
                if (value != null && _slopeConfig != value)
                {
                    _slopeConfig = value;
                    // Same rule as StepConfig: only a non-null, different value is stored, and it
                    // is stored before the Slope notification.
                    OnChannelFeatureSettingsChanged?.Invoke(Base.FeatureType.Slope);
                }
            }
        }
        /// <summary>
        /// Gets or sets the scale configuration.
        /// </summary>
        /// <value>
        /// 量程标尺配置
        /// </value>
        public override ScaleConfig ScaleConfig
        {
            get { return _scaleConfig; }
            set
            {
                if (value != null && _scaleConfig != value)
                {
                    _scaleConfig = value;
                    // The Scale notification follows the store, as in the other setters.
                    OnChannelFeatureSettingsChanged?.Invoke(Base.FeatureType.Scale);
                }
            }
        }
        /// <summary>
        /// 手动步进配置参数
        /// </summary>
        public override ManualStepConfig ManualStepConfig
        {
            get { return _ManualStepConfig; }
            set
            {
                // Unlike the three setters above, this one raises no change event.
                if (value != null && _ManualStepConfig != value)
                {
                    _ManualStepConfig = value;
                }
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentOutputChannelSettings"/> class.
        /// </summary>
        public CurrentOutputChannelSettings() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentOutputChannelSettings"/> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public CurrentOutputChannelSettings(BaseChannel channel) : base(channel.Digits)
        {
            // Only the features the channel supports are created, so unsupported configs stay
            // null. The manual-step config is always created.
            ManualStepConfig = new ManualStepConfig(channel.Range);
            if (channel.StepSupport)
                StepConfig = new StepConfig(channel.Range);
            if (channel.SlopeSupport)
                SlopeConfig = new SlopeConfig(channel.Range);
            // These are the same arguments as the fallback in Check, so a new profile and a
            // repaired one get the same scale default.
            if (channel.ScaleSupport)
                ScaleConfig = new ScaleConfig(false, Common.XferFunType.Linear, 
                    channel.InnerRange,
                    new Common.TRange(7, 0, 100, new TextualUnit("UNIT"),""));
        }

        /// <summary>
        /// Repairs a deserialized profile against the channel. It returns true when nothing had to
        /// be added. If anything was filled in, it returns false and saves the profile under sn.
        /// </summary>
        private bool Check(BaseChannel channel, string sn)
        {
            bool nocheck = true;

            // A Digits value of 0 counts as absent and is replaced by the channel's digit count.
            if (Digits == 0)
            {
                Digits = channel.Digits;
                nocheck = false;
            }
            //步进
            if (channel.StepSupport && StepConfig == null)
            {
                StepConfig = new StepConfig(channel.Range);
                nocheck = false;
            }
            //斜波
            if (channel.SlopeSupport && SlopeConfig == null)
            {
                SlopeConfig = new SlopeConfig(channel.Range);
                nocheck = false;
            }
            //clamp
            if (channel.ScaleSupport && ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false, Common.XferFunType.Linear,
                        channel.InnerRange,
                        new Common.TRange(7, 0, 100, new TextualUnit("UNIT"), ""));
                nocheck = false;
            }
            if (ManualStepConfig == null)
            {
                ManualStepConfig = new ManualStepConfig(channel.Range);
                nocheck = false;
            }
            // The file is rewritten only when something was filled in, so an intact profile is not
            // saved again on every load.
            if (!nocheck)
            {
                SaveProfile(sn, this);
            }
            return nocheck;
        }

        /// <summary>
        /// The out value is set to the channel defaults before the try block. If an exception
        /// occurs before deserialization, the caller still gets those defaults while the method
        /// returns false.
        /// </summary>
        protected static bool LoadProfile(BaseChannel channel, string sn, out CurrentOutputChannelSettings config)
        {
            string configFullName = string.Format(@"{0}\ChannelSettings\CurrentOutput\{1}.config", FilePath.Profiles_Config, sn);
            config = new CurrentOutputChannelSettings(channel);
            try
            {
                // First load for this serial number: create the folder and an empty file, then
                // write the defaults.
                if (!File.Exists(configFullName))
                {
                    var dir = Path.GetDirectoryName(configFullName);
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    File.Create(configFullName).Close();
                    SaveProfile(sn, config);
                    return true;
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.TypeNameHandling = TypeNameHandling.None;
                StreamReader sr = new StreamReader(configFullName, System.Text.Encoding.UTF8);
                string content = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                // If the file content deserializes to null, for example when the file exists but
                // is empty, the `as` result is null and the else branch uses the defaults without
                // saving them.
                config = JsonConvert.DeserializeObject(content, typeof(CurrentOutputChannelSettings), settings) as CurrentOutputChannelSettings;
                if (config != null)
                {
                    config.Check(channel, sn);
                }
                else
                    config = new CurrentOutputChannelSettings(channel);
                // Both branches assign config, so this returns true on every path that reaches it.
                return config != null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(CurrentClampChannelSettings), ex.StackTrace);
                return false;
            }
           
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="sn">序列号</param>
        /// <param name="config">通道配置</param>
        /// <returns>保存成功则返回true</returns>
        public static bool SaveProfile(string sn ,CurrentOutputChannelSettings config)
        {
            // Writes to the same path that LoadProfile reads. The StreamWriter opens with append
            // set to false, so the old content is replaced.
            string configFullName = string.Format(@"{0}\ChannelSettings\CurrentOutput\{1}.config", FilePath.Profiles_Config,sn);
            if (!File.Exists(configFullName))
                File.Create(configFullName).Close();
            try
            {
                StreamWriter sw = new StreamWriter(configFullName, false, System.Text.Encoding.UTF8);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                // TypeNameHandling.All writes type names into the JSON for the config objects.
                settings.TypeNameHandling = TypeNameHandling.All;

                string out_string = JsonConvert.SerializeObject(config, Newtonsoft.Json.Formatting.Indented, settings);

                sw.Write(out_string);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
                // Any I/O or serialization error is turned into false without logging.
                return false;
            }
        }

        /// <summary>
        /// 获取通道配置
        /// </summary>
        /// <param name="channel">通道</param>
        /// <param name="sn">序列号</param>
        /// <returns>通道配置</returns>
        public static CurrentOutputChannelSettings GetElectricChSettings(BaseChannel channel,string sn)
        {
            CurrentOutputChannelSettings res = null;
            // The success flag from LoadProfile is discarded, so after a failed load the caller
            // gets the default settings rather than null.
            LoadProfile(channel, sn, out res);
            return res;
        }
    }
}
