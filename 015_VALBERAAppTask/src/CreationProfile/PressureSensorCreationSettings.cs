/*
 * Holds profile-bound creation settings for a pressure sensor: a set-point count, accuracy, and
 * separate mA and volt output ranges, added to the shared CreationSettings fields. The constructor
 * passes those shared fields to the base with category PressureSensor. The static
 * PressureSensorSettings instance holds the default set: 0–10 kPa input and 4–20 mA output with 6
 * digits each, an mA range of 4–20, a volt range of 0–12, accuracy 0.1 and a linear transfer.
 */
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.CreationProfile
{    
    class PressureSensorCreationSettings : CreationSettings
    {
        /// <summary>
        /// The constructor never sets this, so it stays 0 until assigned through the setter.
        /// </summary>
        private int _setPointsCount;
        /// <summary>
        /// This initializer is always replaced, because the constructor assigns its accuracy
        /// argument; the static default therefore ends up at 0.1.
        /// </summary>
        private double _accuracy = 0.01;

        #region "Profile Binding"
        [iProfileBinding]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set { _setPointsCount = value; }
        }

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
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

        public static PressureSensorCreationSettings PressureSensorSettings = new PressureSensorCreationSettings(
        "PS-000", 0.0, 10, 6, PressureUnit.kPa.Id,
        4.0f, 20.0f, 6, ElectricUnit.mA.Id,
        4.0, 20.0, 0, 12, 0.1, XferFunType.LINEAR);

        /// <summary>
        /// The base receives the name, the input and output ranges, digits and unit ids, and the
        /// transfer type as its int value; the four extra output ranges and the accuracy are stored
        /// here.
        /// </summary>
        public PressureSensorCreationSettings(string name,
            double inputLRV, double inputURV, int inputDigits, int inputUnitId,
            float outputLRV, float outputURV, int outputDiaits, int outputUnitId, double outputMALrv, double outputMAUrv, double outputVLrv, double outputVUrv, double accuracy, XferFunType xferType)
            : base(InstrumentCategory.PressureSensor, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            this.Accuracy = accuracy;
            this.OutputRangeMALrv = outputMALrv;
            this.OutputRangeMAUrv = outputMAUrv;
            this.OutputRangeVLrv = outputVLrv;
            this.OutputRangeVUrv = outputVUrv;
        }
    }
}
