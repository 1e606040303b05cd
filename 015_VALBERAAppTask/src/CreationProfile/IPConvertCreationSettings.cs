/*
 * Holds the settings used to create an instrument in the Isolator category, adding an accuracy and
 * a pressure type to the input and output ranges, digits, unit ids and transfer type kept by the
 * base. The constructor passes every other value to the base, casting the transfer type to int,
 * and a shared static instance provides a ready-made preset.
 */
using VALBERA.Documenting.Common;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.CreationProfile
{
    class IPConvertCreationSettings : CreationSettings
    {
        /// <summary>
        /// The constructor shown assigns Accuracy, so this 0.01 default is overwritten whenever
        /// that constructor runs.
        /// </summary>
        private double _accuracy = 0.01;

        private PressureType _pType = PressureType.Gauge;
       
        [SelreFen.IO.Profile.iProfileBinding]
        public double Accuracy { get { return _accuracy; } set { _accuracy = value; } }
        [SelreFen.IO.Profile.iProfileBinding]
        public PressureType PType { get { return _pType; } set { _pType = value; } }
        public IPConvertCreationSettings(string name, double inputLRV, double inputURV, int inputDigits, int inputUnitId, double outputLRV, double outputURV, int outputDiaits, int outputUnitId, double accuracy, PressureType pType, Module.Common.XferFunType xferType)
         : base(InstrumentCategory.Isolator, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            Accuracy = accuracy;
            PType = pType;
        }
        /// <summary>
        /// Preset with input 4 to 20 mA at 6 digits, output 0 to 10 kPa at 6 digits, accuracy 0.1,
        /// gauge pressure and a linear transfer function.
        /// </summary>
        public static IPConvertCreationSettings IPConvertGaugeSettings = new IPConvertCreationSettings("IP-000",4,20,6,ElectricUnit.mA.Id,0,10,6, PressureUnit.kPa.Id,0.1,PressureType.Gauge, Module.Common.XferFunType.Linear);
    }
}
