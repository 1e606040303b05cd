using System;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Instruments.Temperature
{
    /// <summary>
    /// A temperature indicator tested together with its own sensor.
    /// </summary>
    public class TemperatureIndicatorWithSensor : TemperatureIndicator
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TemperatureIndicatorWithSensor; }
        }

        public TemperatureIndicatorWithSensor(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, bool isTC, string sensorName, string sensorSN, bool sensorChecked, CJCType cjcType,
            string cjcSensorName, string cjcSensorSN, float cjcFixedValue, Wires wire)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, error, testInfo, groupID, resultCount,
            searchKey, isTC, sensorName, sensorSN, sensorChecked, cjcType, cjcSensorName, cjcSensorSN, cjcFixedValue, wire)
        {
        }

        public TemperatureIndicatorWithSensor(TemperatureIndicatorWithSensor device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal TemperatureIndicatorWithSensor(DITemperatureIndicatorWithSensor diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DITemperatureIndicatorWithSensor(this);
        }
    }
}
