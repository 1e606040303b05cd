namespace VALBERA.Documenting.Common
{
    public enum DIPressureType
    {
        /// <summary>
        /// Negative so it stays apart from every real pressure type, which start at zero.
        /// </summary>
        Unkown = -1,
        /// <summary>
        /// Gauge
        /// </summary>
        G = 0,
        /// <summary>
        /// Absolute
        /// </summary>
        A = 1,
        /// <summary>
        /// Differential
        /// </summary>
        D = 2,
        /// <summary>
        /// Sealed
        /// </summary>
        S = 3
    }
}
