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
    /// An instrument that measures temperature with a thermocouple (IsTC) or a resistance
    /// sensor: the sensor by name and serial number, the cold junction compensation (a fixed
    /// value is kept only with CJCType.Fixed) and the wiring.
    /// </summary>
    public abstract class TemperatureInstrument : Instrument
    {
        public bool IsTC { get; set; }
        public string TSensorName { get; set; }
        public string TSensorSN { get; set; }
        public CJCType CJCType { get; set; }
        public float CjcFixedValue { get; set; }
        public Wires Wire { get; set; }
        public string CJCSensorName { get; set; }
        public string CJCSensorSN { get; set; }

        /// <param name="sensorChecked">Given as false by every caller; the record has no field for
        /// it, so it is not kept.</param>
        protected TemperatureInstrument(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TRange output, TXferFunction xferFunction, TError error,
            TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey,
            bool isTC, string sensorName, string sensorSN, bool sensorChecked, CJCType cjcType, string cjcSensorName, string cjcSensorSN,
            float cjcFixedValue, Wires wire)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, output, xferFunction, error,
            testInfo, groupID, resultCount, searchKey)
        {
            IsTC = isTC;
            TSensorName = sensorName;
            TSensorSN = sensorSN;
            CJCType = cjcType;
            CJCSensorName = cjcSensorName;
            CJCSensorSN = cjcSensorSN;
            CjcFixedValue = cjcType == CJCType.Fixed ? cjcFixedValue : 0;
            Wire = wire;
        }

        protected TemperatureInstrument(TemperatureInstrument device, string name, string sn)
            : base(device, name, sn)
        {
            CopyTemperature(device);
        }

        protected TemperatureInstrument(DITemperatureInstrument diInstrument)
            : base(diInstrument)
        {
            IsTC = diInstrument.IsTC;
            TSensorName = diInstrument.TSensorName;
            TSensorSN = diInstrument.TSensorSN;
            CJCType = diInstrument.CJCType;
            CjcFixedValue = diInstrument.CjcFixedValue;
            Wire = diInstrument.Wire;
            CJCSensorName = diInstrument.CJCSensorName;
            CJCSensorSN = diInstrument.CJCSensorSN;
        }

        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);
            TemperatureInstrument device = srcInstrument as TemperatureInstrument;
            if (device != null)
                CopyTemperature(device);
        }

        private void CopyTemperature(TemperatureInstrument device)
        {
            IsTC = device.IsTC;
            TSensorName = device.TSensorName;
            TSensorSN = device.TSensorSN;
            CJCType = device.CJCType;
            CjcFixedValue = device.CjcFixedValue;
            Wire = device.Wire;
            CJCSensorName = device.CJCSensorName;
            CJCSensorSN = device.CJCSensorSN;
        }
    }
}
