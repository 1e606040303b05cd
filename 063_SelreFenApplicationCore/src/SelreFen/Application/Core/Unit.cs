using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A unit of measure, identified by its system unit id (the id that profiles and the HART
    /// unit maps store). A value converts between two units of the same <see cref="UnitType"/>
    /// through the base unit of that type.
    /// </summary>
    public class Unit
    {
        static readonly Unit _Empty = new Unit(0, string.Empty, string.Empty, string.Empty, UnitType.None, false, false);

        /// <summary>The unit that stands for "no unit".</summary>
        public static Unit Empty
        {
            get { return _Empty; }
        }

        public Unit(short id, string name, string alias, string official, UnitType type, bool enabled, bool isCustomized)
        {
            Id = id;
            Name = name;
            Alias = alias;
            Official = official;
            UnitType = type;
            Enabled = enabled;
            IsCustomized = isCustomized;
        }

        /// <summary>System unit id.</summary>
        public short Id { get; private set; }

        /// <summary>Name shown to the user.</summary>
        public string Name { get; set; }

        /// <summary>Short name used by the modules' protocols.</summary>
        public string Alias { get; set; }

        /// <summary>Official name of the unit.</summary>
        public string Official { get; set; }

        public UnitType UnitType { get; private set; }

        public bool Enabled { get; set; }

        /// <summary>True for the user's custom units.</summary>
        public bool IsCustomized { get; set; }

        /// <summary>The unit this unit converts through; null when it converts into no other unit.</summary>
        protected internal virtual Unit BaseUnit
        {
            get { return null; }
        }

        /// <summary>
        /// Converts a value in this unit into the base unit of its type. False when the unit has
        /// no base (textual or empty units).
        /// </summary>
        protected internal virtual bool ToBase(double value, out double baseValue)
        {
            baseValue = value;
            return false;
        }

        /// <summary>Converts a value in the base unit of this unit's type into this unit.</summary>
        protected internal virtual bool FromBase(double baseValue, out double value)
        {
            value = baseValue;
            return false;
        }

        /// <summary>
        /// Converts a value in this unit into the target unit. The same unit returns the value as
        /// it is; units of different
        /// types or bases (mA and V), or without a base, return false.
        /// </summary>
        public bool Convert(double value, Unit target, out double result)
        {
            result = value;
            if (target == null)
                return false;
            if (ReferenceEquals(this, target) || (Id == target.Id && Id != 0))
                return true;
            if (UnitType != target.UnitType || BaseUnit == null || !ReferenceEquals(BaseUnit, target.BaseUnit))
                return false;
            double baseValue;
            if (!ToBase(value, out baseValue))
                return false;
            return target.FromBase(baseValue, out result);
        }

        /// <summary>
        /// Converts a value from one unit into another. When the units can't convert into each
        /// other (a null, textual or other-type unit) the value comes back unchanged.
        /// </summary>
        public static double Convert(double value, Unit source, Unit target)
        {
            double result;
            if (source == null || !source.Convert(value, target, out result))
                return value;
            return result;
        }

        public static float Convert(float value, Unit source, Unit target)
        {
            return (float)Convert((double)value, source, target);
        }

        public static bool IsNullOrEmpty(Unit unit)
        {
            return unit == null || unit.Id == 0 && string.IsNullOrEmpty(unit.Name);
        }

        /// <summary>
        /// Finds a unit by its id written as text, else by its name or alias; any other text
        /// becomes a <see cref="TextualUnit"/> of that name.
        /// </summary>
        public static Unit ParseText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Empty;
            int id;
            Unit unit = null;
            if (int.TryParse(text.Trim(), out id))
                unit = Units.GetUnitById(id);
            if (unit == null)
                unit = Units.GetUnitByName(text.Trim());
            return unit ?? new TextualUnit(text);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
