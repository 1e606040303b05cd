namespace VALBERA.App.DataLogger
{
    /// <summary>
    /// String keys of the data logger's setting screens, each the name of its text in the language files.
    /// </summary>
    public static class StringKeys
    {
        public const string DataLogger_Sample_Setting = "DataLogger_Sample_Setting";
        public const string DateTime_Time = "DateTime_Time";
        public const string Samples = "Samples";
        public const string TotalTime = "TotalTime";
    }
}
