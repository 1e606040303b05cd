using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DITemperatureIndicator : DITemperatureInstrument
    {
        public DITemperatureIndicator()
            : base()
        {
        }

        public DITemperatureIndicator(TemperatureIndicator instrument)
            : base(instrument)
        {
        }

        public override Instrument ConvertToInstrument()
        {
            return new TemperatureIndicator(this);
        }
    }
}
