using System;

namespace VALBERA.App.DataLogger.UI
{
    /// <summary>
    /// index identifies which bottom button was clicked (a BottomItem value).
    /// </summary>
    public delegate void OnBottomButtonClickEventHandler(Int32 index);

    /// <summary>
    /// 底部按键: the index each bottom button of the result screen reports.
    /// </summary>
    public static class BottomItem
    {
        public const int table = 1;
        public const int chart = 2;
        public const int record = 3;
        public const int delete = 4;
    }
}
