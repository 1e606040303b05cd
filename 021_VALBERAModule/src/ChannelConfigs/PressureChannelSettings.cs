using System;
using System.IO;
using System.Text;

using Newtonsoft.Json;

using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Settings of an external pressure module, kept per module serial number as JSON under
    /// Profiles_Config\ChannelSettings\Pressure. Unknown modules start from PressureConfig's defaults.
    /// </summary>
    public class PressureChannelSettings : ChannelSettings
    {
        private FilterConfig _filterConfig;
        private TareConfig _tareConfig;
        private StableConfig _stableConfig;
        private DataStatisticsConfig _dataStatisticsConfig;

        public int UnitID { get; set; }
        public PressureType PType { get; set; }
        public int PMReadingRate { get; set; }
        public bool CanSetReadRate { get; set; }

        public override FilterConfig FilterConfig
        {
            get { return _filterConfig; }
            set
            {
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Filter);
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

        public override DataStatisticsConfig DataStatisticsConfig
        {
            get { return _dataStatisticsConfig; }
            set
            {
                if (value != null && _dataStatisticsConfig != value)
                {
                    _dataStatisticsConfig = value;
                    OnChannelFeatureSettingsChanged?.Invoke(FeatureType.Statistics);
                }
            }
        }

        public PressureChannelSettings()
        {
        }

        public PressureChannelSettings(PressureConfig config) : base(config.Digits)
        {
            UnitID = config.UnitID;
            PType = config.PType;
            PMReadingRate = config.PMReadingRate;
            CanSetReadRate = config.IsSupportReadRateChange;
            _filterConfig = config.FilterConfig;
            _tareConfig = config.TareConfig;
            _stableConfig = config.StableConfig;
            _dataStatisticsConfig = config.DataStatisticsConfig;
        }

        private static string ProfilePath(string sn)
        {
            return string.Format("{0}\\ChannelSettings\\Pressure\\{1}.config", Core.FilePath.Profiles_Config,
                string.IsNullOrEmpty(sn) ? "Default" : sn);
        }

        /// <summary>
        /// The settings saved for the module, or the defaults (saved at once) for a new one.
        /// Configs missing from an older file are filled with the defaults.
        /// </summary>
        public static PressureChannelSettings GetPressureChSettings(PressureChannel channel, string sn)
        {
            PressureChannelSettings defaults = new PressureChannelSettings(new PressureConfig());
            PressureChannelSettings settings = null;
            string path = ProfilePath(sn);
            try
            {
                if (File.Exists(path))
                {
                    string text = File.ReadAllText(path, Encoding.UTF8);
                    settings = JsonConvert.DeserializeObject<PressureChannelSettings>(text,
                        new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
                }
            }
            catch (Exception)
            {
                settings = null;
            }
            if (settings == null)
            {
                settings = defaults;
                Save(sn, settings);
                return settings;
            }
            if (settings.Digits == 0) settings.Digits = defaults.Digits;
            if (settings._filterConfig == null) settings._filterConfig = defaults.FilterConfig;
            if (settings._tareConfig == null) settings._tareConfig = defaults.TareConfig;
            if (settings._stableConfig == null) settings._stableConfig = defaults.StableConfig;
            if (settings._dataStatisticsConfig == null) settings._dataStatisticsConfig = defaults.DataStatisticsConfig;
            return settings;
        }

        /// <summary>
        /// Saves the general settings (unit, pressure type, digits, reading rate).
        /// </summary>
        public static bool SaveGeneralConfig(string sn, PressureChannelSettings settings)
        {
            return Save(sn, settings);
        }

        /// <summary>
        /// Saves the feature settings (filter, tare, stability, statistics).
        /// </summary>
        public static bool SaveAdvancedConfig(string sn, PressureChannelSettings settings)
        {
            return Save(sn, settings);
        }

        private static bool Save(string sn, PressureChannelSettings settings)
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
