/*
 * Defines a delegate that takes a form name and returns an object, plus three enums whose members
 * choose how a measured channel and a reference channel are laid out and which kind of reference
 * is used.
 */
namespace VALBERA.UI.HART.Components
{
    #region 代理 事件集合
    /// <summary>
    /// 显示Hart页面批代理
    /// </summary>
    /// <param name="formName">页面名称</param>
    /// <returns>FormShowHandler调用的返回</returns>
    public delegate object ShowHartFormsEventHandler(string formName);

    #endregion

    #region type Declaration
    //被测模块的显示类型  有无参考模块
    public enum DUTChannelStyle
    {
        ZeroScreen,
        withoutRefChannel
    }
    //参考模块的显示类型
    public enum RefChannelStyle
    {
        ZeroScreen,
        WithInputPanel,
        WithSmallInputPanel
    }
    //参考模块的类型
    public enum RefType
    {
        ExtRef,
        TemperatureM,
        TemperatureS,
        PressureM
    }
    #endregion

}
