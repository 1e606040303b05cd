using VALBERA.Module.Base;
using VALBERA.Module.Common;

namespace VALBERA.Module.ElectricM.Channels
{
    /// <summary>
    /// 定义电检仪模块用于触发开关状态改变事件的委托。
    /// </summary>
    /// <param name="status">状态值</param>
    /// <param name="swActions">开关状态动作</param>
    public delegate void OnSwitchStatusChangedEventHandler(SwitchStatus status, params SwitchAction[] swActions);
}
