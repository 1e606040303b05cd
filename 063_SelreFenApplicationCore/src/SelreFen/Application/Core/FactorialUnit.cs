namespace SelreFen.Application.Core
{
    /// <summary>
    /// A unit defined by a factor against a reference unit: a value of 1 in the reference unit
    /// is <see cref="Factor"/> in this unit. A unit without a reference is the base unit of its
    /// type. A reciprocal unit is <see cref="Factor"/> divided by the reference value (a period
    /// against a frequency).
    /// </summary>
    public class FactorialUnit : Unit
    {
        public FactorialUnit(short id, string name, string alias, string official, UnitType type,
            FactorialUnit refUnit, double factor, bool enabled, bool isCustomized)
            : this(id, name, alias, official, type, refUnit, factor, false, enabled, isCustomized)
        {
        }

        public FactorialUnit(short id, string name, string alias, string official, UnitType type,
            FactorialUnit refUnit, double factor, bool isReciprocal, bool enabled, bool isCustomized)
            : base(id, name, alias, official, type, enabled, isCustomized)
        {
            Reference = refUnit;
            Factor = factor;
            IsReciprocal = isReciprocal;
        }

        /// <summary>The unit this unit's factor refers to; null for a base unit.</summary>
        public FactorialUnit Reference { get; set; }

        /// <summary>The value in this unit of 1 in the reference unit.</summary>
        public double Factor { get; set; }

        public bool IsReciprocal { get; private set; }

        protected internal override Unit BaseUnit
        {
            get
            {
                FactorialUnit unit = this;
                for (int depth = 0; unit.Reference != null; depth++, unit = unit.Reference)
                {
                    if (depth > 8)
                        return null;
                }
                return unit;
            }
        }

        protected internal override bool ToBase(double value, out double baseValue)
        {
            baseValue = value;
            FactorialUnit unit = this;
            // A chain longer than a few links can only be a loop of custom references.
            for (int depth = 0; unit.Reference != null; depth++, unit = unit.Reference)
            {
                if (depth > 8 || unit.Factor == 0)
                    return false;
                baseValue = unit.IsReciprocal ? unit.Factor / baseValue : baseValue / unit.Factor;
            }
            return true;
        }

        protected internal override bool FromBase(double baseValue, out double value)
        {
            value = baseValue;
            System.Collections.Generic.List<FactorialUnit> chain = new System.Collections.Generic.List<FactorialUnit>();
            for (FactorialUnit unit = this; unit.Reference != null; unit = unit.Reference)
            {
                if (chain.Count > 8)
                    return false;
                chain.Add(unit);
            }
            // The links apply from the base unit outwards.
            for (int i = chain.Count - 1; i >= 0; i--)
                value = chain[i].IsReciprocal ? chain[i].Factor / value : value * chain[i].Factor;
            return true;
        }
    }
}
