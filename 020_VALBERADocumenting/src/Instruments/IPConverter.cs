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
        /// <summary>
        /// The accuracy classes (in percent of span) the creation form offers for I/P converters.
        /// </summary>
        public static readonly float[] AccuracyArray = { 0.1f, 0.25f, 0.5f, 1.0f, 2.0f };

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
