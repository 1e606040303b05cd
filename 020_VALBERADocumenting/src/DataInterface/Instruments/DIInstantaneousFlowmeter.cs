/*
 * Concrete flow instrument registered under tag 101 of DIFlowInstrument. It adds no fields, so
 * every constructor only passes its arguments up, including decimalNum to the flow base.
 */
using VALBERA.Documenting.Instruments;
using ProtoBuf;
using System;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DIInstantaneousFlowmeter : DIFlowInstrument
    {
        public DIInstantaneousFlowmeter()
            : base()
        {
        }
        /// <summary>
        /// Decimals is copied by DIFlowInstrument; the rest is left to DIInstrument.
        /// </summary>
        public DIInstantaneousFlowmeter(InstantaneousFlowmeter instrument)
            : base(instrument)
        {

        }

        public DIInstantaneousFlowmeter(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
          VALBERA.Documenting.Common.CreationFlag creationFlag, VALBERA.Documenting.Common.InstrumentCategory category,
          DITRange input, DITRange output, VALBERA.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction,
          VALBERA.Documenting.DataInterface.Error.DITError error, VALBERA.Documenting.DataInterface.Base.DITTestInfo testInfo,
          Guid groupID, int resultCount, Search.DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime, int decimalNum)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime, decimalNum)
        {

        }

        /// <summary>
        /// Overrides the DIInstrument conversion, so a call through any base reference yields an
        /// InstantaneousFlowmeter built from this object.
        /// </summary>
        public override Instrument ConvertToInstrument()
        {
            return new InstantaneousFlowmeter(this);
        }
    }
}
