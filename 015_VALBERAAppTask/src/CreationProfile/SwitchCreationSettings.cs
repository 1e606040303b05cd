/*
 * Holds the creation settings for a pressure switch: pressure type, set point, switch category,
 * set action, deadband limits and accuracy, each a property marked [iProfileBinding]. The
 * constructor passes InstrumentCategory.PressureSwitch, the name and the input range, digits and
 * unit to the CreationSettings base, with zeros for the output side and transfer type. It then
 * assigns the switch properties. The public static PressureSwitchProfile field holds one shared
 * preset.
 */
using System;
using VALBERA.Documenting.Common;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.App.Base;

namespace VALBERA.App.Task.CreationProfile
{
    class SwitchCreationSettings : CreationSettings
    {
        /// <summary>
        /// The constructor always replaces this 0.01 with its accuracy argument.
        /// </summary>
        private double _accuracy = 0.01;
        private PressureType _pType;
        private double _setPoint;
        private SwitchCategory _switchCateGory;
        private SwitchSetActionType _setActionType;
        private double _deadbandMin;
        private double _deadbandMax;

        /// <summary>
        /// Traced through the constructor: "PSW-000", input 0 to 10 kPa with 6 digits, gauge
        /// pressure, set point 5, alarm contacts closed, category NO, deadband 0 to 0.1, accuracy
        /// 0.5. The 0.1f float widens to roughly 0.10000000149 as a double.
        /// </summary>
        public static SwitchCreationSettings PressureSwitchProfile = new SwitchCreationSettings(
            "PSW-000",
            0, 10, 6, PressureUnit.kPa.Id, PressureType.GAUGE, 5,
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
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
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

        /// <summary>
        /// Unlike the limit switch settings, this takes a PressureType after the unit id and uses a
        /// pressure unit id. Otherwise the argument sequence is the same, so a caller switching
        /// between the two must insert or drop ptype.
        /// </summary>
        public SwitchCreationSettings(String name,
            double inputLRV,
            double inputURV,
            int inputDigits,
            int inputUnitId,
            PressureType ptype,
            double setPoint,
            SwitchSetActionType setActionType,
            SwitchCategory category,
            double deadBandMin,
            double deadBandMax,
            double accuracy)
            :
            base(InstrumentCategory.PressureSwitch, name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            this.DeadbandMin = deadBandMin;
            this.DeadbandMax = deadBandMax;
            this.PType = ptype;
            this.Accuracy = accuracy;
            this.SetPoint = setPoint;
            this.SetActionType = setActionType;
            this.SwitchCateGory = category;
        }
    }
}
