namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// 显示htt窗口
    /// </summary>
    /// <param name="formName">窗口名称</param>
    /// <returns>是否返回</returns>
    public delegate object ShowHartFormsEventHandler(string formName);
}
