/*
 * Concrete loop instrument stored under include tag 203 of DILoopInstrument, carrying no data
 * beyond the shared instrument fields. Its constructors pass straight through, and
 * ConvertToInstrument rebuilds a SignalIsolator.
 */
using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DISignalIsolator : DILoopInstrument
    {
        public DISignalIsolator()
            : base()
        {
        }
        /// <summary>
        /// Copies from a SignalIsolator through the LoopInstrument constructor chain, so no field
        /// is read here.
        /// </summary>
        public DISignalIsolator(SignalIsolator instrument)
            : base(instrument)
        {
        }

        public DISignalIsolator(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
            VALBERA.Documenting.Common.CreationFlag creationFlag, VALBERA.Documenting.Common.InstrumentCategory category,
            DITRange input, DITRange output, VALBERA.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction,
            VALBERA.Documenting.DataInterface.Error.DITError error, VALBERA.Documenting.DataInterface.Base.DITTestInfo testInfo,
            Guid groupID, int resultCount, Search.DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime)
        {

        }

        /// <summary>
        /// Overrides the DIInstrument conversion; the SignalIsolator constructor receives this
        /// whole object.
        /// </summary>
        public override Instrument ConvertToInstrument()
        {
            return new SignalIsolator(this);
        }
    }
}
