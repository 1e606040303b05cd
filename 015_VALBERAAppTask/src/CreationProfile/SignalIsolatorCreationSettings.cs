/*
 * Holds the creation settings for a signal isolator, which has both an input and an output side.
 * The constructor sends the category, the name, input and output LRV/URV, digits, unit ids and the
 * transfer type (as an int) to the CreationSettings base. It then sets accuracy and eight mA/V
 * bound properties, each marked [iProfileBinding]. The public static SignalIsolatorSettings field
 * holds one shared preset built this way.
 */
using System;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALBERA.App.Base;

namespace VALBERA.App.Task.CreationProfile
{
    class SignalIsolatorCreationSettings : CreationSettings
    {

        /// <summary>
        /// The constructor always overwrites this 0.01 with its accuracy argument.
        /// </summary>
        private double _accuracy = 0.01;
        /// <summary>
        /// These four input bounds and the four output bounds below are stored only here. The base
        /// keeps its own input and output LRV/URV, passed separately through the constructor.
        /// </summary>
        private double _inputRangeMALrv;
        private double _inputRangeMAUrv;
        private double _inputRangeVLrv;
        private double _inputRangeVUrv;
        private double _outputRangeMALrv;
        private double _outputRangeMAUrv;
        private double _outputRangeVLrv;
        private double _outputRangeVUrv;

        /// <summary>
        /// Traced through the constructor: "SI-000", input 0 to 10 with 6 digits in mA, input mA
        /// bounds 4 to 20, input V bounds 0 to 12, output 4 to 20 with 6 digits in V, output mA
        /// bounds 4 to 20, output V bounds 0 to 12, accuracy 0.1, linear transfer.
        /// </summary>
        public static SignalIsolatorCreationSettings SignalIsolatorSettings = new SignalIsolatorCreationSettings(
            "SI-000",
            0,
            10,
            6,
            ElectricUnit.mA.Id,
            4, 20, 0, 12,
            4, 20, 6, ElectricUnit.V.Id,
            4, 20, 0, 12,
            0.1,
            XferFunType.Linear);

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [iProfileBinding]
        public double InputRangeMALrv
        {
            get { return _inputRangeMALrv; }
            set { _inputRangeMALrv = value; }
        }
        [iProfileBinding]
        public double InputRangeMAUrv
        {
            get { return _inputRangeMAUrv; }
            set { _inputRangeMAUrv = value; }
        }
        [iProfileBinding]
        public double InputRangeVLrv
        {
            get { return _inputRangeVLrv; }
            set { _inputRangeVLrv = value; }
        }
        [iProfileBinding]
        public double InputRangeVUrv
        {
            get { return _inputRangeVUrv; }
            set { _inputRangeVUrv = value; }
        }

        [iProfileBinding]
        public double OutputRangeMALrv
        {
            get { return _outputRangeMALrv; }
            set { _outputRangeMALrv = value; }
        }
        [iProfileBinding]
        public double OutputRangeMAUrv
        {
            get { return _outputRangeMAUrv; }
            set { _outputRangeMAUrv = value; }
        }
        [iProfileBinding]
        public double OutputRangeVLrv
        {
            get { return _outputRangeVLrv; }
            set { _outputRangeVLrv = value; }
        }
        [iProfileBinding]
        public double OutputRangeVUrv
        {
            get { return _outputRangeVUrv; }
            set { _outputRangeVUrv = value; }
        }

        /// <summary>
        /// The base LRV/URV arguments are float parameters, while the mA/V bounds are double. A
        /// base bound such as 0.1 therefore loses precision before reaching the base, but the
        /// double bounds keep it. The XferFunType is cast to int because the base takes the
        /// transfer type as its last integer argument.
        /// </summary>
        public SignalIsolatorCreationSettings(String name,
            float inputLRV,
            float inputURV,
            int inputDigits,
            int inputUnitId,
            double inputMALrv,
            double inputMAUrv,
            double inputVLrv,
            double inputVUrv,
            float outputLRV,
            float outputURV,
            int outputDiaits,
            int outputUnitId,
            double outputMALrv,
            double outputMAUrv,
            double outputVLrv,
            double outputVUrv,
            double accuracy,
            XferFunType xferType)
            :
            base(InstrumentCategory.SignalIsolator, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            Accuracy = accuracy;
            InputRangeMALrv = inputMALrv;
            InputRangeMAUrv = inputMAUrv;
            InputRangeVLrv = inputVLrv;
            InputRangeVUrv = inputVUrv;
            OutputRangeMALrv = outputMALrv;
            OutputRangeMAUrv = outputMAUrv;
            OutputRangeVLrv = outputVLrv;
            OutputRangeVUrv = outputVUrv;
        }
    }
}
