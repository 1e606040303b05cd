/*
 * Holds profile-bound creation settings for a valve-opening instrument. It mirrors the pressure
 * sensor variant, but uses category ValveOpening, takes single-precision input range arguments,
 * and adds bound properties for transmitter type and HART process type. The constructor sends the
 * shared range, digit, unit and transfer fields to the base and keeps accuracy, both types and the
 * mA and volt output ranges here. The static ValveOpeningSettings instance is the default set: an
 * AI transmitter, the ValveOpening process type, accuracy 0.1 and a linear transfer.
 */
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.CreationProfile
{    
    class ValveOpeningCreationSettings : CreationSettings
    {
        /// <summary>
        /// These three initializers are always overwritten, because the constructor assigns
        /// accuracy, tmType and hType from its arguments.
        /// </summary>
        private double _accuracy = 0.01;
        private TransmitterType _tmType=TransmitterType.AI;
        private HARTProcessType _hType=HARTProcessType.ValveOpening;

        #region "Profile Binding"
        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [iProfileBinding]
        public TransmitterType TmType
        {
            get { return _tmType; }
            set { _tmType = value; }
        }

        [iProfileBinding]
        public HARTProcessType HType
        {
            get { return _hType; }
            set { _hType = value; }
        }

        double _outputRangeMALrv;
        [iProfileBinding]
        public double OutputRangeMALrv
        {
            get { return _outputRangeMALrv; }
            set { _outputRangeMALrv = value; }
        }

        double _outputRangeMAUrv;
        [iProfileBinding]
        public double OutputRangeMAUrv
        {
            get { return _outputRangeMAUrv; }
            set { _outputRangeMAUrv = value; }
        }

        double _outputRangeVLrv;
        [iProfileBinding]
        public double OutputRangeVLrv
        {
            get { return _outputRangeVLrv; }
            set { _outputRangeVLrv = value; }
        }

        double _outputRangeVUrv;
        [iProfileBinding]
        public double OutputRangeVUrv
        {
            get { return _outputRangeVUrv; }
            set { _outputRangeVUrv = value; }
        }
        #endregion

        /// <summary>
        /// Input and output are both in mA, so the default maps 4–20 mA onto 4–20 mA with 6 digits
        /// on each side, an mA range of 4–20 and a volt range of 0–12.
        /// </summary>
        public static ValveOpeningCreationSettings ValveOpeningSettings = new ValveOpeningCreationSettings(
        "VO-000", 4.0f, 20.0f, 6, ElectricUnit.mA.Id,
        4.0f, 20.0f, 6, ElectricUnit.mA.Id,
        4.0, 20.0, 0, 12, 0.1, XferFunType.LINEAR,TransmitterType.AI,HARTProcessType.ValveOpening);

        /// <summary>
        /// Here inputLRV and inputURV are float, where the pressure variant takes double; the
        /// transfer type reaches the base as its int value.
        /// </summary>
        public ValveOpeningCreationSettings(
            string name,
            float inputLRV, float inputURV, int inputDigits, int inputUnitId,
            float outputLRV, float outputURV, int outputDiaits, int outputUnitId, double outputMALrv, double outputMAUrv, double outputVLrv, double  outputVUrv, double accuracy, 
            XferFunType xferType,TransmitterType tmType,HARTProcessType hType)
            : base(InstrumentCategory.ValveOpening, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)

        {
            // Each setter is a plain field write, so the order of these assignments has no effect.
            this.Accuracy = accuracy;
            this.HType = hType;
            this.TmType = tmType;
            this.OutputRangeMALrv = outputMALrv;
            this.OutputRangeMAUrv = outputMAUrv;
            this.OutputRangeVLrv = outputVLrv;
            this.OutputRangeVUrv = outputVUrv;
        }
     }
}
