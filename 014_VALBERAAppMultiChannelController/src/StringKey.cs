namespace VALBERA.App.MultiChannelController
{
    /// <summary>
    /// String keys of the multi-channel controller's screens, each the name of its text in the language files.
    /// </summary>
    public static class StringKey
    {
        public const string AskToDeleteAllItems = "AskToDeleteAllItems";
        public const string AskToDeleteSelectedItems = "AskToDeleteSelectedItems";
        public const string Msg_Loading_MultiChannel = "Msg_Loading_MultiChannel";
        public const string Multi_Config_List = "Multi_Config_List";
        public const string PageNumber = "PageNumber";
        public const string Selected = "Selected";
        public const string Title_MultiChannelController = "Title_MultiChannelController";
    }
}
