namespace VALBERA.Module.Base
{
    /// <summary>
    /// None is -1 and the rest count up from 0, so Indication is 0 and CurrentOutput is 7.
    /// Inserting a member renumbers everything after it.
    /// </summary>
    public enum ChannelType
    {
        None = -1,
        Indication,
        Electrical,
        Pressure,
        Temperature,
        ACM,
        Humidity,
        CurrentClamp,
        CurrentOutput,
        // A channel that both sources and measures (the electrical source's channels).
        InputOutput,
        ADCurrent = ACM,
        Electric = Electrical,
        // The temperature module's measure and source channels.
        MChannel = Temperature,
        SourceMeasure = InputOutput,

        // 014's manual step: the channel kinds no channel here reports, from 1400 on; its
        // ElectricMeasure is the electrical source's channel (the step casts it to one).
        PT100 = 1400,
        Voltage,
        Current,
        Resistor,
        VoltageCompensate,
        VoltageSimulate,
        ElectricMeasure = InputOutput,
    }

    public enum FeatureType
    {
        Filtering,
        Stabilize,
        Tare,
        Statistic,
        Scale,
        Step,
        Slope,
        ScaleCorrect,

        // Names the module and UI parts use for the features above: same codes.
        Filter = Filtering,
        FILTER = Filtering,
        FilterCFG = Filtering,
        Stable = Stabilize,
        STABILIZED = Stabilize,
        StabilityDetection = Stabilize,
        TARE = Tare,
        TareCFG = Tare,
        Statistics = Statistic,
        DataStatistics = Statistic,
        DataStatics = Statistic,
        DATA_STATISTICS = Statistic,
        ScaleXfer = Scale,
        ScaleConfig = Scale,
        ChannelScale = Scale,
    }

    /// <summary>
    /// Codes are grouped in blocks of ten with explicit starts (EM 0, PA 10, ES 20, TM 30, TS 40,
    /// PM 50, ACDC 60, Ext 70). Members within a block count up, so EM_HART is 6 and ES_Clock is
    /// 27. Adding a member mid-block shifts the later codes.
    /// </summary>
    public enum FunctionType
    {
        Unknown = -1,
        EM_mA,
        EM_V,
        EM_mV,
        EM_Hz,
        EM_Pulse,
        EM_Switch,
        EM_HART,
        PA = 10,
        FF,
        ES_mA = 20,
        ES_V,
        ES_Hz,
        ES_Pulse,
        ES_mV,
        ES_V_L,
        ES_V_H,
        ES_Clock,
        TM_TC = 30,
        TM_RTD,
        TS_TC = 40,
        TS_RTD,
        PM_ExtA = 50,
        PM_ExtAS,
        PM_ExtB,
        PM_ExtBS,
        PM_ATM,
        PM_Diff,
        PM_DiffS,
        ACDC_Volt = 60,
        /// <summary>
        /// This block runs past 79 without a new anchor: PM_ExtSelmetraA is 76 and ExtFieldbus is 78.
        /// </summary>
        Ext_CO_A = 70,
        Ext_CO_B,
        Ext_CC_A,
        Ext_CC_B,
        HM_ExtA,
        HM_ExtB,
        PM_ExtSelmetraA,
        PM_ExtSelmetraB,
        ExtFieldbus,
        // Functions added after ExtFieldbus continue from 79, so no earlier code moves.
        EM_Ohm,
        EM_PulseMeasure,
        ES_mAMeasure,
        ES_VMeasure,
        ES_Ohm,
        TM_Temperature,
        TS_TemperatureCompact,
        TS_VAuxI,
        TS_UmATC_I,
        TS_UmATD_I,
        TS_TC_I,
        Ext_CO_4mA,
        Ext_CO_420mA,
        Ext_FF_H1,
        Ext_CC_250,
        Ext_CC_1k,
        PM_PPCH2,
        PM_CPCH2,
        PM_Typical,
        PM_BaP,
        PM_EXP,
        PM_Gauge,
        ACDC_Current,
        // Functions the item menus name that no module here carries: the communicator's
        // calibrate, simulate and channel-config entries with their detail pages, the
        // differential pressure from the two external modules, the diff module's gauge reading.
        MCalibrate,
        MCalDetail,
        MSimulate,
        MSimDetail,
        MChannelConfig,
        MChannelConfigDetail,
        DpSimulate,
        MCurrentDPOut,
        EPMDIFFGauge,
        // The settings dispatcher's functions that no code above means: the electric V/I-to-pulse
        // item, the ES2 voltage unit range, the second TC/RTD variant, and the pressure items
        // of the other module builds.
        EMVU,
        ES2VUnitRange,
        Thermocouple_A,
        RTD_A,
        PressureE2,
        DifferentialPressureM,
        DifferentialPressureE2,
        EPPressureA,
        EPPressureM,
        EPPressureE2,

        // Names the module parts use: the codes above.
        None = Unknown,
        NONE = Unknown,
        Null = Unknown,
        Invalid = Unknown,
        GaugePressure = PM_Gauge,
        SCurrent = ES_mA,
        mA = EM_mA,
        ElectircM_ElectircIn_mA = EM_mA,
        ElectircM_ElectircIn_V = EM_V,
        mV = EM_mV,
        Frequency = EM_Hz,
        Pulse = EM_Pulse,
        HART = EM_HART,
        EMHART = EM_HART,
        Switch = EM_Switch,
        EMS = EM_Switch,
        Measurement__Ohm = EM_Ohm,
        Measurement__Pulse = EM_PulseMeasure,
        Measurement__mA = ES_mAMeasure,
        Measuure__V = ES_VMeasure,
        Source__mA = ES_mA,
        Source__V = ES_V,
        ESV = ES_V,
        ESmA = ES_mA,
        ESFrequency = ES_Hz,
        Source__Pulse = ES_Pulse,
        ESPulse = ES_Pulse,
        Input_mV = ES_mV,
        Input_V = ES_V_L,
        Clock = ES_Clock,
        ESClock = ES_Clock,
        Source__Ohm = ES_Ohm,
        TC = TM_TC,
        TC_Measure = TM_TC,
        RTD_Measure = TM_RTD,
        TC_Source = TS_TC,
        RTD_Source = TS_RTD,
        Temperature = TM_Temperature,
        Temperature_Compact = TS_TemperatureCompact,
        VAuxI = TS_VAuxI,
        UmATC_I = TS_UmATC_I,
        UmATD_I = TS_UmATD_I,
        Temperature_TC_I = TS_TC_I,
        EPMA = PM_ExtA,
        EPMB = PM_ExtB,
        EPMDIFF = PM_Diff,
        BMP_1 = PM_ATM,
        Pressure_PPCH2 = PM_PPCH2,
        Pressure_CPCH2 = PM_CPCH2,
        Pressure_Typical = PM_Typical,
        BaP = PM_BaP,
        EXP = PM_EXP,
        PM = PM_Gauge,
        ADCurrentIn = ACDC_Current,
        Out4mA = Ext_CO_4mA,
        Out420mA = Ext_CO_420mA,
        FF_H1 = Ext_FF_H1,
        Fieldbus_FF = Ext_FF_H1,
        CurrentClamp250 = Ext_CC_250,
        CurrentClamp1k = Ext_CC_1k,
        // Names the channel manager uses: the port each one loads (ExtPA/ExtPB/ExtDiff, ExtCCA/B,
        // ExtCOA/B, the barometer, the AD current module) and the source clock.
        ExternalPressureMeasureA = PM_ExtA,
        ExternalPressureSourceA = PM_ExtAS,
        ExternalPressureMeasureB = PM_ExtB,
        ExternalPressureSourceB = PM_ExtBS,
        ExternalDifferentialPressureMeasure = PM_Diff,
        ExternalDifferentialPressureSource = PM_DiffS,
        InternalBarometricMeasure = PM_ATM,
        ADCurrentMeasure = ACDC_Current,
        ExternalCurrentSourceA = Ext_CC_A,
        ExternalCurrentSourceB = Ext_CC_B,
        ExternalCurrentSourceDATAA = Ext_CO_A,
        ExternalCurrentSourceDATAB = Ext_CO_B,
        ClockOn = ES_Clock,
        ACM = ACDC_Current,
        PressureChannelExtA = PM_ExtA,
        PressureChannelExtB = PM_ExtB,
        ClampCurrentChannelExtA = Ext_CC_A,
        ClampCurrentChannelExtB = Ext_CC_B,
        OutputCurrentChannelExtA = Ext_CO_A,
        OutputCurrentChannelExtB = Ext_CO_B,
        EPMGaugeA = PM_ExtA,
        EPMGaugeB = PM_ExtB,
        // ucMeasure's electric measure group: current, low and high voltage, and the two
        // counting items.
        EMCR = EM_mA,
        EMVL = EM_mV,
        EMVH = EM_V,
        EMVAL = EM_Hz,
        EMVAH = EM_Pulse,
        // The temperature module's TC and RTD items as the item menus name them: a measure type
        // greys its source counterpart and the other way round.
        TM = TM_TC,
        TM_2W = TM_RTD,
        TCSimulate = TM_TC,
        RTDSimulate = TM_RTD,
        MCurrentTCOut = TM_TC,
        MCurrentRTDOut = TM_RTD,
        TCIn = TS_TC,
        RTDIn = TS_RTD,
        ExternalPressureBusA = PA,
        ExternalDATAPressureMeasureA = FF_H1,
        TemperatureMeasureElectric = TM_TC,
        TemperatureMeasureExtConnect = TM_RTD,
        TemperatureSourceElectric = TS_TC,
        TemperatureSourceExtConnect = TS_RTD,
        // The channel manager's names for the electric codes, mapped by its own use of them: its
        // HART mode measures on ElectricMeasureResistance, its switch channel is
        // ElectricMeasureThermalResistance3Wire, ElectricSourceCurrent is the current source,
        // and its range checks run from ElectricMeasureVoltage up to ElectricMeasureResistance
        // (every measure item) and from ElectricSourceCurrent up to
        // ElectricSourceThermalResistance4Wire (every source item but the clock).
        ElectricMeasureVoltage = EM_mA,
        ElectricMeasureThermalResistance = EM_V,
        ElectricMeasureThermalResistance4Wire = EM_mV,
        ElectricMeasureCurrent = EM_Hz,
        ElectricMeasureThermocouple = EM_Pulse,
        ElectricMeasureThermalResistance3Wire = EM_Switch,
        ElectricMeasureResistance = EM_HART,
        ElectricSourceCurrent = ES_mA,
        ElectricSourceThermalResistance = ES_V,
        ElectricSourceThermalResistance3Wire = ES_Hz,
        ElectricSourceResistance = ES_Pulse,
        ElectricSourceVoltage = ES_mV,
        ElectricSourceThermalResistance4Wire = ES_V_L,
        ElectricSourceThermocouple = ES_V_H,
        // The settings dispatcher's names: the dialog each one opens tells the function.
        Voltage = EM_V,
        Current = EM_mA,
        Resistance = EM_Ohm,
        EMPulse = EM_Pulse,
        ESVoltageRange = ES_V,
        ESCurrentRange = ES_mA,
        Thermocouple = TM_TC,
        RTD = TM_RTD,
        PressureA = PM_ExtA,
        PressureM = PM_Gauge,
        DifferentialPressure = PM_Diff,
        // 054 DataLogger's channel names, by the module its GlobalUtil reads each from: the seven
        // electric measure functions (ChV voltage, ChIV millivolt, ChIC current, ChIF frequency,
        // then ChOC, ChOF, ChOV for pulse, switch and HART), the thermocouple measure (TcT1);
        // PA1/PA2 and PB1/PB2 the measure and source of port A and B, DPA1/DPB1 the differential
        // measure and source, BPA2R the barometer, ExDCurrent the AD current input. RTD1, which it
        // reads with the thermocouple measure, and RTD2 are 014's (below). T1..T4 and TcT2,
        // the older logger's four temperature inputs and second thermocouple, have no module here.
        ChV = EM_V,
        ChIV = EM_mV,
        ChIC = EM_mA,
        ChIF = EM_Hz,
        ChOC = EM_Pulse,
        ChOF = EM_Switch,
        ChOV = EM_HART,
        TcT1 = TM_TC,
        PA1 = PM_ExtA,
        PA2 = PM_ExtAS,
        PB1 = PM_ExtB,
        PB2 = PM_ExtBS,
        DPA1 = PM_Diff,
        DPB1 = PM_DiffS,
        BPA2R = PM_ATM,
        ExDCurrent = ACDC_Current,
        T1 = 5400,
        T2,
        T3,
        T4,
        TcT2,
        // 013 Airtightness's names: the two manifold pressures on ports A and B, the room and hot
        // box temperatures (the two temperature measure functions, TC then RTD), the fan's
        // differential pressure and the pressure module; the external pressure, gas and heater
        // functions of the other product have no module here.
        EXT_Manifold_A = PM_ExtA,
        EXT_Manifold_B = PM_ExtB,
        T_Room = TM_TC,
        T_HotBox = TM_RTD,
        P_Fan = PM_Diff,
        PRESSURE = PM_Gauge,
        EXTPRESSURE = 1300,
        GAS,
        HEATER,

        // 015 Task's run forms, by the module dictionary they index and the signal: the
        // electrical measure module reads the instrument's output (mA, V, the HART channel, the
        // switch), the electrical source feeds its input (mA, the 0~15 V channel on ES and ES2
        // alike, mV, Hz), the temperature module measures (M) or simulates (S) a TC or an RTD.
        ACmA = EM_mA,
        AMADC = EM_mA,
        SimulationmA = EM_mA,
        ACV = EM_V,
        VDC = EM_V,
        SimulationV = EM_V,
        AO = EM_HART,
        HARTCurrent = EM_HART,
        DualLoopTransmitter = EM_HART,
        ElectricityM_Switch = EM_Switch,
        DCI = ES_mA,
        ES_mAInput = ES_mA,
        MeasurementoMAIn = ES_mA,
        ES_VInput = ES_V,
        ES2_VOutput_Api = ES_V,
        ES2V = ES_V,
        MeasurementVIn = ES_V,
        MeasurementVESIn = ES_V,
        ESmV = ES_mV,
        ES_mVInput = ES_mV,
        MeasurementmVIn = ES_mV,
        ES_Frequency = ES_Hz,
        TemperatureM_T = TM_TC,
        TemperatureM_RTD = TM_RTD,
        Transmit_TC = TS_TC,
        Transmit_RTD = TS_RTD,

        // 014 MultiChannelController: the other product's channels that no module here carries
        // (its measure module's pressure channels P* and Pd*, its source module's Ps* and Pds*,
        // the second RTD and TC, the thermistor and transfer-standard probes, a current output,
        // the temperature page's Pv* items, the source page's GV/GA/W_Multi, the power meter's
        // Power/ACSource, the barometric correction, the multi-channel controller and its
        // Modbus meter), from 1400 on.
        P1绝压_1 = 1400,
        P2表压_1,
        P3表压_2_N1,
        P4_高快率表压_N1,
        Pd1压差_1,
        Pd2压差_2_N1,
        Pd3大压差_N1,
        Ps1绝压,
        Ps2表压,
        Ps3表压_N1,
        Ps4_高快率_N1,
        Pds1压差,
        Pds2压差_N1,
        Pds3大压差_N1,
        RTD2,
        RTD2_高快率,
        TC2,
        THERMIS,
        XFER温度,
        XFER2,
        电流输出,
        PvT,
        PvT_PLUS,
        PvTemp,
        PvTemp_PLUS,
        GV,
        GA,
        W_Multi,
        Power,
        ACSource,
        AtmosphereCorrection,
        MultChannelController,
        MultiChannelControllerN,
        Modbus,
        // 014's names for functions that are here, as its GlobalUtil switch reads them back from
        // the modules: the measure module's current (电流), the first RTD of the temperature
        // measure side and the first TC of its source side, the external modules on ports A/B
        // (Pma/Pmb gauge, Pmc differential, Pmco current outputs, CC current clamps), the
        // barometer (EXT大气压); and the sync clock the multi-channel manager records by.
        电流 = EM_mA,
        RTD1 = TM_RTD,
        TC1 = TS_TC,
        Pma3表压N2 = PM_ExtA,
        Pmb3表压N2 = PM_ExtB,
        Pmc压差 = PM_Diff,
        Pmco = Ext_CO_A,
        PmcoN2 = Ext_CO_B,
        CCA = Ext_CC_A,
        CCB = Ext_CC_B,
        EXT大气压 = PM_ATM,
        EXT同步时钟 = ES_Clock,

        // 056 AnologTransmitter's names, by the channel each one picks from the module
        // dictionaries and the unit that picks it: measure mA, V, mV and the fourth measure
        // channel (frequency); source mA, V, the ES2's V (its other voltage channel), mV and
        // frequency; TC and RTD measure and source; pressure module A (PressureConfigurable),
        // the differential module (PressureDP) and module B (ElectricSUB_D). ElectricSUV, an
        // electric source item no module here has, takes a value of its own.
        ElectricSUV = 1450,
        ElectricM = EM_mA,
        ElectricMN = EM_V,
        ElectricMUN = EM_mV,
        ElectricNegative = EM_Hz,
        ElectricSM = ES_mA,
        ElectricSN = ES_V,
        ElectricSRV = ES_V_L,
        ElectricSUN = ES_mV,
        ElectricSR = ES_Hz,
        ElectricMUT_STemperature = TM_TC,
        ElectricSUT_STemperature = TS_TC,
        ElectricMUT_RTD = TM_RTD,
        ElectricSUT_RTD = TS_RTD,
        PressureConfigurable = PM_ExtA,
        PressureDP = PM_Diff,
        ElectricSUB_D = PM_ExtB,

        // The remote commands' function names (058 SCPI), sent as text (ToString()): each keeps a
        // code of its own, from 200, so it comes back as written; FunctionTypes.Meaning gives the
        // function each one loads, FunctionTypes.RemoteName the name a loaded function answers to.
        ElectricS_I = 200,
        ElectricS_R,
        ElectricS_V,
        ElectricS_WR,
        ElectricS_FRQ_V,
        ElectricS_FRQ_L,
        ElectricS_Pulse,
        ElectricS_IR,
        ElectricS_IR_Trigger,
        ElectricS_IWR,
        ElectricS_IWR_Trigger,
        ElectricS_VWR,
        ElectricS_VWR_Trigger,
        CurrentOutput_420mIn,
        CurrentOutput_420mAcc,
        TemperatureS_RTD,
        TemperatureS_TC,
        ES_Percent,
        ES_CTOut_HartCurrentOut,
        ES_Diod_Test,
        Diode_Test,
        Continuity_Test,
        EM_Voltage,
        ES_Current,
        ES_Voltage,
        ES_Voltage_L,
        ES_Voltage_H,
        ElectricESVT,
        ElectricESFM,
        ElectricExternalMoudle,
        ElectricExternalMoudleV2,
        ElectricCurrentMeasure,
        MA_Output,
        MA_Simulate,
        MA_24V_Loop,
        V_Output,
        MV_Output,
        Ohm_Simulate,
        Loop_Test,
        RTD_Simulate,
        TC_Simulate,
        HART_M_Loop,
        FF_Linking_Device,
        FF_Power,
        FF_Linking_Device_12,
        FF_Linking_Device_31,

        // 032 ucTMeasureItemsMenu: the temperature module's two measure channels, in its menu's
        // order (the keys of Temperature.MChannelDic).
        T_Measure1 = TC_Measure,
        T_Measure2 = RTD_Measure,

        // 033's calibration screens (item lists, date list, history and wiring-picture switches).
        // A three-phase power meter's items and another temperature module's items: no module
        // here carries them, so they take values of their own (EPPressureE2 + 1 on).
        ElectricMRativeVoltageA = EPPressureE2 + 1,
        ElectricMRativeCurentA,
        ElectricMRativeVoltageB,
        ElectricMRativeCurentB,
        ElectricMRativeVoltageC,
        ElectricMRativeCurentC,
        ElectricMFrequency,
        ElectricMRativeReGulersa,
        ElectricMRativeReGulersb,
        ElectricMRativeReGulerSc,
        ElectricMRativeReGulerSo,
        ElectricMRativeReGulerSe,
        ElectricMRativeReGulerSf,
        ElectricMRativeReACCURIENCY,
        ElectricMRativeReRegularv,
        TemperatureResistance,
        TemperatureAD,
        TemperatureAD_8,
        TemperatureAD_4,
        // The EM items the calibration lists offer, in the same order in its three places
        // (item list, date list, history switch: Voltage/AI/U, Current/AO/I, Resistance/Vout/R,
        // NTC/Preferece/M). Reading chosen: this EM module has no resistance or NTC input, so
        // the last two are its other two calibrated ranges, mV and Hz (the history switch's
        // error limits, 10 % of each range: 3 V, 3 mA, 30 mV, 5000 Hz, and its floor of 0 for M).
        Function_Voltage = EM_V,
        Function_Current = EM_mA,
        Function_Resistance = EM_mV,
        FunctionEx_NTC = EM_Hz,
        EM_AI = EM_V,
        EM_AO = EM_mA,
        EM_Vout = EM_mV,
        EM_Preferece = EM_Hz,
        ElectricUValue = EM_V,
        ElectricIValue = EM_mA,
        ElectricRValue = EM_mV,
        ElectricMValue = EM_Hz,
        // The ES items, by the same rule: ES2 lists V range 1 (loaded in mV), 2 and 3 (in V),
        // pulse and frequency, the first ES pulse, duty (the frequency output's duty cycle) and
        // frequency; the date list names the same items in the same order (DI_Pulse, DI_Freq,
        // ESOther, Loop24, HzOut; Loop24, Panel24, HzOut) and the history switch in its order
        // (Rated, UP, UN, IP, IN, then Trigger for the mA output, which no list offers).
        Function_V_Range1 = ES_mV,
        Function_V_Range2 = ES_V_L,
        Function_V_Range3 = ES_V,
        Function_PulseOut = ES_Pulse,
        Function_FreqOut = ES_Hz,
        Function_DutyOut = ES_Hz,
        DI_Pulse = ES_mV,
        DI_Freq = ES_V_L,
        ESOther = ES_V,
        Loop24 = ES_Pulse,
        Panel24 = ES_Hz,
        HzOut = ES_Hz,
        ElectricRated = ES_mV,
        ElectricUPValue = ES_V_L,
        ElectricUNValue = ES_V,
        ElectricIPValue = ES_Pulse,
        ElectricINValue = ES_Hz,
        ElectricTriggerValue = ES_mA,
        // The temperature items: CJC/mV is the TC channel, 400 (and 4K) the RTD channel; Value
        // the TC item in mV, Raw the RTD item in ohm (its floor of 0).
        TemperatureMeasureCJC = TM_TC,
        TemperatureMeasure400 = TM_RTD,
        TemperatureSourceCJC = TS_TC,
        TemperatureSource400 = TS_RTD,
        TemperatureValue = TM_TC,
        TemperatureRaw = TM_RTD,
        TemperatureSourceValue = TS_TC,
        TemperatureSourceRaw = TS_RTD,
        // The AC/DC module's one channel, loaded for its DC, AC, AC2 and frequency calibrations.
        ADCurrent = ACDC_Current,
        ACCurrent = ACDC_Current,
        ACM_Current_Hz = ACDC_Current,
        ACMeasurement = ACDC_Current,
        ACMetering = ACDC_Current,
        ACMoudleValue = ACDC_Current,

        // 039's temperature item menus (the HART screens'): the temperature module's two measure
        // channels as TemperatureM and TemperatureS, its two source channels as T and n, each in
        // the module's order (TC, then RTD).
        TemperatureM = TM_TC,
        TemperatureS = TM_RTD,
        T = TS_TC,
        n = TS_RTD,
    }

    /// <summary>
    /// The function of this program that a name of its own means (FunctionType's remote command
    /// block): the channel manager loads that one. The current, voltage, millivolt, resistance,
    /// frequency and pulse sources are the electrical source's (ES_mA, ES_V, ES_mV, ES_Ohm,
    /// ES_Hz, ES_Pulse; ElectricESVT and ElectricESFM are read as its pulse and frequency
    /// channels), the RTD and TC sources the temperature module's, EM_Voltage the measure
    /// module's voltage. A name with no function here (the trigger, loop, test, fieldbus and
    /// external module names) means itself, and nothing loads it.
    /// </summary>
    public static class FunctionTypes
    {
        private static readonly System.Collections.Generic.Dictionary<FunctionType, FunctionType> meanings =
            new System.Collections.Generic.Dictionary<FunctionType, FunctionType>
            {
                { FunctionType.ElectricS_I, FunctionType.ES_mA },
                { FunctionType.ES_Current, FunctionType.ES_mA },
                { FunctionType.MA_Output, FunctionType.ES_mA },
                { FunctionType.ElectricS_V, FunctionType.ES_V },
                { FunctionType.ES_Voltage, FunctionType.ES_V },
                { FunctionType.V_Output, FunctionType.ES_V },
                { FunctionType.MV_Output, FunctionType.ES_mV },
                { FunctionType.ES_Voltage_L, FunctionType.ES_V_L },
                { FunctionType.ES_Voltage_H, FunctionType.ES_V_H },
                { FunctionType.ElectricS_R, FunctionType.ES_Ohm },
                { FunctionType.Ohm_Simulate, FunctionType.ES_Ohm },
                { FunctionType.ElectricS_FRQ_V, FunctionType.ES_Hz },
                { FunctionType.ElectricS_FRQ_L, FunctionType.ES_Hz },
                { FunctionType.ElectricESFM, FunctionType.ES_Hz },
                { FunctionType.ElectricS_Pulse, FunctionType.ES_Pulse },
                { FunctionType.ElectricESVT, FunctionType.ES_Pulse },
                { FunctionType.TemperatureS_RTD, FunctionType.TS_RTD },
                { FunctionType.RTD_Simulate, FunctionType.TS_RTD },
                { FunctionType.TemperatureS_TC, FunctionType.TS_TC },
                { FunctionType.TC_Simulate, FunctionType.TS_TC },
                { FunctionType.EM_Voltage, FunctionType.EM_V },
            };

        public static FunctionType Meaning(FunctionType type)
        {
            FunctionType meaning;
            return meanings.TryGetValue(type, out meaning) ? meaning : type;
        }

        /// <summary>
        /// Meaning read backwards: the remote name of a function of this program, the first name
        /// of the remote command block that means it (the names CALibrator:OUTPut:FUNCtion loads
        /// come first there), so ES_V is ElectricS_V; a function no name means is its own name.
        /// </summary>
        public static FunctionType RemoteName(FunctionType type)
        {
            FunctionType name = type;
            foreach (var meaning in meanings)
            {
                if (meaning.Value == type && (name == type || meaning.Key < name))
                    name = meaning.Key;
            }
            return name;
        }

        /// <summary>
        /// FunctionType's codes up to ExtFieldbus by the name declared first for each in the enum.
        /// </summary>
        private static readonly string[] firstNames =
            {
                "Unknown", "EM_mA", "EM_V", "EM_mV", "EM_Hz", "EM_Pulse", "EM_Switch", "EM_HART", "PA", "FF",
                "ES_mA", "ES_V", "ES_Hz", "ES_Pulse", "ES_mV", "ES_V_L", "ES_V_H", "ES_Clock", "TM_TC", "TM_RTD",
                "TS_TC", "TS_RTD", "PM_ExtA", "PM_ExtAS", "PM_ExtB", "PM_ExtBS", "PM_ATM", "PM_Diff", "PM_DiffS",
                "ACDC_Volt", "Ext_CO_A", "Ext_CO_B", "Ext_CC_A", "Ext_CC_B", "HM_ExtA", "HM_ExtB",
                "PM_ExtSelmetraA", "PM_ExtSelmetraB", "ExtFieldbus",
            };

        /// <summary>
        /// The name declared first for a code (ToString() prints any name that shares it), so
        /// ES_V is ES_V, not ES2V; a code after ExtFieldbus, its ToString().
        /// </summary>
        public static string FirstName(FunctionType type)
        {
            foreach (string name in firstNames)
            {
                if ((FunctionType)System.Enum.Parse(typeof(FunctionType), name) == type)
                    return name;
            }
            return type.ToString();
        }
    }
}
