namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Stability detection settings: a reading is stable when it stays within StableTolerance
    /// (in the unit UnitID) for StableTimeSeconds.
    /// </summary>
    public class StableConfig
    {
        public bool Enable { get; set; }

        public int UnitID { get; set; }

        public int StableTimeSeconds { get; set; }

        public double StableTolerance { get; set; }

        public StableConfig()
        {
        }

        public StableConfig(bool enable, int unitID, int stableTimeSeconds, double stableTolerance)
        {
            Enable = enable;
            UnitID = unitID;
            StableTimeSeconds = stableTimeSeconds;
            StableTolerance = stableTolerance;
        }

        public StableConfig(StableConfig config)
            : this(config.Enable, config.UnitID, config.StableTimeSeconds, config.StableTolerance)
        {
        }
    }
}
