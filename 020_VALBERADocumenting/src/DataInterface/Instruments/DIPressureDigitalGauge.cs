using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIPressureDigitalGauge : DIPressureInstrument
    {

        public DIPressureDigitalGauge()
            : base()
        {
        }

        public DIPressureDigitalGauge(PressureDigitalGauge instrument)
            : base(instrument)
        {
        }

        public override Instrument ConvertToInstrument()
        {
            return new PressureDigitalGauge(this);
        }
    }
}
