/*
 * Holds one pressure reading with its unit and the same value converted to kPa. The conversion is
 * done once in the internal constructor, and the private setters are not used elsewhere in the
 * shown code.
 */
using SelreFen.Application.Core;


namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// 压力对象
    /// </summary>
    public struct PMLiveData
    {        
        private float _Pressure;
        /// <summary>
        /// 压力值
        /// </summary>
        public float Pressure
        { 
            get
            {
                return _Pressure;
            }
            private set
            {
                _Pressure = value;
            }
        }
        private PressureUnit _Unit;
        /// <summary>
        /// 压力的单位
        /// </summary>
        public PressureUnit Unit
        {
            get
            {
                return _Unit;
            }
            private set
            {
                _Unit = value;
            }
        }
        private float _PressurekPa;
        /// <summary>
        /// 压力值.单位kPa
        /// </summary>
        public float PressurekPa
        {
            get
            {
                return _PressurekPa;
            }
            private set
            {
                _PressurekPa = value;
            }
        }

        internal PMLiveData ( float pv , PressureUnit pUnit )
        {
            _Pressure = pv;
            _Unit = pUnit;
            // A NaN reading or a null unit gives a NaN kPa value instead of calling ConverttoKPa,
            // so a missing reading stays marked as missing.
            if( float.IsNaN( pv ) || _Unit == null ){
                _PressurekPa = float.NaN;
            } else {
                _PressurekPa = PressureUnit.ConverttoKPa( pv , pUnit );
            }
        }
    }
}
