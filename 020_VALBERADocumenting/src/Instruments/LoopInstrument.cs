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
    /// An instrument on a current loop: displayers, transmitters, limit switches, isolators.
    /// </summary>
    public abstract class LoopInstrument : Instrument
    {
        protected LoopInstrument(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey)
        {
        }

        protected LoopInstrument(LoopInstrument device, string name, string sn)
            : base(device, name, sn)
        {
        }

        protected LoopInstrument(DILoopInstrument diInstrument)
            : base(diInstrument)
        {
        }
    }
}
