using System;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.Instruments.Pressure
{
    /// <summary>
    /// A pressure sensor: pressure in, its signal out through its transfer function.
    /// </summary>
    public class PressureSensor : PressureInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureSensor; }
        }

        public PressureSensor(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, PressureType pType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, pType)
        {
        }

        public PressureSensor(PressureSensor device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal PressureSensor(DIPressureSensor diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIPressureSensor(this);
        }
    }
}
