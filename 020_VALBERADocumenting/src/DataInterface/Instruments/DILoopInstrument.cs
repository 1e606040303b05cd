/*
 * Abstract base for loop instruments with no fields of its own. It groups four subclasses under
 * include tags 200 to 203 and forwards each constructor's arguments unchanged to DIInstrument.
 */
using System;
using VALBERA.Documenting.Instruments;

using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    [ProtoInclude(200, typeof(DILoopDisplayer))]
    [ProtoInclude(201, typeof(DILoopTransmitter))]
    [ProtoInclude(202, typeof(DILimitSwitch))]
    [ProtoInclude(203, typeof(DISignalIsolator))]
    public abstract class DILoopInstrument : DIInstrument
    {
        /// <summary>
        /// Left for the serializer, which fills the inherited fields after creating the object.
        /// </summary>
        public DILoopInstrument()
            : base()
        {
        }
        /// <summary>
        /// Nothing loop-specific is copied from the LoopInstrument.
        /// </summary>
        public DILoopInstrument(LoopInstrument instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Takes the same twenty shared values as DIFlowInstrument's full constructor, without the
        /// decimal count.
        /// </summary>
        public DILoopInstrument(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
           VALBERA.Documenting.Common.CreationFlag creationFlag, VALBERA.Documenting.Common.InstrumentCategory category,
           DITRange input, DITRange output, VALBERA.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction,
           VALBERA.Documenting.DataInterface.Error.DITError error, VALBERA.Documenting.DataInterface.Base.DITTestInfo testInfo,
           Guid groupID, int resultCount, Search.DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime)
        {

        }

    }
}
