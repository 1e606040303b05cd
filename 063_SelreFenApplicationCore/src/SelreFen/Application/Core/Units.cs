using System;
using System.Collections.Generic;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// The table of every unit the system knows: pressure, temperature, electric, time and
    /// general units, found by system unit id or by name.
    /// </summary>
    public static class Units
    {
        static Unit[] _All;

        static Unit[] All
        {
            get
            {
                if (_All == null)
                {
                    List<Unit> all = new List<Unit>();
                    all.AddRange(PressureUnit.Collection);
                    all.AddRange(TemperatureUnit.Collection);
                    all.AddRange(ElectricUnit.Collection);
                    all.AddRange(TimeUnit.Collection);
                    all.AddRange(GeneralUnit.Collection);
                    _All = all.ToArray();
                }
                return _All;
            }
        }

        /// <summary>The unit of the given id, or null when no unit has it.</summary>
        public static Unit GetUnitById(int id)
        {
            foreach (Unit unit in All)
            {
                if (unit.Id == id)
                    return unit;
            }
            return null;
        }

        /// <summary>
        /// The unit whose name or alias matches the text, ignoring case; null when none does.
        /// </summary>
        public static Unit GetUnitByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            name = name.Trim();
            foreach (Unit unit in All)
            {
                if (string.Equals(unit.Name, name, StringComparison.OrdinalIgnoreCase))
                    return unit;
            }
            foreach (Unit unit in All)
            {
                if (string.Equals(unit.Alias, name, StringComparison.OrdinalIgnoreCase))
                    return unit;
            }
            return null;
        }

        public static Unit[] GetUnits(UnitType type)
        {
            return Array.FindAll(All, u => u.UnitType == type);
        }

        public static double Convert(double value, Unit source, Unit target)
        {
            return Unit.Convert(value, source, target);
        }

        public static float Convert(float value, Unit source, Unit target)
        {
            return Unit.Convert(value, source, target);
        }
    }
}
