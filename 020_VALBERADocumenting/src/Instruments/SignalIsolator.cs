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
    /// A signal isolator: a loop signal in, the same signal out on an isolated loop.
    /// </summary>
    public class SignalIsolator : LoopInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.SignalIsolator; }
        }

        public SignalIsolator(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey)
        {
        }

        public SignalIsolator(SignalIsolator device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal SignalIsolator(DISignalIsolator diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DISignalIsolator(this);
        }
    }
}
