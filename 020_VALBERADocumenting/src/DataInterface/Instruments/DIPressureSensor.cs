using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Instruments.Pressure;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIPressureSensor : DIPressureInstrument
    {

        public DIPressureSensor()
            : base()
        {
        }

        public DIPressureSensor(PressureSensor instrument)
            : base(instrument)
        {
        }

        public override Instrument ConvertToInstrument()
        {
            return new PressureSensor(this);
        }
    }
}
