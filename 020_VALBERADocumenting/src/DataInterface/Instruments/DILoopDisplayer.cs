using System;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// A loop displayer as stored, with its scaling (ScaleConfig) flattened into fields.
    /// </summary>
    [ProtoContract]
    public class DILoopDisplayer : DILoopInstrument
    {
        [ProtoMember(1)]
        public bool ScaleEnable { get; set; }
        [ProtoMember(2)]
        public XferFunType XferFuncType { get; set; }
        [ProtoMember(3)]
        public double InputLrv { get; set; }
        [ProtoMember(4)]
        public double InputUrv { get; set; }
        [ProtoMember(5)]
        public int InputUnitID { get; set; }
        [ProtoMember(6)]
        public string InputUnitName { get; set; }
        [ProtoMember(7)]
        public int InputDigits { get; set; }
        [ProtoMember(8)]
        public double OutputLrv { get; set; }
        [ProtoMember(9)]
        public double OutputUrv { get; set; }
        [ProtoMember(10)]
        public int OutputUnitID { get; set; }
        [ProtoMember(11)]
        public string OutputUnitName { get; set; }
        [ProtoMember(12)]
        public int OutputDigits { get; set; }
        [ProtoMember(13)]
        public int OutputDecimals { get; set; }

        public DILoopDisplayer()
            : base()
        {
        }

        public DILoopDisplayer(LoopDisplayer instrument)
            : base(instrument)
        {
            ScaleConfig config = instrument.ScaleConfig;
            if (config == null)
                return;
            ScaleEnable = config.ScaleEnable;
            XferFuncType = config.XferFuncType;
            InputLrv = config.InputLrv;
            InputUrv = config.InputUrv;
            InputUnitID = config.InputUnitID;
            InputUnitName = config.InputUnitName;
            InputDigits = config.InputDigits;
            OutputLrv = config.OutputLrv;
            OutputUrv = config.OutputUrv;
            OutputUnitID = config.OutputUnitID;
            OutputUnitName = config.OutputUnitName;
            OutputDigits = config.OutputDigits;
            OutputDecimals = config.OutputDecimals;
        }

        public override Instrument ConvertToInstrument()
        {
            return new LoopDisplayer(this);
        }
    }
}
