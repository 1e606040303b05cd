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
    /// An instantaneous flowmeter: it shows the flow rate.
    /// </summary>
    public class InstantaneousFlowmeter : FlowInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.InstantaneousFlowmeter; }
        }

        public InstantaneousFlowmeter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, int decimalNum)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, decimalNum)
        {
        }

        public InstantaneousFlowmeter(InstantaneousFlowmeter device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal InstantaneousFlowmeter(DIInstantaneousFlowmeter diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIInstantaneousFlowmeter(this);
        }
    }
}
