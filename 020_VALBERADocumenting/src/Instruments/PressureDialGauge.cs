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
    /// A dial pressure gauge, read to its scale division. It shows the pressure of its one range.
    /// </summary>
    public class PressureDialGauge : PressureInstrument
    {
        /// <summary>
        /// The accuracy classes (in percent of span) the creation form offers for dial gauges.
        /// </summary>
        public static readonly float[] AccuracyArray = { 0.25f, 0.4f, 1.0f, 1.6f, 2.5f };

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureDialGauge; }
        }

        /// <summary>
        /// The pressure between two marks of the dial.
        /// </summary>
        public double ScaleDivision { get; set; }

        public PressureDialGauge(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange range, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, PressureType pType, double scaleDivision)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, range, range,
            new TStandardXferFunction(XferFunType.Linear, range, range), error, testInfo, groupID, resultCount, searchKey, pType)
        {
            ScaleDivision = scaleDivision;
        }

        public PressureDialGauge(PressureDialGauge device, string name, string sn)
            : base(device, name, sn)
        {
            ScaleDivision = device.ScaleDivision;
        }

        internal PressureDialGauge(DIPressureDialGauge diInstrument)
            : base(diInstrument)
        {
            ScaleDivision = diInstrument.ScaleDivision;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            PressureDialGauge device = srcInstrument as PressureDialGauge;
            if (device != null)
                ScaleDivision = device.ScaleDivision;
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIPressureDialGauge(this);
        }
    }
}
