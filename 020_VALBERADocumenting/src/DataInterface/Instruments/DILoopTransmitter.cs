using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DILoopTransmitter : DILoopInstrument
    {
        public DILoopTransmitter()
            : base()
        {
        }

        public DILoopTransmitter(LoopTransmitter instrument)
            : base(instrument)
        {
        }

        public override Instrument ConvertToInstrument()
        {
            return new LoopTransmitter(this);
        }
    }
}
