namespace SelreFen.OS.IO
{
    /// <summary>
    /// Device I/O control codes, built as Windows CE's CTL_CODE(DeviceType, Function, Method,
    /// Access) builds them.
    /// </summary>
    public static class IOCtrl
    {
        const uint FILE_DEVICE_UNKNOWN = 0x00000022;
        const uint METHOD_BUFFERED = 0;
        const uint FILE_ANY_ACCESS = 0;

        public static uint CTL_CODE(uint deviceType, uint function, uint method, uint access)
        {
            return (deviceType << 16) | (access << 14) | (function << 2) | method;
        }

        /// <summary>Asks the USB function controller to switch to another client driver.</summary>
        public static readonly uint IOCTL_UFN_CHANGE_CURRENT_CLIENT = CTL_CODE(FILE_DEVICE_UNKNOWN, 0x0003, METHOD_BUFFERED, FILE_ANY_ACCESS);
    }
}
