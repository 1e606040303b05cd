using VALBERA.Module.Base;

namespace VALBERA.Module.ChannelConfigs
{
    public enum HartConnectWiringType
    {
        /// <summary>
        /// Wiring layouts for connecting to a HART device.
        /// </summary>
        IPIR,
        Valve,
        CommunicatorModel,
        ExtPIntR,
        // Added after ExtPIntR so the stored values stay.
        CommonLine,
        mA42,
        Ext = ExtPIntR,

        // 015 Task's output picker: the valve's four-wire wiring, and no known wiring
        Four_wire = Valve,
        Unknown = 6,
    }
}
