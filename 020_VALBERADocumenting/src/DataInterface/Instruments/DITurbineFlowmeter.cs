/*
 * Serializable form of a turbine flowmeter that adds no state of its own: each constructor hands
 * its arguments or source instrument to DIFlowInstrument, and conversion back yields a
 * TurbineFlowmeter built from this object.
 */
using System;

using VALBERA.Documenting.DataInterface.Base;
using VALBERA.Documenting.DataInterface.XFerFunction;
using VALBERA.Documenting.DataInterface.Error;
using VALBERA.Documenting.DataInterface.Search;
using VALBERA.Documenting.Common;
using SelreFen.Application.Core;
using ProtoBuf;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// 涡轮流量计
    /// </summary>
    [ProtoContract]
    public class DITurbineFlowmeter : DIFlowInstrument
    {
        #region ctors
        /// <summary>
        /// All values of an instance made here come from the base type's members once they are
        /// filled in.
        /// </summary>
        public DITurbineFlowmeter() { }

        public DITurbineFlowmeter(Guid id, string name, string sn, string note,
            string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, InstrumentCategory category,
            DITRange input, DITRange output, DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime, int decimalNum)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category,
            input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime, decimalNum)
        {
        }

        public DITurbineFlowmeter(VALBERA.Documenting.Instruments.TurbineFlowmeter instrument)
            : base(instrument)
        {
        }
        #endregion
        
        #region override public Instrument ConvertToInstrument()
        /// <summary>
        /// 转换为仪器类
        /// </summary>
        /// <returns>仪器类</returns>
        public override VALBERA.Documenting.Instruments.Instrument ConvertToInstrument()
        {
            // Overrides the base conversion so that the rebuilt object is a TurbineFlowmeter and
            // not some other flow instrument type; the TurbineFlowmeter constructor reads its
            // values back from this object.
            return new VALBERA.Documenting.Instruments.TurbineFlowmeter(this);
        }
        #endregion
    }
}
