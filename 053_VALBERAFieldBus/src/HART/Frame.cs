namespace VALBERA.FieldBus.HART
{
    /// <summary>
    /// The kind of a received HART frame. The delimiter gives burst, request or response; the
    /// address then tells which master the frame is from or for (primary when the master bit is
    /// set) and, for a response, whether the slave is in burst mode (_B).
    /// </summary>
    public enum Frame
    {
        IS_UNKNOWN = 0,
        IS_BURST,
        IS_REQUEST,
        IS_RESPONSE,
        /// <summary>Burst frame, primary master address.</summary>
        IS_BTOPM,
        /// <summary>Burst frame, secondary master address.</summary>
        IS_BTOSM,
        /// <summary>Request from the primary master.</summary>
        IS_PM,
        /// <summary>Request from the secondary master.</summary>
        IS_SM,
        /// <summary>Response to the primary master.</summary>
        IS_REPM,
        /// <summary>Response to the primary master from a slave in burst mode.</summary>
        IS_REPM_B,
        /// <summary>Response to the secondary master.</summary>
        IS_RESM,
        /// <summary>Response to the secondary master from a slave in burst mode.</summary>
        IS_RESM_B,
    }
}
