namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Tare settings: the value subtracted from readings, in the unit UnitID.
    /// </summary>
    public class TareConfig
    {
        public bool Enable { get; set; }

        public double TareValue { get; set; }

        public int UnitID { get; set; }

        public TareConfig()
        {
        }

        public TareConfig(bool enable, double tareValue, int unitID)
        {
            Enable = enable;
            TareValue = tareValue;
            UnitID = unitID;
        }

        public TareConfig(TareConfig config)
            : this(config.Enable, config.TareValue, config.UnitID)
        {
        }
    }
}
