using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using VALBERA.Module.Common;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Config of a temperature channel: the sensor, the temperature unit shown and the decimals.
    /// </summary>
    public class SensorConfig : ChannelConfig
    {
        public TemperatureSensor Sensor { get; set; }

        public TemperatureUnit TUnit { get; set; }

        public int DecimalsForSensor { get; set; }

        public SensorConfig()
        {
            TUnit = TemperatureUnit.C;
        }

        public SensorConfig(TemperatureSensor sensor, TemperatureUnit tUnit, int decimals)
        {
            Sensor = sensor;
            TUnit = tUnit;
            DecimalsForSensor = decimals;
        }

        public SensorConfig(SensorConfig config)
            : this(config.Sensor, config.TUnit, config.DecimalsForSensor)
        {
        }
    }

    /// <summary>
    /// Config of a thermocouple channel: the sensor config plus the cold junction compensation,
    /// its fixed temperature in °C and the external reference sensor with its wiring.
    /// </summary>
    public class TCConfig : SensorConfig
    {
        public CJCType CjcType { get; set; }

        public double FixedCJCValue { get; set; }

        /// <summary>
        /// The fixed cold junction temperature, in °C (FixedCJCValue).
        /// </summary>
        public double FixedCJCValue_Celsius
        {
            get { return FixedCJCValue; }
            set { FixedCJCValue = value; }
        }

        public TemperatureSensor ExtCJCSensor { get; set; }

        public Wires CjcWire { get; set; }

        public TCConfig()
        {
            CjcWire = Wires.Four;
        }

        public TCConfig(TemperatureSensor sensor, TemperatureUnit tUnit, int decimals, CJCType cjcType, double fixedCJCValue,
            TemperatureSensor extCJCSensor, Wires cjcWire)
            : base(sensor, tUnit, decimals)
        {
            CjcType = cjcType;
            FixedCJCValue = fixedCJCValue;
            ExtCJCSensor = extCJCSensor;
            CjcWire = cjcWire;
        }

        public TCConfig(TCConfig config)
            : this(config.Sensor, config.TUnit, config.DecimalsForSensor, config.CjcType, config.FixedCJCValue, config.ExtCJCSensor, config.CjcWire)
        {
        }
    }

    /// <summary>
    /// Config of a resistance thermometer channel: the sensor config plus its wiring.
    /// </summary>
    public class RTDConfig : SensorConfig
    {
        public Wires Wire { get; set; }

        /// <summary>
        /// Whether the source follows the resistance the measuring instrument's current needs.
        /// </summary>
        public bool AutoRTD { get; set; }

        public RTDConfig()
        {
            Wire = Wires.Four;
        }

        public RTDConfig(TemperatureSensor sensor, TemperatureUnit tUnit, Wires wire, int decimals)
            : base(sensor, tUnit, decimals)
        {
            Wire = wire;
        }

        public RTDConfig(TemperatureSensor sensor, TemperatureUnit tUnit, Wires wire, int decimals, bool autoRTD)
            : this(sensor, tUnit, wire, decimals)
        {
            AutoRTD = autoRTD;
        }

        public RTDConfig(RTDConfig config)
            : this(config.Sensor, config.TUnit, config.Wire, config.DecimalsForSensor, config.AutoRTD)
        {
        }
    }
}
