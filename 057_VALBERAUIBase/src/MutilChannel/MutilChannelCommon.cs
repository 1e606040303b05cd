/*
 * Declares the callback signatures used by multi-channel recording and running, plus whether a
 * record takes one point or several.
 */
using System.Collections.Generic;
using VALBERA.Module.BaseChannels;

namespace VALBERA.UI.Base.MutilChannel
{
    public delegate void OnRecordTypeChangeEventHandler(bool isAuto);

    public delegate void OnRecordValueChangeEventHandler();

    /// <summary>
    /// Passes a name, whether it is running, and the channels involved.
    /// </summary>
    public delegate void OnRunningEventHandler(string name, bool isRun, List<BaseChannel> channels);

    public delegate void OnStopRecordEventHandler(bool isStop);

    /// <summary>
    /// 记录点类型
    /// </summary>
    public enum PointType
    {
        OnePoint = 0,
        MultiPoint = 1,
    }
}
