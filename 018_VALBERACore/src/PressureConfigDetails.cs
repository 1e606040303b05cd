/*
 * Reports the outcome of a pressure configuration request as a set of bit flags: one success bit
 * and thirteen failure or blocking reasons, each tagged with an EnumDescription key string. Every
 * failure member owns a distinct bit, so a single value can carry several reasons at once and is
 * read by testing individual bits.
 */
using System;
using SelreFen.Application.Core;


namespace VALBERA.Core
{
    /// <summary>
    /// Flags lets members combine with bitwise OR: CommError | TargetRefModuleOffline gives 0x2 |
    /// 0x10 = 0x12, and masking 0x12 with either member gives a nonzero result. Success is bit
    /// 0x40000000 rather than zero, far above the highest failure bit 0x1000. So a value of 0
    /// matches no named member and means no flag is set, not success. Success has to be tested as
    /// its own bit, and nothing in the type stops a value from holding Success alongside failure
    /// bits.
    /// </summary>
    [FlagsAttribute]
    public enum PressureConfigDetails
    {
        /// <summary>
        /// 成功
        /// </summary>
        [EnumDescription("PressureConfigDetails_Success")]
        Success = 0x40000000,

        /// <summary>
        /// 配置失败
        /// </summary>
        [EnumDescription("PressureConfigDetails_Failed")]
        Failed = 0x1,

        /// <summary>
        /// 通讯错误
        /// </summary>
        [EnumDescription("PressureConfigDetails_CommError")]
        CommError = 0x2,

        /// <summary>
        /// 输入参数错误
        /// </summary>
        [EnumDescription("PressureConfigDetails_InputParamError")]
        InputParamError = 0x4,

        /// <summary>
        /// 对象控制模块不在线
        /// </summary>
        [EnumDescription("PressureConfigDetails_TargetCtrlModuleOffline")]
        TargetCtrlModuleOffline = 0x8,

        /// <summary>
        /// 对象参考模块不在线
        /// </summary>
        [EnumDescription("PressureConfigDetails_TargetRefModuleOffline")]
        TargetRefModuleOffline = 0x10,

        /// <summary>
        /// 设置参考模块单位工程失败
        /// </summary>
        [EnumDescription("PressureConfigDetails_SetRefModulePUnitFailed")]
        SetRefModulePUnitFailed = 0x20,

        /// <summary>
        /// 设置控制模块单位工程失败
        /// </summary>
        [EnumDescription("PressureConfigDetails_SetCtrlModulePUnitFailed")]
        SetCtrlModulePUnitFailed = 0x40,

        /// <summary>
        /// 压力类型发生变化
        /// </summary>
        [EnumDescription("PressureConfigDetails_UnsupportPTypeChanged")]
        UnsupportPTypeChanged = 0x80,

        /// <summary>
        /// 设置参考模块压力类型失败
        /// </summary>
        [EnumDescription("PressureConfigDetails_SetRefModulePTypeFailed")]
        SetRefModulePTypeFailed = 0x100,

        /// <summary>
        /// 设置控制模块压力类型失败
        /// </summary>
        [EnumDescription("PressureConfigDetails_SetCtrlModulePTypeFailed")]
        SetCtrlModulePTypeFailed = 0x200,

        /// <summary>
        /// 控制模块切换中
        /// </summary>
        [EnumDescription("PressureConfigDetails_CtrlModuleSwitching")]
        CtrlModuleSwitching = 0x400,

        /// <summary>
        /// 不允许在控制状态下通过此方法设置压力类型
        /// </summary>
        [EnumDescription("PressureConfigDetails_TrySetPressureTypeInControllingStatus")]
        TrySetPressureTypeInControllingStatus = 0x800,

        /// <summary>
        /// 自动步骤执行中
        /// </summary>
        [EnumDescription("PressureConfigDetails_AutoStepExecuting")]
        AutoStepExecuting = 0x1000,
    }
}
