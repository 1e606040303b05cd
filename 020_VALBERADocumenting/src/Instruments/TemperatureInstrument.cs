using System;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Enums;
using VALBERA.Core.Module;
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

        /// <summary>
        /// The measuring sensor named by TSensorName: a thermocouple by its name (K when unknown),
        /// a resistance sensor from the sensor library by name and serial number, else a built-in
        /// one by name, else a Pt100.
        /// </summary>
        public TemperatureSensor TSensor
        {
            get
            {
                if (IsTC)
                    return TC.GetTCByName(TSensorName) ?? TC.K;
                return FindRTD(TSensorName, TSensorSN);
            }
        }

        /// <summary>
        /// The cold junction's resistance sensor, found as TSensor finds one.
        /// </summary>
        public TemperatureSensor CJCSensor
        {
            get { return FindRTD(CJCSensorName, CJCSensorSN); }
        }

        /// <summary>
        /// The measuring sensor as the run records tell it: its name and serial number.
        /// </summary>
        public string TSensosInfoStr
        {
            get { return string.IsNullOrEmpty(TSensorSN) ? TSensorName : string.Format("{0} ({1})", TSensorName, TSensorSN); }
        }

        private static TemperatureSensor FindRTD(string name, string sn)
        {
            TemperatureSensor sensor = null;
            if (!string.IsNullOrEmpty(name))
            {
                SelreFen.SensorLib.SearchCondition condition = new SelreFen.SensorLib.SearchCondition();
                condition.SearchAll = false;
                condition.IsReadOnlyEnable = true;
                condition.IsReadOnly = false;
                condition.SensorString = name;
                condition.Types.Add(SensorType.RTD);
                foreach (TemperatureSensorInfo info in TableUUTSensor.GetSensorInfo(condition))
                {
                    if (info.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(info.SN, sn, StringComparison.OrdinalIgnoreCase))
                    {
                        TemperatureSensorInfo stored = TableUUTSensor.GetSensor(info.Id);
                        if (stored != null)
                            sensor = SensorInfosMgr.GetSensor(stored);
                        break;
                    }
                }
                if (sensor == null)
                    sensor = RTD.GetRTDByName(name, false);
            }
            return sensor ?? RTD.Pt100_385;
        }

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
