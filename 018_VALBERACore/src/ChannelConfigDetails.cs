/*
 * Reports the outcome of configuring a channel as bit flags, so several failure reasons can be
 * combined with bitwise OR and tested with masks.
 */
using System;
using VALBERA.Core.Module;

namespace VALBERA.Core
{
    /// <summary>
    /// The shifts skip some bits: Failed is 0x01, CommError 0x02, InputParamError 0x04,
    /// TargetRefModuleOffline 0x10, SetRefModulePUnitFailed 0x20, UnsupportPTypeChanged 0x80,
    /// SetRefModulePTypeFailed 0x100 and Success 0x40000000. The numbers in the summaries are
    /// therefore bit positions, and bits 3 and 6 are unused. No member has the value 0, so an empty
    /// result prints as "0".
    /// </summary>
    [Flags]
    public enum ChannelConfigDetails
    {
        ///<summary>
        /// 0: 失败(挺统一的一种错误信息记录)
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_Failed")]
        Failed = 0x01,

        ///<summary>
        /// 1: 通信错误
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_CommError")]
        CommError = Failed << 1,

        ///<summary>
        /// 2: 输入参数错误
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_InputParamError")]
        InputParamError = CommError << 1,

        ///<summary>
        /// 4: 目标参考模块离线
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_TargetRefModuleOffline")]
        TargetRefModuleOffline = InputParamError << 2,

        ///<summary>
        /// 5: 设置参考模块输入单位失败
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_SetRefModulePUnitFailed")]
        SetRefModulePUnitFailed = TargetRefModuleOffline << 1,

        ///<summary>
        /// 7: 不支持的输入类型,已改为默认类型
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_UnsupportPTypeChanged")]
        UnsupportPTypeChanged = SetRefModulePUnitFailed << 2,

        ///<summary>
        /// 8: 设置参考模块输入类型失败
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_SetRefModulePTypeFailed")]
        SetRefModulePTypeFailed = UnsupportPTypeChanged << 1,

        ///<summary>
        /// 30: 成功,无错误
        ///</summary>
        [SelreFen.Application.Core.EnumDescription("ChannelConfigDetails_Success")]
        Success = 0x40000000
    }
}
