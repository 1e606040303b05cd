/*
 * Keeps the creation defaults for an instrument of category IF on top of the common settings in
 * CreationSettings. The constructor passes the shared input and output ranges, digit counts, unit
 * ids and transfer type to the base. It keeps the rest here: an accuracy, a decimal count, an
 * output unit name, and a lower and upper value for each of four extra input ranges (mA, V, Hz and
 * mV). Each of these is a plain property marked with iProfileBinding.
 */
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task.CreationProfile
{
    public class InstantaneousFlowmeterCreationSettings : CreationSettings
    {
        /// <summary>
        /// Shared default instance, traced through the constructor: name IF-000; base input 4 to 20
        /// with 6 digits in ElectricUnit.mA; ranges of mA 0 to 30, V 0 to 15, Hz 0 to 50000 and mV
        /// -100 to 100; output 0 to 10 with 6 digits, unit id 2000 named m3/h; accuracy 0.1, 3
        /// decimals, linear transfer. As a public static field, any change made through it is seen
        /// by every reader.
        /// </summary>
        public static InstantaneousFlowmeterCreationSettings IFlowmeterSettings = new InstantaneousFlowmeterCreationSettings("IF-000", 4, 20, 6, ElectricUnit.mA.Id, 0, 30, 0, 15, 0, 50000, -100, 100, 0, 10, 6, 2000, "m3/h", 0.1, 3, XferFunType.LinearInt);

        /// <summary>
        /// The initial values 0.01, 3 and m3/h are always replaced, because the only constructor
        /// sets Accuracy, Decimals and OutputRangeUnitName from its arguments.
        /// </summary>
        private double _accuracy = 0.01;
        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        private int _decimals = 3;
        [iProfileBinding]
        public int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }

        private string _outputRangeUnitName = "m3/h";
        [iProfileBinding]
        public string OutputRangeUnitName
        {
            get { return _outputRangeUnitName; }
            set { _outputRangeUnitName = value; }
        }

        /// <summary>
        /// These per-signal ranges are kept apart from the base input range: the default instance
        /// has a base input of 4 to 20 but an mA range of 0 to 30.
        /// </summary>
        private double _inputRangeMALrv;
        [iProfileBinding]
        public double InputRangeMALrv
        {
            get { return _inputRangeMALrv; }
            set { _inputRangeMALrv = value; }
        }

        private double _inputRangeMAUrv;
        [iProfileBinding]
        public double InputRangeMAUrv
        {
            get { return _inputRangeMAUrv; }
            set { _inputRangeMAUrv = value; }
        }

        private double _inputRangeVLrv;
        [iProfileBinding]
        public double InputRangeVLrv
        {
            get { return _inputRangeVLrv; }
            set { _inputRangeVLrv = value; }
        }

        private double _inputRangeVUrv;
        [iProfileBinding]
        public double InputRangeVUrv
        {
            get { return _inputRangeVUrv; }
            set { _inputRangeVUrv = value; }
        }

        private double _inputRangeHzLrv;
        [iProfileBinding]
        public double InputRangeHzLrv
        {
            get { return _inputRangeHzLrv; }
            set { _inputRangeHzLrv = value; }
        }

        private double _inputRangeHzUrv;
        [iProfileBinding]
        public double InputRangeHzUrv
        {
            get { return _inputRangeHzUrv; }
            set { _inputRangeHzUrv = value; }
        }

        private double _inputRangemVLrv;
        [iProfileBinding]
        public double InputRangemVLrv
        {
            get { return _inputRangemVLrv; }
            set { _inputRangemVLrv = value; }
        }

        private double _inputRangemVUrv;
        [iProfileBinding]
        public double InputRangemVUrv
        {
            get { return _inputRangemVUrv; }
            set { _inputRangemVUrv = value; }
        }
        /// <summary>
        /// The category is always IF, outputLRV and outputURV arrive as float, and the transfer
        /// type goes to the base as its int value.
        /// </summary>
        public InstantaneousFlowmeterCreationSettings(string name,
            double inputLRV, double inputURV, int inputDigits, int inputUnitId,
            double inputMALrv, double inputMAUrv, double inputVLrv, double inputVUrv, double inputHzLrv, double inputHzUrv, double inputmVLrv, double inputmVUrv,
            float outputLRV, float outputURV, int outputDiaits, int outputUnitId, string outputUnitName,
            double accuracy, int decimals, XferFunType xferType)
            : base(InstrumentCategory.IF, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            Accuracy = accuracy;
            OutputRangeUnitName = outputUnitName;
            Decimals = decimals;
            InputRangeMALrv = inputMALrv;
            InputRangeMAUrv = inputMAUrv;
            InputRangeVLrv = inputVLrv;
            InputRangeVUrv = inputVUrv;
            InputRangeHzLrv = inputHzLrv;
            InputRangeHzUrv = inputHzUrv;
            InputRangemVLrv = inputmVLrv;
            InputRangemVUrv = inputmVUrv;
        }
    }
}
