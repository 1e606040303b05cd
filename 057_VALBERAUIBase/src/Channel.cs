namespace VALBERA.UI.Base
{
    /// <summary>
    /// Channel numbers the panels hand to ChannelManager: Output is the calibrator's source slot.
    /// </summary>
    public static class Channel
    {
        public const int Output = (int)CalibraterChannelNo.Source;
    }
}
