namespace VALBERA.Resources
{
    /// <summary>
    /// String keys of the task screens, each the name of its text in the language files.
    /// </summary>
    public static class StringConstants
    {
        public const string AutoStep_DwellTime = "AutoStep_DwellTime";
        public const string AutoStep_Stroke = "AutoStep_Stroke";
        public const string Calibration_ChannelLoadFailed = "Calibration_ChannelLoadFailed";
        public const string LoopCurrent = "LoopCurrent";
        public const string Loop_Current = "Loop_Current";
        public const string Mode_Off = "Mode_Off";
        public const string Mode_On = "Mode_On";
        public const string Msg_AskSetPointOutOfCtrlRange = "Msg_AskSetPointOutOfCtrlRange";
        public const string Settings_Supply = "Settings_Supply";
        public const string Stroke_Oneway = "Stroke_Oneway";
        public const string Stroke_RoundTrip = "Stroke_RoundTrip";
        public const string Task_CycleCount = "Task_CycleCount";
        public const string Task_Title = "Task_Title";
    }
}
