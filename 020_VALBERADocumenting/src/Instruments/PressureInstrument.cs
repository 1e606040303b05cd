using System;
using SelreFen.Application.Core;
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
    /// An instrument that measures or is driven by pressure of one type (PType): gauge,
    /// absolute or differential.
    /// </summary>
    public abstract class PressureInstrument : Instrument
    {
        public PressureType PType { get; set; }

        protected PressureInstrument(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, PressureType pType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey)
        {
            PType = pType;
        }

        protected PressureInstrument(PressureInstrument device, string name, string sn)
            : base(device, name, sn)
        {
            PType = device.PType;
        }

        protected PressureInstrument(DIPressureInstrument diInstrument)
            : base(diInstrument)
        {
            PType = DIPressureInstrument.ToPressureType(diInstrument.PType);
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            PressureInstrument device = srcInstrument as PressureInstrument;
            if (device != null)
                PType = device.PType;
        }
    }
}
