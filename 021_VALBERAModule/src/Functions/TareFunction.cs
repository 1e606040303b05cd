using SelreFen.Application.Core;

namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Subtracts the tare value from readings while tare is enabled on a channel that supports it.
    /// </summary>
    public class TareFunction
    {
        private TareConfig tareConfig;

        public bool ChannelSupport { get; private set; }

        public TareConfig TareConfig
        {
            get { return tareConfig; }
            set
            {
                if (value != null)
                    tareConfig = value;
            }
        }

        public bool IsRunning
        {
            get { return ChannelSupport && tareConfig != null && tareConfig.Enable; }
        }

        public TareFunction(bool support, TareConfig config)
        {
            ChannelSupport = support;
            TareConfig = config;
        }

        /// <summary>
        /// The reading, in valueUnit, less the tare value converted from the tare's unit.
        /// </summary>
        public double GetTaredValue(double value, Unit valueUnit)
        {
            if (!IsRunning)
                return value;
            double tare = tareConfig.TareValue;
            Unit tareUnit = Units.GetUnitById(tareConfig.UnitID);
            if (tareUnit != null && valueUnit != null && tareUnit.Id != valueUnit.Id)
                tare = Unit.Convert(tare, tareUnit, valueUnit);
            return value - tare;
        }
    }
}
