using VALBERA.Module.Fieldbus;

namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// 显示PA/FF窗口
    /// </summary>
    /// <param name="fieldbusType">PA/FF类型</param>
    /// <param name="fieldbusFormType">PA/FF窗口类型</param> 
    /// <returns>是否返回</returns>
    public delegate object ShowPAFFFormEventHandler(FieldbusType fieldbusType, FieldbusFormType fieldbusFormType);
}
