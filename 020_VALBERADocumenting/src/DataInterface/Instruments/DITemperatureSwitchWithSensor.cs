using System;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DITemperatureSwitchWithSensor : DITemperatureInstrument
    {
        [ProtoMember(1)]
        public double SetPoint { get; set; }
        [ProtoMember(2)]
        public int SetPointDecimals { get; set; }
        [ProtoMember(3)]
        public SwitchSetActionType SetActionType { get; set; }
        [ProtoMember(4)]
        public SwitchCategory SwitchCategory { get; set; }
        [ProtoMember(5)]
        public double DeadbandMin { get; set; }
        [ProtoMember(6)]
        public double DeadbandMax { get; set; }
        [ProtoMember(7)]
        public int TestTime { get; set; }

        public DITemperatureSwitchWithSensor()
            : base()
        {
        }

        public DITemperatureSwitchWithSensor(TemperatureSwitchWithSensor instrument)
            : base(instrument)
        {
            if (instrument.SetPoint != null)
            {
                SetPoint = instrument.SetPoint.Value;
                SetPointDecimals = instrument.SetPoint.Decimals;
            }
            SetActionType = instrument.SetActionType;
            SwitchCategory = instrument.SwitchCategory;
            DeadbandMin = instrument.DeadbandMin;
            DeadbandMax = instrument.DeadbandMax;
            TestTime = (int)instrument.TestTime;
        }

        public override Instrument ConvertToInstrument()
        {
            return new TemperatureSwitchWithSensor(this);
        }
    }
}
