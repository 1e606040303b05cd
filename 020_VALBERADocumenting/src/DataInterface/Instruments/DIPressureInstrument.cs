using System;
using ProtoBuf;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// A pressure instrument as stored, its pressure type as DIPressureType. The ProtoInclude
    /// tags name the kind of record, so a tag is never changed or reused.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(200, typeof(DIPressureTransmitter))]
    [ProtoInclude(201, typeof(DIPressureSwitch))]
    [ProtoInclude(202, typeof(DIPressureSensor))]
    [ProtoInclude(203, typeof(DIIPConverter))]
    [ProtoInclude(204, typeof(DIPressureDialGauge))]
    [ProtoInclude(205, typeof(DIPressureDigitalGauge))]
    public abstract class DIPressureInstrument : DIInstrument
    {
        [ProtoMember(1)]
        public DIPressureType PType { get; set; }

        protected DIPressureInstrument()
            : base()
        {
        }

        protected DIPressureInstrument(PressureInstrument instrument)
            : base(instrument)
        {
            PType = ToDIPressureType(instrument.PType);
        }

        public static DIPressureType ToDIPressureType(PressureType type)
        {
            switch (type)
            {
                case PressureType.Gauge: return DIPressureType.G;
                case PressureType.Absolute: return DIPressureType.A;
                case PressureType.Differential: return DIPressureType.D;
                default: return DIPressureType.Unkown;
            }
        }

        public static PressureType ToPressureType(DIPressureType type)
        {
            switch (type)
            {
                case DIPressureType.G: return PressureType.Gauge;
                case DIPressureType.A: return PressureType.Absolute;
                case DIPressureType.D: return PressureType.Differential;
                default: return PressureType.None;
            }
        }
    }
}
