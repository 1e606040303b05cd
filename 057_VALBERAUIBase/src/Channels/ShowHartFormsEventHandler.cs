namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// 声明一个ShowHartFormsEventHandler类型的事件处理函数。
    /// </summary>
    /// <param name="formName">该参数标识窗体的名称。</param>
    /// <returns>返回object类型。</returns>
    /// <remarks>该参数返回的object对象必须支持ShowDialog方法。</remarks>
    public delegate object ShowHartFormsEventHandler(string formName);
}
