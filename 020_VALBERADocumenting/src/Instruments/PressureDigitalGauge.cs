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
    /// A digital pressure gauge. It shows the pressure of its one range.
    /// </summary>
    public class PressureDigitalGauge : PressureInstrument
    {
        /// <summary>
        /// The accuracy classes (in percent of span) the creation form offers for digital gauges.
        /// </summary>
        public static readonly float[] AccuracyArray = { 0.02f, 0.05f, 0.1f, 0.2f, 0.5f };

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureDigitalGauge; }
        }

        public PressureDigitalGauge(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange range, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, PressureType pType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, range, range,
            new TStandardXferFunction(XferFunType.Linear, range, range), error, testInfo, groupID, resultCount, searchKey, pType)
        {
        }

        public PressureDigitalGauge(PressureDigitalGauge device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal PressureDigitalGauge(DIPressureDigitalGauge diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIPressureDigitalGauge(this);
        }
    }
}
