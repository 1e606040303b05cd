namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Switches the min/max/average statistics of a channel on or off.
    /// </summary>
    public class DataStatisticsConfig
    {
        public bool Enable { get; set; }

        public DataStatisticsConfig()
        {
        }

        public DataStatisticsConfig(bool enable)
        {
            Enable = enable;
        }
    }
}
