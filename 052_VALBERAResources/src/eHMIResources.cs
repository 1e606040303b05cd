namespace VALBERA.Resources
{
    /// <summary>
    /// String keys of the calibration screens, each the name of its text in the language files.
    /// </summary>
    public static class eHMIResources
    {
        public const string Calibration_ACM = "Calibration_ACM";
        public const string Calibration_ChannelLoadFailed = "Calibration_ChannelLoadFailed";
        public const string Calibration_Msg_AskToAbort = "Calibration_Msg_AskToAbort";
        public const string Calibration_Msg_AskToResotre = "Calibration_Msg_AskToResotre";
        public const string Calibration_Msg_AskToSave = "Calibration_Msg_AskToSave";
        public const string Calibration_Msg_ReadingData = "Calibration_Msg_ReadingData";
        public const string Calibration_Msg_RestoreFailed = "Calibration_Msg_RestoreFailed";
        public const string Calibration_Msg_RestoreSucceed = "Calibration_Msg_RestoreSucceed";
        public const string Calibration_Msg_SaveFailed = "Calibration_Msg_SaveFailed";
        public const string Calibration_Msg_SavingData = "Calibration_Msg_SavingData";
        public const string Calibration_Msg_SwitchRangeFailed = "Calibration_Msg_SwitchRangeFailed";
        public const string Calibration_Reference = "Calibration_Reference";
        public const string Services_Calibration = "Services_Calibration";
    }
}
