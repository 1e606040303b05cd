using VALBERA.Module.Fieldbus;

namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// 显示HART界面
    /// </summary>
    public delegate object ShowHartFormsEventHandler(string formName);

    /// <summary>
    /// 显示PA/FF界面
    /// </summary>
    public delegate object ShowPAFFFormEventHandler(FieldbusType fieldbusType, FieldbusFormType fieldbusFormType);
}
