using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIDPFlowmeter : DIFlowInstrument
    {
        public DIDPFlowmeter()
            : base()
        {
        }

        public DIDPFlowmeter(DPFlowmeter instrument)
            : base(instrument)
        {
        }

        public override Instrument ConvertToInstrument()
        {
            return new DPFlowmeter(this);
        }
    }
}
