/*
 * Holds the settings for creating a differential-pressure flowmeter. It adds accuracy and the
 * current and voltage output ranges to the general creation settings in the base class. Each added
 * value is a property marked for profile binding, and a shared static instance supplies a
 * ready-made default set.
 */
using VALBERA.Documenting.Common;
using SelreFen.IO.Profile;
using VALBERA.Module.Common;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.CreationProfile
{
    public class DPFlowmeterCreationSettings : CreationSettings
    {
        [iProfileBinding]
        public double Accuracy { get { return _accuracy; } set { _accuracy = value; } }
        /// <summary>
        /// The constructor below always replaces this default with its accuracy argument.
        /// </summary>
        private double _accuracy = 0.01;

        /// <summary>
        /// MA range low.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeMALrv { get { return _outputRangeMALrv; } set { _outputRangeMALrv = value; } }
        private double _outputRangeMALrv;

        /// <summary>
        /// MA range up.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeMAUrv { get { return _outputRangeMAUrv; } set { _outputRangeMAUrv = value; } }
        private double _outputRangeMAUrv;

        /// <summary>
        /// Voltage range low.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeVLrv { get { return _outputRangeVLrv; } set { _outputRangeVLrv = value; } }
        private double _outputRangeVLrv;

        /// <summary>
        /// Voltage range high.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeVUrv { get { return _outputRangeVUrv; } set { _outputRangeVUrv = value; } }
        private double _outputRangeVUrv;

        /// <summary>
        /// The base class receives the flowmeter category and the transfer function as its integer
        /// value, while the four output range bounds and the accuracy are stored here through the
        /// property setters.
        /// </summary>
        public DPFlowmeterCreationSettings(string name, double inputLRV, double inputURV, int inputDigits, int inputUnitId,
         float outputLRV, float outputURV, int outputDiaits, int outputUnitId, 
         double outputMALrv, double outputMAUrv, double outputVLrv, double outputVUrv,
         double accuracy, XferFunType xferType)
            : base(InstrumentCategory.DPFlowmeter, name, inputLRV, inputURV, inputDigits, inputUnitId,
            outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            this.Accuracy = accuracy;
            this.OutputRangeMALrv = outputMALrv;
            this.OutputRangeMAUrv = outputMAUrv;
            this.OutputRangeVLrv = outputVLrv;
            this.OutputRangeVUrv = outputVUrv;
         }

        #region 单例

        /// <summary>
        /// Created once when the type initializes. It has input 0 to 10 kPa with 6 digits, output 0
        /// to 10 in mA with 6 digits, a current range of 4 to 20, a voltage range of 0 to 12,
        /// accuracy 0.1 and a linear transfer function.
        /// </summary>
        public static DPFlowmeterCreationSettings DPFlowmeterSettings = new DPFlowmeterCreationSettings("DPF-000", 0, 10,6,
            PressureUnit.kPa.Id,
            0, 
            10, 6,
            ElectricUnit.mA.Id,
            4,20,0,12,
            0.1,
            XferFunType.LINEAR);
        #endregion
    }
}
