using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// The identity of the connected HART device the engine loads the DD for.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DeviceIdentity
    {
        public ushort wDeviceType;
    }
}
