/*
 * Holds the creation settings for a limit switch instrument: set point, switch category, set
 * action, deadband limits, accuracy and four Range* bounds, each a property marked
 * [iProfileBinding]. The constructor forwards the input range, digits and unit to the
 * CreationSettings base with zeros for the output side and transfer type. It then sets the six
 * switch properties. The Range* properties are not taken by the constructor, so they stay 0 until
 * their setters are called. The public static LimitSwitchProfile field holds one shared preset.
 */
using System;
using VALBERA.Documenting.Common;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.App.Base;

namespace VALBERA.App.Task.CreationProfile
{
    class LimitSwitchCreationSettings : CreationSettings
    {
        /// <summary>
        /// The constructor always assigns Accuracy from its argument, so this 0.01 only shows until
        /// construction finishes.
        /// </summary>
        private double _accuracy = 0.01;
        private double _setPoint;
        private SwitchCategory _switchCateGory;
        private SwitchSetActionType _setActionType;
        private double _deadbandMin;
        private double _deadbandMax;
        private double _RangeMALrv;
        private double _RangeMAUrv;
        private double _RangeVLrv;
        private double _RangeVUrv;

        /// <summary>
        /// Traced through the constructor: name "SW-000", input range 0 to 10, 6 digits, unit mA,
        /// set point 5, alarm contacts closed, category NO, deadband 0 to 0.1, accuracy 0.5. The
        /// 0.1f is a float literal widened to double, so DeadbandMax holds about 0.10000000149
        /// rather than exactly 0.1.
        /// </summary>
        public static LimitSwitchCreationSettings LimitSwitchProfile = new LimitSwitchCreationSettings(
            "SW-000",
            0, 10, 6, ElectricUnit.mA.Id, 5,
            SwitchSetActionType.AlarmContactsClosed,
            SwitchCategory.NO,
            0, 0.1f, 0.5);

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }
        [iProfileBinding]
        public double SetPoint
        {
            get { return _setPoint; }
            set { _setPoint = value; }
        }
        [iProfileBinding]
        public SwitchCategory SwitchCateGory
        {
            get { return _switchCateGory; }
            set { _switchCateGory = value; }
        }
        [iProfileBinding]
        public SwitchSetActionType SetActionType
        {
            get { return _setActionType; }
            set { _setActionType = value; }
        }
        [iProfileBinding]
        public double DeadbandMin
        {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }
        [iProfileBinding]
        public double DeadbandMax
        {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }
        [iProfileBinding]
        public double RangeMALrv
        {
            get { return _RangeMALrv; }
            set { _RangeMALrv = value; }
        }
        [iProfileBinding]
        public double RangeMAUrv
        {
            get { return _RangeMAUrv; }
            set { _RangeMAUrv = value; }
        }
        [iProfileBinding]
        public double RangeVLrv
        {
            get { return _RangeVLrv; }
            set { _RangeVLrv = value; }
        }
        [iProfileBinding]
        public double RangeVUrv
        {
            get { return _RangeVUrv; }
            set { _RangeVUrv = value; }
        }

        /// <summary>
        /// The base receives InstrumentCategory.LimitSwitch, the name and the four input values.
        /// The last five base arguments are zero; going by the signal isolator call, these are the
        /// output LRV, output URV, output digits, output unit id and transfer type. The property
        /// assignments below are independent of each other, so their order does not matter.
        /// </summary>
        public LimitSwitchCreationSettings(String name,
            double inputLRV,
            double inputURV,
            int inputDigits,
            int inputUnitId,
            double setPoint,
            SwitchSetActionType setActionType,
            SwitchCategory category,
            double deadBandMin,
            double deadBandMax,
            double accuracy)
            :
            base(InstrumentCategory.LimitSwitch, name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            this.DeadbandMin = deadBandMin;
            this.DeadbandMax = deadBandMax;
            this.Accuracy = accuracy;
            this.SetPoint = setPoint;
            this.SetActionType = setActionType;
            this.SwitchCateGory = category;
        }
    }
}
