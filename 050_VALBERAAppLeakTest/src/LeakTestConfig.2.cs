/*
 * Holds the settings of one leak test: pressure channel, pressure type and unit, wait and test
 * durations, and leak-rate unit. Durations arrive as whole seconds and are wrapped in Time
 * objects. The copy constructor rebuilds a config from another one's values. The == and !=
 * operators compare two configs field by field.
 */
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using SelreFen.Application.Core;
using Newtonsoft.Json;

namespace VALBERA.App.LeakTest
{
    public class LeakTestConfig
    {
        private PressureChannel _pressureModule;
        private SelreFen.Application.Core.PressureType _pType;
        private SelreFen.Application.Core.PressureUnit _pUnit;
        private Time _waitTime;
        private Time _testTime;
        private LeakRateUnitType _leakRateUnit;

        public PressureChannel PressureModule
        {
            get { return _pressureModule; }
            set { _pressureModule = value; }
        }

        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        public PressureUnit PUnit
        {
            get { return _pUnit; }
            set { _pUnit = value; }
        }

        public Time WaitTime
        {
            get { return _waitTime; }
            set { _waitTime = value; }
        }

        public Time TestTime
        {
            get { return _testTime; }
            set { _testTime = value; }
        }

        public LeakRateUnitType LeakRateUnit
        {
            get { return _leakRateUnit; }
            set { _leakRateUnit = value; }
        }
        
        /// <summary>
        /// Each second count is wrapped in a new Time; the channel object is stored as passed, not
        /// copied.
        /// </summary>
        public LeakTestConfig(PressureChannel module, PressureType pType, PressureUnit pUnit, int waitTimeSeconds, int testTimeSeconds, LeakRateUnitType leakRateUnit)
        {
            PressureModule = module;
            PType = pType;
            PUnit = pUnit;
            WaitTime = new Time(waitTimeSeconds);
            TestTime = new Time(testTimeSeconds);
            LeakRateUnit = leakRateUnit;
        }
        /// <summary>
        /// Goes through the main constructor, so the copy shares the same PressureModule reference
        /// but gets new Time objects built from the source's TotalSecond values.
        /// </summary>
        public LeakTestConfig(LeakTestConfig config)
            : this(config.PressureModule, config.PType, config.PUnit, config.WaitTime.TotalSecond, config.TestTime.TotalSecond, config.LeakRateUnit)
        {
            
        }
        


        /// <summary>
        /// Durations are compared by TotalSecond, so two distinct Time objects with equal seconds
        /// still count as equal.
        /// </summary>
        public static bool operator ==(LeakTestConfig config1, LeakTestConfig config2)
        {
            bool result = false;
            // A null on either side gives false, even when both are null, so null == null is false
            // and null != null is true.
            if (ReferenceEquals(config1, null) || ReferenceEquals(config2, null)) return false;
            if (config1.PressureModule == config2.PressureModule &&
                config1.PType == config2.PType &&
                config1.PUnit == config2.PUnit &&
                config1.WaitTime.TotalSecond == config2.WaitTime.TotalSecond &&
                config1.TestTime.TotalSecond == config2.TestTime.TotalSecond &&
                config1.LeakRateUnit == config2.LeakRateUnit)
            {
                result = true;
            }
            return result;
        }

        public static bool operator !=(LeakTestConfig config1, LeakTestConfig config2)
        {
            if (config1 == config2) return false;
            else return true;
        }
    }

    

}
