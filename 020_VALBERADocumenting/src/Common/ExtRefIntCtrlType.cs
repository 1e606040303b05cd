using SelreFen.Application.Core;
using VALBERA.Resources;

namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// 外部气压基准接口类
    /// </summary>
    public enum ExtRefIntCtrlType
    {
        /// <summary>
        /// Descriptions are resource keys looked up for display text.
        /// </summary>
        [EnumDescription("Disable")]
        Disable = 0,    // 禁用
        [EnumDescription("RunningInfo_IPML")]
        IPML = 1,       // 外部气压基准 低域
        [EnumDescription("RunningInfo_IPMH")]
        IPMH = 2,       // 外部气压基准 高域
        /// <summary>
        /// The empty description gives this member no display text of its own.
        /// </summary>
        [EnumDescription("")]
        Complex = 3,

        // 015 Task's run form
        Disabled = Disable,
    }
}
