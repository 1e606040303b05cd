namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// The Mode a channel row of the configuration screens takes (an int, as the screens set it).
    /// </summary>
    public static class TestChannelMode
    {
        /// <summary>
        /// The configuration is being made: the row can be removed.
        /// </summary>
        public const int MCTCreate = 0;

        /// <summary>
        /// The configuration is fixed: the row only shows its channel.
        /// </summary>
        public const int MCTStop = 1;
    }
}
