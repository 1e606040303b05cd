using SelreFen.Comm.Dispatcher;
using SelreFen.Application.Core;
using System.Drawing;

namespace VALBERA.Module.Base
{
    public delegate void OnModuleStatusChangedEventHandler(IModule sender, ModuleStatus status);

    /// <summary>
    /// Values are spaced by ten and rise as a module comes up, so None is the only negative value.
    /// </summary>
    public enum ModuleStatus
    {
        None = -1,
        Initialized = 10,
        Offline = 20,
        Connected = 30,
        Online = 40,
        // Added after Online so the existing values stay.
        WaitingToInitialize = 50,
        Handshaken = 60,
        WorkingOnline = 70,
        Running = 80,
        Busy = 90,
        Suspended = 100,
        Disconnected = 110,
        Exception = 120,
        IOError = 130,
        Disposed = 140,
        Ready = 150,
        Unknown = 160,

        // Names the module parts use for the states above.
        NONE = None,
        OnLine = Online,
        ONLINE = Online,
        OffLine = Offline,
        OFFLINE = Offline,
        Initializeing = Initialized,
        INITIALIZED = Initialized,
        INITIALIZING = WaitingToInitialize,
        UNINITIALIZED = WaitingToInitialize,
        NotInitlized = WaitingToInitialize,
        RUNNING = Running,
        // A pressure module works normally once ExternalModules has set it Online.
        Normal = Online,
        BUSY = Busy,
        DISCONNECT = Disconnected,

        // States of the differential pressure module, after the values above.
        Empty = 170,
        Channel = 180,
        Waited4Action = 190,
        Waited4Confirm = 200,
        NotExist = 210,
        Removed = 220,
        Error = 230,

        // 037's differential pressure screen: Idle disables the module while a setting changes;
        // Init hands it back to the polling loop to be initialized again from the new settings.
        Idle = 240,
        Init = WaitingToInitialize
    }

    /// <summary>
    /// Numeric values identify module kinds, so existing numbers must stay unchanged when entries
    /// are added.
    /// </summary>
    public enum ModuleType
    {
        Unknown = 0,
        ElectricityM = 1,
        ElectricityS = 2,
        EPMA = 3,
        EPMB = 4,
        ATM = 5,
        Temperature = 6,
        ACDC = 7,
        EPDIFF = 8,
        CurrentClampMA = 9,
        CurrentClampMB = 10,
        CurrentOutputA = 11,
        CurrentOutputB = 12,
        EMHA = 13,
        EMHB = 14,
        Fieldbus = 15,
        SerailClient = 16,
        ADCurrent = ACDC,
        AD_CURRENT = ACDC,
        ElectricS = ElectricityS,
        // Pressure module kinds, after the values above so stored codes stay.
        PPCPM = 17,
        CPCPM = 18,
        Documentary = 19,
        Undefined = Unknown,
        EXTERNAL_COMM = SerailClient,
        CurrentClamp250 = 20,
        CurrentClamp1k = 21,
        System = 22,
        EmbeddedOut4mA = 23,
        EmbeddedOut420mA = 24,
        DifferentialPressure = EPDIFF,
        TM_A100s = Temperature,
        // Names the channel manager uses for the modules above.
        None = Unknown,
        MeasureElectric = ElectricityM,
        SourceElectric = ElectricityS,
        MeasureTemperature = Temperature,
        MeasurePressureA = EPMA,
        MeasurePressureB = EPMB,
        InternalBarometricMeasure = ATM,
        MeasureADCurrent = ACDC,
        MeasurePressureDiff = EPDIFF,
        MeasurePressureCurrentA = CurrentClampMA,
        MeasurePressureCurrentB = CurrentClampMB,
        SourcePressureCurrentA = CurrentOutputA,
        SourcePressureCurrentB = CurrentOutputB,
        // Offered in the multi-channel list beside the two outputs; no function maps to it yet.
        SourcePressureCurrentDATA = 25,
        // The communicator's device functions; no function maps to it yet.
        SDC = 26,

        // 014 MultiChannelController's module kinds that no module here is (the other product's
        // RTD, counter, valve, relay, switch, encoder, brake and sensor boards, its high-voltage,
        // power-meter, AD-input and HART test stations), from 1400 on.
        PRTD = 1400,
        Heart,
        PCounter,
        Counter,
        Valve,
        Relay,
        Switch,
        Encoder,
        Brake,
        Sensor,
        HighVoltage,
        HighVoltage_TestMaster,
        HighVoltage_TestSlave,
        PowerMeter,
        External,
        ADMeasurementInput_SourceOut,
        ADMeasurementInput_SourceIn,
        ADMeasurementInput_SourceIn_TestMaster,
        ADMeasurementInput_SourceIn_TestSlave,
        HART_TestMaster,
        HART_TestSlave,
        // 014's names for modules that are here, by the page its channel pickers put them on and
        // the module class its GlobalUtil reads them from: the measure module (PT), the source
        // module (Source; Clock, whose clock channel goes on the clock page and the others on the
        // source page), the temperature module (PTEMP) and the AD input module.
        PT = ElectricityM,
        Source = ElectricityS,
        Clock = ElectricityS,
        PTEMP = Temperature,
        ADMeasurementInput = ACDC
    }

    /// <summary>
    /// A plug-in module owning one or more channels, reached through its dispatcher.
    /// </summary>
    public interface IModule
    {
        event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

        ModuleType ModuleType { get; }
        IDispatcher Dispatcher { get; }
        string Name { get; }
        Image Image { get; }
        string SN { get; }
        iVersion SWVersion { get; }
        iVersion HWVersion { get; }
        
        ModuleStatus ModuleStatus { get; }
        IChannel[] Channels { get; }
        bool IsOnline { get; }
        /// <summary>
        /// Brings the module up; the result reports success.
        /// </summary>
        bool Initialize();
    }
}
