using System.Windows.Forms;
using SelreFen.SensorLib;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Base;

namespace VALBERA.UI.Base.SensorLibrary
{
    /// <summary>
    /// 传感器库界面下拉框选项选择检测类型,以及传感器类型
    /// </summary>
    [System.Flags]
    public enum SensorsCheck
    {
        None = 0,

        RTDs = 1,

        SPRTs = 1 << 1,

        CVDs = 1 << 2,

        NTCs = 1 << 3,

        Smart = 1 << 4,

        StandardTCs = 1 << 5,

        TC = 1 << 6,

        RTD = 1 << 7,

        CustomTC = 1 << 8,

        /// <summary>
        /// All leaves out CustomTC, so custom thermocouples must be added explicitly. Each member
        /// is a separate bit and can be combined with |.
        /// </summary>
        All =RTDs | SPRTs | CVDs | NTCs | Smart | StandardTCs | TC | RTD
    }

    /// <summary>
    /// Plain values, not flags. all is 0 so a default value means every group.
    /// </summary>
    public enum SensorsGroup
    {
        /// <summary>
        /// 全部(避免了null对象混淆的情况)
        /// </summary>
        all=0,

        //数据库中的RTD选项
        RTD = 1,

        //数据库中的TC选项
        TC = 2,

        /// <summary>
        /// 除去用户自定义TC(热电偶)的，因为跟AR有冲突，所以在界面选择热电偶时候，将用户自定义热电偶屏蔽在外构成："所有"
        /// </summary>
        NoUserCustom = 3,

        // 015 Task's temperature forms: a CJC sensor is an RTD; the measuring sensor may be any.
        CJCSensor = RTD,
        TempTransmitCJCSensor = RTD,
        TemperatureMeasure = RTD,
        TempTransmitterMainSensor = all,
        TemperaterueSensor = all,
        Temperature = all,
        TemperatureSource = all,
        VLT = all,
    }
}
