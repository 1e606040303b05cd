/*
 * Creation defaults for a loop transmitter instrument. The constructor forwards the name, input
 * range, digits and unit id to CreationSettings, with every output argument set to 0, and then
 * sets only Accuracy. Error percentage, %FS and %RD accuracy and the mA and V range fields stay at
 * their initializer values until their setters are called. LoopTransmitterSettings is the shared
 * default instance.
 */
using VALBERA.Documenting.Common;

using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.CreationProfile
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly.
    /// </summary>
    class LoopTransmitterCreationSettings : CreationSettings
    {
        /// <summary>
        /// Positional defaults: "LT-000", input 4 to 20 in mA, 6 digits, accuracy 0.2.
        /// </summary>
        public static LoopTransmitterCreationSettings LoopTransmitterSettings = new LoopTransmitterCreationSettings("LT-000", 4, 20, 6, ElectricUnit.mA.Id, 0.2);

        /// <summary>
        /// The constructor always assigns Accuracy, so this value is replaced for every instance.
        /// </summary>
        private double _accuracy = 0.2;//精度
        /// <summary>
        /// Not a constructor parameter, so each new instance starts at 100.
        /// </summary>
        private int _errorDividePercent = 100;//相对百分比
        private float _fsAccuracy = 0.2f;//精确度等级(%FS)
        private float _rdAccuracy;//精确度等级(%RD)
        /// <summary>
        /// All four range values start at 0 and are not touched by the constructor.
        /// </summary>
        private double _RangeMALrv = 0;
        private double _RangeMAUrv = 0;
        private double _RangeVLrv = 0;
        private double _RangeVUrv = 0;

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

        /// <summary>
        /// The base receives InstrumentCategory.LoopTransmitter and zeros for every output
        /// argument.
        /// </summary>
        public LoopTransmitterCreationSettings(string name,
                                     double inputLRV,
                                     double inputURV,
                                     int inputDigits,
                                     int inputUnitId,
                                     double accuracy)
            : base(InstrumentCategory.LoopTransmitter,
            name,
            inputLRV,
            inputURV,
            inputDigits,
            inputUnitId, 0, 0, 0, 0, 0)
        {
            Accuracy = accuracy;
        }

    }
}
