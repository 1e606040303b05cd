/*
 * Creation defaults for a loop displayer instrument. The constructor passes the primary input
 * range, digits and unit to CreationSettings, with the output arguments zeroed. It then sets
 * accuracy and a separate block of scale settings: an enable flag, input and output ranges,
 * digits, decimals, unit id and unit name, and a transfer function type. Error percentage, %FS and
 * %RD accuracy and the mA and V range fields are not constructor parameters, so they start from
 * their field initializers and change only through their setters. Every property carries
 * iProfileBinding.
 */
using VALBERA.Documenting.Common;

using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.CreationProfile
{
    /// <summary>
    /// Has no access modifier, so it is internal and visible only inside its own assembly.
    /// </summary>
    class LoopDisplayerCreationSettings : CreationSettings
    {
        /// <summary>
        /// Positional defaults: "LI-000", input 4 to 20 mA with 6 digits, accuracy 0.2, scaling
        /// disabled. The scale input is 0 to 25 in mA with 6 digits. The scale output is 0 to 100,
        /// in unit id 2000 named "UNIT", with 4 decimals and 6 digits, using a Linear transfer. The
        /// scale input range 0 to 25 is held apart from the 4 to 20 input range given to the base.
        /// </summary>
        public static LoopDisplayerCreationSettings LoopDisplayerSettings = new LoopDisplayerCreationSettings("LI-000", 4, 20, 6, ElectricUnit.mA.Id, 0.2,false,6,0,ElectricUnit.mA.Id, ElectricUnit.mA.Name, 25, 4, 6, 0, 2000, "UNIT", 100, VALBERA.Module.Common.XferFunType.Linear);

        /// <summary>
        /// Overwritten by the constructor, which always assigns Accuracy, with 0.2 for
        /// LoopDisplayerSettings.
        /// </summary>
        private double _accuracy = 0.2;//精度
        /// <summary>
        /// No constructor parameter sets this, so every new instance starts at 100 until the setter
        /// is called.
        /// </summary>
        private int _errorDividePercent = 100;//相对百分比
        /// <summary>
        /// FsAccuracy starts at 0.2 and RdAccuracy at 0. Neither is set by the constructor.
        /// </summary>
        private float _fsAccuracy = 0.2f;//精确度等级(%FS)
        private float _rdAccuracy;//精确度等级(%RD)
        /// <summary>
        /// These four range values start at 0 and are not constructor parameters.
        /// </summary>
        private double _RangeMALrv = 0;
        private double _RangeMAUrv = 0;
        private double _RangeVLrv = 0;
        private double _RangeVUrv = 0;
        /// <summary>
        /// Set from the constructor; when false, the scale fields below are still stored.
        /// </summary>
        private bool _scaleEnable;
        private VALBERA.Module.Common.XferFunType _xferFuncType;
        private int _inputDigits;
        private int _inputUnitID;
        private string _inputUnitName;
        private double _inputLrv;
        private double _inputUrv;
        private int _outputDigits;
        private int _outputDecimals;
        private int _outputUnitID;
        private string _outputUnitName;
        private double _outputLrv;
        private double _outputUrv;

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [iProfileBinding]
        public int ErrorDividePercent
        {
            get { return _errorDividePercent; }
            set { _errorDividePercent = value; }
        }

        [iProfileBinding]
        public float FsAccuracy
        {
            get { return _fsAccuracy; }
            set { _fsAccuracy = value; }
        }
        [iProfileBinding]
        public float RdAccuracy
        {
            get { return _rdAccuracy; }
            set { _rdAccuracy = value; }
        }

        [iProfileBinding]
        public double RangeMALrv
        {
            get
            {
                return _RangeMALrv;
            }
            set
            {
                _RangeMALrv = value;
            }
        }
        [iProfileBinding]
        public double RangeMAUrv
        {
            get
            {
                return _RangeMAUrv;
            }
            set
            {
                _RangeMAUrv = value;
            }
        }
        [iProfileBinding]
        public double RangeVLrv
        {
            get
            {
                return _RangeVLrv;
            }
            set
            {
                _RangeVLrv = value;
            }
        }
        [iProfileBinding]
        public double RangeVUrv
        {
            get
            {
                return _RangeVUrv;
            }
            set
            {
                _RangeVUrv = value;
            }
        }

        [iProfileBinding]
        public bool ScaleEnable
        {
            get
            {
                return _scaleEnable;
            }
            set
            {
                _scaleEnable = value;
            }
        }

        /// <summary>
        /// Holds the Module.Common transfer function type; it is not forwarded to the base class,
        /// whose transfer argument is passed as 0.
        /// </summary>
        [iProfileBinding]
        public VALBERA.Module.Common.XferFunType ScaleXferFuncType
        {
            get
            {
                return _xferFuncType;
            }
            set
            {
                _xferFuncType = value;
            }
        }

        [iProfileBinding]
        public int ScaleInputDigits
        {
            get
            {
                return _inputDigits;
            }
            set
            {
                _inputDigits = value;
            }
        }

        [iProfileBinding]
        public int ScaleInputUnitID
        {
            get
            {
                return _inputUnitID;
            }
            set
            {
                _inputUnitID = value;
            }
        }

        /// <summary>
        /// The unit name is stored independently of ScaleInputUnitID, so nothing here keeps the two
        /// consistent when one setter is called alone.
        /// </summary>
        [iProfileBinding]
        public string ScaleInputUnitName
        {
            get
            {
                return _inputUnitName;
            }
            set
            {
                _inputUnitName = value;
            }
        }

        [iProfileBinding]
        public double ScaleInputLrv
        {
            get
            {
                return _inputLrv;
            }
            set
            {
                _inputLrv = value;
            }
        }

        [iProfileBinding]
        public double ScaleInputUrv
        {
            get
            {
                return _inputUrv;
            }
            set
            {
                _inputUrv = value;
            }
        }

        [iProfileBinding]
        public int ScaleOutputDigits
        {
            get
            {
                return _outputDigits;
            }
            set
            {
                _outputDigits = value;
            }
        }

        [iProfileBinding]
        public int ScaleOutputDecimals
        {
            get
            {
                return _outputDecimals;
            }
            set
            {
                _outputDecimals = value;
            }
        }

        /// <summary>
        /// The static default passes 2000 here together with the name "UNIT" rather than an
        /// ElectricUnit id.
        /// </summary>
        [iProfileBinding]
        public int ScaleOutputUnitID
        {
            get
            {
                return _outputUnitID;
            }
            set
            {
                _outputUnitID = value;
            }
        }

        [iProfileBinding]
        public string ScaleOutputUnitName
        {
            get
            {
                return _outputUnitName;
            }
            set
            {
                _outputUnitName = value;
            }
        }

        [iProfileBinding]
        public double ScaleOutputLrv
        {
            get
            {
                return _outputLrv;
            }
            set
            {
                _outputLrv = value;
            }
        }

        [iProfileBinding]
        public double ScaleOutputUrv
        {
            get
            {
                return _outputUrv;
            }
            set
            {
                _outputUrv = value;
            }
        }

        /// <summary>
        /// Parameters are not in property order. scaleInputUrv follows the unit name, and
        /// scaleOutputDecimals comes before scaleOutputDigits, so positional calls such as the
        /// static default must follow this order exactly or values land in the wrong fields.
        /// </summary>
        public LoopDisplayerCreationSettings(string name,
                                     double inputLRV,
                                     double inputURV,
                                     int inputDigits,
                                     int inputUnitId,
                                     double accuracy,
                                     bool scaleEnable,
                                     int scaleInputDigits,
                                     double scaleInputLrv,
                                     int scaleInputUnitID,
                                     string scaleInputUnitName,
                                     double scaleInputUrv,
                                     int scaleOutputDecimals,
                                     int scaleOutputDigits,
                                     double scaleOutputLrv,
                                     int scaleOutputUnitID,
                                     string scaleOutputUnitName,
                                     double scaleOutputUrv,
                                     VALBERA.Module.Common.XferFunType scaleXferFuncType)
            : base(InstrumentCategory.LoopDisplayer,
            name,
            inputLRV,
            inputURV,
            inputDigits,
            inputUnitId, 0, 0, 0, 0, 0)
        {
            // Only Accuracy and the scale block are assigned here; the other fields keep their
            // initializer values.
            Accuracy = accuracy;

            ScaleEnable = scaleEnable;
            ScaleInputDigits = scaleInputDigits;
            ScaleInputLrv = scaleInputLrv;
            ScaleInputUnitID = scaleInputUnitID;
            ScaleInputUnitName = scaleInputUnitName;
            ScaleInputUrv = scaleInputUrv;
            ScaleOutputDecimals = scaleOutputDecimals;
            ScaleOutputDigits = scaleOutputDigits;
            ScaleOutputLrv = scaleOutputLrv;
            ScaleOutputUnitID = scaleOutputUnitID;
            ScaleOutputUnitName = scaleOutputUnitName;
            ScaleOutputUrv = scaleOutputUrv;
            ScaleXferFuncType = scaleXferFuncType;
        }
    }
}
