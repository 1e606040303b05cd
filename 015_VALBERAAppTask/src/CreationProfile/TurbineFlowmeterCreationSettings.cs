/*
 * Creation defaults for a turbine flowmeter. The constructor forwards the input range and digits,
 * a fixed input unit id of 2000, the output range, digits and unit id, and the transfer type as an
 * int to CreationSettings. It keeps the flow unit as a text name of its own, together with
 * separate mA, V and Hz output ranges, a decimal count and an accuracy. VMPrfile is a shared
 * default instance.
 */
using VALBERA.Documenting.Common;

using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.CreationProfile
{
    public class TurbineFlowmeterCreationSettings : CreationSettings
    {
        /// <summary>
        /// The input flow unit is kept as a string such as "L/min", while the base class gets the
        /// numeric id 2000.
        /// </summary>
        private string _flowUnit;   //input 流量单位
        private double _outputRangeMALrv = 0;    //output Ma量程
        /// <summary>
        /// The URV fields have no initializer, but the constructor assigns all six range fields, so
        /// each one reflects its argument.
        /// </summary>
        private double _outputRangeMAUrv;   //output Ma量程
        private double _outputRangeVLrv = 0;    //output V量程
        private double _outputRangeVUrv;   //output V量程
        private double _outputRangeHzLrv = 0;   //output Hz量程
        private double _outputRangeHzUrv;  //output Hz量程

        /// <summary>
        /// Positional defaults: "VM-000", input 0 to 100 L/min with 6 digits, output 4 to 20 mA
        /// with 6 digits. The mA range is 0 to 30, V is 0 to 15 and Hz is 0 to 50000, with 3
        /// decimals, accuracy 0.1 and a Linear transfer. As a static field it is created once, on
        /// first use of the type, not per instance.
        /// </summary>
        public static TurbineFlowmeterCreationSettings VMPrfile = new TurbineFlowmeterCreationSettings("VM-000", 0, 100, 6, "L/min", 4, 20, 6, ElectricUnit.mA.Id, 0, 30, 0, 15, 0, 50000, 3, 0.1, XferFunType.Linear);
        /// <summary>
        /// Both of these initializers are overwritten by the constructor, which always assigns
        /// Accuracy and Decimals.
        /// </summary>
        private double _accuracy = 0.01;//精度
        private int _decimals = 3;//小数位数

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [iProfileBinding]
        public int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }

        [iProfileBinding]
        public string FlowUnit
        {
            get
            {
                return _flowUnit;
            }
            set
            {
                _flowUnit = value;
            }
        }
        [iProfileBinding]
        public double OutputRangeMALrv
        {
            get
            {
                return _outputRangeMALrv;
            }
            set
            {
                _outputRangeMALrv = value;
            }
        }
        [iProfileBinding]
        public double OutputRangeMAUrv
        {
            get
            {
                return _outputRangeMAUrv;
            }
            set
            {
                _outputRangeMAUrv = value;
            }
        }
        [iProfileBinding]
        public double OutputRangeVLrv
        {
            get
            {
                return _outputRangeVLrv;
            }
            set
            {
                _outputRangeVLrv = value;
            }
        }
        [iProfileBinding]
        public double OutputRangeVUrv
        {
            get
            {
                return _outputRangeVUrv;
            }
            set
            {
                _outputRangeVUrv = value;
            }
        }
        [iProfileBinding]
        public double OutputRangeHzLrv
        {
            get
            {
                return _outputRangeHzLrv;
            }
            set
            {
                _outputRangeHzLrv = value;
            }
        }
        [iProfileBinding]
        public double OutputRangeHzUrv
        {
            get
            {
                return _outputRangeHzUrv;
            }
            set
            {
                _outputRangeHzUrv = value;
            }
        }

        /// <summary>
        /// The sixth base argument is always 2000, whatever inputUnitsName says. xferType is cast
        /// to its underlying int for the base, so reordering the XferFunType members would change
        /// the stored value.
        /// </summary>
        public TurbineFlowmeterCreationSettings(string name, double inputLRV, double inputURV, int inputDigits, string inputUnitsName, double outputLRV, double outputURV, int outputDigits, int outputUnitID, double outputMALrv, double outputMAUrv, double outputVLrv, double outputVUrv, double outputHzLrv, double outputHzUrv, int decimals, double accuracy, XferFunType xferType)
            : base(InstrumentCategory.TurbineFlowmeter, name, inputLRV, inputURV, inputDigits, 2000, outputLRV, outputURV, outputDigits, outputUnitID, (int)xferType)
        {
            // The output ranges for mA, V and Hz are stored here only; the base receives just the
            // single outputLRV and outputURV pair.
            Accuracy = accuracy;
            Decimals = decimals;
            FlowUnit = inputUnitsName;
            OutputRangeMALrv = outputMALrv;
            OutputRangeMAUrv = outputMAUrv;
            OutputRangeVLrv = outputVLrv;
            OutputRangeVUrv = outputVUrv;
            OutputRangeHzLrv = outputHzLrv;
            OutputRangeHzUrv = outputHzUrv;
        }
    }
}
