using System;
using System.Collections.Generic;
using System.Globalization;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Pressure units. kPa is the base unit: every factor is the value in the unit of 1 kPa.
    /// Five custom units (ids 1160 to 1164) take their name, factor and reference unit from the
    /// CustomUnit.config profile (see <see cref="LoadCustomUnits"/>).
    /// </summary>
    public class PressureUnit : FactorialUnit
    {
        public PressureUnit(short id, string name, string alias, string official, FactorialUnit refUnit, double factor, bool enabled, bool isCustomized)
            : base(id, name, alias, official, UnitType.Pressure, refUnit, factor, enabled, isCustomized)
        {
        }

        PressureUnit(short id, string name, string alias, double factor)
            : this(id, name, alias, name, _kPa, factor, true, false)
        {
        }

        static readonly PressureUnit _kPa = new PressureUnit(1133, "kPa", "KPA", "kPa", null, 1, true, false);

        public static PressureUnit kPa { get { return _kPa; } }
        public static readonly PressureUnit Pa = new PressureUnit(1130, "Pa", "PA", 1000);
        public static readonly PressureUnit MPa = new PressureUnit(1132, "MPa", "MPA", 0.001);
        public static readonly PressureUnit hPa = new PressureUnit(1136, "hPa", "HPA", 10);
        public static readonly PressureUnit bar = new PressureUnit(1137, "bar", "BAR", 0.01);
        public static readonly PressureUnit mbar = new PressureUnit(1138, "mbar", "MBAR", 10);
        public static readonly PressureUnit torr = new PressureUnit(1139, "torr", "TORR", 760.0 / 101.325);
        public static readonly PressureUnit atm = new PressureUnit(1140, "atm", "ATM", 1.0 / 101.325);
        public static readonly PressureUnit psi = new PressureUnit(1141, "psi", "PSI", 1.0 / 6.894757293168);
        public static readonly PressureUnit psia = new PressureUnit(1142, "psia", "PSIA", 1.0 / 6.894757293168);
        public static readonly PressureUnit gf_cm2 = new PressureUnit(1144, "gf/cm2", "GCM2", 1000.0 / 98.0665);
        public static readonly PressureUnit kgf_cm2 = new PressureUnit(1145, "kgf/cm2", "KGCM2", 1.0 / 98.0665);
        public static readonly PressureUnit inH2O_4C = new PressureUnit(1147, "inH2O(4°C)", "INH2O4C", 1000.0 / 249.08891);
        public static readonly PressureUnit inH2O_68F = new PressureUnit(1148, "inH2O(68°F)", "INH2O68F", 1000.0 / 248.64135);
        public static readonly PressureUnit mmH2O_4C = new PressureUnit(1150, "mmH2O(4°C)", "MMH2O4C", 1000.0 / 9.80665);
        public static readonly PressureUnit mmH2O_68F = new PressureUnit(1151, "mmH2O(68°F)", "MMH2O68F", 1000.0 / 9.7890499);
        public static readonly PressureUnit ftH2O_4C = new PressureUnit(1153, "ftH2O(4°C)", "FTH2O4C", 1000.0 / 2989.0669);
        public static readonly PressureUnit ftH2O_68F = new PressureUnit(1154, "ftH2O(68°F)", "FTH2O68F", 1000.0 / 2983.6962);
        public static readonly PressureUnit inHg = new PressureUnit(1156, "inHg(0°C)", "INHG", 1000.0 / 3386.389);
        public static readonly PressureUnit mmHg = new PressureUnit(1158, "mmHg(0°C)", "MMHG", 1000.0 / 133.322387);

        /// <summary>Id of the first custom unit; the others follow it.</summary>
        public const short FirstCustomUnitId = 1160;
        public const int CustomUnitCount = 5;

        static readonly PressureUnit[] _CustomUnits = CreateCustomUnits();

        static PressureUnit[] CreateCustomUnits()
        {
            PressureUnit[] units = new PressureUnit[CustomUnitCount];
            for (int i = 0; i < units.Length; i++)
                units[i] = new PressureUnit((short)(FirstCustomUnitId + i), "USER", "USER", "USER", _kPa, 1, true, true);
            return units;
        }

        static readonly PressureUnit[] _Collection = new PressureUnit[]
        {
            _kPa, Pa, MPa, hPa, bar, mbar, torr, atm, psi, psia, gf_cm2, kgf_cm2,
            inH2O_4C, inH2O_68F, mmH2O_4C, mmH2O_68F, ftH2O_4C, ftH2O_68F, inHg, mmHg,
            _CustomUnits[0], _CustomUnits[1], _CustomUnits[2], _CustomUnits[3], _CustomUnits[4],
        };

        /// <summary>Every pressure unit, the custom ones last.</summary>
        public static PressureUnit[] Collection
        {
            get { return _Collection; }
        }

        public static double ConverttoKPa(double value, PressureUnit unit)
        {
            return Convert(value, unit, _kPa);
        }

        public static float ConverttoKPa(float value, PressureUnit unit)
        {
            return (float)ConverttoKPa((double)value, unit);
        }

        public static double ConvertFromKPa(double value, PressureUnit unit)
        {
            return Convert(value, _kPa, unit);
        }

        public static float ConvertFromKPa(float value, PressureUnit unit)
        {
            return (float)ConvertFromKPa((double)value, unit);
        }

        /// <summary>
        /// Reads the custom units from the profile, one section per unit id: Name (default
        /// "USER"), the custom value Factor and the reference value StandardFactor (both default 1;
        /// the unit's factor is their ratio) and ReferenceGuid, the reference unit's id (default
        /// kPa). Returns the custom units in id order.
        /// </summary>
        public static PressureUnit[] LoadCustomUnits(iProfile profile)
        {
            foreach (PressureUnit unit in _CustomUnits)
            {
                string section = unit.Id.ToString();
                unit.Name = profile.GetValue(section, "Name", "USER");
                unit.Alias = unit.Name;
                unit.Official = unit.Name;
                double factor = ParseDouble(profile.GetValue(section, "Factor", "1"), 1);
                double standard = ParseDouble(profile.GetValue(section, "StandardFactor", "1"), 1);
                unit.Factor = standard == 0 ? factor : factor / standard;
                PressureUnit reference = Units.GetUnitById(ParseInt(profile.GetValue(section, "ReferenceGuid", _kPa.Id.ToString()), _kPa.Id)) as PressureUnit;
                unit.Reference = reference == null || reference.IsCustomized ? _kPa : reference;
            }
            return (PressureUnit[])_CustomUnits.Clone();
        }

        /// <summary>
        /// Writes a custom unit's name, factor and reference unit into the profile. The stored
        /// StandardFactor is kept and Factor is written against it, so the ratio read back by
        /// <see cref="LoadCustomUnits"/> is the unit's factor.
        /// </summary>
        public static void UpdateCustomUnit(iProfile profile, PressureUnit unit)
        {
            string section = unit.Id.ToString();
            double standard = ParseDouble(profile.GetValue(section, "StandardFactor", "1"), 1);
            if (standard == 0)
                standard = 1;
            profile.SetValue(section, "Name", unit.Name);
            profile.SetValue(section, "Factor", (unit.Factor * standard).ToString("R", CultureInfo.InvariantCulture));
            profile.SetValue(section, "StandardFactor", standard.ToString("R", CultureInfo.InvariantCulture));
            profile.SetValue(section, "ReferenceGuid", (unit.Reference == null ? _kPa.Id : unit.Reference.Id).ToString());
            foreach (PressureUnit custom in _CustomUnits)
            {
                if (custom.Id == unit.Id && !ReferenceEquals(custom, unit))
                {
                    custom.Name = unit.Name;
                    custom.Factor = unit.Factor;
                    custom.Reference = unit.Reference;
                }
            }
        }

        static double ParseDouble(string text, double fallback)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        static int ParseInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, out value) ? value : fallback;
        }
    }
}
