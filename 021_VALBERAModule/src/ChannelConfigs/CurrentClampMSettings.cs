/*
 * Keeps the settings for a current clamp channel and stores them as JSON in one profile file under
 * the profiles folder. GetElectricChSettings calls LoadProfile. If the file is missing,
 * LoadProfile builds defaults from the channel's support flags and saves them. Otherwise it
 * deserializes the file and lets Check fill in any supported feature that is still null, saving
 * the repaired result. The four feature properties share one pattern: a real change stores the new
 * object and raises the settings-changed callback with the matching feature type.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;
using VALBERA.Module.Base;
using VALBERA.Module.Common;

namespace VALBERA.Module.ChannelConfigs
{
    public class CurrentClampMSettings : ChannelSettings
    {
        /// <summary>
        /// Backing fields; null means the feature has no configuration, which is the state Check
        /// repairs.
        /// </summary>
        private FilterConfig _filterConfig;
        private TareConfig _tareConfig;
        private DataStatisticsConfig _dataStatisticsConfig;
        private ScaleConfig _scaleConfig;

        public override FilterConfig FilterConfig
        {
            get
            {
                return _filterConfig;
            }
            set
            {
                // Null and unchanged assignments are ignored, so the callback fires only when a
                // different object is stored; the other three setters follow the same rule.
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Filtering);
                }
            }
        }

        public override TareConfig TareConfig
        {
            get
            {
                return _tareConfig;
            }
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
            get
            {
                return _dataStatisticsConfig;
            }
            set
            {
                if (value != null && value != _dataStatisticsConfig)
                {
                    _dataStatisticsConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Statistic);
                }
            }
        }

        public override ScaleConfig ScaleConfig
        {
            get
            {
                return _scaleConfig;
            }
            set
            {
                if (value != null && _scaleConfig != value)
                {
                    _scaleConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Scale);
                }
            }
        }

        /// <summary>
        /// Leaves every feature config null; LoadProfile's out value starts as such an instance.
        /// </summary>
        public CurrentClampMSettings()
        {

        }

        /// <summary>
        /// Builds defaults only for the features the channel supports: an average filter, tare off
        /// with 0.1f and the range's unit id, statistics off, and a linear scale, off, from the
        /// inner range to a 0 to 100 range. Assignments go through the setters, so each one raises
        /// the changed callback.
        /// </summary>
        public CurrentClampMSettings(BaseChannel channel)
            : base(channel.Digits)
        {
            if (channel.FilterSupport) FilterConfig = new FilterConfig(FilterType.Average);
            if (channel.TareSupport) TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
            if (channel.StatisticSupport) DataStatisticsConfig = new DataStatisticsConfig(false);
            if (channel.ScaleSupport) ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange, new TRange(7, 0, 100, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
        }

        protected static bool LoadProfile(BaseChannel channel, out CurrentClampMSettings config)
        {
            string moudle_path = string.Format(@"{0}\ChannelSettings\CurrentClamp\CurrentClampM.config", FilePath.Profiles_Config);
            config = new CurrentClampMSettings();

            try
            {
                string path = null;
                // On first run this creates the folder and an empty file, overwrites the file with
                // channel defaults through SaveProfile and reports success.
                if (!File.Exists(moudle_path))
                {
                    path = Path.GetDirectoryName(moudle_path);

                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);

                    File.Create(moudle_path).Close();
                    config = new CurrentClampMSettings(channel);
                    SaveProfile(config);
                    return true;
                }

                // TypeNameHandling.All matches SaveProfile, so the type names written there can be
                // read back.
                JsonSerializerSettings setting = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.All
                };

                StreamReader m = new StreamReader(moudle_path, Encoding.UTF8);
                string module_string = m.ReadToEnd();
                m.Close();
                m.Dispose();

                // A null result falls back to channel defaults, which are not written back here;
                // otherwise Check repairs the loaded object and may save it.
                config = JsonConvert.DeserializeObject(module_string, typeof(CurrentClampMSettings), setting) as CurrentClampMSettings;

                if (config != null)
                    config.Check(channel);
                else
                    config = new CurrentClampMSettings(channel);

                return config != null;
            }
            catch (Exception)
            {
            }

            // Any exception while creating, reading or parsing ends here with false; config keeps
            // whatever value it last received.
            return false;
        }

        public static bool SaveProfile(CurrentClampMSettings config)
        {
            string moudle_path = string.Format(@"{0}\ChannelSettings\CurrentClamp\CurrentClampM.config", FilePath.Profiles_Config);
            // This runs outside the try block, so a failure creating the file reaches the caller
            // instead of returning false.
            if (!File.Exists(moudle_path))
                File.Create(moudle_path).Close();

            try
            {
                // Passing false for append truncates the file, so each save replaces its whole
                // contents.
                StreamWriter m = new StreamWriter(moudle_path, false, Encoding.UTF8);
                JsonSerializerSettings setting = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.All
                };

                string module_string = JsonConvert.SerializeObject(config, Formatting.Indented, setting);
                m.Write(module_string);
                m.Flush();
                m.Close();
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// The success flag from LoadProfile is dropped; callers only see the profile object.
        /// </summary>
        public static CurrentClampMSettings GetElectricChSettings(BaseChannel channel)
        {
            CurrentClampMSettings profile = null;
            LoadProfile(channel, out profile);
            return profile;
        }

        private bool Check(BaseChannel channel)
        {
            // isValid turns false on any repair, so that one save covers all of them.
            bool isValid = true;

            // A Digits value of 0 is treated as unset and copied from the channel; for example, a
            // file saved with Digits 0 and a channel with 3 digits ends up with 3 and is
            // rewritten.
            if (Digits == 0)
            {
                Digits = channel.Digits;
                isValid = false;
            }

            if (channel.FilterSupport && FilterConfig == null)
            {
                FilterConfig = new FilterConfig(FilterType.Average);
                isValid = false;
            }

            if (channel.ScaleSupport && ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange, new TRange(7, 0, 100, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
                isValid = false;
            }

            if (channel.TareSupport && TareConfig == null)
            {
                TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
                isValid = false;
            }

            if (channel.StatisticSupport && DataStatisticsConfig == null)
            {
                DataStatisticsConfig = new DataStatisticsConfig(false);
                isValid = false;
            }

            // Writing the repaired object back means the next load does not repeat these fixes.
            if (!isValid)
            {
                SaveProfile(this);
            }

            return isValid;
        }
    }
}
