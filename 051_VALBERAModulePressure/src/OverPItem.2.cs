/*
 * Holds one pressure reading and its timestamp, both set only by the constructor and read-only
 * from outside the class.
 */
using System;

using SelreFen.Application.Core;

namespace VALBERA.Module.Pressure
{
    public class OverPItem
    {
        private float _value_kPa;
        private DateTime _dateTime;

        public float Value_kPa
        {
            get { return _value_kPa; }
            private set { _value_kPa = value; }
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
            private set { _dateTime = value; }
        }

        /// <summary>
        /// Stores both arguments as given, with no conversion or range check.
        /// </summary>
        public OverPItem(float value_kPa, DateTime dateTime)
        {
            this._value_kPa = value_kPa;
            this._dateTime = dateTime;
        }
    }
}
