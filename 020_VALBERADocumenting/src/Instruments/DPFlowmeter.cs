using System;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// A differential-pressure flowmeter: the flow follows from the pressure difference through
    /// its transfer function. Its flow is shown without decimals.
    /// </summary>
    public class DPFlowmeter : FlowInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.DPFlowmeter; }
        }

        public DPFlowmeter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, 0)
        {
        }

        public DPFlowmeter(DPFlowmeter device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal DPFlowmeter(DIDPFlowmeter diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIDPFlowmeter(this);
        }
    }
}
