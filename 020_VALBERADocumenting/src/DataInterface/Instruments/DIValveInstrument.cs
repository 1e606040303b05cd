/*
 * Abstract, protobuf-serializable valve instrument record that adds no data of its own to
 * DIInstrument; its three constructors hand everything to the base, and the attributes register
 * DIValveOpening as a subtype for serialization.
 */
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Error;
using VALBERA.Documenting.DataInterface.Search;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Instruments.Valve;
using ProtoBuf;
using System;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// Tag 200 marks DIValveOpening in the serialized data so it is read back as that subtype; data
    /// already written under this tag depends on it staying unchanged.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(200, typeof(DIValveOpening))]
    public abstract class DIValveInstrument : DIInstrument
    {
        /// <summary>
        /// Adds nothing beyond the base constructor; derived classes can chain to it for an empty
        /// instance.
        /// </summary>
        public DIValveInstrument() : base()
        {

        }
        /// <summary>
        /// Forwards every argument unchanged, in the same order, to DIInstrument.
        /// </summary>
        public DIValveInstrument(Guid id, 
            string name ,
            string sn ,
            string note ,
            string manufacturer ,
            string owner ,
            string location ,
            string model ,
            CreationFlag creationFlag,
            InstrumentCategory category ,
           DITRange input ,
            DITRange output,
            XFerFunction.DIXferFunction xferFunction ,
            DITError error ,
            Base.DITTestInfo testInfo ,
            Guid groupID ,
            int resultCount ,
            DITaskFuzzySearchKey searchKey ,
            DateTime createTime,
            DateTime updateTime) : base(  id,
            name,
             sn,
             note,
             manufacturer,
             owner,
             location,
             model,
            creationFlag,
             category,
             input,
             output,
             xferFunction,
             error,
             testInfo,
             groupID,
             resultCount ,
             searchKey,
             createTime,
             updateTime)
        {
        }
        /// <summary>
        /// Conversion from the domain ValveInstrument is done entirely by the base constructor.
        /// </summary>
        public DIValveInstrument(ValveInstrument instrument) : base(instrument)
        {

        }
    }
}
