namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// The screen's size and the list geometry the task forms lay their items out by: the
    /// 480 x 800 screen, the list area between the title bar and the bottom buttons (620 high)
    /// and one list row (75 high).
    /// </summary>
    public static class DeviceInfo
    {
        public const int ScreenWidth = 480;
        public const int ScreenHeight = 800;
        public const int ListViewWidth = 480;
        public const int ListViewHeight = 620;
        public const int ListViewHeight2 = 75;
    }
}
