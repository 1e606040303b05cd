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
    /// A current to pressure converter: a loop current in, the pressure it sets out.
    /// </summary>
    public class IPConverter : PressureInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.IPConverter; }
        }

        public IPConverter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, PressureType pType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, pType)
        {
        }

        public IPConverter(IPConverter device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal IPConverter(DIIPConverter diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIIPConverter(this);
        }
    }
}
