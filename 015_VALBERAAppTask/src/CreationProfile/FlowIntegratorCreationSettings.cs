/*
 * Holds the creation settings for a flow integrator: frequency unit, flow unit, frequency,
 * voltage, K parameter, total flow, decimals and permissible error. Each of these is a plain
 * property marked [iProfileBinding]. The constructor passes InstrumentCategory.FlowIntegrator and
 * the name to the CreationSettings base, with zeros for every numeric base argument, and then sets
 * each property. The public static FVTSettings field holds one shared preset built through that
 * constructor.
 */
using System;
using VALBERA.App.Base;
using VALBERA.Documenting.Common;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.CreationProfile
{
    public class FlowIntegratorCreationSettings : CreationSettings
    {
        private int _frequencyUnitID;
        private string _flowUnit;
        private double _frequency;
        private double _voltage;
        private double _kParam;
        private double _totalFlow;
        private int _decimals = 3;
        private double _permissibleeError;

        /// <summary>
        /// Traced through the constructor: name "FVT-000", frequency unit Hz, flow unit "m3",
        /// frequency 5000, voltage 5, total flow 10, K parameter 0.1, decimals 3 and permissible
        /// error 0.5.
        /// </summary>
        public static FlowIntegratorCreationSettings FVTSettings = new FlowIntegratorCreationSettings("FVT-000", ElectricUnit.Hz.Id, "m3", 5000, 5, 10, 0.1, 3, 0.5);

        [iProfileBinding]
        public int FrequencyUnitID
        {
            get { return _frequencyUnitID; }
            set { _frequencyUnitID = value; }
        }
        [iProfileBinding]
        public string FlowUnit
        {
            get { return _flowUnit; }
            set { _flowUnit = value; }
        }
        [iProfileBinding]
        public double Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }
        [iProfileBinding]
        public double Voltage
        {
            get { return _voltage; }
            set { _voltage = value; }
        }
        [iProfileBinding]
        public double KParam
        {
            get { return _kParam; }
            set { _kParam = value; }
        }
        [iProfileBinding]
        public double TotalFlow
        {
            get { return _totalFlow; }
            set { _totalFlow = value; }
        }
        [iProfileBinding]
        public int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }
        [iProfileBinding]
        public double PermissibleeError
        {
            get { return _permissibleeError; }
            set { _permissibleeError = value; }
        }

        /// <summary>
        /// The parameter order differs from the field order: totalFlow comes before kParam, and the
        /// frequency unit id comes right after the name. A caller that passes values in field order
        /// silently swaps the total flow and K parameter. The nine zeros sent to the base fill its
        /// range, digit, unit and transfer-type slots, since this category sets none of them.
        /// </summary>
        public FlowIntegratorCreationSettings(String name,
            int freunitID,
            string flowUnit,
            double frequency,
            double voltage,
            double totalFlow,
            double kParam,
            int decimals,
            double error)
            :
            base(InstrumentCategory.FlowIntegrator, name, 0, 0, 0, 0, 0, 0, 0, 0, 0)
        {
            Frequency = frequency;
            Voltage = voltage;
            TotalFlow = totalFlow;
            KParam = kParam;
            Decimals = decimals;
            PermissibleeError = error;
            FlowUnit = flowUnit;
            FrequencyUnitID = freunitID;
        }

    }
}
