using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIPressureTransmitter : DIPressureInstrument
    {
        [ProtoMember(1)]
        public TransmitterType TransmitterType { get; set; }
        [ProtoMember(2)]
        public HARTProcessType HartProcessType { get; set; }

        public DIPressureTransmitter()
            : base()
        {
        }

        public DIPressureTransmitter(PressureTransmitter instrument)
            : base(instrument)
        {
            TransmitterType = instrument.TransmitterType;
            HartProcessType = instrument.HartProcessType;
        }

        public override Instrument ConvertToInstrument()
        {
            return new PressureTransmitter(this);
        }
    }
}
