using SDCModule.SDCDataExchange;

namespace SDCModule
{
    ///<summary>
    ///Drawing mode for picture Gaps and strech to fit.
    ///</summary>
    public enum DRAWMODES
    {
        /// <summary>
        /// Zero means none of the flag bits below are set.
        /// </summary>
        DM_DEFAULT = 0,

        /// <summary>
        /// Each value is a single bit, so modes can be combined, for example CENTERVERT |
        /// CENTERHORZ = 0x30.
        /// </summary>
        DM_STRETCH2FITVERT = 0x0001,

        DM_STRETCH2FITHORZ = 0x0002,

        DM_STRETCH2FITASPECT = 0x0004,

        /// <summary>
        /// The centering flags start at 0x10, leaving room below them for the stretch bits.
        /// </summary>
        DM_CENTERVERT = 0x0010,

        DM_CENTERHORZ = 0x0020

    }
}
