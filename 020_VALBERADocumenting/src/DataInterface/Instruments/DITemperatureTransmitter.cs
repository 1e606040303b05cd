using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DITemperatureTransmitter : DITemperatureInstrument
    {
        [ProtoMember(1)]
        public TransmitterType TransmitterType { get; set; }
        [ProtoMember(2)]
        public HARTProcessType HartProcessType { get; set; }

        public DITemperatureTransmitter()
            : base()
        {
        }

        public DITemperatureTransmitter(TemperatureTransmitter instrument)
            : base(instrument)
        {
            TransmitterType = instrument.TransmitterType;
            HartProcessType = instrument.HartProcessType;
        }

        public override Instrument ConvertToInstrument()
        {
            return new TemperatureTransmitter(this, TransmitterType, HartProcessType);
        }
    }
}
