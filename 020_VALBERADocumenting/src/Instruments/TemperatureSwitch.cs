using System;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// A temperature switch: it switches (SetActionType) when its sensor reaches SetPoint,
    /// within the deadband DeadbandMin to DeadbandMax; a test sweeps the input over the range in TestTime seconds.
    /// </summary>
    public class TemperatureSwitch : TemperatureInstrument, ISwitchInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TemperatureSwitch; }
        }

        public TValue SetPoint { get; set; }
        public SwitchSetActionType SetActionType { get; set; }
        public SwitchCategory SwitchCategory { get; set; }
        public double DeadbandMin { get; set; }
        public double DeadbandMax { get; set; }
        /// <summary>
        /// The seconds the test's input takes to sweep the range.
        /// </summary>
        public uint TestTime { get; set; }

        public TemperatureSwitch(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, bool isTC, string sensorName, string sensorSN, bool sensorChecked, CJCType cjcType,
            string cjcSensorName, string cjcSensorSN, float cjcFixedValue, Wires wire, TValue setPoint,
            SwitchSetActionType setActionType, SwitchCategory switchCategory, double deadbandMin, double deadbandMax, uint testTime)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, input,
            new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey,
            isTC, sensorName, sensorSN, sensorChecked, cjcType, cjcSensorName, cjcSensorSN, cjcFixedValue, wire)
        {
            SetPoint = setPoint;
            SetActionType = setActionType;
            SwitchCategory = switchCategory;
            DeadbandMin = deadbandMin;
            DeadbandMax = deadbandMax;
            TestTime = testTime;
        }

        public TemperatureSwitch(TemperatureSwitch device, string name, string sn)
            : base(device, name, sn)
        {
            CopySwitch(device);
        }

        internal TemperatureSwitch(DITemperatureInstrument diInstrument, TValue setPoint, SwitchSetActionType setActionType,
            SwitchCategory switchCategory, double deadbandMin, double deadbandMax, uint testTime)
            : base(diInstrument)
        {
            SetPoint = setPoint;
            SetActionType = setActionType;
            SwitchCategory = switchCategory;
            DeadbandMin = deadbandMin;
            DeadbandMax = deadbandMax;
            TestTime = testTime;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            TemperatureSwitch device = srcInstrument as TemperatureSwitch;
            if (device != null)
                CopySwitch(device);
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DITemperatureSwitch(this);
        }

        private void CopySwitch(TemperatureSwitch device)
        {
            SetPoint = device.SetPoint;
            SetActionType = device.SetActionType;
            SwitchCategory = device.SwitchCategory;
            DeadbandMin = device.DeadbandMin;
            DeadbandMax = device.DeadbandMax;
            TestTime = device.TestTime;
        }
    }

    /// <summary>
    /// A temperature switch tested together with its own sensor.
    /// </summary>
    public class TemperatureSwitchWithSensor : TemperatureSwitch
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TemperatureSwitchWithSensor; }
        }

        public TemperatureSwitchWithSensor(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, bool isTC, string sensorName, string sensorSN, bool sensorChecked, CJCType cjcType,
            string cjcSensorName, string cjcSensorSN, float cjcFixedValue, Wires wire, TValue setPoint,
            SwitchSetActionType setActionType, SwitchCategory switchCategory, double deadbandMin, double deadbandMax, uint testTime)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, error, testInfo, groupID, resultCount,
            searchKey, isTC, sensorName, sensorSN, sensorChecked, cjcType, cjcSensorName, cjcSensorSN, cjcFixedValue, wire,
            setPoint, setActionType, switchCategory, deadbandMin, deadbandMax, testTime)
        {
        }

        public TemperatureSwitchWithSensor(TemperatureSwitchWithSensor device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal TemperatureSwitchWithSensor(DITemperatureSwitchWithSensor diInstrument)
            : base(diInstrument, new TValue(diInstrument.SetPoint, diInstrument.SetPointDecimals), diInstrument.SetActionType,
            diInstrument.SwitchCategory, diInstrument.DeadbandMin, diInstrument.DeadbandMax, (uint)diInstrument.TestTime)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DITemperatureSwitchWithSensor(this);
        }
    }
}
