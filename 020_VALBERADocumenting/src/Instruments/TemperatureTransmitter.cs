using System;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Documenting.Instruments
{
    /// <summary>
    /// A temperature transmitter: its sensor input is sent on as an analog, HART or fieldbus
    /// output (TransmitterType); HartProcessType names the HART value that is read.
    /// </summary>
    public class TemperatureTransmitter : TemperatureInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TemperatureTransmitter; }
        }

        public TransmitterType TransmitterType { get; set; }
        public HARTProcessType HartProcessType { get; set; }

        public TemperatureTransmitter(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, bool isTC, string sensorName,
            string sensorSN, bool sensorChecked, CJCType cjcType, string cjcSensorName, string cjcSensorSN, float cjcFixedValue,
            Wires wire, TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, isTC, sensorName, sensorSN, sensorChecked, cjcType, cjcSensorName,
            cjcSensorSN, cjcFixedValue, wire)
        {
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        public TemperatureTransmitter(TemperatureTransmitter device, string name, string sn)
            : base(device, name, sn)
        {
            TransmitterType = device.TransmitterType;
            HartProcessType = device.HartProcessType;
        }

        internal TemperatureTransmitter(DITemperatureInstrument diInstrument, TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(diInstrument)
        {
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            TemperatureTransmitter device = srcInstrument as TemperatureTransmitter;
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
            return new DITemperatureTransmitter(this);
        }
    }

    /// <summary>
    /// A temperature transmitter tested together with its own sensor.
    /// </summary>
    public class TemperatureTransmitterWithSensor : TemperatureTransmitter
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TemperatureTransmitterWithSensor; }
        }

        public TemperatureTransmitterWithSensor(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, bool isTC, string sensorName,
            string sensorSN, bool sensorChecked, CJCType cjcType, string cjcSensorName, string cjcSensorSN, float cjcFixedValue,
            Wires wire, TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey, isTC, sensorName, sensorSN, sensorChecked, cjcType, cjcSensorName,
            cjcSensorSN, cjcFixedValue, wire, transmitterType, hartProcessType)
        {
        }

        public TemperatureTransmitterWithSensor(TemperatureTransmitterWithSensor device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal TemperatureTransmitterWithSensor(DITemperatureTransmitterWithSensor diInstrument)
            : base(diInstrument, diInstrument.TransmitterType, diInstrument.HartProcessType)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DITemperatureTransmitterWithSensor(this);
        }
    }
}
