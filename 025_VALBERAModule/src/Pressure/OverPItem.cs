/*
 * Holds one pressure reading in kPa together with its timestamp; only the constructor sets them,
 * since both property setters are private.
 */
using System;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Universal;
using SelreFen.Comm.Core;

namespace VALBERA.Module.Pressure
{
    public class OverPItem
    {
        private float _value_kPa;

        public float Value_kPa
        {
            get { return _value_kPa; }
            private set { _value_kPa = value; }
        }

        private DateTime _dateTime;

        public DateTime DateTime
        {
            get { return _dateTime; }
            private set { _dateTime = value; }
        }

        public OverPItem(float value_kPa, DateTime dateTime)
        {
            _value_kPa = value_kPa;
            _dateTime = dateTime;
        }
    }
}
