/*
 * Builds unit-to-flag maps. The frequency, current, voltage, temperature, flow and volume sets are
 * fixed, with every unit flagged true. The pressure maps are rebuilt from PressureUnit.Collection
 * each time their property is read. GetAValidPressureUnits and GetAValidWithoutCustomPressureUnits
 * then set each flag with Helper.IsAValidUnit, using a reference unit, a minimum, a maximum and a
 * digit count. The pressure properties reuse static dictionaries, so every read resets all flags
 * to true in the same instance that earlier callers got back.
 */
using System.Collections.Generic;
using SelreFen.Application.Core;

namespace VALBERA.Core
{
    public static class UnitSelectHelp
    {
        /// <summary>
        /// These two instances are shared by every caller and are refilled in place, never
        /// replaced.
        /// </summary>
        static Dictionary<Unit, bool> pressureUnits = new Dictionary<Unit, bool>();
        static Dictionary<Unit, bool> pressureUnitsWithoutCustom = new Dictionary<Unit, bool>();

        public static readonly Dictionary<Unit, bool> FrequencyUnits = new Dictionary<Unit, bool>()
        {
            { ElectricUnit.Hz,true},{ElectricUnit.KHz,true},{ElectricUnit.MHz,true},{ElectricUnit.cpm,true},{ElectricUnit.cph,true},{ElectricUnit._1_Hz,true},{ElectricUnit._1_KHz,true},{ElectricUnit._1_MHz,true},
        };

        public static readonly Dictionary<Unit, bool> CurrentUnits = new Dictionary<Unit, bool>()
        {
            {ElectricUnit.mA,true},{ElectricUnit.A,true}
        };

        public static readonly Dictionary<Unit, bool> VoltageUnits = new Dictionary<Unit, bool>()
        {
            {ElectricUnit.V,true},{ElectricUnit.mV,true}
        };

        public static readonly Dictionary<Unit, bool> TempUnits = new Dictionary<Unit, bool>()
        {
            {TemperatureUnit.K,true},{TemperatureUnit.F,true},{TemperatureUnit.C,true}
        };

        public static readonly Dictionary<Unit, bool> FlowUnits = new Dictionary<Unit, bool>()
        {
            {new TextualUnit("L/min"),true}, {new TextualUnit("m3/h"), true}, {new TextualUnit("ft3/min"),true},
            {new TextualUnit("Usgal/s"),true}, {new TextualUnit("Ukgal/s"),true}, {new TextualUnit("Usbbl/s"),true},
            {new TextualUnit("kg/h"),true}, {new TextualUnit("t/h"),true}, {new TextualUnit("lb/h"),true},
        };

        public static readonly Dictionary<Unit, bool> VolumeUnits = new Dictionary<Unit,bool>(){
            { new TextualUnit("L"), true},{new TextualUnit("m3"), true},{new TextualUnit("ft3"), true},
            { new TextualUnit("Usgal"),true},{new TextualUnit("Ukgal"),true},{new TextualUnit("Usbbl"),true},
            { new TextualUnit("kg"), true},{new TextualUnit("t"), true},{new TextualUnit("lb"),true}
        };
        
        /// <summary>
        /// Clears and refills the shared map, so a map returned earlier by GetAValidPressureUnits
        /// loses its flags here.
        /// </summary>
        public static Dictionary<Unit, bool> PressureUnits
        {
            get
            {
                pressureUnits.Clear();
                
                foreach (var unit in PressureUnit.Collection)
                {
                    pressureUnits.Add(unit, true);
                }

                return pressureUnits;
            }
        }

        public static Dictionary<Unit, bool> GetAValidPressureUnits(PressureUnit pUnit, double refMinimum, double refMaximum, int refDigits)
        {
            // Reading PressureUnits first resets every flag to true. Copying the keys into a list
            // lets the loop write into pressureUnits without enumerating the dictionary it
            // changes.
            List<Unit> units = new List<Unit>(PressureUnits.Keys);
            foreach (var unit in units)
            {
                // The cast holds because every key was added from PressureUnit.Collection.
                pressureUnits[unit] = Helper.IsAValidUnit ((PressureUnit) unit, pUnit, refMinimum, refMaximum, refDigits);
            }
            return pressureUnits;
        }

        /// <summary>
        /// Builds a new dictionary, so the result keeps its flags after later reads. Reading
        /// PressureUnits still resets the shared map.
        /// </summary>
        public static Dictionary<Unit, bool> GetAValidWithoutCustomPressureUnits(this PressureUnit pUnit, double refMinimum, double refMaximum, int refDigits)
        {   
            Dictionary<Unit, bool> units = new Dictionary<Unit, bool>();
            List<Unit> allUnits = new List<Unit>(PressureUnits.Keys);
            foreach (var unit in allUnits)
            {
                if (!unit.IsCustomized)
                {
                    units[unit] = Helper.IsAValidUnit((PressureUnit)unit, pUnit, refMinimum, refMaximum, refDigits);
                }
            }
            return units;
        }


        /// <summary>
        /// Same clear-and-refill pattern as PressureUnits, but it skips customized units.
        /// </summary>
        public static Dictionary<Unit, bool> PressureUnitsWithoutCustom
        {
            get
            {
                pressureUnitsWithoutCustom.Clear();

                foreach (var unit in PressureUnit.Collection)
                {
                    if(!unit.IsCustomized)
                       pressureUnitsWithoutCustom.Add(unit, true);
                }
                return pressureUnitsWithoutCustom;
            }
        }
    }
}
