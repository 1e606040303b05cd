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
    /// A pressure transmitter: pressure in, an analog, HART or fieldbus output out
    /// (TransmitterType); HartProcessType names the HART value that is read.
    /// </summary>
    public class PressureTransmitter : PressureInstrument
    {
        /// <summary>
        /// The accuracy classes (in percent of span) the creation form offers for transmitters.
        /// </summary>
        public static readonly float[] AccuracyArray = { 0.05f, 0.075f, 0.1f, 0.2f, 0.5f };

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureTransmitter; }
        }

        public TransmitterType TransmitterType { get; set; }
        public HARTProcessType HartProcessType { get; set; }

        public PressureTransmitter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, PressureType pType,
            TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, pType)
        {
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        public PressureTransmitter(PressureTransmitter device, string name, string sn)
            : base(device, name, sn)
        {
            TransmitterType = device.TransmitterType;
            HartProcessType = device.HartProcessType;
        }

        internal PressureTransmitter(DIPressureTransmitter diInstrument)
            : base(diInstrument)
        {
            TransmitterType = diInstrument.TransmitterType;
            HartProcessType = diInstrument.HartProcessType;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            PressureTransmitter device = srcInstrument as PressureTransmitter;
            if (device != null)
            {
                TransmitterType = device.TransmitterType;
                HartProcessType = device.HartProcessType;
            }
        }

        /// <summary>
        /// Fits the output to the transmitter type and the HART value read (see Instrument).
        /// </summary>
        public void ResetOutputInfo()
        {
            ResetOutputInfo(TransmitterType, HartProcessType, OutputRange);
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIPressureTransmitter(this);
        }
    }
}
