/*
 * Holds the settings for one leak test: the pressure channel, the pressure type and unit, the wait
 * and test durations, and the leak-rate unit. Durations come in as whole seconds and are stored as
 * Time values. The copy constructor rebuilds those Time values from their TotalSecond, so a copy
 * does not share Time instances with its source. The equality operators compare all six settings,
 * with the durations compared by seconds.
 */
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALBERA.Module;
using VALBERA.Module.Pressure;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;

namespace VALBERA.App.LeakTest
{
    public class LeakTestConfig
    {
        private PressureChannel _pressureModule;
        private PressureType _pType;
        private PressureUnit _pUnit;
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
        /// Both durations are wrapped in new Time objects built from the given second counts.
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
        /// Goes through the main constructor using the source's second counts. A null source throws
        /// NullReferenceException when its properties are read.
        /// </summary>
        public LeakTestConfig(LeakTestConfig config)
            : this(config.PressureModule, config.PType, config.PUnit, config.WaitTime.TotalSecond, config.TestTime.TotalSecond, 
                   config.LeakRateUnit )
        {
        }

        /// <summary>
        /// Two configs are equal only when both are non-null and all six settings match. A null on
        /// either side, including both sides null, gives false.
        /// </summary>
        public static bool operator ==(LeakTestConfig config1, LeakTestConfig config2)
        {
            bool result = false;
            // The casts to object keep these null checks from calling this operator again.
            if ((object)config1 == null || (object)config2 == null)
            {
                return false;
            }
            else
            {
                // Durations are compared by TotalSecond rather than by Time instance, so a config
                // and its copy compare equal.
                if (config1.PressureModule == config2.PressureModule
                    && config1.PType == config2.PType
                    && config1.PUnit == config2.PUnit
                    && config1.WaitTime.TotalSecond == config2.WaitTime.TotalSecond
                    && config1.TestTime.TotalSecond == config2.TestTime.TotalSecond
                    && config1.LeakRateUnit == config2.LeakRateUnit
                    )
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Defined as the negation of ==, so any null operand makes this return true.
        /// </summary>
        public static bool operator !=(LeakTestConfig config1, LeakTestConfig config2)
        {
            if (config1 == config2)
            {
                return false;
            }
            return true;
        }
    }
}
