using System.Windows;
using System.Windows.Forms;

namespace SDCModule
{
    /// <summary>
    /// The int backing type keeps these values the same as the integers used across native or
    /// interop boundaries.
    /// </summary>
    public enum COMBO_BOX_TYPE : int
    {
        /// <summary>
        /// Zero means no type has been set yet.
        /// </summary>
        UNKNOWN_COMBO_BOX_TYPE = 0,
        COMBO_BOX_TYPE_SINGLE_SELECT,
        COMBO_BOX_TYPE_MULTI_SELECT,
        /// <summary>
        /// The names the method screens use: no list, an enumeration (one choice), a bit
        /// enumeration (several choices).
        /// </summary>
        COMBO_BOX_NULL = UNKNOWN_COMBO_BOX_TYPE,
        COMBO_BOX_ENUM = COMBO_BOX_TYPE_SINGLE_SELECT,
        COMBO_BOX_BITENUM = COMBO_BOX_TYPE_MULTI_SELECT
    }
}
