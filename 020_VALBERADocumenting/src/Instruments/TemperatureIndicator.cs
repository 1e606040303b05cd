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
    /// A temperature indicator: it shows the temperature of its sensor input, so its output is
    /// its input range.
    /// </summary>
    public class TemperatureIndicator : TemperatureInstrument
    {
        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.TemperatureIndicator; }
        }

        public TemperatureIndicator(string name, string sn, string note, string manufacturer, string owner, string location,
            string model, CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID, int resultCount,
            TaskFuzzySearchKey searchKey, bool isTC, string sensorName, string sensorSN, bool sensorChecked, CJCType cjcType,
            string cjcSensorName, string cjcSensorSN, float cjcFixedValue, Wires wire)
            : base(name, sn, note, manufacturer, owner, location, model, creationFlag, input, input,
            new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey,
            isTC, sensorName, sensorSN, sensorChecked, cjcType, cjcSensorName, cjcSensorSN, cjcFixedValue, wire)
        {
        }

        public TemperatureIndicator(TemperatureIndicator device, string name, string sn)
            : base(device, name, sn)
        {
        }

        internal TemperatureIndicator(DITemperatureInstrument diInstrument)
            : base(diInstrument)
        {
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DITemperatureIndicator(this);
        }
    }
}
