using VALBERA.Documenting.Instruments;

namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Numbers are grouped by family: pressure from 1, loop from 10, temperature from 20, flow from
    /// 30, valve at 40.
    /// </summary>
    public enum InstrumentCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = 0,

        #region  仪表
        /// <summary>
        /// 模拟压力表
        /// </summary>
        PressureDialGauge = 1,
        /// <summary>
        /// 数字压力表
        /// </summary>
        PressureDigitalGauge = 2,
        /// <summary>
        /// 压力变送器
        /// </summary>
        PressureTransmitter = 3,
        /// <summary>
        /// 压力开关
        /// </summary>
        PressureSwitch = 4,
        /// <summary>
        /// I/P 转换器
        /// </summary>
        IPConverter = 5,
        /// <summary>
        /// 压力传感器
        /// </summary>
        PressureSensor = 6,
        /// <summary>
        /// 显示表
        /// </summary>
        LoopDisplayer = 10,
        /// <summary>
        /// 隔离器
        /// </summary>
        SignalIsolator = 11,
        /// <summary>
        /// 回路发生器
        /// </summary>
        LoopTransmitter = 12,
        /// <summary>
        /// 接点开关
        /// </summary>
        LimitSwitch = 13,
        /// <summary>
        /// 温度指示表
        /// </summary>
        TemperatureIndicator = 20,
        /// <summary>
        /// 温度变送器
        /// </summary>
        TemperatureTransmitter = 21,
        /// <summary>
        /// 温度开关
        /// </summary>
        TemperatureSwitch = 22,
        /// <summary>
        /// 温度开关（带传感器）
        /// </summary>
        TemperatureSwitchWithSensor = 23,
        /// <summary>
        /// 温度变送器（带传感器）
        /// </summary>
        TemperatureTransmitterWithSensor = 24,
        /// <summary>
        /// 温度指示表（带传感器）
        /// </summary>
        TemperatureIndicatorWithSensor = 25,

        /// <summary>
        /// 流量计
        /// </summary>
        DPFlowmeter = 30,
        /// <summary>
        /// Flow devices continue the 30 block; add new ones in this range.
        /// </summary>
        InstantaneousFlowmeter = 31, // 瞬时流量计
        FlowIntegrator = 32, // 流量累积器
        VortexFlowmeter = 33, // 旋涡流量计
        TurbineFlowmeter = 34,

        /// <summary>
        /// 阀门定位器
        /// </summary>
        ValveOpeningMeter = 40,
        #endregion

        /// <summary>
        /// 仪表组
        /// </summary>
        Group = 100,
        /// <summary>
        /// The task lists' name for a folder: the same value as Group.
        /// </summary>
        C_Folder = Group,

        #region Other names the task screens use for the same instruments
        PRESSURE_DIAL_GAUGE = PressureDialGauge,
        PRESSURE_DIGITAL_GAUGE = PressureDigitalGauge,
        PRESSURE_TRANSMITTER = PressureTransmitter,
        PRESSURE_SWITCH = PressureSwitch,
        IP_CONVERTER = IPConverter,
        PRESSURE_FIELDBUS_SENSOR = PressureSensor,
        TEMPERATURE_INDICATOR = TemperatureIndicator,
        TEMPERATURE_SWITCH = TemperatureSwitch,
        TEMPERATURE_TRANSMITTER = TemperatureTransmitter,
        TEMPERATURE_SWITCH_WITH_SENSOR = TemperatureSwitchWithSensor,
        TEMPERATURE_TRANSMITTER_WITH_SENSOR = TemperatureTransmitterWithSensor,
        TEMPERATURE_INDICATOR_WITH_SENSOR = TemperatureIndicatorWithSensor,
        LOOP_DISPLAYER = LoopDisplayer,
        LOOP_TRANSMITTER = LoopTransmitter,
        LIMIT_SWITCH = LimitSwitch,
        SIGNAL_ISOLATOR = SignalIsolator,
        FLOW_TOTALIZER = FlowIntegrator,
        DP_FLOWMETER = DPFlowmeter,
        INSTANT_FLOWMETER = InstantaneousFlowmeter,
        TURBINE_FLOWMETER = TurbineFlowmeter,
        VALVE_OPENING = ValveOpeningMeter,
        DialGauge = PressureDialGauge,
        Digital = PressureDigitalGauge,
        LoopIndicator = LoopDisplayer,
        LoopLimitSwitch = LimitSwitch,
        DP_Flowmeter = DPFlowmeter,
        IF = InstantaneousFlowmeter,
        ValveOpening = ValveOpeningMeter,
        ValveGauge = ValveOpeningMeter,
        #endregion

        #region 015 Task: names of its own
        /// <summary>
        /// A differential pressure gauge: no task kind here is one, so the run form's check for it
        /// never holds.
        /// </summary>
        DifferentialPressureGauge = 7,
        /// <summary>
        /// A list entry that is neither a folder nor a task; the search results pass it over.
        /// </summary>
        Virtual = 101,
        /// <summary>
        /// Names that only name a settings file (the category's name is the file's name), so
        /// each keeps a number of its own: the gauges' run settings and the digital gauge's
        /// creation settings, the transmitters', temperature instruments', I/P converter's,
        /// flow integrator's and switches' settings.
        /// </summary>
        PressureGauge = 200,
        Transmitter = 201,
        Temperature = 202,
        TIndicator = 203,
        Isolator = 204,
        DPF = 205,
        Switch = 206,
        /// <summary>
        /// The search settings' "every category" (the category filter is then off).
        /// </summary>
        All = Unkown,
        #endregion
    }
}
