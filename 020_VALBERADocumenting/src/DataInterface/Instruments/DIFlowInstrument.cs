/*
 * Abstract base for flow instruments that adds a decimal count, serialized as field 1, to the
 * DIInstrument fields. Four subclasses are registered under include tags 100 to 103. Its
 * constructors either leave Decimals at 0 for the serializer, copy it from a FlowInstrument, or
 * take it as decimalNum after passing the twenty shared instrument values to the base.
 */
using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    [ProtoInclude(100, typeof(DIDPFlowmeter))]
    [ProtoInclude(101, typeof(DIInstantaneousFlowmeter))]
    [ProtoInclude(102, typeof(DIFlowIntegrator))]
    [ProtoInclude(103, typeof(DITurbineFlowmeter))]
    public abstract class DIFlowInstrument : DIInstrument
    {
        /// <summary>
        /// protobuf-net numbers fields separately for each level of the hierarchy, so field 1 here
        /// does not clash with field numbers in DIInstrument.
        /// </summary>
        [ProtoMember(1)]
        public int Decimals { get { return decimals; } set { decimals = value; } }
        private int decimals = 0;
        public DIFlowInstrument()
            : base()
        {
        }
        public DIFlowInstrument(FlowInstrument instrument)
            : base(instrument)
        {
            Decimals = instrument.Decimals;
        }

        public DIFlowInstrument(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
          VALBERA.Documenting.Common.CreationFlag creationFlag, VALBERA.Documenting.Common.InstrumentCategory category,
          DITRange input, DITRange output, VALBERA.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction,
          VALBERA.Documenting.DataInterface.Error.DITError error, VALBERA.Documenting.DataInterface.Base.DITTestInfo testInfo,
          Guid groupID, int resultCount, Search.DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime, int decimalNum)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime)
        {
            Decimals = decimalNum;
        }
    }
}
