using SelreFen.Application.Core;
using VALBERA.Module.Base;

namespace VALBERA.Module.Common
{
    #region CommonEnum

    /// <summary>
    /// Curve shapes take values from zero upward; Switch and Formula sit at 16 and 32, apart from
    /// them.
    /// </summary>
    public enum XferFunType
    {
        /// <summary>
        /// Each description is a text key looked up for display.
        /// </summary>
        [EnumDescription("Scale_Linear")] Linear = 0,
        [EnumDescription("Scale_SquareRoot")] SquareRoot,
        [EnumDescription("Scale_Square")] Square,
        [EnumDescription("Scale_Pow3SquareRoot")] Pow3SquareRoot,
        [EnumDescription("Scale_Pow5SquareRoot")] Pow5SquareRoot,
        [EnumDescription("Scale_Switch")] Switch = 16,
        [EnumDescription("Scale_Formula")] Formula = 32,

        // Names the scale setting form uses: same codes.
        XFER_FUN_LINEAR = Linear,
        XFER_FUN_SQUARED = Square,
        XFER_FUN_EXTRACT_SQUARED = SquareRoot,

        // Names the task forms use, whose option lists follow this order (Linear 0,
        // SquareRoot 1, Square 2).
        LINEAR = Linear,
        Standard = Linear,
        Squareroot = SquareRoot,
        Square_Root = SquareRoot,
        Anti_SquareRoot = Square,

        // 015 Task's creation forms: their option lists are cast by index (Linear 0, SquareRoot
        // 1, the third option 2).
        Lin = Linear,
        direct = Linear,
        LINEAR_A_AN = Linear,
        LinearInt = Linear,
        Sqrt = SquareRoot,
        Sqrt32 = Square,
        SquareRoot32 = Square,
        SqrtX3 = Square,
        PowSeries = Square,
        Flow = Square,
    }

    /// <summary>
    /// for output activating
    /// </summary>
    public enum StepMode
    {
        /// <summary>
        /// Selects how an automatic step size is defined.
        /// </summary>
        [EnumDescription("StepMode_Point")] Point = 0,
        [EnumDescription("StepMode_Percent")] Percent = 1,
        [EnumDescription("StepMode_Value")] Value = 2,
        [EnumDescription("StepMode_Custom")] Custom = 3,
        CustomPoint = Custom,

        // Names the step setting forms use: same codes.
        FixedPointCount = Point,
        PointsCount = Point,
        PercentSize = Percent,
        StepPercent = Percent,
        StepValue = Value
    }

    /// <summary>
    /// Used for checking the channel IsBusy property
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// Output kind used when checking whether a channel is busy.
        /// </summary>
        Normal = 0,
        Slope = 1,

        // Names the module parts use for a plain (not slope) output: same code as Normal.
        None = Normal,
        Null = Normal,
        Simple = Normal,
        DC = Normal,
        ProcessValue = Normal,
    }

    /// <summary>
    /// Each value equals its wire count, so casting to int gives the number of wires.
    /// </summary>
    public enum Wires
    {
        Two = 2,
        Three = 3,
        Four = 4,
        W2 = Two,
        TwoWire = Two,
        ThreeWires = Three,
        FourWire = Four,
        TWO = Two,
        W4 = Four,
        _2Wire = Two,
        _4Wire = Four
    }

    /// <summary>
    /// The input type of digital input.
    /// </summary>
    public enum SwitchCategory
    {
        /// <summary>
        /// Mechanical contact, or an NPN or PNP transistor output.
        /// </summary>
        [EnumDescription("Switch_Mechanical")] Normal = 0,
        [EnumDescription("Switch_NPN")] NPN,
        [EnumDescription("Switch_PNP")] PNP,

        // 015 Task's switch forms: a mechanical contact
        NO = Normal,
        Oiel = Normal,
        PressureSwitch = Normal,
    }

    /// <summary>
    /// The status type of switch
    /// </summary>
    public enum SwitchStatus
    {
        Open = 0,
        Closed = 1,
        Opened = Open,
        Close = Closed,
    }

    #endregion


    #region HartEnum

    public enum Stroke
    {
        /// <summary>
        /// Round trip runs up then back down; one way runs up only.
        /// </summary>
        [EnumDescription("Stroke_RoundTrip")] NUpNDown = 0,
        [EnumDescription("Stroke_Oneway")] NUp = 1,

        /// <summary>
        /// Other names the task screens use: their stroke lists offer just round trip (index 0)
        /// and one way (index 1).
        /// </summary>
        UpAndDown = NUpNDown,
        Down = NUpNDown,
        Oneway = NUp,
        Up = NUp,
        UP = NUp,
        Upscale = NUp,
        Forward = NUp,
    }

    /// <summary>
    /// HART process types.
    /// </summary>
    public enum HARTProcessType
    {
        /// <summary>
        /// Values are spaced by ten so new entries can be inserted; PA entries are profibus style
        /// and FF entries fieldbus block values.
        /// </summary>
        [EnumDescription("HART_PV")] PV = 0,
        [EnumDescription("HART_Percent_Of_Range")] PERCENT = 10,
        [EnumDescription("HART_PVAO")] AO = 20,
        [EnumDescription("HART_Loop_Current")] CA = 30,
        [EnumDescription("HART_SV")] SV = 40,
        [EnumDescription("HART_TV")] TV = 50,
        [EnumDescription("HART_FV")] FV = 60,
        [EnumDescription("HART_Travel")] Travel = 70,
        [EnumDescription("HART_Setpoint")] Setpoint = 80,
        [EnumDescription("TRANS1_PRIMARY_VALUE")] PA_PRIMARYVALUE = 90,
        [EnumDescription("TRANS1_TRIMMED_VALUE")] PA_TRIMMEDVALUE = 100,
        [EnumDescription("TRANS1_SENSOR_VALUE")] PA_SENSORVALUE = 110,
        [EnumDescription("TRANS1_SECONDARY_VALUE_1")] PA_SECONDARYVALUE1 = 120,
        [EnumDescription("TRANS1_SECONDARY_VALUE_2")] PA_SECONDARYVALUE2 = 130,
        [EnumDescription("FUNC1_OUT_VALUE")] PA_OUT = 140,
        [EnumDescription("PTB_PRIMARY_VALUE")] FF_PRIMARYVALUE = 150,
        [EnumDescription("AI_PV")] FF_PV = 160,
        [EnumDescription("AI_OUT")] FF_OUT = 170,
        [EnumDescription("AI_FIELD_VAL")] FF_FIELDVAL = 180,

        // 015 Task's transmitter forms. The variable read: PV (also what an analog output and the
        // profiles' defaults name), then SV, TV and FV, which have an output range of their own
        // (VAR1 is where those start).
        None = PV,
        Normal = PV,
        HART5 = PV,
        Pressure = PV,
        Temperature = PV,
        VAR1 = SV,
        FVALUES = SV,
        HARTSPV = SV,
        HartSVWithComp = SV,
        Second = SV,
        FVALUET = TV,
        HARTTV = TV,
        HartTV = TV,
        Third = TV,
        FVALUEF = FV,
        HARTFV = FV,
        HartFV = FV,
        Fourth = FV,
        // a valve opening meter's position
        ValveOpening = Travel,
        // the fieldbus forms' names of the PA and FF values, told by the parameter names they
        // map from (the descriptions above)
        PRIMARYVALUE = PA_PRIMARYVALUE,
        PvAout = PA_PRIMARYVALUE,
        LRV = PA_PRIMARYVALUE,
        TRIMMEDVALUE = PA_TRIMMEDVALUE,
        PvTrim = PA_TRIMMEDVALUE,
        LTV = PA_TRIMMEDVALUE,
        SENVALUE = PA_SENSORVALUE,
        PvSensor = PA_SENSORVALUE,
        Meas = PA_SENSORVALUE,
        SECONDARYVALUE1 = PA_SECONDARYVALUE1,
        Pvsv1 = PA_SECONDARYVALUE1,
        LMV1 = PA_SECONDARYVALUE1,
        SECONDARYVALUE2 = PA_SECONDARYVALUE2,
        Pvsv2 = PA_SECONDARYVALUE2,
        LMV2 = PA_SECONDARYVALUE2,
        FUNCOUTVALUE = PA_OUT,
        Function1 = PA_OUT,
        FF = PA_OUT,
        PTBPRIMARYVALUE = FF_PRIMARYVALUE,
        Preprocessed = FF_PRIMARYVALUE,
        _1010PV = FF_PRIMARYVALUE,
        AI_PV = FF_PV,
        Pv = FF_PV,
        _1011PV = FF_PV,
        AI_OUT = FF_OUT,
        ComplexPv = FF_OUT,
        _1011OUT = FF_OUT,
        AI_FIELD_VAL = FF_FIELDVAL,
        OriginalPv = FF_FIELDVAL,
        _1011Field = FF_FIELDVAL,
        // a valve positioner's own process items, each set on the device by the valve task
        VBus = 190,
        Current40 = 200,
        Current50 = 210,
        Current75 = 220,
        Polling = 230,
        PrimaryValue = 240,
        HART_DA_DOUT = 250,
        DAM_4_20mA = 260,
        DAA_4_20mA = 270,
        // the valve task's HART calibration kinds: the DA input calibration at the lower range, at
        // the full range and the output calibration; the same three of the sensor loop; the loop
        // current trim; the temperature transmitter loop calibration, and that with the trim
        DA_IPCAL = 280,
        DA_TPCAL = 290,
        DA_OPCAL = 300,
        TM_IPCAL = 310,
        TM_TPCAL = 320,
        TM_OPCAL = 330,
        LOOPMATRIM = 340,
        LOOPTEMCALTYPE = 350,
        LOOPTEMTRIMTYPE = 360,
    }

    #endregion
}
