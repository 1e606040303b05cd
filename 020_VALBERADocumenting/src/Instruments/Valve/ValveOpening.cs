using System;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.Instruments.Valve
{
    /// <summary>
    /// A valve opening meter: the valve's command in, its reported opening out, over an analog,
    /// HART or fieldbus link (TransmitterType); HartProcessType names the HART value that is read.
    /// </summary>
    public class ValveOpening : ValveInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.ValveOpeningMeter; }
        }

        public TransmitterType TransmitterType { get; set; }
        public HARTProcessType HartProcessType { get; set; }

        public ValveOpening(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, TransmitterType transmitterType,
            HARTProcessType hartProcessType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey)
        {
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        public ValveOpening(ValveOpening device, string name, string sn)
            : base(device, name, sn)
        {
            TransmitterType = device.TransmitterType;
            HartProcessType = device.HartProcessType;
        }

        internal ValveOpening(DIValveOpening diInstrument)
            : base(diInstrument)
        {
            TransmitterType = diInstrument.TransmitterType;
            HartProcessType = diInstrument.HartProcessType;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            ValveOpening device = srcInstrument as ValveOpening;
            if (device != null)
            {
                TransmitterType = device.TransmitterType;
                HartProcessType = device.HartProcessType;
            }
        }

        /// <summary>
        /// Fits the output to the transmitter type and the HART value read (see Instrument).
        /// </summary>
        public void ResetOutputInfo(TRange output)
        {
            ResetOutputInfo(TransmitterType, HartProcessType, output);
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIValveOpening(this);
        }
    }
}
