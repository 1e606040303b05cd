using System;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIPressureDialGauge : DIPressureInstrument
    {
        [ProtoMember(1)]
        public double ScaleDivision { get; set; }

        public DIPressureDialGauge()
            : base()
        {
        }

        public DIPressureDialGauge(PressureDialGauge instrument)
            : base(instrument)
        {
            ScaleDivision = instrument.ScaleDivision;
        }

        public override Instrument ConvertToInstrument()
        {
            return new PressureDialGauge(this);
        }
    }
}
