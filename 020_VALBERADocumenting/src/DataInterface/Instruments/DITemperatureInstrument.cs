/*
 * Abstract base for temperature instruments that adds eight protobuf fields to DIInstrument: the
 * IsTC flag, the sensor name and SN, the CJC type, a fixed CJC value, the wiring, and the CJC
 * sensor name and SN. Six subclasses are registered under include tags 200 to 205; these may reuse
 * DILoopInstrument's numbers because each base keeps its own list. Both filling constructors set
 * these fields in the same order and copy the fixed CJC value only when the type is FIX.
 */
using System;
using VALBERA.Documenting.Instruments;

using ProtoBuf;

using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;

namespace VALBERA.Documenting.DataInterface.Instruments
{
    [ProtoContract]
    [ProtoInclude(200, typeof(DITemperatureIndicator))]
    [ProtoInclude(201, typeof(DITemperatureTransmitter))]
    [ProtoInclude(202, typeof(DITemperatureSwitch))]
    [ProtoInclude(203, typeof(DITemperatureSwitchWithSensor))]
    [ProtoInclude(204, typeof(DITemperatureTransmitterWithSensor))]
    [ProtoInclude(205, typeof(DITemperatureIndicatorWithSensor))]
    public abstract class DITemperatureInstrument : DIInstrument
    {
        [ProtoMember(1)]
        public bool IsTC
        {
            get { return _isTC; }
            set { _isTC = value; }
        }

        [ProtoMember(2)]
        public string TSensorName
        {
            get { return _tSensorName; }
            set { _tSensorName = value; }
        }
        [ProtoMember(3)]
        public string TSensorSN
        {
            get { return _tSensorSN; }
            set { _tSensorSN = value; }
        }
        [ProtoMember(4)]
        public CJCType CJCType
        {
            get { return _CJCType; }
            set { _CJCType = value; }
        }

        /// <summary>
        /// Meaningful only with CJCType FIX; for other types the constructors leave it at 0.
        /// </summary>
        [ProtoMember(5)]
        public float CjcFixedValue
        {
            get { return _cjcFixedValue; }
            set { _cjcFixedValue = value; }
        }
        [ProtoMember(6)]
        public Wires Wire
        {
            get { return _wire; }
            set { _wire = value; }
        }

        [ProtoMember(7)]
        public string CJCSensorName
        {
            get { return _CJCSensorName; }
            set { _CJCSensorName = value; }
        }

        [ProtoMember(8)]
        public string CJCSensorSN
        {
            get { return _CJCSensorSN; }
            set { _CJCSensorSN = value; }
        }

        private string _tSensorName;
        private string _tSensorSN;
        /// <summary>
        /// These initial values apply to an object made by the parameterless constructor until
        /// fields are set: Wire starts as Wires.TWO, and CJCType starts as the enum's default
        /// value.
        /// </summary>
        private bool _isTC = false;
        private CJCType _CJCType = default(CJCType);
        private float _cjcFixedValue = 0;
        private Wires _wire = Wires.TWO;
        private string _CJCSensorName;
        private string _CJCSensorSN;

        public DITemperatureInstrument()
            : base()
        {
        }


        /// <summary>
        /// Besides the twenty shared values passed to DIInstrument, takes the eight settings from
        /// isTC through cjcSensorSN.
        /// </summary>
        public DITemperatureInstrument(Guid id, string name, string sn, string note, string manufacturer, string owner, string location, string model,
            VALBERA.Documenting.Common.CreationFlag creationFlag, VALBERA.Documenting.Common.InstrumentCategory category,
            DITRange input, DITRange output, VALBERA.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction,
            VALBERA.Documenting.DataInterface.Error.DITError error, VALBERA.Documenting.DataInterface.Base.DITTestInfo testInfo,
            Guid groupID, int resultCount, Search.DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire, String cjcSensorName, String cjcSensorSN)
            : base(id, name, sn, note, manufacturer, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime)
        {
            IsTC = isTC;
            TSensorName = sensorName;
            TSensorSN = sensorSN;
            Wire = wire;
            CJCType = cjcType;
            CJCSensorName = cjcSensorName;
            CJCSensorSN = cjcSensorSN;
            // CJCType must be assigned before this check because the check reads the property.
            // With cjcType FIX and fixedCjc 25, the value becomes 25; with any other type and
            // fixedCjc 25, CjcFixedValue stays 0.
            if (CJCType == Module.ChannelConfigs.CJCType.FIX)
            {
                CjcFixedValue = fixedCjc;
            }
        }

        /// <summary>
        /// Copies the same eight settings from a TemperatureInstrument after the DIInstrument
        /// constructor has run.
        /// </summary>
        public DITemperatureInstrument(TemperatureInstrument instrument)
            : base(instrument)
        {
            IsTC = instrument.IsTC;
            TSensorName = instrument.TSensorName;
            TSensorSN = instrument.TSensorSN;
            Wire = instrument.Wire;
            CJCType = instrument.CJCType;
            CJCSensorName = instrument.CJCSensorName;
            CJCSensorSN = instrument.CJCSensorSN;
            // Same rule as the full constructor: the source CjcFixedValue is dropped unless the
            // type is FIX, even when it is non-zero.
            if (CJCType == Module.ChannelConfigs.CJCType.FIX)
            {
                CjcFixedValue = instrument.CjcFixedValue;
            }
        }
    }
}
