using VALBERA.Module.Pressure;
using SelreFen.Application.Core;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// Because this is a struct, a default instance has zero pressure, a null unit and a
    /// PressurekPa of 0, not NaN, so check Unit before trusting PressurekPa.
    /// </summary>
    public struct PMLiveData
    {
        /// <summary>
        /// The reading value.
        /// </summary>
        private float _Pressure;
        /// <summary>
        /// The reading value unit.
        /// </summary>
        private PressureUnit _Unit;
        /// <summary>
        /// The reading value coverted to kPa unit.
        /// </summary>
        private float _PressurekPa;

        /// <summary>
        /// get the reading value.
        /// </summary>
        public float Pressure
        {
            get { return _Pressure; }
            private set { _Pressure = value; }
        }

        /// <summary>
        /// get the reading value unit.
        /// </summary>
        public PressureUnit Unit
        {
            get { return _Unit; }
            private set { _Unit = value; }
        }

        /// <summary>
        /// get the reading value coverted to kPa unit.
        /// </summary>
        public float PressurekPa
        {
            get { return _PressurekPa; }
            private set { _PressurekPa = value; }
        }

        /// <summary>
        /// Only code in this assembly creates readings. The converted value is computed once here
        /// and never changes afterwards.
        /// </summary>
        internal PMLiveData(float pv, PressureUnit pUnit)
        {
            this._Pressure = pv;
            this._Unit = pUnit;

            // A missing reading or unit gives NaN in kPa rather than calling the conversion, so an
            // invalid reading never looks like a real pressure.
            if (float.IsNaN(pv) || this._Unit == null)
            {
                this._PressurekPa = float.NaN;
            }
            else
            {
                this._PressurekPa = PressureUnit.ConverttoKPa(pv, pUnit);
            }
        }
    }
}
