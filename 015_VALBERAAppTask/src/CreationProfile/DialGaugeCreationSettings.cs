/*
 * Creation defaults for a dial gauge instrument. The constructor passes the name, input range,
 * digit count and unit id to CreationSettings, with every output-related base argument set to 0.
 * It then adds accuracy, pressure type and scale division as profile-bound properties.
 * DialGaugeSettings is a shared default instance that is built once, when the type is first used.
 */
using SelreFen.IO.Profile;
using SelreFen.Application.Core;

using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.App.Task.CreationProfile
{
    public class DialGaugeCreationSettings : CreationSettings
    {
        /// <summary>
        /// Positional defaults: name "PG-000", input range 0 to 10, 6 digits, kPa, accuracy 0.1,
        /// gauge pressure, scale division 0.5.
        /// </summary>
        public static DialGaugeCreationSettings DialGaugeSettings = new DialGaugeCreationSettings("PG-000", 0, 10, 6, PressureUnit.kPa.Id, 0.1, SelreFen.Application.Core.PressureType.Gauge, 0.5);
        /// <summary>
        /// The constructor always assigns Accuracy, so this 0.01 initializer is overwritten for
        /// every instance, for example with 0.1 for DialGaugeSettings.
        /// </summary>
        private double _accuracy = 0.01;//精度
        private SelreFen.Application.Core.PressureType _pType = PressureType.Gauge;
        private double _scaleDivision;

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [iProfileBinding]
        public SelreFen.Application.Core.PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        [iProfileBinding]
        public double ScaleDivision
        {
            get
            {
                return _scaleDivision;
            }
            set
            {
                _scaleDivision = value;
            }
        }

        public DialGaugeCreationSettings(string name,
                                     double inputLRV, 
                                     double inputURV,
                                     int inputDigits, 
                                     int inputUnitId, 
                                     double accuracy, 
                                     SelreFen.Application.Core.PressureType pType,
                                     double scaleDivision)
            : base(InstrumentCategory.DialGauge, 
            name, 
            inputLRV, 
            inputURV, 
            inputDigits, 
            inputUnitId, 0, 0, 0, 0, 0)
        {
            Accuracy = accuracy;
            PType = pType;
            ScaleDivision = scaleDivision;
        }
    }
}
