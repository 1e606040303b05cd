namespace VALBERA.App.DataLogger
{
    /// <summary>
    /// String keys of the data logger's result screens, each the name of its text in the language files.
    /// </summary>
    public static class StringResources
    {
        public const string AskToDeleteSelectedItems = "AskToDeleteSelectedItems";
        public const string DataLogger = "DataLogger";
        public const string DataLogger_DetailData = "DataLogger_DetailData";
        public const string LeakTest_ResultsDetail = "LeakTest_ResultsDetail";
        public const string Msg_Loading_Record_Data = "Msg_Loading_Record_Data";
        public const string Password = "Password";
    }
}
