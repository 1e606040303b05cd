using VALBERA.Module.Output;

namespace VALBERA.Module.CurrentOutput
{
    /// <summary>
    /// 更新通道事件发生后的参数对象类型 
    /// </summary>
    public delegate void OnChannelProcessValueChangedEventHandler(CurrentOutputModule module);

    /// <summary>
    /// 电流输出类型发生变化是外部事件的订阅函数类型
    /// </summary>
    /// <param name="outputType">输出类型</param>
    public delegate void OnCurrentOutputOutputTypeChangedEventHandler(OutputType outputType);
}
