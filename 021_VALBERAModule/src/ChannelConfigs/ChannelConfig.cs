/*
 * Holds settings objects for channel types, all deriving from ChannelConfig. ESVUnitConfig holds
 * only a Unit. PressureConfig and CurrentClampConfig each bundle a digit count with filter,
 * stability and statistics configs; PressureConfig adds a unit, a reading rate, a pressure type
 * and a tare config. Each class can be built with defaults or with explicit values. PressureConfig
 * and CurrentClampConfig can also be built from a channel settings object, and PressureConfig from
 * another PressureConfig, by assigning each property in turn. ESVUnitConfig defines equality
 * through its == and != operators, which compare the two units.
 */
using VALBERA.Module.Functions;
using Newtonsoft.Json;
using SelreFen.Application.Core;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Holds one Unit, V by default. Two instances are equal under == when their units compare
    /// equal, and a null equals only another null.
    /// </summary>
    public class ESVUnitConfig : ChannelConfig
    {
        private Unit unit;

        public Unit Unit { get => unit; set => unit = value; }

        public ESVUnitConfig()
        {
            this.Unit = ElectricUnit.V;
        }

        public ESVUnitConfig(Unit unit)
        {
            this.Unit = unit;
        }

        /// <summary>
        /// The reference check comes first, so two nulls give true before any member is read. If
        /// only one side is null the result is false, so no null is ever dereferenced. Otherwise
        /// the result is whatever Unit's == returns for the two units.
        /// </summary>
        public static bool operator ==(ESVUnitConfig config1, ESVUnitConfig config2)
        {
            if (ReferenceEquals(config1, config2)) return true;
            if (ReferenceEquals(config1, null) || ReferenceEquals(config2, null)) return false;
            return (config1.Unit == config2.Unit);
        }

        public static bool operator !=(ESVUnitConfig config1, ESVUnitConfig config2)
        {
            // Defined as the negation of == so the two operators cannot disagree. For example, two
            // configs with unit V give true for == and false for !=.
            return !(config1 == config2);
        }
    }

    /// <summary>
    /// PressureConfig is used to store pressure channel settings/configs.
    /// </summary>
    public class PressureConfig : ChannelConfig
    {
        /// <summary>
        /// A public field, unlike the other settings. It stays false unless a constructor sets it,
        /// and the parameterless constructor leaves it false with PMReadingRate at 0.
        /// </summary>
        public bool IsSupportReadRateChange = false;
        /// <summary>
        /// Digits
        /// </summary>
        private int digits;
        /// <summary>
        /// UnitID
        /// </summary>
        private int unitID;
        /// <summary>
        /// PMReadingRate
        /// </summary>
        private int pmReadingRate;
        /// <summary>
        /// Pressure type
        /// </summary>
        private PressureType pType;
        /// <summary>
        /// filter config
        /// </summary>
        private FilterConfig filterConfig;
        /// <summary>
        /// tare config
        /// </summary>
        private TareConfig tareConfig;
        /// <summary>
        /// stable config
        /// </summary>
        private StableConfig stableConfig;
        /// <summary>
        /// data statistics config
        /// </summary>
        private DataStatisticsConfig dataStatisticsConfig;

        /// <summary>
        /// Digits
        /// </summary>
        public int Digits
        {
            get { return digits; }
            set { digits = value; }
        }
        public int UnitID
        {
            get { return unitID; }
            set { unitID = value; }
        }
        public int PMReadingRate
        {
            get { return pmReadingRate; }
            set { pmReadingRate = value; }
        }
        public PressureType PType
        {
            get { return pType; }
            set { pType = value; }
        }
        /// <summary>
        /// FilterConfig
        /// </summary>
        public FilterConfig FilterConfig
        {
            get { return filterConfig; }
            set { filterConfig = value; }
        }
        /// <summary>
        /// TareConfig
        /// </summary>
        public TareConfig TareConfig
        {
            get { return tareConfig; }
            set { tareConfig = value; }
        }
        /// <summary>
        /// StableConfig
        /// </summary>
        public StableConfig StableConfig
        {
            get { return stableConfig; }
            set { stableConfig = value; }
        }
        /// <summary>
        /// DataStatisticsConfig
        /// </summary>
        public DataStatisticsConfig DataStatisticsConfig
        {
            get { return dataStatisticsConfig; }
            set { dataStatisticsConfig = value; }
        }

        /// <summary>
        /// Defaults are 6 digits, kPa, gauge pressure, a new FilterConfig, tare enabled at 0.03
        /// kPa, stability enabled and statistics enabled.
        /// </summary>
        public PressureConfig() : base()
        {
            Digits = 6;
            UnitID = PressureUnit.kPa.Id;
            PType = PressureType.Gauge;
            FilterConfig = new FilterConfig();
            TareConfig = new TareConfig(true, 0.03f, PressureUnit.kPa.Id);
            // This line must stay after the UnitID assignment because the stability config
            // receives the unit already set, kPa here. Placed before it, the config would get the
            // field's default of 0.
            StableConfig = new StableConfig(true, UnitID, 2, 0.003);
            DataStatisticsConfig = new DataStatisticsConfig(true);
        }

        /// <summary>
        /// Stores every argument as given, with no range or null checks, so null sub-configs stay
        /// null.
        /// </summary>
        public PressureConfig(int digits, int unitID, bool isSupportReadRateChange, int pmReadingRate, PressureType pType,
            FilterConfig filterConfig, TareConfig tareConfig, StableConfig stableConfig, DataStatisticsConfig dataStatisticsConfig) : base()
        {
            Digits = digits;
            UnitID = unitID;
            IsSupportReadRateChange = isSupportReadRateChange;
            PMReadingRate = pmReadingRate;
            PType = pType;
            FilterConfig = filterConfig;
            TareConfig = tareConfig;
            StableConfig = stableConfig;
            DataStatisticsConfig = dataStatisticsConfig;
        }

        /// <summary>
        /// Copies the channel settings field by field, with CanSetReadRate becoming
        /// IsSupportReadRateChange. A null chSettings throws NullReferenceException at the first
        /// read. The base parameterless constructor still runs implicitly.
        /// </summary>
        public PressureConfig(PressureChannelSettings chSettings)
        {
            Digits = chSettings.Digits;
            UnitID = chSettings.UnitID;
            IsSupportReadRateChange = chSettings.CanSetReadRate;
            PMReadingRate = chSettings.PMReadingRate;
            PType = chSettings.PType;
            FilterConfig = chSettings.FilterConfig;
            TareConfig = chSettings.TareConfig;
            StableConfig = chSettings.StableConfig;
            DataStatisticsConfig = chSettings.DataStatisticsConfig;
        }

        /// <summary>
        /// Assigns each property from the other config, IsSupportReadRateChange included. A null
        /// config throws NullReferenceException.
        /// </summary>
        public PressureConfig (PressureConfig config)
        {
            Digits = config.Digits;
            UnitID = config.UnitID;
            IsSupportReadRateChange = config.IsSupportReadRateChange;
            PMReadingRate = config.PMReadingRate;
            PType = config.PType;
            FilterConfig = config.FilterConfig;
            TareConfig = config.TareConfig;
            StableConfig = config.StableConfig;
            DataStatisticsConfig = config.DataStatisticsConfig;
        }
    }

    /// <summary>
    /// Current clamp channel settings: the same digit, filter, stability and statistics settings as
    /// PressureConfig, with no unit, reading rate, pressure type or tare.
    /// </summary>
    public class CurrentClampConfig : ChannelConfig
    {
        /// <summary>
        /// Digits
        /// </summary>
        private int digits;
        /// <summary>
        /// filter config
        /// </summary>
        private FilterConfig filterConfig;
        /// <summary>
        /// stable config
        /// </summary>
        private StableConfig stableConfig;
        /// <summary>
        /// data statistics config
        /// </summary>
        private DataStatisticsConfig dataStatisticsConfig;

        public int Digits
        {
            get => digits;
            set => digits = value;
        }
        public FilterConfig FilterConfig
        {
            get => filterConfig;
            set => filterConfig = value;
        }
        public StableConfig StableConfig
        {
            get => stableConfig;
            set => stableConfig = value;
        }
        public DataStatisticsConfig DataStatisticsConfig
        {
            get => dataStatisticsConfig;
            set => dataStatisticsConfig = value;
        }

        public CurrentClampConfig() : base()
        {
            Digits = 6;
            FilterConfig = new FilterConfig();
            // Stability is set in percent; this class has no unit field to pass instead.
            StableConfig = new StableConfig(true, GeneralUnit.Percent.Id, 2, 0.003);
            DataStatisticsConfig = new DataStatisticsConfig(true);
        }
        /// <summary>
        /// Stores the given values without checks, nulls included.
        /// </summary>
        public CurrentClampConfig(int digits, FilterConfig filterConfig,
            StableConfig stableConfig, DataStatisticsConfig dataStatisticsConfig) : base()
        {
            Digits = digits;
            FilterConfig = filterConfig;
            StableConfig = stableConfig;
            DataStatisticsConfig = dataStatisticsConfig;
        }

        /// <summary>
        /// Copies the four settings from the channel settings object. A null chSettings throws
        /// NullReferenceException.
        /// </summary>
        public CurrentClampConfig(CurrentClampChannelSettings chSettings)
        {
            Digits = chSettings.Digits;
            FilterConfig = chSettings.FilterConfig;
            StableConfig = chSettings.StableConfig;
            DataStatisticsConfig = chSettings.DataStatisticsConfig;
        }
    }
}
