/*
 * Concrete temperature instrument, under include tag 205 of DITemperatureInstrument, that adds
 * nothing to the sensor and CJC fields held there. Both filling constructors hand everything to
 * that base, which keeps fixedCjc only when the CJC type is FIX. ConvertToInstrument goes back to
 * the domain TemperatureIndicatorWithSensor.
 */
using System;
using VALBERA.Documenting.Instruments;
using ProtoBuf;
using VALBERA.Documenting.Instruments.Temperature;

using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    public class DITemperatureIndicatorWithSensor : DITemperatureInstrument
    {
        public DITemperatureIndicatorWithSensor()
            : base()
        {
        }

        /// <summary>
        /// Sensor names, wiring and CJC settings are copied from the instrument by
        /// DITemperatureInstrument, not here.
        /// </summary>
        public DITemperatureIndicatorWithSensor(TemperatureIndicatorWithSensor instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// The eight arguments after updateTime are the temperature settings, passed to the base in
        /// the same order.
        /// </summary>
        public DITemperatureIndicatorWithSensor(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
          VALBERA.Documenting.Common.CreationFlag creationFlag, VALBERA.Documenting.Common.InstrumentCategory category,
          DITRange input, DITRange output, VALBERA.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction,
          VALBERA.Documenting.DataInterface.Error.DITError error, VALBERA.Documenting.DataInterface.Base.DITTestInfo testInfo,
          Guid groupID, int resultCount, Search.DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime,
          bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire, String cjcSensorName, String cjcSensorSN)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime,
            isTC, sensorName, sensorSN, cjcType, fixedCjc, wire, cjcSensorName, cjcSensorSN)
        {
        }

        /// <summary>
        /// Overrides the DIInstrument conversion, so a call through a DIInstrument reference yields
        /// the domain indicator type.
        /// </summary>
        public override Instrument ConvertToInstrument()
        {
            return new TemperatureIndicatorWithSensor(this);
        }
    }
}
