using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// A flow integrator as stored, with its flow and frequency units and test values.
    /// </summary>
    [ProtoContract]
    public class DIFlowIntegrator : DIFlowInstrument
    {
        [ProtoMember(1)]
        public DIUnit FlowUnit { get; set; }
        [ProtoMember(2)]
        public DIUnit FrequencyUnit { get; set; }
        [ProtoMember(3)]
        public double Frequency { get; set; }
        [ProtoMember(4)]
        public double Voltage { get; set; }
        [ProtoMember(5)]
        public double KParam { get; set; }
        [ProtoMember(6)]
        public double TotalFlow { get; set; }
        [ProtoMember(7)]
        public double PermissibleeError { get; set; }

        public DIFlowIntegrator()
            : base()
        {
        }

        public DIFlowIntegrator(FlowIntegrator instrument)
            : base(instrument)
        {
            FlowUnit = (DIUnit)instrument.FlowUnit;
            FrequencyUnit = (DIUnit)instrument.FrequencyUnit;
            Frequency = instrument.Frequency;
            Voltage = instrument.Voltage;
            KParam = instrument.KParam;
            TotalFlow = instrument.TotalFlow;
            PermissibleeError = instrument.PermissibleeError;
        }

        public override Instrument ConvertToInstrument()
        {
            return new FlowIntegrator(this);
        }
    }
}
