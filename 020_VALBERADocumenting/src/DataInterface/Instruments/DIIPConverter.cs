using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIIPConverter : DIPressureInstrument
    {

        public DIIPConverter()
            : base()
        {
        }

        public DIIPConverter(IPConverter instrument)
            : base(instrument)
        {
        }

        public override Instrument ConvertToInstrument()
        {
            return new IPConverter(this);
        }
    }
}
