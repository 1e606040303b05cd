using SelreFen.IO.Log;
using VALBERA.Module.Base;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Common;
using System.Diagnostics.CodeAnalysis;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Universal;

namespace VALBERA.Module
{
    /// <summary>
    /// 外部模块交互接口
    /// </summary>
    public interface IExternalChannel
    {
        /// <summary>
        /// 最大失败次数
        /// </summary>
        int MaxFailerCount { get; }

        /// <summary>
        /// 运行时的轮询间隔
        /// </summary>
        int RunningPollingInterval { get; }

        /// <summary>
        /// 设置当前状态
        /// </summary>
        /// <param name="status"> 状态对象 </param>
        void SetModuleStatus(ModuleStatus status);

        /// <summary>
        /// 进行握手操作
        /// </summary>
        /// <returns> 是否成功 </returns>
        bool DoHandShake();

        /// <summary>
        /// 进行初始化
        /// </summary>
        /// <returns> 是否成功 </returns>
        bool DoInitialize();

        /// <summary>
        /// 进行连接
        /// </summary>
        /// <returns> 是否成功 </returns>
        bool DoConnect(); 

        /// <summary>
        /// 进行在线工作 包含 连接的全部工作内容
        /// </summary>
        /// <returns> 是否成功 </returns>
        bool DoOnlineWork();

        /// <summary>
        /// 进行离线的工作 包含连接的全部工作内容
        /// </summary>
        /// <returns> 是否成功 </returns>
        bool DoOfflineWork();      
    }
}
