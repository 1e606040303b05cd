using System;
using System.IO;
using System.Text;

using Newtonsoft.Json;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Settings of an external current clamp module: the clamp settings plus stability, kept per
    /// module serial number as JSON under Profiles_Config\ChannelSettings\CurrentClamp.
    /// </summary>
    public class CurrentClampChannelSettings : CurrentClampMSettings
    {
        private StableConfig _stableConfig;

        public override StableConfig StableConfig
        {
            get { return _stableConfig; }
            set
            {
                if (value != null && _stableConfig != value)
                {
                    _stableConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Stable);
                }
            }
        }

        public CurrentClampChannelSettings()
        {
        }

        public CurrentClampChannelSettings(BaseChannel channel) : base(channel)
        {
            if (channel.StableSupport)
                _stableConfig = new CurrentClampConfig().StableConfig;
        }

        private static string ProfilePath(string sn)
        {
            return string.Format("{0}\\ChannelSettings\\CurrentClamp\\{1}.config", Core.FilePath.Profiles_Config,
                string.IsNullOrEmpty(sn) ? "Default" : sn);
        }

        /// <summary>
        /// The settings saved for the module, or its defaults (saved at once) for a new one.
        /// </summary>
        public static CurrentClampChannelSettings GetCurrentClampChSettings(BaseChannel channel, string sn)
        {
            CurrentClampChannelSettings settings = null;
            string path = ProfilePath(sn);
            try
            {
                if (File.Exists(path))
                    settings = JsonConvert.DeserializeObject<CurrentClampChannelSettings>(File.ReadAllText(path, Encoding.UTF8),
                        new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
            }
            catch (Exception)
            {
                settings = null;
            }
            if (settings == null)
            {
                settings = new CurrentClampChannelSettings(channel);
                SaveProfile(sn, settings);
            }
            else if (channel.StableSupport && settings._stableConfig == null)
            {
                settings._stableConfig = new CurrentClampConfig().StableConfig;
            }
            return settings;
        }

        public static bool SaveProfile(string sn, CurrentClampChannelSettings settings)
        {
            try
            {
                string path = ProfilePath(sn);
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonConvert.SerializeObject(settings, Formatting.Indented,
                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All }), Encoding.UTF8);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
