namespace VALBERA.App.MultiChannelController.Base
{
    /// <summary>
    /// The channel numbers the configuration screens pass to the channel manager's GetChannelList
    /// in multi-channel mode (an int, as the manager takes it).
    /// </summary>
    public static class GetChannelListMode
    {
        /// <summary>
        /// The channels of the modules not in use yet.
        /// </summary>
        public const int NotLoaded = -1;

        /// <summary>
        /// The channels of every module, in use or not.
        /// </summary>
        public const int All = -2;
    }
}
