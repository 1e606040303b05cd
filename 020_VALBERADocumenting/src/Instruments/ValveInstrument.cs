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
    /// An instrument on a control valve.
    /// </summary>
    public abstract class ValveInstrument : Instrument
    {
        protected ValveInstrument(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey)
        {
        }

        protected ValveInstrument(ValveInstrument device, string name, string sn)
            : base(device, name, sn)
        {
        }

        protected ValveInstrument(DIValveInstrument diInstrument)
            : base(diInstrument)
        {
        }
    }
}
