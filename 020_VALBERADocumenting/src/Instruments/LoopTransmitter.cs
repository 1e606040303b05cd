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
    /// A loop transmitter: it passes its loop signal on over the one range given, so output and
    /// input are the same range and the transfer function is linear.
    /// </summary>
    public class LoopTransmitter : LoopInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.LoopTransmitter; }
        }

        public LoopTransmitter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange range, TError error, TTestInfo testInfo, Guid groupID,
            int resultCount, TaskFuzzySearchKey searchKey)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, range, range,
            new TStandardXferFunction(XferFunType.Linear, range, range), error, testInfo, groupID, resultCount, searchKey)
        {
        }

        public LoopTransmitter(LoopTransmitter device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal LoopTransmitter(DILoopTransmitter diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DILoopTransmitter(this);
        }
    }
}
