/*
 * Holds one switch action as a value: its status, its threshold value with decimals, the unit it
 * was given in, an absolute-pressure flag and the moment it was created. The string methods render
 * the value either in its own unit or converted into a caller's unit, and they re-round to the
 * requested decimals only when a conversion actually happens.
 */
using System;
using VALBERA.Module.Common;
using SelreFen.Application.Core;

namespace VALBERA.Module.Base
{
    public struct SwitchAction
    {
        private SwitchStatus _status;

        private TValue _value;

        private Unit _unit;

        private bool _isAbsolutePressureUnit;

        private DateTimeEx _time;

        public SwitchStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public TValue Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public bool IsAbsolutePressureUnit
        {
            get { return _isAbsolutePressureUnit; }
            set { _isAbsolutePressureUnit = value; }
        }

        public DateTimeEx ActionTime
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// The first two overloads build the TValue from a raw double and its decimal count; the
        /// shorter one treats the unit as not absolute.
        /// </summary>
        public SwitchAction(SwitchStatus status, double value, int decimals, Unit unit) : this(status, new TValue(value, decimals), unit, false) { }
        public SwitchAction(SwitchStatus status, double value, int decimals, Unit unit, bool isAbsolutePressureUnit) : this(status, new TValue(value, decimals), unit, isAbsolutePressureUnit) { }

        public SwitchAction(SwitchStatus status, TValue value, Unit unit, bool isAbsolutePressureUnit)
        {
            _value = value;
            _unit = unit;
            _status = status;
            _isAbsolutePressureUnit = isAbsolutePressureUnit;
            // Every constructor stamps the local current time; ActionTime can replace it
            // afterwards.
            _time = (DateTimeEx)DateTime.Now;
        }
        public override string ToString()
        {
            // The stored Unit is the target here, so no conversion happens and the stored decimals
            // are kept.
            return ConvertToString(Unit, _value.Decimals);
        }

        public string ToString(Unit unit, int decimals)
        {
            return ConvertToString(unit, decimals);
        }
        public string ToStringWithoutUnit(Unit unit, int decimals)
        {
            return ConvertToStringWithoutUnit(unit, decimals);
        }

        private string ConvertToString(Unit unit, int decimals)
        {
            //计算动作值
            TValue actionValue = Value;
            string unitName = string.Empty;

            // If either unit is null nothing is converted and the unit name stays empty, so the
            // result is the value text followed by a trailing space.
            if (unit != null && Unit != null)
            {
                // Units are matched by Id only. When the Ids differ, the value is converted and
                // rebuilt with the requested decimals; when they are equal, the stored decimals
                // stay whatever decimals was passed.
                if (Unit.Id != unit.Id)                                     //确定测量值
                {
                    double num = Units.Convert(actionValue.Value, Unit, unit);
                    actionValue = new TValue(num, decimals);
                    unitName = unit.Name;
                }
                else unitName = Unit.Name;
            }

            // The result is the value text, a space, the unit name and, for an absolute-pressure
            // unit, the suffix ".a".
            return string.Format("{0} {1}{2}", actionValue, unitName, IsAbsolutePressureUnit ? ".a" : string.Empty);
        }

        private string ConvertToStringWithoutUnit(Unit unit, int decimals)
        {
            //计算动作值
            TValue actionValue = Value;
            string unitName = string.Empty;

            if (unit != null && Unit != null)
            {
                if (Unit.Id != unit.Id)                                     //确定测量值
                {
                    double num = Units.Convert(actionValue.Value, Unit, unit);
                    actionValue = new TValue(num, decimals);
                    unitName = unit.Name;
                }
                else unitName = Unit.Name;
            }

            // Only the value text is returned, with no unit name and no ".a" suffix; the
            // conversion and rounding rule matches ConvertToString.
            return actionValue.ToString();
        }
    }
}
