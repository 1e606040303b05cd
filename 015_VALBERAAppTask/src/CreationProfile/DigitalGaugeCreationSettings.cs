/*
 * Describes the creation settings for a digital pressure gauge. The constructor passes the
 * pressure-gauge category, name, input range, digits and unit to the base class, with five
 * trailing zeros. It then stores the pressure type, error divide percent and the two accuracy
 * values. A public static instance supplies a ready-made default set.
 */
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.CreationProfile {
public class DigitalGaugeCreationSettings : CreationSettings
{
        public DigitalGaugeCreationSettings(string name, double inputLRV, double inputURV,
                int inputDigits, int inputUnitId, PressureType pType,
                int errorDividePercent, float fsAccuracy, float rdAccuracy)
            : base(VALBERA.Documenting.Common.InstrumentCategory.PressureGauge,
                name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            this.PType = pType;
            this.ErrorDividePercent = errorDividePercent;
            this.FsAccuracy = fsAccuracy;
            this.RdAccuracy = rdAccuracy;
        }

        #region Properties

        /// <summary>
        /// The Gauge and 100 initializers are always overwritten by the constructor, which sets all
        /// four properties.
        /// </summary>
        private PressureType _pType = PressureType.Gauge;
        [iProfileBinding]
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        private int _errorDividePercent = 100;
        [iProfileBinding]
        public int ErrorDividePercent
        {
            get { return _errorDividePercent; }
            set { _errorDividePercent = value; }
        }

        private float _fsAccuracy;
        [iProfileBinding]
        public float FsAccuracy
        {
            get { return _fsAccuracy; }
            set { _fsAccuracy = value; }
        }

        private float _rdAccuracy;
        [iProfileBinding]
        public float RdAccuracy
        {
            get { return _rdAccuracy; }
            set { _rdAccuracy = value; }
        }

        #endregion

        /// <summary>
        /// This is a shared mutable default: name DPG-000, range 0 to 10 kPa with 6 digits, gauge
        /// type, divide percent 100, and accuracies 0.1 and 0.2. A change made through this field
        /// is seen by every user of it.
        /// </summary>
        public static DigitalGaugeCreationSettings DigitalGaugeSettings =
            new DigitalGaugeCreationSettings("DPG-000", 0.0, 10.0, 6,
                PressureUnit.kPa.Id, PressureType.Gauge, 100, 0.1F, 0.2F);
    }
}
