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
    /// A turbine flowmeter: its pulse frequency gives the flow.
    /// </summary>
    public class TurbineFlowmeter : FlowInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TurbineFlowmeter; }
        }

        public TurbineFlowmeter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, int decimalNum)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, decimalNum)
        {
        }

        public TurbineFlowmeter(TurbineFlowmeter device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal TurbineFlowmeter(DITurbineFlowmeter diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DITurbineFlowmeter(this);
        }
    }
}
