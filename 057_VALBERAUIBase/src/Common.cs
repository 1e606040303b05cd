using VALBERA.Module.ADCurrent.Channels;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Pressure;
using VALBERA.Windows.Forms;
using SelreFen.IO;
using System.Windows.Forms;

namespace VALBERA.UI.Base
{
    /// <summary>
    /// 校准仪通道号
    /// </summary>
    public enum CalibraterChannelNo
    {
        /// <summary>
        /// 测量
        /// </summary>
        Measure = 0,
        /// <summary>
        /// 输出
        /// </summary>
        Source = 1,
    }

    /// <summary>
    /// 管理面板
    /// </summary>
    public enum ManagerMode
    {
        /// <summary>
        /// 主界面
        /// </summary>
        Home = 0,
        /// <summary>
        /// 校准仪
        /// </summary>
        Calibrator = 1,
        /// <summary>
        /// 万用表
        /// </summary>
        Meter = 2,
        /// <summary>
        /// 数据采集器
        /// </summary>
        DataLogger = 3,
        /// <summary>
        /// 任务管理器
        /// </summary>
        Task = 4,
        /// <summary>
        /// 两路校准与Meter
        /// </summary>
        ChannelCalibration = 5,
        /// <summary>
        /// HART通信器
        /// </summary>
        HARTCommunicator = 6,
        /// <summary>
        /// 现场总线通讯器
        /// </summary>
        PACommunicator = 7,
        /// <summary>
        /// FF总线通讯器
        /// </summary>
        FFCommunicator = 8,        
        /// <summary>
        /// 变送器
        /// </summary>
        AnologTransmitter = 9,
        /// <summary>
        /// 气密检测
        /// </summary>
        AirTightness = 10,
        /// <summary>
        /// 多单元
        /// </summary>
        MutilChannelController = 11,
        // the names the home screen uses for the calibrator and home modes
        CalibratorMode = Calibrator,
        NormalMode = Home,
        // the names the apps use for the data logger and the two fieldbus communicators
        Log = DataLogger,
        Fieldbus = PACommunicator,
        DPCFF_FIELDBUS = FFCommunicator,
        // the default mode the fieldbus apps go back to when they close
        DPCAPP = Home,
        HostCommunication = Home,

        // 015 Task: the task app's mode, in which the app loads its channels itself
        Free = Task,
        // 056's mode while the transmitter check runs (the channel manager's transmitter lists)
        // and 014's name for the multi-channel mode its configuration screens check.
        Reserved = AnologTransmitter,
        MultiChannelTester = MutilChannelController,
    }

    /// <summary>
    /// 万用表与通道校准的通道号
    /// </summary>
    public enum MeterAndChannelCalibrationChannelNo
    {
        /// <summary>
        /// The only channel number, so every meter or channel-calibration lookup uses 0.
        /// </summary>
        Channel = 0,
    }

    /// <summary>
    /// Each callback below is raised with the channel or module whose slot changed. Pressure slots
    /// pass a PressureModule, and differential pressure passes its own module type.
    /// </summary>
    public delegate void OnACMChangedEvnetHandler(ACMChannel acmChannel);

    public delegate void OnEPMAMChangedEventHandler(PressureModule pm);

    public delegate void OnEPMASChangedEventHandler(PressureModule pm);

    public delegate void OnEPMBMChangedEventHandler(PressureModule pm);

    public delegate void OnEPMBSChangedEventHandler(PressureModule pm);

    public delegate void OnEPMDIFFChangedEventHandler(DifferentialPressureModule dpm);

    /// <summary>
    /// The external slots pass a BaseChannel, so handlers must check the concrete type themselves.
    /// </summary>
    public delegate void OnEXTAMChangedEventHandler(BaseChannel channel);

    public delegate void OnEXTASChangedEventHandler(BaseChannel channel);

    public delegate void OnEXTBMChangedEventHandler(BaseChannel channel);

    public delegate void OnEXTBSChangedEventHandler(BaseChannel channel);

    public delegate void OnFieldbusChangedEventHandler(FieldbusChannel fieldbusCHannel);

    /// <summary>
    /// The bool result is returned to whoever raises the event.
    /// </summary>
    public delegate bool OnGetItemValueTextEventHandler(string valueText);

    public delegate bool OnGetSupportCopyEventHandler();

    public delegate void OnNullMeasureChangedEvnetHandler(NullChannel nullMeasureChannel);

    public delegate void OnNullSourceChangedEvnetHandler(NullChannel nullSourceChannel);

    /// <summary>
    /// The index tells the handler which item the value belongs to.
    /// </summary>
    public delegate void ValueChangeHander(double value, int index);

    /// <summary>
    /// The index identifies which item is being closed.
    /// </summary>
    public delegate void btnCloseHander(int index);
}
